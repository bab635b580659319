/*
 * A block of ROM data that the editors change and save back: read through Pointer[0], kept in
 * nData, and written back in place or, when it no longer fits or shares its space with another
 * record, into free space past the end of the image, with every pointer rewritten.
 * A record with LocalRec is a container: Pointer[0] leads to a table of LocalRec.Length + 1
 * 16-bit pointers into the table's own bank, and entry i's data runs from pointer i to i + 1.
 */
using System;
using System.Collections.Generic;
using PSVRender;

namespace FluxShared
{
	public delegate bool SaveDel();

	public class SaveRecord
	{
		public byte[] nData;
		public uint nDataSize;
		public uint nMaxSize;
		public PointerRecord[] Pointer;
		public SaveRecord[] LocalRec;
		public bool bCompressed, bCreateEmpty, bModified;
		public ushort nID;
		// File offset and size of the space the data was read from or last stored at; size 0 is none.
		public uint nOrigAddr, nOrigSize;
		public SaveDel RecSave;

		// Records read from or stored into RegImage; a new image starts an empty list.
		private static byte[] RegImage;
		private static List<SaveRecord> Readers = new List<SaveRecord>();

		public SaveRecord()
		{
			RecSave = new SaveDel(SimpleSave);
		}

		/// <summary>
		/// Reads the record through Pointer[0]; false (and an empty record) when it can't be read.
		/// A bCreateEmpty record is not read: it starts empty.
		/// </summary>
		public virtual bool Get()
		{
			if (!bCreateEmpty)
			{
				uint nAddr = Pointer[0].GetFileOffset();
				if (nAddr < GlobalShared.WorkingData.Length && (LocalRec != null ? GetLocal(nAddr) : GetData(nAddr)))
				{
					nOrigAddr = nAddr;
					List<SaveRecord> Recs = GetReaders();
					if (!Recs.Contains(this))
						Recs.Add(this);
					return true;
				}
			}
			SetEmpty();
			return bCreateEmpty;
		}

		/// <summary>
		/// Writes the record back (compressed when bCompressed) and clears nData past nDataSize.
		/// </summary>
		public bool SimpleSave()
		{
			if (LocalRec != null)
				return SaveLocal();

			byte[] nBuf = nData;
			uint nSize = nDataSize;
			if (bCompressed)
			{
				CompressionDataVar Comp = new CompressionDataVar();
				Comp.nDecRoutine = CompressionRoutines.LC_LZ2;
				Comp.SrcBuffer = nData;
				Comp.nSrcOff = 0;
				Comp.nDecompressedSize = nDataSize;
				Comp.WorkingBuffer = new byte[nDataSize * 2 + 16];
				Comp.nWorkOff = 0;
				Comp.CompressData();
				nBuf = Comp.WorkingBuffer;
				nSize = (uint)Comp.nCompressedSize;
			}
			Array.Clear(nData, (int)nDataSize, nData.Length - (int)nDataSize);
			return StoreData(nBuf, nSize);
		}

		/// <summary>
		/// Places nBuf[0..nSize): in place when it fits the record's space and no other record uses
		/// that space, else past the end of the image (in one 64 KiB bank). Rewrites every pointer.
		/// </summary>
		protected bool StoreData(byte[] nBuf, uint nSize)
		{
			List<SaveRecord> Recs = GetReaders();
			uint nAddr = nOrigAddr;
			if (nSize > nOrigSize || Recs.Exists(r => r != this && r.Overlaps(this)))
			{
				nAddr = (uint)GlobalShared.WorkingData.Length;
				// the end address stays in the bank too (container end pointers)
				if ((nAddr & 0xFFFF) + nSize >= 0x10000)
					nAddr = (nAddr + 0xFFFF) & 0xFFFF0000;
				Array.Resize(ref GlobalShared.WorkingData, (int)(nAddr + nSize));
				RegImage = GlobalShared.WorkingData;
				nOrigAddr = nAddr;
				nOrigSize = nSize;
			}
			Array.Copy(nBuf, 0, GlobalShared.WorkingData, nAddr, nSize);
			foreach (PointerRecord Ptr in Pointer)
				Ptr.SetFileOffset(nAddr);
			if (!Recs.Contains(this))
				Recs.Add(this);
			return true;
		}

		// Reads a simple record at nAddr: LC_LZ2 stream or nMaxSize raw bytes
		private bool GetData(uint nAddr)
		{
			byte[] Rom = GlobalShared.WorkingData;
			if (!bCompressed)
			{
				if (nAddr + nMaxSize > Rom.Length)
					return false;
				nData = new byte[nMaxSize];
				Array.Copy(Rom, nAddr, nData, 0, nMaxSize);
				nDataSize = nOrigSize = nMaxSize;
				return true;
			}

			CompressionDataVar Dec = new CompressionDataVar();
			Dec.nDecRoutine = CompressionRoutines.LC_LZ2;
			Dec.SrcBuffer = Rom;
			Dec.nSrcOff = nAddr;
			Dec.WorkingBuffer = new byte[Math.Max(nMaxSize, 0x10000) + 1];
			Dec.nWorkOff = 0;
			Dec.DecompressData();
			// a good stream ends on its FF before the buffer is full
			if (Dec.nDecompressedSize == Dec.WorkingBuffer.Length || Rom[nAddr + Dec.nCompressedSize - 1] != 0xFF)
				return false;
			nDataSize = (uint)Dec.nDecompressedSize;
			nOrigSize = (uint)Dec.nCompressedSize;
			nData = new byte[Math.Max(nMaxSize, nDataSize)];
			Array.Copy(Dec.WorkingBuffer, nData, nDataSize);
			return true;
		}

		// Reads the pointer table at nAddr and each entry's data into LocalRec
		private bool GetLocal(uint nAddr)
		{
			byte[] Rom = GlobalShared.WorkingData;
			uint nTableEnd = nAddr + (uint)(LocalRec.Length + 1) * 2;
			if (nTableEnd > Rom.Length)
				return false;
			uint nBank = nAddr & 0xFFFF0000;
			uint nStart = nBank | SNES.GetShort(Rom, nAddr), nFirst = nStart;
			for (int i = 0; i < LocalRec.Length; i++)
			{
				uint nEnd = nBank | SNES.GetShort(Rom, nAddr + i * 2 + 2);
				if (nEnd < nStart || nEnd > Rom.Length)
					return false;
				SaveRecord Rec = new SaveRecord();
				Rec.nMaxSize = nMaxSize;
				Rec.nDataSize = nEnd - nStart;
				Rec.nData = new byte[Math.Max(nMaxSize, Rec.nDataSize)];
				Array.Copy(Rom, nStart, Rec.nData, 0, Rec.nDataSize);
				LocalRec[i] = Rec;
				nStart = nEnd;
			}
			// the space covers the data only when it follows the table
			nOrigSize = (nFirst == nTableEnd ? nStart : nTableEnd) - nAddr;
			return true;
		}

		// Rebuilds table + data; table entries are made relative, then moved to where it landed
		private bool SaveLocal()
		{
			uint nTable = (uint)(LocalRec.Length + 1) * 2, nSize = nTable;
			foreach (SaveRecord Rec in LocalRec)
				nSize += Rec.nDataSize;
			// the end pointer must stay in the same bank
			if (nSize > 0xFFFF)
				return false;

			byte[] nBuf = new byte[nSize];
			uint nPos = nTable;
			for (int i = 0; i < LocalRec.Length; i++)
			{
				SaveRecord Rec = LocalRec[i];
				SNES.SetShort(nBuf, i * 2, nPos);
				Array.Copy(Rec.nData, 0, nBuf, nPos, Rec.nDataSize);
				Array.Clear(Rec.nData, (int)Rec.nDataSize, Rec.nData.Length - (int)Rec.nDataSize);
				nPos += Rec.nDataSize;
			}
			SNES.SetShort(nBuf, LocalRec.Length * 2, nPos);

			StoreData(nBuf, nSize);
			byte[] Rom = GlobalShared.WorkingData;
			for (uint i = 0; i < nTable; i += 2)
				SNES.SetShort(Rom, nOrigAddr + i, SNES.GetShort(Rom, nOrigAddr + i) + nOrigAddr);
			return true;
		}

		private void SetEmpty()
		{
			nData = new byte[nMaxSize];
			nDataSize = 0;
			nOrigAddr = nOrigSize = 0;
			if (LocalRec != null)
			{
				for (int i = 0; i < LocalRec.Length; i++)
					LocalRec[i] = new SaveRecord { nMaxSize = nMaxSize, nData = new byte[nMaxSize] };
			}
		}

		private bool Overlaps(SaveRecord Rec)
		{
			return nOrigSize != 0 && Rec.nOrigSize != 0
				&& nOrigAddr < Rec.nOrigAddr + Rec.nOrigSize && Rec.nOrigAddr < nOrigAddr + nOrigSize;
		}

		private static List<SaveRecord> GetReaders()
		{
			if (RegImage != GlobalShared.WorkingData)
			{
				RegImage = GlobalShared.WorkingData;
				Readers = new List<SaveRecord>();
			}
			return Readers;
		}
	}
}
