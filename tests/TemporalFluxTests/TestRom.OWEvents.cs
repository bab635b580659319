using FluxShared;
using PSVRender;

partial class TestRom
{
	/// <summary>
	/// The overworld event script every event uses: 0000 InitMemory, 0001 SetPalette(05),
	/// 0003 SetSpeed(10), 0005 If(ObjectMem.05 == 00) Goto [000B], 0008 Goto [000B], 000B End.
	/// </summary>
	public static readonly byte[] nOWScript = { 0x00, 0x01, 0x0A, 0x39, 0x10, 0x1C, 0x05, 0x06, 0x1A, 0x0A, 0x04, 0x52 };

	/// <summary>
	/// Every event pointer leads to one shared script; overworld 1's exit block gets two event
	/// pointers (count at 2560, words from 2561, 1024 above the offset) to SetSpeed and End.
	/// </summary>
	partial void AddOWEvents()
	{
		Table(RomAddr.OWEvent, 8, nOWScript, -1, null);
		byte[] nBlock = new byte[0xC00];
		nBlock[2560] = 2;
		SNES.SetShort(nBlock, 2561, 0x0403);
		SNES.SetShort(nBlock, 2563, 0x040B);
		SetPtr(Addr(RomAddr.OWExit) + 3, PutCompressed(nBlock));
	}
}
