/*
 * Turns one event-script command into a line of readable text, keyed by the opcode byte at
 * nData[nDataCtr]. The constructor fills Display with one 256-entry table of handler delegates for
 * each ROM type. The US10 and US11 entries share one table, and JPN10 gets its own table, which
 * maps many opcodes differently. Each handler reads its argument bytes from nDataCtr + 1 onward
 * and returns a string, without moving the offset. Most one-byte memory operands are widened as
 * 0x7F0200 | (b << 1) and named through GlobalShared.KnownAddr. Text strings come from the calling
 * form's StrRec, and song names depend on GlobalShared.nRomType.
 */
using System;
using FluxShared;
using PSVRender;

namespace Temporal_Flux
{
    /// <summary>
    /// Holds no per-command state. After the constructor runs, every handler reads only its
    /// arguments, the two form references and global lookup tables.
    /// </summary>
    class OpcodeDisplay
    {
        /// <summary>
        /// The signature every table entry shares. nData is the script buffer and nDataCtr indexes
        /// the opcode byte itself, so arguments begin at nDataCtr + 1. A handler only builds text
        /// and leaves the offset to the caller.
        /// </summary>
        public delegate string OpcodeDisplayDel(byte[] nData, ushort nDataCtr);

        /// <summary>
        /// Copied from the calling form in the constructor. None of the handlers shown read it.
        /// </summary>
        private MDIForm MForm;
        /// <summary>
        /// The form that created this object. Textbox and TextboxDec resolve string indexes through
        /// its StrRec, so it must be set before those handlers run.
        /// </summary>
        private LocEventEditorForm LEEForm;

        /// <summary>
        /// The outer index is (int)Rom and the inner index is the opcode byte. The outer array has
        /// three slots, so a Rom value of 3 or more would be out of range. Any opcode slot the
        /// constructor does not assign reads back as null.
        /// </summary>
        public OpcodeDisplayDel[][] Display = new OpcodeDisplayDel[3][];

        /// <summary>
        /// Builds the two opcode tables once and stores them in Display. All handlers are instance
        /// or static methods of this class, so the delegates bind to this object and its LEEForm.
        /// </summary>
        public OpcodeDisplay(LocEventEditorForm CallingForm)
        {
            this.LEEForm = CallingForm;
            this.MForm = LEEForm.MForm;

            // The table shared by both US ROM types. Several handlers receive more than one opcode
            // and branch on nData[nDataCtr] to pick a variant, so the grouping of assignments
            // matters.
            OpcodeDisplayDel[] Cmmn = new OpcodeDisplayDel[256];

            // Return tells these three apart inside by comparing the opcode byte.
            Cmmn[0x00] = Cmmn[0xB1] = Cmmn[0xB2] = Return;
            // These opcodes all show the same fixed text.
            Cmmn[0x01] = Cmmn[0x3A] = Cmmn[0x3D] = Cmmn[0x3E] = Cmmn[0x45] = Cmmn[0x46] =
                Cmmn[0x6E] = Cmmn[0x70] = Cmmn[0x74] = Cmmn[0x78] = Cmmn[0x79] = Cmmn[0x85] =
                Cmmn[0x86] = Cmmn[0x93] = Cmmn[0x9B] = Cmmn[0xA2] = Cmmn[0xA3] = Cmmn[0xA4] =
                Cmmn[0xA5] = Cmmn[0xBE] = Cmmn[0xBF] = Cmmn[0xC5] = Cmmn[0xC6] = Cmmn[0xDB] =
                Cmmn[0xE9] = Cmmn[0xEF] = Cmmn[0xF5] = Cmmn[0xF6] = Cmmn[0xF7] = Cmmn[0xFB] =
                Cmmn[0xFC] = Cmmn[0xFD] = ColorCrash;
            // ObjFunc splits these six into object or party-member targets and into three wait
            // modes.
            Cmmn[0x02] = Cmmn[0x03] = Cmmn[0x04] = Cmmn[0x05] = Cmmn[0x06] = Cmmn[0x07] = ObjFunc;
            // ActivateProc shows 08 as Off and 09 as On.
            Cmmn[0x08] = Cmmn[0x09] = ActivateProc;
            // DrawStatus reads an object byte only for 0A. It shows 7E and 91 as Hide and 90 as
            // Draw.
            Cmmn[0x0A] = Cmmn[0x7E] = Cmmn[0x90] = Cmmn[0x91] = DrawStatus;
            Cmmn[0x0B] = Cmmn[0x0C] = ScriptProc;
            Cmmn[0x0D] = MoveProps;
            Cmmn[0x0E] = Destination;
            // In this table, 0x17 is a facing command. The JPN10 table sends 0x17 to Comparison
            // instead.
            Cmmn[0x0F] = Cmmn[0x17] = Cmmn[0x1B] = Cmmn[0x1D] = Cmmn[0x1E] = Cmmn[0x1F] = Cmmn[0x25] = Cmmn[0x26] = Cmmn[0xA6] = Facing;
            Cmmn[0x10] = Cmmn[0x11] = Goto;
            // Only 12, 13 and 16 reach Comparison here, so its 0x17 branch is reached only through
            // the JPN10 table.
            Cmmn[0x12] = Cmmn[0x13] = Cmmn[0x16] = Comparison;
            Cmmn[0x14] = Cmmn[0x15] = ComparisonMem;
            Cmmn[0x18] = CheckStory;
            // 0x1D is not routed here in the US table, so AssignResult's final branch is reached
            // only through the JPN10 table.
            Cmmn[0x19] = Cmmn[0x1C] = AssignResult;
            Cmmn[0x1A] = CheckResult;
            // GetPC widens its single argument byte into a memory slot.
            Cmmn[0x20] = GetPC;
            Cmmn[0x21] = Cmmn[0x22] = GetObjCoord;
            Cmmn[0x23] = Cmmn[0x24] = GetObjFacing;
            Cmmn[0x27] = CheckDrawn;
            Cmmn[0x28] = CheckInBattle;
            Cmmn[0x29] = AsciiString;
            // These three set fixed bits in one address and take no argument bytes.
            Cmmn[0x2A] = Cmmn[0x2B] = Cmmn[0x32] = BitMath7E0154;
            Cmmn[0x2C] = Command2C;
            // The buttons for 32, 33, 3A, 3D, 3E and 45 are mapped to other handlers in this
            // table, so CheckButton shows those names only for the JPN10 table.
            Cmmn[0x2D] = Cmmn[0x30] = Cmmn[0x31] = Cmmn[0x34] = Cmmn[0x35] = Cmmn[0x36] =
                Cmmn[0x37] = Cmmn[0x38] = Cmmn[0x39] = Cmmn[0x3B] = Cmmn[0x3C] = Cmmn[0x3F] =
                Cmmn[0x40] = Cmmn[0x41] = Cmmn[0x42] = Cmmn[0x43] = Cmmn[0x44] = CheckButton;
            Cmmn[0x2E] = ColorMath;
            Cmmn[0x2F] = ScrollLayers2F;
            Cmmn[0x33] = ChangePalette;
            Cmmn[0x47] = AnimationLimit;
            // AssignMemToMem picks its operand layout from which range the opcode falls in, so
            // these opcodes must stay in their ranges.
            Cmmn[0x48] = Cmmn[0x49] = Cmmn[0x4C] = Cmmn[0x4D] = Cmmn[0x51] = Cmmn[0x52] =
                Cmmn[0x53] = Cmmn[0x54] = Cmmn[0x58] = Cmmn[0x59] = AssignMemToMem;
            // 0x57 and 0x78 go elsewhere in this table, so their AssignValToMem branches are
            // reached only through the JPN10 table.
            Cmmn[0x4A] = Cmmn[0x4B] = Cmmn[0x4F] = Cmmn[0x50] = Cmmn[0x56] = Cmmn[0x75] = Cmmn[0x76] = Cmmn[0x77] = AssignValToMem;
            Cmmn[0x4E] = MemCpy;
            Cmmn[0x55] = GetStory;
            // Seven of these opcodes name a party member through the opcode alone. Only 80 and 81
            // choose the member from an argument byte.
            Cmmn[0x57] = Cmmn[0x5C] = Cmmn[0x62] = Cmmn[0x68] = Cmmn[0x6A] = Cmmn[0x6C] = Cmmn[0x6D] = Cmmn[0x80] = Cmmn[0x81] = LoadPC;
            Cmmn[0x5A] = SetStory;
            // 0x5C and 0x74 are not in this group here, so some ByteMathValToMem branches run only
            // through the JPN10 table.
            Cmmn[0x5B] = Cmmn[0x5F] = Cmmn[0x60] = Cmmn[0x71] = Cmmn[0x72] = Cmmn[0x73] = ByteMathValToMem;
            // Without 0x62, the "(Two)" suffix of ByteMathMemToMem cannot appear through this
            // table.
            Cmmn[0x5D] = Cmmn[0x5E] = Cmmn[0x61] = ByteMathMemToMem;
            // 0x68, 0x6A and 0x6C are mapped to LoadPC here, while the JPN10 table sends them to
            // BitMathMemToMem.
            Cmmn[0x63] = Cmmn[0x64] = Cmmn[0x65] = Cmmn[0x66] = Cmmn[0x67] = Cmmn[0x69] = Cmmn[0x6B] = BitMath;
            // Only 0x6F maps to BitShift here, so this table only ever shows a one-step right
            // shift.
            Cmmn[0x6F] = BitShift;
            Cmmn[0x7A] = Jump;
            Cmmn[0x7B] = Jump7B;
            Cmmn[0x7C] = Cmmn[0x7D] = DrawStatusObj;
            Cmmn[0x7F] = RandomNum;
            Cmmn[0x82] = LoadNPC;
            Cmmn[0x83] = LoadEnemy;
            Cmmn[0x84] = SolidityProps;
            Cmmn[0x87] = ScriptSpeed;
            Cmmn[0x88] = MemCpy88;
            Cmmn[0x89] = Speed;
            Cmmn[0x8A] = SpeedFromMem;
            Cmmn[0x8B] = Cmmn[0x8D] = SetObjCoord;
            Cmmn[0x8C] = SetObjCoordFromMem;
            Cmmn[0x8E] = SpritePriority;
            // 0x8F appears only in this table, and ObjFollow shows it as the Distant mode.
            Cmmn[0x8F] = Cmmn[0x94] = Cmmn[0x95] = Cmmn[0xB5] = Cmmn[0xB6] = ObjFollow;
            Cmmn[0x92] = Cmmn[0x9C] = VectorMove;
            Cmmn[0x96] = Cmmn[0xA0] = MoveSprite;
            Cmmn[0x97] = Cmmn[0xA1] = MoveSpriteFromMem;
            Cmmn[0x98] = Cmmn[0x99] = Cmmn[0x9E] = Cmmn[0x9F] = MoveToward;
            Cmmn[0x9A] = MoveTowardsCoords;
            Cmmn[0x9D] = VectorMoveFromMem;
            Cmmn[0xA7] = FacingFromMem;
            Cmmn[0xA8] = Cmmn[0xA9] = FacingObj;
            // B3 and B4 fill in fixed first arguments inside Animation instead of reading them.
            Cmmn[0xAA] = Cmmn[0xAB] = Cmmn[0xAC] = Cmmn[0xB3] = Cmmn[0xB4] = Cmmn[0xB7] = Animation;
            // Pause turns B9, BA, BC and BD into fixed lengths and reads a byte only for AD.
            Cmmn[0xAD] = Cmmn[0xB9] = Cmmn[0xBA] = Cmmn[0xBC] = Cmmn[0xBD] = Pause;
            Cmmn[0xAE] = AnimationReset;
            Cmmn[0xAF] = Cmmn[0xB0] = Controllable;
            Cmmn[0xB8] = StrIndex;
            Cmmn[0xBB] = Cmmn[0xC1] = Cmmn[0xC2] = Textbox;
            // TextboxDec takes C3 and C4 here, but the JPN10 table maps only C0 to it.
            Cmmn[0xC0] = Cmmn[0xC3] = Cmmn[0xC4] = TextboxDec;
            Cmmn[0xC7] = ItemFromMem;
            Cmmn[0xC8] = SpecialDlg;
            Cmmn[0xC9] = ItemCheck;
            Cmmn[0xCA] = Cmmn[0xCB] = Item;
            Cmmn[0xCC] = GoldCheck;
            Cmmn[0xCD] = Cmmn[0xCE] = Gold;
            Cmmn[0xCF] = Cmmn[0xD2] = PartyCheck;
            Cmmn[0xD0] = Cmmn[0xD1] = Cmmn[0xD3] = Cmmn[0xD4] = Cmmn[0xD6] = PartyManip;
            Cmmn[0xD5] = ItemEquip;
            Cmmn[0xD7] = ItemGetAmount;
            Cmmn[0xD8] = Battle;
            Cmmn[0xD9] = MoveParty;
            Cmmn[0xDA] = PartyFollow;
            // Six opcodes share ChangeLoc, and it decodes all of them the same way.
            Cmmn[0xDC] = Cmmn[0xDD] = Cmmn[0xDE] = Cmmn[0xDF] = Cmmn[0xE0] = Cmmn[0xE1] = ChangeLoc;
            Cmmn[0xE2] = ChangeLocFromMem;
            Cmmn[0xE3] = Explore;
            Cmmn[0xE4] = Cmmn[0xE5] = CopyTiles;
            Cmmn[0xE6] = ScrollLayers;
            Cmmn[0xE7] = ScrollScreen;
            // Sound branches on the opcode, and for EC on a subcommand byte as well.
            Cmmn[0xE8] = Cmmn[0xEA] = Cmmn[0xEB] = Cmmn[0xEC] = Sound;
            Cmmn[0xED] = WaitForSilence;
            Cmmn[0xEE] = WaitForSongEnd;
            Cmmn[0xF0] = Darken;
            Cmmn[0xF1] = ColorAdd;
            Cmmn[0xF2] = FadeOut;
            Cmmn[0xF3] = ColorAddWait;
            Cmmn[0xF4] = ShakeScreen;
            Cmmn[0xF8] = Cmmn[0xF9] = Cmmn[0xFA] = Status;
            Cmmn[0xFE] = DrawGeo;
            Cmmn[0xFF] = Mode7;

            // Rom.US10 is cast to int to index the outer array.
            Display[(int)Rom.US10] = Cmmn;

            // Both entries point at the same array object, not a copy, so a change through either
            // index shows up in both.
            Display[(int)Rom.US11] = Display[(int)Rom.US10];

            // The JPN10 table. It reuses most handlers but regroups many opcodes, for example 0x17
            // as a comparison and 0x57 as a value assignment.
            OpcodeDisplayDel[] Pseed = new OpcodeDisplayDel[256];

            // The same three return forms as the US table.
            Pseed[0x00] = Pseed[0xB1] = Pseed[0xB2] = Return;
            // A different and larger set of opcodes shows the fixed ColorCrash text here,
            // including 0x2C, 0x2D, 0x7A and 0xFE.
            Pseed[0x01] = Pseed[0x0F] = Pseed[0x1E] = Pseed[0x1F] = Pseed[0x26] = Pseed[0x28] =
                Pseed[0x29] = Pseed[0x2A] = Pseed[0x2B] = Pseed[0x2C] = Pseed[0x2D] = Pseed[0x79] =
                Pseed[0x7A] = Pseed[0x85] = Pseed[0x86] = Pseed[0x8F] = Pseed[0xB3] = Pseed[0xB4] =
                Pseed[0xB9] = Pseed[0xBA] = Pseed[0xBC] = Pseed[0xBD] = Pseed[0xBE] = Pseed[0xBF] =
                Pseed[0xC3] = Pseed[0xC4] = Pseed[0xC5] = Pseed[0xC6] = Pseed[0xC7] = Pseed[0xD7] =
                Pseed[0xDB] = Pseed[0xEE] = Pseed[0xEF] = Pseed[0xF5] = Pseed[0xF6] = Pseed[0xF7] =
                Pseed[0xFB] = Pseed[0xFC] = Pseed[0xFD] = Pseed[0xFE] = ColorCrash;
            Pseed[0x02] = Pseed[0x03] = Pseed[0x04] = Pseed[0x05] = Pseed[0x06] = Pseed[0x07] = ObjFunc;
            Pseed[0x08] = Pseed[0x09] = ActivateProc;
            Pseed[0x0A] = Pseed[0x7E] = Pseed[0x90] = Pseed[0x91] = DrawStatus;
            Pseed[0x0B] = Pseed[0x0C] = ScriptProc;
            Pseed[0x0D] = MoveProps;
            Pseed[0x0E] = Destination;
            Pseed[0x10] = Pseed[0x11] = Goto;
            Pseed[0x12] = Pseed[0x13] = Pseed[0x16] = Pseed[0x17] = Comparison;
            Pseed[0x14] = Pseed[0x15] = ComparisonMem;
            Pseed[0x18] = CheckStory;
            Pseed[0x19] = Pseed[0x1C] = Pseed[0x1D] = AssignResult;
            Pseed[0x1A] = Pseed[0x1B] = CheckResult;
            Pseed[0x20] = GetPC;
            Pseed[0x21] = Pseed[0x22] = GetObjCoord;
            Pseed[0x23] = Pseed[0x24] = GetObjFacing;
            // Conditional25 is reachable only from this table.
            Pseed[0x25] = Conditional25;
            Pseed[0x27] = CheckDrawn;
            Pseed[0x2E] = ColorMath;
            // Framebuffer is mapped only here, and it picks one of two addresses by testing for
            // 0x2F.
            Pseed[0x2F] = Pseed[0x46] = Framebuffer;
            // The full run 30 to 45 goes to CheckButton here, with 30–3A as current state and
            // 3B–45 as since-last-check.
            Pseed[0x30] = Pseed[0x31] = Pseed[0x32] = Pseed[0x33] = Pseed[0x34] = Pseed[0x35] = Pseed[0x36] = Pseed[0x37] = Pseed[0x38] = Pseed[0x39] =
                Pseed[0x3A] = Pseed[0x3B] = Pseed[0x3C] = Pseed[0x3D] = Pseed[0x3E] = Pseed[0x3F] = Pseed[0x40] = Pseed[0x41] = Pseed[0x42] = Pseed[0x43] =
                Pseed[0x44] = Pseed[0x45] = CheckButton;
            Pseed[0x47] = AnimationLimit;
            Pseed[0x48] = Pseed[0x49] = Pseed[0x4C] = Pseed[0x4D] = Pseed[0x51] = Pseed[0x52] = Pseed[0x53] = Pseed[0x54] = Pseed[0x58] = Pseed[0x59] = AssignMemToMem;
            // Here 0x57 and 0x78 reach their own branches in AssignValToMem, as the four-digit
            // forms of the 56 and 77 commands.
            Pseed[0x4A] = Pseed[0x4B] = Pseed[0x4F] = Pseed[0x50] = Pseed[0x56] = Pseed[0x57] = Pseed[0x75] = Pseed[0x76] = Pseed[0x77] = Pseed[0x78] = AssignValToMem;
            Pseed[0x4E] = MemCpy;
            Pseed[0x55] = GetStory;
            Pseed[0x5A] = SetStory;
            // All four of 71–74 map here, so ByteMathValToMem can show increments, decrements, and
            // both one- and two-byte widths.
            Pseed[0x5B] = Pseed[0x5C] = Pseed[0x5F] = Pseed[0x60] = Pseed[0x71] = Pseed[0x72] = Pseed[0x73] = Pseed[0x74] = ByteMathValToMem;
            // 0x62 is included only in this table, and it is the only opcode that gives the
            // "(Two)" suffix.
            Pseed[0x5D] = Pseed[0x5E] = Pseed[0x61] = Pseed[0x62] = ByteMathMemToMem;
            Pseed[0x63] = Pseed[0x64] = Pseed[0x65] = Pseed[0x66] = Pseed[0x67] = Pseed[0x69] = Pseed[0x6B] = BitMath;
            // These three opcodes copy bits between two memory slots and do not use a literal
            // mask.
            Pseed[0x68] = Pseed[0x6A] = Pseed[0x6C] = BitMathMemToMem;
            // All four shift variants map here, left or right and "One" or "Two".
            Pseed[0x6D] = Pseed[0x6E] = Pseed[0x6F] = Pseed[0x70] = BitShift;
            Pseed[0x7B] = Jump7B;
            Pseed[0x7C] = Pseed[0x7D] = DrawStatusObj;
            Pseed[0x7F] = RandomNum;
            // Only 80 and 81 go to LoadPC here, so each member comes from the argument byte.
            Pseed[0x80] = Pseed[0x81] = LoadPC;
            Pseed[0x82] = LoadNPC;
            Pseed[0x83] = LoadEnemy;
            Pseed[0x84] = SolidityProps;
            Pseed[0x87] = ScriptSpeed;
            Pseed[0x88] = MemCpy88;
            Pseed[0x89] = Speed;
            Pseed[0x8A] = SpeedFromMem;
            Pseed[0x8B] = Pseed[0x8D] = SetObjCoord;
            Pseed[0x8C] = SetObjCoordFromMem;
            Pseed[0x8E] = SpritePriority;
            Pseed[0x92] = Pseed[0x9C] = VectorMove;
            // VectorMoveFromMem also takes 0x93 here, which the US table shows as ColorCrash.
            Pseed[0x93] = Pseed[0x9D] = VectorMoveFromMem;
            Pseed[0x94] = Pseed[0x95] = Pseed[0xB5] = Pseed[0xB6] = ObjFollow;
            Pseed[0x96] = Pseed[0xA0] = MoveSprite;
            Pseed[0x97] = Pseed[0xA1] = MoveSpriteFromMem;
            // A2 and A3 are added here, and MoveToward treats them like 98 and 99 with an explicit
            // argument byte.
            Pseed[0x98] = Pseed[0x99] = Pseed[0x9E] = Pseed[0x9F] = Pseed[0xA2] = Pseed[0xA3] = MoveToward;
            Pseed[0x9A] = Pseed[0xA4] = MoveTowardsCoords;
            // MoveTowardsCoordsFromMem is reachable only from this table.
            Pseed[0x9B] = Pseed[0xA5] = MoveTowardsCoordsFromMem;
            // Only A6 reaches Facing here, since 0F, 17, 1B and 1D–26 are mapped elsewhere.
            Pseed[0xA6] = Facing;
            Pseed[0xA7] = FacingFromMem;
            Pseed[0xA8] = Pseed[0xA9] = FacingObj;
            Pseed[0xAA] = Pseed[0xAB] = Pseed[0xAC] = Pseed[0xB7] = Animation;
            Pseed[0xAD] = Pause;
            Pseed[0xAE] = AnimationReset;
            Pseed[0xAF] = Pseed[0xB0] = Controllable;
            Pseed[0xB8] = StrIndex;
            Pseed[0xBB] = Pseed[0xC1] = Pseed[0xC2] = Textbox;
            Pseed[0xC0] = TextboxDec;
            Pseed[0xC8] = SpecialDlg;
            Pseed[0xC9] = ItemCheck;
            Pseed[0xCA] = Pseed[0xCB] = Item;
            Pseed[0xCC] = GoldCheck;
            Pseed[0xCD] = Pseed[0xCE] = Gold;
            Pseed[0xCF] = Pseed[0xD2] = PartyCheck;
            Pseed[0xD0] = Pseed[0xD1] = Pseed[0xD3] = Pseed[0xD4] = Pseed[0xD6] = PartyManip;
            Pseed[0xD5] = ItemEquip;
            Pseed[0xD8] = Battle;
            Pseed[0xD9] = MoveParty;
            Pseed[0xDA] = PartyFollow;
            Pseed[0xDC] = Pseed[0xDD] = Pseed[0xDE] = Pseed[0xDF] = Pseed[0xE0] = Pseed[0xE1] = ChangeLoc;
            Pseed[0xE2] = ChangeLocFromMem;
            Pseed[0xE3] = Explore;
            Pseed[0xE4] = Pseed[0xE5] = CopyTiles;
            Pseed[0xE6] = ScrollLayers;
            Pseed[0xE7] = ScrollScreen;
            Pseed[0xE8] = Pseed[0xE9] = Pseed[0xEA] = Pseed[0xEB] = Pseed[0xEC] = Sound;
            Pseed[0xED] = WaitForSilence;
            Pseed[0xF0] = Darken;
            Pseed[0xF1] = ColorAdd;
            Pseed[0xF2] = FadeOut;
            Pseed[0xF3] = ColorAddWait;
            Pseed[0xF4] = ShakeScreen;
            Pseed[0xF8] = Pseed[0xF9] = Pseed[0xFA] = Status;
            Pseed[0xFF] = Mode7;

            // Only JPN10 gets this table. The third outer slot is filled only by the two US
            // entries sharing one array.
            Display[(int)Rom.JPN10] = Pseed;
        }

        /// <summary>
        /// Appends a song name for the byte at nDataCtr + 1 to sDisplay and returns the result.
        /// Sound passes nDataCtr + 1 for its EC subcommands so that the song byte is read one
        /// position later. Which name list is used depends on GlobalShared.nRomType, with JPN10
        /// handled separately.
        /// </summary>
        public static string DisplayMusic(byte[] nData, ushort nDataCtr, string sDisplay)
        {
            // Non-JPN10 ROMs split song numbers between sSongs and a per-ROM extra list indexed by
            // (int)nRomType.
            if (GlobalShared.nRomType != (byte)Rom.JPN10)
            {
                // 255 is tested before the song-count check, so it always gets the last extra
                // entry and never the out-of-range entry.
                if (nData[nDataCtr + 1] == 255)
                {
                    sDisplay += MusicTableForm.sExtraSongs[(int)GlobalShared.nRomType][MusicTableForm.sExtraSongs[(int)GlobalShared.nRomType].Length - 1];
                }
                else if (nData[nDataCtr + 1] > GlobalShared.GetRomValue(RomValue.SongCount))
                {
                    sDisplay += MusicTableForm.sExtraSongs[(int)GlobalShared.nRomType][MusicTableForm.sExtraSongs[(int)GlobalShared.nRomType].Length - 2];
                }
                else if (nData[nDataCtr + 1] > 80)
                {
                    sDisplay += MusicTableForm.sExtraSongs[(int)GlobalShared.nRomType][nData[nDataCtr + 1] - 81];
                }
                else
                {
                    // Numbers 0 through 80 index the main song list directly.
                    sDisplay += MusicTableForm.sSongs[(int)nData[nDataCtr + 1]];
                }
            }
            else
            {
                // The JPN10 list keeps its special names in its last two entries, like the extra
                // lists.
                if (nData[nDataCtr + 1] == 255)
                {
                    sDisplay += MusicTableForm.sBetaSongs[MusicTableForm.sBetaSongs.Length - 1];
                }
                else if (nData[nDataCtr + 1] > GlobalShared.GetRomValue(RomValue.SongCount))
                {
                    sDisplay += MusicTableForm.sBetaSongs[MusicTableForm.sBetaSongs.Length - 2];
                }
                else
                {
                    sDisplay += MusicTableForm.sBetaSongs[nData[nDataCtr + 1]];
                }
            }

            return sDisplay;
        }

        /// <summary>
        /// Mapped only for JPN10, for opcodes 2F and 46. The opcode picks which of two adjacent
        /// addresses is shown, and the byte at +1 is the value assigned.
        /// </summary>
        string Framebuffer(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            
            string sDisplay = "Mem.7E016";
            // Only the final address digit differs. 2F gives "Mem.7E0166 = ", and any other opcode
            // (46) gives "Mem.7E0167 = ".
            if (nCmd == 0x2F)
            {
                sDisplay += "6 = ";
            }
            else
            {
                sDisplay += "7 = ";
            }
            sDisplay += SNES.HexStr(nData[nDataCtr + 1]);

            return sDisplay;
        }

        /// <summary>
        /// Shows the byte at +1 in hex. The byte at +2 indexes GlobalShared.sPC to name a party
        /// member.
        /// </summary>
        string Conditional25(byte[] nData, ushort nDataCtr)
        {
            return "Conditional25(" + SNES.HexStr(nData[nDataCtr + 1]) + ", " +
                GlobalShared.sPC[nData[nDataCtr + 2]] + ")";
        }

        /// <summary>
        /// Shows only the opcode byte in hex and reads no arguments.
        /// </summary>
        string Undocumented(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            return "Undocumented Command: " + SNES.HexStr(nCmd);
        }

        /// <summary>
        /// The byte at +1 selects a named effect, a raw form or a scene or mode number. The chain
        /// runs from specific values to ranges, so a listed value never falls into the generic
        /// "Mode" or "Scene" text.
        /// </summary>
        string Mode7(byte[] nData, ushort nDataCtr)
        {
            string sDisplay = "Mode7Scene(";

            // 0x90 is the only named effect that also shows argument bytes, three of them at +2
            // through +4.
            if (nData[nDataCtr + 1] == 0x90)
            {
                sDisplay += "{Portal Open}, " + SNES.HexStr(nData[nDataCtr + 2]) + ", " + SNES.HexStr(nData[nDataCtr + 3]) +
                    ", " + SNES.HexStr(nData[nDataCtr + 4]);
            }
            else if (nData[nDataCtr + 1] == 0x92)
            {
                sDisplay += "{Left-Right Swipe Open}";
            }
            else if (nData[nDataCtr + 1] == 0x93)
            {
                sDisplay += "{Right-Left Swipe Open}";
            }
            else if (nData[nDataCtr + 1] == 0x94)
            {
                sDisplay += "{Left-Right Swipe Close}";
            }
            else if (nData[nDataCtr + 1] == 0x95)
            {
                sDisplay += "{Right-Left Swipe Close}";
            }
            else if (nData[nDataCtr + 1] == 0x96)
            {
                sDisplay += "{Reset}";
            }
            else if (nData[nDataCtr + 1] == 0x97)
            {
                sDisplay += SNES.HexStr(nData[nDataCtr + 1]) + ", " + SNES.HexStr(nData[nDataCtr + 2]) + ", " + SNES.HexStr(nData[nDataCtr + 3]) +
                    ", " + SNES.HexStr(nData[nDataCtr + 4]);
            }
            else if (nData[nDataCtr + 1] == 0x9B && GlobalShared.nRomType != (byte)Rom.JPN10)
            {
                sDisplay += "{Massive Portal}";
            }
            else if (nData[nDataCtr + 1] == 0x9D)
            {
                sDisplay += "{Reset Mem.7E0154, Bits 02}";
            }
            else if (nData[nDataCtr + 1] == 0x9E && GlobalShared.nRomType != (byte)Rom.JPN10)
            {
                sDisplay += "{Reality Distortion}";
            }
            else if (nData[nDataCtr + 1] == 0x9F)
            {
                sDisplay += "{New Game+}";
            }
            else if (nData[nDataCtr + 1] > 0x8F)
            {
                sDisplay += "Mode " + SNES.HexStr(nData[nDataCtr + 1]);
            }
            else
            {
                sDisplay += "Scene " + SNES.HexStr(nData[nDataCtr + 1]);
            }

            sDisplay += ")";
            return sDisplay;
        }

        /// <summary>
        /// Reads 17 argument bytes. The first is shown bare, and the next sixteen form four groups
        /// of x, x, y, y labels, one group for each of four points.
        /// </summary>
        string DrawGeo(byte[] nData, ushort nDataCtr)
        {
            return "DrawGeometry(" + SNES.HexStr(nData[nDataCtr + 1]) + ", x" + SNES.HexStr(nData[nDataCtr + 2]) + ", x" + SNES.HexStr(nData[nDataCtr + 3]) +
                ", y" + SNES.HexStr(nData[nDataCtr + 4]) + ", y" + SNES.HexStr(nData[nDataCtr + 5]) + ", x" + SNES.HexStr(nData[nDataCtr + 6]) + ", x" + SNES.HexStr(nData[nDataCtr + 7]) +
                ", y" + SNES.HexStr(nData[nDataCtr + 8]) + ", y" + SNES.HexStr(nData[nDataCtr + 9]) + ", x" + SNES.HexStr(nData[nDataCtr + 10]) + ", x" + SNES.HexStr(nData[nDataCtr + 11]) +
                ", y" + SNES.HexStr(nData[nDataCtr + 12]) + ", y" + SNES.HexStr(nData[nDataCtr + 13]) + ", x" + SNES.HexStr(nData[nDataCtr + 14]) + ", x" + SNES.HexStr(nData[nDataCtr + 15]) +
                ", y" + SNES.HexStr(nData[nDataCtr + 16]) + ", y" + SNES.HexStr(nData[nDataCtr + 17]) + ")";
        }

        /// <summary>
        /// Reads no arguments. The opcode decides which suffixes follow "Restore".
        /// </summary>
        string Status(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            string sDisplay = "Restore";

            // The two tests are separate, so F8 passes both and gives "RestoreHPMP". F9 gives
            // "RestoreHP" and FA gives "RestoreMP".
            if (nCmd == 0xF8 || nCmd == 0xF9)
            {
                sDisplay += "HP";
            }

            if (nCmd == 0xF8 || nCmd == 0xFA)
            {
                sDisplay += "MP";
            }

            return sDisplay;
        }

        /// <summary>
        /// Any nonzero byte at +1 shows as On, and only zero shows as Off.
        /// </summary>
        private string ShakeScreen(byte[] nData, ushort nDataCtr)
        {
            string sDisplay = "ShakeScreen ";

            if (nData[nDataCtr + 1] == 0)
            {
                sDisplay += "Off";
            }
            else
            {
                sDisplay += "On";
            }

            return sDisplay;
        }

        string ColorAddWait(byte[] nData, ushort nDataCtr)
        {
            return "WaitForColorAddEnd";
        }

        string FadeOut(byte[] nData, ushort nDataCtr)
        {
            return "FadeOutScreen";
        }

        /// <summary>
        /// A zero first byte means Off, and then the second byte is not read.
        /// </summary>
        string ColorAdd(byte[] nData, ushort nDataCtr)
        {
            string sOutput = "";

            if (nData[nDataCtr + 1] > 0)
            {
                // The top three bits (224) shifted down by 5 give a color index from 0 to 7. The
                // low five bits (31) are shown as the level. The low seven bits of the second
                // byte, times 0.0625, are shown with three decimals. For example, 0x88 gives 8 ×
                // 0.0625 = 0.500.
                sOutput += "ColorAddition(" + GlobalShared.sColorMathColors[(nData[nDataCtr + 1] & 224) >> 5] + ", " +
                    SNES.HexStr((byte)(nData[nDataCtr + 1] & 31)) + ", " +
                    ((nData[nDataCtr + 2] & 127) * 0.0625).ToString("F03") + ", ";

                // Bit 7 of the second byte picks the sign. In the 0x88 example it is set, so the
                // text ends "-)".
                if ((nData[nDataCtr + 2] & 128) == 128)
                {
                    sOutput += "-)";
                }
                else
                {
                    sOutput += "+)";
                }
            }
            else
            {
                sOutput += "ColorAddition(Off)";
            }

            return sOutput;
        }

        string Darken(byte[] nData, ushort nDataCtr)
        {
            return "Darken(" + SNES.HexStr(nData[nDataCtr + 1]) + ")";
        }

        string WaitForSongEnd(byte[] nData, ushort nDataCtr)
        {
            return "WaitForSongEnd";
        }

        string WaitForSilence(byte[] nData, ushort nDataCtr)
        {
            return "WaitForSilence";
        }

        /// <summary>
        /// Branches on the opcode, E8 to EC. EC adds a second level of choice on its subcommand
        /// byte.
        /// </summary>
        string Sound(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            string sDisplay = "SoundCmd(";

            if (nCmd == 0xE8)
            {
                // The byte at +1 indexes the sound-effect name table directly.
                sDisplay += "PlaySound, " + GlobalShared.sSoundEffect[nData[nDataCtr + 1]] + ", 80)";
            }
            else if (nCmd == 0xE9)
            {
                // E9 takes the sound number from a memory slot, so the slot byte is widened the
                // same way as other memory operands.
                sDisplay += "PlaySound, " + GlobalShared.KnownAddr(0x7F0200U | (((uint)nData[nDataCtr + 1]) << 1)) + ", 80)";
            }
            else if (nCmd == 0xEA)
            {
                sDisplay += "PlaySong, ";
                // The song byte sits right after the opcode, so the unshifted offset is passed.
                sDisplay = DisplayMusic(nData, nDataCtr, sDisplay);
                sDisplay += ")";
            }
            else if (nCmd == 0xEB)
            {
                sDisplay += "SongVol, " + SNES.HexStr(nData[nDataCtr + 1]) + ", " + SNES.HexStr(nData[nDataCtr + 2]) + ")";
            }
            else if (nCmd == 0xEC)
            {
                // For EC, the byte at +1 is a subcommand, and its own arguments start at +2.
                switch (nData[nDataCtr + 1])
                {
                    case 17:
                        {
                            sDisplay += "PlaySong, ";
                            // Passing nDataCtr + 1 makes DisplayMusic read the song at +2, just
                            // past the subcommand.
                            sDisplay = DisplayMusic(nData, (ushort)(nDataCtr + 1), sDisplay);
                            sDisplay += ")";
                        }
                        break;
                    case 20:
                        {
                            sDisplay += "InterruptSong, ";
                            sDisplay = DisplayMusic(nData, (ushort)(nDataCtr + 1), sDisplay);
                            sDisplay += ")";
                        }
                        break;
                    // 24 and 25 share one display and differ only in the subcommand byte.
                    case 24:
                    case 25:
                        {
                            sDisplay += "PlaySound, " + SNES.HexStr(nData[nDataCtr + 2]) + ", " + SNES.HexStr(nData[nDataCtr + 3]) + ")";
                        }
                        break;
                    case 130:
                        {
                            sDisplay += "SoundVol, " + SNES.HexStr(nData[nDataCtr + 2]) + ", " + SNES.HexStr(nData[nDataCtr + 3]) + ")";
                        }
                        break;
                    case 131:
                        {
                            sDisplay += "Unknown, " + SNES.HexStr(nData[nDataCtr + 2]) + ", " + SNES.HexStr(nData[nDataCtr + 3]) + ")";
                        }
                        break;
                    case 133:
                    case 134:
                        {
                            sDisplay += "SongSpeed, " + SNES.HexStr(nData[nDataCtr + 2]) + ", " + SNES.HexStr(nData[nDataCtr + 3]) + ")";
                        }
                        break;
                    case 136:
                        {
                            sDisplay += "ChangeSongState)";
                        }
                        break;
                    case 240:
                        {
                            sDisplay += "SongToSilence)";
                        }
                        break;
                    case 242:
                        {
                            sDisplay += "SoundToSilence)";
                        }
                        break;
                }
            }
            return sDisplay;
        }

        string ScrollScreen(byte[] nData, ushort nDataCtr)
        {
            return "ScrollScreen(" + SNES.HexStr(nData[nDataCtr + 1]) + ", " + SNES.HexStr(nData[nDataCtr + 2]) + ")";
        }

        /// <summary>
        /// Reads a 16-bit value from +1 and +2 through SNES.GetShort, then single bytes at +3 and
        /// +4.
        /// </summary>
        string ScrollLayers(byte[] nData, ushort nDataCtr)
        {
            return "ScrollLayers(" + SNES.HexStr(SNES.GetShort(nData, (nDataCtr + 1))) + ", " + SNES.HexStr(nData[nDataCtr + 3]) + ", " + SNES.HexStr(nData[nDataCtr + 4]) + ")";
        }

        /// <summary>
        /// Reads seven argument bytes, +1 through +7. The loop writes the first six with trailing
        /// commas.
        /// </summary>
        string CopyTiles(byte[] nData, ushort nDataCtr)
        {
            string sDisplay = "CopyTiles(";
            byte nLoop;
            for (nLoop = 1; nLoop < 7; nLoop++)
            {
                sDisplay += SNES.HexStr(nData[nDataCtr + nLoop]) + ", ";
            }
            // When the loop ends, nLoop is 7, so this writes the seventh byte and closes the list.
            sDisplay += SNES.HexStr(nData[nDataCtr + nLoop]) + ")";

            return sDisplay;
        }

        /// <summary>
        /// Any nonzero byte at +1 shows as On.
        /// </summary>
        string Explore(byte[] nData, ushort nDataCtr)
        {
            string sDisplay = "ExploreMode ";
            if (nData[nDataCtr + 1] == 0)
            {
                sDisplay += "Off";
            }
            else
            {
                sDisplay += "On";
            }

            return sDisplay;
        }

        /// <summary>
        /// All four arguments are memory slots and are widened the same way.
        /// </summary>
        string ChangeLocFromMem(byte[] nData, ushort nDataCtr)
        {
            return "ChangeLocation(" + GlobalShared.KnownAddr(0x7F0200U | (((uint)nData[nDataCtr + 1]) << 1)) + ", " +
                GlobalShared.KnownAddr(0x7F0200U | (((uint)nData[nDataCtr + 2]) << 1)) + ", " +
                GlobalShared.KnownAddr(0x7F0200U | (((uint)nData[nDataCtr + 3]) << 1)) + ", " +
                GlobalShared.KnownAddr(0x7F0200U | (((uint)nData[nDataCtr + 4]) << 1)) + ")";
        }

        /// <summary>
        /// The 16-bit word at +1 packs a 9-bit location number and a 7-bit value. The location is
        /// shown with three hex digits, followed by x at +3, y at +4 and the packed value.
        /// </summary>
        string ChangeLoc(byte[] nData, ushort nDataCtr)
        {
            ushort nLoc = SNES.GetShort(nData, nDataCtr + 1);
            // The low nine bits give the location, 0 to 0x1FF. For example, 0x0A05 gives location
            // 0x005.
            uint nMap = nLoc & 0b1_1111_1111U;
            // The top seven bits shifted down by 9 give the second value. The same 0x0A05 gives
            // 0x0A05 >> 9 = 5.
            byte nLayer1Prop = (byte)((nLoc & 0b1111_1110_0000_0000U) >> 9);
            
            return "ChangeLocation(Loc "+SNES.HexStr(nMap, 3)+", x" + SNES.HexStr(nData[nDataCtr + 3]) + ", y" + SNES.HexStr(nData[nDataCtr + 4]) + ", " + SNES.HexStr(nLayer1Prop) + ")";
        }

        string PartyFollow(byte[] nData, ushort nDataCtr)
        {
            return "PartyFollow";
        }

        /// <summary>
        /// Six argument bytes are shown as three x, y pairs in order.
        /// </summary>
        string MoveParty(byte[] nData, ushort nDataCtr)
        {
            return "MoveParty(x" + SNES.HexStr(nData[nDataCtr + 1]) + ", y" + SNES.HexStr(nData[nDataCtr + 2]) + ", x"
                + SNES.HexStr(nData[nDataCtr + 3]) + ", y" + SNES.HexStr(nData[nDataCtr + 4]) + ", x" + SNES.HexStr(nData[nDataCtr + 5])
                + ", y" + SNES.HexStr(nData[nDataCtr + 6]) + ")";
        }

        string Battle(byte[] nData, ushort nDataCtr)
        {
            return "Battle(" + SNES.HexStr(nData[nDataCtr + 1]) + ", " + SNES.HexStr(nData[nDataCtr + 2]) + ")";
        }

        /// <summary>
        /// The byte at +1 picks an item name, and the byte at +2 is the memory slot shown as the
        /// result.
        /// </summary>
        string ItemGetAmount(byte[] nData, ushort nDataCtr)
        {
            return "GetItemAmount(\"" + GlobalShared.GetStrFromGroup(StrRecType.ItemNames, nData[nDataCtr + 1]) + "\", " + GlobalShared.KnownAddr(0x7F0200U | (((uint)nData[nDataCtr + 2]) << 1)) + ")";
        }

        /// <summary>
        /// The byte at +1 is cast to CharArg. An enum value with no named member turns into its
        /// number as text.
        /// </summary>
        string ItemEquip(byte[] nData, ushort nDataCtr)
        {
            return "Equip(" + ((CharArg)nData[nDataCtr + 1]).ToString() + ", \"" + GlobalShared.GetStrFromGroup(StrRecType.ItemNames, nData[nDataCtr + 2]) + "\")";
        }

        /// <summary>
        /// The opcode picks the action, and the byte at +1 names the member through CharArg.
        /// </summary>
        string PartyManip(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            string sCharName = ((CharArg)nData[nDataCtr + 1]).ToString();

            string sDisplay = "PartyManip(" + sCharName;

            // Only D0, D1, D3, D4 and D6 add an action and the closing parenthesis. These are the
            // only opcodes either table maps here.
            if (nCmd == 0xD0)
            {
                sDisplay += ", AddReserve)";
            }
            else if (nCmd == 0xD1)
            {
                sDisplay += ", Remove)";
            }
            else if (nCmd == 0xD3)
            {
                sDisplay += ", AddActive)";
            }
            else if (nCmd == 0xD4)
            {
                sDisplay += ", ToReserve)";
            }
            else if (nCmd == 0xD6)
            {
                sDisplay += ", RemoveActive)";
            }

            return sDisplay;
        }

        /// <summary>
        /// D2 asks whether the member is active, and any other mapped opcode (CF) asks whether they
        /// are recruited. The suffix is joined straight onto the member name.
        /// </summary>
        string PartyCheck(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            string sChar = ((CharArg)nData[nDataCtr + 1]).ToString();

            string sDisplay = "If(" + sChar;

            if (nCmd == 0xD2)
            {
                sDisplay += "IsActive)";
            }
            else
            {
                sDisplay += "IsRecruited)";
            }

            return sDisplay;
        }

        /// <summary>
        /// CD adds and any other mapped opcode (CE) subtracts. The amount is a 16-bit value read
        /// from +1 and +2.
        /// </summary>
        string Gold(byte[] nData, ushort nDataCtr)
        {
            byte nCmdByte = nData[nDataCtr];
            string sDisplay = "Gold ";

            if (nCmdByte == 0xCD)
            {
                sDisplay += "+= ";
            }
            else
            {
                sDisplay += "-= ";
            }

            sDisplay += SNES.HexStr(SNES.GetShort(nData, nDataCtr + 1));

            return sDisplay;
        }

        /// <summary>
        /// Compares against a 16-bit amount read from +1 and +2.
        /// </summary>
        private string GoldCheck(byte[] nData, ushort nDataCtr)
        {
            return "If(Gold >= " + SNES.HexStr(SNES.GetShort(nData, nDataCtr + 1)) + ")";
        }

        /// <summary>
        /// CA adds the item, and any other mapped opcode (CB) removes it. The byte at +1 picks the
        /// item name.
        /// </summary>
        string Item(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            string sDisplay = "Item(";

            if (nCmd == 0xCA)
            {
                sDisplay += "Add";
            }
            else
            {
                sDisplay += "Sub";
            }

            sDisplay += ", \"" + GlobalShared.GetStrFromGroup(StrRecType.ItemNames, nData[nDataCtr + 1]) + "\")";

            return sDisplay;
        }

        private string ItemCheck(byte[] nData, ushort nDataCtr)
        {
            return "If(HasItem \"" + GlobalShared.GetStrFromGroup(StrRecType.ItemNames, nData[nDataCtr + 1]) + "\")";
        }

        /// <summary>
        /// Decodes one selector byte at +1 by ranges. The tests run in order, so the two ranges are
        /// checked before the final odd/even test.
        /// </summary>
        string SpecialDlg(byte[] nData, ushort nDataCtr)
        {
            string sDisplay = "SpecialDlg ";

            byte nArgument = 0;

            if (nData[nDataCtr + 1] == 0)
            {
                sDisplay += "SwitchChars";
            }
            else if (nData[nDataCtr + 1] > 127 && nData[nDataCtr + 1] < 192)
            {
                nArgument = (byte)(nData[nDataCtr + 1] & 63);
                
                sDisplay += "Store {" + SNES.HexStr(nArgument);
                if (nArgument == 0x16)
                {
                    sDisplay += " Fiona's Shrine";
                }
                sDisplay += "}";
            }
            else if (nData[nDataCtr + 1] > 191 && nData[nDataCtr + 1] < 200)
            {
                nArgument = (byte)(nData[nDataCtr + 1] & 63);

                sDisplay += "Name" + ((CharArg)nArgument).ToString();
            }
            else if ((nData[nDataCtr + 1] & 1) == 1)
            {
                sDisplay += "Load";
            }
            else
            {
                sDisplay += "Save";
            }

            return sDisplay;
        }

        string ItemFromMem(byte[] nData, ushort nDataCtr)
        {
            return "AddItem(" + GlobalShared.KnownAddr(0x7F0200U | (((uint)nData[nDataCtr + 1]) << 1)) + ")";
        }

        /// <summary>
        /// Shows a text-box position from the opcode, two mode fields from the byte at +2, and the
        /// string picked by the byte at +1.
        /// </summary>
        string TextboxDec(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            // The low two bits and the next two bits are separate fields. For example, 0x0E gives
            // nCMode1 = 2 and nCMode2 = 3, and nCMode2 is written first.
            byte nCMode1 = (byte)(nData[nDataCtr + 2] & 0b0000_0011);
            byte nCMode2 = (byte)((nData[nDataCtr + 2] & 0b0000_1100) >> 2);

            string sDisplay = "DecBox(";
            // Only C0, C3 and C4 add a position word. These are the only opcodes mapped here.
            if (nCmd == 0xC0)
            {
                sDisplay += "Auto, ";
            }
            else if (nCmd == 0xC3)
            {
                sDisplay += "Top, ";
            }
            else if (nCmd == 0xC4)
            {
                sDisplay += "Bottom, ";
            }
            // The string index is a single byte looked up through the calling form's StrRec.
            sDisplay += SNES.HexStr(nCMode2) + ", " + SNES.HexStr(nCMode1) + ", \"" + LEEForm.StrRec.GetString(nData[nDataCtr+1]) + "\")";

            return sDisplay;
        }

        /// <summary>
        /// Like TextboxDec, but with no mode byte. BB, C1 and C2 pick the position, and the byte at
        /// +1 picks the string.
        /// </summary>
        string Textbox(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            string sDisplay = "Textbox(";
            if (nCmd == 0xBB)
            {
                sDisplay += "Auto, \"";
            }
            else if (nCmd == 0xC1)
            {
                sDisplay += "Top, \"";
            }
            else if (nCmd == 0xC2)
            {
                sDisplay += "Bottom, \"";
            }
            sDisplay += LEEForm.StrRec.GetString(nData[nDataCtr+1]) + "\")";

            return sDisplay;
        }

        /// <summary>
        /// Reads a 24-bit pointer from +1 through +3 and shows it with six hex digits.
        /// </summary>
        string StrIndex(byte[] nData, ushort nDataCtr)
        {
            uint nStrPtr = SNES.GetInt24(nData, nDataCtr + 1);

            string sDisplay = "StringIndex(" + SNES.HexStr(nStrPtr, 6) + ")";
            uint nStrOffset = SNES.GetFileOffset(nStrPtr);

            return sDisplay;
        }

        /// <summary>
        /// AF shows Once and any other mapped opcode (B0) shows Infinite.
        /// </summary>
        string Controllable(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            string sDisplay = "Controllable(";

            if (nCmd == 0xAF)
            {
                sDisplay += "Once)";
            }
            else
            {
                sDisplay += "Infinite)";
            }

            return sDisplay;
        }

        string AnimationReset(byte[] nData, ushort nDataCtr)
        {
            return "AnimationReset";
        }

        /// <summary>
        /// Turns the opcode into a wait length and shows it with three decimals, followed by a
        /// quarter of that value in parentheses.
        /// </summary>
        string Pause(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            float time = (float)0;
            if (nCmd == 0xAD)
            {
                // Only AD reads an argument, its byte times 0.0625. For example, 0x10 gives 1.000,
                // and the second value is 0.250.
                time = (float)nData[nDataCtr + 1] * 0.0625f;
            }
            else if (nCmd == 0xB9)
            {
                time = (float)0.25;
            }
            else if (nCmd == 0xBA)
            {
                time = (float)0.5;
            }
            else if (nCmd == 0xBC)
            {
                time = (float)1;
            }
            else if (nCmd == 0xBD)
            {
                time = (float)2;
            }

            float timeSec = time * (float)0.25;

            return "Pause(" + time.ToString("F03") + ")   (" + timeSec.ToString("F03") + ")";
        }

        /// <summary>
        /// Builds three parts from the opcode. AA, AB, AC and B7 read their second part from +1, B3
        /// and B4 use 00 and 01, and only B7 reads a third part from +2.
        /// </summary>
        string Animation(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            string sDisplay = "Animation(";
            if (nCmd == 0xAA || nCmd == 0xB3 || nCmd == 0xB4)
            {
                sDisplay += "Normal, ";
            }
            else if (nCmd == 0xAC)
            {
                sDisplay += "Static, ";
            }
            else if (nCmd == 0xAB || nCmd == 0xB7)
            {
                sDisplay += "Loop, ";
            }

            if (nCmd == 0xAA || nCmd == 0xAB || nCmd == 0xAC || nCmd == 0xB7)
            {
                sDisplay += SNES.HexStr(nData[nDataCtr + 1]) + ", ";
            }
            else if (nCmd == 0xB3)
            {
                sDisplay += "00, ";
            }
            else if (nCmd == 0xB4)
            {
                sDisplay += "01, ";
            }

            // The third part comes from the opcode, except for B7: AB gives 01 and all other
            // opcodes give 00. For example, B7 with bytes 05 and 03 shows "Animation(Loop, 05,
            // 03)".
            if (nCmd == 0xB7)
            {
                sDisplay += SNES.HexStr(nData[nDataCtr + 2]) + ")";
            }
            else if (nCmd == 0xAB)
            {
                sDisplay += "01)";
            }
            else
            {
                sDisplay += "00)";
            }

            return sDisplay;
        }

        /// <summary>
        /// A8 names an object and A9 names a party member.
        /// </summary>
        string FacingObj(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            string sDisplay = "Facing(";
            if (nCmd == 0xA8)
            {
                sDisplay += "Obj";
            }
            else
            {
                sDisplay += "PC";
            }
            // The object byte is shifted right one bit before display, so 0x0A shows as 05. The
            // same halving is used by every handler here that shows an object number.
            sDisplay += SNES.HexStr((byte)(nData[nDataCtr + 1] >> 1)) + ")";

            return sDisplay;
        }

        string FacingFromMem(byte[] nData, ushort nDataCtr)
        {
            // A slot byte b becomes 0x7F0200 | (b << 1). For example, 0x10 gives 0x7F0220. The
            // shifted byte reaches at most 0x1FE, so it never touches the 0x200 bit.
            uint nMem = 0x7F0200U | (uint)(nData[nDataCtr + 1] << 1);
            return "Facing(" + GlobalShared.KnownAddr(nMem) + ")";
        }

        string VectorMoveFromMem(byte[] nData, ushort nDataCtr)
        {
            return "VectorMove(" + GlobalShared.KnownAddr(0x7F0200U | (uint)(nData[nDataCtr + 1] << 1)) + ", " + GlobalShared.KnownAddr(0x7F0200U | (uint)(nData[nDataCtr + 2] << 1)) + ")";
        }

        /// <summary>
        /// The first two bytes are memory slots, and the third byte is shown raw.
        /// </summary>
        string MoveTowardsCoordsFromMem(byte[] nData, ushort nDataCtr)
        {
            return "MoveTowardCoords(" + GlobalShared.KnownAddr(0x7F0200U | (uint)(nData[nDataCtr + 1] << 1)) + ", " + GlobalShared.KnownAddr(0x7F0200U | (uint)(nData[nDataCtr + 2] << 1)) +
                ", " + SNES.HexStr(nData[nDataCtr + 3]) + ")";
        }


        /// <summary>
        /// Each coordinate byte is shifted left four bits and shown with three digits. For example,
        /// 0x12 becomes 0x120.
        /// </summary>
        string MoveTowardsCoords(byte[] nData, ushort nDataCtr)
        {
            return "MoveTowardCoords(" + SNES.HexStr((uint)(nData[nDataCtr + 1] << 4), 3) + ", " + SNES.HexStr((uint)(nData[nDataCtr + 2] << 4), 3) +
                ", " + SNES.HexStr(nData[nDataCtr + 3]) + ")";
        }

        /// <summary>
        /// The lowest opcode bit picks the target type: even opcodes (98, 9E, A2) name an object
        /// and odd ones name a party member. The next argument appears only for the Normal forms.
        /// </summary>
        static string MoveToward(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            string sDisplay = "MoveToward(";

            if ((nCmd & 0b1) == 0)
            {
                sDisplay += "Obj";
            }
            else
            {
                sDisplay += "PC";
            }

            sDisplay += SNES.HexStr((byte)(nData[nDataCtr + 1] >> 1)) + ", ";

            // 98, 99, A2 and A3 read an extra byte at +2. 9E and 9F read no extra byte and show
            // Vector.
            if (nCmd == 0x98 || nCmd == 0x99 || nCmd == 0xA2 || nCmd == 0xA3)
            {
                sDisplay += SNES.HexStr(nData[nDataCtr + 2]) + ", Normal)";
            }
            else
            {
                sDisplay += "Vector)";
            }

            return sDisplay;
        }

        /// <summary>
        /// Both coordinates come from memory slots. 97 shows Static and A1 shows Animated.
        /// </summary>
        string MoveSpriteFromMem(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            string sDisplay = "MoveSprite(" + GlobalShared.KnownAddr(0x7F0200U | (uint)(nData[nDataCtr + 1] << 1)) + ", " + GlobalShared.KnownAddr(0x7F0200U | (uint)(nData[nDataCtr + 2] << 1));
            if (nCmd == 0x97)
            {
                sDisplay += ", Static)";
            }
            else
            {
                sDisplay += ", Animated)";
            }

            return sDisplay;
        }

        /// <summary>
        /// Same layout as MoveSpriteFromMem but with literal bytes. 96 shows Static and A0 shows
        /// Animated.
        /// </summary>
        string MoveSprite(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            string sDisplay = "MoveSprite(" + SNES.HexStr(nData[nDataCtr + 1]) + ", " + SNES.HexStr(nData[nDataCtr + 2]);
            if (nCmd == 0x96)
            {
                sDisplay += ", Static)";
            }
            else
            {
                sDisplay += ", Animated)";
            }

            return sDisplay;
        }

        /// <summary>
        /// Shows a scaled speed in decimal, a halved facing byte, and change for 92 or same for 9C.
        /// </summary>
        string VectorMove(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            // The speed byte times 1.406 is truncated when cast to ushort. For example, 0x40 (64)
            // gives 89.98, which shows as 89.
            uint nSpeed = (ushort)((float)(nData[nDataCtr + 1]) * 1.406);
            byte nFacing = (byte)(nData[nDataCtr + 2] >> 1);

            string sDisplay = "VectorMove(" + nSpeed.ToString() + ", " + SNES.HexStr(nFacing);
            if (nCmd == 0x92)
            {
                sDisplay += ", change)";
            }
            else
            {
                sDisplay += ", same)";
            }

            return sDisplay;
        }

        /// <summary>
        /// The first test picks the target type and the second picks the follow mode.
        /// </summary>
        string ObjFollow(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            string sDisplay = "ObjFollow(";

            // 94 and B5 name an object. All other mapped opcodes (8F, 95, B6) name a party member.
            if (nCmd == 0x94 || nCmd == 0xB5)
            {
                sDisplay += "Obj";
            }
            else
            {
                sDisplay += "PC";
            }

            sDisplay += SNES.HexStr((byte)(nData[nDataCtr + 1] >> 1)) + ", ";

            // 94 and 95 follow once, 8F is Distant, and B5 and B6 fall through to Infinite.
            if (nCmd == 0x94 || nCmd == 0x95)
            {
                sDisplay += "Once)";
            }
            else if (nCmd == 0x8F)
            {
                sDisplay += "Distant)";
            }
            else
            {
                sDisplay += "Infinite)";
            }

            return sDisplay;
        }

        string SpritePriority(byte[] nData, ushort nDataCtr)
        {
            return "SpritePriority(" + SNES.HexStr(nData[nDataCtr + 1]) + ")";
        }

        string SetObjCoordFromMem(byte[] nData, ushort nDataCtr)
        {
            return "SetObjectCoord(" + GlobalShared.KnownAddr(0x7F0200U | (uint)(nData[nDataCtr + 1] << 1)) + ", " + GlobalShared.KnownAddr(0x7F0200U | (uint)(nData[nDataCtr + 2] << 1)) + ")";
        }

        /// <summary>
        /// Both forms end up at the same scale. 8B takes coordinate bytes and shifts them left four
        /// bits, and 8D takes 16-bit values and shifts them right four bits.
        /// </summary>
        string SetObjCoord(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            uint nX = 0;
            uint nY = 0;

            // For 8D, a word of 0x0A05 becomes 0x0A0. For 8B, a byte of 0x0A gives the same 0x0A0.
            // Both are shown with three digits.
            if (nCmd == 0x8D)
            {
                nX = (uint)(SNES.GetShort(nData, nDataCtr + 1) >> 4);
                nY = (uint)(SNES.GetShort(nData, nDataCtr + 3) >> 4);
            }
            else
            {
                nX = (uint)nData[nDataCtr + 1] << 4;
                nY = (uint)nData[nDataCtr + 2] << 4;
            }

            return "SetObjectCoord(" + SNES.HexStr(nX, 3) + ", " + SNES.HexStr(nY, 3) + ")";
        }

        string SpeedFromMem(byte[] nData, ushort nDataCtr)
        {
            return "Speed(" + GlobalShared.KnownAddr(0x7F0200U | (uint)(nData[nDataCtr + 1] << 1)) + ")";
        }

        string Speed(byte[] nData, ushort nDataCtr)
        {
            return "Speed(" + SNES.HexStr(nData[nDataCtr + 1]) + ")";
        }

        /// <summary>
        /// The mode byte at +1 decides how many argument bytes follow and how they are shown. Every
        /// mode, including the undocumented note, is closed by the same final parenthesis.
        /// </summary>
        string MemCpy88(byte[] nData, ushort nDataCtr)
        {
            string sDisplay = "MemCpy88(";

            int nLoop;

            if (nData[nDataCtr + 1] == 0x00)
            {
                sDisplay += SNES.HexStr(nData[nDataCtr + 1]);
            }
            else if (nData[nDataCtr + 1] == 0x20 || nData[nDataCtr + 1] == 0x30)
            {
                sDisplay += SNES.HexStr(nData[nDataCtr + 1]) + ", " + SNES.HexStr(nData[nDataCtr + 2]) + ", " + SNES.HexStr(nData[nDataCtr + 3]);
            }
            else if ((nData[nDataCtr + 1] & 0b1111_0000) == 0x40 || (nData[nDataCtr + 1] & 0b1111_0000) == 0x50)
            {
                sDisplay += SNES.HexStr(nData[nDataCtr + 1]) + ", " + SNES.HexStr(nData[nDataCtr + 2]) + ", " + SNES.HexStr(nData[nDataCtr + 3]) +
                    ", " + SNES.HexStr(nData[nDataCtr + 4]);
            }
            else if ((nData[nDataCtr + 1] & 0b1111_0000) == 0x80)
            {
                // For high nibble 8, the byte at +3 is shown, and a list starts at +4. The byte at
                // +2 is not displayed, but it sets how far the list runs.
                sDisplay += SNES.HexStr(nData[nDataCtr + 1]) + ", " + SNES.HexStr(nData[nDataCtr + 3]) + ", { " + SNES.HexStr(nData[nDataCtr + 4]);
                // The loop continues while nLoop < 2 + the byte at +2. For example, a value of 6
                // adds bytes +5, +6 and +7, so the list holds four bytes starting at +4.
                for (nLoop = 5; nLoop < 1 + nData[nDataCtr + 2] + 1; nLoop++)
                {
                    sDisplay += ", " + SNES.HexStr(nData[nDataCtr + nLoop]);
                }
                sDisplay += " }";
            }
            else
            {
                sDisplay += "Undocumented Command88 Mode: " + SNES.HexStr(nData[nDataCtr + 1]);
            }

            sDisplay += ")";

            return sDisplay;
        }

        string ScriptSpeed(byte[] nData, ushort nDataCtr)
        {
            return "ScriptSpeed(" + SNES.HexStr(nData[nDataCtr + 1]) + ")";
        }

        /// <summary>
        /// Bit 0 of the byte at +1 picks Solid or Ethereal, and bit 1 picks Pushable or Immovable.
        /// The two bits are independent.
        /// </summary>
        string SolidityProps(byte[] nData, ushort nDataCtr)
        {
            string sDisplay = "SolidityProps(";
            if ((nData[nDataCtr + 1] & 1) == 1)
            {
                sDisplay += "Solid, ";
            }
            else
            {
                sDisplay += "Ethereal, ";
            }

            if ((nData[nDataCtr + 1] & 2) == 2)
            {
                sDisplay += "Pushable)";
            }
            else
            {
                sDisplay += "Immovable)";
            }
            return sDisplay;
        }

        /// <summary>
        /// The byte at +1 is shown in hex and also names the enemy from the Enemies group. The low
        /// seven bits of the byte at +2 are shown next, and its top bit picks Static or Normal.
        /// </summary>
        private string LoadEnemy(byte[] nData, ushort nDataCtr)
        {
            string sDisplay = "LoadEnemy({" + SNES.HexStr(nData[nDataCtr + 1]) + "} " + GlobalShared.GetStrFromGroup(StrRecType.Enemies, nData[nDataCtr + 1]) +
                ", " + SNES.HexStr((byte)(nData[nDataCtr + 2] & 127)) + ", ";
                

            if ((nData[nDataCtr + 2] & 128) == 128)
            {
                sDisplay += "Static)";
            }
            else
            {
                sDisplay += "Normal)";
            }
            return sDisplay;
        }

        /// <summary>
        /// The byte at +1 indexes GlobalShared.sNPC directly.
        /// </summary>
        private string LoadNPC(byte[] nData, ushort nDataCtr)
        {
            return "LoadNPC " + GlobalShared.sNPC[nData[nDataCtr + 1]];
        }

        private string RandomNum(byte[] nData, ushort nDataCtr)
        {
            return "RandomNum(" + GlobalShared.KnownAddr(0x7F0200U | (uint)(nData[nDataCtr + 1] << 1)) + ")";
        }

        string DrawStatusObj(byte[] nData, ushort nDataCtr)
        {
            return "DrawStatus(Index " + SNES.HexStr(nData[nDataCtr + 1]) + ")";
        }

        /// <summary>
        /// Shows four argument bytes raw. Jump shows three.
        /// </summary>
        string Jump7B(byte[] nData, ushort nDataCtr)
        {
            return "Jump7B(" + SNES.HexStr(nData[nDataCtr + 1]) + ", " + SNES.HexStr(nData[nDataCtr + 2]) + ", " + SNES.HexStr(nData[nDataCtr + 3]) + ", " + SNES.HexStr(nData[nDataCtr + 4]) + ")";
        }

        string Jump(byte[] nData, ushort nDataCtr)
        {
            return "Jump(" + SNES.HexStr(nData[nDataCtr + 1]) + ", " + SNES.HexStr(nData[nDataCtr + 2]) + ", " + SNES.HexStr(nData[nDataCtr + 3]) + ")";
        }

        /// <summary>
        /// The slot at +2 is the target and the byte at +1 is the shift count. The opcode picks the
        /// direction and the One/Two suffix.
        /// </summary>
        string BitShift(byte[] nData, ushort nDataCtr)
        {
            byte nCmdByte = nData[nDataCtr];
            string sDisplay;

            sDisplay = GlobalShared.KnownAddr(0x7F0200U | ((uint)nData[nDataCtr + 2] << 1));

            // 6D and 6E shift left, 6F and 70 shift right. 6D and 6F get "(One)" and 6E and 70 get
            // "(Two)".
            if (nCmdByte == 0x6D || nCmdByte == 0x6E)
            {
                sDisplay += " <<= ";
            }
            else if (nCmdByte == 0x6F || nCmdByte == 0x70)
            {
                sDisplay += " >>= ";
            }
            sDisplay += SNES.HexStr(nData[nDataCtr + 1]);

            if (nCmdByte == 0x6D || nCmdByte == 0x6F)
            {
                sDisplay += " (One)";
            }
            else if (nCmdByte == 0x6E || nCmdByte == 0x70)
            {
                sDisplay += " (Two)";
            }

            return sDisplay;
        }

        /// <summary>
        /// Mapped only for JPN10. Both operands are memory slots, source at +1 and then +2, and the
        /// opcode picks Reset, Set or Toggle.
        /// </summary>
        string BitMathMemToMem(byte[] nData, ushort nDataCtr)
        {
            byte nCmdByte = nData[nDataCtr];
            string sDisplay;

            sDisplay = "BitMath(" + GlobalShared.KnownAddr(0x7F0200U | ((uint)nData[nDataCtr + 1] << 1)) + ", " +
                GlobalShared.KnownAddr(0x7F0200U | ((uint)nData[nDataCtr + 2] << 1));
            if (nCmdByte == 0x68)
            {
                sDisplay += ", Reset)";
            }
            else if (nCmdByte == 0x6A)
            {
                sDisplay += ", Set)";
            }
            else if (nCmdByte == 0x6C)
            {
                sDisplay += ", Toggle)";
            }

            return sDisplay;
        }

        /// <summary>
        /// The opcode range decides how the address and the bit are formed. The suffix is chosen
        /// separately from the exact opcode.
        /// </summary>
        string BitMath(byte[] nData, ushort nDataCtr)
        {
            byte nCmdByte = nData[nDataCtr];
            uint nDest = 0;
            byte nBit = 0;

            // For 63 and 64, the byte at +1 is a bit number turned into a mask.
            if (nCmdByte < 0x65)
            {
                nDest = 0x7F0200U | (((uint)nData[nDataCtr + 2]) << 1);
                nBit = (byte)(1 << nData[nDataCtr + 1]);
            }
            else if (nCmdByte < 0x67)
            {
                // For 65 and 66, bit 7 of the byte at +1 adds 0x100 to the address. C# uses only
                // the low five bits of an int shift count, so the mask ignores that bit. For
                // example, bytes 0x83 and 0x40 give address 0x7F0140 and mask 0x08.
                nDest = 0x7F0000U | (((uint)nData[nDataCtr + 2])) | ((nData[nDataCtr + 1] & 0b1000_0000U) << 1);
                nBit = (byte)(1 << (nData[nDataCtr + 1]));
            }
            else
            {
                nDest = 0x7F0200U | (((uint)nData[nDataCtr + 2]) << 1);
                nBit = nData[nDataCtr + 1];
            }

            string sDisplay = "BitMath(" + GlobalShared.KnownAddr(nDest) + ", " + SNES.HexStr(nBit) + ", ";

            // 64, 66 and 67 reset, 6B toggles, and the remaining mapped opcodes (63, 65, 69) set.
            if (nCmdByte == 0x64 || nCmdByte == 0x66 || nCmdByte == 0x67)
            {
                sDisplay += "Reset)";
            }
            else if (nCmdByte == 0x6B)
            {
                sDisplay += "Toggle)";
            }
            else
            {
                sDisplay += "Set)";
            }
            return sDisplay;
        }

        /// <summary>
        /// The slot at +1 is the source and the slot at +2 is the destination, which is written
        /// first. 61 and 62 subtract, and only 62 shows "(Two)".
        /// </summary>
        string ByteMathMemToMem(byte[] nData, ushort nDataCtr)
        {
            byte nCmdByte = nData[nDataCtr];
            uint nSrc = 0x7F0200U | (((uint)nData[nDataCtr + 1]) << 1);
            string sDisplay = GlobalShared.KnownAddr(0x7F0200U | ((uint)nData[nDataCtr + 2] << 1));

            if (nCmdByte == 0x61 || nCmdByte == 0x62)
            {
                sDisplay += " -= ";
            }
            else
            {
                sDisplay += " += ";
            }

            sDisplay += GlobalShared.KnownAddr(nSrc);

            if (nCmdByte == 0x62)
            {
                sDisplay += " (Two)";
            }
            else
            {
                sDisplay += " (One)";
            }

            return sDisplay;
        }

        /// <summary>
        /// The destination is shown as a raw six-digit address rather than through KnownAddr. The
        /// operand layout depends on the opcode.
        /// </summary>
        string ByteMathValToMem(byte[] nData, ushort nDataCtr)
        {
            byte nCmdByte = nData[nDataCtr];
            uint nVal = 0;
            uint nDest = 0;

            // 5B and 5F take a one-byte value at +1, with the slot at +2.
            if (nCmdByte == 0x5B || nCmdByte == 0x5F)
            {
                nVal = nData[nDataCtr + 1];
                nDest = (uint)(nData[nDataCtr + 2]) << 1 | 0x7F0200U;
            }
            else if (nCmdByte == 0x5C || nCmdByte == 0x60)
            {
                nVal = SNES.GetShort(nData, nDataCtr + 1);
                nDest = (uint)(nData[nDataCtr + 3]) << 1 | 0x7F0200U;
            }
            else
            {
                nVal = 1;
                nDest = (uint)(nData[nDataCtr + 1]) << 1 | 0x7F0200U;
            }

            string sDisplay = SNES.HexStr(nDest, 6);
            // 5F, 60, 73 and 74 subtract. For example, 0x72 with slot byte 0x10 shows "7F0220 += "
            // followed by 1 in four digits.
            if (nCmdByte == 0x5F || nCmdByte == 0x60 || nCmdByte == 0x73 || nCmdByte == 0x74)
            {
                sDisplay += " -= ";
            }
            else
            {
                sDisplay += " += ";
            }

            byte nNibbles = 2;
            // The value gets four digits for 5C, 60, 72 and 74, and two digits otherwise.
            if (nCmdByte == 0x5C || nCmdByte == 0x60 || nCmdByte == 0x72 || nCmdByte == 0x74)
            {
                nNibbles = 4;
            }
            sDisplay += SNES.HexStr(nVal, nNibbles);

            return sDisplay;
        }

        string SetStory(byte[] nData, ushort nDataCtr)
        {
            return "SetStoryline(" + SNES.HexStr(nData[nDataCtr + 1]) + ")";
        }

        /// <summary>
        /// In the US table, seven opcodes each name a fixed member. Opcodes 80 and 81, matched by
        /// masking the lowest bit, take the member from the byte at +1.
        /// </summary>
        string LoadPC(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            string sDisplay = "LoadPC ";

            // For 80 and 81, the byte at +1 picks the member in the order listed, 0 to 7.
            if (nCmd == 0x57 || (((nCmd & 0b1111_1110) == 0x80) && nData[nDataCtr + 1] == 0))
            {
                sDisplay += "Crono";
            }
            else if (nCmd == 0x5C || (((nCmd & 0b1111_1110) == 0x80) && nData[nDataCtr + 1] == 1))
            {
                sDisplay += "Marle";
            }
            else if (nCmd == 0x62 || (((nCmd & 0b1111_1110) == 0x80) && nData[nDataCtr + 1] == 2))
            {
                sDisplay += "Lucca";
            }
            else if (nCmd == 0x6A || (((nCmd & 0b1111_1110) == 0x80) && nData[nDataCtr + 1] == 3))
            {
                sDisplay += "Robo";
            }
            else if (nCmd == 0x68 || (((nCmd & 0b1111_1110) == 0x80) && nData[nDataCtr + 1] == 4))
            {
                sDisplay += "Frog";
            }
            else if (nCmd == 0x6C || (((nCmd & 0b1111_1110) == 0x80) && nData[nDataCtr + 1] == 5))
            {
                sDisplay += "Ayla";
            }
            else if (nCmd == 0x6D || (((nCmd & 0b1111_1110) == 0x80) && nData[nDataCtr + 1] == 6))
            {
                sDisplay += "Magus";
            }
            else if (((nCmd & 0b1111_1110) == 0x80) && nData[nDataCtr + 1] == 7)
            {
                sDisplay += "Epoch";
            }

            return sDisplay;
        }

        string GetStory(byte[] nData, ushort nDataCtr)
        {
            return "GetStoryline(" + GlobalShared.KnownAddr(0x7F0200U | (((uint)nData[nDataCtr + 1]) << 1)) + ")";
        }

        /// <summary>
        /// A 24-bit destination comes from +1 to +3 and a 16-bit length from +4 and +5. The data
        /// list starts at +6.
        /// </summary>
        string MemCpy(byte[] nData, ushort nDataCtr)
        {
            string sDisplay = "MemCpy(" + GlobalShared.KnownAddr(SNES.GetInt24(nData, nDataCtr + 1)) + ", { ";

            ushort nOutLen = SNES.GetShort(nData, nDataCtr + 4);
            // A length of 2 shows an empty list. Otherwise the list covers +6 up to length + 3,
            // which is length − 2 bytes. For example, length 5 shows +6, +7 and +8.
            if (nOutLen != 0x02)
            {
                sDisplay += SNES.HexStr(nData[nDataCtr + 6]);
                for (uint c = 0x07; c < (uint)(nOutLen + 0x04); c++)
                {
                    sDisplay += ", " + SNES.HexStr(nData[nDataCtr + c]);
                }
            }
            sDisplay += " })";

            return sDisplay;
        }

        /// <summary>
        /// Each opcode has its own layout for the value and the address. Every opcode mapped here
        /// matches one branch.
        /// </summary>
        string AssignValToMem(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            uint nVal = 0;
            uint nMem = 0;

            // 4A and 4B give a full 24-bit address at +1 to +3 and the value at +4.
            if (nCmd == 0x4A)
            {
                nVal = nData[nDataCtr + 4];
                nMem = SNES.GetInt24(nData, nDataCtr + 1);
            }
            else if (nCmd == 0x4B)
            {
                nVal = SNES.GetShort(nData, nDataCtr + 4);
                nMem = SNES.GetInt24(nData, nDataCtr + 1);
            }
            else if (nCmd == 0x4F)
            {
                nVal = nData[nDataCtr + 1];
                nMem = (uint)((nData[nDataCtr + 2]) << 1) | 0x7F0200U;
            }
            else if (nCmd == 0x50)
            {
                nVal = SNES.GetShort(nData, nDataCtr + 1);
                nMem = (uint)((nData[nDataCtr + 3]) << 1) | 0x7F0200U;
            }
            else if (nCmd == 0x56)
            {
                nVal = nData[nDataCtr + 1];
                nMem = 0x7F0000U | SNES.GetShort(nData, nDataCtr + 2);
            }
            else if (nCmd == 0x57)
            {
                nVal = SNES.GetShort(nData, nDataCtr + 1);
                nMem = 0x7F0000U | SNES.GetShort(nData, nDataCtr + 3);
            }
            else if (nCmd == 0x75 || nCmd == 0x76)
            {
                nVal = 1;
                nMem = 0x7F0200U + (uint)((nData[nDataCtr + 1]) << 1);
            }
            else if (nCmd == 0x77 || nCmd == 0x78)
            {
                nVal = 0;
                nMem = 0x7F0200U + (uint)((nData[nDataCtr + 1]) << 1);
            }

            string sDisplay = GlobalShared.KnownAddr(nMem) + " = ";
            // The value gets four digits for 4B, 50, 57, 76 and 78, and two digits for the rest.
            if (nCmd == 0x4B || nCmd == 0x50 || nCmd == 0x57 || nCmd == 0x76 || nCmd == 0x78)
            {
                sDisplay += SNES.HexStr(nVal, 4);
            }
            else
            {
                sDisplay += SNES.HexStr(nVal, 2);
            }

            return sDisplay;
        }

        /// <summary>
        /// The opcode range picks which operand is a full address and which is a slot. The tests
        /// rely on the groups staying in ascending order.
        /// </summary>
        string AssignMemToMem(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            uint nSrc = 0;
            uint nDest = 0;

            // 48 and 49 copy from the 24-bit address at +1 into the slot at +4.
            if (nCmd < 0x4A)
            {
                nSrc = SNES.GetInt24(nData, nDataCtr + 1);
                nDest = (uint)((nData[nDataCtr + 4]) << 1) | 0x7F0200U;
            }
            else if (nCmd < 0x4E)
            {
                nSrc = (uint)((nData[nDataCtr + 4]) << 1) | 0x7F0200U;
                nDest = SNES.GetInt24(nData, nDataCtr + 1);
            }
            else if (nCmd < 0x53)
            {
                nSrc = 0x7F0200U | (uint)(nData[nDataCtr + 1] << 1);
                nDest = 0x7F0200U | (uint)(nData[nDataCtr + 2] << 1);
            }
            else if (nCmd < 0x55)
            {
                nSrc = 0x7F0000U | SNES.GetShort(nData, nDataCtr + 1);
                nDest = 0x7F0200U | (uint)(nData[nDataCtr + 3] << 1);
            }
            else
            {
                nSrc = 0x7F0200U + (uint)((nData[nDataCtr + 1]) << 1);
                nDest = 0x7F0000U + SNES.GetShort(nData, nDataCtr + 2);
            }

            string sDisplay = "Assign(" + GlobalShared.KnownAddr(nSrc) + ", " + GlobalShared.KnownAddr(nDest) + ", ";
            // The first opcode of each pair shows One and the second shows Two.
            if (nCmd == 0x48 || nCmd == 0x4C || nCmd == 0x51 || nCmd == 0x53 || nCmd == 0x58)
            {
                sDisplay += "One)";
            }
            else
            {
                sDisplay += "Two)";
            }

            return sDisplay;
        }

        string AnimationLimit(byte[] nData, ushort nDataCtr)
        {
            return "AnimationLimit(" + SNES.HexStr(nData[nDataCtr + 1]) + ")";
        }

        string ChangePalette(byte[] nData, ushort nDataCtr)
        {
            return "ChangePalette(" + SNES.HexStr(nData[nDataCtr + 1]) + ")";
        }

        string ScrollLayers2F(byte[] nData, ushort nDataCtr)
        {
            return "ScrollLayers2F(" + SNES.HexStr(nData[nDataCtr + 1]) + ", " + SNES.HexStr(nData[nDataCtr + 2]) + ")";
        }

        /// <summary>
        /// The high nibble of the byte at +1 selects the mode. The argument layout that follows
        /// depends on that mode.
        /// </summary>
        string ColorMath(byte[] nData, ushort nDataCtr)
        {
            int nLoop;
            uint nDataLen;

            string sDisplay = "ColorMath(";

            byte nMode = (byte)(nData[nDataCtr + 1] & 0b1111_0000);

            if (nMode == 0b0100_0000)
            {
                // Mode 4 uses the low three bits as a color index, from 0 to 7.
                sDisplay += "+" + GlobalShared.sColorMathColors[nData[nDataCtr + 1] & 0b000_0111];
            }
            else if (nMode == 0b0101_0000)
            {
                // Mode 5 counts the color index from the other end. For example, low bits 2 give
                // index 7 − 2 = 5.
                sDisplay += "-" + GlobalShared.sColorMathColors[7 - (nData[nDataCtr + 1] & 0b000_0111)];
            }
            else if (nMode == 0b1000_0000)
            {
                sDisplay += "=, ";
            }
            else
            {
                sDisplay += "Undocumented Color Mode: " + SNES.HexStr(nData[nDataCtr + 1]);
            }

            if (nMode == 0b0100_0000 || nMode == 0b0101_0000)
            {
                // Both indexed modes read five fields. Bytes +2 and +3 are shown whole, +4 is
                // split into two nibbles, and +5 is shown whole.
                sDisplay += ", i" + SNES.HexStr(nData[nDataCtr + 2]) + ", n" + SNES.HexStr(nData[nDataCtr + 3]) +
                    ", s" + SNES.HexStr((byte)((nData[nDataCtr + 4] & 0b1111_0000) >> 4)) + ", e" + SNES.HexStr((byte)(nData[nDataCtr + 4] & 0b0000_1111)) + ", d" + SNES.HexStr(nData[nDataCtr + 5]);
            }
            else if (nMode == 0b1000_0000)
            {
                // Mode 8 reads a 16-bit length at +3 and +4. The list runs from +5 up to length +
                // 2, which is length − 2 bytes. For example, length 4 shows +5 and +6, and a
                // length of 2 or less shows an empty list.
                nDataLen = SNES.GetShort(nData, (nDataCtr + 3));
                sDisplay += SNES.HexStr((byte)(nData[nDataCtr + 1] & 0b0000_1111)) + ", p" + SNES.HexStr((byte)((nData[nDataCtr + 2] & 0b1111_0000) >> 4)) +
                    ", s" + SNES.HexStr((byte)(nData[nDataCtr + 2] & 0b0000_1111)) + ", { ";

                uint nNumDataBytes = nDataLen + 3;
                if (nNumDataBytes > 5)
                {
                    sDisplay += SNES.HexStr(nData[nDataCtr + 5]);
                }

                for (nLoop = 6; (uint)nLoop < nNumDataBytes; nLoop++)
                {
                    sDisplay += ", " + SNES.HexStr(nData[nDataCtr + nLoop]);
                }
                sDisplay += " }";
            }
            sDisplay += ")";

            return sDisplay;
        }

        /// <summary>
        /// 2D is All. From 30 on, the same button repeats 0x0B opcodes later, so 0x31 and 0x3C are
        /// both Confirm.
        /// </summary>
        string CheckButton(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            string sDisplay = "CheckButton(";
            if (nCmd == 0x2D)
            {
                sDisplay += "All, ";
            }
            else if (nCmd == 0x30 || nCmd == 0x3B)
            {
                sDisplay += "Dash, ";
            }
            else if (nCmd == 0x31 || nCmd == 0x3C)
            {
                sDisplay += "Confirm, ";
            }
            else if (nCmd == 0x32 || nCmd == 0x3D)
            {
                sDisplay += "Cancel, ";
            }
            else if (nCmd == 0x33 || nCmd == 0x3E)
            {
                sDisplay += "Map, ";
            }
            else if (nCmd == 0x34 || nCmd == 0x3F)
            {
                sDisplay += "A, ";
            }
            else if (nCmd == 0x35 || nCmd == 0x40)
            {
                sDisplay += "B, ";
            }
            else if (nCmd == 0x36 || nCmd == 0x41)
            {
                sDisplay += "X, ";
            }
            else if (nCmd == 0x37 || nCmd == 0x42)
            {
                sDisplay += "Y, ";
            }
            else if (nCmd == 0x38 || nCmd == 0x43)
            {
                sDisplay += "L, ";
            }
            else if (nCmd == 0x39 || nCmd == 0x44)
            {
                sDisplay += "R, ";
            }
            else if (nCmd == 0x3A || nCmd == 0x45)
            {
                sDisplay += "Select, ";
            }

            // Opcodes above 3A show SinceLastCheck and the rest show Current. 2D therefore shows
            // as Current.
            if (nCmd > 0x3A)
            {
                sDisplay += "SinceLastCheck)";
            }
            else
            {
                sDisplay += "Current)";
            }

            return sDisplay;
        }

        string Command2C(byte[] nData, ushort nDataCtr)
        {
            return "Command2C(" + SNES.HexStr(nData[nDataCtr + 1]) + ", " + SNES.HexStr(nData[nDataCtr + 2]) + ")";
        }

        /// <summary>
        /// Reads no arguments. 2A, 2B and 32 set the fixed masks 04, 08 and 10 at one address.
        /// </summary>
        string BitMath7E0154(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            string sDisplay = "BitMath(" + GlobalShared.KnownAddr(0x7E0154U) + ", ";
            if (nCmd == 0x2A)
            {
                sDisplay += "04";
            }
            else if (nCmd == 0x2B)
            {
                sDisplay += "08";
            }
            else if (nCmd == 0x32)
            {
                sDisplay += "10";
            }

            sDisplay += ", Set)";

            
            return sDisplay;
        }

        string AsciiString(byte[] nData, ushort nDataCtr)
        {
            return "AsciiString " + SNES.HexStr(nData[nDataCtr + 1]);
        }

        /// <summary>
        /// The object byte is halved before display.
        /// </summary>
        string CheckInBattle(byte[] nData, ushort nDataCtr)
        {
            return "IfInBattle(Obj" + SNES.HexStr((byte)(nData[nDataCtr + 1] >> 1)) + ")";
        }

        string CheckDrawn(byte[] nData, ushort nDataCtr)
        {
            return "IfDrawn(Obj" + SNES.HexStr((byte)(nData[nDataCtr + 1] >> 1)) + ")";
        }

        /// <summary>
        /// 23 names an object and 24 names a party member. The slot at +2 is shown after the halved
        /// object number.
        /// </summary>
        string GetObjFacing(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            string sDisplay = "GetObjectFacing(";
            if (nCmd == 0x23)
            {
                sDisplay += "Obj";
            }
            else
            {
                sDisplay += "PC";
            }
            sDisplay += SNES.HexStr((byte)(nData[nDataCtr + 1] >> 1)) + ", " +
                GlobalShared.KnownAddr(0x7F0200U | (uint)(nData[nDataCtr + 2] << 1)) + ")";

            return sDisplay;
        }

        /// <summary>
        /// 21 names an object and 22 names a party member. The slots at +2 and +3 follow.
        /// </summary>
        string GetObjCoord(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            string sDisplay = "GetObjectCoord(";
            if (nCmd == 0x21)
            {
                sDisplay += "Obj";
            }
            else
            {
                sDisplay += "PC";
            }
            sDisplay += SNES.HexStr((byte)(nData[nDataCtr + 1] >> 1)) + ", " +
                GlobalShared.KnownAddr(0x7F0200U | (uint)(nData[nDataCtr + 2] << 1)) + ", " +
                GlobalShared.KnownAddr(0x7F0200U | (uint)(nData[nDataCtr + 3] << 1)) + ")";

            return sDisplay;
        }

        string GetPC(byte[] nData, ushort nDataCtr)
        {
            uint nMem = 0x7F0200U | (uint)(nData[nDataCtr + 1] << 1);

            return "GetPC1(" + GlobalShared.KnownAddr(nMem) + ")";
        }

        /// <summary>
        /// The digit count comes from the opcode: (0x1A − 0x19) × 2 = 2 and (0x1B − 0x19) × 2 = 4.
        /// Only the single byte at +1 is read in both cases. 0x1B maps here only in the JPN10
        /// table.
        /// </summary>
        string CheckResult(byte[] nData, ushort nDataCtr)
        {
            byte nNibbles = (byte)((nData[nDataCtr] - 0x19) << 1);
            return "If(Result == " + SNES.HexStr(nData[nDataCtr + 1], nNibbles) + ")";
        }

        /// <summary>
        /// 19 takes a slot at +1, and 1C takes 0x7F0000 plus a 16-bit offset. Any other mapped
        /// opcode (1D) reads no argument and shows address 0x7F0000 itself.
        /// </summary>
        string AssignResult(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            string sDisplay = "Result = ";
            if (nCmd == 0x19)
            {
                sDisplay += GlobalShared.KnownAddr(0x7F0200U | (uint)(nData[nDataCtr + 1] << 1));
            }
            else if (nCmd == 0x1C)
            {
                sDisplay += GlobalShared.KnownAddr(0x7F0000U | SNES.GetShort(nData, nDataCtr + 1));
            }
            else
            {
                sDisplay += GlobalShared.KnownAddr(0x7F0000U);
            }

            return sDisplay;
        }

        string CheckStory(byte[] nData, ushort nDataCtr)
        {
            return "If(Storyline < " + SNES.HexStr(nData[nDataCtr + 1]) + ")";
        }

        /// <summary>
        /// Both operands are slots, and the byte at +3 indexes the operator table with no mask. For
        /// 15, "+1" is added after each operand.
        /// </summary>
        string ComparisonMem(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            uint nMem1 = 0x7F0200U | (uint)((nData[nDataCtr + 1]) << 1);
            uint nMem2 = 0x7F0200U | (uint)((nData[nDataCtr + 2]) << 1);

            string sDisplay = "If(" + GlobalShared.KnownAddr(nMem1);
            if (nCmd == 0x15)
            {
                sDisplay += "+1";
            }

            sDisplay += GlobalState.IfOperatorSymbols[nData[nDataCtr + 3]] + GlobalShared.KnownAddr(nMem2);

            if (nCmd == 0x15)
            {
                sDisplay += "+1";
            }

            sDisplay += ")";

            return sDisplay;
        }

        /// <summary>
        /// The opcode picks the memory form and the value width. The operator comes from the low
        /// three bits of the byte after the value.
        /// </summary>
        string Comparison(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            uint nMem = 0;
            uint nVal = 0;

            if (nCmd == 0x12)
            {
                nMem = 0x7F0200U | (uint)(nData[nDataCtr + 1] << 1);
                nVal = nData[nDataCtr + 2];
            }
            else if (nCmd == 0x13)
            {
                nMem = 0x7F0200U | (uint)(nData[nDataCtr + 1] << 1);
                nVal = SNES.GetShort(nData, nDataCtr + 2);
            }
            else if (nCmd == 0x16)
            {
                // For 16, one byte at +3 gives both the operator (low three bits) and bit 7, which
                // adds 0x100 to the address. For example, +1 = 0x20 and +3 = 0x82 give address
                // 0x7F0120 and operator 2.
                nMem = 0x7F0000U | nData[nDataCtr + 1] | ((nData[nDataCtr + 3] & 0b1000_0000U) << 1);
                nVal = nData[nDataCtr + 2];
            }
            else if (nCmd == 0x17)
            {
                // 17 works like 16 with a 16-bit value, so the shared byte moves to +4.
                nMem = 0x7F0000U | nData[nDataCtr + 1] | ((nData[nDataCtr + 4] & 0b1000_0000U) << 1);
                nVal = SNES.GetShort(nData, nDataCtr + 2);
            }

            string sDisplay = "If(" + GlobalShared.KnownAddr(nMem);

            // The wider forms read the operator from +4, and the value gets four digits to match.
            if (nCmd == 0x13 || nCmd == 0x17)
            {
                sDisplay += GlobalState.IfOperatorSymbols[nData[nDataCtr + 4] & 0b111] + SNES.HexStr(nVal, 4);
            }
            else
            {
                sDisplay += GlobalState.IfOperatorSymbols[nData[nDataCtr + 3] & 0b111] + SNES.HexStr(nVal, 2);
            }

            sDisplay += ")";

            return sDisplay;
        }

        /// <summary>
        /// The offset at +1 is relative to the opcode position. 10 jumps forward and 11 jumps back,
        /// and both add one.
        /// </summary>
        string Goto(byte[] nData, ushort nDataCtr)
        {
            ushort nTarget;
            if (nData[nDataCtr] == 0x10)
            {
                // For example, an opcode at 0x0040 with offset 5 targets 0x0046. The cast to
                // ushort wraps the sum past 0xFFFF.
                nTarget = (ushort)(nDataCtr + nData[nDataCtr + 1] + 0x1);
            }
            else
            {
                // For a backward jump, the same opcode at 0x0040 with offset 5 targets 0x003C.
                nTarget = (ushort)(nDataCtr - nData[nDataCtr + 1] + 0x1);
            }

            return "Goto [" + SNES.HexStr(nTarget) + "]";
        }

        string Facing(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            string sDisplay = "Facing(";
            // Each direction has a form without an argument (0F, 17, 1B, 1D) and a form with one
            // (1E, 1F, 25, 26).
            if (nCmd == 0xF || nCmd == 0x1E)
            {
                sDisplay += "Up, ";
            }
            else if (nCmd == 0x17 || nCmd == 0x1F)
            {
                sDisplay += "Down, ";
            }
            else if (nCmd == 0x1B || nCmd == 0x25)
            {
                sDisplay += "Left, ";
            }
            else if (nCmd == 0x1D || nCmd == 0x26)
            {
                sDisplay += "Right, ";
            }
            else if (nCmd == 0xA6)
            {
                // A6 takes its direction name from sCardDir, using the byte at +1.
                sDisplay += GlobalShared.sCardDir[nData[nDataCtr + 1]] + ", ";
            }
            // Only opcodes from 1E to 26 read a target byte at +1. All others, including A6 and
            // 1D, show Self. For example, 25 06 shows "Facing(Left, 06)".
            if (nCmd > 0x1D && nCmd < 0x27)
            {
                sDisplay += SNES.HexStr(nData[nDataCtr+1]) + ")";
            }
            else
            {
                sDisplay += "Self)";
            }

            return sDisplay;
        }

        string Destination(byte[] nData, ushort nDataCtr)
        {
            string sDisplay = "Destination(";
            // Bit 0 of the byte at +1 picks OnTile or NearTile, and bit 1 picks OnObj or NearObj.
            if ((nData[nDataCtr + 1] & 1) == 1)
            {
                sDisplay += "OnTile, ";
            }
            else
            {
                sDisplay += "NearTile, ";
            }

            if ((nData[nDataCtr + 1] & 2) == 2)
            {
                sDisplay += "OnObj)";
            }
            else
            {
                sDisplay += "NearObj)";
            }

            return sDisplay;
        }

        string MoveProps(byte[] nData, ushort nDataCtr)
        {
            string sDisplay = "NPCMoveProps(";

            // Bit 0 of the byte at +1 picks how walls are treated, and bit 1 picks how the party
            // member is treated. The two bits are independent.
            if ((nData[nDataCtr + 1] & 1) == 1)
            {
                sDisplay += "ArndWall, ";
            }
            else
            {
                sDisplay += "ThruWall, ";
            }

            if ((nData[nDataCtr + 1] & 2) == 2)
            {
                sDisplay += "ArndPC)";
            }
            else
            {
                sDisplay += "ThruPC)";
            }

            return sDisplay;
        }

        /// <summary>
        /// The object byte at +1 is halved. 0B shows Off and 0C shows On.
        /// </summary>
        string ScriptProc(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            string sDisplay = "ScriptProcessing(Obj" + SNES.HexStr((byte)(nData[nDataCtr + 1] >> 1));

            if (nCmd == 0xB)
            {
                sDisplay += ", Off)";
            }
            else
            {
                sDisplay += ", On)";
            }

            return sDisplay;
        }

        string DrawStatus(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            string sDisplay = "DrawStatus(";
            // Only 0A reads and halves an object byte. 7E and 91 show Hide, and the remaining
            // mapped opcode (90) shows Draw.
            if (nCmd == 0xA)
            {
                sDisplay += "Remove Obj" + SNES.HexStr((byte)(nData[nDataCtr + 1] >> 1));
            }
            else if ((nCmd == 0x7E) || (nCmd == 0x91))
            {
                sDisplay += "Hide";
            }
            else
            {
                sDisplay += "Draw";
            }
            sDisplay += ")";

            return sDisplay;
        }

        /// <summary>
        /// 08 shows Off and 09 shows On. No argument byte is read.
        /// </summary>
        string ActivateProc(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            string sDisplay = "Activate/Touch(";
            if (nCmd == 0x08)
            {
                sDisplay += "Off";
            }
            else
            {
                sDisplay += "On";
            }
            sDisplay += ")";

            return sDisplay;
        }

        /// <summary>
        /// Covers six opcodes in two groups of three. 02–04 name an object and 05–07 a party
        /// member, and within each group the position picks cont, sync or halt.
        /// </summary>
        string ObjFunc(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];
            byte nID = (byte)(nData[nDataCtr + 1] >> 1);
            // The byte at +2 packs two fields: its low nibble indexes sObjFunc and its high nibble
            // is shown as a number. For example, 0x31 gives function entry 1 and 3.
            byte nFunc = (byte)(nData[nDataCtr + 2] & 0b1111);
            byte nLocalMem = (byte)((nData[nDataCtr + 2] & 0b1111_0000) >> 4);

            string sDisplay = "CallObjFunc(";
            if (nCmd == 0x02 || nCmd == 0x03 || nCmd == 0x04)
            {
                sDisplay += "Obj";
            }
            else
            {
                sDisplay += "PC";
            }
            sDisplay += SNES.HexStr(nID) + ", " + GlobalState.sObjFunc[nFunc] + ", " + SNES.HexStr(nLocalMem) + ", ";

            if (nCmd == 0x02 || nCmd == 0x05)
            {
                sDisplay += "cont)";
            }
            else if (nCmd == 0x03 || nCmd == 0x06)
            {
                sDisplay += "sync)";
            }
            else
            {
                sDisplay += "halt)";
            }

            return sDisplay;
        }

        /// <summary>
        /// Reads no bytes. Every opcode routed here shows the same text regardless of its
        /// arguments.
        /// </summary>
        string ColorCrash(byte[] nData, ushort nDataCtr)
        {
            return "ColorCrash";
        }

        /// <summary>
        /// 00 shows Return, B1 shows Break, and any other opcode routed here (B2) shows End.
        /// </summary>
        string Return(byte[] nData, ushort nDataCtr)
        {
            byte nCmd = nData[nDataCtr];

            if (nCmd == 0x00)
            {
                return "Return";
            }
            else if (nCmd == 0xB1)
            {
                return "Break";
            }

            return "End";
        }
    }
}
