using FluxShared;
using PSVRender;

partial class TestRom
{
	/// <summary>
	/// Location event 0 (the event of every location); the others are empty. Types 0/1: two
	/// objects. Object 0 Startup: 0041 String Index, 0045 If(7F0200 == 05) { 004A Textbox(Auto, 0),
	/// 004C Pause(08) }, 004E Goto 0052, 0050 Textbox(Bottom, 1), 0052 Return; Activate: 0053
	/// CallObjFunc(Obj01, Activate, 2, cont), 0056 Sound(PlaySong 05), 005A Return. Object 1
	/// Startup: 005B Facing(Left), 005D Return; Activate links to 0053. The strings "HELLO" and
	/// "BYE" sit behind a table of two pointers. Type 2 (0D 0A 01 00): one object, 0024 String
	/// Index, 0028 If(7F0200 == 05) { 002D Pause(08) }, 002F Goto 0033, 0031 Textbox(Auto, 0),
	/// 0033 Return.
	/// </summary>
	partial void AddLocEvents()
	{
		// "HELLO" and "BYE" in the dialogue (main) font, each with its 00
		uint nStr = Put(new byte[] { 0, 0, 0, 0, 0xCB, 0xC8, 0xCF, 0xCF, 0xD2, 0, 0xC5, 0xDC, 0xC8, 0 });
		SNES.SetShort(Data, nStr, SNES.GetSnesAddr(nStr + 4));
		SNES.SetShort(Data, nStr + 2, SNES.GetSnesAddr(nStr + 10));
		uint nTable = SNES.GetSnesAddr(nStr);
		byte[] nIndex = { 0xB8, (byte)nTable, (byte)(nTable >> 8), (byte)(nTable >> 16) };
		byte[] nPacket;
		if (nType == 2)
		{
			nPacket = new byte[0x34];
			new byte[] { 0x0D, 0x0A, 1, 0 }.CopyTo(nPacket, 0);
			for (uint j = 0; j < 16; j++)
				SNES.SetShort(nPacket, 4 + j * 2, 0x20);
			nIndex.CopyTo(nPacket, 0x24);
			new byte[] { 0x12, 0x00, 0x05, 0x00, 0x03, 0xAD, 0x08, 0x10, 0x03, 0xBB, 0x00, 0x00 }.CopyTo(nPacket, 0x28);
		}
		else
		{
			nPacket = new byte[0x5E];
			nPacket[0] = 2;
			for (uint j = 0; j < 16; j++)
			{
				SNES.SetShort(nPacket, 1 + j * 2, j == 0 ? 0x40u : 0x52u);
				SNES.SetShort(nPacket, 33 + j * 2, j == 1 ? 0x52u : 0x5Au);
			}
			nIndex.CopyTo(nPacket, 0x41);
			new byte[] { 0x12, 0x00, 0x05, 0x00, 0x05, 0xBB, 0x00, 0xAD, 0x08, 0x10, 0x03, 0xC2, 0x01, 0x00,
				0x02, 0x02, 0x21, 0xEC, 0x11, 0x05, 0x00, 0x00, 0xA6, 0x02, 0x00 }.CopyTo(nPacket, 0x45);
		}
		Table(RomAddr.LocEvent, 513, nType == 2 ? new byte[] { 0x0D, 0x0A, 0, 0 } : new byte[] { 0 }, 0, nPacket);
	}
}
