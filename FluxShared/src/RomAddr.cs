namespace FluxShared
{
    /// <summary>
    /// Byte-backed list of ROM address slots; values are positional, so inserting or reordering
    /// entries shifts every later value.
    /// </summary>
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
        /// Must stay last: its value equals the number of slots above and can size arrays indexed
        /// by RomAddr.
        /// </summary>
        Count,

        // Names the callers read for the slots above.
        TilePropTable = LocProp,
        LocationData = LocProp,
        L12Tilesets = LocTileset,
        CompressedGfx = LocTilesL12,
        L12Palette = LocPal,
        MusicTracks = Instruments,
        OWMaps_NLZ = NLZPatch,
        NLZValues = NLZPatch,
        OWMaps_Data = OWProp,
        ManagePartyLocation = MPLoc,
        ManagePartyOW = MPOW,
        PartyEquipScroll = PartyEquip,
        EnemyNameAddr = EnemyNames,
        ItemNameAddr = ItemNames,
        TechNameAddr = TechNames,
        BlackOmenStoryline = BlackOmenStory,
        EpochLastVillageLate = EpochLastVillage2,
        PartyMenuNPC = PartyMenuNpc,
        FirstUncompressedEnemy = UncompressedEnemy,
    };
}
