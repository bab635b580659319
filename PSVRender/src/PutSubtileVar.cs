using System.Drawing;
using System.Drawing.Imaging;

namespace PSVRender
{
	/// <summary>
	/// Draws SNES planar 8x8 tiles into a locked 32bpp ARGB image (BGRA bytes, stride Width*4).
	/// Set the fields, then call PutSubtile, ProcessSpriteData or ClearArea.
	/// </summary>
	public unsafe class PutSubtileVar
	{
		public ushort nDecodingStart;			// byte offset of the tile in WorkingBuffer
		public Color[] WorkingPalette;
		public BitPlanes nBitPlanes;
		public byte[] WorkingBuffer;
		public Bitmap WorkingImage;
		public byte* nWorkingImage;				// Scan0 of the locked WorkingImage
		public byte* nSubImage;					// Scan0 of the locked sub-screen, same size
		public byte nPaletteShift;				// palette number
		public byte nFlip;						// bit 0 horizontal, bit 1 vertical
		public int dx, dy;
		public bool bHalfColorRender;
		public PixelRenderMode PRMode;

		/// <summary>Draws the tile at nDecodingStart to (dx, dy) of nWorkingImage.</summary>
		public void PutSubtile()
		{
			DrawTile(nWorkingImage, nDecodingStart, dx, dy, nPaletteShift, nFlip, PRMode);
		}

		/// <summary>
		/// Draws the whole sheet from nDecodingStart, Width/8 tiles a row, until the buffer or the
		/// image ends. Locks WorkingImage itself; palette 0, no flip.
		/// </summary>
		public void ProcessSpriteData()
		{
			int nTileSize = GetBpp() << 3;
			int nPerRow = WorkingImage.Width >> 3;
			int nRows = WorkingImage.Height >> 3;
			BitmapData Bd = WorkingImage.LockBits(new Rectangle(0, 0, WorkingImage.Width, WorkingImage.Height),
				ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			try
			{
				byte* pImage = (byte*)Bd.Scan0.ToPointer();
				int t = 0;
				for (int nStart = nDecodingStart; nStart + nTileSize <= WorkingBuffer.Length; nStart += nTileSize, t++)
				{
					if (nPerRow == 0 || t / nPerRow >= nRows)
						break;
					DrawTile(pImage, nStart, (t % nPerRow) << 3, (t / nPerRow) << 3, 0, 0, PixelRenderMode.Normal);
				}
			}
			finally
			{
				WorkingImage.UnlockBits(Bd);
			}
		}

		/// <summary>
		/// Fills map tiles (16 px) [nLeft, nRight) x [nTop, nBottom) of nWorkingImage with
		/// transparent 0.
		/// </summary>
		public void ClearArea(int nTop, int nBottom, int nLeft, int nRight)
		{
			int nWidth = WorkingImage.Width;
			int nX1 = System.Math.Min(nRight << 4, nWidth);
			int nY1 = System.Math.Min(nBottom << 4, WorkingImage.Height);
			for (int y = nTop << 4; y < nY1; y++)
			{
				uint* pRow = (uint*)nWorkingImage + y * nWidth;
				for (int x = nLeft << 4; x < nX1; x++)
					pRow[x] = 0;
			}
		}

		// 2 bits per pixel for each plane pair flag set
		private int GetBpp()
		{
			int nBpp = 0;
			for (int n = (int)nBitPlanes; n != 0; n >>= 1)
				nBpp += (n & 1) << 1;
			return nBpp;
		}

		private void DrawTile(byte* pImage, int nStart, int nX, int nY, int nShift, int nFlipBits, PixelRenderMode Mode)
		{
			int nBpp = GetBpp();
			int nWidth = WorkingImage.Width;
			int nHeight = WorkingImage.Height;
			for (int r = 0; r < 8; r++)
			{
				int y = nY + r;
				if (y < 0 || y >= nHeight)
					continue;
				int nRow = (nFlipBits & 2) != 0 ? 7 - r : r;
				for (int c = 0; c < 8; c++)
				{
					int x = nX + c;
					if (x < 0 || x >= nWidth)
						continue;
					int nBit = (nFlipBits & 1) != 0 ? c : 7 - c;

					// plane pair k sits 16 bytes after pair k-1; each row is 2 bytes of a pair
					int p = 0;
					for (int k = 0; k < nBpp >> 1; k++)
					{
						int nOff = nStart + (k << 4) + (nRow << 1);
						p |= ((WorkingBuffer[nOff] >> nBit) & 1) << (k << 1);
						p |= ((WorkingBuffer[nOff + 1] >> nBit) & 1) << ((k << 1) + 1);
					}
					if (p == 0)
						continue;	// colour 0 is transparent
					Color Col = WorkingPalette[(nShift << nBpp) + p];
					if (Col.A == 0)
						continue;

					int nPix = (y * nWidth + x) << 2;
					byte* pDst = pImage + nPix;
					// Colour math only where the sub-screen has a pixel; else the colour is drawn as is
					if (Mode != PixelRenderMode.Normal && nSubImage[nPix + 3] != 0)
					{
						byte* pSub = nSubImage + nPix;
						pDst[0] = Mix(Col.B, pSub[0], Mode);
						pDst[1] = Mix(Col.G, pSub[1], Mode);
						pDst[2] = Mix(Col.R, pSub[2], Mode);
						pDst[3] = 255;
					}
					else
					{
						pDst[0] = Col.B;
						pDst[1] = Col.G;
						pDst[2] = Col.R;
						pDst[3] = Col.A;
					}
				}
			}
		}

		// One channel of SNES colour math, halved when bHalfColorRender is set
		private byte Mix(int nMain, int nSub, PixelRenderMode Mode)
		{
			int v = Mode == PixelRenderMode.Additive ? nMain + nSub : nMain - nSub;
			if (v < 0)
				v = 0;
			if (bHalfColorRender)
				v >>= 1;
			return (byte)(v > 255 ? 255 : v);
		}
	}
}
