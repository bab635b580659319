using System;
using System.IO;
using FluxShared;
using PSVRender;

/// <summary>
/// Builds a 4 MiB test image in code: the internal header for the chosen type, and every table
/// the program loads, each pointer leading to a record made with the project's own compressor.
/// Location 0, map 0, tileset 0, palette 0 and overworld 0 hold drawable data; the other entries
/// share one default record per table. Areas add their own data in the partial methods.
/// Build it inside TestApp.Run, after GlobalState.Init has filled the address tables.
/// </summary>
partial class TestRom
{
	public byte[] Data = new byte[0x400000];
	public byte nType;
	uint nFree = 0x380000;

	public TestRom(byte nRomType = 0)
	{
		nType = nRomType;
		Data[0xFFD9] = (byte)(nType == 2 ? 0 : 1);
		Data[0xFFDB] = (byte)(nType == 1 ? 1 : 0);

		// Location 0: tileset 0, L3 tileset 0, palette 0, map 0; scroll limits 0..15.
		Data[Addr(RomAddr.LocProp) + 12] = 15;
		Data[Addr(RomAddr.LocProp) + 13] = 15;
		for (uint i = 0; i < 8; i++)
			Data[Addr(RomAddr.LocTileset) + i] = (byte)i;
		for (uint i = 0; i < 105; i++)
			SNES.SetShort(Data, Addr(RomAddr.LocPal) + i * 2, (i * 0x2C7) & 0x7FFF);

		// Graphics packets: graphic 0 has a pattern, the others are blank.
		byte[] nGfx = new byte[4096];
		for (int i = 0; i < nGfx.Length; i++)
			nGfx[i] = (byte)(i * 7 + (i >> 5));
		Table(RomAddr.LocTilesL12, 224, new byte[4096], 0, nGfx);

		// Map 0: 16x16 layers 1 and 2 (main screen), layer 3 off, then the tile properties.
		byte[] nMap = new byte[6 + 512];
		nMap[4] = 0x03;
		for (int i = 0; i < 256; i++)
			nMap[6 + i] = (byte)i;
		Table(RomAddr.LocMap, 256, LocMap(new byte[6 + 512], new byte[768]), 0, LocMap(nMap, new byte[768]));

		// Tile assembly 0: tile n, quarter q uses subtile 0x100 + 4n + q with palette n & 7.
		byte[] nAsm = new byte[4096];
		for (uint n = 0; n < 512; n++)
			for (uint q = 0; q < 4; q++)
				SNES.SetShort(nAsm, n * 8 + q * 2, ((0x100 + n * 4 + q) & 0x3FF) | ((n & 7) << 10));
		Table(RomAddr.LocTileAsmL12, 64, new byte[4096], 0, nAsm);
		Table(RomAddr.LocTileAsmL3, 23, new byte[2048], 0, new byte[2048]);

		// Location 0 has one exit and one chest; every other location has none.
		LocalTable(RomAddr.LocExit, new byte[] { 2, 3, 0x01, 0x05, 0x00, 4, 5 });
		LocalTable(RomAddr.Treasure, new byte[] { 4, 6, 0x01, 0x00 });

		// Overworlds: map 0 has a pattern on both layers.
		byte[] nOWMap = new byte[0x3000];
		for (int i = 0; i < nOWMap.Length; i++)
			nOWMap[i] = (byte)(i % 97);
		Table(RomAddr.OWMap, 8, new byte[0x3000], 0, nOWMap);
		Table(RomAddr.OWTileAsmL12, 8, nAsm, -1, null);
		Table(RomAddr.OWTileAsmL3, 8, new byte[2048], -1, null);
		Table(RomAddr.OWTileProps, 8, new byte[512], -1, null);
		Table(RomAddr.OWMTD, 8, new byte[0xC00], -1, null);
		Table(RomAddr.OWExit, 8, new byte[0xC00], -1, null);

		AddLocation();
		AddOverworld();
		AddStrings();
		AddOWEvents();
		AddLocEvents();
	}

	// Each area that needs its own data fills it in here, in its own file TestRom.<Area>.cs.
	partial void AddLocation();
	partial void AddOverworld();
	partial void AddStrings();
	partial void AddOWEvents();
	partial void AddLocEvents();

	public uint Addr(RomAddr nAddr)
	{
		return GlobalShared.nRomAddr[(int)nAddr][nType];
	}

	/// <summary>
	/// Writes bytes into free space past the game data and returns their file offset.
	/// </summary>
	public uint Put(byte[] nBytes)
	{
		uint nOff = nFree;
		Array.Copy(nBytes, 0, Data, nOff, nBytes.Length);
		nFree += (uint)nBytes.Length;
		return nOff;
	}

	public uint PutCompressed(byte[] nRaw)
	{
		CompressionDataVar CompVar = new CompressionDataVar();
		CompVar.nDecRoutine = CompressionRoutines.LC_LZ2;
		CompVar.SrcBuffer = nRaw;
		CompVar.nDecompressedSize = nRaw.Length;
		CompVar.WorkingBuffer = new byte[nRaw.Length * 2 + 16];
		CompVar.CompressData();
		byte[] nComp = new byte[CompVar.nCompressedSize];
		Array.Copy(CompVar.WorkingBuffer, nComp, nComp.Length);
		return Put(nComp);
	}

	/// <summary>
	/// Writes a 3-byte HiROM pointer at nAt that leads to file offset nTarget.
	/// </summary>
	public void SetPtr(uint nAt, uint nTarget)
	{
		uint nSnes = SNES.GetSnesAddr(nTarget);
		SNES.SetShort(Data, nAt, nSnes);
		Data[nAt + 2] = (byte)(nSnes >> 16);
	}

	/// <summary>
	/// Fills a 3-byte pointer table: every entry leads to one shared compressed default record,
	/// except entry nSpecial, which gets its own record.
	/// </summary>
	public void Table(RomAddr nBase, int nCount, byte[] nDefault, int nSpecial, byte[] nSpecialData)
	{
		uint nDefOff = PutCompressed(nDefault);
		for (int i = 0; i < nCount; i++)
			SetPtr(Addr(nBase) + (uint)i * 3, i == nSpecial ? PutCompressed(nSpecialData) : nDefOff);
	}

	/// <summary>
	/// A location map record: header and layers, then the tile properties coded as the program
	/// codes them for this type (RLE, or three raw planes on type 2).
	/// </summary>
	public byte[] LocMap(byte[] nLayers, byte[] nProps)
	{
		byte[] nOut = new byte[nLayers.Length + nProps.Length + nProps.Length / 64 + 8];
		Array.Copy(nLayers, nOut, nLayers.Length);
		int nSize = nProps.Length;
		if (nType == 2)
			for (int c = 0; c < nProps.Length / 3; c++)
				for (int p = 0; p < 3; p++)
					nOut[nLayers.Length + p * (nProps.Length / 3) + c] = nProps[c * 3 + p];
		else
		{
			CompressionDataVar CompVar = new CompressionDataVar();
			CompVar.nDecRoutine = CompressionRoutines.Rle;
			CompVar.SrcBuffer = nProps;
			CompVar.nDecompressedSize = nProps.Length;
			CompVar.WorkingBuffer = nOut;
			CompVar.nWorkOff = (uint)nLayers.Length;
			CompVar.CompressData();
			nSize = (int)CompVar.nCompressedSize;
		}
		Array.Resize(ref nOut, nLayers.Length + nSize);
		return nOut;
	}

	/// <summary>
	/// A per-location container: the pointer leads to 513 16-bit pointers in the table's bank,
	/// location 0 holding nFirst and the others nothing.
	/// </summary>
	public void LocalTable(RomAddr nBase, byte[] nFirst)
	{
		nFree = (nFree + 0xFFFF) & 0xFFFF0000;
		uint nTable = Put(new byte[513 * 2]);
		uint nStart = Put(nFirst);
		for (uint i = 0; i < 513; i++)
			SNES.SetShort(Data, nTable + i * 2, (SNES.GetSnesAddr(i == 0 ? nStart : nFree)) & 0xFFFF);
		SetPtr(Addr(nBase), nTable);
	}

	/// <summary>
	/// Writes the image to a new temporary file and returns its path.
	/// </summary>
	public string Write()
	{
		string sFile = Path.Combine(Path.GetTempPath(), "rom" + Guid.NewGuid().ToString("N") + ".sfc");
		File.WriteAllBytes(sFile, Data);
		return sFile;
	}
}
