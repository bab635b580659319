using FluxShared;
using PSVRender;

partial class TestRom
{
	/// <summary>
	/// Location 1: song 2, events 5, scroll limits left 0, top 0, right 15, bottom 13, map 1.
	/// Map 1 has three 16x16 layers on the main screen (layer 1 tiles 1-7, layer 2 tiles 17-23,
	/// layer 3 tile 1) and one tile property per overlay in row 0: (1,0) solid, (2,0) wind east,
	/// (3,0) Z plane 2, (4,0) battle, (5,0) NPC, (6,0) door, (7,0) unknown 1.20; every other cell
	/// is on Z plane 1. Layer 3 tile n uses subtiles 4n to 4n+3 with palette 4.
	/// </summary>
	partial void AddLocation()
	{
		uint nLoc = Addr(RomAddr.LocProp) + 14;
		Data[nLoc] = 2;
		Data[nLoc + 4] = 1;
		Data[nLoc + 8] = 5;
		Data[nLoc + 12] = 15;
		Data[nLoc + 13] = 13;

		byte[] nLayers = new byte[6 + 768];
		nLayers[1] = 0x80;
		nLayers[4] = 0x07;
		for (int c = 0; c < 256; c++)
		{
			nLayers[6 + c] = (byte)(1 + c % 7);
			nLayers[6 + 256 + c] = (byte)(17 + c % 7);
			nLayers[6 + 512 + c] = 1;
		}
		byte[] nProps = new byte[768];
		for (int c = 0; c < 256; c++)
			nProps[c * 3 + 2] = 0x01;
		uint[] nCellProp = { 0x010004, 0x010700, 0x020000, 0x018000, 0x810000, 0x011000, 0x012000 };
		for (int x = 1; x <= 7; x++)
		{
			nProps[x * 3] = (byte)nCellProp[x - 1];
			nProps[x * 3 + 1] = (byte)(nCellProp[x - 1] >> 8);
			nProps[x * 3 + 2] = (byte)(nCellProp[x - 1] >> 16);
		}
		SetPtr(Addr(RomAddr.LocMap) + 3, PutCompressed(LocMap(nLayers, nProps)));

		byte[] nAsm3 = new byte[2048];
		for (uint n = 0; n < 256; n++)
			for (uint q = 0; q < 4; q++)
				SNES.SetShort(nAsm3, n * 8 + q * 2, ((n * 4 + q) & 0x3FF) | 0x1000);
		SetPtr(Addr(RomAddr.LocTileAsmL3), PutCompressed(nAsm3));
	}
}
