/*
 * Tests PSVRender's drawing and SNES helper code. PutSubtileVar draws small hand-built tiles
 * through nWorkingImage into pinned uint arrays, so whole images can be compared at once. The
 * cases cover bit planes, flips, palette shift, colour math with a sub-screen, sprite sheet layout
 * and clearing. GetSnesPaletteVar's colour conversion, the mapping between SNES addresses and file
 * offsets, and SNES's hex and word helpers are checked with worked values. The class is unsafe
 * because the image buffers are handed over as raw pointers inside fixed blocks.
 */
using System.Drawing;
using System.Drawing.Imaging;
using PSVRender;
using Xunit;

namespace PSVRenderTests
{
	public unsafe class RenderTests
	{
		/// <summary>
		/// Entry i is pure red of value i, so a drawn pixel's red byte gives the palette index it
		/// came from.
		/// </summary>
		private static Color[] RedRamp()
		{
			var pal = new Color[128];
			for (int i = 0; i < pal.Length; i++)
				pal[i] = Color.FromArgb(255, i, 0, 0);
			return pal;
		}

		// Pixels (x, y, palette index) expected in a 16x16 image, tile at (8, 8); pixel 0 stays marked
		[Theory]
		[InlineData(BitPlanes.BitPlane1 | BitPlanes.BitPlane3, 0, "8,8,17 9,8,18 10,8,20 11,8,24 15,15,17")]
		[InlineData(BitPlanes.BitPlane1 | BitPlanes.BitPlane3, 1, "15,8,17 14,8,18 13,8,20 12,8,24 8,15,17")]
		[InlineData(BitPlanes.BitPlane1 | BitPlanes.BitPlane3, 2, "8,15,17 9,15,18 10,15,20 11,15,24 15,8,17")]
		[InlineData(BitPlanes.BitPlane1 | BitPlanes.BitPlane3, 3, "15,15,17 14,15,18 13,15,20 12,15,24 8,8,17")]
		[InlineData(BitPlanes.BitPlane1, 0, "8,8,5 9,8,6 15,15,5")]		// 2bpp: palette x4, planes 2/3 not read
		public void PutSubtileDrawsPlanarTile(BitPlanes nPlanes, byte nFlip, string sPixels)
		{
			// row 0: pixel 0 = 1, 1 = 2, 2 = 4, 3 = 8; row 7: pixel 7 = 1
			var tile = new byte[4 + 32];
			// In 4bpp, row r's planes 0 and 1 are bytes 2r and 2r+1, planes 2 and 3 are 16 bytes
			// later, and bit 7 is the leftmost pixel. So 0x80 in byte 0 sets pixel 0 of row 0 to
			// 1, and 0x01 in byte 14 sets pixel 7 of row 7 to 1.
			tile[4 + 0] = 0x80; tile[4 + 1] = 0x40; tile[4 + 16] = 0x20; tile[4 + 17] = 0x10; tile[4 + 14] = 0x01;
			var img = new uint[16 * 16];
			// Every pixel starts as 0x12345678, so pixels the tile leaves alone, including its
			// colour-0 pixels, keep that mark.
			for (int i = 0; i < img.Length; i++)
				img[i] = 0x12345678;
			fixed (uint* p = img)
			{
				// The tile is read from offset 4 and drawn at (8, 8). nPaletteShift 1 adds 16 to
				// each 4bpp colour (1 becomes 17) and 4 to each 2bpp colour (2 becomes 6).
				var Put = new PutSubtileVar { nBitPlanes = nPlanes, WorkingBuffer = tile, nDecodingStart = 4, WorkingPalette = RedRamp(),
					WorkingImage = new Bitmap(16, 16), nWorkingImage = (byte*)p, nPaletteShift = 1, nFlip = nFlip, dx = 8, dy = 8 };
				// nFlip 1 mirrors left to right, 2 top to bottom and 3 both, so pixel (0, 0) of
				// the tile lands at (15, 8), (8, 15) or (15, 15).
				Put.PutSubtile();
			}
			var expected = new uint[16 * 16];
			for (int i = 0; i < expected.Length; i++)
				expected[i] = 0x12345678;
			foreach (string s in sPixels.Split(' '))
			{
				string[] v = s.Split(',');
				// An expected pixel is opaque with the palette index as its red byte, so index 17
				// gives 0xFF110000.
				expected[int.Parse(v[1]) * 16 + int.Parse(v[0])] = 0xFF000000u | (uint.Parse(v[2]) << 16);
			}
			Assert.Equal(expected, img);
		}

		// main colour R200 G10 B100 over sub-screen R100 G50 B200
		[Theory]
		[InlineData(PixelRenderMode.Normal, false, 255, 200, 10, 100)]
		[InlineData(PixelRenderMode.Additive, false, 255, 255, 60, 255)]
		[InlineData(PixelRenderMode.Additive, true, 255, 150, 30, 150)]
		[InlineData(PixelRenderMode.Subtractive, false, 255, 100, 0, 0)]
		[InlineData(PixelRenderMode.Subtractive, true, 255, 50, 0, 0)]
		[InlineData(PixelRenderMode.Additive, true, 0, 200, 10, 100)]	// no sub-screen pixel: drawn as is
		public void PutSubtileColourMath(PixelRenderMode Mode, bool bHalf, int nSubAlpha, int r, int g, int b)
		{
			var tile = new byte[32];
			tile[0] = 0x80;
			var img = new uint[8 * 8];
			var sub = new uint[8 * 8];
			// Only pixel (0, 0) is drawn, in colour 1. The sub-screen pixel under it is packed as
			// ARGB with alpha nSubAlpha.
			sub[0] = ((uint)nSubAlpha << 24) | (100u << 16) | (50u << 8) | 200u;
			fixed (uint* p = img, s = sub)
			{
				var Put = new PutSubtileVar { nBitPlanes = BitPlanes.BitPlane1 | BitPlanes.BitPlane3, WorkingBuffer = tile, WorkingImage = new Bitmap(8, 8),
					WorkingPalette = new[] { Color.Black, Color.FromArgb(200, 10, 100) }, nWorkingImage = (byte*)p, nSubImage = (byte*)s,
					PRMode = Mode, bHalfColorRender = bHalf };
				Put.PutSubtile();
			}
			// Additive: 200+100 and 100+200 clip to 255 and green is 60; halved, the result is
			// 150, 30, 150. Subtractive floors at 0, giving 100, 0, 0, or halved 50, 0, 0.
			Assert.Equal(Color.FromArgb(255, r, g, b).ToArgb(), (int)img[0]);
		}

		[Fact]
		public void ProcessSpriteDataLaysOutSheet()
		{
			// 2bpp, 3 tiles and a partial one; 2 tiles a row in a 16x16 image
			var buf = new byte[16 * 3 + 5];
			buf[0] = 0x80;			// tile 0, pixel (0,0) = 1
			buf[16 + 1] = 0x80;		// tile 1, pixel (0,0) = 2
			buf[32] = buf[33] = 0x01;	// tile 2, pixel (7,0) = 3
			var Pal = new Color[0];
			// A grey palette of 16 entries makes colours 1, 2 and 3 grey 17, 34 and 51.
			PSV.GetGreyPalette(ref Pal, 16);
			var bmp = new Bitmap(16, 16, PixelFormat.Format32bppArgb);
			// Only the Bitmap is given. Tiles of 16 bytes are laid left to right, two per 16-pixel
			// row, so tile 2 starts at (0, 8).
			var Put = new PutSubtileVar { nBitPlanes = BitPlanes.BitPlane1, WorkingBuffer = buf, WorkingImage = bmp, WorkingPalette = Pal };
			Put.ProcessSpriteData();
			Assert.Equal(Color.FromArgb(17, 17, 17).ToArgb(), bmp.GetPixel(0, 0).ToArgb());
			Assert.Equal(Color.FromArgb(34, 34, 34).ToArgb(), bmp.GetPixel(8, 0).ToArgb());
			Assert.Equal(Color.FromArgb(51, 51, 51).ToArgb(), bmp.GetPixel(7, 8).ToArgb());
			Assert.Equal(0, bmp.GetPixel(0, 8).ToArgb());	// colour 0 left transparent
			Assert.Equal(0, bmp.GetPixel(8, 8).ToArgb());	// partial tile not drawn
		}

		[Fact]
		public void ClearAreaClearsMapTilesClipped()
		{
			var img = new uint[32 * 24];
			for (int i = 0; i < img.Length; i++)
				img[i] = 0xFFFFFFFF;
			fixed (uint* p = img)
			{
				var Put = new PutSubtileVar { WorkingImage = new Bitmap(32, 24), nWorkingImage = (byte*)p };
				Put.ClearArea(1, 3, 1, 4);		// bottom/right past the image
			}
			// With 16-pixel map tiles, tile 1 starts at pixel 16, so once clipped to 32x24 only x
			// 16 to 31, y 16 to 23 are cleared.
			for (int y = 0; y < 24; y++)
				for (int x = 0; x < 32; x++)
					Assert.Equal(x >= 16 && y >= 16 ? 0u : 0xFFFFFFFF, img[y * 32 + x]);
		}

		[Fact]
		public void GetSnesPaletteConvertsAndShifts()
		{
			var pal = new Color[48];
			// call A: the shift fills the whole palette, so no source is read
			var Var = new GetSnesPaletteVar { nPaletteColors = 15, nPaletteShift = 16, nPaletteSize = 16, nNumPalettes = 1, WorkingPalette = pal };
			Var.GetSnesPalette();
			// call B: 2 palettes of 15 colours from offset 3, colour 0 of each left to the shift
			var rom = new byte[3 + 60];
			rom[3] = 0x9F; rom[4] = 0x2A;		// 0x2A9F: r31 g20 b10
			rom[3 + 30] = 0xFF; rom[3 + 31] = 0x7F;	// second palette: white
			Var.nSnesPalette = rom;
			Var.nSnesStartIndex = 3;
			// Output starts at entry 16. Each palette reads 15 colours, 30 bytes, so the second
			// palette's colours come from offset 3 + 30 and land at entry 33.
			Var.nWorkStartIndex = 16;
			Var.nNumPalettes = 2;
			Var.nPaletteShift = 1;
			Var.GetSnesPalette();
			// Entries 0, 16 and 32 are colour 0 of each palette and are transparent.
			Assert.Equal(Color.Transparent, pal[0]);
			Assert.Equal(Color.Transparent, pal[16]);
			// The 5-bit channels 31, 20 and 10 come out as 255, 165 and 82.
			Assert.Equal(Color.FromArgb(255, 255, 165, 82), pal[17]);
			// Zero source bytes give opaque black, not transparent.
			Assert.Equal(Color.FromArgb(255, 0, 0, 0), pal[18]);
			Assert.Equal(Color.Transparent, pal[32]);
			Assert.Equal(Color.FromArgb(255, 255, 255, 255), pal[33]);
		}

		[Theory]
		[InlineData(0xC6ABCDu, 0x06ABCDu)]
		[InlineData(0x06ABCDu, 0x06ABCDu)]
		[InlineData(0x41ABCDu, 0x41ABCDu)]
		public void FileOffsetMapping(uint nSnes, uint nFile)
		{
			// The bank form with 0xC0 set and the plain form map to the same file offset, and
			// 0x41ABCD stays as it is.
			Assert.Equal(nFile, SNES.GetFileOffset(nSnes));
			// The reverse mapping is checked only from 0x400000 up, where the address comes back
			// unchanged.
			if (nSnes >= 0x400000)
				Assert.Equal(nSnes, SNES.GetSnesAddr(nFile));
		}

		[Fact]
		public void HexStrAndWords()
		{
			Assert.Equal("0A", SNES.HexStr((byte)10));
			Assert.Equal("0030", SNES.HexStr((ushort)0x30));
			Assert.Equal("0A3", SNES.HexStr(0xA3, 3));
			// HexStr pads to the given width but never cuts, so 0x12345 at width 3 keeps five
			// digits.
			Assert.Equal("12345", SNES.HexStr(0x12345, 3));
			var d = new byte[4];
			// SetShort stores only the low 16 bits, little-endian, from offset 1, so the 0x1234
			// part is dropped.
			SNES.SetShort(d, 1L, 0x1234ABCDu);
			d[3] = 0x56;
			Assert.Equal(new byte[] { 0, 0xCD, 0xAB, 0x56 }, d);
			Assert.Equal(0xABCD, SNES.GetShort(d, 1));
			// GetInt24 reads three bytes little-endian: CD AB 56 gives 0x56ABCD.
			Assert.Equal(0x56ABCDu, SNES.GetInt24(d, 1));
		}
	}
}
