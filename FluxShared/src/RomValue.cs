namespace FluxShared
{
    /// <summary>
    /// Positional byte indices of value slots; append new entries before Count.
    /// </summary>
    public enum RomValue : byte
    {
        SongCount,
        Substring0Count,
        ItemCount,
        EnemyTechNameLength,
        ItemNameLength,
        TechNameLength,
        TechNameCount,
        LocationNameType,

        YearStrType,

        SubstringStart,

        EnemyNameCount,
        Substring12Count,
        
        /// <summary>
        /// Must stay last so it equals the slot count.
        /// </summary>
        Count,

        // Names the callers read for the slots above.
        MusicTrackCount = SongCount,
        NumberOfMusic = SongCount,
        NumSong = SongCount,
        MIN_NON_CUSTOM_SONG_ID = SongCount,
        StrCompress = LocationNameType,
        nEnemiesFL = EnemyNameCount,
        nEnemyNameLen = EnemyTechNameLength,
        nItemNameLen = ItemNameLength,
        nItems = ItemCount,
        nTechs = TechNameCount
    };
}
