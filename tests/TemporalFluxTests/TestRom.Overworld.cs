using FluxShared;
using PSVRender;

/// <summary>
/// Overworld data: palette 0 (eight 16-colour palettes; the others are black), overworld 0 with
/// one exit to overworld 3, tile-property set 0 with a word per tile, and the NLZ pointers:
/// overworld 0 leads to a box, overworld 1 has none (0xDA).
/// </summary>
partial class TestRom
{
	public const uint NLZBlock = 0x6E790;

	partial void AddOverworld()
	{
		byte[] nPal = new byte[256];
		for (uint i = 1; i < 128; i++)
			SNES.SetShort(nPal, i * 2, (i * 0x1CE7) & 0x7FFF | 0x421);
		Table(RomAddr.OWPal, 13, new byte[256], 0, nPal);

		// Exit 0 at (5, 3) to 0x1F3 (overworld 3), facing 2, destination (7, 8).
		byte[] nExits = new byte[0xC00];
		byte[] nExit0 = { 1, 5, 3, 0, 0xF3, 0x05, 7, 8 };
		nExit0.CopyTo(nExits, 0);
		Table(RomAddr.OWExit, 8, new byte[0xC00], 0, nExits);

		// Tile n's quarters are n, n+1, n+2 and n+3 modulo 6 (top left to bottom right).
		byte[] nProps = new byte[512];
		for (uint n = 0; n < 256; n++)
			SNES.SetShort(nProps, n * 2, (n % 6) << 4 | (n + 1) % 6 | ((n + 2) % 6) << 12 | ((n + 3) % 6) << 8);
		Table(RomAddr.OWTileProps, 8, new byte[512], 0, nProps);

		if (nType != 2)
		{
			uint nNLZ = Addr(RomAddr.NLZPatch) + 15;
			SNES.SetShort(Data, nNLZ, NLZBlock & 0xFFFF);
			Data[nNLZ + 2] = 0xDA;
			// top, bottom, left, right at 1, 2, 4, 5 (8-pixel units)
			Data[NLZBlock + 1] = 2;
			Data[NLZBlock + 2] = 5;
			Data[NLZBlock + 4] = 3;
			Data[NLZBlock + 5] = 8;
		}
	}
}
