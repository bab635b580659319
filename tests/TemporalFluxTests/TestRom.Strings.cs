using System;
using System.Collections.Generic;
using FluxShared;
using PSVRender;

/// <summary>
/// Every string group where StringForm.InitForm looks for it, in the program's character tables
/// (Fonts/*.txt): pointer tables (with their strings, in one bank) led to by the code operands of
/// the first pointer, the fixed-length name tables, the ASCII credits (types 0 and 1), and the
/// substring dictionaries. String i of group g reads StrText(g, i): a prefix and the number, but
/// for a few rows that hold substrings, alphabet 1, line breaks and icons, and Ages 7, which
/// shares the bytes of Ages 6.
/// </summary>
partial class TestRom
{
	static readonly string[] sStrPrefix = { "Ag", "Be", "Bp", "Ch", "Cr", "En", "It", "Id", "Lo", "Me", "Se", "Te", "Td", "Tr", "Ye" };
	static readonly int[] nTableGroups = { 0, 1, 2, 3, 7, 8, 9, 10, 12, 13, 14 };
	// Per type and table group: the first pointer's low word and bank byte addresses, and the count
	static readonly uint[][] nStrPtr = {
		new uint[] { 0x02D481, 0x02D47C, 8, 0x0D02A0, 0x0D029A, 227, 0x0D01BD, 0x0D01B8, 14, 0x02D2EF, 0x02D2EA, 27,
			0x02F468, 0x02F463, 242, 0x025681, 0x02567C, 106, 0x02E63B, 0x02E636, 4, 0x02FA7D, 0x02FA88, 50,
			0x02BF5C, 0x02BF57, 121, 8452, 8447, 5, 0x0268FB, 0x0268F6, 9 },
		new uint[] { 0x02D3DB, 0x02D3D6, 8, 0x0D02A0, 0x0D029A, 227, 0x0D01BD, 0x0D01B8, 14, 0x02D29A, 0x02D2A2, 27,
			0x02F31E, 0x02F319, 242, 0x025681, 0x02567C, 106, 0x02E4D9, 0x02E4D4, 7, 0x02F94F, 0x02F95A, 50,
			0x02BE6A, 0x02BE65, 121, 8452, 8447, 5, 0x0269A7, 0x0269A2, 9 },
		new uint[] { 0x02D1EF, 0x02D1EA, 9, 0x0D0299, 0x0D0293, 128, 0x0D01AC, 0x0D01A7, 13, 0x02D06B, 0x02D066, 23,
			0x02EED6, 0x02EED1, 228, 0x02572E, 0x025729, 106, 0, 0, 0, 0x02D110, 0x02D118, 25,
			0x02BE23, 0x02BE1E, 113, 4052616, 4052611, 5, 0x026D8A, 0x026D85, 9 } };

	partial void AddStrings()
	{
		int nStart = Val(RomValue.SubstringStart);
		StrDict(RomAddr.Substring0, Val(RomValue.Substring0Count), Cat("the "));
		StrDict(RomAddr.Substring12, Val(RomValue.Substring12Count), Cat(), Cat(), Cat(), Cat("Sword"));
		for (int t = 0; t < nTableGroups.Length; t++)
		{
			int g = nTableGroups[t];
			List<byte[]> Strings = new List<byte[]>();
			for (int i = 0; i < nStrPtr[nType][t * 3 + 2]; i++)
				Strings.Add(g == 0 && i == 7 ? null : g == 7 && i == 0 ? Cat("Hit ", nStart, "foe") : g == 7 && i == 1 ? Cat("Line", 5, "two", 7)
					: g == 7 && i == 2 ? Cat(1, 3) : g == 8 && i == 0 ? Cat("Lo", nStart) : Cat(StrText(nType, g, i)));
			if (Strings.Count == 0)
				continue;
			uint nSnes = SNES.GetSnesAddr(StrGroup(Strings));
			SNES.SetShort(Data, nStrPtr[nType][t * 3], nSnes);
			Data[nStrPtr[nType][t * 3 + 1]] = (byte)(nSnes >> 16);
		}
		StrNames(RomAddr.EnemyNames, 5, Val(RomValue.EnemyNameCount), Val(RomValue.EnemyTechNameLength));
		StrNames(RomAddr.ItemNames, 6, Val(RomValue.ItemCount), Val(RomValue.ItemNameLength));
		StrNames(RomAddr.TechNames, 11, Val(RomValue.TechNameCount), Val(RomValue.EnemyTechNameLength));
		if (nType == 2)
			return;
		// Credits: ASCII strings, then an empty one
		List<byte> nCredits = new List<byte>();
		for (int i = 0; i < 5; i++)
		{
			foreach (char c in StrText(nType, 4, i))
				nCredits.Add((byte)c);
			nCredits.Add(0);
		}
		nCredits.Add(0);
		uint nCredAddr = Put(nCredits.ToArray());
		SetPtr(10169, nCredAddr);
		SetPtr(16066, nCredAddr);
	}

	/// <summary>
	/// Rows of group g on this type: the pointer table's count, the name count, or 5 credits.
	/// </summary>
	public int StrCount(int g)
	{
		int t = Array.IndexOf(nTableGroups, g);
		return t >= 0 ? (int)nStrPtr[nType][t * 3 + 2] : g == 5 ? Val(RomValue.EnemyNameCount) : g == 6 ? Val(RomValue.ItemCount)
			: g == 11 ? Val(RomValue.TechNameCount) : nType == 2 ? 0 : 5;
	}

	public static string StrText(byte nType, int g, int i)
	{
		if (g == 0 && i == 7) return "Ag6";
		if (g == 6 && i == 0) return "{sword}It0";
		if (g == 7 && i == 0) return "Hit the foe";
		if (g == 7 && i == 1) return "Line\r\ntwo{page}\r\n";
		if (g == 7 && i == 2) return nType == 0 ? "Sword" : "{01}{03}";
		if (g == 8 && i == 0) return nType == 1 ? "Lothe " : "Lo{" + SNES.HexStr((byte)GlobalShared.nRomValue[(int)RomValue.SubstringStart][nType]) + "}";
		return sStrPrefix[g] + i;
	}

	ushort Val(RomValue nValue)
	{
		return GlobalShared.nRomValue[(int)nValue][nType];
	}

	/// <summary>
	/// Main and item font bytes: a string is its letters, digits and spaces, an int one byte.
	/// </summary>
	public static byte[] Cat(params object[] Parts)
	{
		List<byte> nBytes = new List<byte>();
		foreach (object Part in Parts)
		{
			if (Part is int)
				nBytes.Add((byte)(int)Part);
			else foreach (char c in (string)Part)
				nBytes.Add((byte)(c == ' ' ? 0xFF : c <= '9' ? 0xA0 + c - '0' : c >= 'a' ? 0xAA + c - 'a' : 0xC4 + c - 'A'));
		}
		return nBytes.ToArray();
	}

	// A pointer table and its strings in one bank; a null string shares the one before.
	uint StrGroup(List<byte[]> Strings)
	{
		int nSize = Strings.Count * 2;
		foreach (byte[] nBytes in Strings)
			nSize += nBytes == null ? 0 : nBytes.Length + 1;
		if ((nFree & 0xFFFF) + nSize > 0x10000)
			nFree = (nFree + 0xFFFF) & 0xFFFF0000;
		uint nTable = Put(new byte[Strings.Count * 2]), nStr = 0;
		for (int i = 0; i < Strings.Count; i++)
		{
			if (Strings[i] != null)
			{
				nStr = Put(Strings[i]);
				Put(new byte[1]);
			}
			SNES.SetShort(Data, nTable + i * 2, nStr);
		}
		return nTable;
	}

	// A dictionary: nCount 16-bit pointers, then the entries (a length byte and the bytes)
	void StrDict(RomAddr nTable, ushort nCount, params byte[][] Entries)
	{
		uint nAddr = Addr(nTable), nEntry = nAddr + nCount * 2u;
		for (int i = 0; i < nCount; i++)
		{
			byte[] nBytes = i < Entries.Length ? Entries[i] : new byte[0];
			SNES.SetShort(Data, nAddr + i * 2, nEntry);
			Data[nEntry] = (byte)nBytes.Length;
			nBytes.CopyTo(Data, nEntry + 1);
			nEntry += (uint)nBytes.Length + 1;
		}
	}

	// Fixed-length names padded with the space; name 0 starts with an icon
	void StrNames(RomAddr nTable, int g, ushort nCount, ushort nLength)
	{
		for (uint i = 0; i < nCount; i++)
		{
			byte[] nName = i == 0 && g == 6 ? Cat(0x14, "It0") : Cat(StrText(nType, g, (int)i));
			for (uint j = 0; j < nLength; j++)
				Data[Addr(nTable) + i * nLength + j] = j < nName.Length ? nName[j] : (byte)0xFF;
		}
	}
}
