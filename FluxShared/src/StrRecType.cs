/*
 * Names string record types as byte values, counting up from an explicit zero.
 */
namespace FluxShared
{
    public enum StrRecType : byte
    {
        Ages=0,
        BattleEnemyMsgs,
        BattlePartyMsgs,
        Chapters,
        ClosingCredits,
        Enemies,
        ItemNames,
        ItemDesc,
        Locations,
        Menu,
        Settings,
        TechNames,
        TechDesc,
        Treasure,
        Years,
        /// <summary>
        /// Count stays last and equals 15, the number of record types.
        /// </summary>
        Count
    }
}
