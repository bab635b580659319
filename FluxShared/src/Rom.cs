namespace FluxShared
{
	/// <summary>
	/// Releases by their nRomType column. Column 2 differs from the other two: no NLZ, raw tile
	/// properties, its own song list.
	/// </summary>
	public enum Rom : byte
	{
		US10 = 0,
		US11 = 1,
		JPN10 = 2
	};
}
