/*
 * Tests the overworld map window and its docked panels against generated images. Helpers open a
 * fresh image for each test and keep one overworld window, choosing the overworld through the
 * properties panel. They click main-menu items found by text and simulate presses on 16-pixel
 * tiles by invoking the map form's handlers. Tests check the drawn bitmap, either through a pixel
 * hash or through single pixels, along with the save records each edit marks modified and what
 * Write To Memory, save, reopen and Revert leave in the working data.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FluxShared;
using PSVRender;
using Temporal_Flux;
using Xunit;

public class OverworldTests
{
	// Opens a fresh image of nType and shows overworld nOW in the overworld window.
	static OverworldForm OpenOW(MDIForm MForm, int nOW, byte nType = 0)
	{
		MForm.OWPropForm.Tag = TestApp.Open(MForm, new TestRom(nType));
		return Win(MForm, nOW);
	}

	// The first call opens the window as Windows > Overworld Map does; later ones bring it back
	// to the front (one overworld window for the test run) and choose nOW in the panel.
	static OverworldForm Win(MDIForm MForm, int nOW)
	{
		OverworldForm F = MForm.MdiChildren.OfType<OverworldForm>().FirstOrDefault();
		if (F == null)
		{
			MForm.OWPropForm.OverworldCombo.SelectedIndex = nOW;
			MForm.OnOverworldWin(null, EventArgs.Empty);
			return Assert.IsType<OverworldForm>(MForm.ActiveMdiChild);
		}
		// The window is activated before the combo changes, so the newly chosen overworld is shown
		// in it.
		F.DockHandler.Activate();
		Assert.Same(F, MForm.ActiveMdiChild);
		MForm.OWPropForm.OverworldCombo.SelectedIndex = nOW;
		return F;
	}

	static void Menu(Form F, string sText)
	{
		Func<Menu.MenuItemCollection, MenuItem> Find = null;
		// Find is assigned null first so that the lambda can call itself. The search goes
		// depth-first through the submenus, and the first match in menu order wins; a text that
		// matches nothing leaves null, and PerformClick then throws.
		Find = Items => Items.Cast<MenuItem>().Select(m => m.Text == sText ? m : Find(m.MenuItems)).FirstOrDefault(m => m != null);
		Find(((MapForm)F).MForm.Menu.MenuItems).PerformClick();
	}

	static T Ctl<T>(Control Root, string sName) where T : Control
	{
		// The search includes all descendants. Index 0 takes the first match and throws if there
		// is none.
		return (T)Root.Controls.Find(sName, true)[0];
	}

	static void Raise(Control C, string sEvent)
	{
		// Raise invokes the protected On<sEvent> method, so "Click" calls OnClick as a real click
		// would.
		typeof(Control).GetMethod("On" + sEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(C, new object[] { EventArgs.Empty });
	}

	// A mouse press on tile (x, y), an optional drag to tile (x2, y2), and the release there.
	static void Mouse(MDIForm MForm, MapForm F, MouseButtons Button, int x, int y, int x2 = -1, int y2 = -1)
	{
		// Tile (3, 2) maps to pixel (50, 34), 2 pixels inside the tile. The press handler is
		// private and is reached by reflection, while move and release are called directly.
		typeof(MapForm).GetMethod("OnMapMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(F, new object[] { F, new MouseEventArgs(Button, 1, x * 16 + 2, y * 16 + 2, 0) });
		MouseEventArgs Up = new MouseEventArgs(Button, 1, x * 16 + 2, y * 16 + 2, 0);
		if (x2 >= 0)
			F.OnMapMouseMove(F, Up = new MouseEventArgs(Button, 1, x2 * 16 + 2, y2 * 16 + 2, 0));
		// nResizeTime and nOpenTime are zeroed before every release.
		typeof(MapForm).GetField("nResizeTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(F, 0L);
		MForm.nOpenTime = 0;
		F.OnMapMouseUp(F, Up);
	}

	static long Hash(Image Img)
	{
		Bitmap Bmp = (Bitmap)Img;
		BitmapData Bd = Bmp.LockBits(new Rectangle(0, 0, Bmp.Width, Bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
		int[] nPix = new int[Bmp.Width * Bmp.Height];
		Marshal.Copy(Bd.Scan0, nPix, 0, nPix.Length);
		Bmp.UnlockBits(Bd);
		// The hash wraps on overflow without error. It is used only to tell whether the image
		// changed.
		return nPix.Aggregate(17L, (h, p) => h * 31 + p);
	}

	[Fact]
	public void OpenOverworldDrawsMapAndPanelChangesRedrawIt()
	{
		TestApp.Run(MForm =>
		{
			OverworldForm F = OpenOW(MForm, 0);
			OverworldPropertiesForm Prop = MForm.OWPropForm;
			Assert.Equal("Overworld - " + GlobalShared.sOverworld[0], F.TabText);
			Assert.True(Prop.OWPropPanel.Enabled && MForm.OWExForm.ExitPanel.Enabled
				&& MForm.MusicTransForm.MusicTransPanel.Enabled && MForm.OWTPropForm.TilePropPanel.Enabled);
			// 1536 is 96 tiles × 16 pixels; 96 is also the row stride in the map indexing below (5
			// * 96 + 10).
			Assert.Equal(1536, F.TileMap.bmpMap.Width);
			long nHash = Hash(F.TileMap.bmpMap);
			Assert.NotEqual(Hash(new Bitmap(1536, 1024)), nHash);
			Action<NumericUpDown, int> Change = (Spin, nValue) =>
			{
				Spin.Value = nValue;
				// The first argument is read before the assignment, so the old hash is compared
				// with the new one and the new one is kept for the next change.
				Assert.NotEqual(nHash, nHash = Hash(F.TileMap.bmpMap));
			};
			Change(Prop.PaletteSpin, 1);
			Change(Prop.TSSpin[2], 1);
			Change(Prop.MapSpin, 1);
			Prop.L3TilesetSpin.Value = 1;
			Assert.NotNull(F.L3TileAsm);

			// With the layer 3 view on, a quarter edit of the picked tile goes to layer 3's table.
			Menu(F, "Layer 3");
			Mouse(MForm, F, MouseButtons.Right, 0, 0);
			// The click at (2, 2) on the selected tile's image picks the quarter whose word sits
			// at offset 0 of the table.
			typeof(OverworldPropertiesForm).GetMethod("OnSelectSubtileAsm", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(MouseEventArgs) }, null)
				.Invoke(Prop, new object[] { Prop.imgL12SelectedTile, new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) });
			byte[] nL12 = (byte[])F.L12TileAsm.Clone();
			Prop.SubtileSpin.Value = 0x55;
			Assert.Equal(0x55, SNES.GetShort(F.L3TileAsm, 0));
			Assert.Equal(nL12, F.L12TileAsm);
			Assert.True(GlobalState.SaveRec[(int)RecType.OWTileAsmL3][1].bModified);
			// The second click turns the layer 3 view back off.
			Menu(F, "Layer 3");
		});
	}

	[Fact]
	public void CopyAndPaintTilesSolidityAndMusicTransition()
	{
		TestApp.Run(MForm =>
		{
			OverworldForm F = OpenOW(MForm, 0);
			byte[] nMap = F.TileMap.MapData;
			// a drag copies up to the cell before the one it ends on
			Mouse(MForm, F, MouseButtons.Right, 0, 0, 2, 1);
			Mouse(MForm, F, MouseButtons.Left, 10, 5);
			// The paste at (10, 5) puts row 0's first two tiles at 5 * 96 + 10 and 5 * 96 + 11.
			Assert.Equal(new[] { nMap[0], nMap[1] }, new[] { nMap[5 * 96 + 10], nMap[5 * 96 + 11] });

			// Solidity: picking tile (2, 1) shows its word; the quarters then paint tile (4, 1).
			F.SetDisplayMode(DisplayMode.Props);
			Mouse(MForm, F, MouseButtons.Right, 2, 1);
			SaveRecord Props = GlobalState.SaveRec[10][0];
			// The tile number at 0x1800 + 96 + 2 is tile (2, 1) in that block. Doubling it gives
			// the byte offset of its word in the properties record.
			ushort nPicked = SNES.GetShort(Props.nData, nMap[0x1800 + 96 + 2] << 1);
			Assert.Equal(nPicked, MForm.OWTPropForm.nTilePropSwatch);
			Assert.Equal((nPicked >> 12) & 0xF, Ctl<ComboBox>(MForm.OWTPropForm, "BottomLeftCombo").SelectedIndex);
			Ctl<ComboBox>(MForm.OWTPropForm, "TopLeftCombo").SelectedIndex = 5;
			Ctl<ComboBox>(MForm.OWTPropForm, "BottomRightCombo").SelectedIndex = 1;
			// Top-left index 5 sets bits 4 to 7 to 0x50, bottom-right index 1 sets bits 8 to 11 to
			// 0x100, and the mask keeps bits 0 to 3 and 12 to 15 from the picked word.
			ushort nSwatch = (ushort)(nPicked & 0xF00F | 0x0150);
			Assert.Equal(nSwatch, MForm.OWTPropForm.nTilePropSwatch);
			Mouse(MForm, F, MouseButtons.Left, 4, 1);
			Assert.Equal(nSwatch, SNES.GetShort(Props.nData, nMap[0x1800 + 96 + 4] << 1));
			Assert.True(Props.bModified);

			// Music transition: the index paints the high nibble of even columns.
			F.SetDisplayMode(DisplayMode.MTD);
			MForm.MusicTransForm.TransIndexSpin.Value = 3;
			Mouse(MForm, F, MouseButtons.Right, 3, 2);
			// Picking reads tile (3, 2)'s index back into the spin, and that index is 0 in the
			// test image.
			Assert.Equal(0, MForm.MusicTransForm.TransIndexSpin.Value);
			MForm.MusicTransForm.TransIndexSpin.Value = 5;
			Mouse(MForm, F, MouseButtons.Left, 6, 2);
			// Tile (6, 2) is at (2 * 96 + 6) >> 1 = 99, and index 5 in the high nibble makes that
			// byte 0x50.
			Assert.Equal(0x50, GlobalState.SaveRec[4][0].nData[(2 * 96 + 6) >> 1]);
			Assert.True(GlobalState.SaveRec[4][0].bModified);
		});
	}

	// Each overlay changes the shown image at a point inside what it draws: exit 0 at tile (5, 3),
	// the NLZ box from (24, 16) to (64, 40); the NLZ pointer is chosen by overworld, not by the
	// tile-property set.
	[Theory]
	[InlineData("Exits", 81, 41, 0)]
	[InlineData("Solidity", 4, 4, 0)]
	[InlineData("Music Transition", 20, 4, 0)]
	[InlineData("No Landing Zone", 30, 20, 0)]
	[InlineData("No Landing Zone", 30, 20, 1)]
	public void OverlayDrawsOnTheMap(string sMenu, int x, int y, int nTileProp)
	{
		TestApp.Run(MForm =>
		{
			OverworldForm F = OpenOW(MForm, 0);
			MForm.OWPropForm.TilePropSpin.Value = nTileProp;
			F.SetDisplayMode(DisplayMode.Normal);
			Color Plain = F.TileMap.bmpMap.GetPixel(x, y);
			Assert.Equal(Plain, ((Bitmap)F.imgMap.Image).GetPixel(x, y));
			// a solidity nibble past the six colours takes the last
			if (sMenu == "Solidity")
				SNES.SetShort(GlobalState.SaveRec[10][0].nData, (uint)F.TileMap.MapData[0x1800] << 1, 0x00C0);
			Menu(F, sMenu);
			Assert.NotEqual(Plain, ((Bitmap)F.imgMap.Image).GetPixel(x, y));
			Menu(F, sMenu);
		});
	}

	[Fact]
	public void EditExitsEventExitsCodePointersAndGoToDestination()
	{
		TestApp.Run(MForm =>
		{
			OverworldForm F = OpenOW(MForm, 0);
			OWExitForm X = MForm.OWExForm;
			Assert.Equal(new decimal[] { 1, 5, 3, 7, 8 }, new[] { X.TotalExitsSpin.Value, X.SrcXSpin.Value, X.SrcYSpin.Value, X.DestXSpin.Value, X.DestYSpin.Value });
			Assert.Equal(0x1F3, X.DestCombo.SelectedIndex);
			Assert.Equal(2, X.FacingCombo.SelectedIndex);

			X.TotalExitsSpin.Value = 2;
			X.ExitSpin.Value = 1;
			X.SrcXSpin.Value = 10;
			X.SrcYSpin.Value = 4;
			X.DestCombo.SelectedIndex = 0x105;
			X.FacingCombo.SelectedIndex = 3;
			X.DestXSpin.Value = 9;
			X.DestYSpin.Value = 6;
			X.EventTotalSpin.Value = 1;
			X.EventXSpin.Value = 0x20;
			X.EventYSpin.Value = 0x21;
			X.EventCodeIndexSpin.Value = 2;
			X.PointerTotalSpin.Value = 1;
			X.AddressSpin.Value = 0x120;
			SaveRecord Rec = GlobalState.SaveRec[3][0];
			// Exit 1 starts at 8, seven bytes after exit 0's start. The destination and facing
			// share a little-endian word: 0x105 + (3 << 9) = 0x0705.
			Assert.Equal(new byte[] { 2, 10, 4, 0, 0x05, 0x07, 9, 6 }, new[] { Rec.nData[0] }.Concat(Rec.nData.Skip(8).Take(7)));
			Assert.Equal(new byte[] { 1, 0x20, 0x21, 2 }, Rec.nData.Skip(0x800).Take(4));
			// The pointer block at 0xA00 stores address 0x120 as 0x0520, which is 0x400 above the
			// spin value.
			Assert.Equal(new byte[] { 1, 0x20, 0x05 }, Rec.nData.Skip(0xA00).Take(3));
			Assert.True(Rec.bModified);

			// Exit 1 leads to location 0x105, exit 0 to overworld 3, which this window then shows.
			Raise(Ctl<Label>(X, "label3"), "Click");
			Assert.Contains(GlobalState.LocPropForm.ActiveMap, MForm.MdiChildren);
			Assert.Equal(0x105, GlobalState.LocPropForm.LocationCombo.SelectedIndex);
			// The overworld window is brought back to the front so that the second jump changes
			// what it shows.
			F.DockHandler.Activate();
			X.ExitSpin.Value = 0;
			Raise(Ctl<Label>(X, "label3"), "Click");
			Assert.Equal(3, MForm.OWPropForm.OverworldCombo.SelectedIndex);
			Assert.Equal("Overworld - " + GlobalShared.sOverworld[3], F.TabText);
		});
	}

	[Fact]
	public void WriteToMemorySaveReopenRevertRenameAndPng()
	{
		TestApp.Run(MForm =>
		{
			OverworldForm F = OpenOW(MForm, 0);
			OverworldPropertiesForm Prop = MForm.OWPropForm;
			uint nRec = GlobalShared.GetRomAddr(RomAddr.OWProp);
			Prop.TSSpin[1].Value = 0x12;
			Prop.L3TilesetSpin.Value = 2;
			Prop.Sprite3Spin.Value = 0x33;
			Prop.L12TASMSpin.Value = 1;
			Prop.NLZTopSpin.Value = 9;
			Mouse(MForm, F, MouseButtons.Right, 1, 0);
			Mouse(MForm, F, MouseButtons.Left, 10, 5);
			byte nTile = F.TileMap.MapData[5 * 96 + 10];
			MForm.OWExForm.TotalExitsSpin.Value = 4;
			Menu(F, "Write To Memory");
			MForm.SaveROM();

			Assert.True(MForm.LoadROM((string)Prop.Tag));
			byte[] nData = GlobalShared.WorkingData;
			// The properties block bytes checked are at nRec + 1, 8, 0x0F and 0x10; the NLZ top
			// value is at NLZBlock + 1.
			Assert.Equal(new byte[] { 0x12, 2, 0x33, 1, 9 }, new[] { nData[nRec + 1], nData[nRec + 8], nData[nRec + 0x0F], nData[nRec + 0x10], nData[TestRom.NLZBlock + 1] });
			Assert.Equal(nTile, GlobalState.SaveRec[0][0].nData[5 * 96 + 10]);
			Assert.Equal(4, GlobalState.SaveRec[3][0].nData[0]);

			// Revert undoes a written change from the image as opened.
			F = Win(MForm, 0);
			Prop.PaletteSpin.Value = 3;
			Prop.NLZTopSpin.Value = 1;
			Menu(F, "Write To Memory");
			Assert.Equal(3, GlobalShared.WorkingData[nRec + 0x0A]);
			Menu(F, "Revert");
			// Revert restores the 23 properties bytes from RomData, the image as it was opened,
			// along with the panel's spins.
			Assert.Equal(MForm.RomData.Skip((int)nRec).Take(23), GlobalShared.WorkingData.Skip((int)nRec).Take(23));
			Assert.Equal(new decimal[] { 0, 9 }, new[] { Prop.PaletteSpin.Value, Prop.NLZTopSpin.Value });

			// The Rename prompt is modal, so its answer is queued with BeginInvoke and runs once
			// the prompt's message loop is running.
			MForm.BeginInvoke((MethodInvoker)delegate
			{
				PromptForm Prompt = Application.OpenForms.OfType<PromptForm>().First();
				Prompt.PromptText.Text = " Sea ";
				((Button)Prompt.AcceptButton).PerformClick();
			});
			Menu(F, "Rename...");
			Assert.Equal("{0} Sea", GlobalShared.sOverworld[0]);
			Assert.Equal("{0} Sea", Prop.OverworldCombo.Items[0]);
			Assert.Equal("{1F0} Sea", GlobalShared.sLocation[0x1F0]);

			string sDir = Environment.CurrentDirectory;
			// The PNG is written to the current directory as ctow000.png, so the directory is
			// switched to the temp folder and restored in finally.
			Environment.CurrentDirectory = Path.GetTempPath();
			try
			{
				File.Delete("ctow000.png");
				Menu(F, "Save Map To PNG");
				Assert.Equal(F.imgMap.Image.Size, Image.FromFile("ctow000.png").Size);
			}
			finally
			{
				Environment.CurrentDirectory = sDir;
			}
		});
	}

	// NLZ coordinates are written through overworld 0's pointer; overworld 1 (0xDA) and ZS
	// images have none.
	[Theory]
	[InlineData(0, 0, 9)]
	[InlineData(0, 1, 2)]
	[InlineData(2, 0, 0)]
	public void WriteToMemoryWritesNLZOnlyWhereThereIsOne(byte nType, int nOW, byte nTop)
	{
		TestApp.Run(MForm =>
		{
			OverworldForm F = OpenOW(MForm, nOW, nType);
			MForm.OWPropForm.NLZTopSpin.Value = 9;
			Menu(F, "Write To Memory");
			// Where there is no pointer, the byte keeps the image's own value, 2 or 0.
			Assert.Equal(nTop, GlobalShared.WorkingData[TestRom.NLZBlock + 1]);
		});
	}
}
