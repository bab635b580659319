/*
 * Tests the 15 string groups of a TestRom image on the shared main window. Loaded text must match
 * TestRom.StrText. Grid edits must survive a save and reload, names must feed the chest and
 * overworld exit panels, and the translation-project view and Find Default are exercised. Shared
 * strings are checked under each ReuseBreakType, and each group's font under its bytes. Grid steps
 * go through InStrings, so the Strings window is hidden even when an assertion throws.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using FluxShared;
using PSVRender;
using Temporal_Flux;
using Xunit;

public class StringsTests
{
	/// <summary>
	/// The global save-record list holds one record per group, indexed by group number 0..14.
	/// </summary>
	static StrSaveRecord Rec(int g)
	{
		return (StrSaveRecord)GlobalState.SaveRec[(int)RecType.Strings][g];
	}

	// Runs a step with the Strings window open, then hides it (a grid left showing stalls Mono's
	// teardown)
	static void InStrings(MDIForm MForm, Action Step)
	{
		MForm.StrForm.Show(MForm.DockMan);
		try { Step(); }
		finally { MForm.StrForm.Hide(); }
	}

	// Every row of every group reads as the test image wrote it, but row nRow of group g
	static void AssertStrings(TestRom Rom, int g = -1, int nRow = -1, string sText = null)
	{
		// A group with no rows on this type has a StrCount of 0 and is skipped. The defaults g =
		// -1 and nRow = -1 match no cell, so every row is compared with StrText.
		for (int k = 0; k < 15; k++)
			for (int i = 0; i < Rom.StrCount(k); i++)
				Assert.Equal(k == g && i == nRow ? sText : TestRom.StrText(Rom.nType, k, i), Rec(k).StringTable.Rows[i]["Value"]);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void EveryGroupLoadsAndShowsItsTable(byte nType)
	{
		TestApp.Run(MForm =>
		{
			TestRom Rom = new TestRom(nType);
			TestApp.Open(MForm, Rom);
			AssertStrings(Rom);
			InStrings(MForm, () =>
			{
				for (int g = 0; g < 15; g++)
				{
					MForm.StrForm.GroupCombo.SelectedIndex = g;
					// An empty group leaves the grid unbound; the other groups bind their own
					// StringTable.
					if (Rom.StrCount(g) == 0)
						Assert.Null(MForm.StrForm.StringGrid.DataSource);
					else
					{
						Assert.Same(Rec(g).StringTable, MForm.StrForm.StringGrid.DataSource);
						Assert.Equal("01", Rec(g).StringTable.Rows[1]["Index"]);
					}
				}
			});
		});
	}

	[Theory]
	[InlineData(0, 6, 5, "Axe", false)]
	[InlineData(1, 0, 2, "A", false)]
	[InlineData(2, 10, 3, "A much longer setting than before", true)]
	[InlineData(1, 4, 1, "Closing credits, line one!", true)]
	public void EditSaveReopenKeepsEditAndTheRest(byte nType, int g, int nRow, string sText, bool bMoves)
	{
		TestApp.Run(MForm =>
		{
			TestRom Rom = new TestRom(nType);
			TestApp.Open(MForm, Rom);
			InStrings(MForm, () =>
			{
				MForm.StrForm.GroupCombo.SelectedIndex = g;
				MForm.StrForm.StringGrid[nRow, 1] = sText;
				Assert.True(Rec(g).bModified);
				MForm.SaveROM();
				// The two long texts make the saved working data longer than the 4 MiB test image.
				// The short ones fit, so the length stays unchanged.
				Assert.Equal(bMoves, GlobalShared.WorkingData.Length > Rom.Data.Length);
				Assert.True(MForm.LoadROM(MForm.OpenROM.FileName));
				// Rec(g) is looked up again after the reload, so the grid must be bound to the new
				// record's table.
				Assert.Same(Rec(g).StringTable, MForm.StrForm.StringGrid.DataSource);
			});
			AssertStrings(Rom, g, nRow, sText);
			// Each pointer to the group's table must lead to the address the table was loaded
			// from. A record with a null Pointer array checks nothing.
			foreach (PointerRecord Ptr in Rec(g).Pointer ?? new PointerRecord[0])
				Assert.Equal(Rec(g).nOrigAddr, Ptr.GetFileOffset());
		});
	}

	[Fact]
	public void NamesReachTreasureAndOWExitPanels()
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom(1));
			MForm.OnTreasure(null, EventArgs.Empty);
			ComboBox Items = MForm.ChestForm.ItemCombo;
			// Row 5 of group 6 (items) supplies item 5's name. Changing the table shows at once in
			// the open combo, without reopening the panel.
			Assert.Equal(0xF2, Items.Items.Count);
			Assert.Equal("It5", Items.GetItemText(Items.Items[5]));
			Rec(6).StringTable.Rows[5]["Value"] = "Axe";
			Assert.Equal("Axe", Items.GetItemText(Items.Items[5]));

			MForm.OnOWExitsWin(null, EventArgs.Empty);
			// The selection is made with bNoUpdate set. Value 03 must still show the name Lo3, row
			// 3 of group 8.
			MForm.OWExForm.bNoUpdate = true;
			MForm.OWExForm.NameCombo.SelectedValue = "03";
			MForm.OWExForm.bNoUpdate = false;
			Assert.Equal("Lo3", MForm.OWExForm.NameCombo.Text);

			// Filling the tables of a reopened image is no edit in the panels (an open map window
			// would refocus them)
			foreach (Form Map in MForm.MdiChildren.OfType<MapForm>().ToArray())
				Map.Close();
			GlobalState.LocPropForm.LocationCombo.SelectedIndex = 0;
			MForm.OWPropForm.OverworldCombo.SelectedIndex = 0;
			// After the reload, the Treasure and OWExit records must not be marked modified.
			Assert.True(MForm.LoadROM(MForm.OpenROM.FileName));
			Assert.False(GlobalState.SaveRec[(int)RecType.Treasure][0].bModified);
			Assert.False(GlobalState.SaveRec[(int)RecType.OWExit][0].bModified);
		});
	}

	[Fact]
	public void TranslationProjectShowsOriginalAndFindDefaultJumps()
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom(0));
			StringForm StrForm = MForm.StrForm;
			InStrings(MForm, () =>
			{
				StrForm.GroupCombo.SelectedIndex = 0;
				StrForm.StringGrid[0, 1] = "Zero";
				MForm.TransForm.mnuTransProj.PerformClick();
				// The first click adds a 300-wide column whose Original keeps the loaded text, so
				// the edited row 0 still reads Ag0. The second click sets the width back to 0.
				Assert.Equal(300, StrForm.StringGridColT.Width);
				Assert.Equal("Ag0", Rec(0).StringTable.Rows[0]["Original"]);

				StrForm.GroupCombo.SelectedIndex = 5;
				MForm.TransForm.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == "&Find Default").PerformClick();
				// Find Default, started from group 5, moves the grid to group 0 and selects row 1.
				Assert.Equal(0, StrForm.GroupCombo.SelectedIndex);
				Assert.Equal(1, StrForm.StringGrid.CurrentRowIndex);
				Assert.Equal(0, Rec(0).FindDefault(true));
				Assert.Equal(-1, Rec(5).FindDefault(true));

				MForm.TransForm.mnuTransProj.PerformClick();
				Assert.Equal(0, StrForm.StringGridColT.Width);
			});
		});
	}

	// Ages 6 and 7 share their bytes; 6 is set to the text of 5
	[Theory]
	[InlineData(ReuseBreakType.None, "Ag6", false)]
	[InlineData(ReuseBreakType.Keep, "Ag6", true)]
	[InlineData(ReuseBreakType.Convert, "Ag5", true)]
	public void SharedStringEditFollowsReuseBreak(ReuseBreakType nReuse, string sRow7, bool bMerged)
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom(1));
			Rec(0).nReuseBreak = nReuse;
			Rec(0).StringTable.Rows[6]["Value"] = "Ag5";
			// Under None, editing row 6 leaves row 7 at Ag6. Under Keep, row 7 also stays Ag6.
			// Under Convert, row 7 follows the edit to Ag5.
			Assert.Equal(sRow7, Rec(0).StringTable.Rows[7]["Value"]);
			MForm.SaveROM();
			MForm.LoadROM(MForm.OpenROM.FileName);
			Assert.Equal(new object[] { "Ag5", "Ag5", sRow7 }, Enumerable.Range(5, 3).Select(i => Rec(0).StringTable.Rows[i]["Value"]));
			// This reads word i of group 0's pointer table in the saved data; equal words mean two
			// rows point at the same bytes. Keep and Convert merge rows 5 and 6, but only Convert
			// also points row 7 at them.
			Func<int, ushort> Ptr = i => SNES.GetShort(GlobalShared.WorkingData, Rec(0).nOrigAddr + i * 2);
			Assert.Equal(bMerged, Ptr(5) == Ptr(6));
			Assert.Equal(nReuse == ReuseBreakType.Convert, Ptr(5) == Ptr(7));
		});
	}

	// Substrings only in compressed fonts, alphabet 1, bare line feeds, a break symbol without its
	// line break, {hh}, ASCII characters as they are, item icons
	[Theory]
	[InlineData(1, 7, "Hit the foe", "CB B2 BD FF 21 AF B8 AE")]
	[InlineData(0, 8, "Hit the foe", "CB B2 BD FF BD B1 AE FF AF B8 AE")]
	[InlineData(0, 7, "Sword{7F}", "01 03 7F")]
	[InlineData(1, 7, "A\nB{page}", "C4 05 C5 07")]
	[InlineData(1, 4, "Hi {x}", "48 69 20 7B 78 7D")]
	[InlineData(2, 6, "{sword}Ax", "14 C4 C1")]
	public void EditShowsBytesInGroupFont(byte nType, int g, string sText, string sBytes)
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom(nType));
			DataRow Row = Rec(g).StringTable.Rows[1];
			Row["Value"] = sText;
			// Bytes follow Cat's mapping: space is FF, digits A0+, lowercase AA+, uppercase C4+.
			// In group 7 on type 1, "the " becomes the single byte 21, so "Hit the foe" takes 8
			// bytes. In group 8 on type 0 it is spelled out in 11.
			Assert.Equal(sBytes, Row["Compressed"]);
			Assert.Equal(sBytes.Split(' ').Length, Row["Length"]);
		});
	}
}
