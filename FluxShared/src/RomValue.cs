/*
 * Names byte-sized keys for ROM values, with implicit values counting up from zero.
 */
namespace FluxShared
{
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
        /// Count stays last and equals 12, the number of keys.
        /// </summary>
        Count
    };
}
