/*
 * Edits the treasure chest table of the selected location, held in
 * GlobalState.SaveRec[(int)RecType.Treasure][0].LocalRec, as 4-byte records: X, Y, then a 16-bit value whose low byte
 * is at +2 and high byte at +3. LocationFocusEnter loads the chest count and shows chest 0.
 * OnChangeTreasure then decodes the selected record into the controls while bNoUpdate is set. The
 * change handlers encode the edited field back into nData and set bModified, and the count and
 * position handlers also redraw the active LocationForm's tile map.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GGRLib;
using FluxShared;
using PSVRender;
using WeifenLuo.WinFormsUI.Docking;

namespace Temporal_Flux
{
	internal class TreasureForm : DockContent
	{

		/// <summary>
		/// The owning MDI window; its active child is cast to LocationForm for redraws, and its
		/// children are switched to treasure display on focus.
		/// </summary>
		private MDIForm MForm;

		/// <summary>
		/// True while OnChangeTreasure fills the controls, so their change handlers do not write
		/// the values straight back into the record.
		/// </summary>
		public bool bNoUpdate;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label14;
		public System.Windows.Forms.NumericUpDown TotalChestsSpin;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label7;
		public System.Windows.Forms.NumericUpDown ChestSpin;
		public System.Windows.Forms.NumericUpDown YSpin;
		public System.Windows.Forms.NumericUpDown XSpin;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label sLocationCat;
		private System.Windows.Forms.Label label10;
		public System.Windows.Forms.Panel TreasurePanel;
		public GGRLib.FlatCombo TypeCombo;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Label label4;
		public System.Windows.Forms.NumericUpDown LocationSpin;
		private System.Windows.Forms.Label label3;
		public System.Windows.Forms.NumericUpDown GoldSpin;
		public GGRLib.FlatCombo ItemCombo;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label label6;

		public TreasureForm(MDIForm CallingForm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			MForm = CallingForm;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.TotalChestsSpin = new System.Windows.Forms.NumericUpDown();
			this.label14 = new System.Windows.Forms.Label();
			this.ChestSpin = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.YSpin = new System.Windows.Forms.NumericUpDown();
			this.XSpin = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.TreasurePanel = new System.Windows.Forms.Panel();
			this.ItemCombo = new GGRLib.FlatCombo();
			this.label4 = new System.Windows.Forms.Label();
			this.LocationSpin = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.GoldSpin = new System.Windows.Forms.NumericUpDown();
			this.TypeCombo = new GGRLib.FlatCombo();
			this.label21 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.sLocationCat = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.TotalChestsSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ChestSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.YSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.XSpin)).BeginInit();
			this.TreasurePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.LocationSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GoldSpin)).BeginInit();
			this.SuspendLayout();
			// 
			// TotalChestsSpin
			// 
			this.TotalChestsSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TotalChestsSpin.Hexadecimal = true;
			this.TotalChestsSpin.Location = new System.Drawing.Point(85, 22);
			this.TotalChestsSpin.Maximum = new System.Decimal(new int[] {
																			128,
																			0,
																			0,
																			0});
			this.TotalChestsSpin.Name = "TotalChestsSpin";
			this.TotalChestsSpin.Size = new System.Drawing.Size(81, 17);
			this.TotalChestsSpin.TabIndex = 39;
			this.TotalChestsSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.TotalChestsSpin.ValueChanged += new System.EventHandler(this.OnChangeTotal);
			// 
			// label14
			// 
			this.label14.BackColor = System.Drawing.SystemColors.Window;
			this.label14.Location = new System.Drawing.Point(5, 22);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(78, 17);
			this.label14.TabIndex = 40;
			this.label14.Text = "Total Chests";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ChestSpin
			// 
			this.ChestSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ChestSpin.Hexadecimal = true;
			this.ChestSpin.Location = new System.Drawing.Point(85, 41);
			this.ChestSpin.Maximum = new System.Decimal(new int[] {
																	   54,
																	   0,
																	   0,
																	   0});
			this.ChestSpin.Name = "ChestSpin";
			this.ChestSpin.Size = new System.Drawing.Size(81, 17);
			this.ChestSpin.TabIndex = 41;
			this.ChestSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.ChestSpin.ValueChanged += new System.EventHandler(this.OnChangeTreasure);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(5, 41);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(78, 17);
			this.label1.TabIndex = 42;
			this.label1.Text = "Chest";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label7
			// 
			this.label7.BackColor = System.Drawing.SystemColors.Window;
			this.label7.Location = new System.Drawing.Point(5, 97);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(78, 17);
			this.label7.TabIndex = 46;
			this.label7.Text = "X";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.SystemColors.Window;
			this.label6.Location = new System.Drawing.Point(5, 116);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(78, 17);
			this.label6.TabIndex = 45;
			this.label6.Text = "Y";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// YSpin
			// 
			this.YSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.YSpin.Hexadecimal = true;
			this.YSpin.Location = new System.Drawing.Point(85, 116);
			this.YSpin.Maximum = new System.Decimal(new int[] {
																  255,
																  0,
																  0,
																  0});
			this.YSpin.Name = "YSpin";
			this.YSpin.Size = new System.Drawing.Size(81, 17);
			this.YSpin.TabIndex = 44;
			this.YSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.YSpin.ValueChanged += new System.EventHandler(this.OnChangeSrcY);
			// 
			// XSpin
			// 
			this.XSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.XSpin.Hexadecimal = true;
			this.XSpin.Location = new System.Drawing.Point(85, 97);
			this.XSpin.Maximum = new System.Decimal(new int[] {
																  255,
																  0,
																  0,
																  0});
			this.XSpin.Name = "XSpin";
			this.XSpin.Size = new System.Drawing.Size(81, 17);
			this.XSpin.TabIndex = 43;
			this.XSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.XSpin.ValueChanged += new System.EventHandler(this.OnChangeSrcX);
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Location = new System.Drawing.Point(5, 135);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(78, 17);
			this.label2.TabIndex = 48;
			this.label2.Text = "Item";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TreasurePanel
			// 
			this.TreasurePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TreasurePanel.Controls.Add(this.ItemCombo);
			this.TreasurePanel.Controls.Add(this.label4);
			this.TreasurePanel.Controls.Add(this.LocationSpin);
			this.TreasurePanel.Controls.Add(this.label3);
			this.TreasurePanel.Controls.Add(this.GoldSpin);
			this.TreasurePanel.Controls.Add(this.TypeCombo);
			this.TreasurePanel.Controls.Add(this.label21);
			this.TreasurePanel.Controls.Add(this.label10);
			this.TreasurePanel.Controls.Add(this.sLocationCat);
			this.TreasurePanel.Controls.Add(this.TotalChestsSpin);
			this.TreasurePanel.Controls.Add(this.label14);
			this.TreasurePanel.Controls.Add(this.ChestSpin);
			this.TreasurePanel.Controls.Add(this.label1);
			this.TreasurePanel.Controls.Add(this.label7);
			this.TreasurePanel.Controls.Add(this.label6);
			this.TreasurePanel.Controls.Add(this.YSpin);
			this.TreasurePanel.Controls.Add(this.XSpin);
			this.TreasurePanel.Controls.Add(this.label2);
			this.TreasurePanel.Enabled = false;
			this.TreasurePanel.Location = new System.Drawing.Point(1, 1);
			this.TreasurePanel.Name = "TreasurePanel";
			this.TreasurePanel.Size = new System.Drawing.Size(172, 197);
			this.TreasurePanel.TabIndex = 68;
			// 
			// ItemCombo
			// 
			this.ItemCombo.DropDownWidth = 150;
			this.ItemCombo.ItemHeight = 13;
			this.ItemCombo.Items.AddRange(new object[] {
														   "Item",
														   "Gold",
														   "Empty",
														   "Pointer"});
			this.ItemCombo.Location = new System.Drawing.Point(83, 133);
			this.ItemCombo.Name = "ItemCombo";
			this.ItemCombo.Size = new System.Drawing.Size(85, 21);
			this.ItemCombo.TabIndex = 76;
			this.ItemCombo.SelectedIndexChanged += new System.EventHandler(this.OnItem);
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.SystemColors.Window;
			this.label4.Location = new System.Drawing.Point(5, 173);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(78, 17);
			this.label4.TabIndex = 75;
			this.label4.Text = "Location";
			this.toolTip1.SetToolTip(this.label4, "Location to get treasure data from");
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LocationSpin
			// 
			this.LocationSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.LocationSpin.Enabled = false;
			this.LocationSpin.Hexadecimal = true;
			this.LocationSpin.Location = new System.Drawing.Point(85, 173);
			this.LocationSpin.Maximum = new System.Decimal(new int[] {
																		 511,
																		 0,
																		 0,
																		 0});
			this.LocationSpin.Name = "LocationSpin";
			this.LocationSpin.Size = new System.Drawing.Size(81, 17);
			this.LocationSpin.TabIndex = 74;
			this.LocationSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.LocationSpin.ValueChanged += new System.EventHandler(this.OnLocation);
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.SystemColors.Window;
			this.label3.Location = new System.Drawing.Point(5, 154);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(78, 17);
			this.label3.TabIndex = 73;
			this.label3.Text = "Gold";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GoldSpin
			// 
			this.GoldSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.GoldSpin.Enabled = false;
			this.GoldSpin.Hexadecimal = true;
			this.GoldSpin.Increment = new System.Decimal(new int[] {
																	   2,
																	   0,
																	   0,
																	   0});
			this.GoldSpin.Location = new System.Drawing.Point(85, 154);
			this.GoldSpin.Maximum = new System.Decimal(new int[] {
																	 65534,
																	 0,
																	 0,
																	 0});
			this.GoldSpin.Name = "GoldSpin";
			this.GoldSpin.Size = new System.Drawing.Size(81, 17);
			this.GoldSpin.TabIndex = 72;
			this.GoldSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.GoldSpin.ValueChanged += new System.EventHandler(this.OnGold);
			// 
			// TypeCombo
			// 
			this.TypeCombo.DropDownWidth = 96;
			this.TypeCombo.ItemHeight = 13;
			this.TypeCombo.Items.AddRange(new object[] {
														   "Item",
														   "Gold",
														   "Empty",
														   "Pointer"});
			this.TypeCombo.Location = new System.Drawing.Point(83, 76);
			this.TypeCombo.Name = "TypeCombo";
			this.TypeCombo.Size = new System.Drawing.Size(85, 21);
			this.TypeCombo.TabIndex = 71;
			this.TypeCombo.SelectedIndexChanged += new System.EventHandler(this.OnType);
			// 
			// label21
			// 
			this.label21.BackColor = System.Drawing.SystemColors.Window;
			this.label21.Location = new System.Drawing.Point(5, 78);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(78, 17);
			this.label21.TabIndex = 70;
			this.label21.Text = "Type";
			this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label10
			// 
			this.label10.BackColor = System.Drawing.SystemColors.Control;
			this.label10.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label10.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.label10.Location = new System.Drawing.Point(5, 60);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(64, 17);
			this.label10.TabIndex = 69;
			this.label10.Text = "Treasure";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// sLocationCat
			// 
			this.sLocationCat.BackColor = System.Drawing.SystemColors.Control;
			this.sLocationCat.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.sLocationCat.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.sLocationCat.Location = new System.Drawing.Point(5, 4);
			this.sLocationCat.Name = "sLocationCat";
			this.sLocationCat.Size = new System.Drawing.Size(155, 17);
			this.sLocationCat.TabIndex = 68;
			this.sLocationCat.Text = "Chest";
			this.sLocationCat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TreasureForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(175, 200);
			this.Controls.Add(this.TreasurePanel);
			this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight;
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.HideOnClose = true;
			this.Name = "TreasureForm";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockLeft;
			this.TabText = "Treasure";
			this.Text = "Treasure";
			this.Enter += new System.EventHandler(this.OnFocusEnter);
			((System.ComponentModel.ISupportInitialize)(this.TotalChestsSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ChestSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.YSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.XSpin)).EndInit();
			this.TreasurePanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.LocationSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GoldSpin)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public void LocationFocusEnter( MapForm LocForm)
		{
			// nDataSize counts bytes at four per chest, so 0x18 gives 6 chests; when the value
			// changes, OnChangeTotal fires, rewrites the same size and sets ChestSpin's maximum.
			TotalChestsSpin.Value = GlobalState.SaveRec[(int)RecType.Treasure][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nDataSize >> 2;
			ChestSpin.Value = 0;
			// Called directly because setting ChestSpin to 0 raises ValueChanged only when it was
			// not already 0.
			OnChangeTreasure(null, EventArgs.Empty);
		}

		private void OnChangeTreasure(object sender, EventArgs e)
		{
			int nChestOff;
			byte[] ChestData;

			bNoUpdate = true;

			ChestData = GlobalState.SaveRec[(int)RecType.Treasure][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData;
			// Byte offset of the record: chest 5 starts at byte 20.
			nChestOff = ((int)ChestSpin.Value) << 2;

			// X and Y both zero mark a pointer whose bytes 2-3 hold a location number.
			if( (ChestData[nChestOff] == 0) && (ChestData[nChestOff + 1] == 0) )
			{
				// No position, so the slot points to another location's treasure data
				TypeCombo.SelectedIndex = 3;
				LocationSpin.Value =  SNES.GetShort( ChestData, nChestOff + 2); ;
			}

			else if( (ChestData[nChestOff + 3] & 0x80) == 0x80)
			{
                TypeCombo.SelectedIndex = 1;	// GP
				// Bit 15 flags gold and the other 15 bits hold half the amount: bytes 0x32, 0x80
				// give 0x32 << 1 = 100.
				GoldSpin.Value = ((((ChestData[nChestOff + 3] & 0x7F) << 8) | ChestData[nChestOff + 2] ) << 1);
			}

			else if( (ChestData[nChestOff + 3] & 0x40) == 0x40 )
			{
				// Bit 14 without bit 15 marks an empty chest.
				TypeCombo.SelectedIndex = 2;	//Empty
			}

			else
			{
				TypeCombo.SelectedIndex = 0;	// Item
				// Byte 2 is the item index; values past the combo's entries show as entry 0.
				if( (ChestData[nChestOff + 2]) >= ItemCombo.Items.Count )
				{
					ItemCombo.SelectedIndex = 0;
				}
				else
				{
					ItemCombo.SelectedIndex = ChestData[nChestOff + 2];
				}
			}

			// Set after the type, so a pointer shows 0,0.
			XSpin.Value = ChestData[nChestOff];
			YSpin.Value = ChestData[nChestOff + 1];


			bNoUpdate = false;
		}

		private void OnChangeTotal(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				// Stores the count back as bytes, e.g. 6 chests become 24.
				GlobalState.SaveRec[(int)RecType.Treasure][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nDataSize = (ushort)(((ushort)TotalChestsSpin.Value) << 2);
				GlobalState.SaveRec[(int)RecType.Treasure][0].bModified = true;
				if(TotalChestsSpin.Value == 0)
				{
					ChestSpin.Maximum = 0;
				}
				else
				{
					ChestSpin.Maximum = TotalChestsSpin.Value - 1;
				}
				((LocationForm)MForm.ActiveMdiChild).TileMap.RestoreMap();
			}
		}

		private void OnChangeSrcX(object sender, EventArgs e)
		{
			if(!bNoUpdate)
			{
				// Byte 0 of the record is X.
				GlobalState.SaveRec[(int)RecType.Treasure][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData[((int)ChestSpin.Value) << 2] = (byte)XSpin.Value;
				GlobalState.SaveRec[(int)RecType.Treasure][0].bModified = true;
				((LocationForm)MForm.ActiveMdiChild).TileMap.RestoreMap();
			}
		}

		private void OnChangeSrcY(object sender, EventArgs e)
		{
			if(!bNoUpdate)
			{
				// Byte 1 of the record is Y.
				GlobalState.SaveRec[(int)RecType.Treasure][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData[(((int)ChestSpin.Value) << 2) + 1] = (byte)YSpin.Value;
				GlobalState.SaveRec[(int)RecType.Treasure][0].bModified = true;
				((LocationForm)MForm.ActiveMdiChild).TileMap.RestoreMap();
			}
		}

		private void OnType(object sender, System.EventArgs e)
		{
			// Only the fields used by the chosen type stay editable; a pointer's X and Y must
			// remain 0.
			ItemCombo.Enabled = ( TypeCombo.SelectedIndex == 0 );
			GoldSpin.Enabled = ( TypeCombo.SelectedIndex == 1 );
			XSpin.Enabled = (TypeCombo.SelectedIndex !=3);
			YSpin.Enabled = (TypeCombo.SelectedIndex !=3);
			LocationSpin.Enabled = (TypeCombo.SelectedIndex == 3);

			// Only a user change re-encodes the chest, using the current control values.
			if(!bNoUpdate)
				switch(TypeCombo.SelectedIndex)
				{
					case 0:	// Item
						OnItem(null, EventArgs.Empty);
						break;
					case 1:	// Gold
						OnGold(null, EventArgs.Empty);
						break;
					case 2:	// Empty
						SaveRecord srec;
						srec = GlobalState.SaveRec[(int)RecType.Treasure][0];
						// Bit 14 alone marks the chest empty.
						SNES.SetShort( srec.LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData, (((int)ChestSpin.Value) << 2) + 2, 0x4000);
						srec.bModified = true;

						break;
					case 3:	// Pointer
						// Zeroing X and Y fires their handlers, which write 0 to bytes 0-1 and
						// redraw, giving the pointer marker before the location is written.
						XSpin.Value = 0;
						YSpin.Value = 0;
						OnLocation(null, EventArgs.Empty);
						break;

				}
		}

		private void OnItem(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				SaveRecord srec;
				byte[] ChestData;
				int nChestOff;

				srec = GlobalState.SaveRec[(int)RecType.Treasure][0];
				ChestData = srec.LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData;
				nChestOff = ((int)ChestSpin.Value) << 2;
				// Clearing byte 3 removes the gold and empty flags, so the record decodes as an
				// item.
				ChestData[nChestOff + 2] = (byte)ItemCombo.SelectedIndex;
				ChestData[nChestOff + 3] = 0;
				srec.bModified = true;
			}
		}

		private void OnGold(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				ushort nHalfGold;
				SaveRecord srec;

				// The amount is stored halved, matching GoldSpin's step of 2: 100 becomes 50 and
				// is written as 0x8032.
				nHalfGold = (ushort)((int)GoldSpin.Value >> 1);
				srec = GlobalState.SaveRec[(int)RecType.Treasure][0];
				SNES.SetShort( srec.LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData, (((int)ChestSpin.Value) << 2) + 2, (uint)(0x8000 | nHalfGold));
				srec.bModified = true;
			}
		}

		void OnLocation(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				ushort nLocation;
				SaveRecord srec;

				nLocation = (ushort)LocationSpin.Value;
				srec = GlobalState.SaveRec[(int)RecType.Treasure][0];
				// Locations run to 511, so bits 14 and 15 stay clear and the value never decodes
				// as gold or empty.
				SNES.SetShort( srec.LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData, (((int)ChestSpin.Value) << 2) + 2, nLocation);
				srec.bModified = true;
			}
		}

		private void OnFocusEnter(object sender, EventArgs e)
		{
			foreach(Form child in MForm.MdiChildren)
			{

				// Puts every open location map into treasure display while this panel has focus.
				if(child.GetType() == typeof(LocationForm))
				{
					((LocationForm)child).SetDisplayMode(DisplayMode.Treasure);
				}
			}
		}

	}
}
