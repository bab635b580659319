/*
 * Translation window: the fonts game text is shown in, and what each symbol byte of a game font
 * stands for. A font's characters come from its character table, a text file shipped with the
 * program (Fonts/<name>.txt, embedded through TranslationForm.resx); the compressed fonts add the
 * image's substring dictionaries. The window lists the symbols of the chosen font, and its menu
 * (right click) switches the translation project, which shows the Original column of the Strings
 * window, and finds the first string still at its default.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using FluxShared;
using PSVRender;

namespace Temporal_Flux
{
	/// <summary>
	/// Must exist before the Strings window and the event editors, which take its fonts.
	/// </summary>
	internal class TranslationForm : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		public MDIForm MForm;
		public Font TransFont = new Font("Tahoma", 8.25F);						// Game text in grids, trees and labels
		public Font FixedFont = new Font(FontFamily.GenericMonospace, 8.25F);	// Hex and script text boxes
		public MenuItem mnuTransProj;											// Translation project on: the Original column shows
		private MenuItem mnuFindDefault;
		private ContextMenu TransMenu;
		private GGRLib.FlatCombo FontCombo;
		private TextBox SymbolText;

		/// <summary>
		/// Table file of each AlphaType font; JapNulls and Dialogue use the main font's characters.
		/// </summary>
		private static readonly string[] sTableName = { "MainFont", "ItemFont", "AsciiFont", "MainFont", "MainFont" };
		private static string[][] sFontTable = new string[sTableName.Length][];

		// Substring dictionaries of DictImage: alphabet 0 from SubstringStart on, then alphabets 1 and 2
		private byte[] DictImage;
		private ushort nSubStart;
		private string[] sDict0, sDict12;

		public TranslationForm(MDIForm CallingForm)
		{
			InitializeComponent();
			MForm = CallingForm;
			for (AlphaType i = AlphaType.MainFont; i < AlphaType.Empty; i++)
				FontCombo.Items.Add(i.ToString());
			FontCombo.SelectedIndex = 0;
		}

		private void InitializeComponent()
		{
			this.TransMenu = new System.Windows.Forms.ContextMenu();
			this.mnuTransProj = new System.Windows.Forms.MenuItem();
			this.mnuFindDefault = new System.Windows.Forms.MenuItem();
			this.FontCombo = new GGRLib.FlatCombo();
			this.SymbolText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			//
			// TransMenu
			//
			this.TransMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuTransProj,
				this.mnuFindDefault});
			//
			// mnuTransProj
			//
			this.mnuTransProj.Index = 0;
			this.mnuTransProj.Text = "&Translation Project";
			this.mnuTransProj.Click += new System.EventHandler(this.OnTransProj);
			//
			// mnuFindDefault
			//
			this.mnuFindDefault.Index = 1;
			this.mnuFindDefault.Text = "&Find Default";
			this.mnuFindDefault.Click += new System.EventHandler(this.OnFindDefault);
			//
			// FontCombo
			//
			this.FontCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.FontCombo.Location = new System.Drawing.Point(2, 2);
			this.FontCombo.Name = "FontCombo";
			this.FontCombo.Size = new System.Drawing.Size(152, 21);
			this.FontCombo.TabIndex = 0;
			this.FontCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeFont);
			//
			// SymbolText
			//
			this.SymbolText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
				| System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.SymbolText.ContextMenu = this.TransMenu;
			this.SymbolText.Location = new System.Drawing.Point(0, 26);
			this.SymbolText.Multiline = true;
			this.SymbolText.Name = "SymbolText";
			this.SymbolText.ReadOnly = true;
			this.SymbolText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.SymbolText.Size = new System.Drawing.Size(220, 300);
			this.SymbolText.TabIndex = 1;
			//
			// TranslationForm
			//
			this.ClientSize = new System.Drawing.Size(220, 326);
			this.ContextMenu = this.TransMenu;
			this.Controls.Add(this.FontCombo);
			this.Controls.Add(this.SymbolText);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.HideOnClose = true;
			this.Name = "TranslationForm";
			this.TabText = "Translation";
			this.Text = "Translation";
			this.VisibleChanged += new System.EventHandler(this.OnChangeFont);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Text that symbol nSymbol stands for in font nFont (an AlphaType), alphabet nAlphabet (0,
		/// or the prefix byte written before the symbol); "" where there is no entry. In the main
		/// and dialogue fonts the image's dictionaries come first: alphabet 0 from SubstringStart
		/// on (Substring0), alphabets 1 and 2 (Substring12, 256 symbols each).
		/// </summary>
		public string GetDictVal(byte nFont, byte nAlphabet, byte nSymbol)
		{
			if (nFont >= sTableName.Length || nAlphabet > 2)
				return "";
			if (nFont == (byte)AlphaType.MainFont || nFont == (byte)AlphaType.Dialogue)
			{
				ReadDictionaries();
				string[] sDict = nAlphabet == 0 ? sDict0 : sDict12;
				int nEntry = nAlphabet == 0 ? nSymbol - nSubStart : (nAlphabet - 1) * 256 + nSymbol;
				if (nEntry >= 0 && nEntry < sDict.Length)
					return sDict[nEntry];
			}
			if (nAlphabet != 0)
				return "";
			return FontTable(nFont)[nSymbol] ?? "";
		}

		/// <summary>
		/// Reads a table file: one symbol a line, its byte in hex, a tab, then its text, where \n is
		/// a line break, \s a space and \\ a backslash. Lines starting with # are comments.
		/// </summary>
		private static string[] FontTable(byte nFont)
		{
			if (sFontTable[nFont] != null)
				return sFontTable[nFont];
			string[] sTable = new string[256];
			string sFile = new ResourceManager(typeof(TranslationForm)).GetString(sTableName[nFont]);
			foreach (string sLine in sFile.Split('\n'))
			{
				int nTab = sLine.IndexOf('\t');
				if (sLine.StartsWith("#") || nTab < 0)
					continue;
				StringBuilder sText = new StringBuilder();
				string sEntry = sLine.Substring(nTab + 1).TrimEnd('\r');
				for (int i = 0; i < sEntry.Length; i++)
				{
					if (sEntry[i] == '\\' && i + 1 < sEntry.Length)
					{
						i++;
						sText.Append(sEntry[i] == 'n' ? "\r\n" : sEntry[i] == 's' ? " " : sEntry[i].ToString());
					}
					else sText.Append(sEntry[i]);
				}
				sTable[Convert.ToByte(sLine.Substring(0, nTab), 16)] = sText.ToString();
			}
			// Fonts that share a file share its table
			for (int i = 0; i < sTableName.Length; i++)
				if (sTableName[i] == sTableName[nFont])
					sFontTable[i] = sTable;
			return sTable;
		}

		/// <summary>
		/// Reads the dictionaries again when another image is loaded. Each is a table of 16-bit
		/// pointers into its own bank; an entry is a length byte, then that many main-font bytes.
		/// </summary>
		private void ReadDictionaries()
		{
			if (DictImage == GlobalShared.WorkingData && sDict0 != null)
				return;
			DictImage = GlobalShared.WorkingData;
			sDict0 = new string[0];
			sDict12 = new string[0];
			if (DictImage == null)
				return;
			nSubStart = GlobalShared.GetRomValue(RomValue.SubstringStart);
			sDict0 = ReadDictionary(RomAddr.Substring0, GlobalShared.GetRomValue(RomValue.Substring0Count));
			sDict12 = ReadDictionary(RomAddr.Substring12, GlobalShared.GetRomValue(RomValue.Substring12Count));
		}

		private string[] ReadDictionary(RomAddr nTable, ushort nCount)
		{
			uint nAddr = GlobalShared.GetRomAddr(nTable);
			string[] sDict = new string[nCount];
			for (uint i = 0; i < nCount; i++)
			{
				uint nEntry = (nAddr & 0xFFFF0000) | SNES.GetShort(DictImage, nAddr + i * 2);
				StringBuilder sText = new StringBuilder();
				for (uint j = 1; j <= DictImage[nEntry]; j++)
				{
					string sChar = FontTable((byte)AlphaType.MainFont)[DictImage[nEntry + j]];
					sText.Append(sChar ?? "{" + SNES.HexStr(DictImage[nEntry + j]) + "}");
				}
				sDict[i] = sText.ToString();
			}
			return sDict;
		}

		/// <summary>
		/// Lists the chosen font's symbols, the dictionaries of the open image included.
		/// </summary>
		private void OnChangeFont(object sender, EventArgs e)
		{
			StringBuilder sList = new StringBuilder();
			for (int a = 0; a < 3; a++)
				for (int s = 0; s < 256; s++)
				{
					string sVal = GetDictVal((byte)FontCombo.SelectedIndex, (byte)a, (byte)s);
					if (sVal.Length != 0)
						sList.Append((a != 0 ? SNES.HexStr((byte)a) + " " : "") + SNES.HexStr((byte)s) + "\t" + sVal.Replace("\r\n", "\\n") + "\r\n");
				}
			SymbolText.Text = sList.ToString();
		}

		/// <summary>
		/// Switches the translation project: on, each string shows beside its original text.
		/// </summary>
		private void OnTransProj(object sender, EventArgs e)
		{
			mnuTransProj.Checked = !mnuTransProj.Checked;
			if (mnuTransProj.Checked)
				MForm.StrForm.InitTranslation();
			else MForm.StrForm.StringGridColT.Width = 0;
		}

		private void OnFindDefault(object sender, EventArgs e)
		{
			MForm.StrForm.Show(MForm.DockMan);
			if (!MForm.StrForm.FindDefault(false))
				MForm.PostMainStatus("No string is at its default");
		}
	}
}
