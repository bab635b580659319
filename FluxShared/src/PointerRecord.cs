/*
 * A place in the ROM image that holds the SNES address of a record: either a plain 3-byte
 * little-endian pointer, or an address split over the operands of two instructions (a 16-bit low
 * word and a bank byte).
 */
using PSVRender;

namespace FluxShared
{
	public class PointerRecord
	{
		private long nLowAddr;		// file offset of the low 16 bits
		private long nBankAddr;		// file offset of the bank byte
		private int nOffset;		// added to the address read

		/// <summary>
		/// A 3-byte little-endian SNES pointer stored at file offset nAddr.
		/// </summary>
		public PointerRecord(long nAddr)
		{
			nLowAddr = nAddr;
			nBankAddr = nAddr + 2;
		}

		/// <summary>
		/// A pointer split over code operands: the low word at nLowAddr, the bank byte at nBankAddr
		/// (nOpAddr is the opcode before it); nOffset is added to the address. What the two flags
		/// tell is not known: every caller passes true, and they are not used.
		/// </summary>
		public PointerRecord(long nLowAddr, long nBankAddr, long nOpAddr, int nOffset, bool bFlagA, bool bFlagB)
		{
			this.nLowAddr = nLowAddr;
			this.nBankAddr = nBankAddr;
			this.nOffset = nOffset;
		}

		/// <summary>
		/// File offset of the data this pointer leads to.
		/// </summary>
		public uint GetFileOffset()
		{
			byte[] Rom = GlobalShared.WorkingData;
			uint nSnesAddr = (uint)(Rom[nBankAddr] << 16 | SNES.GetShort(Rom, nLowAddr));
			return (uint)(SNES.GetFileOffset(nSnesAddr) + nOffset);
		}

		/// <summary>
		/// Rewrites the pointer so that it leads to file offset nFileOff.
		/// </summary>
		public void SetFileOffset(uint nFileOff)
		{
			uint nSnesAddr = SNES.GetSnesAddr((uint)(nFileOff - nOffset));
			SNES.SetShort(GlobalShared.WorkingData, nLowAddr, nSnesAddr);
			GlobalShared.WorkingData[nBankAddr] = (byte)(nSnesAddr >> 16);
		}
	}
}
