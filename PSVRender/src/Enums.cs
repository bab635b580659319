namespace PSVRender
{
	/// <summary>
	/// Tile format. Each flag is a pair of bit planes starting at plane K, so the bits per pixel
	/// are twice the flags set: 1 is 2bpp (16 bytes a tile), 5 is 4bpp (32 bytes a tile).
	/// </summary>
	[System.Flags]
	public enum BitPlanes : byte
	{
		BitPlane1 = 1,
		BitPlane3 = 4
	}

	/// <summary>How a drawn pixel is combined with the sub-screen pixel.</summary>
	public enum PixelRenderMode : byte
	{
		Normal = 0,
		Additive,
		Subtractive
	}

	/// <summary>Rle is the tile-property stream.</summary>
	public enum CompressionRoutines : byte
	{
		LC_LZ2,
		Rle
	}
}
