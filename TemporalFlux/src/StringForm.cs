/*
 * Loads every text group for the current ROM release into shared string records and shows one
 * group at a time in an editable grid. InitForm sets each record in GlobalState.SaveRec to the
 * pointers, sizes, record counts and font type for the current release, then has each record read
 * its strings. OnChangeStringGroup then binds the chosen group's table to the grid. GroupCombo's
 * index doubles as the group number, so the combo item order, the StrRecType values and the
 * 15-step loops must stay in step. InitTranslation shows the Original column, and FindDefault
 * jumps to the first string still at its default.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using FluxShared;

namespace Temporal_Flux
{
	/// <summary>
	/// Docked only as a document tab, and hidden rather than disposed when closed, so the same
	/// instance and its grid bindings survive being reopened.
	/// </summary>
	internal class StringForm : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		public StringRecList[] StrRec;							// Breaks strings up by their comments so you can examine only the parts you want to see
		/// <summary>
		/// Owning MDI form. InitForm reaches through it to the translation font and to the chest
		/// and overworld-exit forms, whose combos share tables from here.
		/// </summary>
		public MDIForm MForm;
		public GGRLib.MyDataGrid StringGrid;					// Data Grid containing info on the strings
		private System.Windows.Forms.Label label25;				// Just a flat label
		public TranslationForm TransForm;						// Translation Form
		public GGRLib.FlatCombo GroupCombo;						// Drop Down Box containing the different string groups
		/// <summary>
		/// The only table style. Its headers and widths apply only to a bound table whose name
		/// matches its MappingName.
		/// </summary>
		private DataGridTableStyle StringGridDefault;
		private DataGridTextBoxColumn StringGridCol1;
		private DataGridTextBoxColumn StringGridCol2;
		private DataGridTextBoxColumn StringGridCol3;
		private DataGridTextBoxColumn StringGridCol4;
		/// <summary>
		/// Public so its width can be changed from outside. It starts at width 0, so the original
		/// text stays hidden until InitTranslation widens it.
		/// </summary>
		public DataGridTextBoxColumn StringGridColT;
		private char[] nAsciiTable = new char[256];				// Array to contain the string data. Makes it much easier to add and modify.
		private byte[][] nSubstring = new byte[127][];			// Storage for substrings. 127 Possible.
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Takes its translation form from the MDI parent, so that form must exist before this one
		/// is built.
		/// </summary>
		public StringForm(MDIForm CallingForm)
		{
			InitializeComponent();
			MForm = CallingForm;
			TransForm = MForm.TransForm;
			// One slot per string group, indexed by StrRecType. InitForm fills the slots and
			// leaves the menu text slot null on the Japanese release.
			StrRec = new StringRecList[(int)StrRecType.Count];
			// Lets string cells hold several lines, with Enter adding a line break instead of
			// ending the edit.
			StringGridCol2.TextBox.Multiline = true;
			StringGridCol2.TextBox.AcceptsReturn = true;
			// Starts bound to an empty table so the grid has a source before any group is chosen.
			StringGrid.DataSource = new System.Data.DataTable();
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.StringGrid = new GGRLib.MyDataGrid();
			this.StringGridDefault = new System.Windows.Forms.DataGridTableStyle();
			this.StringGridCol1 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.StringGridCol2 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.StringGridColT = new System.Windows.Forms.DataGridTextBoxColumn();
			this.StringGridCol3 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.StringGridCol4 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.label25 = new System.Windows.Forms.Label();
			this.GroupCombo = new GGRLib.FlatCombo();
			((System.ComponentModel.ISupportInitialize)(this.StringGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// StringGrid
			// 
			this.StringGrid.AlternatingBackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.StringGrid.CaptionVisible = false;
			this.StringGrid.DataMember = "";
			this.StringGrid.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.StringGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.StringGrid.Location = new System.Drawing.Point(0, 26);
			this.StringGrid.Name = "StringGrid";
			this.StringGrid.PreferredRowHeight = 24;
			this.StringGrid.RowHeadersVisible = false;
			this.StringGrid.Size = new System.Drawing.Size(342, 247);
			this.StringGrid.TabIndex = 0;
			this.StringGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																								this.StringGridDefault});
			// 
			// StringGridDefault
			// 
			this.StringGridDefault.AlternatingBackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.StringGridDefault.DataGrid = this.StringGrid;
			this.StringGridDefault.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												this.StringGridCol1,
																												this.StringGridCol2,
																												this.StringGridColT,
																												this.StringGridCol3,
																												this.StringGridCol4});
			this.StringGridDefault.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.StringGridDefault.MappingName = "String Table";
			this.StringGridDefault.PreferredRowHeight = 24;
			// 
			// StringGridCol1
			// 
			this.StringGridCol1.Format = "";
			this.StringGridCol1.FormatInfo = null;
			this.StringGridCol1.HeaderText = "Index";
			this.StringGridCol1.MappingName = "Index";
			this.StringGridCol1.ReadOnly = true;
			this.StringGridCol1.Width = 25;
			// 
			// StringGridCol2
			// 
			this.StringGridCol2.Format = "";
			this.StringGridCol2.FormatInfo = null;
			this.StringGridCol2.HeaderText = "String";
			this.StringGridCol2.MappingName = "Value";
			this.StringGridCol2.Width = 300;
			// 
			// StringGridColT
			// 
			this.StringGridColT.Format = "";
			this.StringGridColT.FormatInfo = null;
			this.StringGridColT.HeaderText = "Original";
			this.StringGridColT.MappingName = "Original";
			this.StringGridColT.ReadOnly = true;
			this.StringGridColT.Width = 0;
			// 
			// StringGridCol3
			// 
			this.StringGridCol3.Format = "";
			this.StringGridCol3.FormatInfo = null;
			this.StringGridCol3.HeaderText = "Length";
			this.StringGridCol3.MappingName = "Length";
			this.StringGridCol3.ReadOnly = true;
			this.StringGridCol3.Width = 30;
			// 
			// StringGridCol4
			// 
			this.StringGridCol4.Format = "";
			this.StringGridCol4.FormatInfo = null;
			this.StringGridCol4.HeaderText = "Compressed";
			this.StringGridCol4.MappingName = "Compressed";
			this.StringGridCol4.ReadOnly = true;
			this.StringGridCol4.Width = 200;
			// 
			// label25
			// 
			this.label25.BackColor = System.Drawing.SystemColors.Window;
			this.label25.Location = new System.Drawing.Point(2, 4);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(78, 17);
			this.label25.TabIndex = 48;
			this.label25.Text = "Group";
			this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GroupCombo
			// 
			this.GroupCombo.DropDownWidth = 150;
			this.GroupCombo.ItemHeight = 13;
			this.GroupCombo.Items.AddRange(new object[] {
															"Ages",
															"Battle Enemy Msgs",
															"Battle Party Msgs",
															"Chapters",
															"Closing Credits (ASCII)",
															"Enemies (FL)",
															"Items (FL)",
															"Item Desc",
															"Locations",
															"Menu Text",
															"Settings",
															"Techs (FL)",
															"Tech Desc",
															"Treasure Text",
															"Years"});
			this.GroupCombo.Location = new System.Drawing.Point(80, 2);
			this.GroupCombo.Name = "GroupCombo";
			this.GroupCombo.Size = new System.Drawing.Size(152, 21);
			this.GroupCombo.TabIndex = 49;
			this.GroupCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeStringGroup);
			// 
			// StringForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(342, 273);
			this.Controls.Add(this.label25);
			this.Controls.Add(this.GroupCombo);
			this.Controls.Add(this.StringGrid);
			this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.HideOnClose = true;
			this.Name = "StringForm";
			this.TabText = "Strings";
			this.Text = "Strings";
			this.Resize += new System.EventHandler(this.OnResize);
			((System.ComponentModel.ISupportInitialize)(this.StringGrid)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Rebinds the grid to the selected group's table. It also runs when FindDefault sets the
		/// index.
		/// </summary>
		public void OnChangeStringGroup(object sender, System.EventArgs e)
		{
			// Put the Strings from the String Group into the DataGrid
			
			if (GroupCombo.SelectedItem == null) return;
			
			StrSaveRecord StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(byte)RecType.Strings][GroupCombo.SelectedIndex];
			if(GroupCombo.SelectedIndex == -1)
			{
				StringGrid.DataSource = null;
				return;
			}
			// Groups marked Empty, the credits and menu text on the Japanese release, have no
			// table and leave the grid blank.
			if (StrSaveRec.nAlphaType != AlphaType.Empty) StringGrid.DataSource = StrSaveRec.StringTable;
			else StringGrid.DataSource = null;
		}

		/// <summary>
		/// Keeps the grid below the 26-pixel strip that holds the Group label and combo. For
		/// example, a 342 by 273 client area gives a 342 by 247 grid, which is the designer size.
		/// </summary>
		private void OnResize(object sender, System.EventArgs e)
		{
			int nWidth = ClientRectangle.Width;
			int nHeight = ClientRectangle.Height;

			StringGrid.Width = nWidth;
			StringGrid.Height = nHeight - 26;
		}

		/// <summary>
		/// Returns the second column of row nIndex in the group's table. If the lookup fails for
		/// any reason, such as an index past the last row or a group with no table, it returns an
		/// empty string.
		/// </summary>
		public string GetStrFromGroup(StrRecType nGroup, ushort nIndex)
		{
			try
			{
				StrSaveRecord StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(int)RecType.Strings][(byte)nGroup];
				return (string)(StrSaveRec.StringTable.Rows[nIndex].ItemArray[1]);
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Must run after GlobalState.SaveRec holds a StrSaveRecord for each group, and after the
		/// chest and overworld-exit forms exist, because their combos are bound here.
		/// </summary>
		public void InitForm()
		{
			// Declare all the Strings we'll be working on and stuff all the Strings into it.
			// First a little information on the strings. Each string has 3 components.
			// 1. The Group the string belongs too. Every string Array is divided into groups
			//    such as Item names, Key Terms, Main Menu Text, etc. These Groups are also how
			//    the Strings appear in the dropdown box.
			// 2. The String Number or Index. Basically a number that tells the game which string to
			//    use. Goes from 0-x. Starts over when the group changes.
			// 3. The String itself.
			//

			StringGrid.Font = MForm.TransForm.TransFont;

			// Ages
			ushort i;
			// Each pointer-based group follows the same pattern. It picks pointer records and a
			// byte size for the release, takes the table address from the first pointer, and
			// counts two bytes per string.
			StrSaveRecord StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.Ages];
			StrSaveRec.Pointer = new PointerRecord[1];
			switch(GlobalShared.nRomType)
			{
				case (byte)Rom.US10:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02D481, 0x02D47C, 0x02D47B, 0, true, true);
					StrSaveRec.nOrigSize = 16;
					break;
				case (byte)Rom.US11:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02D3DB, 0x02D3D6, 0x02D3D5, 0, true, true);
					StrSaveRec.nOrigSize = 16;
					break;
				case (byte)Rom.JPN10:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02D1EF, 0x02D1EA, 0x02D1E9, 0, true, true);
					StrSaveRec.nOrigSize = 18;
					break;
			}
			StrSaveRec.nOrigAddr = StrSaveRec.Pointer[0].GetFileOffset();
			// Two bytes per entry: 16 bytes on the US releases gives 8 ages, and 18 bytes on the
			// Japanese release gives 9.
			StrSaveRec.nRecords = (ushort)(StrSaveRec.nOrigSize / 2);
			StrSaveRec.nAlphaType = AlphaType.MainFont;
			StrRec[(int)StrRecType.Ages] = new StringRecList();

			// Battle Enemy Msgs
			StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.BattleEnemyMsgs];
			StrSaveRec.Pointer = new PointerRecord[1];
			switch(GlobalShared.nRomType)
			{
				case (byte)Rom.US10:
				case (byte)Rom.US11:
					// Both US releases share one pointer and size for this group, so their cases
					// fall through together.
					StrSaveRec.Pointer[0] = new PointerRecord(0x0D02A0, 0x0D029A, 0x0D0299, 0, true, true);
					StrSaveRec.nOrigSize = 454;
					break;
				case (byte)Rom.JPN10:
					StrSaveRec.Pointer[0] = new PointerRecord(0x0D0299, 0x0D0293, 0x0D0292, 0, true, true);
					StrSaveRec.nOrigSize = 256;
					break;
			}
			StrSaveRec.nOrigAddr = StrSaveRec.Pointer[0].GetFileOffset();
			StrSaveRec.nRecords =(ushort)(StrSaveRec.nOrigSize / 2);
			StrSaveRec.nAlphaType = AlphaType.MainFont;
			StrRec[(int)StrRecType.BattleEnemyMsgs] = new StringRecList();

			// Battle Party Msgs
			StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.BattlePartyMsgs];
			switch(GlobalShared.nRomType)
			{
				case (byte)Rom.US10:
				case (byte)Rom.US11:
					// Three pointer records lead to this one table, and only the first supplies
					// its address.
					StrSaveRec.Pointer = new PointerRecord[3];
					StrSaveRec.Pointer[0] = new PointerRecord(0x0D01BD, 0x0D01B8, 0x0D01B7, 0, true, true);
					StrSaveRec.Pointer[1] = new PointerRecord(0x0D021D, 0x0D0217, 0x0D0216, 0, true, true);
					StrSaveRec.Pointer[2] = new PointerRecord(0x0D02FA, 0x0D02F2, 0x0D02F1, 0, true, true);
					// 28 bytes gives 14 messages on the US releases, and 26 bytes gives 13 on the
					// Japanese release.
					StrSaveRec.nOrigSize = 28;
					break;
				case (byte)Rom.JPN10:
					StrSaveRec.Pointer = new PointerRecord[3];
					StrSaveRec.Pointer[0] = new PointerRecord(0x0D01AC, 0x0D01A7, 0x0D01A6, 0, true, true);
					StrSaveRec.Pointer[1] = new PointerRecord(0x0D01FC, 0x0D01F6, 0x0D01F5, 0, true, true);
					StrSaveRec.Pointer[2] = new PointerRecord(0x0D02E5, 0x0D02DD, 0x0D02DC, 0, true, true);
					StrSaveRec.nOrigSize = 26;
					break;
			}
			StrSaveRec.nOrigAddr = StrSaveRec.Pointer[0].GetFileOffset();
			StrSaveRec.nRecords = (ushort)(StrSaveRec.nOrigSize / 2);
			StrSaveRec.nAlphaType = AlphaType.MainFont;
			StrRec[(int)StrRecType.BattlePartyMsgs] = new StringRecList();

			// Chapters
			StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.Chapters];
			StrSaveRec.Pointer = new PointerRecord[1];
			switch(GlobalShared.nRomType)
			{
				case (byte)Rom.US10:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02D2EF, 0x02D2EA, 0x02D2E9, 0, true, true);
					StrSaveRec.nOrigSize = 54;
					break;
				case (byte)Rom.US11:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02D29A, 0x02D2A2, 0x02D2A1, 0, true, true);
					StrSaveRec.nOrigSize = 54;
					break;
				case (byte)Rom.JPN10:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02D06B, 0x02D066, 0x02D065, 0, true, true);
					StrSaveRec.nOrigSize = 46;
					break;
			}
			StrSaveRec.nOrigAddr = StrSaveRec.Pointer[0].GetFileOffset();
			StrSaveRec.nRecords = (ushort)(StrSaveRec.nOrigSize / 2);
			StrSaveRec.nAlphaType = AlphaType.MainFont;
			StrRec[(int)StrRecType.Chapters] = new StringRecList();

			// Credits
			StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.ClosingCredits];
			// Credits exist only outside the Japanese release. They use the ASCII font and are
			// placed by two single-argument pointer records instead of the six-argument form used
			// elsewhere.
			if (GlobalShared.nRomType != (byte)Rom.JPN10)
			{
				StrSaveRec.Pointer = new PointerRecord[2];
				StrSaveRec.Pointer[0] = new PointerRecord(10169L);
				StrSaveRec.Pointer[1] = new PointerRecord(16066L);
				StrSaveRec.nOrigAddr = StrSaveRec.Pointer[0].GetFileOffset();
				// The record count is set to 0 here instead of being derived from a byte size as
				// in the other pointer groups.
				StrSaveRec.nRecords = 0;
				StrSaveRec.nAlphaType = AlphaType.AsciiFont;
			}
			else StrSaveRec.nAlphaType = AlphaType.Empty;
			
			// Enemy and Item Names
			StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.Enemies];
			// Fixed-length name tables. Address, count and per-name length all come from
			// per-release lookups in GlobalShared rather than from a switch here, and no pointer
			// records are set.
			StrSaveRec.nOrigAddr = GlobalShared.GetRomAddr(RomAddr.EnemyNames);
			StrSaveRec.nRecords = GlobalShared.GetRomValue(RomValue.EnemyNameCount);
			StrSaveRec.nAlphaType = AlphaType.ItemFont;
			StrSaveRec.nRecSize = GlobalShared.GetRomValue(RomValue.EnemyTechNameLength);

			StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.ItemNames];
			StrSaveRec.nOrigAddr = GlobalShared.GetRomAddr(RomAddr.ItemNames);
			StrSaveRec.nRecords = GlobalShared.GetRomValue(RomValue.ItemCount);
			StrSaveRec.nAlphaType = AlphaType.ItemFont;
			StrSaveRec.nRecSize = GlobalShared.GetRomValue(RomValue.ItemNameLength);

			// The chest form's item combo shares this item-name table and displays its Value
			// column. Its bNoUpdate flag stays raised until the table is filled below, or the
			// list's moves would be stored in the selected chest.
			MForm.ChestForm.bNoUpdate = true;
			MForm.ChestForm.ItemCombo.DataSource = StrSaveRec.StringTable;
			MForm.ChestForm.ItemCombo.DisplayMember = "Value";

			// Item Descriptions
			StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.ItemDesc];
			StrSaveRec.Pointer = new PointerRecord[1];
			switch(GlobalShared.nRomType)
			{
				case (byte)Rom.US10:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02F468, 0x02F463, 0x02F462, 0, true, true);
					StrSaveRec.nOrigSize = 484;
					break;
				case (byte)Rom.US11:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02F31E, 0x02F319, 0x02F318, 0, true, true);
					StrSaveRec.nOrigSize = 484;
					break;
				case (byte)Rom.JPN10:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02EED6, 0x02EED1, 0x02EED0, 0, true, true);
					StrSaveRec.nOrigSize = 456;
					break;
			}
			StrSaveRec.nOrigAddr = StrSaveRec.Pointer[0].GetFileOffset();
			// 484 bytes gives 242 descriptions on the US releases, and 456 bytes gives 228 on the
			// Japanese release.
			StrSaveRec.nRecords = (ushort)(StrSaveRec.nOrigSize / 2);
			StrSaveRec.nAlphaType = AlphaType.MainFont;
			StrRec[(int)StrRecType.ItemDesc] = new StringRecList();

			// Locations
			StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.Locations];
			StrSaveRec.Pointer = new PointerRecord[1];
			switch(GlobalShared.nRomType)
			{
				case (byte)Rom.US10:
				case (byte)Rom.US11:
					StrSaveRec.Pointer[0] = new PointerRecord(0x025681, 0x02567C, 0x02567B, 0, true, true);
					break;
				case (byte)Rom.JPN10:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02572E, 0x025729, 0x025728, 0, true, true);
					break;
			}
			StrSaveRec.nOrigAddr = StrSaveRec.Pointer[0].GetFileOffset();
			// The size is the same on every release: 212 bytes, or 106 names.
			StrSaveRec.nOrigSize = 212;
			StrSaveRec.nRecords = (ushort)(StrSaveRec.nOrigSize / 2);
			// The font type comes from a release-dependent value cast through byte to AlphaType,
			// so that value must follow the enum's numbering.
			StrSaveRec.nAlphaType = (AlphaType)(byte)GlobalShared.GetRomValue(RomValue.LocationNameType);
			StrRec[(int)StrRecType.Locations] = new StringRecList();

			// The overworld-exit form's name combo binds to this same table, displaying Value and
			// using Index as the selected value. Like the chest form's, its bNoUpdate flag stays
			// raised until the table is filled below.
			MForm.OWExForm.bNoUpdate = true;
			MForm.OWExForm.NameCombo.DataSource = StrSaveRec.StringTable;
			MForm.OWExForm.NameCombo.DisplayMember = "Value";
			MForm.OWExForm.NameCombo.ValueMember = "Index";

			// Menu Text
			StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.Menu];
			// The Japanese release has no menu text group. Its record is marked Empty and its
			// StrRec slot is nulled, so the grid stays blank for it and every loop below skips it.
			if(GlobalShared.nRomType != (byte)Rom.JPN10)
			{
				switch(GlobalShared.nRomType)
				{
					case (byte)Rom.US10:
						StrSaveRec.Pointer = new PointerRecord[2];
						StrSaveRec.Pointer[0] = new PointerRecord(0x02E63B, 0x02E636, 0x02E635, 0, true, true);
						StrSaveRec.Pointer[1] = new PointerRecord(0x02E754, 0x02E74F, 0x02E74E, 0, true, true);
						// Here the count is set directly, but it still equals half the size: 8
						// bytes for 4 entries on US10, and 14 bytes for 7 entries on US11.
						StrSaveRec.nOrigSize = 8;
						StrSaveRec.nRecords = 4;
						break;
					case (byte)Rom.US11:
						StrSaveRec.Pointer = new PointerRecord[4];
						StrSaveRec.Pointer[0] = new PointerRecord(0x02E4D9, 0x02E4D4, 0x02E4D3, 0, true, true);
						StrSaveRec.Pointer[1] = new PointerRecord(0x02CA8B, 0x02CA86, 0x02CA85, 0, true, true);
						StrSaveRec.Pointer[2] = new PointerRecord(0x02E5F7, 0x02E5F2, 0x02E5F1, 0, true, true);
						StrSaveRec.Pointer[3] = new PointerRecord(0x02E85B, 0x02E856, 0x02E855, 0, true, true);
						StrSaveRec.nOrigSize = 14;
						StrSaveRec.nRecords = 7;
						break;
				}
				StrSaveRec.nOrigAddr = StrSaveRec.Pointer[0].GetFileOffset();
				StrSaveRec.nAlphaType = AlphaType.MainFont;
				StrRec[(int)StrRecType.Menu] = new StringRecList();
			}
			else 
			{
				StrSaveRec.nAlphaType = AlphaType.Empty;
				StrRec[(int)StrRecType.Menu] = null;
			}

			// Settings
			StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.Settings];
			// Two pointer records on every release. 100 bytes gives 50 strings on the US releases,
			// and 50 bytes gives 25 on the Japanese release.
			StrSaveRec.Pointer = new PointerRecord[2];
			switch(GlobalShared.nRomType)
			{
				case (byte)Rom.US10:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02FA7D, 0x02FA88, 0x02FA87, 0, true, true);
					StrSaveRec.Pointer[1] = new PointerRecord(0x02D39B, 0x02D3A3, 0x02D3A2, 0, true, true);
					StrSaveRec.nOrigSize = 100;
					break;
				case (byte)Rom.US11:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02F94F, 0x02F95A, 0x02F959, 0, true, true);
					StrSaveRec.Pointer[1] = new PointerRecord(0x02D2DA, 0x02D2E2, 0x02D2E1, 0, true, true);
					StrSaveRec.nOrigSize = 100;
					break;
				case (byte)Rom.JPN10:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02D110, 0x02D118, 0x02D117, 0, true, true);
					StrSaveRec.Pointer[1] = new PointerRecord(0x02F5F6, 0x02F601, 0x02F600, 0, true, true);
					StrSaveRec.nOrigSize = 50;
					break;
			}
			StrSaveRec.nOrigAddr = StrSaveRec.Pointer[0].GetFileOffset();
			StrSaveRec.nRecords = (ushort)(StrSaveRec.nOrigSize / 2);
			StrSaveRec.nAlphaType = AlphaType.MainFont;
			StrRec[(int)StrRecType.Settings] = new StringRecList();

			// Tech Names
			StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.TechNames];
			// Tech names are a fixed-length table like enemy and item names, with the per-name
			// length taken from EnemyTechNameLength.
			StrSaveRec.nOrigAddr = GlobalShared.GetRomAddr(RomAddr.TechNames);
			StrSaveRec.nRecords = GlobalShared.GetRomValue(RomValue.TechNameCount);
			StrSaveRec.nAlphaType = AlphaType.ItemFont;
			StrSaveRec.nRecSize = GlobalShared.GetRomValue(RomValue.EnemyTechNameLength);

			// Tech Descriptions
			StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.TechDesc];
			StrSaveRec.Pointer = new PointerRecord[2];
			switch(GlobalShared.nRomType)
			{
				case (byte)Rom.US10:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02BF5C, 0x02BF57, 0x02BF56, 0, true, true);
					StrSaveRec.Pointer[1] = new PointerRecord(0x0D032A, 0x0D0324, 0x0D0323, 0, true, true);
					// 242 bytes gives 121 descriptions on the US releases, and 226 bytes gives 113
					// on the Japanese release.
					StrSaveRec.nOrigSize = 242;
					break;
				case (byte)Rom.US11:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02BE6A, 0x02BE65, 0x02BE64, 0, true, true);
					StrSaveRec.Pointer[1] = new PointerRecord(0x0D032A, 0x0D0324, 0x0D0323, 0, true, true);
					StrSaveRec.nOrigSize = 242;
					break;
				case (byte)Rom.JPN10:
					StrSaveRec.Pointer[0] = new PointerRecord(0x02BE23, 0x02BE1E, 0x02BE1D, 0, true, true);
					StrSaveRec.Pointer[1] = new PointerRecord(0x0D0315, 0x0D030F, 0x0D030E, 0, true, true);
					StrSaveRec.nOrigSize = 226;
					break;
			}
			StrSaveRec.nOrigAddr = StrSaveRec.Pointer[0].GetFileOffset();
			StrSaveRec.nRecords = (ushort)(StrSaveRec.nOrigSize / 2);
			StrSaveRec.nAlphaType = AlphaType.MainFont;
			StrRec[(int)StrRecType.TechDesc] = new StringRecList();

			// Treasure Text
			StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.Treasure];
			StrSaveRec.Pointer = new PointerRecord[1];
			switch(GlobalShared.nRomType)
			{
				case (byte)Rom.US10:
				case (byte)Rom.US11:
					StrSaveRec.Pointer[0] = new PointerRecord(8452, 8447, 8446, 0, true, true);
					break;
				case (byte)Rom.JPN10:
					StrSaveRec.Pointer[0] = new PointerRecord(4052616, 4052611, 4052610, 0, true, true);
					break;
			}
			StrSaveRec.nOrigAddr = StrSaveRec.Pointer[0].GetFileOffset();
			// 10 bytes on every release gives 5 entries.
			StrSaveRec.nOrigSize = 10;
			StrSaveRec.nRecords = (ushort)(StrSaveRec.nOrigSize / 2);
			StrSaveRec.nAlphaType = AlphaType.MainFont;
			StrRec[(int)StrRecType.Treasure] = new StringRecList();

			// Years
			StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][(ushort)StrRecType.Years];
			StrSaveRec.Pointer = new PointerRecord[1];
			switch(GlobalShared.nRomType)
			{
				case (byte)Rom.US10:
					StrSaveRec.Pointer[0] = new PointerRecord(0x0268FB, 0x0268F6, 0x0268F5, 0, true, true);
					break;
				case (byte)Rom.US11:
					StrSaveRec.Pointer[0] = new PointerRecord(0x0269A7, 0x0269A2, 0x0269A1, 0, true, true);
					break;
				case (byte)Rom.JPN10:
					StrSaveRec.Pointer[0] = new PointerRecord(0x026D8A, 0x026D85, 0x026D84, 0, true, true);
					break;
			}
			StrSaveRec.nOrigAddr = StrSaveRec.Pointer[0].GetFileOffset();
			StrSaveRec.nOrigSize = 16;
			// The count is set directly to 9 rather than computed from nOrigSize.
			StrSaveRec.nRecords = 9;
			// As with Locations, the font type follows a release-dependent value.
			StrSaveRec.nAlphaType = (AlphaType)(byte)GlobalShared.GetRomValue(RomValue.LocationNameType);
			StrRec[(int)StrRecType.Years] = new StringRecList();

			// Read every string group; the Japanese ROM has no credits or menu text groups
			for(i = 0;i < (ushort)StrRecType.Count;i++)
			{
				// Skips the two groups marked Empty on the Japanese release, whose records get no
				// pointers above.
				if(GlobalShared.nRomType == (byte)Rom.JPN10)
				{
					if(i == (ushort)StrRecType.ClosingCredits) continue;
					else if(i == (ushort)StrRecType.Menu) continue;
				}

				StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][i];
				// Each record gets its group number and bNoUpdate before StringsGet runs. This
				// loop runs only after every group's settings above are in place.
				StrSaveRec.bNoUpdate = true;
				StrSaveRec.nID = (byte)i;
				StrSaveRec.StringsGet();
			}
			MForm.ChestForm.bNoUpdate = false;
			MForm.OWExForm.bNoUpdate = false;
			// A reopened image shows its own table of the chosen group
			OnChangeStringGroup(null, EventArgs.Empty);
		}

		/// <summary>
		/// Prepares every group's record for translation, skipping the same Japanese-release gaps.
		/// It then widens the Original column from 0 to 300 so the original text shows beside each
		/// string.
		/// </summary>
		public void InitTranslation()
		{
			StrSaveRecord StrSaveRec;
			for(ushort i = 0;i < (ushort)StrRecType.Count;i++)
			{
				if(GlobalShared.nRomType == (byte)Rom.JPN10)
				{
					if(i == (ushort)StrRecType.ClosingCredits) continue;
					else if(i == (ushort)StrRecType.Menu) continue;
				}
				StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][i];
				StrSaveRec.InitTranslation();
			}
			StringGridColT.Width = 300;
		}

		/// <summary>
		/// Searches the groups in index order and stops at the first whose record's FindDefault
		/// returns a row other than -1. bChange is passed through unchanged, and the method returns
		/// false when no group has a hit.
		/// </summary>
		public bool FindDefault(bool bChange)
		{
			short nResult;
			StrSaveRecord StrSaveRec;
			for(ushort i = 0;i < (ushort)StrRecType.Count;i++)
			{
				if(GlobalShared.nRomType == (byte)Rom.JPN10)
				{
					if(i == (ushort)StrRecType.ClosingCredits) continue;
					else if(i == (ushort)StrRecType.Menu) continue;
				}

				StrSaveRec = (StrSaveRecord)GlobalState.SaveRec[(ushort)RecType.Strings][i];
				nResult = StrSaveRec.FindDefault(bChange);
				if (nResult != -1)
				{
					// Setting SelectedIndex fires OnChangeStringGroup, which rebinds the grid. The
					// grid is disabled during that swap and enabled again before it scrolls to the
					// found row.
					StringGrid.Enabled = false;
					GroupCombo.Focus();
					GroupCombo.SelectedIndex = i;
					StringGrid.Enabled = true;
					StringGrid.ScrollToRow(nResult);
					return true;
				}
			}
			return false;
		}
	}
}
