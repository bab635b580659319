namespace FluxShared
{
	/// <summary>
	/// Releases by their nRomType column.
	/// </summary>
	public enum Rom : byte
	{
		US10 = 0,
		US11 = 1,
		JPN10 = 2
	};

	/// <summary>
	/// Names the callers compare nRomType with; each is the release in column 2, whose data
	/// differs from the other two (no NLZ, raw tile properties, its own song list).
	/// </summary>
	public static class RomType
	{
		public const byte SMASNES = (byte)Rom.JPN10;
		public const byte ZS = (byte)Rom.JPN10;
		public const byte BetaV102Debug = (byte)Rom.JPN10;
	}
}
