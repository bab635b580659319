/*
 * One string group of the Strings window (GlobalState.SaveRec[(int)RecType.Strings][group]). StringForm.InitForm
 * sets where the group lies and in which font, and StringsGet reads it into StringTable: through
 * a table of nRecords 16-bit pointers in the table's own bank, as nRecords fixed-length records
 * of nRecSize bytes (no Pointer), or, with neither, as a run of strings that ends with an empty
 * one (the credits). Strings end with byte 00; bytes without text in the font show as {hh}.
 * Editing a Value marks the record modified. Its save encodes every string again (through the
 * substring dictionary where the font is compressed), writes identical strings once unless
 * nReuseBreak is None, and puts the strings back in their space, or table and strings together
 * past the end of the image when they no longer fit, with every pointer rewritten.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FluxShared;
using PSVRender;

namespace Temporal_Flux
{
	class StrSaveRecord : SaveRecord
	{
		public ushort nRecords, nRecSize;
		public AlphaType nAlphaType;
		public bool bNoUpdate;									// Set while the table is filled: edits are not taken
		/// <summary>
		/// Keep: an edited string that shared its bytes with others leaves them as they are;
		/// Convert: they take the edit too. Both write identical strings once; None writes every
		/// string on its own.
		/// </summary>
		public ReuseBreakType nReuseBreak = ReuseBreakType.Keep;
		public DataTable StringTable = new DataTable("String Table");

		private List<StringRec> StrList = new List<StringRec>();	// Each string as read: its addresses, length and text
		private uint nStrAddr, nStrSize;							// Space of a pointer group's strings; size 0 when they are not in one run

		public StrSaveRecord()
		{
			StringTable.Columns.Add("Index", typeof(string));
			StringTable.Columns.Add("Value", typeof(string));
			StringTable.Columns.Add("Original", typeof(string));
			StringTable.Columns.Add("Length", typeof(int));
			StringTable.Columns.Add("Compressed", typeof(string));
			// The game reads a fixed number of strings
			StringTable.DefaultView.AllowNew = false;
			StringTable.DefaultView.AllowDelete = false;
			StringTable.ColumnChanged += new DataColumnChangeEventHandler(OnChangeValue);
			RecSave = new SaveDel(StrSave);
		}

		public void StringsGet()
		{
			byte[] Rom = GlobalShared.WorkingData;
			bNoUpdate = true;
			StringTable.Rows.Clear();
			StrList.Clear();
			nStrSize = 0;
			if (nRecSize != 0)
			{
				// Fixed-length names, padded with spaces that are not shown
				byte nSpace = Encode(" ", nAlphaType)[0];
				nOrigSize = (uint)(nRecords * nRecSize);
				for (uint i = 0; i < nRecords; i++)
				{
					uint nAddr = nOrigAddr + i * nRecSize, nLength = nRecSize;
					while (nLength > 0 && Rom[nAddr + nLength - 1] == nSpace)
						nLength--;
					StrList.Add(new StringRec(Decode(Rom, nAddr, nLength, nAlphaType), 0, nAddr, (ushort)nLength));
				}
			}
			else if (nRecords != 0)
			{
				nOrigSize = (uint)nRecords * 2;
				List<StringIndex> Order = new List<StringIndex>();
				for (uint i = 0; i < nRecords; i++)
				{
					uint nAddr = (nOrigAddr & 0xFFFF0000) | SNES.GetShort(Rom, nOrigAddr + i * 2);
					ReadString(nOrigAddr + i * 2, nAddr);
					Order.Add(new StringIndex(nAddr, (byte)i));
				}
				// The strings have a space of their own when each starts within or right after the
				// one before; shared strings start at the same address.
				Order.Sort(new StringSearchByAddress());
				uint nEnd = Order[0].nAddr;
				bool bRun = true;
				foreach (StringIndex Str in Order)
				{
					bRun &= Str.nAddr <= nEnd;
					nEnd = Math.Max(nEnd, Str.nAddr + StrList[Str.nIndex].nStringLength + 1u);
				}
				if (bRun)
				{
					nStrAddr = Order[0].nAddr;
					nStrSize = nEnd - nStrAddr;
				}
			}
			else
			{
				uint nAddr = nOrigAddr;
				for (; Rom[nAddr] != 0; nAddr += StrList[StrList.Count - 1].nStringLength + 1u)
					ReadString(0, nAddr);
				nOrigSize = nAddr + 1 - nOrigAddr;
			}

			for (int i = 0; i < StrList.Count; i++)
			{
				StrList[i].sOriginal = StrList[i].sString;
				StringTable.Rows.Add(SNES.HexStr((byte)i), StrList[i].sString, "", (int)StrList[i].nStringLength,
					HexBytes(Rom, StrList[i].nStringAddress, StrList[i].nStringLength));
			}
			if (GlobalState.MForm.TransForm.mnuTransProj.Checked)
				InitTranslation();
			bNoUpdate = false;
		}

		public string GetStr(ushort nIndex)
		{
			return nIndex < StringTable.Rows.Count ? Text(StringTable.Rows[nIndex]) : "";
		}

		/// <summary>
		/// Shows the text each string had when the image was read in the Original column.
		/// </summary>
		public void InitTranslation()
		{
			for (int i = 0; i < StrList.Count; i++)
				StringTable.Rows[i]["Original"] = StrList[i].sOriginal;
		}

		/// <summary>
		/// First row whose text is still the one read from the image, or with bChange the first
		/// row changed from it; -1 when there is none.
		/// </summary>
		public short FindDefault(bool bChange)
		{
			for (short i = 0; i < StrList.Count; i++)
				if ((Text(StringTable.Rows[i]) == StrList[i].sOriginal) != bChange)
					return i;
			return -1;
		}

		private void OnChangeValue(object sender, DataColumnChangeEventArgs e)
		{
			if (bNoUpdate || e.Column.ColumnName != "Value")
				return;
			bNoUpdate = true;
			int nRow = StringTable.Rows.IndexOf(e.Row);
			ShowBytes(e.Row);
			if (nReuseBreak == ReuseBreakType.Convert)
				for (int i = 0; i < StrList.Count; i++)
					if (i != nRow && StrList[i].nStringAddress == StrList[nRow].nStringAddress)
					{
						StringTable.Rows[i]["Value"] = e.ProposedValue;
						ShowBytes(StringTable.Rows[i]);
					}
			bModified = true;
			bNoUpdate = false;
		}

		private void ShowBytes(DataRow Row)
		{
			byte[] nBytes = Encode(Text(Row), nAlphaType);
			Row["Length"] = nBytes.Length;
			Row["Compressed"] = HexBytes(nBytes, 0, (uint)nBytes.Length);
		}

		private bool StrSave()
		{
			if (nRecSize != 0)
			{
				// Cut at the record size, padded with the space
				byte nSpace = Encode(" ", nAlphaType)[0];
				for (int i = 0; i < StrList.Count; i++)
				{
					byte[] nName = Encode(Text(StringTable.Rows[i]), nAlphaType);
					for (int j = 0; j < nRecSize; j++)
						GlobalShared.WorkingData[StrList[i].nStringAddress + j] = j < nName.Length ? nName[j] : nSpace;
				}
				return true;
			}

			List<byte> nStrBuf = new List<byte>();
			if (nRecords == 0)
			{
				foreach (DataRow Row in StringTable.Rows)
				{
					nStrBuf.AddRange(Encode(Text(Row), nAlphaType));
					nStrBuf.Add(0);
				}
				nStrBuf.Add(0);
				return StoreData(nStrBuf.ToArray(), (uint)nStrBuf.Count);
			}

			// The strings in the order they lay in, each identical one once; then by index, each
			// with its offset from the first
			List<StringIndex> Order = new List<StringIndex>();
			for (int i = 0; i < StrList.Count; i++)
				Order.Add(new StringIndex(StrList[i].nStringAddress, (byte)i));
			Order.Sort(new StringSearchByAddress());
			Dictionary<string, int> Written = new Dictionary<string, int>();
			foreach (StringIndex Str in Order)
			{
				byte[] nBytes = Encode(Text(StringTable.Rows[Str.nIndex]), nAlphaType);
				string sKey = HexBytes(nBytes, 0, (uint)nBytes.Length);
				int nOff;
				if (nReuseBreak == ReuseBreakType.None || !Written.TryGetValue(sKey, out nOff))
				{
					nOff = nStrBuf.Count;
					Written[sKey] = nOff;
					nStrBuf.AddRange(nBytes);
					nStrBuf.Add(0);
				}
				Str.nAddr = (uint)nOff;
			}
			Order.Sort(new StringSearchByIndex());

			uint nTable = (uint)nRecords * 2, nBase = nStrAddr;
			bool bFits = nStrBuf.Count <= nStrSize;
			byte[] nBuf = new byte[bFits ? nTable : nTable + nStrBuf.Count];
			if (bFits)
				nStrBuf.CopyTo(GlobalShared.WorkingData, (int)nStrAddr);
			else
			{
				// Table and strings move together, the table's pointers then made absolute
				nStrBuf.CopyTo(nBuf, (int)nTable);
				nBase = nTable;
			}
			foreach (StringIndex Str in Order)
				SNES.SetShort(nBuf, Str.nIndex * 2, nBase + Str.nAddr);
			StoreData(nBuf, (uint)nBuf.Length);
			if (!bFits)
			{
				for (uint i = 0; i < nTable; i += 2)
					SNES.SetShort(GlobalShared.WorkingData, nOrigAddr + i, SNES.GetShort(GlobalShared.WorkingData, nOrigAddr + i) + nOrigAddr);
				nStrAddr = nOrigAddr + nTable;
				nStrSize = (uint)nStrBuf.Count;
				nOrigSize = nTable;
			}
			// Strings written once are shared from now on
			foreach (StringIndex Str in Order)
			{
				StrList[Str.nIndex].nStringPointerAddress = nOrigAddr + Str.nIndex * 2u;
				StrList[Str.nIndex].nStringAddress = nStrAddr + Str.nAddr;
			}
			return true;
		}

		private void ReadString(uint nPtr, uint nAddr)
		{
			uint nEnd = nAddr;
			while (GlobalShared.WorkingData[nEnd] != 0)
				nEnd++;
			StrList.Add(new StringRec(Decode(GlobalShared.WorkingData, nAddr, nEnd - nAddr, nAlphaType), nPtr, nAddr, (ushort)(nEnd - nAddr)));
		}

		/// <summary>
		/// The text of nLength bytes of Rom from nAddr in font nFont; a byte the font has no text
		/// for shows as {hh}. The event editor's dialogue goes through here too.
		/// </summary>
		internal static string Decode(byte[] Rom, uint nAddr, uint nLength, AlphaType nFont)
		{
			TranslationForm TransForm = GlobalState.MForm.TransForm;
			string sText = "";
			for (uint i = nAddr; i < nAddr + nLength; i++)
			{
				// In the compressed fonts 01 and 02 select the alphabet of the next byte
				byte nAlphabet = 0;
				if (CompMode(nFont) == StrCompMode.Normal && (Rom[i] == 1 || Rom[i] == 2) && i + 1 < nAddr + nLength)
					nAlphabet = Rom[i++];
				string sSymbol = TransForm.GetDictVal((byte)nFont, nAlphabet, Rom[i]);
				if (sSymbol.Length == 0)
					sSymbol = (nAlphabet != 0 ? "{" + SNES.HexStr(nAlphabet) + "}" : "") + "{" + SNES.HexStr(Rom[i]) + "}";
				sText += sSymbol;
			}
			return sText;
		}

		/// <summary>
		/// The bytes of sText in font nFont, without the closing 00. At each place {hh} is
		/// byte hh; else, where the font is compressed, the first substring that matches; else the
		/// font's first matching symbol (in the ASCII font only those starting with '{'); else the
		/// character itself.
		/// </summary>
		internal static byte[] Encode(string sText, AlphaType nFont)
		{
			StringReplacer Replacer = new StringReplacer();
			Replacer.TransForm = GlobalState.MForm.TransForm;
			Replacer.nFont = (byte)nFont;
			// A text box may give bare line feeds
			Replacer.sOriginal = sText.Replace("\r\n", "\n").Replace("\n", "\r\n");
			StrCompMode nMode = CompMode(nFont);
			byte nStart = (byte)GlobalShared.GetRomValue(RomValue.SubstringStart);
			int nEnd = nStart + GlobalShared.GetRomValue(RomValue.Substring0Count) - 1;
			string s = Replacer.sOriginal;
			for (ushort i = 0; i < s.Length; )
			{
				if (i + 3 < s.Length && s[i] == '{' && s[i + 3] == '}' && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2]))
				{
					Replacer.sCompressed += (char)Convert.ToByte(s.Substring(i + 1, 2), 16);
					i += 4;
				}
				else if (nMode == StrCompMode.Normal && (Replacer.ReplaceRange(ref i, 0, nStart, (byte)nEnd)
					|| Replacer.ReplaceRange(ref i, 1, 0, 0xFF) || Replacer.ReplaceRange(ref i, 2, 0, 0xFF)))
					continue;
				else if ((nMode != StrCompMode.SpecialCharOnly || s[i] == '{') && Replacer.ReplaceRange(ref i, 0, 0, 0xFF))
					continue;
				else Replacer.CopySymbol(ref i);
			}
			byte[] nBytes = new byte[Replacer.sCompressed.Length];
			for (int i = 0; i < nBytes.Length; i++)
				nBytes[i] = (byte)Replacer.sCompressed[i];
			return nBytes;
		}

		private static StrCompMode CompMode(AlphaType nFont)
		{
			switch (nFont)
			{
				case AlphaType.MainFont:
				case AlphaType.Dialogue:
					return StrCompMode.Normal;
				case AlphaType.AsciiFont:
					return StrCompMode.SpecialCharOnly;
				default:
					return StrCompMode.NoSubstrings;
			}
		}

		private static string Text(DataRow Row)
		{
			return Convert.ToString(Row["Value"]);
		}

		private static string HexBytes(byte[] nData, uint nAddr, uint nLength)
		{
			string[] sHex = new string[nLength];
			for (uint i = 0; i < nLength; i++)
				sHex[i] = SNES.HexStr(nData[nAddr + i]);
			return string.Join(" ", sHex);
		}
	}
}
