using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FluxShared;
using Temporal_Flux;
using Xunit;

public class LocationTests
{
	// Opens a fresh test image, then location nLoc in a new map window as the user does: pick it
	// in the location panel, then Windows > Location Map.
	static LocationForm OpenLoc(MDIForm MForm, byte nType, int nLoc)
	{
		foreach (Form Child in MForm.MdiChildren)
			Child.Close();
		TestApp.Open(MForm, new TestRom(nType));
		GlobalState.LocPropForm.LocationCombo.SelectedIndex = nLoc;
		MForm.OnLocationWin(null, EventArgs.Empty);
		LocationForm Loc = (LocationForm)MForm.ActiveMdiChild;
		Assert.Equal("Location - " + GlobalShared.sLocation[nLoc], Loc.TabText);
		return Loc;
	}

	// The active map's menus are merged into the main menu.
	static MenuItem MapMenu(LocationForm Loc, string sText)
	{
		foreach (MenuItem Top in Loc.MForm.Menu.MenuItems)
			foreach (MenuItem Item in Top.MenuItems)
				if (Item.Text == sText)
					return Item;
		throw new ArgumentException(sText);
	}

	// Raises a mouse event ("Down", "Move" or "Up") on a control as the mouse does.
	static void Mouse(Control Box, string sEvent, MouseButtons Button, int x, int y)
	{
		typeof(Control).GetMethod("OnMouse" + sEvent, BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(Box, new object[] { new MouseEventArgs(Button, 1, x, y, 0) });
	}

	// Presses on cell (x1, y1), moves to cell (x2, y2) and releases there; the window has been
	// open for more than a second, so the release counts.
	static void Drag(LocationForm Loc, MouseButtons Button, int x1, int y1, int x2, int y2)
	{
		Loc.MForm.nOpenTime = 0;
		typeof(MapForm).GetField("nResizeTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Loc, 0L);
		Mouse(Loc.imgMap, "Down", Button, x1 * 16 + 4, y1 * 16 + 4);
		if (x1 != x2 || y1 != y2)
			Mouse(Loc.imgMap, "Move", Button, x2 * 16 + 4, y2 * 16 + 4);
		Mouse(Loc.imgMap, "Up", Button, x2 * 16 + 4, y2 * 16 + 4);
	}

	// Tile number of layer l at cell (x, y).
	static int Tile(LocationForm Loc, int l, int x, int y)
	{
		return Loc.TileMap.MapData[Loc.TileMap.nLOffset[l] + y * Loc.TileMap.nLWidth[l] + x];
	}

	static void Click(Control Ctl)
	{
		typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Ctl, new object[] { EventArgs.Empty });
	}

	// The colour the test data gives pixel (px, py) of tile t, drawn from graphic 0 (byte i is
	// i * 7 + i / 32), subtiles 4t + quarter and palette t & 7 of palette set 0.
	static Color Expected(int t, int px, int py)
	{
		int nOff = (4 * t + (px >> 3) + ((py >> 3) << 1)) * 32 + ((py & 7) << 1), nBit = 7 - (px & 7), p = 0;
		for (int k = 0; k < 4; k++)
		{
			int i = nOff + ((k >> 1) << 4) + (k & 1);
			p |= (((byte)(i * 7 + (i >> 5)) >> nBit) & 1) << k;
		}
		if (p == 0 || (t & 7) == 0)
			return Color.FromArgb(0);
		uint nAddr = GlobalShared.GetRomAddr(RomAddr.LocPal) + (uint)((((t & 7) - 1) * 15 + p - 1) * 2);
		int w = GlobalShared.WorkingData[nAddr] | GlobalShared.WorkingData[nAddr + 1] << 8;
		Func<int, int> Expand = x => (x << 3) | (x >> 2);
		return Color.FromArgb(255, Expand(w & 0x1F), Expand((w >> 5) & 0x1F), Expand((w >> 10) & 0x1F));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(2)]
	public void OpenLocationDrawsItsMapAndLayers(byte nType)
	{
		TestApp.Run(MForm =>
		{
			LocationForm Loc = OpenLoc(MForm, nType, 0);
			// Location 0: map 0 holds tile y * 16 + x in layer 1; tiles 1-31 use graphic 0.
			Bitmap Map = Loc.TileMap.bmpMap;
			Assert.Equal(new Size(256, 256), Map.Size);
			foreach (int t in new[] { 1, 2, 5, 9, 14, 19, 27, 31 })
				for (int py = 0; py < 16; py++)
					for (int px = 0; px < 16; px++)
						Assert.Equal(Expected(t, px, py).ToArgb(), Map.GetPixel((t & 15) * 16 + px, (t >> 4) * 16 + py).ToArgb());
			Assert.Equal(Map.GetPixel(20, 3), ((Bitmap)Loc.imgMap.Image).GetPixel(20, 3));

			// Layer 1 off leaves layer 2, whose tiles are all 0 (palette 0, clear).
			MapMenu(Loc, "Layer 1").PerformClick();
			Assert.Equal(0, Loc.TileMap.bmpMap.GetPixel(20, 3).ToArgb());
			MapMenu(Loc, "Layer 1").PerformClick();
			Assert.Equal(Expected(1, 4, 3).ToArgb(), Loc.TileMap.bmpMap.GetPixel(20, 3).ToArgb());

			// Windows > Zoom > 2x doubles the shown map (with its 4-pixel margin).
			Menu.MenuItemCollection Zoom = MForm.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "&Windows")
				.MenuItems.Cast<MenuItem>().Single(m => m.Text == "&Zoom").MenuItems;
			Zoom[1].PerformClick();
			Assert.Equal(new Size(520, 520), Loc.imgMap.Size);
			Zoom[0].PerformClick();
			Assert.Equal(1, GlobalShared.nZoomFactor);
			Loc.Close();
		});
	}

	// Each overlay of the Map menu draws on the shown image only: the pixel at (x1, y1) changes,
	// the one at (x2, y2) does not, and bmpMap stays clean. Location 0 has the exit at (2,3) and
	// the chest at (4,6); location 1 one tile property per overlay in row 0.
	[Theory]
	[InlineData(0, "Exits", 32, 48, 40, 56)]
	[InlineData(0, "Treasure", 65, 97, 72, 104)]
	[InlineData(1, "Solidity", 24, 8, 40, 24)]
	[InlineData(1, "Wind", 44, 8, 40, 4)]
	[InlineData(1, "Z-Plane", 56, 12, 40, 12)]
	[InlineData(1, "Battle Solidity", 72, 8, 56, 8)]
	[InlineData(1, "NPC Solidity", 88, 8, 72, 8)]
	[InlineData(1, "Door Trigger", 104, 8, 88, 8)]
	[InlineData(1, "Unknown 1.20", 120, 8, 104, 8)]
	public void MapMenuOverlaysDrawFromTheLocationData(int nLoc, string sOverlay, int x1, int y1, int x2, int y2)
	{
		TestApp.Run(MForm =>
		{
			LocationForm Loc = OpenLoc(MForm, 0, nLoc);
			Bitmap Clean = (Bitmap)Loc.TileMap.bmpMap.Clone();
			MapMenu(Loc, sOverlay).PerformClick();
			Bitmap Shown = (Bitmap)Loc.imgMap.Image;
			Assert.NotEqual(Clean.GetPixel(x1, y1), Shown.GetPixel(x1, y1));
			Assert.Equal(Clean.GetPixel(x2, y2), Shown.GetPixel(x2, y2));
			Assert.Equal(Clean.GetPixel(x1, y1), Loc.TileMap.bmpMap.GetPixel(x1, y1));
			MapMenu(Loc, sOverlay).PerformClick();
			Assert.Equal(Clean.GetPixel(x1, y1), ((Bitmap)Loc.imgMap.Image).GetPixel(x1, y1));
			Loc.Close();
		});
	}

	// Location 1 limits scrolling to rows 0-13: the mask (on by default) shades the two rows
	// below.
	[Fact]
	public void ScrollMaskShadesOutsideTheLimits()
	{
		TestApp.Run(MForm =>
		{
			LocationForm Loc = OpenLoc(MForm, 0, 1);
			Assert.NotEqual(Loc.TileMap.bmpMap.GetPixel(8, 232), ((Bitmap)Loc.imgMap.Image).GetPixel(8, 232));
			Assert.Equal(Loc.TileMap.bmpMap.GetPixel(8, 216), ((Bitmap)Loc.imgMap.Image).GetPixel(8, 216));
			MapMenu(Loc, "Scroll Mask").PerformClick();
			Assert.Equal(Loc.TileMap.bmpMap.GetPixel(8, 232), ((Bitmap)Loc.imgMap.Image).GetPixel(8, 232));
			// Layer 3 (off at first) shows through where layers 1 and 2 are clear.
			Bitmap Before = (Bitmap)Loc.TileMap.bmpMap.Clone();
			MapMenu(Loc, "Layer 3").PerformClick();
			int nDiff = 0;
			for (int y = 0; y < 16; y++)
				for (int x = 0; x < 16; x++)
					if (Before.GetPixel(x, y) != Loc.TileMap.bmpMap.GetPixel(x, y))
						nDiff++;
			Assert.InRange(nDiff, 1, 255);
			Loc.Close();
		});
	}

	// Location 1: layer 1 holds 1 + c % 7 and layer 2 17 + c % 7 for cell c = y * 16 + x.
	[Fact]
	public void MouseCopiesPastesAndPaintsTiles()
	{
		TestApp.Run(MForm =>
		{
			LocationForm Loc = OpenLoc(MForm, 0, 1);
			// Right-drag from (2,1) to (4,2) copies the 2x1 area at (2,1): layer 1 tiles 5 and 6.
			Drag(Loc, MouseButtons.Right, 2, 1, 4, 2);
			Bitmap Before = (Bitmap)Loc.TileMap.bmpMap.Clone();
			Drag(Loc, MouseButtons.Left, 0, 5, 0, 5);
			Assert.Equal(new[] { 5, 6, 20 }, new[] { Tile(Loc, 0, 0, 5), Tile(Loc, 0, 1, 5), Tile(Loc, 1, 0, 5) });
			Assert.NotEqual(Before.GetPixel(4, 84), Loc.TileMap.bmpMap.GetPixel(4, 84));
			// A left drag over 3x2 cells repeats the copy over them.
			Drag(Loc, MouseButtons.Left, 0, 8, 3, 10);
			Assert.Equal(new[] { 5, 6, 5, 5, 6, 5, 1 + (10 * 16) % 7 }, new[] { Tile(Loc, 0, 0, 8), Tile(Loc, 0, 1, 8),
				Tile(Loc, 0, 2, 8), Tile(Loc, 0, 0, 9), Tile(Loc, 0, 1, 9), Tile(Loc, 0, 2, 9), Tile(Loc, 0, 0, 10) });
			// The layer 1 paste keeps the cell's properties.
			Loc.TileMap.MapTileProp[3 * (11 * 16 + 3)] = 0x34;
			Drag(Loc, MouseButtons.Left, 3, 11, 3, 11);
			Assert.Equal(new[] { 5, 0x34 }, new int[] { Tile(Loc, 0, 3, 11), Loc.TileMap.MapTileProp[3 * (11 * 16 + 3)] });
			// Explicit Paste > Layer 2 writes the copied layer 2 tiles (21, 22) only.
			Loc.mnuExplicit[2].PerformClick();
			Drag(Loc, MouseButtons.Left, 0, 12, 0, 12);
			Assert.Equal(new[] { 21, 22, 1 + (12 * 16) % 7 }, new[] { Tile(Loc, 1, 0, 12), Tile(Loc, 1, 1, 12), Tile(Loc, 0, 0, 12) });
			// Explicit Paste > Properties with a one-cell copy paints the copied cell's properties.
			Loc.mnuExplicit[0].PerformClick();
			Loc.mnuExplicit[4].PerformClick();
			Drag(Loc, MouseButtons.Right, 1, 0, 1, 0);
			Assert.Equal(0x010004u, MForm.TPropForm.nTilePropSwatch);
			Drag(Loc, MouseButtons.Left, 9, 9, 9, 9);
			Assert.Equal(0x010004u, PSVRender.SNES.GetInt24(Loc.TileMap.MapTileProp, 3 * (9 * 16 + 9)));
			Assert.Equal(1 + (9 * 16 + 9) % 7, Tile(Loc, 0, 9, 9));
			Loc.Close();
		});
	}

	// Picking tile 0x15 on the L1/2 tile form and clicking the map places it; editing quarter 0
	// in the location panel changes the tile assembly and redraws the tile where it is used.
	[Fact]
	public void TilePickedFromTileFormIsPastedAndItsQuarterEdited()
	{
		TestApp.Run(MForm =>
		{
			LocationForm Loc = OpenLoc(MForm, 0, 0);
			PictureBox Tiles = GlobalState.L12TilesForm.GetTiles();
			Mouse(Tiles, "Down", MouseButtons.Left, 5 * 16 + 2, 1 * 16 + 2);
			Mouse(Tiles, "Up", MouseButtons.Left, 5 * 16 + 2, 1 * 16 + 2);
			Drag(Loc, MouseButtons.Left, 10, 3, 10, 3);
			Assert.Equal(0x15, Tile(Loc, 0, 10, 3));

			LocationPropertiesForm Panel = GlobalState.LocPropForm;
			Assert.Equal(new decimal[] { 0x154, 5 }, new[] { Panel.SubtileSpin.Value, Panel.PalShiftSpin.Value });
			Bitmap Before = (Bitmap)Loc.TileMap.bmpMap.Clone();
			Panel.PalShiftSpin.Value = 2;
			Assert.Equal(0x0954, PSVRender.SNES.GetShort(Loc.L12TileAsm, 0x15 * 8));
			Assert.True(GlobalState.SaveRec[(int)RecType.LocTileAsmL12][0].bModified);
			Assert.NotEqual(Before.GetPixel(10 * 16 + 2, 3 * 16 + 2), Loc.TileMap.bmpMap.GetPixel(10 * 16 + 2, 3 * 16 + 2));
			Loc.Close();
		});
	}

	// Location 0 has one exit: (2,3), width 2, to location 5 at (4,5).
	[Fact]
	public void ExitsPanelEditsTheLocationExits()
	{
		TestApp.Run(MForm =>
		{
			LocationForm Loc = OpenLoc(MForm, 0, 0);
			MForm.OnExitsWin(null, EventArgs.Empty);
			ExitForm Exits = MForm.ExForm;
			Assert.Equal(new decimal[] { 1, 2, 3, 2, 4, 5 }, new[] { Exits.TotalExitsSpin.Value, Exits.SrcXSpin.Value,
				Exits.SrcYSpin.Value, Exits.WidthSpin.Value, Exits.DestXSpin.Value, Exits.DestYSpin.Value });
			Assert.Equal(5, Exits.DestCombo.SelectedIndex);
			Exits.TotalExitsSpin.Value = 2;
			Exits.ExitSpin.Value = 1;
			Exits.SrcXSpin.Value = 6;
			Exits.SrcYSpin.Value = 7;
			Exits.WidthSpin.Value = 3;
			Exits.VerticalCombo.SelectedIndex = 1;
			Exits.DestCombo.SelectedIndex = 0x105;
			Exits.FacingCombo.SelectedIndex = 2;
			Exits.DestXSpin.Value = 8;
			Exits.DestYSpin.Value = 9;
			SaveRecord Rec = GlobalState.SaveRec[(int)RecType.LocExits][0];
			Assert.Equal(14u, Rec.LocalRec[0].nDataSize);
			Assert.Equal(new byte[] { 6, 7, 0x82, 0x05, 0x05, 8, 9 }, new ArraySegment<byte>(Rec.LocalRec[0].nData, 7, 7));
			Assert.True(Rec.bModified);
			// The new exit is outlined 16 wide and 48 high at (6,7).
			MapMenu(Loc, "Exits").PerformClick();
			Assert.Equal(Color.FromArgb(255, 255, 32, 32), ((Bitmap)Loc.imgMap.Image).GetPixel(96, 112 + 47));
			// A location without exits allows exit 0 only, also when the count shown was 0 already
			// and the range still the designer's.
			GlobalState.LocPropForm.LocationCombo.SelectedIndex = 1;
			Assert.Equal(0, Exits.TotalExitsSpin.Value);
			Exits.ExitSpin.Maximum = 15;
			Exits.LocationFocusEnter(Loc);
			Assert.Equal(0, Exits.ExitSpin.Maximum);
			Loc.Close();
		});
	}

	// Location 0 has one chest: (4,6) holding item 1.
	[Fact]
	public void TreasurePanelEditsTheChests()
	{
		TestApp.Run(MForm =>
		{
			LocationForm Loc = OpenLoc(MForm, 0, 0);
			MForm.OnTreasure(null, EventArgs.Empty);
			TreasureForm Chests = MForm.ChestForm;
			Assert.Equal(new decimal[] { 1, 4, 6 }, new[] { Chests.TotalChestsSpin.Value, Chests.XSpin.Value, Chests.YSpin.Value });
			Assert.Equal(1, Chests.ItemCombo.SelectedIndex);
			SaveRecord Rec = GlobalState.SaveRec[(int)RecType.Treasure][0];
			// After a save, a new count alone marks the table for the next save.
			MForm.SaveROM();
			Chests.TotalChestsSpin.Value = 2;
			Assert.True(Rec.bModified);
			Chests.ChestSpin.Value = 1;
			Chests.XSpin.Value = 9;
			Chests.YSpin.Value = 10;
			Func<byte[]> Chest = () => new ArraySegment<byte>(Rec.LocalRec[0].nData, 4, 4).ToArray();
			Chests.TypeCombo.SelectedIndex = 0;
			Chests.ItemCombo.SelectedIndex = 3;
			Assert.Equal(new byte[] { 9, 10, 3, 0 }, Chest());
			Chests.TypeCombo.SelectedIndex = 1;
			Chests.GoldSpin.Value = 200;
			Assert.Equal(new byte[] { 9, 10, 100, 0x80 }, Chest());
			Chests.TypeCombo.SelectedIndex = 2;
			Assert.Equal(new byte[] { 9, 10, 0, 0x40 }, Chest());
			Chests.TypeCombo.SelectedIndex = 3;
			Chests.LocationSpin.Value = 0x112;
			Assert.Equal(new byte[] { 0, 0, 0x12, 0x01 }, Chest());
			Assert.Equal(8u, Rec.LocalRec[0].nDataSize);
			Assert.True(Rec.bModified);
			Loc.Close();
		});
	}

	// The swatch composed in the tile properties panel is painted with the Solidity overlay on
	// and a one-cell copy, and picking the painted cell reads it back.
	[Fact]
	public void TilePropertiesSwatchIsPaintedAndReadBack()
	{
		TestApp.Run(MForm =>
		{
			LocationForm Loc = OpenLoc(MForm, 0, 1);
			MForm.OnTilePropsWin(null, EventArgs.Empty);
			MapMenu(Loc, "Solidity").PerformClick();
			Drag(Loc, MouseButtons.Right, 0, 3, 0, 3);
			// Rounded corner, angle 22, corner NW: type 0x34, Solidity Mod 1, plane 0.
			MForm.TPropForm.SolidityCombo.SelectedIndex = 2;
			Assert.Equal(0x080034u, MForm.TPropForm.nTilePropSwatch);
			Bitmap Before = (Bitmap)Loc.imgMap.Image.Clone();
			Drag(Loc, MouseButtons.Left, 5, 3, 5, 3);
			Assert.Equal(0x080034u, PSVRender.SNES.GetInt24(Loc.TileMap.MapTileProp, 3 * (3 * 16 + 5)));
			Assert.Equal(1 + (3 * 16 + 5) % 7, Tile(Loc, 0, 5, 3));
			Assert.NotEqual(Before.GetPixel(5 * 16 + 2, 3 * 16 + 2), ((Bitmap)Loc.imgMap.Image).GetPixel(5 * 16 + 2, 3 * 16 + 2));
			MForm.TPropForm.SolidityCombo.SelectedIndex = 0;
			Drag(Loc, MouseButtons.Right, 5, 3, 5, 3);
			Assert.Equal(0x080034u, MForm.TPropForm.nTilePropSwatch);
			Assert.Equal(2, MForm.TPropForm.SolidityCombo.SelectedIndex);
			// Battle Solidity alone paints (4,0)'s properties too, and keeps the tile.
			MapMenu(Loc, "Solidity").PerformClick();
			MapMenu(Loc, "Battle Solidity").PerformClick();
			Drag(Loc, MouseButtons.Right, 4, 0, 4, 0);
			Drag(Loc, MouseButtons.Left, 6, 3, 6, 3);
			Assert.Equal(0x018000u, PSVRender.SNES.GetInt24(Loc.TileMap.MapTileProp, 3 * (3 * 16 + 6)));
			Assert.Equal(1 + (3 * 16 + 6) % 7, Tile(Loc, 0, 6, 3));
			// Solid Quads: entry 0 (NW) keeps bit 19 clear; entry 7, a three-quad one, is painted
			// and read back as itself.
			ComboBox Quads = (ComboBox)TestApp.F(MForm.TPropForm, "SolidQuadCombo");
			MForm.TPropForm.SolidityCombo.SelectedIndex = 3;
			Quads.SelectedIndex = 0;
			MForm.TPropForm.SolidityCombo.SelectedIndex = 0;
			MForm.TPropForm.SolidityCombo.SelectedIndex = 3;
			Assert.Equal(0x74u, MForm.TPropForm.nTilePropSwatch & 0x1800FF);
			Quads.SelectedIndex = 7;
			Assert.Equal(0x80064u, MForm.TPropForm.nTilePropSwatch & 0x1800FF);
			Drag(Loc, MouseButtons.Left, 7, 3, 7, 3);
			Quads.SelectedIndex = 0;
			Drag(Loc, MouseButtons.Right, 7, 3, 7, 3);
			Assert.Equal(7, Quads.SelectedIndex);
			Loc.Close();
		});
	}

	// Map header: layer 1 widened to 32 keeps its tiles and adds empty columns; the sub-screen
	// and translucency buttons set their header bits.
	[Fact]
	public void MapHeaderPanelChangesLayerSizesAndFlags()
	{
		TestApp.Run(MForm =>
		{
			LocationForm Loc = OpenLoc(MForm, 0, 0);
			Control Panel = MForm.MapPropForm.MapPropPanel;
			((NumericUpDown)Panel.Controls["L1WidthSpin"]).Value = 32;
			Assert.Equal(0x01, Loc.TileMap.MapData[0]);
			Assert.Equal(new Size(512, 256), Loc.TileMap.bmpMap.Size);
			Assert.Equal(new[] { 0x15, 0, 0x1F }, new[] { Loc.TileMap.MapData[6 + 32 + 5], Loc.TileMap.MapData[6 + 32 + 16], Loc.TileMap.MapData[6 + 32 + 15] }.Select(b => (int)b).ToArray());
			Click(Panel.Controls["LPCheck4"]);
			Click(Panel.Controls["LTCheck0"]);
			Assert.Equal(new[] { 0x13, 0x01 }, new[] { (int)Loc.TileMap.MapData[4], Loc.TileMap.MapData[5] });
			Assert.True(Loc.TileMap.bLSub[0] && Loc.TileMap.bTranslucent[0]);
			Loc.Close();
		});
	}

	// Edits through every panel, Write To Memory, Save ROM, then the location opened again from
	// the saved file; type 2 stores the tile properties as raw planes, the others compressed.
	[Theory]
	[InlineData(0)]
	[InlineData(2)]
	public void WriteToMemorySaveAndReopenKeepTheEdits(byte nType)
	{
		TestApp.Run(MForm =>
		{
			LocationForm Loc = OpenLoc(MForm, nType, 0);
			Control Header = MForm.MapPropForm.MapPropPanel;
			((NumericUpDown)Header.Controls["L1WidthSpin"]).Value = 32;
			Click(Header.Controls["LTCheck0"]);
			// Tile 0x15 copied from (5,1) to (0,0) and (20,2); its quarter 0 gets palette 2.
			Drag(Loc, MouseButtons.Right, 5, 1, 5, 1);
			Drag(Loc, MouseButtons.Left, 0, 0, 0, 0);
			Drag(Loc, MouseButtons.Left, 20, 2, 20, 2);
			GlobalState.LocPropForm.PalShiftSpin.Value = 2;
			MapMenu(Loc, "Solidity").PerformClick();
			MForm.TPropForm.SolidityCombo.SelectedIndex = 1;
			Drag(Loc, MouseButtons.Left, 3, 3, 3, 3);
			MForm.ExForm.SrcXSpin.Value = 9;
			MForm.ChestForm.XSpin.Value = 11;
			MForm.ChestForm.ItemCombo.SelectedIndex = 7;
			GlobalState.LocPropForm.LeftSpin.Value = 1;
			MapMenu(Loc, "Write To Memory").PerformClick();
			MForm.SaveROM();
			Loc.Close();

			Assert.True(MForm.LoadROM(MForm.OpenROM.FileName));
			MForm.OnLocationWin(null, EventArgs.Empty);
			Loc = (LocationForm)MForm.ActiveMdiChild;
			Assert.Equal(new[] { 0x01, 0x01, 0x15, 0x15, 0 }, new[] { Loc.TileMap.MapData[0], Loc.TileMap.MapData[5],
				Tile(Loc, 0, 0, 0), Tile(Loc, 0, 20, 2), Tile(Loc, 0, 21, 2) }.Select(b => (int)b).ToArray());
			Assert.Equal(0x010004u, PSVRender.SNES.GetInt24(Loc.TileMap.MapTileProp, 3 * (3 * 32 + 3)));
			Assert.Equal(0x0954, PSVRender.SNES.GetShort(Loc.L12TileAsm, 0x15 * 8));
			Assert.Equal(9, GlobalState.SaveRec[(int)RecType.LocExits][0].LocalRec[0].nData[0]);
			Assert.Equal(new byte[] { 11, 6, 7, 0 }, GlobalState.SaveRec[(int)RecType.Treasure][0].LocalRec[0].nData.Take(4));
			Assert.Equal(1, GlobalState.LocPropForm.LeftSpin.Value);
			Loc.Close();
		});
	}

	// Location 1 plays song 2. Revert copies its record and song 2's track back from the image
	// as opened.
	[Fact]
	public void RevertRestoresTheRecordAndMusicTrack()
	{
		TestApp.Run(MForm =>
		{
			LocationForm Loc = OpenLoc(MForm, 0, 1);
			Assert.Equal(2, MForm.MusicForm.MusicCombo.SelectedIndex);
			Assert.Equal(5, GlobalState.LocPropForm.EventsSpin.Value);
			uint nRec = GlobalShared.GetRomAddr(RomAddr.LocProp) + 14, nTrack = GlobalShared.GetRomAddr(RomAddr.Instruments) + 2 * 32;
			GlobalState.LocPropForm.BottomSpin.Value = 9;
			MapMenu(Loc, "Write To Memory").PerformClick();
			Assert.Equal(9, GlobalShared.WorkingData[nRec + 13]);
			GlobalShared.WorkingData[nTrack + 5] = 0x77;
			MapMenu(Loc, "Revert").PerformClick();
			Assert.Equal(13, GlobalShared.WorkingData[nRec + 13]);
			Assert.Equal(13, GlobalState.LocPropForm.BottomSpin.Value);
			Assert.Equal(MForm.RomData[nTrack + 5], GlobalShared.WorkingData[nTrack + 5]);
			Loc.Close();
		});
	}

	// Rename (F2) on location 0x1F2 renames it and overworld 2 in every list; Cancel changes
	// nothing; Default Names resets all names in the lists.
	[Fact]
	public void RenameAndDefaultNamesUpdateEveryList()
	{
		TestApp.Run(MForm =>
		{
			LocationForm Loc = OpenLoc(MForm, 0, 0x1F2);
			MenuItem Rename = MapMenu(Loc, "Rename...");
			Assert.Equal(Shortcut.F2, Rename.Shortcut);
			TestApp.AnswerPrompt(MForm, " Keep ");
			Rename.PerformClick();
			ComboBox[] Lists = { GlobalState.LocPropForm.LocationCombo, MForm.ExForm.DestCombo, MForm.OWExForm.DestCombo };
			Assert.Equal("{1F2} Keep", GlobalShared.sLocation[0x1F2]);
			Assert.All(Lists, List => Assert.Equal("{1F2} Keep", List.Items[0x1F2]));
			Assert.Equal("{2} Keep", MForm.OWPropForm.OverworldCombo.Items[2]);
			TestApp.AnswerPrompt(MForm, null);
			Rename.PerformClick();
			Assert.Equal("{1F2} Keep", GlobalShared.sLocation[0x1F2]);

			MapMenu(Loc, "Default Names").PerformClick();
			Assert.Equal(GlobalShared.sDefLocation[0x1F2], GlobalShared.sLocation[0x1F2]);
			Assert.All(Lists, List => Assert.Equal(GlobalShared.sDefLocation[0x1F2], List.Items[0x1F2]));
			Assert.Equal(GlobalShared.sDefOverworld[2], MForm.OWPropForm.OverworldCombo.Items[2]);
			Assert.Equal(0x1F2, GlobalState.LocPropForm.LocationCombo.SelectedIndex);
			Loc.Close();
		});
	}

	// Save Map To PNG writes ctlocNNN.png, the shown image, to the working folder; Decode All
	// Treasure writes the UTF-16 table of every chest to the file chosen in the save dialog.
	[Fact]
	public void SaveMapToPngAndDecodeAllTreasureWriteTheirFiles()
	{
		TestApp.Run(MForm =>
		{
			LocationForm Loc = OpenLoc(MForm, 0, 0);
			MForm.OnTreasure(null, EventArgs.Empty);
			MForm.ChestForm.TotalChestsSpin.Value = 2;
			MForm.ChestForm.ChestSpin.Value = 1;
			MForm.ChestForm.XSpin.Value = 5;
			MForm.ChestForm.TypeCombo.SelectedIndex = 1;
			MForm.ChestForm.GoldSpin.Value = 200;
			string sDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), sOldDir = Environment.CurrentDirectory;
			Directory.CreateDirectory(sDir);
			Environment.CurrentDirectory = sDir;
			MapMenu(Loc, "Save Map To PNG").PerformClick();
			Environment.CurrentDirectory = sOldDir;
			using (Bitmap Png = new Bitmap(Path.Combine(sDir, "ctloc000.png")))
			{
				Assert.Equal(Loc.imgMap.Image.Size, Png.Size);
				Assert.Equal(((Bitmap)Loc.imgMap.Image).GetPixel(20, 3), Png.GetPixel(20, 3));
			}

			string sChests = Path.Combine(sDir, "chests.txt");
			MForm.BeginInvoke((MethodInvoker)delegate
			{
				foreach (Form Open in Application.OpenForms)
					if (Open.AcceptButton != null && Open.AcceptButton.ToString().EndsWith("Save"))
					{
						foreach (Control Ctl in Open.Controls)
							if (Ctl is ComboBox && Ctl.Text == "Chests.txt")
								Ctl.Text = sChests;
						((Button)Open.AcceptButton).PerformClick();
					}
			});
			MapMenu(Loc, "Decode All Treasure...").PerformClick();
			string[] sLines = File.ReadAllText(sChests, System.Text.Encoding.Unicode).Split(new[] { "\r\n" }, StringSplitOptions.None);
			Assert.Equal(4, sLines.Length);
			Assert.StartsWith("Room  Chest  X   Y   Type", sLines[0]);
			Assert.StartsWith(" 000      0  04  06  Item  ", sLines[1]);
			Assert.Equal(" 000      1  05  00  Gold  00C8                " + GlobalShared.sLocation[0], sLines[2]);
			Loc.Close();
		});
	}
}
