/*
 * Location event record: the event packet with its notes (OESaveRecord) and the dialogue strings
 * its textbox commands show. The packet's String Index command (B8) holds the SNES address of a
 * table of 16-bit pointers, in the table's bank, to the strings, each ending with a 00 byte; a
 * textbox command's operand indexes that table. The strings are read with the record and decoded
 * in the dialogue font, as the Strings window codes its groups, the first time StrRec is read
 * (the tables of the image are ready only after every record has loaded). With
 * bStringsModified set, saving the record writes them back, in place when they fit and no other
 * event reads them, else past the end of the image, and points the String Index commands at them.
 */
using System;
using System.Collections.Generic;
using FluxShared;
using PSVRender;

namespace Temporal_Flux
{
	class LESaveRecord : OESaveRecord
	{
		public uint nBaseStringPointer;		// SNES address of the string table, from the String Index command (0 = none)
		public bool bStringsModified;

		private StringRecList StrList;
		private byte[] nStrBlock;			// the table and the strings as read
		private int nStrCount;
		private StrSpace Space = new StrSpace();

		// The space of the strings, placed by StoreData; the String Index commands point to it.
		private class StrSpace : SaveRecord
		{
			public void Store(byte[] nBuf)
			{
				Pointer = new PointerRecord[0];
				StoreData(nBuf, (uint)nBuf.Length);
			}
		}

		public LESaveRecord(MDIForm CallingForm) : base(CallingForm)
		{
			RecSave = new SaveDel(LESave);
		}

		public StringRecList StrRec
		{
			get
			{
				if (StrList == null) StrList = GetStrings();
				return StrList;
			}
			set { StrList = value; }
		}

		/// <summary>
		/// Reads the packet (and its notes), then the table and strings of its first String Index
		/// command: the pointers run up to the lowest string.
		/// </summary>
		public override bool Get()
		{
			bool ret = base.Get();
			byte[] Rom = GlobalShared.WorkingData;
			List<int> StrOps = FindStrIndex();
			StrList = null;
			nStrBlock = null;
			nStrCount = 0;
			nBaseStringPointer = StrOps.Count > 0 ? SNES.GetInt24(nData, StrOps[0] + 1) : 0;
			if (nBaseStringPointer != 0)
			{
				uint nTable = SNES.GetFileOffset(nBaseStringPointer), nLow = uint.MaxValue, nEnd = nTable;
				for (uint n = nTable; n + 1 < Rom.Length && n < nLow && nStrCount < 256; n += 2, nStrCount++)
				{
					uint nStr = (nTable & 0xFFFF0000) | SNES.GetShort(Rom, n);
					nLow = Math.Min(nLow, nStr);
					while (nStr < Rom.Length && Rom[nStr] != 0) nStr++;
					nEnd = Math.Max(nEnd, Math.Max(nStr + 1, n + 2));
				}
				nEnd = Math.Min(nEnd, (uint)Rom.Length);
				Space.nOrigAddr = nTable;
				Space.nOrigSize = nEnd - nTable;
				nStrBlock = new byte[Space.nOrigSize];
				Array.Copy(Rom, nTable, nStrBlock, 0, nStrBlock.Length);
			}
			return ret;
		}

		/// <summary>
		/// Writes the strings when they changed, then the packet and its notes.
		/// </summary>
		public bool LESave()
		{
			if (bStringsModified && nBaseStringPointer != 0 && StrRec.Count > 0)
			{
				// the table, then each string with its 00; pointers relative to the table first
				byte nMax = 0;
				foreach (byte nIdx in StrRec.StringArr.Keys) nMax = Math.Max(nMax, nIdx);
				byte[][] nStr = new byte[nMax + 1][];
				uint nSize = (uint)(nMax + 1) * 2, nPos = nSize, i;
				// each string in the dialogue font, with its closing 00
				for (i = 0; i <= nMax; i++)
				{
					nStr[i] = StrSaveRecord.Encode(StrRec.GetString((byte)i), AlphaType.Dialogue);
					Array.Resize(ref nStr[i], nStr[i].Length + 1);
					nSize += (uint)nStr[i].Length;
				}
				byte[] nBlock = new byte[nSize];
				for (i = 0; i <= nMax; i++)
				{
					SNES.SetShort(nBlock, i * 2, nPos);
					nStr[i].CopyTo(nBlock, nPos);
					nPos += (uint)nStr[i].Length;
				}
				// strings another event reads stay for it: these move
				foreach (SaveRecord EventRec in GlobalState.SaveRec[(int)RecType.LocEvent])
				{
					if (EventRec != this && ((LESaveRecord)EventRec).nBaseStringPointer == nBaseStringPointer) Space.nOrigSize = 0;
				}
				Space.Store(nBlock);
				byte[] Rom = GlobalShared.WorkingData;
				for (i = 0; i <= nMax; i++) SNES.SetShort(Rom, Space.nOrigAddr + i * 2, SNES.GetShort(Rom, Space.nOrigAddr + i * 2) + Space.nOrigAddr);
				uint nNewPtr = SNES.GetSnesAddr(Space.nOrigAddr);
				foreach (int nOp in FindStrIndex())
				{
					if (SNES.GetInt24(nData, nOp + 1) != nBaseStringPointer) continue;
					SNES.SetShort(nData, nOp + 1, nNewPtr);
					nData[nOp + 3] = (byte)(nNewPtr >> 16);
				}
				nBaseStringPointer = nNewPtr;
				bStringsModified = false;
			}
			return OESave();
		}

		/// <summary>
		/// Offsets of the String Index commands, walking the packet's commands from the end of its
		/// header (count at byte 0, or at byte 2 behind the 0D 0A of ROM type 2).
		/// </summary>
		private List<int> FindStrIndex()
		{
			List<int> StrOps = new List<int>();
			int nCountPos = GlobalShared.nRomType == (byte)Rom.JPN10 ? 2 : 0, nSize;
			if (nDataSize <= nCountPos) return StrOps;
			for (int nPos = (nData[nCountPos] << 5) + (nCountPos == 2 ? 4 : 1); nPos < nDataSize; nPos += nSize)
			{
				if (nData[nPos] == 0xB8) StrOps.Add(nPos);
				if ((nSize = LocEventEditorForm.ComSize(nData, nPos)) == 0) break;
			}
			return StrOps;
		}

		private StringRecList GetStrings()
		{
			StringRecList Strings = new StringRecList();
			uint nTable = SNES.GetFileOffset(nBaseStringPointer);
			for (int i = 0; i < nStrCount; i++)
			{
				int nStr = (int)(SNES.GetShort(nStrBlock, i * 2) - (nTable & 0xFFFF));
				if (nStr < 0 || nStr >= nStrBlock.Length) continue;
				int nEnd = nStr;
				while (nEnd < nStrBlock.Length && nStrBlock[nEnd] != 0) nEnd++;
				string sStr = StrSaveRecord.Decode(nStrBlock, (uint)nStr, (uint)(nEnd - nStr), AlphaType.Dialogue);
				Strings.Add((byte)i, new StringRec(sStr, nTable + (uint)i * 2, nTable + (uint)nStr, (ushort)sStr.Length) { sOriginal = sStr });
			}
			return Strings;
		}
	}
}
