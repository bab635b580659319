/*
 * Byte-backed enumerations shared across the editor for display modes, string compression, record
 * kinds, event command categories, party members, fonts and reuse handling. Values are explicit
 * because code stores and casts them as bytes and uses them as array indices, as the string form
 * does with RecType and AlphaType.
 */
using System;

namespace Temporal_Flux
{
    public enum DisplayMode : byte
    {
        Normal = 0,
        Exits = 1,
        MTD = 2,
        Props = 3,
        Treasure = 4,
        /// <summary>
        /// Count equals the number of values before it, here 5, as in the other enums here that end
        /// with Count.
        /// </summary>
        Count = 5
    };

    public enum StrCompMode : byte
    {
        Normal = 0,
        NoSubstrings = 1,
        SpecialCharOnly = 2
    };

    /// <summary>
    /// Indexes the outer GlobalState.SaveRec array. Strings, value 11, selects the string records,
    /// whose inner index is the group number.
    /// </summary>
    public enum RecType : byte
    {
        OWMap = 0,
        LocMap = 1,
        OWEvent = 2,
        OWExit = 3,
        OWMTD = 4,
        LocTileAsmL12 = 5,
        OWTileAsmL12 = 6,
        LocTileAsmL3 = 7,
        OWTileAsmL3 = 8,
        LocExits = 9,
        OWTileProps = 10,
        Strings = 11,
        LocEvent = 12,
        Treasure = 13,
        Substrings = 14,
        CustomData = 15
    };

    public enum LocComCat : byte
    {
        Animation = 0,
        Assignment = 1,
        Battle = 2,
        BitMath = 3,
        ByteMath = 4,
        ChangeLocation = 5,
        CheckButton = 6,
        CheckInventory = 7,
        CheckParty = 8,
        CheckResult = 9,
        CheckStory = 10,
        Comparison = 11,
        End = 12,
        Facing = 13,
        Goto = 14,
        HpMp = 15,
        Inventory = 16,
        MemCpy = 17,
        Mode7 = 18,
        ObjectCoords = 19,
        ObjectFunction = 20,
        Palette = 21,
        Pause = 22,
        Party = 23,
        Project = 24,
        Random = 25,
        SceneManip = 26,
        Sound = 27,
        SpriteCollision = 28,
        SpriteDrawing = 29,
        SpriteMovement = 30,
        Text = 31,
        Unknown = 32,
        Unused = 33,
        Count = 34
    };

    public enum OWComCat : byte
    {
        Assignment = 0,
        BitMath = 1,
        ByteMath = 2,
        ChangeLocation = 3,
        Comparison = 4,
        End = 5,
        Function = 6,
        Goto = 7,
        ObjectCoords = 8,
        Objects = 9,
        Palette = 10,
        Pause = 11,
        Project = 12,
        SceneManip = 13,
        Sound = 14,
        SpriteDrawing = 15,
        SpriteMovement = 16,
        Unknown = 17,
        Count = 18
    };

    public enum CharArg : byte
    {
        Crono = 0,
        Marle = 1,
        Lucca = 2,
        Robo = 3,
        Frog = 4,
        Ayla = 5,
        Magus = 6,
        Epoch = 7,
        Count = 8
    };

    /// <summary>
    /// Font or encoding of a string table. Empty marks a group absent from the loaded release,
    /// which leaves the string grid blank for it. The string form casts a release-supplied byte
    /// into this type, so the numbers must not shift.
    /// </summary>
    public enum AlphaType : byte
    {
        MainFont = 0,
        ItemFont = 1,
        AsciiFont = 2,
        JapNulls = 3,
        Dialogue = 4,
        Empty = 5,
        Count = 6
    };

    public enum ReuseBreakType : byte
    {
        None = 0,
        Convert = 1,
        Keep = 2,
        Count = 3
    };
}
