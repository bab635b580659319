/*
 * Tests CompressionDataVar for the LC_LZ2 and Rle routines. Round trips compress with
 * CompressData, then feed the output back to DecompressData and compare the result. Hand-made
 * streams check each LZ2 command, where decoding stops and how many bytes it reports. Most cases
 * place the source and the output away from offset 0, so nSrcOff and nWorkOff are exercised, and
 * nCompressedSize and nDecompressedSize are checked on both sides.
 */
using System;
using System.Diagnostics;
using System.Linq;
using PSVRender;
using Xunit;

namespace PSVRenderTests
{
	public class CompressionTests
	{
		/// <summary>
		/// Parses pairs of hex digits after removing spaces; an odd last digit is dropped.
		/// </summary>
		internal static byte[] Hex(string s)
		{
			s = s.Replace(" ", "");
			return Enumerable.Range(0, s.Length / 2).Select(i => Convert.ToByte(s.Substring(i * 2, 2), 16)).ToArray();
		}

		// literals, byte/word/increasing fills, a repeat, runs longer than 32, map-like noise
		private static byte[] MixedData(int nSize)
		{
			// A fixed seed gives the same data on each run, so the size and time limits stay
			// comparable.
			var r = new Random(7);
			var d = new byte[nSize];
			int p = 0;
			while (p < nSize)
			{
				int nLen = Math.Min(nSize - p, r.Next(1, 300));
				// Kinds 0 to 3 are random bytes, 0x24 fills, the alternating word 10 81 and bytes
				// counting up from F0 (wrapping past FF). Kinds 4 and 5 both copy the byte 512
				// back, or write k while there is none.
				int nKind = r.Next(6);
				for (int k = 0; k < nLen; k++, p++)
				{
					switch (nKind)
					{
						case 0: d[p] = (byte)r.Next(256); break;
						case 1: d[p] = 0x24; break;
						case 2: d[p] = (byte)((k & 1) == 0 ? 0x10 : 0x81); break;
						case 3: d[p] = (byte)(0xF0 + k); break;
						default: d[p] = p >= 512 ? d[p - 512] : (byte)k; break;
					}
				}
			}
			return d;
		}

		[Theory]
		[InlineData(3000)]
		[InlineData(65536)]
		public void Lz2RoundTrip(int nSize)
		{
			byte[] data = MixedData(nSize);
			// The input sits at offset 7 of a larger array, and the output goes from offset 4 into
			// a buffer twice the input size.
			var src = new byte[nSize + 7];
			Array.Copy(data, 0, src, 7, nSize);
			var Comp = new CompressionDataVar { nDecRoutine = CompressionRoutines.LC_LZ2, SrcBuffer = src, nSrcOff = 7,
				nDecompressedSize = nSize, WorkingBuffer = new byte[nSize * 2], nWorkOff = 4 };
			var sw = Stopwatch.StartNew();
			Comp.CompressData();
			sw.Stop();
			// A one-second limit on up to 64 KB catches a compressor that searches too slowly.
			Assert.True(sw.ElapsedMilliseconds < 1000, "compress took " + sw.ElapsedMilliseconds + " ms");
			Assert.True(Comp.nCompressedSize < nSize / 2, "poor compression: " + Comp.nCompressedSize);
			// The last packed byte is the FF end marker.
			Assert.Equal(0xFF, Comp.WorkingBuffer[4 + Comp.nCompressedSize - 1]);

			// The decoder is given no size. It finds the end itself and reports the output length
			// and the packed bytes read, which must equal the compressor's count.
			var Dec = new CompressionDataVar { nDecRoutine = CompressionRoutines.LC_LZ2, SrcBuffer = Comp.WorkingBuffer,
				nSrcOff = 4, WorkingBuffer = new byte[65536] };
			Dec.DecompressData();
			Assert.Equal(nSize, Dec.nDecompressedSize);
			Assert.Equal(Comp.nCompressedSize, Dec.nCompressedSize);
			Assert.Equal(data, Dec.WorkingBuffer.Take(nSize).ToArray());
		}

		// stream, expected output (rest of the buffer must be cleared), buffer size, bytes read
		[Theory]
		[InlineData("02 AABBCC FF", "AABBCC", 16, 5)]				// direct copy
		[InlineData("23 07 FF", "07070707", 16, 3)]				// byte fill
		[InlineData("44 0102 FF", "0102010201", 16, 4)]			// word fill
		[InlineData("62 FE FF", "FEFF00", 16, 3)]					// increasing fill, wraps
		[InlineData("02 010203 83 0001 FF", "01020302030203", 16, 8)]	// repeat, big-endian, overlapping
		[InlineData("E427 55 FF", "", 48, 4)]						// long byte fill of 40 (expected built below)
		[InlineData("23 07", "07070707", 16, 2)]					// no end marker: stops at the end of the source
		[InlineData("23 07 FF", "070707", 3, 2)]					// output full: stops there
		[InlineData("01 0102 A0 05 FF", "0102", 16, 4)]			// unused command: stops
		[InlineData("01 0102 80 7000 FF", "0102", 16, 6)]			// repeat from outside the buffer: stops
		public void Lz2DecodesCommands(string sStream, string sOut, int nBuf, int nRead)
		{
			// An empty sOut stands for the 40 bytes of 0x55 that the long fill produces.
			byte[] expected = sOut == "" ? Enumerable.Repeat((byte)0x55, 40).ToArray() : Hex(sOut);
			// A leading EE, skipped with nSrcOff 1, and an output buffer full of EE check that the
			// offset is honoured and that unused output is cleared to zero.
			var Dec = new CompressionDataVar { nDecRoutine = CompressionRoutines.LC_LZ2, SrcBuffer = Hex("EE" + sStream),
				nSrcOff = 1, WorkingBuffer = Enumerable.Repeat((byte)0xEE, nBuf).ToArray() };
			Dec.DecompressData();
			Assert.Equal(expected.Concat(new byte[nBuf - expected.Length]), Dec.WorkingBuffer);
			Assert.Equal(expected.Length, Dec.nDecompressedSize);
			// The count includes a command that stops decoding, so 01 0102 A0 reads 4. A full
			// output stops before the FF, so 23 07 reads 2.
			Assert.Equal(nRead, Dec.nCompressedSize);
		}

		[Fact]
		public void RleDecodesPlanes()
		{
			// planes: 11 x4, 22 x4, then 01 02 03 04 as literals; trailing bytes are not read
			var Dec = new CompressionDataVar { nDecRoutine = CompressionRoutines.Rle, SrcBuffer = Hex("99 8111 8122 0301020304 7777"),
				nSrcOff = 1, nDecompressedSize = 12, WorkingBuffer = new byte[14] };
			// The three planes of 4 bytes are interleaved: plane 0 fills bytes 0, 3, 6 and 9, and
			// the other planes the bytes after them. 81 repeats the next byte four times, and 03
			// takes four literal bytes.
			Dec.DecompressData();
			Assert.Equal(Hex("112201 112202 112203 112204 0000"), Dec.WorkingBuffer);
			// 2 + 2 + 5 header and data bytes are read; the trailing 77 77 are not, and output
			// bytes 12 and 13 stay zero.
			Assert.Equal(9, Dec.nCompressedSize);
		}

		[Theory]
		[InlineData(0)]		// runs, longer than 130 and short
		[InlineData(1)]		// noise: worst case growth
		public void RleRoundTrip(int nKind)
		{
			// 2048 cells of three bytes each make 6144 bytes.
			const int nCells = 64 * 32;
			var r = new Random(3);
			var props = new byte[nCells * 3];
			// In kind 0, the first byte of each triple is i / 600, giving long runs; the second is
			// zero except for short bursts where i % 97 < 4; the third is always zero. Kind 1 is
			// random.
			for (int i = 0; i < props.Length; i++)
				props[i] = nKind == 1 ? (byte)r.Next(256) : (byte)((i % 3 == 0) ? (i / 600) : (i % 3 == 1 && i % 97 < 4) ? i : 0);

			// Output is written from offset 100 of a 24582-byte buffer.
			var Comp = new CompressionDataVar { nDecRoutine = CompressionRoutines.Rle, SrcBuffer = props, nSrcOff = 0,
				nDecompressedSize = props.Length, WorkingBuffer = new byte[24582], nWorkOff = 100 };
			Comp.CompressData();
			// Runs must pack to a tenth of the input. Noise may grow by at most one byte per 128
			// plus one, so 6144 bytes may become 6193.
			long nMax = nKind == 1 ? props.Length + props.Length / 128 + 1 : props.Length / 10;
			Assert.True(Comp.nCompressedSize <= nMax, "size " + Comp.nCompressedSize);

			// Decoding is given the exact size and reads from offset 100, where the packed data
			// was written.
			var Dec = new CompressionDataVar { nDecRoutine = CompressionRoutines.Rle, SrcBuffer = Comp.WorkingBuffer,
				nSrcOff = 100, nDecompressedSize = (uint)props.Length, WorkingBuffer = new byte[12288] };
			Dec.DecompressData();
			Assert.Equal(props, Dec.WorkingBuffer.Take(props.Length).ToArray());
			Assert.Equal(Comp.nCompressedSize, Dec.nCompressedSize);
		}
	}
}
