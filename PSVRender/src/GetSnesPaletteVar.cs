using System.Drawing;

namespace PSVRender
{
	/// <summary>
	/// Reads nNumPalettes SNES palettes of nPaletteColors BGR555 words each from nSnesPalette at
	/// nSnesStartIndex into WorkingPalette at nWorkStartIndex, nPaletteSize entries apart. In each
	/// palette the colours start at entry nPaletteShift; the entries before it become transparent.
	/// </summary>
	public class GetSnesPaletteVar
	{
		public byte nPaletteColors;
		public byte nPaletteShift;
		public byte[] nSnesPalette;
		public uint nSnesStartIndex;
		public Color[] WorkingPalette;
		public int nWorkStartIndex;
		public int nPaletteSize;
		public int nNumPalettes;

		public void GetSnesPalette()
		{
			for (int p = 0; p < nNumPalettes; p++)
			{
				int nBase = nWorkStartIndex + p * nPaletteSize;
				for (int c = 0; c < nPaletteShift && c < nPaletteSize; c++)
					WorkingPalette[nBase + c] = Color.Transparent;

				// Only what fits in the palette is read: a shift equal to the size reads nothing.
				for (int c = 0; c < nPaletteColors && nPaletteShift + c < nPaletteSize; c++)
				{
					long nSrc = nSnesStartIndex + (long)(p * nPaletteColors + c) * 2;
					int w = nSnesPalette[nSrc] | (nSnesPalette[nSrc + 1] << 8);
					WorkingPalette[nBase + nPaletteShift + c] = Color.FromArgb(255,
						Expand5(w & 0x1F), Expand5((w >> 5) & 0x1F), Expand5((w >> 10) & 0x1F));
				}
			}
		}

		// 5 bits to 8, so 31 gives 255
		private static int Expand5(int x)
		{
			return (x << 3) | (x >> 2);
		}
	}
}
