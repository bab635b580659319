/*
 * Sets up the location-event editor as a dockable window: the constructor keeps the calling
 * MDIForm, builds three tables that map an opcode byte to a command category, creates the opcode
 * display, fills the category combo and then runs the command and control setup. Variants 0 and 1
 * share one table, while variant 2 is its own copy with a set of opcodes moved to other
 * categories. The fields keep tree-editing state between handler calls, per-command string tables,
 * fixed-size arrays of generated editor controls, and the controls the designer creates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GGRLib;
using PSVRender;
using WeifenLuo.WinFormsUI.Docking;

namespace Temporal_Flux
{
    internal partial class LocEventEditorForm : DockContent
    {
        /// <summary>
        /// Steps run in a fixed order: controls first, then the owner reference, the category
        /// tables, the opcode display, the combo items, one layout pass, and only then InitLocCom
        /// and InitComControls.
        /// </summary>
        public LocEventEditorForm(MDIForm CallingForm)
        {
            // Runs first, so the designer-built controls used later in the constructor, such as
            // CategoryCombo, exist before they are touched.
            InitializeComponent();
            // MForm is set before the category tables and the calls below that may read it.
            MForm = CallingForm;

            // Category table for variant 0, indexed by opcode byte: entry n is the category of
            // opcode n, so the entry for opcode 0x2D sits at row 20, column D. Inserting or
            // removing an entry shifts every later opcode into the wrong category. The 40 row holds
            // only 40 to 4E, so each later row starts one opcode early and the entry past the F0
            // row is opcode FF.
            nComType[0] = new LocComCat[]
            {                                               // 00                                            0F
                LocComCat.End, LocComCat.Unknown, LocComCat.ObjectFunction, LocComCat.ObjectFunction, LocComCat.ObjectFunction, LocComCat.ObjectFunction, LocComCat.ObjectFunction, LocComCat.ObjectFunction, LocComCat.ObjectFunction, LocComCat.ObjectFunction, LocComCat.SpriteDrawing, LocComCat.ObjectFunction, LocComCat.ObjectFunction, LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.Facing,       // 00
                LocComCat.Goto, LocComCat.Goto, LocComCat.Comparison, LocComCat.Comparison, LocComCat.Comparison, LocComCat.Comparison, LocComCat.Comparison, LocComCat.Facing, LocComCat.CheckStory, LocComCat.Assignment, LocComCat.CheckResult, LocComCat.Facing, LocComCat.Assignment, LocComCat.Facing, LocComCat.Facing, LocComCat.Facing, // 10
                LocComCat.Assignment, LocComCat.ObjectCoords, LocComCat.ObjectCoords, LocComCat.Facing, LocComCat.Facing, LocComCat.Facing, LocComCat.Facing, LocComCat.Comparison, LocComCat.Comparison, LocComCat.Text, LocComCat.BitMath, LocComCat.BitMath, LocComCat.Unknown, LocComCat.CheckButton, LocComCat.SceneManip, LocComCat.SceneManip, // 20
                LocComCat.CheckButton, LocComCat.CheckButton, LocComCat.BitMath, LocComCat.Palette, LocComCat.CheckButton, LocComCat.CheckButton, LocComCat.CheckButton, LocComCat.CheckButton, LocComCat.CheckButton, LocComCat.CheckButton, LocComCat.Unused, LocComCat.CheckButton, LocComCat.CheckButton, LocComCat.Unused, LocComCat.Unused, LocComCat.CheckButton, // 30
                LocComCat.CheckButton, LocComCat.CheckButton, LocComCat.CheckButton, LocComCat.CheckButton, LocComCat.CheckButton, LocComCat.Unused, LocComCat.Unused, LocComCat.Animation, LocComCat.Assignment, LocComCat.Assignment, LocComCat.Assignment, LocComCat.Assignment, LocComCat.Assignment, LocComCat.Assignment, LocComCat.MemCpy, // 40
                LocComCat.Assignment, LocComCat.Assignment, LocComCat.Assignment, LocComCat.Assignment, LocComCat.Assignment, LocComCat.Assignment, LocComCat.Assignment, LocComCat.Assignment, LocComCat.SpriteDrawing, LocComCat.Assignment, LocComCat.Assignment, LocComCat.Assignment, LocComCat.ByteMath, LocComCat.SpriteDrawing, LocComCat.ByteMath, LocComCat.ByteMath, // 50
                LocComCat.ByteMath, LocComCat.ByteMath, LocComCat.ByteMath, LocComCat.SpriteDrawing, LocComCat.BitMath, LocComCat.BitMath, LocComCat.BitMath, LocComCat.BitMath, LocComCat.BitMath, LocComCat.SpriteDrawing, LocComCat.BitMath, LocComCat.SpriteDrawing, LocComCat.BitMath, LocComCat.SpriteDrawing, LocComCat.SpriteDrawing, LocComCat.Unused, // 60
                LocComCat.BitMath, LocComCat.Unused, LocComCat.ByteMath, LocComCat.ByteMath, LocComCat.ByteMath, LocComCat.Unused, LocComCat.Assignment, LocComCat.Assignment, LocComCat.Assignment, LocComCat.Unused, LocComCat.Unused, LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.SpriteDrawing, LocComCat.SpriteDrawing, LocComCat.SpriteDrawing, // 70
                LocComCat.Random, LocComCat.SpriteDrawing, LocComCat.SpriteDrawing, LocComCat.SpriteDrawing, LocComCat.SpriteDrawing, LocComCat.SpriteCollision, LocComCat.Unused, LocComCat.Unused, LocComCat.SceneManip, LocComCat.MemCpy, LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.ObjectCoords, LocComCat.ObjectCoords, LocComCat.ObjectCoords, LocComCat.SpriteDrawing, // 80
                LocComCat.SpriteMovement, LocComCat.SpriteDrawing, LocComCat.SpriteDrawing, LocComCat.SpriteMovement, LocComCat.Unused, LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.Unused, LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.SpriteMovement, // 90
                LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.Unused, LocComCat.Unused, LocComCat.Unused, LocComCat.Unused, LocComCat.Facing, LocComCat.Facing, LocComCat.Facing, LocComCat.Facing, LocComCat.Animation, LocComCat.Animation, LocComCat.Animation, LocComCat.Pause, LocComCat.Animation, // A0
                LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.End, LocComCat.End, LocComCat.Animation, LocComCat.Animation, LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.Animation, LocComCat.Text, LocComCat.Pause, LocComCat.Pause, LocComCat.Text, LocComCat.Pause, LocComCat.Pause, LocComCat.Unused, // B0
                LocComCat.Unused, LocComCat.Text, LocComCat.Text, LocComCat.Text, LocComCat.Text, LocComCat.Text, LocComCat.Unused, LocComCat.Unused, LocComCat.Inventory, LocComCat.Text, LocComCat.CheckInventory, LocComCat.Inventory, LocComCat.Inventory, LocComCat.CheckInventory, LocComCat.Inventory, LocComCat.Inventory, // C0
                LocComCat.CheckParty, LocComCat.Party, LocComCat.Party, LocComCat.CheckParty, LocComCat.Party, LocComCat.Party, LocComCat.Inventory, LocComCat.Party, LocComCat.Inventory, LocComCat.Battle, LocComCat.SpriteMovement, LocComCat.SpriteMovement, LocComCat.Unused, LocComCat.ChangeLocation, LocComCat.ChangeLocation, LocComCat.ChangeLocation, // D0
                LocComCat.ChangeLocation, LocComCat.ChangeLocation, LocComCat.ChangeLocation, LocComCat.ChangeLocation, LocComCat.SpriteMovement, LocComCat.SceneManip, LocComCat.SceneManip, LocComCat.SceneManip, LocComCat.SceneManip, LocComCat.Sound, LocComCat.Unused, LocComCat.Sound, LocComCat.Sound, LocComCat.Sound, LocComCat.Sound, LocComCat.Sound, // E0
                LocComCat.Unused, LocComCat.SceneManip, LocComCat.SceneManip, LocComCat.SceneManip, LocComCat.SceneManip, LocComCat.SceneManip, LocComCat.Unused, LocComCat.Unused, LocComCat.Unused, LocComCat.HpMp, LocComCat.HpMp, LocComCat.HpMp, LocComCat.Unused, LocComCat.Unused, LocComCat.Project, LocComCat.Mode7, // F0
                LocComCat.Mode7
            };
            // Assigns the same array rather than a copy, so a write through nComType[1][n] also
            // changes variant 0 and the reverse.
            nComType[1] = nComType[0];
            // Variant 2 gets a new 256-entry array, so the overrides below leave variants 0 and 1
            // untouched.
            nComType[2] = new LocComCat[256];
            // The counter is a ushort because a byte counter would wrap from 255 back to 0 and the
            // loop would never end.
            for (ushort i = 0; i < 256; i++) nComType[2][i] = nComType[0][i];
            // Opcodes whose category differs in variant 2; for example 0x17 is Facing in variant 0
            // and becomes Comparison here, and 0x1B and 0x1D change from Facing to CheckResult and
            // Assignment.
            nComType[2][0x17] = LocComCat.Comparison;
            nComType[2][0x1B] = LocComCat.CheckResult;
            nComType[2][0x1D] = LocComCat.Assignment;
            nComType[2][0x25] = LocComCat.Comparison;
            nComType[2][0x2F] = LocComCat.Assignment;

            // Opcodes that become button checks in variant 2: 0x32 was BitMath, 0x33 was Palette,
            // and 0x3A, 0x3D and 0x3E were Unused in variant 0.
            nComType[2][0x32] = LocComCat.CheckButton;
            nComType[2][0x33] = LocComCat.CheckButton;
            nComType[2][0x3A] = LocComCat.CheckButton;
            nComType[2][0x3D] = LocComCat.CheckButton;
            nComType[2][0x3E] = LocComCat.CheckButton;
            nComType[2][0x45] = LocComCat.CheckButton;
            nComType[2][0x57] = LocComCat.Assignment;

            // Further reassignments to ByteMath, BitMath, Assignment and SpriteMovement; each line
            // replaces one copied entry and leaves its neighbours as variant 0 has them.
            nComType[2][0x5C] = LocComCat.ByteMath;
            nComType[2][0x62] = LocComCat.ByteMath;
            nComType[2][0x68] = LocComCat.BitMath;
            nComType[2][0x6A] = LocComCat.BitMath;
            nComType[2][0x6C] = LocComCat.BitMath;
            nComType[2][0x6D] = LocComCat.BitMath;
            nComType[2][0x6E] = LocComCat.BitMath;
            nComType[2][0x70] = LocComCat.BitMath;
            nComType[2][0x74] = LocComCat.ByteMath;
            nComType[2][0x78] = LocComCat.Assignment;
            nComType[2][0x93] = LocComCat.SpriteMovement;

            // The display gets this form and is created only after all three category tables are
            // filled.
            DisOp = new OpcodeDisplay(this);

            // Category names come from the shared GlobalState.sLocComType array and are added
            // once, before the command setup runs.
            CategoryCombo.Items.AddRange(GlobalState.sLocComType);
            // Calls the resize handler directly with a null sender and empty arguments, so it must
            // not rely on the sender.
            OnResize(null, EventArgs.Empty);

            InitLocCom();
            InitComControls();
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Tree nodes and a time kept as fields, so their values last from one tree event handler
        /// to the next.
        /// </summary>
        private System.Windows.Forms.TreeNode OldNode;
        private System.Windows.Forms.TreeNode DragNode;
        private System.DateTime ExpandTime;

        /// <summary>
        /// Byte fields, so each holds only 0 to 255.
        /// </summary>
        private byte nObjectCtr;
        private byte nObjRemoved;
        public MDIForm MForm;
        private bool bNoUpdate;
        public ushort EventIndex;
        private byte nRomType;
        private byte nItemHeight;

        /// <summary>
        /// Three-byte tag arrays; across the four, only the first byte differs and the last two are
        /// zero.
        /// </summary>
        private byte[] nNonEditTag = new byte[] {0x01, 0x00, 0x00};  // tag: 00:0000
        private byte[] nNonDelTag = new byte[] {0x03, 0x00, 0x00};  // tag: 00:0000
        private byte[] nIfClauseTag = new byte[] {0x04, 0x00, 0x00};  // tag: 00:0000
        private byte[] nLinkToTag = new byte[] {0x09, 0x00, 0x00};  // tag: 00:0000

        public uint nBaseStrPtr;              // Base address for loc.event text, relative to ScriptDataStart
        /// <summary>
        /// One category table per variant, indexed [variant][opcode]; the arrays are filled in the
        /// constructor, not here.
        /// </summary>
        private LocComCat[][] nComType = new LocComCat[3][];
        /// <summary>
        /// sLocCom and sLocVar have 34 slots each, so both are indexed the same way.
        /// </summary>
        private string[][] sLocCom = new string[34][];
        private string[][][] sLocVar = new string[34][][];
        private cTileMap TileMap;
        /// <summary>
        /// Label and spin arrays hold 17 slots; the combo array holds 16 and the text box array
        /// holds 2.
        /// </summary>
        private Label[] ComLabel = new Label[17];
        private FlatSpin[] ComSpin = new FlatSpin[17];
        private FlatCombo[] ComCombo = new FlatCombo[16];
        private TextBox[] ComText = new TextBox[2];
        /// <summary>
        /// Same length as ComCombo, so index n here lines up with ComCombo[n].
        /// </summary>
        private byte[] nComboEnable = new byte[16];

        private OpcodeDisplay DisOp;

        /// <summary>
        /// Maps a string key to a ushort; a Dictionary throws on Add with a key it already holds.
        /// </summary>
        private Dictionary<string, ushort> LabelHash = new Dictionary<string,ushort>();
		/// <summary>
		/// Public, so code outside the form can read or replace this record list.
		/// </summary>
		public StringRecList StrRec = new StringRecList();

        private LESaveRecord Rec;

		/// <summary>
		/// Public, like VariantCombo, CommandCombo and CategoryCombo below, so other classes can
		/// reach these controls directly.
		/// </summary>
		public TreeViewMS LocEventTree;
		private Button button1;
		private Button button2;
		private Button ExpandAllBtn;
		private Button button3;
		private Button button4;
		private Button LinkBtn;
		public FlatCombo VariantCombo;
		private Label label2;
		public FlatCombo CommandCombo;
		private Label label1;
		public FlatCombo CategoryCombo;
		private Label label14;
		private Button button5;
		private Button button6;
		private Panel CategoryPanel;
		private Panel CommandPanel;
		private MainMenu mnuLocEvent;
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		private SaveFileDialog SaveFileDlg;
		private Button button7;
		private Button button8;
    }
}
