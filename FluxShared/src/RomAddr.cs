/*
 * Names byte-sized keys for ROM addresses, whose implicit values count up from zero in declaration
 * order.
 */
namespace FluxShared
{
    public enum RomAddr : byte
    {
        LocProp,
        LocTileset,
        LocTilesL12,
        LocPal,
        Instruments,
        NLZPatch,
        DactylPatch,
        LocMap,
        LocTileAsmL12,
        LocTileAsmL3,
        LocExit,
        OWPal,
        OWMap,
        OWTileAsmL12,
        OWTileAsmL3,
        OWExit,
        LocEvent,
        OWTileProps,
        OWProp,
        OWEvent,
        OWMTD,

        /// <summary>
        /// Inserting a member anywhere above Count shifts the value of every member after it.
        /// </summary>
        MPLoc,
        MPOW,

        OWTiles,

        Substring0,
        PartyEquip,
        EnemyNames,
        Treasure,
        ItemNames,
        TechNames,

        SymbolSpacing,
        DactylMap,

        BlackOmenStory,
        EpochLastVillage,
        EpochLastVillage2,
        GameOverMusic,
        PartyMenuNpc,
        PartyMenuMusic,
        UncompressedEnemy,

        DoorSound,
        ChestSound,
        BattleMusic,
        EpochHovercraftMusic,
        EpochUpgradedMusic,

        Substring12,
        Substring0OrigAddr,

        /// <summary>
        /// Count must stay last so that it equals 46, the number of members before it.
        /// </summary>
        Count,
    };
}
