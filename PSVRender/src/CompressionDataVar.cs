using System;

namespace PSVRender
{
	/// <summary>
	/// Compresses SrcBuffer[nSrcOff..] into WorkingBuffer[nWorkOff..] or decompresses it, with the
	/// routine in nDecRoutine.
	///
	/// LC_LZ2: chunks with a header byte CCCLLLLL (length L+1); CCC 111 is the long header
	/// 111CCCLL LLLLLLLL (length L+1, up to 1024). Commands: 0 direct copy, 1 byte fill,
	/// 2 word fill, 3 increasing fill, 4 repeat from an absolute big-endian output address.
	/// A header of FF ends the stream.
	///
	/// Rle (tile properties): the 3-byte cells are grouped into three planes (byte 0
	/// of every cell, then every byte 1, then every byte 2) and the grouped stream is run-length
	/// coded. Control byte 00-7F: the next control+1 bytes are copied (1..128); 80-FF: the next byte
	/// is repeated (control & 7F)+3 times (3..130). No terminator: the decoder stops after
	/// nDecompressedSize bytes (a multiple of 3).
	/// </summary>
	public class CompressionDataVar
	{
		public CompressionRoutines nDecRoutine;
		public byte[] WorkingBuffer;
		public byte[] SrcBuffer;
		public uint nSrcOff;
		public uint nWorkOff;
		public long nDecompressedSize;	// bytes written (decompress: output; compress: input)
		public long nCompressedSize;	// bytes of the packed stream

		private const int MaxLen = 1024;
		private const int MaxChain = 64;

		public void DecompressData()
		{
			if (nDecRoutine == CompressionRoutines.LC_LZ2)
				DecompressLz2();
			else
				DecompressRle();
		}

		public void CompressData()
		{
			if (nDecRoutine == CompressionRoutines.LC_LZ2)
				CompressLz2();
			else
				CompressRle();
		}

		#region LC_LZ2
		// Stops at FF or wherever the source or output ends; the rest of the output is cleared so
		// that no bytes of an earlier packet remain.
		private void DecompressLz2()
		{
			byte[] Src = SrcBuffer, Dst = WorkingBuffer;
			int i = (int)nSrcOff, o = (int)nWorkOff;
			int nSrcEnd = Src.Length, nDstEnd = Dst.Length;
			bool bStop = false;

			while (!bStop && i < nSrcEnd)
			{
				int h = Src[i++];
				if (h == 0xFF)
					break;
				int nCmd = h >> 5;
				int nLen = (h & 0x1F) + 1;
				if (nCmd == 7)
				{
					if (i >= nSrcEnd)
						break;
					nCmd = (h >> 2) & 7;
					nLen = (((h & 3) << 8) | Src[i++]) + 1;
				}
				int n = Math.Min(nLen, nDstEnd - o);
				bStop = n < nLen;
				switch (nCmd)
				{
					case 0:		// direct copy
						if (n > nSrcEnd - i)
						{
							n = nSrcEnd - i;
							bStop = true;
						}
						Array.Copy(Src, i, Dst, o, n);
						i += n;
						o += n;
						break;
					case 1:		// byte fill
						if (i >= nSrcEnd)
						{
							bStop = true;
							break;
						}
						byte b = Src[i++];
						for (int k = 0; k < n; k++)
							Dst[o++] = b;
						break;
					case 2:		// word fill
						if (i + 2 > nSrcEnd)
						{
							bStop = true;
							break;
						}
						byte b0 = Src[i++], b1 = Src[i++];
						for (int k = 0; k < n; k++)
							Dst[o++] = (k & 1) == 0 ? b0 : b1;
						break;
					case 3:		// increasing fill
						if (i >= nSrcEnd)
						{
							bStop = true;
							break;
						}
						byte v = Src[i++];
						for (int k = 0; k < n; k++)
							Dst[o++] = (byte)(v + k);
						break;
					case 4:		// repeat, byte by byte so overlaps work
						if (i + 2 > nSrcEnd)
						{
							bStop = true;
							break;
						}
						int nAddr = (int)nWorkOff + ((Src[i] << 8) | Src[i + 1]);
						i += 2;
						for (int k = 0; k < n; k++)
						{
							if (nAddr >= nDstEnd)
							{
								bStop = true;
								break;
							}
							Dst[o++] = Dst[nAddr++];
						}
						break;
					default:	// unused commands: corrupt data
						bStop = true;
						break;
				}
			}
			nDecompressedSize = o - nWorkOff;
			nCompressedSize = i - nSrcOff;
			Array.Clear(Dst, o, nDstEnd - o);
		}

		private void CompressLz2()
		{
			byte[] s = SrcBuffer;
			int nBase = (int)nSrcOff, n = (int)nDecompressedSize;
			int o = (int)nWorkOff;
			// hash chains of the 3 bytes at each position, newest first
			int[] nHead = new int[65536];
			int[] nPrev = new int[n];
			for (int k = 0; k < nHead.Length; k++)
				nHead[k] = -1;

			int p = 0, nLitStart = 0, nHashed = 0;
			while (p < n)
			{
				int nMax = Math.Min(MaxLen, n - p);
				byte c = s[nBase + p];

				// byte fill and increasing fill
				int nByte = 1, nInc = 1;
				while (nByte < nMax && s[nBase + p + nByte] == c)
					nByte++;
				while (nInc < nMax && s[nBase + p + nInc] == (byte)(c + nInc))
					nInc++;
				// word fill
				int nWord = Math.Min(2, nMax);
				while (nWord < nMax && s[nBase + p + nWord] == s[nBase + p + nWord - 2])
					nWord++;
				// repeat: longest earlier match at an address below 65536
				int nRep = 0, nRepAddr = 0;
				if (nMax >= 3)
				{
					int nDepth = 0;
					for (int q = nHead[Hash(s, nBase + p)]; q >= 0 && nDepth < MaxChain; q = nPrev[q], nDepth++)
					{
						if (q > 0xFFFF)
							continue;
						int m = 0;
						while (m < nMax && s[nBase + q + m] == s[nBase + p + m])
							m++;
						if (m > nRep)
						{
							nRep = m;
							nRepAddr = q;
							if (m == nMax)
								break;
						}
					}
				}

				// pick the command saving the most bytes against direct copy
				int nCmd = -1, nLen = 0, nGain = 0;
				TryCmd(1, nByte, 1, ref nCmd, ref nLen, ref nGain);
				TryCmd(3, nInc, 1, ref nCmd, ref nLen, ref nGain);
				TryCmd(2, nWord, 2, ref nCmd, ref nLen, ref nGain);
				TryCmd(4, nRep, 2, ref nCmd, ref nLen, ref nGain);

				if (nCmd < 0)
				{
					p++;
					if (p - nLitStart == MaxLen)
					{
						o = PutCopy(nBase + nLitStart, p - nLitStart, o);
						nLitStart = p;
					}
				}
				else
				{
					if (p > nLitStart)
						o = PutCopy(nBase + nLitStart, p - nLitStart, o);
					o = PutHeader(nCmd, nLen, o);
					if (nCmd == 2)
					{
						WorkingBuffer[o++] = c;
						WorkingBuffer[o++] = s[nBase + p + 1];
					}
					else if (nCmd == 4)
					{
						WorkingBuffer[o++] = (byte)(nRepAddr >> 8);
						WorkingBuffer[o++] = (byte)nRepAddr;
					}
					else
						WorkingBuffer[o++] = c;
					p += nLen;
					nLitStart = p;
				}

				// chain every position passed
				for (; nHashed < p && nHashed + 2 < n; nHashed++)
				{
					int h = Hash(s, nBase + nHashed);
					nPrev[nHashed] = nHead[h];
					nHead[h] = nHashed;
				}
			}
			if (p > nLitStart)
				o = PutCopy(nBase + nLitStart, p - nLitStart, o);
			WorkingBuffer[o++] = 0xFF;
			nCompressedSize = o - nWorkOff;
		}

		// Keeps the command with the larger gain (length minus header and operand bytes)
		private static void TryCmd(int nTry, int nTryLen, int nOperands, ref int nCmd, ref int nLen, ref int nGain)
		{
			int g = nTryLen - nOperands - (nTryLen > 32 ? 2 : 1);
			if (g > nGain)
			{
				nCmd = nTry;
				nLen = nTryLen;
				nGain = g;
			}
		}

		private static int Hash(byte[] s, int i)
		{
			return (int)((uint)((s[i] << 16) | (s[i + 1] << 8) | s[i + 2]) * 2654435761u >> 16);
		}

		private int PutHeader(int nCmd, int nLen, int o)
		{
			nLen--;
			if (nLen < 32)
				WorkingBuffer[o++] = (byte)((nCmd << 5) | nLen);
			else
			{
				WorkingBuffer[o++] = (byte)(0xE0 | (nCmd << 2) | (nLen >> 8));
				WorkingBuffer[o++] = (byte)nLen;
			}
			return o;
		}

		private int PutCopy(int nFrom, int nLen, int o)
		{
			o = PutHeader(0, nLen, o);
			Array.Copy(SrcBuffer, nFrom, WorkingBuffer, o, nLen);
			return o + nLen;
		}
		#endregion

		#region Rle
		// Grouped position j of n bytes is cell (j % plane), byte j / plane of the interleaved data
		private static int Interleaved(int j, int nPlane)
		{
			return (j % nPlane) * 3 + j / nPlane;
		}

		private void DecompressRle()
		{
			int n = (int)nDecompressedSize, nPlane = n / 3;
			byte[] Src = SrcBuffer;
			byte[] g = new byte[n];
			int i = (int)nSrcOff, j = 0;
			while (j < n && i < Src.Length)
			{
				int c = Src[i++];
				if (c < 0x80)
				{
					for (int k = 0; k <= c && j < n && i < Src.Length; k++)
						g[j++] = Src[i++];
				}
				else if (i < Src.Length)
				{
					byte b = Src[i++];
					for (int k = 0; k < (c & 0x7F) + 3 && j < n; k++)
						g[j++] = b;
				}
			}
			for (j = 0; j < n; j++)
				WorkingBuffer[nWorkOff + Interleaved(j, nPlane)] = g[j];
			nCompressedSize = i - nSrcOff;
		}

		private void CompressRle()
		{
			int n = (int)nDecompressedSize, nPlane = n / 3;
			byte[] g = new byte[n];
			for (int k = 0; k < n; k++)
				g[k] = SrcBuffer[nSrcOff + Interleaved(k, nPlane)];

			int o = (int)nWorkOff, j = 0, nLitStart = 0;
			while (j < n)
			{
				int r = 1;
				while (j + r < n && r < 130 && g[j + r] == g[j])
					r++;
				if (r >= 3)
				{
					o = PutLiterals(g, nLitStart, j, o);
					WorkingBuffer[o++] = (byte)(0x80 | (r - 3));
					WorkingBuffer[o++] = g[j];
					j += r;
					nLitStart = j;
				}
				else
				{
					j++;
					if (j - nLitStart == 128)
					{
						o = PutLiterals(g, nLitStart, j, o);
						nLitStart = j;
					}
				}
			}
			o = PutLiterals(g, nLitStart, j, o);
			nCompressedSize = o - nWorkOff;
		}

		private int PutLiterals(byte[] g, int nFrom, int nTo, int o)
		{
			if (nTo > nFrom)
			{
				WorkingBuffer[o++] = (byte)(nTo - nFrom - 1);
				Array.Copy(g, nFrom, WorkingBuffer, o, nTo - nFrom);
				o += nTo - nFrom;
			}
			return o;
		}
		#endregion
	}
}
