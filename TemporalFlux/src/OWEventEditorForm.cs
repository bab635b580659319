/*
 * Edits one overworld event script from GlobalState.SaveRec[(int)RecType.OWEvent] as a list of tree nodes, one per
 * command, and writes that list back as bytes. DecodeEvents walks the bytecode using nCmdSize and
 * a few per-opcode size overrides. It stores each command's raw bytes behind a two-byte header in
 * the node's TreeNodeExt.nData and starts each node's text with its address label, while
 * DecodeCommand renders the readable part. Selecting a node fills the category, command and
 * variant combos and a pool of reused inputs through OnEditCommand and OnChangeCommand, and
 * OnUpdateCommand turns those inputs back into an opcode and operand bytes. OnWriteMem lays the
 * nodes out in two passes, first collecting label addresses and then patching jump operands, and
 * finally relocates the pointers in the matching SaveRec[(int)RecType.OWExit] block; OnDecodeAll dumps eight scripts
 * and every opcode's uses to text files.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using GGRLib;
using PSVRender;
using FluxShared;

namespace Temporal_Flux
{
	/// <summary>
	/// Overworld Event Editor form
	/// </summary>
	internal class OWEventEditorForm : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		/// <summary>
		/// DragNode is the node picked up in OnDrag and moved in OnDragDrop; OldNode records the
		/// last node hovered in OnDragOver.
		/// </summary>
		private System.Windows.Forms.TreeNode OldNode, DragNode;
		/// <summary>
		/// Header given to separator nodes: bit 0 of nData[0] set means the node is not a command,
		/// so it cannot be dragged or edited, and its empty text makes OnWriteMem skip it. Every
		/// separator shares this one array instance.
		/// </summary>
		private byte[] nNonEditTag = new byte[] { 1, 0, 0 };
		/// <summary>
		/// Byte length of each opcode 0x00–0x53, counting the opcode byte; every reader masks with
		/// 63 to drop the two flag bits. Example: opcode 0x24 has entry 133 = 128 + 5, so 133 &amp;
		/// 63 gives a 5-byte command. Opcodes 0x03 and 0x4F, and 0x3B, 0x3C and 0x4B on ROM type 2,
		/// get other sizes wherever this table is read.
		/// </summary>
		private byte[] nCmdSize = new byte[]	//bit 6 = flag for unknown, bit 7 = undocumented forward command
		{ 1, 2, 2, 2, 6, 5, 1, 5, 4, 4, 2, 2, 2, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4, 3, 5, 3, 3, 131, 131, 132, 132, 132, 132, 132, 132, 133, 133, 133, 
		133, 2, 2, 3, 3, 5, 2, 5, 5, 2, 2, 2, 8, 3, 3, 3, 1, 2, 2, 3, 3, 3, 2, 2, 5, 5, 1, 3, 4, 3, 3, 3, 3, 4, 4, 2, 5, 133, 133, 4, 2, 5, 3, 1, 1 };
		
		/// <summary>
		/// Category of each opcode, indexed like nCmdSize. DecodeEvents stores the enum's numeric
		/// value in nData[1], and OnEditCommand uses that number as the index into sOWCom and
		/// sLocVar, so the enum values must follow the order of those arrays.
		/// </summary>
		private OWComCat[] nComType = new OWComCat[]	//corresponds to ow message stream commands
		{ OWComCat.Assignment, OWComCat.Palette, OWComCat.Assignment, OWComCat.Unknown, OWComCat.Unknown, OWComCat.ChangeLocation, OWComCat.Goto, OWComCat.SceneManip, OWComCat.Function, OWComCat.Objects,
		OWComCat.Assignment, OWComCat.ByteMath, OWComCat.ByteMath, OWComCat.Assignment, OWComCat.BitMath, OWComCat.BitMath, OWComCat.Assignment, OWComCat.ByteMath, OWComCat.ByteMath, OWComCat.Assignment,
		OWComCat.BitMath, OWComCat.BitMath, OWComCat.Assignment, OWComCat.Assignment, OWComCat.Assignment, OWComCat.Assignment, OWComCat.Goto, OWComCat.Comparison, OWComCat.Comparison, OWComCat.Comparison,
		OWComCat.Comparison, OWComCat.Comparison, OWComCat.Comparison, OWComCat.Comparison, OWComCat.Comparison, OWComCat.Comparison, OWComCat.Comparison, OWComCat.Comparison, OWComCat.Comparison, OWComCat.Comparison, OWComCat.Unknown,
		OWComCat.Unknown, OWComCat.Unknown, OWComCat.Unknown, OWComCat.ObjectCoords, OWComCat.Goto, OWComCat.SpriteMovement, OWComCat.SpriteMovement, OWComCat.SpriteDrawing, OWComCat.Pause, OWComCat.Pause, OWComCat.Unknown,
		OWComCat.Function, OWComCat.SpriteMovement, OWComCat.Function, OWComCat.End, OWComCat.Pause, OWComCat.SpriteMovement, OWComCat.Unknown, OWComCat.Sound, OWComCat.Sound, OWComCat.Sound, OWComCat.Unknown,
		OWComCat.Unknown, OWComCat.Unknown, OWComCat.Goto, OWComCat.Unknown, OWComCat.Objects, OWComCat.BitMath, OWComCat.BitMath, OWComCat.ByteMath, OWComCat.ByteMath, OWComCat.ByteMath, OWComCat.ByteMath, OWComCat.Sound,
		OWComCat.Unknown, OWComCat.Comparison, OWComCat.Comparison, OWComCat.Function, OWComCat.SceneManip, OWComCat.Unknown, OWComCat.Unknown, OWComCat.End, OWComCat.Project };
		
		/// <summary>
		/// Command names per category as sOWCom[category][command]; sLocVar holds, per command, the
		/// opcodes it can encode to as two-digit hex strings, as
		/// sLocVar[category][command][variant]. The outer index is the category number kept in
		/// nData[1] and the index of CategoryCombo.
		/// </summary>
		private String[][] sOWCom = new String[18][];
		private String[][][] sLocVar = new String[18][][];
		/// <summary>
		/// Set while OnEditCommand fills the combos from a node, so the SelectedIndexChanged
		/// handlers OnChangeCategory and OnChangeCommand ignore those programmatic changes.
		/// </summary>
		private bool bNoUpdate;
		/// <summary>
		/// Pools of input controls reused by every command layout; OnChangeCommand places a subset
		/// into CommandPanel and relabels it each time. Nine spin boxes is the most any layout
		/// needs, used by Unknown 03.
		/// </summary>
		private Label[] ComLabel = new Label[16];
		private NumericUpDown[] ComSpin = new NumericUpDown[9];
		private FlatCombo[] ComCombo = new FlatCombo[16];
		/// <summary>
		/// Multiline box used only by the Comments layout; it is placed on the form itself, not
		/// inside CommandPanel.
		/// </summary>
		private TextBox ComText1 = new TextBox();
		/// <summary>
		/// Maps label text such as "[0012]" to the byte address where that node's command starts;
		/// GetNodeData fills it during OnWriteMem, then ProcessLabels and the event-block pointer
		/// loop read it.
		/// </summary>
		private Dictionary<String,ushort> LabelHash = new Dictionary<String,ushort>();	//shared between labels and addresses
		/// <summary>
		/// Index of the script being edited in GlobalState.SaveRec[(int)RecType.OWEvent], also used for its event
		/// block in SaveRec[(int)RecType.OWExit]; set by DecodeEvents.
		/// </summary>
		private ushort nID;
		/// <summary>
		/// ROM type captured at decode time; OnWriteMem asks before saving if GlobalShared.nRomType
		/// has changed since, because several command sizes depend on it.
		/// </summary>
		private byte nRomType;
		private GGRLib.TreeViewMS OWEventTree;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private MDIForm MForm;
		public FlatCombo VariantCombo;
		private System.Windows.Forms.Label label2;
		public FlatCombo CommandCombo;
		private System.Windows.Forms.Label label1;
		public FlatCombo CategoryCombo;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Button button6;
		private System.Windows.Forms.Panel CategoryPanel;
		private System.Windows.Forms.Panel CommandPanel;
		private MainMenu mnuLocEvent;
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		private SaveFileDialog SaveFileDlg;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Event editor constructor
		/// </summary>
		/// <param name="CallingForm">MDI Parent</param>
		public OWEventEditorForm(MDIForm CallingForm)
		{
			InitializeComponent();
			// MForm must be set before InitComControls, which takes the comment box font from
			// MForm.TransForm.
			MForm = CallingForm;
			// CategoryCombo's index is used directly as the category number into sOWCom and
			// sLocVar, so these names must come in the same order as those arrays.
			CategoryCombo.Items.AddRange(GlobalState.sOWComType);
			// Sizes the tree and panels to the initial client area.
			OnResize(null, EventArgs.Empty);

			// The command tables must exist before any node is selected, because OnEditCommand and
			// OnChangeCommand index them.
			InitOWCom();
			InitComControls();
		}

		/// <summary>
		/// Init overworld commands for user readability
		/// </summary>
		private void InitOWCom()
		{
			// memory management
			byte nindx1 = 0; byte nindx2 = 0;
			// Category 0. Each name in sOWCom gets a parallel sLocVar entry listing the opcodes it
			// can become; nindx2 advances in the same order as the names.
			sOWCom[nindx1] = new String[] { "Init Memory", "Mem-to-Mem", "ObjectMem.0F", "Unknown 0A", "Value-to-Mem (A)" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "00" };
			sLocVar[nindx1][nindx2++] = new String[] { "16", "17", "18", "19" };
			sLocVar[nindx1][nindx2++] = new String[] { "02" };
			sLocVar[nindx1][nindx2++] = new String[] { "0A" };
			// Value-to-Mem (A) covers 0x0D into object memory and 0x10/0x13 into memory;
			// OnUpdateCommand chooses among them from the inputs.
			sLocVar[nindx1][nindx2++] = new String[] { "0D", "10", "13" };
			nindx1 = 1;	nindx2 = 0;
			// A single command name whose six variants are the set and reset forms for object
			// memory, 16-bit addresses and the table-indexed form.
			sOWCom[nindx1] = new String[] { "Bit Math" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] =new String[] { "0E", "0F", "14", "15", "44", "45" };
			nindx1 = 2; nindx2 = 0;
			sOWCom[nindx1] = new String[] { "Value-to-Mem (B)" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "0B", "0C", "11", "12", "46", "47", "48", "49" };
			nindx1 = 3; nindx2 = 0;
			sOWCom[nindx1] = new String[] { "Change Location" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "05" };
			nindx1 = 4; nindx2 = 0;
			// Comparison holds all fourteen conditional branches; OnUpdateCommand chooses one from
			// the address type, operator and value.
			sOWCom[nindx1] = new String[] { "Comparison", "Decrement Until Zero" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "1C", "1D", "1E", "1F", "20", "21", "22", "23", "24", "25", "26", "27", "4C", "4D" };
			sLocVar[nindx1][nindx2++] = new String[] { "1B" };
			nindx1 = 5; nindx2 = 0;
			sOWCom[nindx1] = new String[] { "End" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			// End (0x52) and Return (0x37) both close a block; DecodeCommand ends both with a
			// newline, which puts a separator after them.
			sLocVar[nindx1][nindx2++] = new String[] { "37", "52" };
			nindx1 = 6; nindx2 = 0;
			// 0x34 and 0x4E differ only in whether the address carries its own bank byte;
			// OnUpdateCommand picks one from the entered address.
			sOWCom[nindx1] = new String[] { "External Function", "PC-related Subroutine", "Subroutine" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "34", "4E" };
			sLocVar[nindx1][nindx2++] = new String[] { "08" };
			sLocVar[nindx1][nindx2++] = new String[] { "36" };
			nindx1 = 7; nindx2 = 0;
			sOWCom[nindx1] = new String[] { "Direct Page Jump", "Goto" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "06", "41" };
			sLocVar[nindx1][nindx2++] = new String[] { "1A", "2D" };
			nindx1 = 8; nindx2 = 0;
			sOWCom[nindx1] = new String[] { "Set Object Coords" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "2C" };
			nindx1 = 9; nindx2 = 0;
			sOWCom[nindx1] = new String[] { "Add Object" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "09", "43" };
			nindx1 = 10; nindx2 = 0;
			sOWCom[nindx1] = new String[] { "Set Palette" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "01" };
			nindx1 = 11; nindx2 = 0;
			sOWCom[nindx1] = new String[] { "Pause" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "31", "32", "38" };
			nindx1 = 12; nindx2 = 0;
			// Comments use opcode 0x53, one past the last opcode DecodeEvents accepts; these nodes
			// go to the SaveRec comment lists instead of the byte stream.
			sOWCom[nindx1] = new String[] { "Comments" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "53" };
			nindx1 = 13; nindx2 = 0;
			// Copy Tiles lists 0x4F, whose real length of 9 bytes is set outside nCmdSize wherever
			// sizes are taken.
			sOWCom[nindx1] = new String[] { "Copy Tiles", "Set Tile" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "4F" };
			sLocVar[nindx1][nindx2++] = new String[] { "07" };
			nindx1 = 14; nindx2 = 0;
			sOWCom[nindx1] = new String[] { "Play Song", "Play Sound" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "3D", "4A" };
			sLocVar[nindx1][nindx2++] = new String[] { "3B", "3C" };
			nindx1 = 15; nindx2 = 0;
			sOWCom[nindx1] = new String[] { "Load Sprite" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "30" };
			nindx1 = 16; nindx2 = 0;
			sOWCom[nindx1] = new String[] { "Sprite Destination", "Sprite Movement", "Set Speed" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "35" };
			sLocVar[nindx1][nindx2++] = new String[] { "2E", "2F" };
			sLocVar[nindx1][nindx2++] = new String[] { "39" };
			nindx1 = 17; nindx2 = 0;
			// Commands with no known meaning, edited as raw parameters; OnChangeCommand parses the
			// variant strings back with Convert.ToByte(s, 16).
			sOWCom[nindx1] = new String[] { "Unknown 03", "Unknown 04", "Unknown 28", "Unknown 2A", "Unknown 33", "Unknown 3A", "Unknown 3E", "Unknown 3F", "Unknown 42", "Unknown 4B", "Unknown 50", "Unknown 51" };
			sLocVar[nindx1] = new String[sOWCom[nindx1].Length][];
			sLocVar[nindx1][nindx2++] = new String[] { "03" };
			sLocVar[nindx1][nindx2++] = new String[] { "04" };
			sLocVar[nindx1][nindx2++] = new String[] { "28", "29" };
			sLocVar[nindx1][nindx2++] = new String[] { "2A", "2B" };
			sLocVar[nindx1][nindx2++] = new String[] { "33" };
			sLocVar[nindx1][nindx2++] = new String[] { "3A" };
			sLocVar[nindx1][nindx2++] = new String[] { "3E" };
			sLocVar[nindx1][nindx2++] = new String[] { "3F", "40" };
			sLocVar[nindx1][nindx2++] = new String[] { "42" };
			sLocVar[nindx1][nindx2++] = new String[] { "4B" };
			sLocVar[nindx1][nindx2++] = new String[] { "50" };
			sLocVar[nindx1][nindx2++] = new String[] { "51" };
		}

		/// <summary>
		/// Init OW command controls
		/// Used to handled multiple param controls
		/// </summary>
		private void InitComControls()
		{
			// create dynamic controls
			byte i;
			// Labels form the left column, one row every 19 pixels; the spin box and combo with
			// the same index sit on that row.
			for (i = 0; i < ComLabel.Length; i++)
			{
				ComLabel[i] = new Label();
				ComLabel[i].BackColor = SystemColors.Window;
				ComLabel[i].Location = new Point(0, 19 * i);
				ComLabel[i].Name = "ComLabel[" + i.ToString() + "]";
				ComLabel[i].Size = new Size(78, 17);
				ComLabel[i].TabIndex = 77 + i;
				ComLabel[i].TextAlign = ContentAlignment.MiddleLeft;
			}

			for (i = 0; i < ComSpin.Length; i++)
			{
				ComSpin[i] = new NumericUpDown();
				ComSpin[i].BorderStyle = BorderStyle.None;
				// Spin boxes show hexadecimal by default; the Pause layout switches spin 0 to
				// decimal, and OnChangeCommand restores hexadecimal for spins 0 to 5 on every
				// rebuild.
				ComSpin[i].Hexadecimal = true;
				ComSpin[i].Location = new Point(80, 19 * i);
				ComSpin[i].Name = "ComSpin[" + i.ToString() + "]";
				ComSpin[i].Size = new Size(81, 15);
				ComSpin[i].TabIndex = 12 + i;
				ComSpin[i].TextAlign = HorizontalAlignment.Right;
				ComSpin[i].Value = 0;
			}

			for (i = 0; i < ComCombo.Length; i++)
			{
				ComCombo[i] = new FlatCombo();
				ComCombo[i].DropDownStyle = ComboBoxStyle.DropDownList;
				ComCombo[i].DropDownWidth = 350;
				ComCombo[i].ItemHeight = 13;
				// Combos use the same 19-pixel rows, drawn 2 pixels above the label row.
				ComCombo[i].Location = new Point(78, -2 + (19 * i));
				ComCombo[i].Name = "ComCombo[" + i.ToString() + "]";
				ComCombo[i].Size = new Size(85, 21);
				ComCombo[i].TabIndex = 90 + i;
			}

			//standalone
			ComText1.BorderStyle = BorderStyle.None;
			// Upper case by default for hex entry; the Comments layout switches to normal casing
			// and OnChangeCommand switches back each time.
			ComText1.CharacterCasing = CharacterCasing.Upper;
			// Uses the fixed-width font held by MForm.TransForm, which is why MForm has to be
			// assigned first.
			ComText1.Font = MForm.TransForm.FixedFont;
			ComText1.Location = new Point(80, 19);
			ComText1.Multiline = true;
			ComText1.Name = "ComText1";
			ComText1.Size = new Size(74, 45);
			ComText1.TabIndex = 80;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The tree's AfterSelect runs OnEditCommand, its drag events move nodes,
		/// and KeyUp handles delete, cut, copy and paste; CategoryCombo and CommandCombo changes
		/// feed OnChangeCategory and OnChangeCommand, and the Command, Label, Update and Write Mem.
		/// buttons call OnNewCommand, OnLabel, OnUpdateCommand and OnWriteMem.
		/// </summary>
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OWEventEditorForm));
			this.OWEventTree = new GGRLib.TreeViewMS();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.VariantCombo = new GGRLib.FlatCombo();
			this.label2 = new System.Windows.Forms.Label();
			this.CommandCombo = new GGRLib.FlatCombo();
			this.label1 = new System.Windows.Forms.Label();
			this.CategoryCombo = new GGRLib.FlatCombo();
			this.label14 = new System.Windows.Forms.Label();
			this.CategoryPanel = new System.Windows.Forms.Panel();
			this.CommandPanel = new System.Windows.Forms.Panel();
			this.button5 = new System.Windows.Forms.Button();
			this.button6 = new System.Windows.Forms.Button();
			this.mnuLocEvent = new System.Windows.Forms.MainMenu(this.components);
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.SaveFileDlg = new System.Windows.Forms.SaveFileDialog();
			this.CategoryPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// OWEventTree
			// 
			this.OWEventTree.AllowDrop = true;
			this.OWEventTree.FullRowSelect = true;
			this.OWEventTree.HotTracking = true;
			this.OWEventTree.Location = new System.Drawing.Point(169, 3);
			this.OWEventTree.Name = "OWEventTree";
			this.OWEventTree.SelectedNodes = new System.Collections.Generic.List<System.Windows.Forms.TreeNode>();
			this.OWEventTree.Size = new System.Drawing.Size(210, 237);
			this.OWEventTree.TabIndex = 0;
			this.OWEventTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
			this.OWEventTree.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
			this.OWEventTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnEditCommand);
			this.OWEventTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
			this.OWEventTree.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
			this.OWEventTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.OnDrag);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(8, 3);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 2;
			this.button2.Text = "Command";
			this.button2.Click += new System.EventHandler(this.OnNewCommand);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(85, 3);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(75, 23);
			this.button3.TabIndex = 4;
			this.button3.Text = "Label";
			this.button3.Click += new System.EventHandler(this.OnLabel);
			// 
			// VariantCombo
			// 
			this.VariantCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.VariantCombo.DropDownWidth = 350;
			this.VariantCombo.Enabled = false;
			this.VariantCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.VariantCombo.ItemHeight = 13;
			this.VariantCombo.Location = new System.Drawing.Point(78, 36);
			this.VariantCombo.Name = "VariantCombo";
			this.VariantCombo.Size = new System.Drawing.Size(85, 21);
			this.VariantCombo.TabIndex = 75;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(0, 38);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(78, 17);
			this.label2.TabIndex = 74;
			this.label2.Text = "Variant";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// CommandCombo
			// 
			this.CommandCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CommandCombo.DropDownWidth = 350;
			this.CommandCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CommandCombo.ItemHeight = 13;
			this.CommandCombo.Location = new System.Drawing.Point(78, 17);
			this.CommandCombo.Name = "CommandCombo";
			this.CommandCombo.Size = new System.Drawing.Size(85, 21);
			this.CommandCombo.TabIndex = 73;
			this.CommandCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeCommand);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(0, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(78, 17);
			this.label1.TabIndex = 72;
			this.label1.Text = "Command";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// CategoryCombo
			// 
			this.CategoryCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CategoryCombo.DropDownWidth = 350;
			this.CategoryCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CategoryCombo.ItemHeight = 13;
			this.CategoryCombo.Location = new System.Drawing.Point(78, -2);
			this.CategoryCombo.Name = "CategoryCombo";
			this.CategoryCombo.Size = new System.Drawing.Size(85, 21);
			this.CategoryCombo.TabIndex = 71;
			this.CategoryCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeCategory);
			// 
			// label14
			// 
			this.label14.BackColor = System.Drawing.SystemColors.Window;
			this.label14.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label14.Location = new System.Drawing.Point(0, 0);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(78, 17);
			this.label14.TabIndex = 70;
			this.label14.Text = "Category";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// CategoryPanel
			// 
			this.CategoryPanel.AutoScroll = true;
			this.CategoryPanel.Controls.Add(this.CommandPanel);
			this.CategoryPanel.Controls.Add(this.label1);
			this.CategoryPanel.Controls.Add(this.CategoryCombo);
			this.CategoryPanel.Controls.Add(this.CommandCombo);
			this.CategoryPanel.Controls.Add(this.VariantCombo);
			this.CategoryPanel.Controls.Add(this.label2);
			this.CategoryPanel.Controls.Add(this.label14);
			this.CategoryPanel.Location = new System.Drawing.Point(4, 56);
			this.CategoryPanel.Name = "CategoryPanel";
			this.CategoryPanel.Size = new System.Drawing.Size(163, 134);
			this.CategoryPanel.TabIndex = 76;
			// 
			// CommandPanel
			// 
			this.CommandPanel.AutoScroll = true;
			this.CommandPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CommandPanel.Location = new System.Drawing.Point(0, 57);
			this.CommandPanel.Name = "CommandPanel";
			this.CommandPanel.Size = new System.Drawing.Size(163, 70);
			this.CommandPanel.TabIndex = 76;
			// 
			// button5
			// 
			this.button5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.button5.Location = new System.Drawing.Point(8, 28);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(75, 23);
			this.button5.TabIndex = 77;
			this.button5.Text = "Update";
			this.button5.Click += new System.EventHandler(this.OnUpdateCommand);
			// 
			// button6
			// 
			this.button6.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.button6.Location = new System.Drawing.Point(85, 28);
			this.button6.Name = "button6";
			this.button6.Size = new System.Drawing.Size(75, 23);
			this.button6.TabIndex = 78;
			this.button6.Text = "Write Mem.";
			this.button6.Click += new System.EventHandler(this.OnWriteMem);
			// 
			// mnuLocEvent
			// 
			this.mnuLocEvent.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem2});
			this.menuItem1.Text = "OW Event";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "Decode All...";
			this.menuItem2.Click += new System.EventHandler(this.OnDecodeAll);
			// 
			// SaveFileDlg
			// 
			this.SaveFileDlg.AddExtension = false;
			this.SaveFileDlg.DefaultExt = "txt";
			this.SaveFileDlg.FileName = "(not used)";
			this.SaveFileDlg.Filter = "Text Files (*.txt)|*.txt";
			this.SaveFileDlg.OverwritePrompt = false;
			this.SaveFileDlg.Title = "Choose Directory";
			// 
			// OWEventEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(419, 287);
			this.Controls.Add(this.button6);
			this.Controls.Add(this.button5);
			this.Controls.Add(this.CategoryPanel);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.OWEventTree);
			this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Menu = this.mnuLocEvent;
			this.MinimumSize = new System.Drawing.Size(390, 270);
			this.Name = "OWEventEditorForm";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.Document;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.TabText = "Overworld Event Editor";
			this.Text = "Overworld Event Editor";
			this.Resize += new System.EventHandler(this.OnResize);
			this.CategoryPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#region Events
		private void OnDrag(object sender, ItemDragEventArgs e)
		{
			DragNode = (TreeNode)e.Item;
			// Only real commands start a move drag; separator nodes stay where the editor places
			// them.
			if ((((TreeNodeExt)DragNode.Tag).nData[0] & nNonEditTag[0]) != nNonEditTag[0])	//disable dragging virtual nodes
			{
				DoDragDrop(e.Item, DragDropEffects.Move);
			}
		}
		private void OnDragEnter(object sender, DragEventArgs e)
		{
			// Any drag over the tree is accepted as a move; OnDragDrop decides whether anything
			// happens.
			e.Effect = DragDropEffects.Move;
		}
		private void OnDragOver(object sender, DragEventArgs e)
		{
			// Selects the node under the pointer while dragging, so the tree's SelectedNode is the
			// drop target when OnDragDrop runs.
			e.Effect = DragDropEffects.Move;
			// Drag coordinates are in screen space and must be converted to tree coordinates
			// before hit-testing.
			Point ClientPoint = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
			TreeNode SelectNode = OWEventTree.GetNodeAt(ClientPoint.X, ClientPoint.Y);
			if (SelectNode != null)
			{
				OWEventTree.SelectedNode = SelectNode;
				OldNode = SelectNode;
			}
		}
		private void OnDragDrop(object sender, DragEventArgs e)
		{
			// Ensure that a destination is available
			e.Effect = DragDropEffects.Move;
			// Calculate where the drop was made
			Point ClientPoint = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
			// Retrieve the node at the drop location
			TreeNode SelectNode = OWEventTree.GetNodeAt(ClientPoint.X, ClientPoint.Y);
			// Ensures that a the drag and drop is being done and
			// that the node does not drag and drop itself
			if ((SelectNode != null) && (SelectNode != DragNode))
			{
				// The dragged node is removed first, so the index read next already reflects the
				// removal and the node lands just after the hovered node, whether it moved up or
				// down.
				OWEventTree.Nodes.Remove(DragNode);
				OWEventTree.Nodes.Insert(OWEventTree.SelectedNode.Index + 1, DragNode);
			}
		}

		/// <summary>
		/// Remove selected nodes
		/// Modify selected nodes
		/// </summary>
		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			// All shortcuts act on the multi-selection kept by TreeViewMS and need a current node.
			if (OWEventTree.SelectedNode != null)
			{
				// Delete without Ctrl removes every selected node, separators included.
				if (e.Modifiers != Keys.Control && e.KeyCode == Keys.Delete)
				{
					TreeNode ComNode;
					List<TreeNode> ClipList = new List<TreeNode>(OWEventTree.SelectedNodes);
					for (int i = 0; i < ClipList.Count; i++)
					{
						ComNode = ClipList[i];
						byte[] nCom = ((TreeNodeExt)ComNode.Tag).nData;
						e.Handled = true;
						ComNode.Remove();
					}
					// The multi-selection is then reset to the single node the tree now reports as
					// selected.
					ClipList.Clear();
					ClipList.Add(OWEventTree.SelectedNode);
					OWEventTree.SelectedNodes = ClipList;
				}
				else if (e.Modifiers == Keys.Control)	//cut copy paste
				{
					TreeNode ComNode;
					byte i;
					if (e.KeyCode == Keys.C)	//copy
					{
						if (OWEventTree.SelectedNodes.Count > 0)
						{	
							// The second argument false means the clipboard does not keep the list
							// after the program exits.
							Clipboard.SetDataObject(new DataObject(new List<TreeNode>(OWEventTree.SelectedNodes)), false);
						}
						e.Handled = true;
					}
					else if (e.KeyCode == Keys.V)	//paste
					{
						List<TreeNode> ClipList = new List<TreeNode>();
						IDataObject iData = Clipboard.GetDataObject();
						// Only clipboard data of the same List<TreeNode> type is pasted; anything
						// else is ignored.
						if (iData.GetDataPresent(ClipList.GetType()))	//check type
						{
							ClipList = (List<TreeNode>)iData.GetData(ClipList.GetType());
							for (i = 0; i < ClipList.Count; i++)
							{
								ComNode = ClipList[i];
								byte[] nCom = ((TreeNodeExt)ComNode.Tag).nData;
								try
								{
									// AddTreeNode selects each inserted node, so the next one goes
									// right after it and the pasted nodes keep their order; an
									// insertion that throws is skipped and the rest continue.
									AddTreeNode(ComNode,Convert.ToBoolean(i));
								}
								catch { }
							}
							ClipList.Clear();
							// Afterwards the multi-selection holds only the last pasted node.
							ClipList.Add(OWEventTree.SelectedNode);
							OWEventTree.SelectedNodes = ClipList;
						}
						e.Handled = true;
					}
					else if (e.KeyCode == Keys.X)	//cut
					{
						if (OWEventTree.SelectedNodes.Count > 0)
						{	
							List<TreeNode> ClipList = new List<TreeNode>(OWEventTree.SelectedNodes);
							// Cut puts the selection on the clipboard before removing it from the
							// tree.
							Clipboard.SetDataObject(new DataObject(ClipList),false);
							for (i = 0; i < ClipList.Count; i++)
							{
								ComNode = ClipList[i];
								byte[] nCom = ((TreeNodeExt)ComNode.Tag).nData;
								ComNode.Remove();
							}
							List<TreeNode> NodeList = new List<TreeNode>();
							NodeList.Add(OWEventTree.SelectedNode);
							OWEventTree.SelectedNodes = NodeList;
						}
						e.Handled = true;
					}
				}
			}
		}
		/// <summary>
		/// insert new node after selected
		/// </summary>
		private void AddTreeNode(TreeNode NewNode, bool bOverrideIf)
		{
			// With nothing selected the node is appended; otherwise it goes after the selection
			// and becomes the new selection, which lets callers chain inserts in order.
			if (OWEventTree.SelectedNode == null)
			{
				OWEventTree.Nodes.Add(NewNode);
			}
			else
			{
				OWEventTree.Nodes.Insert(OWEventTree.SelectedNode.Index + 1, NewNode);
				OWEventTree.SelectedNode = NewNode;
			}
		}

		private void OnEditCommand(object sender, TreeViewEventArgs e)
		{
			// Runs on selection: loads the node's category, command and variant into the combos,
			// then builds and fills the parameter inputs through OnChangeCommand with a null
			// sender.
			byte[] nCom = ((TreeNodeExt)OWEventTree.SelectedNode.Tag).nData;
			if ((nCom[0] & nNonEditTag[0]) != nNonEditTag[0])		//can't modify virtual nodes
			{
				// bNoUpdate keeps the SelectedIndexChanged handlers of CategoryCombo and
				// CommandCombo from reacting to the assignments below.
				bNoUpdate = true;
				CategoryCombo.SelectedIndex = nCom[1];
				CommandCombo.Items.Clear();
				CommandCombo.Items.AddRange(sOWCom[nCom[1]]);
				// Finds the command in this category whose variant list contains the node's opcode
				// as hex text. Example: opcode 0x1F in category 4 is the fourth string of
				// Comparison's list, so CommandCombo gets 0 and VariantCombo gets 3.
				for (byte nComIndx = 0; nComIndx < sOWCom[nCom[1]].Length; nComIndx++)
				{
					for (byte nVarIndx = 0; nVarIndx < sLocVar[nCom[1]][nComIndx].Length; nVarIndx++)
					{
						// The match needs SNES.HexStr to give exactly the text used in sLocVar for
						// the opcode.
						if (sLocVar[nCom[1]][nComIndx][nVarIndx] == SNES.HexStr(nCom[2]))
						{
							VariantCombo.Items.Clear();
							VariantCombo.Items.AddRange(sLocVar[nCom[1]][nComIndx]);
							VariantCombo.SelectedIndex = nVarIndx;
							CommandCombo.SelectedIndex = nComIndx;
							// A null sender lets OnChangeCommand run despite bNoUpdate and keeps
							// it from refilling VariantCombo.
							OnChangeCommand(null, EventArgs.Empty);
							bNoUpdate = false;
							return;
						}
					}
				}
				// With no matching variant, the category and its command list are shown but no
				// command is selected and the parameter panel keeps its previous contents.
				bNoUpdate = false;
			}
		}
		private void OnNewCommand(object sender, EventArgs e)
		{
			// Inserts a placeholder End command, category 5 and opcode 0x52, after the selection,
			// followed by a separator, the same pair DecodeEvents produces for a terminating
			// command.
			TreeNode NewNode = new TreeNode("End");
			NewNode.Tag = new TreeNodeExt();
			((TreeNodeExt)NewNode.Tag).nData = new byte[] { 0x00, 0x05, 0x52 };
			// AddTreeNode selects the new End node when there was a selection, so the separator
			// lands directly after it; with no selection both are appended in order.
			AddTreeNode(NewNode, false);
			NewNode = new TreeNode();
			NewNode.Tag = new TreeNodeExt();
			((TreeNodeExt)NewNode.Tag).nData = nNonEditTag;
			if (OWEventTree.SelectedNode != null)
			{
				OWEventTree.Nodes.Insert(OWEventTree.SelectedNode.Index + 1, NewNode);
			}
			else
			{
				OWEventTree.Nodes.Add(NewNode);
			}
		}

		/// <summary>
		/// Decode event packet into tree nodes
		/// </summary>
		public void DecodeEvents(ushort nEventPacket)
		{
			// Builds nodes for script nEventPacket, appending to whatever the tree already holds.
			// Every command also appends a label "[address]" to the shared
			// GlobalState.sEventLabels list that the label combos offer.
			byte[] nData = GlobalState.SaveRec[(int)RecType.OWEvent][nEventPacket].nData;
			nID = nEventPacket;
			nRomType = GlobalShared.nRomType;
			// The tab title gets the script index appended.
			TabText += " - " + SNES.HexStr(nID, 3);
			ushort nIP = 0;
			ushort nDataSize;
			TreeNode ComNode;
			// Index into the script's CommentAddrList and CommentsList. It only moves forward, so
			// those lists must be in ascending address order, as OnWriteMem writes them.
			byte CommentCtr = 0;
			while (nIP < GlobalState.SaveRec[(int)RecType.OWEvent][nEventPacket].nDataSize)
			{
				ComNode = new TreeNode();
				ComNode.Tag = new TreeNodeExt();
				OESaveRecord SaveRec = (OESaveRecord)GlobalState.SaveRec[(int)RecType.OWEvent][nID];
				if (CommentCtr < SaveRec.CommentAddrList.Count)
				{
					// Every comment recorded at the current address becomes a comment node before
					// the command there; each gets the header {0, 12, 0x53} and a color made by
					// XORing the window color with 0xFF66CC.
					while (CommentCtr < SaveRec.CommentAddrList.Count && nIP == SaveRec.CommentAddrList[CommentCtr])
					{
						ComNode.Text = SaveRec.CommentsList[CommentCtr++];
						((TreeNodeExt)ComNode.Tag).nData = new byte[] { 0x00, 0x0C, 83 };
						ComNode.ForeColor = Color.FromArgb(Color.FromKnownColor(KnownColor.Window).ToArgb() ^ 0xFF66CC);
						((TreeNodeExt)ComNode.Tag).DefForeColor = ComNode.ForeColor;
						OWEventTree.Nodes.Add(ComNode);
						ComNode = new TreeNode();
						ComNode.Tag = new TreeNodeExt();	//reinit
					}
				}
				byte nCmd = nData[nIP];
				// Picks the command's byte length. 0x03 and 0x4F use fixed lengths of 10 and 9
				// instead of the table; 0x3B and 0x3C are 7 bytes and 0x4B is 3 bytes on ROM type
				// 2, and the table applies on other types.
				switch (nCmd)
				{
					case 3:
						nDataSize = 10;
						break;
					case 59:
					case 60:
						if (GlobalShared.nRomType != (byte)Rom.JPN10)
						{
							nDataSize = (ushort)(nCmdSize[nCmd] & 63);
						}
						else
						{
							nDataSize = 7;
						}
						break;
					case 75:
						if (GlobalShared.nRomType != (byte)Rom.JPN10)
						{
							nDataSize = (ushort)(nCmdSize[nCmd] & 63);
						}
						else
						{
							nDataSize = 3;
						}
						break;
					case 79:
						nDataSize = 9;
						break;
					default:
						// Opcode 0x53 or above stops decoding with an error status, leaving the
						// nodes added so far in the tree.
						if (nCmd < 83)
						{
							nDataSize = (ushort)(nCmdSize[nCmd] & 63);
						}
						else
						{
							GlobalShared.PostStatus("Error: Corrupt overworld event packet " + SNES.HexStr(nID, 3));
							return;
						}
						break;
				}
				// Labels are the command's byte offset in the script, so a node's text starts like
				// "[0012] ".
				GlobalState.sEventLabels.Add("[" + SNES.HexStr(nIP) + "]");
				ComNode.Text = GlobalState.sEventLabels[GlobalState.sEventLabels.Count - 1] + " ";
				ComNode.Text += DecodeCommand(nData, nIP);
				((TreeNodeExt)ComNode.Tag).nData = new byte[nDataSize + 2];	//prefix with nodes status
				Array.Copy(nData, nIP, ((TreeNodeExt)ComNode.Tag).nData, 2, nDataSize);
				((TreeNodeExt)ComNode.Tag).nData[1] = (byte)nComType[nCmd];
				OWEventTree.Nodes.Add(ComNode);
				// Advances to the next command; the loop ends once nIP reaches the script's
				// nDataSize.
				nIP += nDataSize;
				// Decoding stops after a command whose text contains "Undocumented".
				if (ComNode.Text.IndexOf("Undocumented", 0) > -1)	//assumes undocumented commands are at the end of the event
				{
					nIP = (ushort)GlobalState.SaveRec[(int)RecType.OWEvent][nEventPacket].nDataSize;	//terminate
				}

				// DecodeCommand ends End, Return, Goto and Direct Page Jump with a newline; the
				// newline is removed from the text and a separator node follows the command.
				if (ComNode.Text.IndexOf("\n", 0) > -1)	//make sure nothing follows command preceding new line
				{
					ComNode.Text = ComNode.Text.Replace("\n", "");
					ComNode = new TreeNode();
					ComNode.Tag = new TreeNodeExt();
					((TreeNodeExt)ComNode.Tag).nData = nNonEditTag;
					OWEventTree.Nodes.Add(ComNode);
				}
			}
		}
		/// <summary>
		/// Decode command to text description
		/// </summary>
		/// <param name="nData">Byte data with command tag</param>
		/// <param name="nDataCtr">Byte # to decode</param>
		public string DecodeCommand(byte[] nData, ushort nDataCtr)
		{
			// Renders the command at nData[nDataCtr] as one line, reading operands at fixed
			// offsets after the opcode; two-byte values are low byte first, as the hand-built
			// pairs below print the high byte first. Callers pass a whole script with its offset,
			// or a node's nData with offset 2 from OnUpdateCommand, in which case relative targets
			// are computed from 2 rather than the command's script address.
			string sLBuf = "";
			uint nTableAddr = 0;

			byte MyCmd = nData[nDataCtr];

			switch (MyCmd)
			{
				case 0x00:
					sLBuf += "InitMemory";
					break;
				case 0x01:
					// The palette number is stored doubled: byte 0x0A shows as palette 05, and
					// OnUpdateCommand shifts left to write it back.
					sLBuf += "SetPalette(" + SNES.HexStr((byte)(nData[nDataCtr + 1] >> 1)) + ")";
					break;
				case 0x02:
					sLBuf += "ObjectMem.0F = (ObjectMem.0F & 4F) | " + SNES.HexStr(nData[nDataCtr + 1]);
					break;
				case 0x03:
					// Opcode 0x03 is always decoded as ten bytes, the opcode plus nine parameters.
					sLBuf += "Command03(" + SNES.HexStr(nData[nDataCtr + 1]) + ", " + SNES.HexStr(nData[nDataCtr + 2]) + ", " + SNES.HexStr(nData[nDataCtr + 3]) + ", " + SNES.HexStr(nData[nDataCtr + 4]) + ", " + SNES.HexStr(nData[nDataCtr + 5]) + ", " + SNES.HexStr(nData[nDataCtr + 6]) + ", " + SNES.HexStr(nData[nDataCtr + 7]) + ", " + SNES.HexStr(nData[nDataCtr + 8]) + ", " + SNES.HexStr(nData[nDataCtr + 9]) + ")";
					break;
				case 0x04:
					// A 24-bit value at +1 printed as six hex digits, then two single bytes.
					sLBuf += "Command04(" + SNES.HexStr(SNES.GetInt24(nData, nDataCtr + 1), 6) + ", " + SNES.HexStr(nData[nDataCtr + 4]) + ", " + SNES.HexStr(nData[nDataCtr + 5]) + ")";
					break;
				case 0x05:
					// A 16-bit word: the low 9 bits are the location number and the top 7 bits an
					// unlabelled field. Example: word 0x0705 gives Loc105 and 03.
					ushort nLocWord = SNES.GetShort(nData, nDataCtr + 1);
					uint nLocation = (uint)(nLocWord & 511);
					uint nUnknown = (uint)((nLocWord & 65024) >> 9);
					sLBuf += "ChangeLocation(Loc" + nLocation.ToString("X").PadLeft(3, '0') + ", x" + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ", y" + nData[nDataCtr + 4].ToString("X").PadLeft(2, '0') + ", " + nUnknown.ToString("X").PadLeft(2, '0') + ")";
					break;
				case 0x06:
				case 0x41:
					sLBuf += "DirectPageJump\n";
					break;
				case 0x07:
					// The layer is shown as 3 minus the stored byte, so stored 2 reads L1;
					// OnUpdateCommand applies the same subtraction when writing.
					sLBuf += "SetTile(L" + ((byte)(3 - nData[nDataCtr + 1])).ToString("X") + ", x" + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + ", y" + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 4].ToString("X").PadLeft(2, '0') + ")";
					break;
				case 0x08:
					// The target is stored 1024 above the script offset: stored 0x0430 shows as
					// [0030]. The last byte is cast to CharArg and printed by name.
					sLBuf += "PCSub([" + SNES.HexStr((ushort)(SNES.GetShort(nData, nDataCtr + 1) - 1024)) + "], " + ((CharArg)nData[nDataCtr + 3]).ToString() + ")";
					break;
				case 0x09:
				case 0x43:
					// High byte printed first with 4 subtracted, which is the same 1024 offset:
					// bytes 20 05 show as [0120]. ProcessLabels writes the high byte back with 4
					// added and sets the byte after it.
					sLBuf += "AddObject([" + ((byte)(nData[nDataCtr + 2] - 0x04)).ToString("X").PadLeft(2, '0') + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0');
					if (MyCmd == 0x09)
					{
						sLBuf += "], t0)";
					}
					else if (MyCmd == 0x43)
					{
						sLBuf += "], t1)";
					}
					break;
				case 0x0A:
					sLBuf += "Command0A(ObjectMem." + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ")";
					break;
				case 0x0B:
					sLBuf += "ObjectMem." + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + " += 1";
					break;
				case 0x0C:
					sLBuf += "ObjectMem." + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + " -= 1";
					break;
				case 0x0D:
					sLBuf += "ObjectMem." + SNES.HexStr(nData[nDataCtr + 1]) + " = " + SNES.HexStr(nData[nDataCtr + 2]);
					break;
				case 0x0E:
				case 0x0F:
				case 0x14:
				case 0x15:
				case 0x44:
				case 0x45:
					// 0x0E/0x0F act on object memory, 0x14/0x15 on a 16-bit address and 0x44/0x45
					// on a table entry; the first opcode of each pair sets and the second resets.
					sLBuf += "BitMath(";
					if (MyCmd == 0x0E || MyCmd == 0x0F)
					{
						sLBuf += "ObjectMem." + SNES.HexStr(nData[nDataCtr + 1]) + ", " + SNES.HexStr(nData[nDataCtr + 2]) + ", ";
					}
					else if (MyCmd == 0x14 || MyCmd == 0x15)
					{
						sLBuf += GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + ", " + SNES.HexStr(nData[nDataCtr + 3]) + ", ";
					}
					else
					{
						// For 0x44/0x45 the byte at +1 picks a table: 0 prints Exit and the index,
						// 1 and 2 give an address of 3 bytes per index from a fixed base. Example:
						// selector 1, index 2 gives 0x7E0000 + 0x8300 + 6 = 0x7E8306. The value
						// column always prints 80.
						nTableAddr = 0x7E0000;
						switch (nData[nDataCtr + 1])
						{
							case 0x00:
								sLBuf += "Exit" + SNES.HexStr(nData[nDataCtr + 2]);
								break;
							case 0x01:
								nTableAddr += (0x8300u + (3u * nData[nDataCtr + 2]));
								sLBuf += GlobalShared.KnownAddr(nTableAddr);
								break;
							case 0x02:
								nTableAddr += (0x8180u + (3u * nData[nDataCtr + 2]));
								sLBuf += GlobalShared.KnownAddr(nTableAddr);
								break;
						}
						sLBuf += ", 80, ";
					}
					if (MyCmd == 0x0E || MyCmd == 0x14 || MyCmd == 0x44)
					{
						sLBuf += "Set)";
					}
					else
					{
						sLBuf += "Reset)";
					}
					break;
				case 0x10:
				case 0x13:
					// 0x10 always stores zero and 0x13 stores the byte at +3; both take a 16-bit
					// address ORed with 0x7E0000 and named through GlobalShared.KnownAddr.
					sLBuf += GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + " = ";
					if (MyCmd == 0x10)
					{
						sLBuf += "00";
					}
					else
					{
						sLBuf += SNES.HexStr(nData[nDataCtr + 3]);
					}
					break;
				case 0x11:
					sLBuf += GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + " += 1";
					break;
				case 0x12:
					sLBuf += GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + " -= 1";
					break;
				case 0x16:
					// 0x16 has the object slot at +1 and the address at +2 and stores into the
					// address; 0x17 uses the same layout but stores into the object slot.
					sLBuf += GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 2))) + " = ObjectMem." + SNES.HexStr(nData[nDataCtr + 1]);
					break;
				case 0x17:
					sLBuf += "ObjectMem." + SNES.HexStr(nData[nDataCtr + 1]) + " = " + GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 2)));
					break;
				case 0x18:
					sLBuf += "ObjectMem." + SNES.HexStr(nData[nDataCtr + 1]) + " = ObjectMem." + SNES.HexStr(nData[nDataCtr + 2]);
					break;
				case 0x19:
					// 0x19 copies from the address at +3 into the address at +1; OnUpdateCommand
					// writes them in that order.
					sLBuf += GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + " = " + GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 3)));
					break;
				case 0x1A:
					// Goto stores its target 1023 above the script offset, unlike the 1024 of
					// PCSub and GoSub: stored 0x0411 shows as [0012].
					sLBuf += "Goto [" + SNES.HexStr((ushort)(SNES.GetShort(nData, nDataCtr + 1) - 1023)) + "]\n";
					break;
				case 0x1B:
					// Relative branches: the target is this command's offset plus the signed byte.
					// Example: at offset 0x0010 a byte 0xFA is −6, so the target is [000A].
					sLBuf += "DecrementUntilZero(MemAddr+" + SNES.HexStr(nData[nDataCtr + 1]) + ", [" + SNES.HexStr((ushort)(nDataCtr + (sbyte)nData[nDataCtr + 2])) + "])";
					break;
				case 0x1C:
					// Object comparisons keep the slot at +1; 0x1C/0x1D compare with zero and have
					// the branch byte at +2, the others a value at +2 and the branch at +3.
					sLBuf += "If(ObjectMem." + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + " == 00) Goto [" + ((ushort)(nDataCtr + (sbyte)nData[nDataCtr + 2])).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x1D:
					sLBuf += "If(ObjectMem." + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + " != 00) Goto [" + ((ushort)(nDataCtr + (sbyte)nData[nDataCtr + 2])).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x1E:
					sLBuf += "If(ObjectMem." + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + " != " + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + ") Goto [" + ((ushort)(nDataCtr + (sbyte)nData[nDataCtr + 3])).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x1F:
					sLBuf += "If(ObjectMem." + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + " == " + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + ") Goto [" + ((ushort)(nDataCtr + (sbyte)nData[nDataCtr + 3])).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x20:
					sLBuf += "If(ObjectMem." + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + " & " + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + ") Goto [" + ((ushort)(nDataCtr + (sbyte)nData[nDataCtr + 3])).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x21:
					sLBuf += "If(ObjectMem." + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + " !& " + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + ") Goto [" + ((ushort)(nDataCtr + (sbyte)nData[nDataCtr + 3])).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x22:
					// Memory comparisons take a 16-bit address at +1, so their branch byte is at
					// +3 when comparing with zero and at +4 after a value byte.
					sLBuf += "If(" + GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + " == 00) Goto [" + ((uint)(nDataCtr + (sbyte)nData[nDataCtr + 3])).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x23:
					sLBuf += "If(" + GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + " != 00) Goto [" + ((uint)(nDataCtr + (sbyte)nData[nDataCtr + 3])).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x24:
					sLBuf += "If(" + GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + " != " + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ") Goto [" + ((ushort)(nDataCtr + (sbyte)nData[nDataCtr + 4])).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x25:
					sLBuf += "If(" + GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + " == " + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ") Goto [" + ((ushort)(nDataCtr + (sbyte)nData[nDataCtr + 4])).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x26:
					sLBuf += "If(" + GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + " & " + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ") Goto [" + ((ushort)(nDataCtr + (sbyte)nData[nDataCtr + 4])).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x27:
					sLBuf += "If(" + GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + " !& " + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ") Goto [" + ((ushort)(nDataCtr + (sbyte)nData[nDataCtr + 4])).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x28:
				case 0x29:
					sLBuf += "Command28(" + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ", ";
					if (MyCmd == 0x28)
					{
						sLBuf += "0)";
					}
					else
					{
						sLBuf += "1)";
					}
					break;
				case 0x2A:
				case 0x2B:
					sLBuf += "Command2A(" + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + ", ";
					if (MyCmd == 0x2A)
					{
						sLBuf += "0)";
					}
					else
					{
						sLBuf += "1)";
					}
					break;
				case 0x2C:
					sLBuf += "SetObjCoords(x" + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ", y" + nData[nDataCtr + 4].ToString("X").PadLeft(2, '0') + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ")";
					break;
				case 0x2D:
					sLBuf += "SkipNextByte " + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0');
					break;
				case 0x2E:
				case 0x2F:
					sLBuf += "SpriteMovement(" + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 4].ToString("X").PadLeft(2, '0') + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ", ";
					if (MyCmd == 0x2E)
					{
						sLBuf += "0)";
					}
					else
					{
						sLBuf += "1)";
					}
					break;
				case 0x30:
					sLBuf += "LoadSprite(" + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ")";
					break;
				case 0x31:
				case 0x32:
				case 0x38:
					// The byte counts 64ths of a second: 0x40 prints 1.000, and the largest byte
					// 0xFF gives 3.984, the Pause spin's maximum.
					sLBuf += "Pause(" + (nData[nDataCtr + 1] * .015625f).ToString("F03") + ", ";
					switch (MyCmd)
					{
						case 0x31:
							sLBuf += "Loc)";
							break;
						case 0x32:
							sLBuf += "Glo)";
							break;
						case 0x38:
						default:
							sLBuf += "Gen)";
							break;
					}
					break;
				case 0x33:
					sLBuf += "Command33(" + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 5].ToString("X").PadLeft(2, '0') + nData[nDataCtr + 4].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 7].ToString("X").PadLeft(2, '0') + nData[nDataCtr + 6].ToString("X").PadLeft(2, '0') + ")";
					break;
				case 0x34:
				case 0x4E:
					// 0x34 carries a two-byte address printed with a fixed C2 bank; 0x4E carries
					// its own bank byte at +3.
					sLBuf += "CallFunc [";
					if (MyCmd == 0x34)
					{
						sLBuf += "C2";
					}
					else
					{
						sLBuf += nData[nDataCtr + 3].ToString("X").PadLeft(2, '0');
					}
					sLBuf += ":" + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + "]";
					break;
				case 0x35:
					sLBuf += "SetDestCoords(" + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + ")";
					break;
				case 0x36:
					// GoSub uses the same 1024 offset as PCSub: stored 0x0430 shows as [0030].
					sLBuf += "GoSub [" + ((SNES.GetShort(nData, nDataCtr + 1)) - 1024u).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x37:
					sLBuf += "Return\n";
					break;
				case 0x39:
					sLBuf += "SetSpeed(" + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ")";
					break;
				case 0x3A:
					sLBuf += "Command3A(" + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ")";
					break;
				case 0x3B:
				case 0x3C:
					// 0x3B/0x3C name the sound through GlobalShared.sSoundEffect except on ROM
					// type 2, where they are 7 bytes long and printed raw.
					if (GlobalShared.nRomType != (byte)Rom.JPN10)
					{
						sLBuf += "PlayPositionalSound(" + GlobalShared.sSoundEffect[nData[nDataCtr + 1]] + ", " + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + ")";
					}
					else
					{
						sLBuf += "Command" + nData[nDataCtr].ToString("X").PadLeft(2, '0') + "(" + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 4].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 5].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 6].ToString("X").PadLeft(2, '0') + ")";
					}
					break;
				case 0x3D:
				case 0x4A:
					sLBuf += "PlaySong(";
					// OpcodeDisplay.DisplayMusic appends the song text; 0x3D prints true and 0x4A
					// false, matching the Conditional combo of the Play Song layout.
					sLBuf = OpcodeDisplay.DisplayMusic(nData, nDataCtr, sLBuf);
					sLBuf += ", ";
					if (MyCmd == 0x3D)
					{
						sLBuf += "true)";
					}
					else
					{
						sLBuf += "false)";
					}
					break;
				case 0x3E:
					sLBuf += "Command3E(" + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ")";
					break;
				case 0x3F:
				case 0x40:
					sLBuf += "Command3F(" + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 4].ToString("X").PadLeft(2, '0') + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ", ";
					if (MyCmd == 0x3F)
					{
						sLBuf += "0)";
					}
					else
					{
						sLBuf += "1)";
					}
					break;
				case 0x42:
					sLBuf += "Command42(" + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ")";
					break;
				case 0x46:
					sLBuf += "ObjectMem." + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + " += " + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0');
					break;
				case 0x47:
					sLBuf += "ObjectMem." + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + " -= " + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0');
					break;
				case 0x48:
					sLBuf += GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + " += " + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0');
					break;
				case 0x49:
					sLBuf += GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + " -= " + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0');
					break;
				case 0x4B:
					sLBuf += "Command4B(" + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0');
					// Only ROM types other than 2 have the last two bytes, matching the 5-byte and
					// 3-byte sizes used in DecodeEvents.
					if (GlobalShared.nRomType != (byte)Rom.JPN10)
					{
						sLBuf += ", " + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 4].ToString("X").PadLeft(2, '0');
					}
					sLBuf += ")";
					break;
				case 0x4C:
					sLBuf += "If(" + GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + " < " + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ") Goto [" + ((ushort)(nDataCtr + (sbyte)nData[nDataCtr + 4])).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x4D:
					sLBuf += "If(" + GlobalShared.KnownAddr((uint)(0x7E0000 | SNES.GetShort(nData, nDataCtr + 1))) + " >= " + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ") Goto [" + ((ushort)(nDataCtr + (sbyte)nData[nDataCtr + 4])).ToString("X").PadLeft(4, '0') + "]";
					break;
				case 0x4F:
					// Copy Tiles prints eight single bytes: source layer, X, Y, destination layer,
					// X, Y, width and height, the same order OnUpdateCommand writes from spins 0
					// to 7.
					sLBuf += "CopyTiles(L" + nData[nDataCtr + 1].ToString("X") + ", x" + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + ", y" + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ", L" + nData[nDataCtr + 4].ToString("X").PadLeft(2, '0') + ", x" + nData[nDataCtr + 5].ToString("X").PadLeft(2, '0') + ", y" + nData[nDataCtr + 6].ToString("X").PadLeft(2, '0') + ", w" + nData[nDataCtr + 7].ToString("X").PadLeft(2, '0') + ", h" + nData[nDataCtr + 8].ToString("X").PadLeft(2, '0') + ")";
					break;
				case 0x50:
					sLBuf += "Command50(" + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 3].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 4].ToString("X").PadLeft(2, '0') + ")";
					break;
				case 0x51:
					sLBuf += "Command51(" + nData[nDataCtr + 1].ToString("X").PadLeft(2, '0') + ", " + nData[nDataCtr + 2].ToString("X").PadLeft(2, '0') + ")";
					break;
				case 0x52:
					sLBuf += "End\n";
					break;
				default:
					// Opcodes without a case, 0x53 among them, print their number.
					sLBuf += "UnknownCommand: " + MyCmd.ToString("X").PadLeft(2, '0');
					break;
			}
			return sLBuf;
		}

		private void OnResize(object sender, EventArgs e)
		{
			// The tree fills the client area to the right of the 170-pixel input column; both
			// panels grow and shrink with the form's height.
			OWEventTree.Height = ClientRectangle.Height - 4;
			OWEventTree.Width = ClientRectangle.Width - 170;
			CategoryPanel.Height = ClientRectangle.Height - 60;
			CommandPanel.Height = ClientRectangle.Height - 120;
		}

		/// <summary>
		/// Add Location Label
		/// </summary>
		private void OnLabel(object sender, EventArgs e)
		{
			// A separator (empty text) holds no command, so it takes no label.
			if (OWEventTree.SelectedNode == null || OWEventTree.SelectedNode.Text == "")
			{
				return;
			}
			// PromptForm collects the label name; blank or whitespace-only input changes nothing.
			PromptForm PromptForm = new PromptForm();
			PromptForm.ShowDialog();
			String sLabel = PromptForm.PromptText.Text.Trim();
			PromptForm.Dispose();
			if (sLabel != "")
			{
				// The new label joins GlobalState.sEventLabels so the label combos offer it, and
				// replaces the node's leading "[...]" if it has one. Example: "[0012] End" named
				// loop becomes "[loop] End".
				GlobalState.sEventLabels.Add("[" + sLabel + "]");
				String sText = OWEventTree.SelectedNode.Text;
				if (sText[0] == '[')
				{
					OWEventTree.SelectedNode.Text = GlobalState.sEventLabels[GlobalState.sEventLabels.Count - 1] + sText.Remove(0, sText.IndexOf(']', 0) + 1);
				}
				else
				{
					// A node without a leading label, such as a comment, gets the label prepended
					// with no space.
					OWEventTree.SelectedNode.Text = GlobalState.sEventLabels[GlobalState.sEventLabels.Count - 1] + sText;
				}
			}
		}

		/// <summary>
		/// Setup selected command inputs
		/// </summary>
		private void OnChangeCommand(object sender, EventArgs e)
		{
			// Rebuilds the parameter inputs for the chosen command and, when the node already
			// holds one of that command's opcodes, fills them from the node. User changes run only
			// while bNoUpdate is clear; OnEditCommand and OnChangeCategory call with a null sender
			// to force a run.
			if (bNoUpdate == false || sender == null)
			{
				if (OWEventTree.SelectedNode != null)
				{
					ushort i;
					byte[] nCom = ((TreeNodeExt)OWEventTree.SelectedNode.Tag).nData;
					// CommandPanel is emptied every time; each branch below adds back only the
					// controls it uses.
					CommandPanel.Controls.Clear();
					// Only a user change of command reloads the variant list and resets it to the
					// first opcode.
					if (sender != null)
					{
						VariantCombo.Items.Clear();
						VariantCombo.Items.AddRange(sLocVar[CategoryCombo.SelectedIndex][CommandCombo.SelectedIndex]);
						VariantCombo.SelectedIndex = 0;
					}
					//init
					Controls.Remove(ComText1);
					// ComCombo[0] may still carry a handler from the previous layout, so all three
					// are detached and a branch attaches the one it needs; removing a handler that
					// is not attached does nothing.
					ComCombo[0].SelectedIndexChanged -= new EventHandler(OnChangeMemAssignment);
					ComCombo[0].SelectedIndexChanged -= new EventHandler(OnChangeValueAssignment);
					ComCombo[0].SelectedIndexChanged -= new EventHandler(OnChangeComparison);
					ComText1.Enter -= new EventHandler(TextFocusEnter);
					ComText1.Leave -= new EventHandler(TextFocusLeave);
					for (i = 0; i < 16; i++)
					{
						ComCombo[i].Items.Clear();
					}
					// Pause leaves spin 0 in decimal with three places; spins 0 to 5 go back to
					// whole hexadecimal numbers here.
					for (i = 0; i < 6; i++)
					{
						ComSpin[i].DecimalPlaces = 0;
						ComSpin[i].Enabled = true;
						ComSpin[i].Hexadecimal = true;
					}
					// ComText1 goes back to the small upper-case box; only the Comments branch
					// changes it again.
					ComText1.Text = "";
					ComText1.CharacterCasing = CharacterCasing.Upper;
					ComText1.Enabled = true;
					ComText1.ReadOnly = false;
					ComText1.Size = new Size(74, 45);

					//individual code
					if ((String)CommandCombo.SelectedItem == "Mem-to-Mem")
					{
						// The type index maps to opcodes in OnUpdateCommand: 0 to 0x19, 1 to 0x17,
						// 2 to 0x16 and 3 to 0x18.
						ComCombo[0].Items.AddRange(new object[] { "Mem-to-Mem", "Mem-to-Object", "Object-to-Mem", "Object-to-Object" });
						// The handler is attached before SelectedIndex is set, so the spin ranges
						// change first; NumericUpDown rejects a Value outside Minimum..Maximum, so
						// the ranges must be set before the values below.
						ComCombo[0].SelectedIndexChanged += new EventHandler(OnChangeMemAssignment);
						ComCombo[0].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[0]);
						for (i = 1; i < 3; i++)
						{
							CommandPanel.Controls.Add(ComSpin[i]);
						}
						ComLabel[0].Text = "Type";
						ComLabel[1].Text = "Load from";
						ComLabel[2].Text = "Store to";
						for (i = 0; i < 3; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						// Values are filled only when the node's opcode is the selected variant;
						// otherwise the layout keeps defaults for a new command. Every branch
						// below follows this rule.
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							switch (nCom[2])
							{
								// 0x16: object slot in nCom[3], 16-bit address in nCom[4..5]; the
								// bank 0x7E0000 is ORed in so the value fits the spin's address
								// range.
								case 0x16:
									ComCombo[0].SelectedIndex = 2;
									ComSpin[1].Value = nCom[3];
									ComSpin[2].Value = (0x7E0000 | SNES.GetShort(nCom, 4));
									break;
								case 0x17:
									ComCombo[0].SelectedIndex = 1;
									ComSpin[1].Value = (0x7E0000 | SNES.GetShort(nCom, 4));
									ComSpin[2].Value = nCom[3];
									break;
								case 0x18:
									ComCombo[0].SelectedIndex = 3;
									ComSpin[1].Value = nCom[4];
									ComSpin[2].Value = nCom[3];
									break;
								case 0x19:
									// 0x19 stores the destination first and the source second, so
									// the source spin reads nCom[5..6].
									ComSpin[1].Value = (0x7E0000 | SNES.GetShort(nCom, 5));
									ComSpin[2].Value = (0x7E0000 | SNES.GetShort(nCom, 3));
									break;
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "ObjectMem.0F")
					{
						// ObjectMem.0F takes one byte; DecodeCommand shows it ORed into the masked
						// slot.
						ComSpin[0].Increment = 1;
						ComSpin[0].Maximum = 255;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						ComLabel[0].Text = "Value";
						CommandPanel.Controls.Add(ComLabel[0]);
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							ComSpin[0].Value = nCom[3];
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Unknown 0A")
					{
						ComSpin[0].Increment = 1;
						// Object memory slots run 0 to 63 here, the same range the assignment
						// handlers give object addresses.
						ComSpin[0].Maximum = 63;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						ComLabel[0].Text = "ObjectMem";
						CommandPanel.Controls.Add(ComLabel[0]);
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							ComSpin[0].Value = nCom[3];
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Value-to-Mem (A)")
					{
						// Index 0 writes memory through 0x10 or 0x13, index 1 writes object memory
						// through 0x0D.
						ComCombo[0].Items.AddRange(new object[] { "Value-to-Mem", "Value-to-Object" });
						ComCombo[0].SelectedIndexChanged += new EventHandler(OnChangeValueAssignment);
						ComCombo[0].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[0]);
						ComSpin[1].Increment = 1;
						ComSpin[1].Maximum = 255;
						ComSpin[1].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[1]);
						CommandPanel.Controls.Add(ComSpin[2]);
						ComLabel[0].Text = "Type";
						ComLabel[1].Text = "Value";
						ComLabel[2].Text = "Store to";
						for (i = 0; i < 3; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							switch (nCom[2])
							{
								// 0x0D keeps the slot in nCom[3] and the value in nCom[4].
								case 0x0D:
									ComCombo[0].SelectedIndex = 1;
									ComSpin[1].Value = nCom[4];
									ComSpin[2].Value = nCom[3];
									break;
								// 0x10 has no value byte and always stores zero; OnUpdateCommand
								// chooses 0x10 whenever the value is 0.
								case 0x10:
									ComSpin[1].Value = 0;
									ComSpin[2].Value = (0x7E0000 | SNES.GetShort(nCom, 3));
									break;
								case 0x13:
									ComSpin[1].Value = nCom[5];
									ComSpin[2].Value = (0x7E0000 | SNES.GetShort(nCom, 3));
									break;
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Bit Math")
					{
						// Addr Type 0 covers both 0x14/0x15 and the table form 0x44/0x45;
						// OnUpdateCommand tells them apart from the value and address.
						ComCombo[0].Items.AddRange(new object[] { "Mem", "Object" });
						ComCombo[0].SelectedIndexChanged += new EventHandler(OnChangeValueAssignment);
						ComCombo[0].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[0]);
						ComSpin[1].Increment = 1;
						ComSpin[1].Maximum = 255;
						ComSpin[1].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[1]);
						CommandPanel.Controls.Add(ComSpin[2]);
						ComCombo[3].Items.AddRange(new object[] { "Set", "Reset" });
						ComCombo[3].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[3]);
						ComLabel[0].Text = "Addr Type";
						ComLabel[1].Text = "Value";
						ComLabel[2].Text = "Address";
						ComLabel[3].Text = "Operation";
						for (i = 0; i < 4; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							switch (nCom[2])
							{
								case 0x0E:
								case 0x0F:
									ComCombo[0].SelectedIndex = 1;
									ComSpin[1].Value = nCom[4];
									ComSpin[2].Value = nCom[3];
									break;
								case 0x14:
								case 0x15:
									ComSpin[1].Value = nCom[5];
									ComSpin[2].Value = (0x7E0000 | SNES.GetShort(nCom, 3));
									break;
								// 0x44/0x45: the value is fixed at 128 and the selector byte picks
								// a table base; selector 0 uses 7-byte entries from 0x7E7E00,
								// selectors 1 and 2 use 3-byte entries from 0x7E8300 and 0x7E8180.
								// Example: selector 2, index 4 gives 0x7E818C.
								default:
									ComSpin[1].Value = 128;
									switch (nCom[3])
									{
										case 0:
											ComSpin[2].Value = (0x7E7E00 + (nCom[4] * 7));
											break;
										case 1:
											ComSpin[2].Value = (0x7E8300 + (nCom[4] * 3));
											break;
										case 2:
											ComSpin[2].Value = (0x7E8180 + (nCom[4] * 3));
											break;
									}
									break;
							}
							// The second opcode of each pair is the Reset form.
							switch (nCom[2])
							{
								case 0x0F:
								case 0x15:
								case 0x45:
									ComCombo[3].SelectedIndex = 1;
									break;
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Value-to-Mem (B)")
					{
						// A value of 1 selects the increment and decrement opcodes 0x0B, 0x0C,
						// 0x11 and 0x12 on update; other values select 0x46 to 0x49, which carry a
						// value byte.
						ComCombo[0].Items.AddRange(new object[] { "Mem", "Object" });
						ComCombo[0].SelectedIndexChanged += new EventHandler(OnChangeValueAssignment);
						ComCombo[0].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[0]);
						ComSpin[1].Increment = 1;
						ComSpin[1].Maximum = 255;
						ComSpin[1].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[1]);
						CommandPanel.Controls.Add(ComSpin[2]);
						ComCombo[3].Items.AddRange(new object[] { "Add", "Subtract" });
						ComCombo[3].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[3]);
						ComLabel[0].Text = "Addr Type";
						ComLabel[1].Text = "Value";
						ComLabel[2].Text = "Address";
						ComLabel[3].Text = "Operation";
						for (i = 0; i < 4; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							switch (nCom[2])
							{
								// The increment and decrement opcodes have no value byte, so the
								// value shows as 1.
								case 0x0B:
								case 0x0C:
									ComCombo[0].SelectedIndex = 1;
									ComSpin[1].Value = 1;
									ComSpin[2].Value = nCom[3];
									break;
								case 0x11:
								case 0x12:
									ComSpin[1].Value = 1;
									ComSpin[2].Value = (0x7E0000 | SNES.GetShort(nCom, 3));
									break;
								case 0x46:
								case 0x47:
									ComCombo[0].SelectedIndex = 1;
									ComSpin[1].Value = nCom[4];
									ComSpin[2].Value = nCom[3];
									break;
								case 0x48:
								case 0x49:
									ComSpin[1].Value = nCom[5];
									ComSpin[2].Value = (0x7E0000 | SNES.GetShort(nCom, 3));
									break;
							}
							// 0x0C, 0x12, 0x47 and 0x49 subtract.
							switch (nCom[2])
							{
								case 0x0C:
								case 0x12:
								case 0x47:
								case 0x49:
									ComCombo[3].SelectedIndex = 1;
									break;
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Change Location")
					{
						// The combo index is used directly as the location number, both here and
						// when writing.
						ComCombo[0].Items.AddRange(GlobalShared.sLocation);
						ComCombo[0].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[0]);
						for (i = 1; i < 3; i++)
						{
							ComSpin[i].Increment = 1;
							ComSpin[i].Maximum = 255;
							ComSpin[i].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[i]);
						}
						// The unlabelled field is 7 bits wide, hence 0 to 127.
						ComSpin[3].Increment = 1;
						ComSpin[3].Maximum = 127;
						ComSpin[3].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[3]);
						ComLabel[0].Text = "Location";
						ComLabel[1].Text = "X Coord";
						ComLabel[2].Text = "Y Coord";
						ComLabel[3].Text = "Unknown";
						for (i = 0; i < 4; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							// Splits the word as DecodeCommand does: low 9 bits select the
							// location, top 7 bits fill the extra field.
							ushort nLocWord = SNES.GetShort(nCom, 3);
							ComCombo[0].SelectedIndex = nLocWord & 511;
							ComSpin[1].Value = nCom[5];
							ComSpin[2].Value = nCom[6];
							ComSpin[3].Value = (nLocWord & 65024) >> 9;
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Comparison")
					{
						ComCombo[0].Items.AddRange(new object[] { "Mem", "Object" });
						ComCombo[0].SelectedIndexChanged += new EventHandler(OnChangeComparison);
						ComCombo[0].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[0]);
						CommandPanel.Controls.Add(ComSpin[1]);
						ComSpin[2].Increment = 1;
						ComSpin[2].Maximum = 255;
						ComSpin[2].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[2]);
						// Operator order must match OnUpdateCommand's encoding: 0 ==, 1 !=, 2 &, 3
						// !&, 4 <, 5 >=; only memory comparisons have opcodes for < and >=.
						ComCombo[3].Items.AddRange(new object[] { " == ", " != ", " & ", " !& ", " < ", " >= " });
						ComCombo[3].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[3]);
						// The branch target is chosen as label text from GlobalState.sEventLabels;
						// ProcessLabels turns it into the branch byte on save.
						ComCombo[4].Items.AddRange(GlobalState.sEventLabels.ToArray());
						ComCombo[4].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[4]);
						ComLabel[0].Text = "Addr Type";
						ComLabel[1].Text = "Value";
						ComLabel[2].Text = "Address";
						ComLabel[3].Text = "Operation";
						ComLabel[4].Text = "Label";
						for (i = 0; i < 5; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							switch (nCom[2])
							{
								// Object comparisons with zero, 0x1C and 0x1D, have no value byte,
								// so the value shows 0.
								case 0x1C:
									ComCombo[0].SelectedIndex = 1;
									ComSpin[1].Value = nCom[3];
									ComSpin[2].Value = 0;
									break;
								case 0x1D:
									ComCombo[0].SelectedIndex = 1;
									ComSpin[1].Value = nCom[3];
									ComSpin[2].Value = 0;
									ComCombo[3].SelectedIndex = 1;
									break;
								case 0x1E:
									ComCombo[0].SelectedIndex = 1;
									ComSpin[1].Value = nCom[3];
									ComSpin[2].Value = nCom[4];
									ComCombo[3].SelectedIndex = 1;
									break;
								case 0x1F:
									ComCombo[0].SelectedIndex = 1;
									ComSpin[1].Value = nCom[3];
									ComSpin[2].Value = nCom[4];
									break;
								case 0x20:
									ComCombo[0].SelectedIndex = 1;
									ComSpin[1].Value = nCom[3];
									ComSpin[2].Value = nCom[4];
									ComCombo[3].SelectedIndex = 2;
									break;
								case 0x21:
									ComCombo[0].SelectedIndex = 1;
									ComSpin[1].Value = nCom[3];
									ComSpin[2].Value = nCom[4];
									ComCombo[3].SelectedIndex = 3;
									break;
								case 0x22:
									ComSpin[1].Value = (0x7E0000 | SNES.GetShort(nCom, 3));
									ComSpin[2].Value = 0;
									break;
								case 0x23:
									ComSpin[1].Value = (0x7E0000 | SNES.GetShort(nCom, 3));
									ComSpin[2].Value = 0;
									ComCombo[3].SelectedIndex = 1;
									break;
								case 0x24:
									ComSpin[1].Value = (0x7E0000 | SNES.GetShort(nCom, 3));
									ComSpin[2].Value = nCom[5];
									ComCombo[3].SelectedIndex = 1;
									break;
								case 0x25:
									ComSpin[1].Value = (0x7E0000 | SNES.GetShort(nCom, 3));
									ComSpin[2].Value = nCom[5];
									break;
								case 0x26:
									ComSpin[1].Value = (0x7E0000 | SNES.GetShort(nCom, 3));
									ComSpin[2].Value = nCom[5];
									ComCombo[3].SelectedIndex = 2;
									break;
								case 0x27:
									ComSpin[1].Value = (0x7E0000 | SNES.GetShort(nCom, 3));
									ComSpin[2].Value = nCom[5];
									ComCombo[3].SelectedIndex = 3;
									break;
								case 0x4C:
									ComSpin[1].Value = (0x7E0000 | SNES.GetShort(nCom, 3));
									ComSpin[2].Value = nCom[5];
									ComCombo[3].SelectedIndex = 4;
									break;
								case 0x4D:
									ComSpin[1].Value = (0x7E0000 | SNES.GetShort(nCom, 3));
									ComSpin[2].Value = nCom[5];
									ComCombo[3].SelectedIndex = 5;
									break;
							}
							// Selects the label equal to the node text from its last "[" onward.
							// Example: for "[0010] If(ObjectMem.05 == 00) Goto [000A]" the compare
							// starts at "[000A]" and runs for that label's length; with no match,
							// index 0 stays selected.
							for (i = 0; i < GlobalState.sEventLabels.Count; i++)
							{
								if (String.Compare(OWEventTree.SelectedNode.Text, OWEventTree.SelectedNode.Text.LastIndexOf("["), GlobalState.sEventLabels[i], 0, GlobalState.sEventLabels[i].Length, false) == 0)
								{
									ComCombo[4].SelectedIndex = i;
									break;
								}
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Decrement Until Zero")
					{
						// A byte offset from 0 to 63, shown by DecodeCommand as MemAddr+nn.
						ComSpin[0].Increment = 1;
						ComSpin[0].Maximum = 63;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						ComCombo[1].Items.AddRange(GlobalState.sEventLabels.ToArray());
						ComCombo[1].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[1]);
						ComLabel[0].Text = "Address";
						ComLabel[1].Text = "Label";
						for (i = 0; i < 2; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							ComSpin[0].Value = nCom[3];
							for (i = 0; i < GlobalState.sEventLabels.Count; i++)
							{
								if (String.Compare(OWEventTree.SelectedNode.Text, OWEventTree.SelectedNode.Text.LastIndexOf("["), GlobalState.sEventLabels[i], 0, GlobalState.sEventLabels[i].Length, false) == 0)
								{
									ComCombo[1].SelectedIndex = i;
									break;
								}
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "End")
					{
						// Index 0 is End (0x52), index 1 is Return (0x37).
						ComCombo[0].Items.AddRange(new object[] { "End", "Return" });
						ComCombo[0].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[0]);
						ComLabel[0].Text = "Stop Type";
						CommandPanel.Controls.Add(ComLabel[0]);
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							switch (nCom[2])
							{
								case 0x37:
									ComCombo[0].SelectedIndex = 1;
									break;
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "External Function")
					{
						ComSpin[0].Increment = 1;
						// Holds a full 24-bit address; on update a bank of 0xC2 selects the short
						// form 0x34 and any other bank 0x4E.
						ComSpin[0].Maximum = 16777215;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						ComLabel[0].Text = "Function";
						CommandPanel.Controls.Add(ComLabel[0]);
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							switch (nCom[2])
							{
								case 0x34:
									// 0x34 stores only the low 16 bits, so the C2 bank is ORed
									// back in for display.
									ComSpin[0].Value = (0xC20000 | SNES.GetShort(nCom, 3));
									break;
								case 0x4E:
									ComSpin[0].Value = SNES.GetInt24(nCom, 3);
									break;
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "PC-related Subroutine")
					{
						// Target label and PC choice; the PC combo index is kept as the byte at
						// nCom[5].
						ComCombo[0].Items.AddRange(GlobalState.sEventLabels.ToArray());
						ComCombo[0].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[0]);
						ComCombo[1].Items.AddRange(GlobalShared.sPC);
						ComCombo[1].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[1]);
						ComLabel[0].Text = "Subroutine";
						ComLabel[1].Text = "PC";
						for (i = 0; i < 2; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							for (i = 0; i < GlobalState.sEventLabels.Count; i++)
							{
								if (String.Compare(OWEventTree.SelectedNode.Text, OWEventTree.SelectedNode.Text.LastIndexOf("["), GlobalState.sEventLabels[i], 0, GlobalState.sEventLabels[i].Length, false) == 0)
								{
									ComCombo[0].SelectedIndex = i;
									break;
								}
							}
							ComCombo[1].SelectedIndex = nCom[5];
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Subroutine")
					{
						ComCombo[0].Items.AddRange(GlobalState.sEventLabels.ToArray());
						ComCombo[0].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[0]);
						ComLabel[0].Text = "Subroutine";
						CommandPanel.Controls.Add(ComLabel[0]);
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							for (i = 0; i < GlobalState.sEventLabels.Count; i++)
							{
								if (String.Compare(OWEventTree.SelectedNode.Text, OWEventTree.SelectedNode.Text.LastIndexOf("["), GlobalState.sEventLabels[i], 0, GlobalState.sEventLabels[i].Length, false) == 0)
								{
									ComCombo[0].SelectedIndex = i;
									break;
								}
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Goto")
					{
						ComCombo[0].Items.AddRange(GlobalState.sEventLabels.ToArray());
						ComCombo[0].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[0]);
						ComLabel[0].Text = "Label";
						CommandPanel.Controls.Add(ComLabel[0]);
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							for (i = 0; i < GlobalState.sEventLabels.Count; i++)
							{
								if (String.Compare(OWEventTree.SelectedNode.Text, OWEventTree.SelectedNode.Text.LastIndexOf("["), GlobalState.sEventLabels[i], 0, GlobalState.sEventLabels[i].Length, false) == 0)
								{
									ComCombo[0].SelectedIndex = i;
									break;
								}
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Set Object Coords")
					{
						ComSpin[0].Increment = 1;
						// 16-bit coordinates stored low byte first; X is capped at 1535 (0x5FF)
						// and Y at 1023 (0x3FF).
						ComSpin[0].Maximum = 1535;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						ComSpin[1].Increment = 1;
						ComSpin[1].Maximum = 1023;
						ComSpin[1].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[1]);
						ComLabel[0].Text = "X Coord (pix)";
						ComLabel[1].Text = "Y Coord";
						for (i = 0; i < 2; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							ComSpin[0].Value = SNES.GetShort(nCom, 3);
							ComSpin[1].Value = SNES.GetShort(nCom, 5);
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Add Object")
					{
						// The start address is picked as a label; ProcessLabels writes it with the
						// 1024 offset and the bank byte.
						ComCombo[0].Items.AddRange(GlobalState.sEventLabels.ToArray());
						ComCombo[0].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[0]);
						ComSpin[1].Increment = 1;
						ComSpin[1].Maximum = 1;
						ComSpin[1].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[1]);
						ComLabel[0].Text = "Start Address";
						ComLabel[1].Text = "Add Type";
						for (i = 0; i < 2; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							// Add Type 0 stands for opcode 0x09, 1 for 0x43.
							byte nCommand = nCom[2];
							for (i = 0; i < GlobalState.sEventLabels.Count; i++)
							{
								if (String.Compare(OWEventTree.SelectedNode.Text, OWEventTree.SelectedNode.Text.LastIndexOf("["), GlobalState.sEventLabels[i], 0, GlobalState.sEventLabels[i].Length, false) == 0)
								{
									ComCombo[0].SelectedIndex = i;
									break;
								}
							}
							if (nCommand == 9)
							{
								ComSpin[1].Value = 0;
							}
							else
							{
								ComSpin[1].Value = 1;
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Set Palette")
					{	
						ComSpin[0].Increment = 1;
						// Palettes 0 to 7, stored doubled in the command byte.
						ComSpin[0].Maximum = 7;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						ComLabel[0].Text = "Palette";
						CommandPanel.Controls.Add(ComLabel[0]);
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							ComSpin[0].Value = nCom[3] >> 1;
						}
						
					}
					else if ((String)CommandCombo.SelectedItem == "Pause")
					{
						// Spin 0 becomes decimal seconds in steps of 1/64; 3.984375 is 255/64, the
						// largest byte value.
						ComSpin[0].DecimalPlaces = 3;
						ComSpin[0].Hexadecimal = false;
						ComSpin[0].Increment = (decimal).015625;
						ComSpin[0].Maximum = (decimal)3.984375;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						// Type order: 0 General is 0x38, 1 Global is 0x32, 2 Local is 0x31.
						ComCombo[1].Items.AddRange(new object[] { "General", "Global", "Local" });
						ComCombo[1].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[1]);
						ComLabel[0].Text = "Seconds";
						ComLabel[1].Text = "Type";
						CommandPanel.Controls.Add(ComLabel[0]);
						CommandPanel.Controls.Add(ComLabel[1]);
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							ComSpin[0].Value = (decimal)(nCom[3] * .015625f);
							switch (nCom[2])
							{
								case 0x31:
									ComCombo[1].SelectedIndex = 2;
									break;
								case 0x32:
									ComCombo[1].SelectedIndex = 1;
									break;
								case 0x38:
								default:
									ComCombo[1].SelectedIndex = 0;
									break;
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Comments")
					{
						// The comment box is added to the form below the panel, and TextFocusEnter
						// and TextFocusLeave widen it while it has focus.
						ComText1.CharacterCasing = CharacterCasing.Normal;
						ComText1.Location = new Point(4, 132);
						ComText1.Size = new Size(161, 75);
						ComText1.Enter += new EventHandler(TextFocusEnter);
						ComText1.Leave += new EventHandler(TextFocusLeave);
						ComText1.ScrollBars = ScrollBars.Both;
						Controls.Add(ComText1);
						ComText1.BringToFront();
						ComLabel[0].Text = "Comments";
						CommandPanel.Controls.Add(ComLabel[0]);
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							// A comment node's whole text is the comment, with no label in front.
							ComText1.Text = OWEventTree.SelectedNode.Text;
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Copy Tiles")
					{
						// Two passes fill the source and destination triples: layer 1–2, X 0–95, Y
						// 0–63; spins 6 and 7 are width and height. The eight spins map one to one
						// onto nCom[3..10].
						for (i = 0; i < 6; i+=3)
						{
							ComSpin[i].Increment = 1;
							ComSpin[i].Maximum = 2;
							ComSpin[i].Minimum = 1;
							CommandPanel.Controls.Add(ComSpin[i]);
							ComSpin[i + 1].Increment = 1;
							ComSpin[i + 1].Maximum = 95;
							ComSpin[i + 1].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[i + 1]);
							ComSpin[i + 2].Increment = 1;
							ComSpin[i + 2].Maximum = 63;
							ComSpin[i + 2].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[i + 2]);
						}
						ComSpin[6].Increment = 1;
						ComSpin[6].Maximum = 95;
						ComSpin[6].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[6]);
						ComSpin[7].Increment = 1;
						ComSpin[7].Maximum = 63;
						ComSpin[7].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[7]);
						ComLabel[0].Text = "Source Layer";
						ComLabel[1].Text = "Src X Coord";
						ComLabel[2].Text = "Src Y Coord";
						ComLabel[3].Text = "Dest Layer";
						ComLabel[4].Text = "Dest X Coord";
						ComLabel[5].Text = "Dest Y Coord";
						ComLabel[6].Text = "Width";
						ComLabel[7].Text = "Height";
						for (i = 0; i < 8; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							for (i = 0; i < 8; i++)
							{
								ComSpin[i].Value = nCom[3 + i];
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Set Tile")
					{
						ComSpin[0].Increment = 1;
						ComSpin[0].Maximum = 2;
						ComSpin[0].Minimum = 1;
						CommandPanel.Controls.Add(ComSpin[0]);
						ComSpin[1].Increment = 1;
						ComSpin[1].Maximum = 95;
						ComSpin[1].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[1]);
						ComSpin[2].Increment = 1;
						ComSpin[2].Maximum = 63;
						ComSpin[2].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[2]);
						ComSpin[3].Increment = 1;
						ComSpin[3].Maximum = 255;
						ComSpin[3].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[3]);
						ComLabel[0].Text = "Layer";
						ComLabel[1].Text = "X Coord";
						ComLabel[2].Text = "Y Coord";
						ComLabel[3].Text = "Value";
						for (i = 0; i < 4; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							// Undoes the stored 3 − layer; X, Y and value come from nCom[4..6].
							ComSpin[0].Value = 3 - nCom[3];
							for (i = 1; i < 4; i++)
							{
								ComSpin[i].Value = nCom[3 + i];
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Play Song")
					{
						// ROM type 2 uses its own song list; other types append the extra entries
						// for the current ROM type after the normal songs.
						if (GlobalShared.nRomType != (byte)Rom.JPN10)
						{
							ComCombo[0].Items.AddRange(MusicTableForm.sSongs);	//songs
							ComCombo[0].Items.AddRange(MusicTableForm.sExtraSongs[GlobalShared.nRomType]);	//extra songs
						}
						else
						{
							ComCombo[0].Items.AddRange(MusicTableForm.sBetaSongs);	//old songs
						}
						ComCombo[0].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[0]);
						ComCombo[1].Items.AddRange(new object[] { "False", "True" });
						ComCombo[1].SelectedIndex = 0;
						CommandPanel.Controls.Add(ComCombo[1]);
						ComLabel[0].Text = "Song";
						ComLabel[1].Text = "Conditional";
						for (i = 0; i < 2; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							byte nCommand = nCom[2];
							// Song bytes below the ROM's song count select that song; 0xFF selects
							// the entry one past the count and any other byte the entry at the
							// count. On write, any entry at or past the count stores 0xFF.
							if (nCom[3] < GlobalShared.GetRomValue(RomValue.SongCount))	//normal songs
							{
								ComCombo[0].SelectedIndex = nCom[3];
							}
							else if (nCom[3] == 0xFF)
							{
								ComCombo[0].SelectedIndex = GlobalShared.GetRomValue(RomValue.SongCount) + 1;	//no music
							}
							else	//extra transitions
							{
								ComCombo[0].SelectedIndex = GlobalShared.GetRomValue(RomValue.SongCount);
							}
							if (nCommand == 0x3D)
							{
								ComCombo[1].SelectedIndex = 1;
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Play Sound")
					{
						// On ROM types other than 2 the sound is a name from
						// GlobalShared.sSoundEffect plus a position byte; Type 0 is 0x3B and Type
						// 1 is 0x3C.
						if (GlobalShared.nRomType != (byte)Rom.JPN10)
						{
							ComCombo[0].Items.AddRange(GlobalShared.sSoundEffect);	//sounds
							ComCombo[0].SelectedIndex = 0;
							CommandPanel.Controls.Add(ComCombo[0]);
							ComSpin[1].Increment = 1;
							ComSpin[1].Maximum = 255;
							ComSpin[1].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[1]);
							ComSpin[2].Increment = 1;
							ComSpin[2].Maximum = 1;
							ComSpin[2].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[2]);
							ComLabel[0].Text = "Sound";
							ComLabel[1].Text = "Position";
							ComLabel[2].Text = "Type";
							for (i = 0; i < 3; i++)
							{
								CommandPanel.Controls.Add(ComLabel[i]);
							}
							if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
							{
								byte nCommand = nCom[2];
								ComCombo[0].SelectedIndex = nCom[3];
								ComSpin[1].Value = nCom[4];
								if (nCommand == 0x3C)
								{
									ComSpin[2].Value = 1;
								}
							}
						}
						else
						{
							// On ROM type 2 the command is 7 bytes, so six raw byte spins plus
							// Type.
							for (i = 0; i < 6; i++)
							{
								ComSpin[i].Increment = 1;
								ComSpin[i].Maximum = 255;
								ComSpin[i].Minimum = 0;
								CommandPanel.Controls.Add(ComSpin[i]);
								ComLabel[i].Text = "Param " + (i + 1).ToString();
							}
							ComSpin[6].Increment = 1;
							ComSpin[6].Maximum = 1;
							ComSpin[6].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[6]);
							ComLabel[6].Text = "Type";
							for (i = 0; i < 7; i++)
							{
								CommandPanel.Controls.Add(ComLabel[i]);
							}
							if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
							{
								byte nCommand = nCom[2];
								for (i = 0; i < 6; i++)
								{
									ComSpin[i].Value = nCom[3 + i];
								}
								if (nCommand == 0x3C)
								{
									ComSpin[6].Value = 1;
								}
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Load Sprite")
					{
						ComSpin[0].Increment = 1;
						ComSpin[0].Maximum = 255;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						ComLabel[0].Text = "Sprite";
						CommandPanel.Controls.Add(ComLabel[0]);
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							ComSpin[0].Value = nCom[3];
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Sprite Destination")
					{
						// Two single bytes for opcode 0x35.
						for (i = 0; i < 2; i++)
						{
							ComSpin[i].Increment = 1;
							ComSpin[i].Maximum = 255;
							ComSpin[i].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[i]);
						}
						ComLabel[0].Text = "Param 1";
						ComLabel[1].Text = "Param 2";
						for (i = 0; i < 2; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							ComSpin[0].Value = nCom[3];
							ComSpin[1].Value = nCom[4];
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Sprite Movement")
					{
						// Two 16-bit values read at nCom[3] and nCom[5]; Type 0 is 0x2E, Type 1 is
						// 0x2F.
						for (i = 0; i < 2; i++)
						{
							ComSpin[i].Increment = 1;
							ComSpin[i].Maximum = 65535;
							ComSpin[i].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[i]);
						}
						ComSpin[2].Increment = 1;
						ComSpin[2].Maximum = 1;
						ComSpin[2].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[2]);
						ComLabel[0].Text = "Param 1";
						ComLabel[1].Text = "Param 2";
						ComLabel[2].Text = "Type";
						for (i = 0; i < 3; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							byte nCommand = nCom[2];
							for (i = 0; i < 2; i++)
							{
								ComSpin[i].Value = SNES.GetShort(nCom, 3 + (i << 1));
							}
							if (nCommand == 0x2E)
							{
								ComSpin[2].Value = 0;
							}
							else
							{
								ComSpin[2].Value = 1;
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Set Speed")
					{
						ComSpin[0].Increment = 1;
						ComSpin[0].Maximum = 255;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						ComLabel[0].Text = "Speed";
						CommandPanel.Controls.Add(ComLabel[0]);
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							ComSpin[0].Value = nCom[3];
						}
					}
					//begin undocumented commands
					else if ((String)CommandCombo.SelectedItem == "Unknown 03")
					{
						// Opcode 0x03 is 10 bytes, so all nine spin boxes hold its nine
						// parameters, nCom[3..11].
						for (i = 0; i < 9; i++)
						{
							ComSpin[i].Increment = 1;
							ComSpin[i].Maximum = 255;
							ComSpin[i].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[i]);
						}
						ComLabel[0].Text = "Param 1";
						ComLabel[1].Text = "Param 2";
						ComLabel[2].Text = "Param 3";
						ComLabel[3].Text = "Param 4";
						ComLabel[4].Text = "Param 5";
						ComLabel[5].Text = "Param 6";
						ComLabel[6].Text = "Param 7";
						ComLabel[7].Text = "Param 8";
						ComLabel[8].Text = "Param 9";
						for (i = 0; i < 9; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							for (i = 0; i < 9; i++)
							{
								ComSpin[i].Value = nCom[3 + i];
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Unknown 04")
					{
						// A 24-bit value at nCom[3..5], then two bytes at nCom[6] and nCom[7].
						ComSpin[0].Increment = 1;
						ComSpin[0].Maximum = 16777215;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						for (i = 1; i < 3; i++)
						{
							ComSpin[i].Increment = 1;
							ComSpin[i].Maximum = 255;
							ComSpin[i].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[i]);
						}
						ComLabel[0].Text = "Address";
						ComLabel[1].Text = "Param 2";
						ComLabel[2].Text = "Param 3";
						for (i = 0; i < 3; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							ComSpin[0].Value = SNES.GetInt24(nCom, 3);
							for (i = 1; i < 3; i++)
							{
								ComSpin[i].Value = nCom[5 + i];
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Unknown 28")
					{
						// 0x28 and 0x29 share one byte parameter; Type picks the opcode.
						ComSpin[0].Increment = 1;
						ComSpin[0].Maximum = 255;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						ComSpin[1].Increment = 1;
						ComSpin[1].Maximum = 1;
						ComSpin[1].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[1]);
						ComLabel[0].Text = "Param 1";
						ComLabel[1].Text = "Type";
						for (i = 0; i < 2; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							byte nCommand = nCom[2];
							ComSpin[0].Value = nCom[3];
							if (nCommand == 0x28)
							{
								ComSpin[1].Value = 0;
							}
							else
							{
								ComSpin[1].Value = 1;
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Unknown 2A")
					{
						// 0x2A and 0x2B share two byte parameters; Type picks the opcode.
						for (i = 0; i < 2; i++)
						{
							ComSpin[i].Increment = 1;
							ComSpin[i].Maximum = 255;
							ComSpin[i].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[i]);
						}
						ComSpin[2].Increment = 1;
						ComSpin[2].Maximum = 1;
						ComSpin[2].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[2]);
						ComLabel[0].Text = "Param 1";
						ComLabel[1].Text = "Param 2";
						ComLabel[2].Text = "Type";
						for (i = 0; i < 3; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							byte nCommand = nCom[2];
							for (i = 0; i < 2; i++)
							{
								ComSpin[i].Value = nCom[3 + i];
							}
							if (nCommand == 0x2A)
							{
								ComSpin[2].Value = 0;
							}
							else
							{
								ComSpin[2].Value = 1;
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Unknown 33")
					{
						ComSpin[0].Increment = 1;
						ComSpin[0].Maximum = 255;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						// Three 16-bit parameters at nCom[4], nCom[6] and nCom[8] follow the byte
						// at nCom[3].
						for (i = 1; i < 4; i++)
						{
							ComSpin[i].Increment = 1;
							ComSpin[i].Maximum = 65535;
							ComSpin[i].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[i]);
						}
						ComLabel[0].Text = "Param 1";
						ComLabel[1].Text = "Param 2";
						ComLabel[2].Text = "Param 3";
						ComLabel[3].Text = "Param 4";
						for (i = 0; i < 4; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							ComSpin[0].Value = nCom[3];
							for (i = 1; i < 4; i++)
							{
								ComSpin[i].Value = SNES.GetShort(nCom, 2 + (i << 1));
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Unknown 3A")
					{
						ComSpin[0].Increment = 1;
						ComSpin[0].Maximum = 65535;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						ComLabel[0].Text = "Param 1";
						CommandPanel.Controls.Add(ComLabel[0]);
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							ComSpin[0].Value = SNES.GetShort(nCom, 3);
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Unknown 3E")
					{
						ComSpin[0].Increment = 1;
						ComSpin[0].Maximum = 255;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						ComLabel[0].Text = "Param 1";
						CommandPanel.Controls.Add(ComLabel[0]);
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							ComSpin[0].Value = nCom[3];
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Unknown 3F")
					{
						// Same layout as Sprite Movement: two 16-bit values, and Type picks 0x3F
						// or 0x40.
						for (i = 0; i < 2; i++)
						{
							ComSpin[i].Increment = 1;
							ComSpin[i].Maximum = 65535;
							ComSpin[i].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[i]);
						}
						ComSpin[2].Increment = 1;
						ComSpin[2].Maximum = 1;
						ComSpin[2].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[2]);
						ComLabel[0].Text = "Param 1";
						ComLabel[1].Text = "Param 2";
						ComLabel[2].Text = "Type";
						for (i = 0; i < 3; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							byte nCommand = nCom[2];
							for (i = 0; i < 2; i++)
							{
								ComSpin[i].Value = SNES.GetShort(nCom, 3 + (i << 1));
							}
							if (nCommand == 0x3F)
							{
								ComSpin[2].Value = 0;
							}
							else
							{
								ComSpin[2].Value = 1;
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Unknown 42")
					{
						ComSpin[0].Increment = 1;
						ComSpin[0].Maximum = 65535;
						ComSpin[0].Minimum = 0;
						CommandPanel.Controls.Add(ComSpin[0]);
						ComLabel[0].Text = "Param 1";
						CommandPanel.Controls.Add(ComLabel[0]);
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							ComSpin[0].Value = SNES.GetShort(nCom, 3);
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Unknown 4B")
					{
						// The spin count follows the current node's length, nCom.Length − 3
						// operand bytes: four where 0x4B is 5 bytes, two on ROM type 2 where it is
						// 3 bytes.
						for (i = 0; i < nCom.Length - 3; i++)
						{
							ComSpin[i].Increment = 1;
							ComSpin[i].Maximum = 255;
							ComSpin[i].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[i]);
							ComLabel[i].Text = "Param " + (i + 1).ToString();
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							for (i = 0; i < nCom.Length - 3; i++)
							{
								ComSpin[i].Value = nCom[3 + i];
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Unknown 50")
					{
						// Opcode 0x50 has four single-byte parameters.
						for (i = 0; i < 4; i++)
						{
							ComSpin[i].Increment = 1;
							ComSpin[i].Maximum = 255;
							ComSpin[i].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[i]);
						}
						ComLabel[0].Text = "Param 1";
						ComLabel[1].Text = "Param 2";
						ComLabel[2].Text = "Param 3";
						ComLabel[3].Text = "Param 4";
						for (i = 0; i < 4; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							for (i = 0; i < 4; i++)
							{
								ComSpin[i].Value = nCom[3 + i];
							}
						}
					}
					else if ((String)CommandCombo.SelectedItem == "Unknown 51")
					{
						for (i = 0; i < 2; i++)
						{
							ComSpin[i].Increment = 1;
							ComSpin[i].Maximum = 255;
							ComSpin[i].Minimum = 0;
							CommandPanel.Controls.Add(ComSpin[i]);
						}
						ComLabel[0].Text = "Param 1";
						ComLabel[1].Text = "Param 2";
						for (i = 0; i < 2; i++)
						{
							CommandPanel.Controls.Add(ComLabel[i]);
						}
						if (nCom[2] == Convert.ToByte((String)VariantCombo.SelectedItem, 16))
						{
							for (i = 0; i < 2; i++)
							{
								ComSpin[i].Value = nCom[3 + i];
							}
						}
					}
					// Repaints so the replaced controls show at once.
					Refresh();
				}
			}
		}

		/// <summary>
		/// Update Command Data
		/// </summary>
		private void OnUpdateCommand(object sender, EventArgs e)
		{
			// Encodes the inputs into new bytes for the selected node in three steps: pick the
			// opcode from the command name and inputs, allocate nData for that opcode's size and
			// write the operands, then rebuild the node text and its separator.
			if (OWEventTree.SelectedNode == null)
			{
				return;
			}
			byte nCmdNum = 0;
			byte[] nCom = ((TreeNodeExt)OWEventTree.SelectedNode.Tag).nData;
			// The node's color goes back to normal text; the Comments case below sets the comment
			// color again.
			OWEventTree.SelectedNode.ForeColor = Color.FromKnownColor(KnownColor.WindowText);
			((TreeNodeExt)OWEventTree.SelectedNode.Tag).DefForeColor = OWEventTree.SelectedNode.ForeColor;
			if ((nCom[0] & nNonEditTag[0]) != nNonEditTag[0])
			{
				ushort nSize;
				// Stays -1 for commands without a label operand.
				short nLabelCombo = -1;	//determines which combo to update label with
				switch ((String)CommandCombo.SelectedItem)
				{
					case "Init Memory":
						nCmdNum = 0x00;
						break;
					case "Mem-to-Mem":
						switch (ComCombo[0].SelectedIndex)
						{
							case 0:
								nCmdNum = 0x19;
								break;
							case 1:
								nCmdNum = 0x17;
								break;
							case 2:
								nCmdNum = 0x16;
								break;
							case 3:
								nCmdNum = 0x18;
								break;
						}
						break;
					case "ObjectMem.0F":
						nCmdNum = 0x02;
						break;
					case "Unknown 0A":
						nCmdNum = 0x0A;
						break;
					case "Value-to-Mem (A)":
						// Memory with value 0 uses 0x10, which has no value byte; any other value
						// uses 0x13.
						if (ComCombo[0].SelectedIndex == 0)
						{
							if (ComSpin[1].Value == 0)
							{
								nCmdNum = 0x10;
							}
							else
							{
								nCmdNum = 0x13;
							}
						}
						else
						{
							nCmdNum = 0x0D;
						}
						break;
					case "Bit Math":
						if (ComCombo[0].SelectedIndex == 1)	//Object
						{
							if (ComCombo[3].SelectedIndex == 0)
							{
								nCmdNum = 0x0E;
							}
							else
							{
								nCmdNum = 0x0F;
							}
						}
						else if (ComSpin[1].Value == 128 &&	//Mem, inside one of the tables Update encodes
							((ComSpin[2].Value >= 0x7E7E00 && ComSpin[2].Value < 0x7E8180 && (ComSpin[2].Value - 0x7E7E00) % 7 == 0) ||
							(ComSpin[2].Value >= 0x7E8300 && ComSpin[2].Value < 0x7E8600 && (ComSpin[2].Value - 0x7E8300) % 3 == 0) ||
							(ComSpin[2].Value >= 0x7E8180 && ComSpin[2].Value < 0x7E8300 && (ComSpin[2].Value - 0x7E8180) % 3 == 0)))
						{
							if (ComCombo[3].SelectedIndex == 0)
							{
								nCmdNum = 0x44;
							}
							else
							{
								nCmdNum = 0x45;
							}
						}
						else
						{
							if (ComCombo[3].SelectedIndex == 0)
							{
								nCmdNum = 0x14;
							}
							else
							{
								nCmdNum = 0x15;
							}
						}
						break;
					case "Value-to-Mem (B)":
						// A value of 1 selects the short increment or decrement forms, which carry
						// no value byte.
						if (ComSpin[1].Value == 1)
						{
							if (ComCombo[0].SelectedIndex == 0)	//Mem
							{
								if (ComCombo[3].SelectedIndex == 0)
								{
									nCmdNum = 0x11;
								}
								else
								{
									nCmdNum = 0x12;
								}
							}
							else	//Obj
							{
								if (ComCombo[3].SelectedIndex == 0)
								{
									nCmdNum = 0x0B;
								}
								else
								{
									nCmdNum = 0x0C;
								}
							}
						}
						else
						{
							if (ComCombo[0].SelectedIndex == 0)	//Mem
							{
								if (ComCombo[3].SelectedIndex == 0)
								{
									nCmdNum = 0x48;
								}
								else
								{
									nCmdNum = 0x49;
								}
							}
							else //Obj
							{
								if (ComCombo[3].SelectedIndex == 0)
								{
									nCmdNum = 0x46;
								}
								else
								{
									nCmdNum = 0x47;
								}
							}
						}
						break;
					case "Change Location":
						nCmdNum = 0x05;
						break;
					case "Comparison":
						// Object comparisons with 0 use 0x1C/0x1D, which drop the value byte;
						// operator indexes 4 and 5 give 0x1F for objects.
						if (ComCombo[0].SelectedIndex == 1)	//Object
						{
							switch (ComCombo[3].SelectedIndex)
							{
								case 0:	//equal
									if(ComSpin[2].Value == 0)
									{
										nCmdNum = 0x1C;
									}
									else
									{
										nCmdNum = 0x1F;
									}
									break;
								case 1:	//not equal
									if(ComSpin[2].Value == 0)
									{
										nCmdNum = 0x1D;
									}
									else
									{
										nCmdNum = 0x1E;
									}
									break;
								case 2:	// &
									nCmdNum = 0x20;
									break;
								case 3:	// !&
									nCmdNum = 0x21;
									break;
								default:
									nCmdNum = 0x1F;
									break;
							}
						}
						else	//Mem
						{
							switch (ComCombo[3].SelectedIndex)
							{
								case 0:	//equal
									if(ComSpin[2].Value == 0)
									{
										nCmdNum = 0x22;
									}
									else
									{
										nCmdNum = 0x25;
									}
									break;
								case 1:	//not equal
									if(ComSpin[2].Value == 0)
									{
										nCmdNum = 0x23;
									}
									else
									{
										nCmdNum = 0x24;
									}
									break;
								case 2:	// &
									nCmdNum = 0x26;
									break;
								case 3:	// !&
									nCmdNum = 0x27;
									break;
								case 4:	// <
									nCmdNum = 0x4C;
									break;
								case 5:	// >=
									nCmdNum = 0x4D;
									break;
							}
						}
						break;
					case "Decrement Until Zero":
						// The command needs at least one label to point at.
						if (GlobalState.sEventLabels.Count == 0)
						{
							//one label needed
							throw new Exception();
						}
						nCmdNum = 0x1B;
						break;
					case "End":
						if (ComCombo[0].SelectedIndex == 0)
						{
							nCmdNum = 0x52;
						}
						else
						{
							nCmdNum = 0x37;
						}
						break;
					case "External Function":
						// Bank 0xC2 in bits 16–23 selects the two-byte form.
						if (((uint)ComSpin[0].Value & 0x00FF0000) == 0x00C20000)
						{
							nCmdNum = 0x34;
						}
						else
						{
							nCmdNum = 0x4E;
						}
						break;
					case "PC-related Subroutine":
						nCmdNum = 0x08;
						break;
					case "Subroutine":
						nCmdNum = 0x36;
						break;
					case "Direct Page Jump":
						nCmdNum = 0x06;
						break;
					case "Goto":
						nCmdNum = 0x1A;
						break;
					case "Set Object Coords":
						nCmdNum = 0x2C;
						break;
					case "Add Object":
						if (ComSpin[1].Value == 0)
						{
							nCmdNum = 0x09;
						}
						else
						{
							nCmdNum = 0x43;
						}
						break;
					case "Set Palette":
						nCmdNum = 0x01;
						break;
					case "Pause":
						switch (ComCombo[1].SelectedIndex)
						{
							case 1:
								nCmdNum = 0x32;
								break;
							case 2:
								nCmdNum = 0x31;
								break;
							default:
								nCmdNum = 0x38;
								break;
						}
						break;
					case "Comments":
						nCmdNum = 0x53;
						break;
					case "Copy Tiles":
						nCmdNum = 0x4F;
						break;
					case "Set Tile":
						nCmdNum = 0x07;
						break;
					case "Play Song":
						// Conditional False is 0x4A, True is 0x3D.
						if (ComCombo[1].SelectedIndex == 0)
						{
							nCmdNum = 0x4A;
						}
						else
						{
							nCmdNum = 0x3D;
						}
						break;
					case "Play Sound":
						// Type 0 is 0x3B, Type 1 is 0x3C, on every ROM type; the Type spin is 6 on
						// ROM type 2.
						if (ComSpin[GlobalShared.nRomType != (byte)Rom.JPN10 ? 2 : 6].Value == 0)
						{
							nCmdNum = 0x3B;
						}
						else
						{
							nCmdNum = 0x3C;
						}
						break;
					case "Load Sprite":
						nCmdNum = 0x30;
						break;
					case "Sprite Destination":
						nCmdNum = 0x35;
						break;
					case "Sprite Movement":
						if (ComSpin[2].Value == 0)
						{
							nCmdNum = 0x2E;
						}
						else
						{
							nCmdNum = 0x2F;
						}
						break;
					case "Set Speed":
						nCmdNum = 0x39;
						break;
					case "Unknown 03":
						nCmdNum = 0x03;
						break;
					case "Unknown 04":
						nCmdNum = 0x04;
						break;
					case "Unknown 28":
						if (ComSpin[1].Value == 0)
						{
							nCmdNum = 0x28;
						}
						else
						{
							nCmdNum = 0x29;
						}
						break;
					case "Unknown 2A":
						if (ComSpin[2].Value == 0)
						{
							nCmdNum = 0x2A;
						}
						else
						{
							nCmdNum = 0x2B;
						}
						break;
					case "Unknown 33":
						nCmdNum = 0x33;
						break;
					case "Unknown 3A":
						nCmdNum = 0x3A;
						break;
					case "Unknown 3E":
						nCmdNum = 0x3E;
						break;
					case "Unknown 3F":
						if (ComSpin[2].Value == 0)
						{
							nCmdNum = 0x3F;
						}
						else
						{
							nCmdNum = 0x40;
						}
						break;
					case "Unknown 42":
						nCmdNum = 0x42;
						break;
					case "Unknown 4B":
						nCmdNum = 0x4B;
						break;
					case "Unknown 50":
						nCmdNum = 0x50;
						break;
					case "Unknown 51":
						nCmdNum = 0x51;
						break;
				}

				// Sizes mirror the switch in DecodeEvents and must stay in step with it; opcode
				// 0x53 (Comments) falls to the table entry 1, giving a 3-byte nData.
				switch (nCmdNum)
				{
					case 0x03:
						nSize = 10;
						break;
					case 0x3B:
					case 0x3C:
						if (GlobalShared.nRomType != (byte)Rom.JPN10)
						{
							nSize = (ushort)(nCmdSize[nCmdNum] & 63);
						}
						else
						{
							nSize = 7;
						}
						break;
					case 0x4B:
						if (GlobalShared.nRomType != (byte)Rom.JPN10)
						{
							nSize = (ushort)(nCmdSize[nCmdNum] & 63);
						}
						else
						{
							nSize = 3;
						}
						break;
					case 0x4F:
						nSize = 9;
						break;
					default:
						nSize = (ushort)(nCmdSize[nCmdNum] & 63);
						break;
				}
				((TreeNodeExt)OWEventTree.SelectedNode.Tag).nData = new byte[nSize + 2];
				// A fresh array, so nData[0] is 0 and the node counts as an editable command;
				// operands not written below stay 0.
				nCom = ((TreeNodeExt)OWEventTree.SelectedNode.Tag).nData;
				// The category comes from CategoryCombo, which OnEditCommand set from the old
				// nData[1].
				nCom[1] = (byte)CategoryCombo.SelectedIndex;	//category
				nCom[2] = nCmdNum;
				switch (nCmdNum)
				{
					case 0x02:
					case 0x0A:
						nCom[3] = (byte)ComSpin[0].Value;
						break;
					case 0x0D:
						nCom[3] = (byte)ComSpin[2].Value;
						nCom[4] = (byte)ComSpin[1].Value;
						break;
					case 0x10:
					case 0x13:
						// Only the low 16 bits of an address spin are kept, low byte first; the
						// 0x7E0000 bank is implied. Example: 0x7E1234 writes 34 12.
						ushort nValueAddr = (ushort)((int)ComSpin[2].Value & 0xFFFF);
						nCom[3] = (byte)(nValueAddr & 0x00FF);
						nCom[4] = (byte)(nValueAddr >> 8);
						if (nCmdNum == 0x13)
						{
							nCom[5] = (byte)ComSpin[1].Value;
						}
						break;
					case 0x16:
						ushort nStoreAddr = (ushort)((int)ComSpin[2].Value & 0xFFFF);
						nCom[3] = (byte)ComSpin[1].Value;
						nCom[4] = (byte)(nStoreAddr & 0x00FF);
						nCom[5] = (byte)(nStoreAddr >> 8);
						break;
					case 0x17:
						ushort nLoadAddr = (ushort)((int)ComSpin[1].Value & 0xFFFF);
						nCom[3] = (byte)ComSpin[2].Value;
						nCom[4] = (byte)(nLoadAddr & 0x00FF);
						nCom[5] = (byte)(nLoadAddr >> 8);
						break;
					case 0x18:
						nCom[3] = (byte)ComSpin[2].Value;
						nCom[4] = (byte)ComSpin[1].Value;
						break;
					case 0x19:
						ushort nSrcAddr = (ushort)((int)ComSpin[1].Value & 0xFFFF);
						ushort nDestAddr = (ushort)((int)ComSpin[2].Value & 0xFFFF);
						// 0x19 writes the destination then the source, the reverse of the spin
						// order.
						nCom[3] = (byte)(nDestAddr & 0x00FF);
						nCom[4] = (byte)(nDestAddr >> 8);
						nCom[5] = (byte)(nSrcAddr & 0x00FF);
						nCom[6] = (byte)(nSrcAddr >> 8);
						break;
					case 0x0E:
					case 0x0F:
						nCom[3] = (byte)ComSpin[2].Value;
						nCom[4] = (byte)ComSpin[1].Value;
						break;
					case 0x14:
					case 0x15:
						ushort nBitAddr = (ushort)((int)ComSpin[2].Value & 0xFFFF);
						nCom[3] = (byte)(nBitAddr & 0x00FF);
						nCom[4] = (byte)(nBitAddr >> 8);
						nCom[5] = (byte)ComSpin[1].Value;
						break;
					case 0x44:
					case 0x45:
						// Reverses the table addressing used in OnChangeCommand. Example: 0x7E818C
						// lies in 0x7E8180..0x7E82FF, so the selector is 2 and the index (0x818C −
						// 0x8180) / 3 = 4.
						if (ComSpin[2].Value >= 0x7E7E00 && ComSpin[2].Value < 0x7E8180)
						{
							nCom[3] = 0;
							nCom[4] = (byte)((ComSpin[2].Value - 0x7E7E00) / 7);
						}
						else if (ComSpin[2].Value >= 0x7E8180 && ComSpin[2].Value < 0x7E8300)
						{
							nCom[3] = 2;
							nCom[4] = (byte)((ComSpin[2].Value - 0x7E8180) / 3);
						}
						else
						{
							nCom[3] = 1;
							nCom[4] = (byte)((ComSpin[2].Value - 0x7E8300) / 3);
						}
						break;
					case 0x0B:
					case 0x0C:
						nCom[3] = (byte)ComSpin[2].Value;
						break;
					case 0x11:
					case 0x12:
						ushort nIncDecAddr = (ushort)((int)ComSpin[2].Value & 0xFFFF);
						nCom[3] = (byte)(nIncDecAddr & 0x00FF);
						nCom[4] = (byte)(nIncDecAddr >> 8);
						break;
					case 0x46:
					case 0x47:
						nCom[3] = (byte)ComSpin[2].Value;
						nCom[4] = (byte)ComSpin[1].Value;
						break;
					case 0x48:
					case 0x49:
						ushort nAddSubAddr = (ushort)((int)ComSpin[2].Value & 0xFFFF);
						nCom[3] = (byte)(nAddSubAddr & 0x00FF);
						nCom[4] = (byte)(nAddSubAddr >> 8);
						nCom[5] = (byte)ComSpin[1].Value;
						break;
					case 0x05:
						byte nUnknown = (byte)ComSpin[3].Value;
						ushort nLocation = (ushort)ComCombo[0].SelectedIndex;
						nCom[3] = (byte)(nLocation & 0x00FF);
						// The location's low byte goes in nCom[3]; its ninth bit and the 7-bit
						// field share nCom[4]. Example: location 0x105 with field 3 writes 05 07.
						nCom[4] = (byte)((nLocation >> 8) | (nUnknown << 1));
						nCom[5] = (byte)ComSpin[1].Value;
						nCom[6] = (byte)ComSpin[2].Value;
						break;
					case 0x1B:		//decrement until zero
						nCom[3] = (byte)ComSpin[0].Value;
						// nLabelCombo names the combo holding the target label for the text step
						// below; ProcessLabels fills the operand bytes for it during OnWriteMem.
						nLabelCombo = 1;
						break;
					case 0x1C:
					case 0x1D:
						nCom[3] = (byte)ComSpin[1].Value;
						nLabelCombo = 4;
						break;
					case 0x1E:
					case 0x1F:
					case 0x20:
					case 0x21:
						nCom[3] = (byte)ComSpin[1].Value;
						nCom[4] = (byte)ComSpin[2].Value;
						nLabelCombo = 4;
						break;
					case 0x22:
					case 0x23:
						ushort nZeroCmpAddr = (ushort)((int)ComSpin[1].Value & 0xFFFF);
						nCom[3] = (byte)(nZeroCmpAddr & 0x00FF);
						nCom[4] = (byte)(nZeroCmpAddr >> 8);
						nLabelCombo = 4;
						break;
					case 0x24:
					case 0x25:
					case 0x26:
					case 0x27:
					case 0x4C:
					case 0x4D:
						ushort nCmpAddr = (ushort)((int)ComSpin[1].Value & 0xFFFF);
						nCom[3] = (byte)(nCmpAddr & 0x00FF);
						nCom[4] = (byte)(nCmpAddr >> 8);
						nCom[5] = (byte)ComSpin[2].Value;
						nLabelCombo = 4;
						break;
					case 0x08:
						nLabelCombo = 0;
						// PCSub keeps the PC index at nCom[5]; its address bytes are filled by
						// ProcessLabels.
						nCom[5] = (byte)ComCombo[1].SelectedIndex;
						break;
					case 0x34:
						// 0x34 stores only the low two bytes; the C2 bank is implied.
						nCom[3] = (byte)((int)ComSpin[0].Value & 0xFF);
						nCom[4] = (byte)((int)ComSpin[0].Value >> 8);
						break;
					case 0x36:
						nLabelCombo = 0;
						break;
					case 0x4E:
						nCom[3] = (byte)((int)ComSpin[0].Value & 0xFF);
						nCom[4] = (byte)(((int)ComSpin[0].Value & 0xFF00) >> 8);
						nCom[5] = (byte)((int)ComSpin[0].Value >> 16);
						break;
					case 0x1A:
						nLabelCombo = 0;
						break;
					case 0x2C:
						nCom[3] = (byte)(((ushort)ComSpin[0].Value) & 0x00FF);
						nCom[4] = (byte)(((ushort)ComSpin[0].Value) >> 8);
						nCom[5] = (byte)(((ushort)ComSpin[1].Value) & 0x00FF);
						nCom[6] = (byte)(((ushort)ComSpin[1].Value) >> 8);
						break;
					case 0x09:
					case 0x43:
						nLabelCombo = 0;
						break;
					case 0x01:
						// Palette 5 is written as 0x0A.
						nCom[3] = (byte)(((byte)ComSpin[0].Value) << 1);
						break;
					case 0x31:
					case 0x32:
					case 0x38:
						// Seconds back to 64ths: 1.000 / 0.015625 = 64 = 0x40.
						nCom[3] = (byte)(ComSpin[0].Value / 0.015625m);
						break;
					case 0x53:
						// Comments keep only their text and the comment color; they have no
						// operand bytes.
						OWEventTree.SelectedNode.ForeColor = Color.FromArgb(Color.FromKnownColor(KnownColor.Window).ToArgb() ^ 0xFF66CC);
						((TreeNodeExt)OWEventTree.SelectedNode.Tag).DefForeColor = OWEventTree.SelectedNode.ForeColor;
						OWEventTree.SelectedNode.Text = ComText1.Text;
						break;
					case 0x07:
						nCom[3] = (byte)(3 - ComSpin[0].Value);	//present to player in reverse order
						for (byte i = 1; i < 4; i++)
						{
							nCom[3 + i] = (byte)ComSpin[i].Value;
						}
						break;
					case 0x4F:
						for (byte i = 0; i < 8; i++)
						{
							nCom[3 + i] = (byte)ComSpin[i].Value;
						}
						break;
					case 0x3B:
					case 0x3C:
						if (GlobalShared.nRomType != (byte)Rom.JPN10)
						{
							nCom[3] = (byte)ComCombo[0].SelectedIndex;
							nCom[4] = (byte)ComSpin[1].Value;
						}
						else
						{
							// ROM type 2: six raw bytes from spins 0 to 5, since nSize is 7.
							for (byte i = 0; i < nSize - 1; i++)
							{
								nCom[3 + i] = (byte)ComSpin[i].Value;
							}
						}
						break;
					case 0x3D:
					case 0x4A:
						// Entries at or past the ROM's song count are written as 0xFF.
						if (ComCombo[0].SelectedIndex < GlobalShared.GetRomValue(RomValue.SongCount))
						{
							nCom[3] = (byte)ComCombo[0].SelectedIndex;
						}
						else
						{
							nCom[3] = 0xFF;
						}
						break;
					case 0x30:
						nCom[3] = (byte)ComSpin[0].Value;
						break;
					case 0x2E:
					case 0x2F:
					case 0x3F:
					case 0x40:
						nCom[3] = (byte)(((uint)ComSpin[0].Value & 0x000000FF));
						nCom[4] = (byte)(((uint)ComSpin[0].Value & 0x0000FF00) >> 8);
						nCom[5] = (byte)(((uint)ComSpin[1].Value & 0x000000FF));
						nCom[6] = (byte)(((uint)ComSpin[1].Value & 0x0000FF00) >> 8);
						break;
					case 0x35:
						nCom[3] = (byte)ComSpin[0].Value;
						nCom[4] = (byte)ComSpin[1].Value;
						break;
					case 0x39:
						nCom[3] = (byte)ComSpin[0].Value;
						break;
					case 0x03:
						for (byte i = 0; i < 9; i++)
						{
							nCom[3 + i] = (byte)ComSpin[i].Value;
						}
						break;
					case 0x04:
						nCom[3] = (byte)((uint)ComSpin[0].Value & 0xFF);
						nCom[4] = (byte)(((uint)ComSpin[0].Value & 0xFF00) >> 8);
						nCom[5] = (byte)((uint)ComSpin[0].Value >> 16);
						for (byte i = 1; i < 3; i++)
						{
							nCom[5 + i] = (byte)ComSpin[i].Value;
						}
						break;
					case 0x28:
					case 0x29:
					case 0x3E:
						nCom[3] = (byte)ComSpin[0].Value;
						break;
					case 0x2A:
					case 0x2B:
					case 0x51:
						for (byte i = 0; i < 2; i++)
						{
							nCom[3 + i] = (byte)ComSpin[i].Value;
						}
						break;
					case 0x33:
						nCom[3] = (byte)ComSpin[0].Value;
						nCom[4] = (byte)(((uint)ComSpin[1].Value & 0x000000FF));
						nCom[5] = (byte)(((uint)ComSpin[1].Value & 0x0000FF00) >> 8);
						nCom[6] = (byte)(((uint)ComSpin[2].Value & 0x000000FF));
						nCom[7] = (byte)(((uint)ComSpin[2].Value & 0x0000FF00) >> 8);
						nCom[8] = (byte)(((uint)ComSpin[3].Value & 0x000000FF));
						nCom[9] = (byte)(((uint)ComSpin[3].Value & 0x0000FF00) >> 8);
						break;
					case 0x3A:
					case 0x42:
						nCom[3] = (byte)(((uint)ComSpin[0].Value & 0x000000FF));
						nCom[4] = (byte)(((uint)ComSpin[0].Value & 0x0000FF00) >> 8);
						break;
					case 0x4B:
					case 0x50:
						// Fills nSize − 1 operand bytes: four for 0x50, and four or two for 0x4B
						// depending on ROM type.
						for (byte i = 0; i < nSize - 1; i++)
						{
							nCom[3 + i] = (byte)ComSpin[i].Value;
						}
						break;
				}

				if (nCom[1] != (byte)OWComCat.Project)	//update text description unless comment
				{
					string sNodeText;
					//label at beginning does not update: prepare to strip out
					sNodeText = OWEventTree.SelectedNode.Text;

					if (sNodeText != "" && sNodeText[0] == '[')
					{
						// Keeps the label and the space after it. Example: "[0012] Goto [0030]"
						// keeps "[0012] " and the new description is appended.
						int nLabelEnd = sNodeText.IndexOf(']') + 2;	//` `
						OWEventTree.SelectedNode.Text = sNodeText.Remove(nLabelEnd, sNodeText.Length - nLabelEnd);
					}
					else
					{
						OWEventTree.SelectedNode.Text = "";
					}
					// DecodeCommand prints any target from the still-zero operand bytes and offset
					// 2; the step below replaces that bracket with the chosen label.
					OWEventTree.SelectedNode.Text += DecodeCommand(nCom, 2);
				}
				// Puts the chosen label into the text in place of the numeric target, because
				// ProcessLabels reads the last "[...]" of the text to find it.
				if (nLabelCombo != -1)
				{
					switch (nCmdNum)
					{
						case 0x08:
							// Skips past "PCSub(" and replaces the six-character "[xxxx]" with the
							// label.
							int nPCSubLabelPos = OWEventTree.SelectedNode.Text.IndexOf("PCSub") + 6;
							string sPCSubText = OWEventTree.SelectedNode.Text;
							sPCSubText = sPCSubText.Remove(nPCSubLabelPos, 6);
							OWEventTree.SelectedNode.Text = sPCSubText.Insert(nPCSubLabelPos, (string)ComCombo[nLabelCombo].SelectedItem);
							break;
						case 0x09:
						case 0x43:
							// Replaces everything between "(" and the trailing ", t0)" or ", t1)"
							// with the label.
							int nObjLabelPos = OWEventTree.SelectedNode.Text.IndexOf("(") + 1;
							string sObjText = OWEventTree.SelectedNode.Text;
							OWEventTree.SelectedNode.Text = sObjText.Remove(nObjLabelPos, sObjText.Length - nObjLabelPos - 5);
							OWEventTree.SelectedNode.Text = OWEventTree.SelectedNode.Text.Insert(nObjLabelPos, (string)ComCombo[nLabelCombo].SelectedItem);
							break;
						case 0x1B:
							// Cuts after the first ", " and rebuilds as label plus ")".
							int nDecLabelPos = OWEventTree.SelectedNode.Text.IndexOf(",")+2;
							string sDecText = OWEventTree.SelectedNode.Text;
							sDecText = sDecText.Remove(nDecLabelPos, sDecText.Length - nDecLabelPos);
							OWEventTree.SelectedNode.Text = sDecText.Insert(nDecLabelPos, (string)ComCombo[nLabelCombo].SelectedItem) + ")";
							break;
						case 0x36:
							// Keeps text through "GoSub " and appends the label.
							int nGoSubPos = OWEventTree.SelectedNode.Text.IndexOf("GoSub");
							string sGoSubText = OWEventTree.SelectedNode.Text;
							sGoSubText = sGoSubText.Remove(nGoSubPos+6, sGoSubText.Length - (nGoSubPos+6));
							OWEventTree.SelectedNode.Text = sGoSubText;
							OWEventTree.SelectedNode.Text += (string)ComCombo[nLabelCombo].SelectedItem;
							break;
						default:
							// Goto and all comparisons land here: the text is kept through "Goto "
							// and the label plus a newline is appended.
							int nGotoPos = OWEventTree.SelectedNode.Text.IndexOf("Goto");
							string sGotoText = OWEventTree.SelectedNode.Text;
							sGotoText = sGotoText.Remove(nGotoPos + 5, sGotoText.Length - (nGotoPos + 5));
							OWEventTree.SelectedNode.Text = sGotoText;
							OWEventTree.SelectedNode.Text += (string)ComCombo[nLabelCombo].SelectedItem + "\n";
							break;
					}
				}
				//make sure no commands follow well-formed command, by inference add '\n' to text
				if (OWEventTree.SelectedNode.Text.IndexOf("\n", 0) > -1)
				{
					OWEventTree.SelectedNode.Text = OWEventTree.SelectedNode.Text.Replace("\n", "");
					if (OWEventTree.SelectedNode.Index + 1 == OWEventTree.Nodes.Count || 
						(((TreeNodeExt)OWEventTree.Nodes[OWEventTree.SelectedNode.Index + 1].Tag).nData[0] & nNonEditTag[0]) != nNonEditTag[0] )
					{
						TreeNode NewNode = new TreeNode();
						NewNode.Tag = new TreeNodeExt();
						((TreeNodeExt)NewNode.Tag).nData = nNonEditTag;
						OWEventTree.Nodes.Insert(OWEventTree.SelectedNode.Index + 1, NewNode);
					}
				}
				else if (OWEventTree.SelectedNode.Text.IndexOf("\n", 0) == -1 && OWEventTree.SelectedNode.Index + 1 < OWEventTree.Nodes.Count &&
					(((TreeNodeExt)OWEventTree.Nodes[OWEventTree.SelectedNode.Index + 1].Tag).nData[0] & nNonEditTag[0]) == nNonEditTag[0] )
				{
					OWEventTree.Nodes[OWEventTree.SelectedNode.Index + 1].Remove();	//remove next unnecessary virtual node
				}
			}
		}
		private void OnChangeCategory(object sender, EventArgs e)
		{
			// A user change of category resets the inputs to the first command and first variant
			// of the new category; picking the node's own category again reloads the node through
			// OnEditCommand. Nothing reaches nData until Update.
			if (bNoUpdate == false)
			{
				if (OWEventTree.SelectedNode != null)
				{
					byte[] nCom = ((TreeNodeExt)OWEventTree.SelectedNode.Tag).nData;
					if ((nCom[0] & nNonEditTag[0]) != nNonEditTag[0])
					{
						//only preserves command category
						byte nCatIndex = (byte)CategoryCombo.SelectedIndex;
						if (nCom[1] != nCatIndex)
						{
							CommandCombo.Items.Clear();
							CommandCombo.Items.AddRange(sOWCom[nCatIndex]);
							VariantCombo.Items.Clear();
							VariantCombo.Items.AddRange(sLocVar[nCatIndex][0]);
							VariantCombo.SelectedIndex = 0;
							CommandCombo.SelectedIndex = 0;
							OnChangeCommand(null, EventArgs.Empty);
						}
						else
						{
							OnEditCommand(null, new TreeViewEventArgs(OWEventTree.SelectedNode));
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes treenode data to byte array, converting labels to address
		/// </summary>
		private void OnWriteMem(object sender, EventArgs e)
		{
			// Command sizes depend on ROM type, so a type change since decoding asks before
			// writing.
			if (nRomType != GlobalShared.nRomType && DialogResult.No == MessageBox.Show("Current ROM Type does not match to original.\r\nSave anyway?", "Save Error", MessageBoxButtons.YesNo))
			{
				return;
			}
			this.Cursor = Cursors.WaitCursor;
			// Rewrites SaveRec.nData in place from offset 0; LabelHash and the comment lists are
			// rebuilt from the tree.
			OESaveRecord SaveRec = (OESaveRecord)GlobalState.SaveRec[(int)RecType.OWEvent][nID];
			SaveRec.bModified = true;
			LabelHash.Clear();	//remove labels
			if (SaveRec.CommentAddrList != null)
			{
				SaveRec.CommentAddrList.Clear();	//remove old comments
				SaveRec.CommentsList.Clear();
			}
			else
			{
				SaveRec.CommentAddrList = new List<ushort>();
				SaveRec.CommentsList = new List<string>();
			}
			ushort nCurAddr = 0x0000;
			byte[] nData = SaveRec.nData;
			// First pass: copy every command's bytes in tree order, record each leading label's
			// address and collect comments; nodes with empty text, such as separators, add
			// nothing.
			for (ushort i = 0; i < OWEventTree.Nodes.Count; i++)
			{
				if (OWEventTree.Nodes[i].Text.Length > 0)
				{
					GetNodeData(OWEventTree.Nodes[i], ref nData, ref nCurAddr);
				}
			}
			// The script's length is the end address of the last command.
			SaveRec.nDataSize = nCurAddr;

			//second pass - convert string labels to addresses
			nCurAddr = 0x0000;
			// The second pass walks the same nodes with the same sizes, so nCurAddr again equals
			// each command's start while its label operand is patched.
			for (ushort i = 0; i < OWEventTree.Nodes.Count; i++)
			{
				if (OWEventTree.Nodes[i].Text.Length > 0)
				{
					ProcessLabels(OWEventTree.Nodes[i], ref nData, ref nCurAddr);
				}
			}

			//update event block with session offsets
			GlobalState.SaveRec[(int)RecType.OWExit][nID].bModified = true;
			// Event block layout used here: a count at byte 2560 and that many two-byte pointers
			// from 2561. Each nonzero pointer is 1024 above a script offset; it is mapped through
			// the old label "[offset]" to the command's new address and written back with 4 added
			// to the high byte. Example: pointer 0x0430 looks up "[0030]"; if that command now
			// starts at 0x0034 the pointer becomes 0x0434.
			byte[] nEBlock = GlobalState.SaveRec[(int)RecType.OWExit][nID].nData;
			for (ushort nSessionPtr = 0; nSessionPtr < nEBlock[2560]; nSessionPtr++)
			{
				try
				{
					ushort nPtrBuf = SNES.GetShort(nEBlock, (ushort)(2561 + (nSessionPtr << 1)));
					if (nPtrBuf == 0)
					{
						continue;
					}
					nPtrBuf -= 1024;
					string sLabel = "[" + SNES.HexStr(nPtrBuf) + "]";	//make sure label exists!
					// A pointer whose label no longer exists throws, is skipped by the catch and
					// keeps its old value.
					ushort nNewAddr = LabelHash[sLabel];
					nEBlock[2561 + (nSessionPtr << 1)] = (byte)(nNewAddr & 0x00FF);
					nEBlock[2562 + (nSessionPtr << 1)] = (byte)((nNewAddr >> 8) + 4);
				}
				catch { }
			}

			this.Cursor = Cursors.Default;
		}
		private void GetNodeData(TreeNode ComNode, ref byte[] nData, ref ushort nCurAddr)
		{
			// Appends one node's command bytes at nCurAddr and advances it by the command's
			// length.
			byte[] nCom = ((TreeNodeExt)ComNode.Tag).nData;
			ushort nComSize = (ushort)(nCom.Length - 2);
			// A comment records the address of the next command and its text, then adds no bytes.
			if (nCom[2] == 83)	//comments
			{
				OESaveRecord SaveRec = (OESaveRecord)GlobalState.SaveRec[(int)RecType.OWEvent][nID];
				SaveRec.CommentAddrList.Add(nCurAddr);
				SaveRec.CommentsList.Add(ComNode.Text);
				return;	//skip actual command
			}
			else if (ComNode.Text[0] == '[')	//get label name
			{
				try
				{
					// The key is the text through the first "]"; a repeated label throws and the
					// first address is kept.
					LabelHash.Add(ComNode.Text.Substring(0, ComNode.Text.IndexOf(']') + 1), nCurAddr);
				}
				catch		//duplicate key
				{
				}
			}
			if (nComSize != 0)
			{
				// Skips the two header bytes and copies the command itself.
				Array.Copy(nCom, 2, nData, nCurAddr, nComSize);
				nCurAddr += nComSize;	//increment address
			}
		}
		private void ProcessLabels(TreeNode ComNode, ref byte[] nData, ref ushort nCurAddr)
		{
			// Follows the same address walk as GetNodeData and patches label operands in the bytes
			// written there.
			byte[] nCom = ((TreeNodeExt)ComNode.Tag).nData;
			ushort nComSize = (ushort)(nCom.Length - 2);
			ushort LabAddress = 0;
			// Comments add no bytes here either, keeping both passes at the same addresses.
			if (nCom[1] == (byte)OWComCat.Project)	//comment - nothing to process
			{
				return;
			}
			// Opcodes 0x08, 0x1A and 0x36 and categories 4 and 9 carry a label, read from the last
			// "[...]" of the node's text.
			if (nCom[2] == 8 || nCom[2] == 26 || nCom[2] == 54 || nCom[1] == (byte)OWComCat.Comparison || nCom[1] == (byte)OWComCat.Objects)	//PC Sub, Goto, Subroutine, comparisons, objects
			{
				string LabelStr = ComNode.Text.Substring(ComNode.Text.LastIndexOf('['), ComNode.Text.LastIndexOf(']') - ComNode.Text.LastIndexOf('[') + 1);
				try
				{
					LabAddress = LabelHash[LabelStr];
					switch (nCom[2])
					{
						case 0x08:	//pc
						case 0x36:
							// Absolute targets get the 1024 offset by adding 4 to the high byte: a
							// label at 0x0030 writes 30 04.
							nData[nCurAddr + 1] = (byte)(LabAddress & 0x00FF);
							nData[nCurAddr + 2] = (byte)((LabAddress >> 8) + 4);
							break;
						case 0x09:
						case 0x43:	//sprites
							nData[nCurAddr + 1] = (byte)(LabAddress & 0x00FF);
							nData[nCurAddr + 2] = (byte)((LabAddress >> 8) + 4);
							nData[nCurAddr + 3] = 0x7F;	//data bank
							break;
						case 0x1A:
							// Goto uses 1023: label 0x0012 writes 0x0411 as 11 04.
							LabAddress += 1023;
							nData[nCurAddr + 1] = (byte)(LabAddress & 0x00FF);
							nData[nCurAddr + 2] = (byte)(LabAddress >> 8);
							break;
						case 0x1B:
						case 0x1C:
						case 0x1D:
							// One signed byte, the target minus this command's start. Example:
							// target 0x000A from 0x0010 writes 0xFA, which is −6; distances
							// outside −128..127 keep only their low byte.
							nData[nCurAddr + 2] = (byte)(LabAddress - nCurAddr);	//sbyte
							break;
						case 0x1E:
						case 0x1F:
						case 0x20:
						case 0x21:
						case 0x22:
						case 0x23:
							nData[nCurAddr + 3] = (byte)(LabAddress - nCurAddr);	//sbyte
							break;
						case 0x24:
						case 0x25:
						case 0x26:
						case 0x27:
						case 0x4C:
						case 0x4D:
							nData[nCurAddr + 4] = (byte)(LabAddress - nCurAddr);	//sbyte
							break;
					}
				}
				catch
				{
					// An unknown label leaves the operand bytes as the first pass wrote them and
					// shows the node's text.
					MessageBox.Show("A goto had an invalid label\r\n" + ComNode.Text, "Save Error");
				}
			}
			// Advances even for commands without labels, so the next node starts at its real
			// address.
			nCurAddr += nComSize;
		}

		/// <summary>
		/// Decode entire OW event stream to a file
		/// </summary>
		private void OnDecodeAll(object sender, EventArgs e)
		{
			// Only the folder of the chosen file name is used.
			if (SaveFileDlg.ShowDialog() == DialogResult.Cancel)
			{
				return;
			}
			this.Cursor = Cursors.WaitCursor;

			//prepare one text file per command
			FileStream[] fIndx = new FileStream[256];	//ow command span file
			// One output file per opcode 0x00–0x52, named OWEventCommandXX.txt and written with
			// Encoding.Unicode.
			StreamWriter[] fOut = new StreamWriter[256];
			int MarkPos = SaveFileDlg.FileName.LastIndexOf(Path.DirectorySeparatorChar);
			String xSaveFile = "";
			for (ushort i = 0; i < 83; i++)
			{
				xSaveFile = SaveFileDlg.FileName.Remove(MarkPos, SaveFileDlg.FileName.Length - MarkPos) + "\\OWEventCommand" + SNES.HexStr((byte)i) + ".txt";
				fIndx[i] = File.Open(xSaveFile, FileMode.Create, FileAccess.Write, FileShare.Read);
				fOut[i] = new StreamWriter(fIndx[i], Encoding.Unicode);
			}

			ushort nSize;
			FileStream fFile = null;
			String xBuf = "";
			String sStatus = "Events decoded to file";
			StreamWriter fOutFile;
			for (ushort i = 0; i < 8; i++)	//8 ow event blocks
			{
				// Reads the script index of block i from GlobalShared.WorkingData: 23-byte records
				// starting at 0x6FD10, byte 22 of each.
				uint nEventAddr = (uint)(0x6FD10 + (i * 23));
				byte nFirstEvent = GlobalShared.WorkingData[nEventAddr + 22];
				xBuf = "";
				try
				{
					MarkPos = SaveFileDlg.FileName.LastIndexOf(Path.DirectorySeparatorChar);
					xSaveFile = SaveFileDlg.FileName.Remove(MarkPos, SaveFileDlg.FileName.Length - MarkPos) + "\\OWEvents" + SNES.HexStr(i, 3) + ".txt";
					fFile = File.Open(xSaveFile, FileMode.Create, FileAccess.Write, FileShare.Read);
				}
				catch 
				{
					// If a block file cannot be opened the dump stops here and says so.
					sStatus = "Error - Cannot write " + xSaveFile;
					break;
				}
				fOutFile = new StreamWriter(fFile, Encoding.Unicode);
				byte[] nEvent = GlobalState.SaveRec[(int)RecType.OWEvent][nFirstEvent].nData;
				ushort nJump = 0x00;
				while (nJump < GlobalState.SaveRec[(int)RecType.OWEvent][nFirstEvent].nDataSize)
				{
					xBuf = "";
					byte nCmd = nEvent[nJump];
					// Sizes follow DecodeEvents except for 0x03 and 0x4F, which are printed first
					// with their table length and corrected below.
					nSize = (ushort)(nCmdSize[nCmd] & 63);
					// Labels are appended to the shared GlobalState.sEventLabels list here too.
					GlobalState.sEventLabels.Add("[" + SNES.HexStr(nJump) + "]");
					switch (nCmd)
					{
						case 0x3B:
						case 0x3C:
							if (GlobalShared.nRomType != (byte)Rom.JPN10)
							{
								nSize = (ushort)(nCmdSize[nCmd] & 63);
							}
							else
							{
								nSize = 7;
							}
							break;
						case 0x4B:
							if (GlobalShared.nRomType != (byte)Rom.JPN10)
							{
								nSize = (ushort)(nCmdSize[nCmd] & 63);
							}
							else
							{
								nSize = 3;
							}
							break;
						default:
							nSize = (ushort)(nCmdSize[nCmd] & 63);
							break;
					}

					// Each line holds the raw bytes padded to nine columns, the label and the
					// description.
					PrintRawData(ref xBuf, nJump, nEvent, (byte)nSize, false);
					xBuf += GlobalState.sEventLabels[GlobalState.sEventLabels.Count - 1] + " ";
					xBuf += DecodeCommand(nEvent, nJump);
					// 0x03 and 0x4F get a second dump with their real length, 10 and 9, after an
					// arrow, and that length also advances nJump. Example: 0x03 prints 2 bytes
					// first, then all 10.
					if (nCmd == 0x03)
					{
						nSize = 10;
					}
					else if (nCmd == 0x4F)
					{
						nSize = 9;
					}
					if (nCmd == 0x03 || nCmd == 0x4F)
					{
						PrintRawData(ref xBuf, nJump, nEvent, (byte)nSize, true);
					}
					xBuf += "\n";

					if (xBuf.IndexOf("Undocumented", 0) > -1)
					{
						nJump = (ushort)GlobalState.SaveRec[(int)RecType.OWEvent][nFirstEvent].nDataSize;
					}
					//output generated command span
					fOutFile.Write(xBuf);
					// The same line goes to that opcode's file, prefixed with the block number.
					fOut[nCmd].Write(SNES.HexStr(i, 3) + " " + xBuf);
					nJump += nSize;
				}
				//finish processing event
				fOutFile.Flush();
				fFile.Flush();
				fOutFile.Close();
				fFile.Close();
			}
			//save each command file
			for (ushort i = 0; i < 83; i++)
			{
				// The command files stay open across all eight blocks and are closed only here.
				fOut[i].Flush();
				fIndx[i].Flush();
				fOut[i].Close();
				fIndx[i].Close();
			}

			GlobalShared.PostStatus(sStatus);
			this.Cursor = Cursors.Default;
		}
		/// <summary>
		/// Print raw data of specified memory location and length
		/// </summary>
		private void PrintRawData(ref String sOutput, uint nPos, byte[] nData, byte nSize, bool bPost)
		{
			// bPost marks the second dump on a line, which is preceded by an arrow.
			if (bPost)
			{
				sOutput += "   ->   ";
			}
			//write data
			byte nCtr;
			// Writes nSize bytes from nPos, then two spaces per missing byte up to nine, so a
			// 3-byte command gets six padding pairs.
			for (nCtr = 0; nCtr < nSize; nCtr++)
			{
				sOutput += SNES.HexStr(nData[nPos + nCtr]);
			}
			//add spaces
			for (; nCtr < 9; nCtr++)
			{
				sOutput += "  ";
			}
		}

		/// <summary>
		/// Change spinbox address range
		/// Updates memory selection comboboxes properties
		/// </summary>
		private void OnChangeMemAssignment(object sender, EventArgs e)
		{
			// Types 0 and 1 read from memory and 2 and 3 from object memory; even types write to
			// memory. The range 8257536..8323071 is 0x7E0000..0x7EFFFF, and object slots are
			// 0..63.
			if (ComCombo[0].SelectedIndex < 2)
			{
				ComSpin[1].Increment = 1;
				ComSpin[1].Maximum = 8323071;
				ComSpin[1].Minimum = 8257536;
			}
			else
			{
				ComSpin[1].Increment = 1;
				ComSpin[1].Maximum = 63;
				ComSpin[1].Minimum = 0;
			}
			// Bit 0 of the type is the destination: even is memory, odd is object.
			if ((ComCombo[0].SelectedIndex & 1) == 0)
			{
				ComSpin[2].Increment = 1;
				ComSpin[2].Maximum = 8323071;
				ComSpin[2].Minimum = 8257536;
			}
			else
			{
				ComSpin[2].Increment = 1;
				ComSpin[2].Maximum = 63;
				ComSpin[2].Minimum = 0;
			}
		}
		/// <summary>
		/// Change spinbox address range
		/// Updates value mem assignment comboboxes properties
		/// </summary>
		private void OnChangeValueAssignment(object sender, EventArgs e)
		{
			// Shared by Value-to-Mem (A), Bit Math and Value-to-Mem (B): index 0 makes spin 2 a
			// memory address, otherwise an object slot.
			if (ComCombo[0].SelectedIndex == 0)
			{
				ComSpin[2].Increment = 1;
				ComSpin[2].Maximum = 8323071;
				ComSpin[2].Minimum = 8257536;
			}
			else
			{
				ComSpin[2].Increment = 1;
				ComSpin[2].Maximum = 63;
				ComSpin[2].Minimum = 0;
			}
		}
		/// <summary>
		/// Change spinbox address range
		/// Updates comparison comboboxes properties
		/// </summary>
		private void OnChangeComparison(object sender, EventArgs e)
		{
			// Comparisons keep the address in spin 1 rather than spin 2.
			if (ComCombo[0].SelectedIndex == 0)
			{
				ComSpin[1].Increment = 1;
				ComSpin[1].Maximum = 8323071;
				ComSpin[1].Minimum = 8257536;
			}
			else
			{
				ComSpin[1].Increment = 1;
				ComSpin[1].Maximum = 63;
				ComSpin[1].Minimum = 0;
			}
		}
		private void TextFocusEnter(object sender, EventArgs e)
		{
			// Widens the comment box while it has focus; TextFocusLeave returns it to the
			// 161-pixel width set by the Comments layout.
			ComText1.Width = 400;
		}
		private void TextFocusLeave(object sender, EventArgs e)
		{
			ComText1.Width = 161;
		}
		#endregion
	}
}
