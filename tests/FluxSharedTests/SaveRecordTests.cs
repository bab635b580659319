/*
 * Tests how SaveRecord reads records from the image in GlobalShared.WorkingData and writes them
 * back. Each test builds an image with NewRom, sets pointers with SetPtr and, for compressed
 * records, LC_LZ2 data with PutLz2. It then loads with Get and saves with RecSave or SimpleSave.
 * The checks cover zero padding of nData to nMaxSize, clearing of bytes past nDataSize on save,
 * saving in place when the data fits and only one pointer reads it, moving when it grows or is
 * shared, and loading nothing from a bad pointer or stream. NewRom must run first, because the
 * other helpers and SaveRecord all work on the image it installs.
 */
using System;
using System.Linq;
using FluxShared;
using PSVRender;
using Xunit;

namespace FluxSharedTests
{
	public class SaveRecordTests
	{
		// image with a byte pattern, so stray writes show
		private static byte[] NewRom(int nSize)
		{
			var Rom = new byte[nSize];
			// Each byte is i * 7 plus the high byte of i, cut to 8 bits. For i = 0x101 that is
			// 0x707 + 1 = 0x708, stored as 0x08.
			for (int i = 0; i < nSize; i++)
				Rom[i] = (byte)(i * 7 + (i >> 8));
			// The same array becomes GlobalShared.WorkingData, which SetPtr, PutLz2 and every
			// SaveRecord call here read and write.
			return GlobalShared.WorkingData = Rom;
		}

		/// <summary>
		/// Writes nTarget as a three-byte little-endian address with 0xC0 ORed into the bank byte,
		/// so 0x10000 is stored as 00 00 C1.
		/// </summary>
		private static void SetPtr(uint nAt, uint nTarget)
		{
			GlobalShared.WorkingData[nAt] = (byte)nTarget;
			GlobalShared.WorkingData[nAt + 1] = (byte)(nTarget >> 8);
			GlobalShared.WorkingData[nAt + 2] = (byte)(0xC0 | nTarget >> 16);
		}

		/// <summary>
		/// Compresses nRaw with LC_LZ2 straight into the image at nAt and returns the packed
		/// length, which the tests compare with nOrigSize.
		/// </summary>
		private static uint PutLz2(byte[] nRaw, uint nAt)
		{
			var Comp = new CompressionDataVar { nDecRoutine = CompressionRoutines.LC_LZ2, SrcBuffer = nRaw,
				nDecompressedSize = nRaw.Length, WorkingBuffer = GlobalShared.WorkingData, nWorkOff = nAt };
			Comp.CompressData();
			return (uint)Comp.nCompressedSize;
		}

		private static byte[] Raw()
		{
			// The first 100 bytes are 0x24, then i / 3, so bytes 100, 101 and 102 are 33, 33 and
			// 34.
			return Enumerable.Range(0, 300).Select(i => (byte)(i < 100 ? 0x24 : i / 3)).ToArray();
		}

		/// <summary>
		/// Every record loaded here has nMaxSize 0x400 with compression on, so nData comes back
		/// 0x400 long whatever nDataSize turns out to be.
		/// </summary>
		private static SaveRecord Load(params PointerRecord[] Ptrs)
		{
			var Rec = new SaveRecord { nMaxSize = 0x400, Pointer = Ptrs, bCompressed = true };
			Rec.Get();
			return Rec;
		}

		private static SaveRecord LoadBox(int nCount)
		{
			// A container record: the pointer at 0x200 leads to a table that the LocalRec entries
			// are read from, and each entry gets an nData of 128 * 7 = 896 bytes.
			var Box = new SaveRecord { nMaxSize = 128 * 7, LocalRec = new SaveRecord[nCount], Pointer = new[] { new PointerRecord(0x200) } };
			Assert.True(Box.Get());
			return Box;
		}

		[Fact]
		public void CompressedRecordLoadsAndSavesInPlace()
		{
			NewRom(0x20000);
			SetPtr(0x100, 0x10000);
			uint nPacked = PutLz2(Raw(), 0x10000);
			var Rec = Load(new PointerRecord(0x100));
			Assert.Equal(300u, Rec.nDataSize);
			// nData has the full nMaxSize length, and everything past the 300 decoded bytes is
			// zero.
			Assert.Equal(0x400, Rec.nData.Length);
			Assert.Equal(Raw().Concat(new byte[0x400 - 300]), Rec.nData);
			// nOrigAddr and nOrigSize hold where the packed data was and how many bytes it took,
			// the space a later save may reuse.
			Assert.Equal(0x10000u, Rec.nOrigAddr);
			Assert.Equal(nPacked, Rec.nOrigSize);

			// a smaller edit, and a stale byte past the end that saving clears
			Array.Clear(Rec.nData, 150, 100);
			Rec.nData[350] = 1;
			// The shrunken edit saves at the same address, and the image keeps its 0x20000 length,
			// so nothing was appended.
			Assert.True(Rec.RecSave());
			Assert.Equal(0x10000u, Rec.nOrigAddr);
			Assert.Equal(0x20000, GlobalShared.WorkingData.Length);
			// A fresh load pads with zeros, so this match also shows that saving zeroed the stray
			// byte at 350.
			Assert.Equal(Rec.nData, Load(new PointerRecord(0x100)).nData);
		}

		/// <summary>
		/// nGap puts space between the table and its data; nSpace is the room the record may reuse,
		/// and nNewAddr is where a grown save lands.
		/// </summary>
		[Theory]
		[InlineData(0x3FFF8, 0u, 38u, 0x40000u)]	// 45 bytes would cross 0x40000
		[InlineData(0x3FF00, 0u, 38u, 0x3FF00u)]
		[InlineData(0x3FF00, 4u, 10u, 0x3FF00u)]	// data apart from the table: the space is the table
		public void ContainerLoadsAndGrownSaveMoves(int nRomSize, uint nGap, uint nSpace, uint nNewAddr)
		{
			var Rom = NewRom(nRomSize);
			// Entry sizes 7, 0, 14 and 7 make 28 data bytes behind a table of five words.
			uint[] nSizes = { 7, 0, 14, 7 };
			byte[] nExits = new byte[28];
			new Random(1).NextBytes(nExits);
			// The data starts right after the 10-byte table at 0x30000, plus nGap.
			uint nPos = 0x3000A + nGap;
			for (int i = 0; i < 4; i++)
			{
				// Each word is the start of an entry; SetShort keeps only the low 16 bits, so
				// 0x3000A is stored as 0x000A.
				SNES.SetShort(Rom, 0x30000 + i * 2, nPos);
				nPos += nSizes[i];
			}
			// The fifth word is the end of the last entry, which gives that entry its size.
			SNES.SetShort(Rom, 0x30008, nPos);
			Array.Copy(nExits, 0, Rom, 0x3000A + nGap, 28);
			SetPtr(0x200, 0x30000);

			var Box = LoadBox(4);
			Assert.Equal(nSizes, Box.LocalRec.Select(r => r.nDataSize));
			Assert.Equal(nExits.Skip(7).Take(14).Concat(new byte[128 * 7 - 14]), Box.LocalRec[2].nData);
			// When table and data are contiguous the reusable space is 10 + 28 = 38 bytes; when
			// they are apart it is only the 10-byte table.
			Assert.Equal(nSpace, Box.nOrigSize);

			// location 1 gets an exit: too big for its space
			byte[] Before = (byte[])Rom.Clone();
			// Entry 1 grows from 0 to 7 bytes, so the table and data now need 10 + 35 = 45 bytes,
			// more than either 38 or 10.
			Box.LocalRec[1].nData[3] = 0x55;
			Box.LocalRec[1].nDataSize = 7;
			Box.LocalRec[0].nData[20] = 1;	// stale, cleared by saving
			Assert.True(Box.SimpleSave());
			// From 0x3FF00 the block goes to the old image end. From 0x3FFF8, 45 bytes would run
			// past 0x40000, so it starts at 0x40000 instead.
			Assert.Equal(nNewAddr, Box.nOrigAddr);
			var Again = LoadBox(4);
			Assert.Equal(new uint[] { 7, 7, 14, 7 }, Again.LocalRec.Select(r => r.nDataSize));
			for (int i = 0; i < 4; i++)
				Assert.Equal(Box.LocalRec[i].nData, Again.LocalRec[i].nData);
			// Only the pointer at 0x200 changes inside the old image. The old table and data are
			// left as they were, and the new copy lies at or past nRomSize.
			Before[0x200] = (byte)nNewAddr; Before[0x201] = (byte)(nNewAddr >> 8); Before[0x202] = (byte)(0xC0 | nNewAddr >> 16);
			Assert.Equal(Before, GlobalShared.WorkingData.Take(nRomSize));
		}

		[Fact]
		public void GrownRecordMovesWithAllPointers()
		{
			var Rom = NewRom(0x20000);
			SetPtr(0x100, 0x10000);
			Rom[0x201] = 0xC1; Rom[0x205] = 0; Rom[0x206] = 0;	// bank operand, low word operand
			PutLz2(Raw(), 0x10000);
			// Both pointers lead to 0x10000, so a move has to rewrite both.
			var Rec = Load(new PointerRecord(0x100), new PointerRecord(0x205, 0x201, 0x200, 0, true, true));
			byte[] Before = (byte[])Rom.Clone();
			var nNoise = new byte[200];
			new Random(2).NextBytes(nNoise);
			// 200 random bytes after the 300 make the record outgrow its packed space, so it
			// cannot stay in place.
			Array.Copy(nNoise, 0, Rec.nData, 300, 200);
			Rec.nDataSize = 500;
			Assert.True(Rec.SimpleSave());

			Assert.Equal(0x20000u, Rec.nOrigAddr);
			Assert.Equal(Rec.nData, Load(new PointerRecord(0x205, 0x201, 0x200, 0, true, true)).nData);
			// 0x20000 has the same zero low word as 0x10000, so only the two bank bytes change,
			// from 0xC1 to 0xC2.
			Before[0x102] = 0xC2; Before[0x201] = 0xC2;
			Assert.Equal(Before, GlobalShared.WorkingData.Take(0x20000));
		}

		[Fact]
		public void SharedDataIsNotWrittenInPlace()
		{
			NewRom(0x20000);
			SetPtr(0x100, 0x10000);
			// Both pointers name 0x10000, so the packed data has two readers.
			SetPtr(0x103, 0x10000);
			PutLz2(Raw(), 0x10000);
			var A = Load(new PointerRecord(0x100));
			var B = Load(new PointerRecord(0x103));
			Array.Clear(A.nData, 150, 100);
			Assert.True(A.SimpleSave());
			// Although A's edit is smaller, the shared space is not overwritten; A goes to the
			// image end instead.
			Assert.Equal(0x20000u, A.nOrigAddr);

			// B alone reads the old space now
			Assert.True(B.SimpleSave());
			// B's unchanged data fits the old space, which now only B points to, so it saves where
			// it was.
			Assert.Equal(0x10000u, B.nOrigAddr);
			Assert.Equal(Raw(), Load(new PointerRecord(0x103)).nData.Take(300));
		}

		[Theory]
		[InlineData(0x30000u, "", 0)]		// pointer past the image
		[InlineData(0x10000u, "A0 00", 1)]	// unused command
		[InlineData(0x1FFFEu, "05 11", 1)]	// copy runs off the image
		[InlineData(0x10000u, "E7 FF FF", 65)]	// 66560 bytes overflow the buffer
		public void BadRecordLoadsEmpty(uint nAt, string sStream, int nRepeat)
		{
			NewRom(0x20000);
			SetPtr(0x100, nAt);
			// a repeated stream gets its FF end, so only the overflow makes it bad
			string sHex = string.Concat(Enumerable.Repeat(sStream.Replace(" ", ""), nRepeat)) + (nRepeat > 1 ? "FF" : "");
			// Writes the hex stream at the pointer target. In the last case each E7 FF FF is a
			// byte fill of 1024 copies of FF, so 65 of them make 66560 bytes.
			for (int i = 0; i < sHex.Length / 2; i++)
				GlobalShared.WorkingData[nAt + i] = Convert.ToByte(sHex.Substring(i * 2, 2), 16);
			var Rec = new SaveRecord { nMaxSize = 0x400, Pointer = new[] { new PointerRecord(0x100) }, bCompressed = true };
			// Get reports failure, and the record is left with no data but still has an nMaxSize
			// buffer.
			Assert.False(Rec.Get());
			Assert.Equal(0u, Rec.nDataSize);
			Assert.Equal(0x400, Rec.nData.Length);
		}

		[Fact]
		public void EmptyRecordIsPlacedOnFirstSave()
		{
			NewRom(0x20000);
			// With bCreateEmpty, Get succeeds with nDataSize 0 even though the pointer at 0x100
			// holds only pattern bytes.
			var Rec = new SaveRecord { nMaxSize = 0x400, Pointer = new[] { new PointerRecord(0x100) }, bCompressed = true, bCreateEmpty = true };
			Assert.True(Rec.Get());
			Assert.Equal(0u, Rec.nDataSize);
			Rec.nData[1] = 9;
			Rec.nDataSize = 3;
			Assert.True(Rec.SimpleSave());
			// With no loaded data to replace, the first save goes to the image end at 0x20000, and
			// the pointer is set so that a reload finds it.
			Assert.Equal(0x20000u, Rec.nOrigAddr);
			Assert.Equal(Rec.nData, Load(new PointerRecord(0x100)).nData);
		}
	}
}
