/*
 * Sets up the editor's shared static state and two helpers that read from it. Init takes the
 * MDIForm passed in and stores it. It copies that form's status, string and docking hooks into the
 * shared base, then fills the per-ROM-type address and value tables, the event command size
 * tables, the known-address labels, the sBetaLocation names and the record-type dictionary. It
 * finishes by building the two tile windows. GetLECSize reads the size table for the current
 * nRomType, so it only works after Init has filled nLECSize. GetSimpleRec builds one compressed
 * SaveRecord per three-byte pointer slot and loads each record as soon as it is made.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using FluxShared;

namespace Temporal_Flux
{
    /// <summary>
    /// Holds only static members. Names used here without a declaration, such as nRomAddr,
    /// nRomValue, KnownAddrHash, sDefLocation, sBetaLocation, nRomType, PostStatus and GetRomAddr,
    /// resolve through GlobalShared, because no using directive here imports members.
    /// </summary>
    class GlobalState : GlobalShared
    {
        #region Main Variables

        /// <summary>
        /// Not assigned in this class; it stays null until other code sets it.
        /// </summary>
        public static cTileMap RecentMap;

        /// <summary>
        /// Set first in Init. Every other step of Init reads its members, so Init cannot run with a
        /// null form.
        /// </summary>
        public static MDIForm MForm;

        /// <summary>
        /// One slot per entry of RecTypeDict. It is created in Init only after the dictionary is
        /// filled, so its length follows the dictionary's count.
        /// </summary>
        public static List<SaveRecord[]> SaveRec;

        /// <summary>
        /// Three command-size tables of 256 bytes each, one per ROM type. The outer array is
        /// allocated here, but all three entries are null until Init assigns them.
        /// </summary>
        public static byte[][] nLECSize = new byte[3][];

        /// <summary>
        /// Built in Init from MForm, so it is null before Init runs.
        /// </summary>
        public static LocationPropertiesForm LocPropForm;
        /// <summary>
        /// Two instances of the same form type. Only nTileType (0 for L12, 1 for L3) and TabText
        /// tell them apart after Init.
        /// </summary>
        public static TilesForm L12TilesForm, L3TilesForm;

        /// <summary>
        /// Starts empty; nothing in this class adds to it.
        /// </summary>
        public static List<string> sEventLabels = new List<string>();

        /// <summary>
        /// Maps the display names added in Init to RecType values cast to int. Because Add throws
        /// on a duplicate key, the name list in Init can be filled only once.
        /// </summary>
        public static Dictionary<string, int> RecTypeDict = new Dictionary<string, int>();
        #endregion

        #region Arrays
        
        /// <summary>
        /// Names of location event command groups in alphabetical order, with "Unknown Command" as
        /// the last entry.
        /// </summary>
        public static string[] sLocComType = {"Animation", "Assignment", "Battle", "Bit Math", "Byte Math", "Change Location",
                                                    "Check Button", "Check Inventory", "Check Party", "Check Result", "Check Storyline", "Comparison",
                                                    "End", "Facing", "Goto", "HP/MP", "Inventory", "Memory Copy", "Mode7", "Object Coordinates", "Object Function", 
                                                    "Palette", "Pause", "Party Management", "Project", "Random Number", "Scene Manipulation", "Sound", 
                                                    "Sprite Collision", "Sprite Drawing", "Sprite Movement", "Text", "Unknown Command"};

        /// <summary>
        /// Overworld command groups, also alphabetical, ending with "Unknown Command". This list is
        /// shorter than sLocComType, and indexes in the two arrays do not line up.
        /// </summary>
        public static string[] sOWComType = {"Assignment", "Bit Math", "Byte Math", "Change Location", "Comparison", "End", "Function",
                                                    "Goto", "Object Coordinates", "Objects", "Palette", "Pause", "Project", "Scene Manipulation", 
                                                    "Sound", "Sprite Drawing", "Sprite Movement", "Unknown Command"};

        /// <summary>
        /// Each symbol already carries a space on both sides, so it can be joined straight between
        /// two operand strings. The order is ==, !=, &gt;, &lt;, &gt;=, &lt;=, &amp;, |.
        /// </summary>
        public static string[] IfOperatorSymbols = {" == ", " != ", " > ", " < ", " >= ", " <= ", " & ", " | "};

        /// <summary>
        /// Sixteen labels for function slots 0x0 to 0xF. Slots 3 through 15 are named Arbitrary0
        /// through ArbitraryC, so slot 12 is Arbitrary9 and slot 13 is ArbitraryA.
        /// </summary>
        public static string[] sObjFunc = { "Startup / Idle", "Activate", "Touch", "Arbitrary0", "Arbitrary1", "Arbitrary2", "Arbitrary3", 
                                                   "Arbitrary4", "Arbitrary5", "Arbitrary6", "Arbitrary7", "Arbitrary8", "Arbitrary9", "ArbitraryA",
                                                   "ArbitraryB", "ArbitraryC"};

        /// <summary>
        /// Each label starts with its own index in braces. For example, index 0x1A holds "{1A}
        /// Laugh", so inserting an entry would break that match for every label after it.
        /// </summary>
        public static string[] sAnimations =  {"{00} Standing", "{01} Walking", "{02} Sprinting", "{03} Battle", "{04} Unknown",
                                                        "{05} Asleep", "{06} Running", "{07} Fast Running", "{08} Defeated", "{09} Shocked", "{0A} Victory",
                                                        "{0B} Unknown", "{0C} Determined", "{0D} Unknown", "{0E} Jump?", "{0F} Unknown", "{10} Shock?", 
                                                        "{11} Standing?", "{12} Weak", "{13} Beat Chest (Robo)", "{14} Unknown", "{15} Right Hand Up",
                                                        "{16} Nod", "{17} Shake Head", "{18} Unknown", "{19} D'oh!", "{1A} Laugh"
                                                      };
        #endregion

        /// <summary>
        /// Runs the whole startup in a fixed order. The form references come first, then the ROM
        /// tables, the labels and the location names, and the tile windows last. Its dictionary Add
        /// calls throw if it runs a second time.
        /// </summary>
        public static void Init(MDIForm CallingForm)
        {
            MForm = CallingForm;
            // Created once here and shared through the static field, not once per use.
            LocPropForm = new LocationPropertiesForm(MForm);
            
            // PostMainStatus is assigned as a method group, so PostStatus holds a delegate that
            // calls back into the main form.
            PostStatus = MForm.PostMainStatus;
            // MForm.StrForm must already exist when Init runs, or this line throws a
            // NullReferenceException.
            GetStrFromGroup = MForm.StrForm.GetStrFromGroup;
            // Copies the main form's docking references into the shared base so that code outside
            // this class can reach them without holding MForm.
            DockMan = MForm.DockMan;
            CoordStatus = MForm.CoordStatus;

            // Each row is indexed by the RomAddr value cast to int and has three columns, one per
            // ROM type, in the same column order as nRomValue. nRomAddr must already be allocated
            // with a slot for every RomAddr used here. Rows such as LocProp hold the same address
            // in all three columns.
            nRomAddr[(int)RomAddr.LocProp] = new uint[3] { 0x360000, 0x360000, 0x360000 };
            nRomAddr[(int)RomAddr.LocTileset] = new uint[3] { 0x361C00, 0x361C00, 0x361C00 };
            nRomAddr[(int)RomAddr.LocTilesL12] = new uint[3] { 0x362220, 0x362220, 0x362220 };
            nRomAddr[(int)RomAddr.LocPal] = new uint[3] { 0x3624C0, 0x3624C0, 0x3624C0 };
            // The three columns differ in this row, so a lookup for Instruments returns a
            // different offset for each ROM type.
            nRomAddr[(int)RomAddr.Instruments] = new uint[3] { 0x70E0B, 0x70E11, 0x75989 };
            // The third column of this row is 0x0, unlike the first two.
            nRomAddr[(int)RomAddr.NLZPatch] = new uint[3] { 0x6E7AB, 0x6E7AB, 0x0 };
            nRomAddr[(int)RomAddr.DactylPatch] = new uint[3] { 0x24E61, 0x24E61, 0x24E61 };
            nRomAddr[(int)RomAddr.LocMap] = new uint[3] { 0x361E00, 0x361E00, 0x361E00 };
            nRomAddr[(int)RomAddr.LocTileAsmL12] = new uint[3] { 0x362100, 0x362100, 0x362100 };
            nRomAddr[(int)RomAddr.LocTileAsmL3] = new uint[3] { 0x3621C0, 0x3621C0, 0x3621C0 };
            nRomAddr[(int)RomAddr.LocExit] = new uint[3] { 0xA69E, 0xA69E, 0x9FB7 };
            nRomAddr[(int)RomAddr.OWPal] = new uint[3] { 0x6FEA0, 0x6FEA0, 0x6FEA0 };
            nRomAddr[(int)RomAddr.OWMap] = new uint[3] { 0x6FF20, 0x6FF20, 0x6FF20 };
            nRomAddr[(int)RomAddr.OWTileAsmL12] = new uint[3] { 0x6FF00, 0x6FF00, 0x6FF00 };
            nRomAddr[(int)RomAddr.OWTileAsmL3] = new uint[3] { 0x6FF40, 0x6FF40, 0x6FF40 };
            nRomAddr[(int)RomAddr.OWExit] = new uint[3] { 0x6FFC0, 0x6FFC0, 0x6FFC0 };
            // LocEvent differs in every column, so code that reads location events must use the
            // column for the current ROM type.
            nRomAddr[(int)RomAddr.LocEvent] = new uint[3] { 0x36A000, 0x3CF9F0, 0x372000 };
            nRomAddr[(int)RomAddr.OWTileProps] = new uint[3] { 0x6FF80, 0x6FF80, 0x6FF80 };
            nRomAddr[(int)RomAddr.OWProp] = new uint[3] { 0x6FD10, 0x6FD10, 0x6FD10 };
            nRomAddr[(int)RomAddr.OWEvent] = new uint[3] { 0x6FFE0, 0x6FFE0, 0x6FFE0 };
            nRomAddr[(int)RomAddr.OWMTD] = new uint[3] { 0x6FFA0, 0x6FFA0, 0x6FFA0 };
            // MPLoc and MPOW hold the same value in their first two columns and a different value
            // in the third.
            nRomAddr[(int)RomAddr.MPLoc] = new uint[3] { 0x1994, 0x1994, 0x1B96 };
            
            nRomAddr[(int)RomAddr.MPOW] = new uint[3] { 0x2360C, 0x2360C, 0x2349D };
            nRomAddr[(int)RomAddr.OWTiles] = new uint[3] { 0x6FE20, 0x6FE20, 0x6FE20 };
            nRomAddr[(int)RomAddr.Substring0] = new uint[3] { 0x258E7, 0x258DE, 0x2598B };

            // PartyEquip matches in columns 0 and 2 but not in column 1.
            nRomAddr[(int)RomAddr.PartyEquip] = new uint[3] { 0x3FF051, 0x3FF81D, 0x3FF051 };
            
            nRomAddr[(int)RomAddr.EnemyNames] = new uint[3] { 0xC6700, 0xC6500, 0xC6700 };
            nRomAddr[(int)RomAddr.Treasure] = new uint[3] { 0xA73D, 0xA73D, 0xA056 };
            nRomAddr[(int)RomAddr.ItemNames] = new uint[3] { 0xC0B5E, 0xC0B5E, 0xC0AFC };
            // The TechNames address differs in every column. TechNameCount, set further down, also
            // differs in every column.
            nRomAddr[(int)RomAddr.TechNames] = new uint[3] { 0xC13E0, 0xC15CF, 0xC1300 };

            // Only the middle column holds a nonzero SymbolSpacing address.
            nRomAddr[(int)RomAddr.SymbolSpacing] = new uint[3] { 0x0, 0x260E6, 0x0 };

            nRomAddr[(int)RomAddr.DactylMap] = new uint[3] { 0x23164, 0x23164, 0x23013 };
            nRomAddr[(int)RomAddr.BlackOmenStory] = new uint[3] { 0x22D96, 0x22D96, 0x0 };

            nRomAddr[(int)RomAddr.EpochLastVillage] = new uint[3] { 0x273B8, 0x27464, 0x27758 };
            // Substring0OrigAddr is stored apart from Substring0, so the code keeps two addresses
            // per ROM type for this item.
            nRomAddr[(int)RomAddr.Substring0OrigAddr] = new uint[3] { 0x36A610, 0x1EFA00, 0x3CFF00 };

            nRomAddr[(int)RomAddr.EpochLastVillage2] = new uint[3] { 0x273D8, 0x27484, 0x0 };
            nRomAddr[(int)RomAddr.Substring12] = new uint[3] { 0x25A6F, 0x25A66, 0x261EC };

            // The sound and music rows from here on use small offsets that differ only in the
            // third column, except for PartyMenuNpc and PartyMenuMusic, which differ in all three.
            nRomAddr[(int)RomAddr.GameOverMusic] = new uint[3] { 0x1CAE, 0x1CAE, 0x1EB8 };
            
            nRomAddr[(int)RomAddr.PartyMenuNpc] = new uint[3] { 0x2CB64, 0x2CAA4, 0x2C8EE };
            nRomAddr[(int)RomAddr.PartyMenuMusic] = new uint[3] { 0x2CC6D, 0x2CBD4, 0x2C9EF };

            nRomAddr[(int)RomAddr.UncompressedEnemy] = new uint[3] { 0x477B, 0x477B, 0x3B15 };
            nRomAddr[(int)RomAddr.DoorSound] = new uint[3] { 0x0C51, 0x0C51, 0x0D42 };
            nRomAddr[(int)RomAddr.ChestSound] = new uint[3] { 0x0C55, 0x0C55, 0x0D4A };
            nRomAddr[(int)RomAddr.BattleMusic] = new uint[3] { 0x0C59, 0x0C59, 0x0D4E };
            nRomAddr[(int)RomAddr.EpochHovercraftMusic] = new uint[3] { 0x24A44, 0x24A44, 0x247EB };
            nRomAddr[(int)RomAddr.EpochUpgradedMusic] = new uint[3] { 0x24A48, 0x24A48, 0x247EF };

            // nRomValue also uses one column per ROM type. TechNameLength and YearStrType are not
            // set here.
            nRomValue[(int)RomValue.SongCount] = new ushort[3] {0x0051, 0x0053, 0x0046};
            // Substring0Count differs in all three columns. In column 1 it is 0x7F, against 0x1F
            // and 0x20 in the other two.
            nRomValue[(int)RomValue.Substring0Count] = new ushort[3] {0x001F, 0x007F, 0x0020};
            nRomValue[(int)RomValue.SubstringStart] = new ushort[3] { 0x0021, 0x0021, 0x0020 };
            nRomValue[(int)RomValue.ItemCount] = new ushort[3] { 0x00F2, 0x00F2, 0x00E4 };
            // Name lengths depend on the ROM type. For example, ItemNameLength is 9 in columns 0
            // and 2 but 0x0B (11) in column 1.
            nRomValue[(int)RomValue.EnemyTechNameLength] = new ushort[3] { 0x0008, 0x000B, 0x0008 };
            nRomValue[(int)RomValue.ItemNameLength] = new ushort[3] { 0x0009, 0x000B, 0x0009 };
            nRomValue[(int)RomValue.TechNameCount] = new ushort[3] { 0x0075, 0x0074, 0x006D };
            // LocationNameType is 3 in columns 0 and 2 and 0 in column 1.
            nRomValue[(int)RomValue.LocationNameType] = new ushort[3] { 0x0003, 0x0000, 0x0003 };
            nRomValue[(int)RomValue.EnemyNameCount] = new ushort[3] { 0x0100, 0x00FB, 0x0100 };
            // Only column 0 has a nonzero Substring12Count.
            nRomValue[(int)RomValue.Substring12Count] = new ushort[3] { 0x00B8, 0x0000, 0x0000 };

            // The C# compiler requires exactly 256 values for new byte[256], so the table cannot
            // be left short or too long. Some entries, such as 0x85, 0x83 and 130 (0x82), have
            // bits above the low seven set. GetLECSize hands them back unchanged, so callers get
            // the raw byte.
            nLECSize[0] = new byte[256] { 1, 1, 3, 3, 3, 3, 3, 3, 1, 1, 2, 2, 2, 2, 2, 1, 2, 2, 0x85, 0x86, 0x85, 0x85, 0x85,
                                          1, 0x83, 2, 0x83, 1, 3, 1, 2, 2, 2, 4, 4, 3, 3, 2, 2, 0x83, 3, 2, 1, 1, 3, 0x82, 2,
                                          3, 0x82, 0x82, 1, 2, 130, 130, 130, 130, 130, 130, 0, 130, 130, 0, 0, 130, 130, 130, 
                                          130, 130, 130, 0, 0, 2, 5, 5, 5, 6, 5, 5, 6, 3, 4, 3, 3, 4, 4, 2, 4, 1, 4, 4, 2, 3, 1,
                                          3, 3, 3, 4, 3, 1, 3, 3, 3, 3, 3, 1, 3, 1, 3, 1, 1, 0, 3, 0, 2, 2, 2, 0, 2, 2, 2, 0, 0,
                                          4, 5, 2, 2, 1, 2, 2, 2, 2, 3, 2, 0, 0, 2, 2, 2, 2, 3, 3, 5, 2, 2, 1, 1, 3, 0, 2, 2, 3,
                                          3, 3, 3, 4, 0, 3, 3, 2, 2, 3, 3, 0, 0, 0, 0, 2, 2, 2, 2, 2, 2, 2, 2, 1, 1, 1, 1, 1, 1,
                                          1, 2, 2, 3, 4, 1, 1, 2, 1, 1, 0, 0, 3, 2, 2, 3, 3, 0, 0, 2, 2, 0x83, 2, 2, 0x84, 3, 3,
                                          0x83, 2, 2, 0x83, 2, 2, 3, 2, 3, 3, 7, 1, 0, 5, 5, 5, 5, 5, 5, 5, 2, 8, 8, 5, 3, 2, 0, 2,
                                          3, 4, 1, 1, 0, 2, 64, 1, 1, 2, 0, 0, 0, 1, 1, 1, 0, 0, 1, 2, 2 }; //Table for 0x16BAB0
            
            //Only updated the first 240 bytes of these tables (0x80..FF are DIALOGUE_SET, mostly 0x00 size)
            nLECSize[1] = nLECSize[0];
            // Also fixed at 256 entries by the declared size. Unlike nLECSize[0], it holds no
            // entries of 0x80 or above.
            nLECSize[2] = new byte[256] { 1, 1, 3, 3, 3, 3, 3, 3, 1, 1, 2, 2, 2, 2, 2, 1, 2, 2, 5, 6, 5, 5, 5, 6, 3, 2, 3, 4, 3,
                                          1, 1, 1, 2, 4, 4, 3, 3, 4, 1, 3, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2,
                                          2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 5, 5, 5, 6, 5, 5, 6, 3, 4, 3, 3,
                                          4, 4, 2, 4, 5, 4, 4, 2, 3, 4, 3, 3, 3, 4, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3,
                                          3, 2, 2, 2, 2, 2, 2, 2, 2, 1, 1, 5, 2, 2, 1, 2, 2, 2, 2, 3, 2, 1, 1, 2, 2, 2, 2, 3, 3,
                                          5, 2, 1, 1, 1, 3, 2, 2, 2, 3, 3, 3, 3, 4, 4, 3, 3, 2, 2, 3, 3, 3, 3, 3, 4, 2, 2, 2, 2,
                                          2, 2, 2, 2, 1, 1, 1, 1, 1, 1, 1, 2, 2, 3, 4, 1, 1, 2, 1, 1, 1, 1, 3, 2, 2, 1, 1, 1, 1,
                                          1, 2, 3, 2, 2, 4, 3, 3, 3, 2, 2, 3, 2, 2, 3, 2, 1, 3, 7, 1, 1, 5, 5, 5, 5, 5, 5, 5, 2,
                                          8, 8, 5, 3, 2, 2, 2, 3, 4, 1, 1, 1, 2, 2, 1, 1, 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 2 }; //Table for 0x16BD90 (JP 1.0), 0x16BBE0 (Pal)

            // Builds labels for known addresses. A value that spans several bytes gets one label
            // per byte: 0x7E0290 and 0x7E0291 are the low and high bytes of EpochLoXCoord and
            // EpochHiXCoord.
            KnownAddrHash.Add(0x7E0105, "PrevLocation");
            KnownAddrHash.Add(0x7E0110, "DisableMenu");
            KnownAddrHash.Add(0x7E0111, "DisablePause");
            KnownAddrHash.Add(0x7E0151, "JoyPress");
            KnownAddrHash.Add(0x7E01D9, "TempNum");

            KnownAddrHash.Add(0x7E01F8, "RandomNumSeed");
            KnownAddrHash.Add(0x7E01FA, "BattleMusic");
            KnownAddrHash.Add(0x7E01FB, "TreasureChestSnd");
            KnownAddrHash.Add(0x7E01FC, "DoorOpenSnd");

            KnownAddrHash.Add(0x7E027C, "OWAction");
            
            KnownAddrHash.Add(0x7E0290, "EpochLoXCoord");
            KnownAddrHash.Add(0x7E0291, "EpochHiXCoord");
            KnownAddrHash.Add(0x7E0292, "EpochLoYCoord");
            KnownAddrHash.Add(0x7E0293, "EpochHiYCoord");
            KnownAddrHash.Add(0x7E0294, "EpochStatus");

            KnownAddrHash.Add(0x7E029A, "DactylXCoord");
            KnownAddrHash.Add(0x7E029C, "DactylYCoord");
            KnownAddrHash.Add(0x7E029E, "DactylStatus");
            // The map location is also split into .LowVal at 0x7E029F and .HighVal at 0x7E02A0, so
            // the two adjacent bytes carry separate labels.
            KnownAddrHash.Add(0x7E029F, "EpochMapLoc.LowVal");
            KnownAddrHash.Add(0x7E02A0, "EpochMapLoc.HighVal");

            // Eight consecutive addresses, 0x7E1B9B through 0x7E1BA2, are labeled OverworldMusic0
            // through OverworldMusic7 in order.
            KnownAddrHash.Add(0x7E1B9B, "OverworldMusic0");
            KnownAddrHash.Add(0x7E1B9C, "OverworldMusic1");
            KnownAddrHash.Add(0x7E1B9D, "OverworldMusic2");
            KnownAddrHash.Add(0x7E1B9E, "OverworldMusic3");

            KnownAddrHash.Add(0x7E1B9F, "OverworldMusic4");
            KnownAddrHash.Add(0x7E1BA0, "OverworldMusic5");
            KnownAddrHash.Add(0x7E1BA1, "OverworldMusic6");
            KnownAddrHash.Add(0x7E1BA2, "OverworldMusic7");

            // The label StorylineCtr is also used for 0x7F0000 further down, so two different keys
            // resolve to the same text.
            KnownAddrHash.Add(0x7E1BA6, "StorylineCtr");
            KnownAddrHash.Add(0x7E1BF7, "OverworldYearBoxTimer");
            
            // The level addresses are spaced 0x50 apart, for example 0x7E2612 then 0x7E2662.
            KnownAddrHash.Add(0x7E2612, "CronoLevel");
            KnownAddrHash.Add(0x7E2662, "MarleLevel");
            KnownAddrHash.Add(0x7E26B2, "LuccaLevel");
            KnownAddrHash.Add(0x7E2702, "RoboLevel");

            KnownAddrHash.Add(0x7E2752, "FrogLevel");
            KnownAddrHash.Add(0x7E27A2, "AylaLevel");
            KnownAddrHash.Add(0x7E27F2, "MagusLevel");

            // PC1 to PC3 are three consecutive bytes.
            KnownAddrHash.Add(0x7E2980, "PC1");
            KnownAddrHash.Add(0x7E2981, "PC2");
            KnownAddrHash.Add(0x7E2982, "PC3");
            
            KnownAddrHash.Add(0x7E2C23, "PCNames");
            KnownAddrHash.Add(0x7E2C53, "Gold");
            
            // Same label as 0x7E1BA6. The keys differ, so both Add calls succeed.
            KnownAddrHash.Add(0x7F0000, "StorylineCtr");
            KnownAddrHash.Add(0x7F0050, "CourtFlags");
            KnownAddrHash.Add(0x7F0051, "InnocentVotes");
            KnownAddrHash.Add(0x7F0052, "SilverPoints");
            KnownAddrHash.Add(0x7F0053, "Kittens");

            KnownAddrHash.Add(0x7F0054, "FairFlags");
            KnownAddrHash.Add(0x7F0055, "MarleFlags");
            KnownAddrHash.Add(0x7F0056, "TelepodFlags");
            
            KnownAddrHash.Add(0x7F005A, "LuccaFlags");
            KnownAddrHash.Add(0x7F005D, "PoyozoCatPrizes");
            KnownAddrHash.Add(0x7F005E, "ClonePrizes");
            KnownAddrHash.Add(0x7F005F, "CatFood");

            KnownAddrHash.Add(0x7F0061, "SavesCreated");

            KnownAddrHash.Add(0x7F006D, "EndingAndMelchiorFlags");
            
            KnownAddrHash.Add(0x7F0140, "MomFlags");
            KnownAddrHash.Add(0x7F0142, "MiscFlags");
            
            KnownAddrHash.Add(0x7F014F, "ClonePermissionFlags");

            KnownAddrHash.Add(0x7F01DF, "CharacterLock");
            KnownAddrHash.Add(0x7F01EC, "LastBattleStatus");
            KnownAddrHash.Add(0x7F01ED, "KeepCurSong");  
            
            KnownAddrHash.Add(0x7F0200, "Item");

            //0x16EF22 (JP 1.0), 0x376d83 (US, => 0x106c63 overflow), 0x16ef43 (Pal)
            ushort i = 0;
            // The variable i runs through every step below without being reset, so each block
            // starts where the previous one stopped. After this loop, i is 9.
            for (; i < 9; i++)
                sBetaLocation[i] = sDefLocation[i];

            // Each i++ write must line up with the hex label in its string. Here i is 9 for
            // "{009}", then 10 takes sDefLocation[0x0A], then 11 takes "{00B}".
            sBetaLocation[i++] = "{009} (empty map, unknown dome NPCs event)";
            sBetaLocation[i++] = sDefLocation[0x0A];
            sBetaLocation[i++] = "{00B} (empty map, Courtroom event)";

            // Copies indexes 0x0C to 0x1F unchanged from sDefLocation. The loop leaves i at 0x20,
            // so the next line fills "{020}".
            for (; i < 0x020; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{020} Zenan Bridge South Entrance (Present)";
            
            // Each "Same" loop stops one index before the next override. Inserting or removing a
            // single i++ line would shift every later name by one slot.
            for (; i < 0x025; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{025} Medina Residence";
            sBetaLocation[i++] = "{026} (empty map)";

            for (; i < 0x02B; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{02B} Forest Ruins Dungeon Entrance";
            sBetaLocation[i++] = "{02C} Forest Ruins Dungeon Final Chamber";
            sBetaLocation[i++] = "{02D} Forest Ruins Dungeon West Wing";
            sBetaLocation[i++] = "{02E} Forest Ruins Dungeon East Wing";

            for (; i < 0x03A; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{03A} Choras Mayor's Manor 1F (Present)";
            sBetaLocation[i++] = "{03B} Choras Mayor's Manor 2F (Present)";
            sBetaLocation[i++] = "{03C} Choras Residence (Present)";

            for (; i < 0x041; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{041} Northern Ruins (Present)";
            sBetaLocation[i++] = "{042} Northern Ruins (Present)";
            sBetaLocation[i++] = "{043} Northern Ruins (Present)";
            sBetaLocation[i++] = "{044} Northern Ruins (Present)";
            sBetaLocation[i++] = "{045} Northern Ruins (Present)";
            sBetaLocation[i++] = "{046} Northern Ruins (Present)";

            // Indexes 0x47 and 0x48 copy their default names between overrides. Each copy still
            // advances i by one.
            sBetaLocation[i++] = sDefLocation[0x47];
            sBetaLocation[i++] = sDefLocation[0x48];

            sBetaLocation[i++] = "{049} Northern Ruins (Present)";
            sBetaLocation[i++] = "{04A} Northern Ruins (Middle Ages)";
            // Index 0x4B is kept from sDefLocation in the middle of the run of overrides.
            sBetaLocation[i++] = sDefLocation[0x4B];
            sBetaLocation[i++] = "{04C} Northern Ruins (Middle Ages)";
            sBetaLocation[i++] = "{04D} Northern Ruins (Middle Ages)";
            sBetaLocation[i++] = "{04E} Northern Ruins (Middle Ages)";
            sBetaLocation[i++] = "{04F} (empty map)";
            sBetaLocation[i++] = "{050} (empty map)";
            
            // A long run of overrides follows, covering 0x51 through 0x6B. Only 0x69 gets a place
            // name; the rest are marked as empty maps.
            sBetaLocation[i++] = "{051} (empty map)";
            sBetaLocation[i++] = "{052} (empty map)";
            sBetaLocation[i++] = "{053} (empty map)";
            sBetaLocation[i++] = "{054} (empty map)";
            sBetaLocation[i++] = "{055} (empty map)";
            sBetaLocation[i++] = "{056} (empty map)";
            sBetaLocation[i++] = "{057} (empty map)";
            sBetaLocation[i++] = "{058} (empty map)";
            sBetaLocation[i++] = "{059} (empty map)";
            sBetaLocation[i++] = "{05A} (empty map)";
            sBetaLocation[i++] = "{05B} (empty map)";
            sBetaLocation[i++] = "{05C} (empty map)";
            sBetaLocation[i++] = "{05D} (empty map)";
            sBetaLocation[i++] = "{05E} (empty map)";
            sBetaLocation[i++] = "{05F} (empty map)";
            
            sBetaLocation[i++] = "{060} (empty map)";
            sBetaLocation[i++] = "{061} (empty map)";
            sBetaLocation[i++] = "{062} (empty map)";
            sBetaLocation[i++] = "{063} (empty map)";
            sBetaLocation[i++] = "{064} (empty map)";
            sBetaLocation[i++] = "{065} (empty map)";
            sBetaLocation[i++] = "{066} (empty map)";
            sBetaLocation[i++] = "{067} (empty map)";
            sBetaLocation[i++] = "{068} (empty map)";
            sBetaLocation[i++] = "{069} Leene Square (Future)";
            sBetaLocation[i++] = "{06A} (empty map)";
            sBetaLocation[i++] = "{06B} (empty map)";

            // Resumes copying at 0x6C and stops at 0x85, so "{086}" lands at index 0x86.
            for (; i < 0x086; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{086} Zenan Bridge North Entrance (Present)";
            
            for (; i < 0x09F; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            // Four overrides, 0x9F through 0xA2, are followed by a copy loop that starts at 0xA3.
            sBetaLocation[i++] = "{09F} Sunken Desert (unfinished)";
            sBetaLocation[i++] = "{0A0} Sunken Desert Main Cavern";
            sBetaLocation[i++] = "{0A1} Sunken Desert (unfinished)";
            sBetaLocation[i++] = "{0A2} (empty map)";

            for (; i < 0x0B6; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];  
            
            sBetaLocation[i++] = "{0B6} Guardia Prison Unknown Tower";
            sBetaLocation[i++] = "{0B7} (empty map)";
            sBetaLocation[i++] = "{0B8} (empty map)";
            
            for (; i < 0x0C0; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];  

            sBetaLocation[i++] = "{0C0} Northern Ruins (Middle Ages)";
            sBetaLocation[i++] = "{0C1} Northern Ruins (Middle Ages)";
            sBetaLocation[i++] = "{0C2} Northern Ruins (Middle Ages)";

            for (; i < 0x0CF; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];  
            
            sBetaLocation[i++] = "{0CF} (empty map)";

            for (; i < 0x0EE; i++) /* Same */ sBetaLocation[i] = sDefLocation[i]; 

            sBetaLocation[i++] = "{0EE} Death Peak Treasure Cave";
            sBetaLocation[i++] = "{0EF} Sewer Access B3";
            sBetaLocation[i++] = "{0F0} (empty map)";

            for (; i < 0x0FC; i++) /* Same */ sBetaLocation[i] = sDefLocation[i]; 
            
            sBetaLocation[i++] = "{0FC} (empty map)";
            sBetaLocation[i++] = "{0FD} (empty map)";
            sBetaLocation[i++] = "{0FE} (empty map)";

            for (; i < 0x105; i++) /* Same */ sBetaLocation[i] = sDefLocation[i]; 
            
            sBetaLocation[i++] = "{105} Death Peak Summit Pathway";

            for (; i < 0x10A; i++) /* Same */ sBetaLocation[i] = sDefLocation[i]; 
            
            sBetaLocation[i++] = "{10A} (empty map)";

            for (; i < 0x10E; i++) /* Same */ sBetaLocation[i] = sDefLocation[i]; 
            
            sBetaLocation[i++] = "{10E} Reptite Lair Cave (unfinished)";

            for (; i < 0x132; i++) /* Same */ sBetaLocation[i] = sDefLocation[i]; 
            
            // The longest override run, 0x132 through 0x146. The copy loop after it starts at
            // 0x147.
            sBetaLocation[i++] = "{132} (empty map)";
            sBetaLocation[i++] = "{133} Lair Ruins Portal (Tyrano Lair Main Cell event)";
            sBetaLocation[i++] = "{134} (empty map; Tyrano Lair Main Cell event)";
            sBetaLocation[i++] = "{135} Prehistoric Lost Village Hut (Tyrano Lair Main Cell event)";
            sBetaLocation[i++] = "{136} Prehistoric Lost Village Hut (Tyrano Lair Main Cell event)";
            sBetaLocation[i++] = "{137} Prehistoric Lost Village Hut (Tyrano Lair Main Cell event)";
            sBetaLocation[i++] = "{138} Singing Mountain Interior (TBD)";
            sBetaLocation[i++] = "{139} Singing Mountain Exterior (TBD)";
            sBetaLocation[i++] = "{13A} Singing Mountain Underground Lava River";
            sBetaLocation[i++] = "{13B} Singing Mountain Interior (TBD)";
            sBetaLocation[i++] = "{13C} Singing Mountain Interior (TBD)";
            sBetaLocation[i++] = "{13D} Singing Mountain Interior (TBD)";
            sBetaLocation[i++] = "{13E} Singing Mountain Interior (TBD)";
            sBetaLocation[i++] = "{13F} Singing Mountain Exterior (TBD)";
            sBetaLocation[i++] = "{140} Singing Mountain Exterior (TBD)";
            sBetaLocation[i++] = "{141} Singing Mountain Interior (TBD)";
            sBetaLocation[i++] = "{142} Singing Mountain Final Chamber";
            sBetaLocation[i++] = "{143} (empty map)";
            sBetaLocation[i++] = "{144} (empty map)";
            sBetaLocation[i++] = "{145} (empty map)";
            sBetaLocation[i++] = "{146} (empty map)";
            
            for (; i < 0x14F; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];
            
            sBetaLocation[i++] = "{14F} (empty map)";
            // Indexes 0x150, 0x158 and later 0x16B, 0x16E, 0x185, 0x18D and 0x1AE are copied from
            // sDefLocation inside override runs instead of by a loop.
            sBetaLocation[i++] = sDefLocation[0x150];
            sBetaLocation[i++] = "{151} Skyway (TBD)";
            sBetaLocation[i++] = "{152} (empty map)";
            sBetaLocation[i++] = "{153} (empty map)";
            sBetaLocation[i++] = "{154} (empty map)";
            sBetaLocation[i++] = "{155} (empty map)";
            sBetaLocation[i++] = "{156} (empty map)";
            sBetaLocation[i++] = "{157} (empty map)";
            sBetaLocation[i++] = sDefLocation[0x158];
            sBetaLocation[i++] = "{159} (empty map)";
            sBetaLocation[i++] = "{15A} (empty map)";
            sBetaLocation[i++] = "{15B} (empty map)";
            sBetaLocation[i++] = "{15C} (empty map)";
            sBetaLocation[i++] = "{15D} (empty map)";
            sBetaLocation[i++] = "{15E} (empty map)";

            for (; i < 0x169; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{169} (empty map)";
            sBetaLocation[i++] = "{16A} (empty map)";
            sBetaLocation[i++] = sDefLocation[0x16B];
            sBetaLocation[i++] = "{16C} Blackbird Left Wing";
            sBetaLocation[i++] = "{16D} Blackbird Left Wing";
            sBetaLocation[i++] = sDefLocation[0x16E];
            sBetaLocation[i++] = "{16F} (empty map)";

            for (; i < 0x179; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{179} (empty map)";
            sBetaLocation[i++] = "{17A} (empty map)";
            sBetaLocation[i++] = "{17B} (empty map)";

            for (; i < 0x181; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{181} Algetty (TBD)";
            sBetaLocation[i++] = "{182} (empty map; wrong tileset and palette)";
            sBetaLocation[i++] = "{183} The Beast's Nest Pathway";
            sBetaLocation[i++] = "{184} The Beast's Nest Boss Battle";
            sBetaLocation[i++] = sDefLocation[0x185];
            sBetaLocation[i++] = "{186} (empty map)";
            sBetaLocation[i++] = "{187} (empty map)";

            for (; i < 0x18C; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{18C} Mt. Woe Chain Pathway";
            sBetaLocation[i++] = sDefLocation[0x18D];
            sBetaLocation[i++] = "{18E} Zeal Dungeon (TBD)";
            sBetaLocation[i++] = "{18F} Zeal Dungeon (TBD)";
            sBetaLocation[i++] = "{190} Zeal Dungeon (TBD)";

            for (; i < 0x1A1; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{1A1} (empty map)";
            sBetaLocation[i++] = "{1A2} (empty map)";
            sBetaLocation[i++] = "{1A3} (empty map)";
            sBetaLocation[i++] = "{1A4} (empty map)";
            sBetaLocation[i++] = "{1A5} (empty map)";
            sBetaLocation[i++] = "{1A6} (empty map)";
            sBetaLocation[i++] = "{1A7} (empty map)";

            for (; i < 0x1AD; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{1AD} (empty map, Tyrano Lair Main Cell event";
            sBetaLocation[i++] = sDefLocation[0x1AE];
            sBetaLocation[i++] = "{1AF} (empty map)";

            for (; i < 0x1C0; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            // Overrides 0x1C0 through 0x1CF. After 0x1CF the copy loop resumes at 0x1D0.
            sBetaLocation[i++] = "{1C0} (empty map; invalid event pointer)";
            sBetaLocation[i++] = "{1C1} (empty map; invalid event pointer)";
            sBetaLocation[i++] = "{1C2} (empty map; invalid event pointer)";
            sBetaLocation[i++] = "{1C3} (empty map; invalid event pointer)";
            sBetaLocation[i++] = "{1C4} (empty map; invalid event pointer)";
            sBetaLocation[i++] = "{1C5} (empty map; invalid event pointer)";
            sBetaLocation[i++] = "{1C6} (empty map; invalid event pointer)";
            sBetaLocation[i++] = "{1C7} (empty map; invalid event pointer)";
            sBetaLocation[i++] = "{1C8} (empty map; invalid event pointer)";
            sBetaLocation[i++] = "{1C9} (empty map; invalid event pointer)";
            sBetaLocation[i++] = "{1CA} (empty map; invalid event pointer)";
            sBetaLocation[i++] = "{1CB} (empty map; invalid event pointer)";
            sBetaLocation[i++] = "{1CC} (empty map; invalid event pointer)";
            sBetaLocation[i++] = "{1CD} (empty map; invalid event pointer)";
            sBetaLocation[i++] = "{1CE} (empty map; test battle event)";
            sBetaLocation[i++] = "{1CF} (empty map; test battle event)";

            for (; i < 0x1D3; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{1D3} (empty map)";

            for (; i < 0x1D8; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{1D8} (empty map)";
            sBetaLocation[i++] = "{1D9} (empty map)";
            sBetaLocation[i++] = "{1DA} (empty map)";
            sBetaLocation[i++] = "{1DB} (empty map)";
            sBetaLocation[i++] = "{1DC} (empty map)";
            sBetaLocation[i++] = "{1DD} (empty map)";
            sBetaLocation[i++] = "{1DE} (empty map)";
            sBetaLocation[i++] = "{1DF} (empty map)";

            for (; i < 0x1ED; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

            sBetaLocation[i++] = "{1ED} (empty map; test battle event)";
            sBetaLocation[i++] = "{1EE} Lavos Core (test battle event)";
            sBetaLocation[i++] = "{1EF} (empty map; test battle event)";

            // The last loop copies up to 0x1FF, so sBetaLocation must hold at least 0x200 (512)
            // entries, or this loop throws IndexOutOfRangeException.
            for (; i < 0x200; i++) /* Same */ sBetaLocation[i] = sDefLocation[i];

           
            // Display names map to RecType values. These strings are the keys any later lookup
            // must match exactly, including case and the "&".
            RecTypeDict.Add("Custom Data", (int)RecType.CustomData);
            RecTypeDict.Add("Location Events & Dialogue", (int)RecType.LocEvent);
            RecTypeDict.Add("Location Exits", (int)RecType.LocExits);
            RecTypeDict.Add("Location Map", (int)RecType.LocMap);
            RecTypeDict.Add("Location Tile Assembly L12", (int)RecType.LocTileAsmL12);
            RecTypeDict.Add("Location Tile Assembly L3", (int)RecType.LocTileAsmL3);
            RecTypeDict.Add("Overworld Events", (int)RecType.OWEvent);
            RecTypeDict.Add("Overworld Exits", (int)RecType.OWExit);
            RecTypeDict.Add("Overworld Map", (int)RecType.OWMap);
            RecTypeDict.Add("Overworld Music Transition", (int)RecType.OWMTD);
            RecTypeDict.Add("Overworld Tile Assembly L12", (int)RecType.OWTileAsmL12);
            RecTypeDict.Add("Overworld Tile Assembly L3", (int)RecType.OWTileAsmL3);
            RecTypeDict.Add("Overworld Tile Properties", (int)RecType.OWTileProps);
            RecTypeDict.Add("Strings", (int)RecType.Strings);
            RecTypeDict.Add("Substrings", (int)RecType.Substrings);
            RecTypeDict.Add("Treasure", (int)RecType.Treasure);

            // The List constructor copies an array of RecTypeDict.Count nulls, so SaveRec starts
            // with one null slot per name above. A RecTypeDict value used as an index only lands
            // in range if it is below that count.
            SaveRec = new List<SaveRecord[]>(new SaveRecord[RecTypeDict.Count][]);

            // The tile window is created before its picture box is fetched, because the mouse
            // handlers attach to that box and not to the form.
            L12TilesForm = new TilesForm(MForm);
            PictureBox L12TilesGfx = L12TilesForm.GetTiles();
            // Connects the picture box's mouse events to the form's own handlers. Each Init call
            // adds them again.
            L12TilesGfx.MouseUp += L12TilesForm.OnMouseUp;
            L12TilesGfx.MouseDown += L12TilesForm.OnMouseDown;
            L12TilesGfx.MouseMove += L12TilesForm.OnMouseMove;

            // nTileType is what separates this window from L3TilesForm, which gets 1.
            L12TilesForm.nTileType = 0;
            L12TilesForm.TabText = "L12 Tiles";

            // Built the same way as L12TilesForm, with separate handlers bound to this instance.
            L3TilesForm = new TilesForm(MForm);
            PictureBox L3TilesGfx = L3TilesForm.GetTiles();
            L3TilesGfx.MouseUp += L3TilesForm.OnMouseUp;
            L3TilesGfx.MouseDown += L3TilesForm.OnMouseDown;
            L3TilesGfx.MouseMove += L3TilesForm.OnMouseMove;

            L3TilesForm.nTileType = 1;
            // Once this line runs, both tile windows exist and have their tab text set.
            L3TilesForm.TabText = "L3 Tiles";          
        }

        /// <summary>
        /// Returns the size byte for command nCmd from the table chosen by nRomType. A byte index
        /// always fits the 256-entry tables, but nRomType must be 0, 1 or 2, and Init must already
        /// have filled nLECSize. Because nLECSize[1] points to the same array as nLECSize[0], ROM
        /// types 0 and 1 get identical sizes.
        /// </summary>
        public static byte GetLECSize(byte nCmd)
        {
            // With nRomType 2 and nCmd 0x12, this returns 5 from the third table, while types 0
            // and 1 return 0x85.
            return nLECSize[(int)nRomType][nCmd];
        }

        /// <summary>
        /// Fills every slot of the caller's array, whose length sets how many records are read.
        /// Record i points at the three-byte pointer entry at GetRomAddr(nBaseAddr) + i*3, so with
        /// base B, record 2 reads its pointer from B + 6. An empty array does nothing.
        /// </summary>
        public static void GetSimpleRec(SaveRecord[] RecArray, uint nMaxSize, RomAddr nBaseAddr, bool bEmptyRec)
        {
            for (ushort i = 0; i < RecArray.Length; i++)
            {
                // Each record gets a single pointer, is marked compressed, and shares the same
                // nMaxSize and bCreateEmpty values.
                RecArray[i] = new SaveRecord
                {
                    nMaxSize = nMaxSize,
                    Pointer = new PointerRecord[1] {new PointerRecord(GetRomAddr(nBaseAddr) + (i * 3))},
                    bCompressed = true,
                    bCreateEmpty = bEmptyRec
                };

                // Get runs on each record right after it is built, before the next slot is made,
                // so the records are loaded in index order.
                RecArray[i].Get();
            }
        }
    }
}
