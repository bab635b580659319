using System;

namespace PSVRender
{
	/// <summary>
	/// Helpers for SNES data: hex strings, little-endian words and HiROM addresses.
	/// </summary>
	public static class SNES
	{
		/// <summary>Two hex digits, e.g. "0A".</summary>
		public static string HexStr(byte nValue)
		{
			return nValue.ToString("X2");
		}

		/// <summary>Four hex digits, e.g. "0030".</summary>
		public static string HexStr(ushort nValue)
		{
			return nValue.ToString("X4");
		}

		/// <summary>Hex padded with '0' to nDigits; longer values are not cut.</summary>
		public static string HexStr(long nValue, int nDigits)
		{
			return nValue.ToString("X").PadLeft(nDigits, '0');
		}

		/// <summary>Little-endian 16-bit word at nOff.</summary>
		public static ushort GetShort(byte[] nData, long nOff)
		{
			return (ushort)(nData[nOff] | (nData[nOff + 1] << 8));
		}

		/// <summary>Little-endian 24-bit value at nOff.</summary>
		public static uint GetInt24(byte[] nData, long nOff)
		{
			return (uint)(nData[nOff] | (nData[nOff + 1] << 8) | (nData[nOff + 2] << 16));
		}

		/// <summary>Writes the low 16 bits of nValue little-endian at nOff.</summary>
		public static void SetShort(byte[] nData, long nOff, uint nValue)
		{
			nData[nOff] = (byte)nValue;
			nData[nOff + 1] = (byte)(nValue >> 8);
		}

		/// <summary>
		/// SNES address to file offset. Banks 40-7F are the second 4 MiB (ExHiROM, the offset is
		/// the address itself); every other bank maps into the first 4 MiB (C0-FF: addr & 3FFFFF).
		/// </summary>
		public static uint GetFileOffset(uint nSnesAddr)
		{
			uint nBank = (nSnesAddr >> 16) & 0xFF;
			if (nBank >= 0x40 && nBank <= 0x7F)
				return nSnesAddr & 0x7FFFFF;
			return nSnesAddr & 0x3FFFFF;
		}

		/// <summary>
		/// File offset to SNES address, the inverse of GetFileOffset: the first 4 MiB go to banks
		/// C0-FF, offsets past it stay as they are (banks 40+).
		/// </summary>
		public static uint GetSnesAddr(uint nFileOff)
		{
			if (nFileOff < 0x400000)
				return 0xC00000 | nFileOff;
			return nFileOff;
		}
	}
}
