/*
 * A dockable panel that shows one overworld record from GlobalShared.WorkingData and edits it for
 * the OverworldForm held in ActiveMap. Picking an entry in OverworldCombo runs OnChangeOverworld,
 * which fills the spins from a 23-byte record while ActiveMap.bNoUpdate is set, then reloads the
 * tilesets, map and palette once each. The subtile controls are one packed 16-bit word:
 * SelectSubtileAsm unpacks it under this form's own bNoUpdate, and OnChangeSubtile packs the
 * controls back into ActiveMap.L12TileAsm. OnChangeOverworld checks ActiveMap for null, but most
 * other handlers use it directly, and OWPropPanel starts disabled.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;
using PSVRender;
using FluxShared;

namespace Temporal_Flux
{
    /// <summary>
    /// Keeps a panel of spins and combos in step with one overworld record and with the subtile
    /// words of the active map. Most handlers only pass changes on, either to ActiveMap (tileset
    /// reload, map change, palette, restore) or to MForm's editor windows. Two separate flags guard
    /// the work: ActiveMap.bNoUpdate silences redraws during OnChangeOverworld's bulk load, and
    /// this form's bNoUpdate stops OnChangeSubtile from writing back while SelectSubtileAsm fills
    /// the controls. Subtile edits go into ActiveMap's tile-assembly buffers and mark a SaveRec
    /// entry modified. Of the shown handlers, only OnChangeEvents writes straight into WorkingData.
    /// </summary>
    class OverworldPropertiesForm : DockContent
    {
        #region Variables

        /// <summary>
        /// Supplies mnuAllNLZ, the exits window, the editor-window commands and the MDI child list,
        /// and is assigned last in the constructor.
        /// </summary>
        private MDIForm MForm;						// To access the parent form.
		/// <summary>
		/// Set only while SelectSubtileAsm writes the subtile controls, so that OnChangeSubtile
		/// ignores the change events those writes raise.
		/// </summary>
		public bool bNoUpdate;						// Indicates whether to process control updates.
		/// <summary>
		/// Its own bNoUpdate flag gates the redraw handlers (OnChangeMap, OnChangeL12Tileset,
		/// OnRefresh) while a whole record is being loaded.
		/// </summary>
		public OverworldForm ActiveMap;				// Pointer to the active overworld map.
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.NumericUpDown L3TilesetSpin;
        private System.Windows.Forms.Label label3;
        public GGRLib.FlatCombo FlipHorizCombo;
        public GGRLib.FlatCombo FlipVertCombo;
        public System.Windows.Forms.PictureBox imgL12SelectedTile;
        private System.Windows.Forms.Label label11;
        public GGRLib.FlatCombo OverSpritesCombo;
        public System.Windows.Forms.NumericUpDown PaletteSpin;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label sLocationCat;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label20;
        public System.Windows.Forms.NumericUpDown SubtileSpin;
        public GGRLib.FlatCombo QuadCombo;
        public System.Windows.Forms.NumericUpDown MapSpin;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label22;
		public System.Windows.Forms.NumericUpDown EventsSpin;
		private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label15;
        /// <summary>
        /// Index i shows byte i of the overworld record, so the array length and the loop bounds of
        /// seven must stay in step.
        /// </summary>
        public System.Windows.Forms.NumericUpDown[] TSSpin = new System.Windows.Forms.NumericUpDown[7];
		private System.Windows.Forms.Label label12;
        public System.Windows.Forms.NumericUpDown OceanPalSpin;
		private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.NumericUpDown MusicTransitionSpin;
        private System.Windows.Forms.Label label7;
        public System.Windows.Forms.NumericUpDown ExitSpin;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label17;
        public System.Windows.Forms.NumericUpDown PalShiftSpin;
        private System.Windows.Forms.Label label19;
        public Panel OWPropPanel;
        public System.Windows.Forms.NumericUpDown Sprite0Spin;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label26;
        public System.Windows.Forms.NumericUpDown Sprite1Spin;
        private System.Windows.Forms.Label label27;
        public System.Windows.Forms.NumericUpDown Sprite2Spin;
        private System.Windows.Forms.Label label28;
        public System.Windows.Forms.NumericUpDown Sprite3Spin;
        public GGRLib.FlatCombo OverworldCombo;
        private System.Windows.Forms.Label label29;
        public System.Windows.Forms.NumericUpDown TilePropSpin;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.Label label34;
        public System.Windows.Forms.NumericUpDown NLZBottomSpin;
        public System.Windows.Forms.NumericUpDown NLZTopSpin;
        public System.Windows.Forms.NumericUpDown NLZRightSpin;
        public System.Windows.Forms.NumericUpDown NLZLeftSpin;
        public System.Windows.Forms.NumericUpDown L12TASMSpin;
        private System.Windows.Forms.Label label35;
        private System.ComponentModel.Container components = null;

        #endregion
        #region Initialization

        public OverworldPropertiesForm(MDIForm CallingForm)
        {
            // InitializeComponent must run first, because InitTilesetSpins adds its spins to the
            // OWPropPanel that InitializeComponent creates.
            InitializeComponent();
            InitTilesetSpins();

            // OnChangeOverworld returns at once while ActiveMap is null, so attaching it before
            // MForm is assigned never reaches MForm.
            OverworldCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeOverworld);
            MForm = CallingForm;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Designer

        /// <summary>
        /// Each spin's Maximum matches the width of its field: SubtileSpin's 1023 fills the 10-bit
        /// subtile index, and PalShiftSpin's 7 fills the 3-bit shift that OnChangeSubtile packs.
        /// </summary>
        private void InitializeComponent()
        {
            OWPropPanel = new System.Windows.Forms.Panel();
            L12TASMSpin = new System.Windows.Forms.NumericUpDown();
            label35 = new System.Windows.Forms.Label();
            label33 = new System.Windows.Forms.Label();
            NLZRightSpin = new System.Windows.Forms.NumericUpDown();
            label34 = new System.Windows.Forms.Label();
            NLZLeftSpin = new System.Windows.Forms.NumericUpDown();
            label31 = new System.Windows.Forms.Label();
            NLZBottomSpin = new System.Windows.Forms.NumericUpDown();
            label32 = new System.Windows.Forms.Label();
            NLZTopSpin = new System.Windows.Forms.NumericUpDown();
            label30 = new System.Windows.Forms.Label();
            label29 = new System.Windows.Forms.Label();
            TilePropSpin = new System.Windows.Forms.NumericUpDown();
            OverworldCombo = new GGRLib.FlatCombo();
            label28 = new System.Windows.Forms.Label();
            Sprite3Spin = new System.Windows.Forms.NumericUpDown();
            label27 = new System.Windows.Forms.Label();
            Sprite2Spin = new System.Windows.Forms.NumericUpDown();
            label26 = new System.Windows.Forms.Label();
            Sprite1Spin = new System.Windows.Forms.NumericUpDown();
            label18 = new System.Windows.Forms.Label();
            PalShiftSpin = new System.Windows.Forms.NumericUpDown();
            label19 = new System.Windows.Forms.Label();
            label17 = new System.Windows.Forms.Label();
            label16 = new System.Windows.Forms.Label();
            label13 = new System.Windows.Forms.Label();
            label10 = new System.Windows.Forms.Label();
            label9 = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            ExitSpin = new System.Windows.Forms.NumericUpDown();
            label6 = new System.Windows.Forms.Label();
            MusicTransitionSpin = new System.Windows.Forms.NumericUpDown();
            label1 = new System.Windows.Forms.Label();
            Sprite0Spin = new System.Windows.Forms.NumericUpDown();
            label2 = new System.Windows.Forms.Label();
            L3TilesetSpin = new System.Windows.Forms.NumericUpDown();
            label3 = new System.Windows.Forms.Label();
            FlipHorizCombo = new GGRLib.FlatCombo();
            FlipVertCombo = new GGRLib.FlatCombo();
            imgL12SelectedTile = new System.Windows.Forms.PictureBox();
            label11 = new System.Windows.Forms.Label();
            OverSpritesCombo = new GGRLib.FlatCombo();
            OceanPalSpin = new System.Windows.Forms.NumericUpDown();
            PaletteSpin = new System.Windows.Forms.NumericUpDown();
            label21 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            sLocationCat = new System.Windows.Forms.Label();
            label25 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            label24 = new System.Windows.Forms.Label();
            label20 = new System.Windows.Forms.Label();
            SubtileSpin = new System.Windows.Forms.NumericUpDown();
            QuadCombo = new GGRLib.FlatCombo();
            MapSpin = new System.Windows.Forms.NumericUpDown();
            label14 = new System.Windows.Forms.Label();
            label22 = new System.Windows.Forms.Label();
            EventsSpin = new System.Windows.Forms.NumericUpDown();
            label23 = new System.Windows.Forms.Label();
            label15 = new System.Windows.Forms.Label();
            label12 = new System.Windows.Forms.Label();
            OWPropPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(L12TASMSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(NLZRightSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(NLZLeftSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(NLZBottomSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(NLZTopSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(TilePropSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(Sprite3Spin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(Sprite2Spin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(Sprite1Spin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(PalShiftSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(ExitSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(MusicTransitionSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(Sprite0Spin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(L3TilesetSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(imgL12SelectedTile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(OceanPalSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(PaletteSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(SubtileSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(MapSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(EventsSpin)).BeginInit();
            this.SuspendLayout();
            // 
            // OWPropPanel
            // 
            OWPropPanel.AutoScroll = true;
            OWPropPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            OWPropPanel.Controls.Add(L12TASMSpin);
            OWPropPanel.Controls.Add(label35);
            OWPropPanel.Controls.Add(label33);
            OWPropPanel.Controls.Add(NLZRightSpin);
            OWPropPanel.Controls.Add(label34);
            OWPropPanel.Controls.Add(NLZLeftSpin);
            OWPropPanel.Controls.Add(label31);
            OWPropPanel.Controls.Add(NLZBottomSpin);
            OWPropPanel.Controls.Add(label32);
            OWPropPanel.Controls.Add(NLZTopSpin);
            OWPropPanel.Controls.Add(label30);
            OWPropPanel.Controls.Add(label29);
            OWPropPanel.Controls.Add(TilePropSpin);
            OWPropPanel.Controls.Add(OverworldCombo);
            OWPropPanel.Controls.Add(label28);
            OWPropPanel.Controls.Add(Sprite3Spin);
            OWPropPanel.Controls.Add(label27);
            OWPropPanel.Controls.Add(Sprite2Spin);
            OWPropPanel.Controls.Add(label26);
            OWPropPanel.Controls.Add(Sprite1Spin);
            OWPropPanel.Controls.Add(label18);
            OWPropPanel.Controls.Add(PalShiftSpin);
            OWPropPanel.Controls.Add(label19);
            OWPropPanel.Controls.Add(label17);
            OWPropPanel.Controls.Add(label16);
            OWPropPanel.Controls.Add(label13);
            OWPropPanel.Controls.Add(label10);
            OWPropPanel.Controls.Add(label9);
            OWPropPanel.Controls.Add(label8);
            OWPropPanel.Controls.Add(label7);
            OWPropPanel.Controls.Add(ExitSpin);
            OWPropPanel.Controls.Add(label6);
            OWPropPanel.Controls.Add(MusicTransitionSpin);
            OWPropPanel.Controls.Add(label1);
            OWPropPanel.Controls.Add(Sprite0Spin);
            OWPropPanel.Controls.Add(label2);
            OWPropPanel.Controls.Add(L3TilesetSpin);
            OWPropPanel.Controls.Add(label3);
            OWPropPanel.Controls.Add(FlipHorizCombo);
            OWPropPanel.Controls.Add(FlipVertCombo);
            OWPropPanel.Controls.Add(imgL12SelectedTile);
            OWPropPanel.Controls.Add(label11);
            OWPropPanel.Controls.Add(OverSpritesCombo);
            OWPropPanel.Controls.Add(OceanPalSpin);
            OWPropPanel.Controls.Add(PaletteSpin);
            OWPropPanel.Controls.Add(label21);
            OWPropPanel.Controls.Add(label5);
            OWPropPanel.Controls.Add(sLocationCat);
            OWPropPanel.Controls.Add(label25);
            OWPropPanel.Controls.Add(label4);
            OWPropPanel.Controls.Add(label24);
            OWPropPanel.Controls.Add(label20);
            OWPropPanel.Controls.Add(SubtileSpin);
            OWPropPanel.Controls.Add(QuadCombo);
            OWPropPanel.Controls.Add(MapSpin);
            OWPropPanel.Controls.Add(label14);
            OWPropPanel.Controls.Add(label22);
            OWPropPanel.Controls.Add(EventsSpin);
            OWPropPanel.Controls.Add(label23);
            OWPropPanel.Controls.Add(label15);
            OWPropPanel.Controls.Add(label12);
            OWPropPanel.Enabled = false;
            OWPropPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            OWPropPanel.Location = new System.Drawing.Point(1, 1);
            OWPropPanel.Name = "OWPropPanel";
            OWPropPanel.Size = new System.Drawing.Size(172, 731);
            OWPropPanel.TabIndex = 2;
            // 
            // L12TASMSpin
            // 
            L12TASMSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            L12TASMSpin.Hexadecimal = true;
            L12TASMSpin.Location = new System.Drawing.Point(85, 518);
            L12TASMSpin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            L12TASMSpin.Name = "L12TASMSpin";
            L12TASMSpin.Size = new System.Drawing.Size(81, 17);
            L12TASMSpin.TabIndex = 104;
            L12TASMSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            L12TASMSpin.ValueChanged += new System.EventHandler(OnChangeL12Tileset);
            // 
            // label35
            // 
            label35.BackColor = System.Drawing.SystemColors.Window;
            label35.Location = new System.Drawing.Point(5, 518);
            label35.Name = "label35";
            label35.Size = new System.Drawing.Size(78, 17);
            label35.TabIndex = 105;
            label35.Text = "L1/2 TASM";
            label35.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label33
            // 
            label33.BackColor = System.Drawing.SystemColors.Window;
            label33.Location = new System.Drawing.Point(5, 708);
            label33.Name = "label33";
            label33.Size = new System.Drawing.Size(78, 17);
            label33.TabIndex = 103;
            label33.Text = "Right";
            label33.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // NLZRightSpin
            // 
            NLZRightSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            NLZRightSpin.Hexadecimal = true;
            NLZRightSpin.Location = new System.Drawing.Point(85, 708);
            NLZRightSpin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            NLZRightSpin.Name = "NLZRightSpin";
            NLZRightSpin.Size = new System.Drawing.Size(81, 17);
            NLZRightSpin.TabIndex = 102;
            NLZRightSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            NLZRightSpin.ValueChanged += new System.EventHandler(OnRefresh);
            // 
            // label34
            // 
            label34.BackColor = System.Drawing.SystemColors.Window;
            label34.Location = new System.Drawing.Point(5, 689);
            label34.Name = "label34";
            label34.Size = new System.Drawing.Size(78, 17);
            label34.TabIndex = 101;
            label34.Text = "Left";
            label34.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // NLZLeftSpin
            // 
            NLZLeftSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            NLZLeftSpin.Hexadecimal = true;
            NLZLeftSpin.Location = new System.Drawing.Point(85, 689);
            NLZLeftSpin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            NLZLeftSpin.Name = "NLZLeftSpin";
            NLZLeftSpin.Size = new System.Drawing.Size(81, 17);
            NLZLeftSpin.TabIndex = 100;
            NLZLeftSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            NLZLeftSpin.ValueChanged += new System.EventHandler(OnRefresh);
            // 
            // label31
            // 
            label31.BackColor = System.Drawing.SystemColors.Window;
            label31.Location = new System.Drawing.Point(5, 670);
            label31.Name = "label31";
            label31.Size = new System.Drawing.Size(78, 17);
            label31.TabIndex = 99;
            label31.Text = "Bottom";
            label31.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // NLZBottomSpin
            // 
            NLZBottomSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            NLZBottomSpin.Hexadecimal = true;
            NLZBottomSpin.Location = new System.Drawing.Point(85, 670);
            NLZBottomSpin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            NLZBottomSpin.Name = "NLZBottomSpin";
            NLZBottomSpin.Size = new System.Drawing.Size(81, 17);
            NLZBottomSpin.TabIndex = 98;
            NLZBottomSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            NLZBottomSpin.ValueChanged += new System.EventHandler(OnRefresh);
            // 
            // label32
            // 
            label32.BackColor = System.Drawing.SystemColors.Window;
            label32.Location = new System.Drawing.Point(5, 651);
            label32.Name = "label32";
            label32.Size = new System.Drawing.Size(78, 17);
            label32.TabIndex = 97;
            label32.Text = "Top";
            label32.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // NLZTopSpin
            // 
            NLZTopSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            NLZTopSpin.Hexadecimal = true;
            NLZTopSpin.Location = new System.Drawing.Point(85, 651);
            NLZTopSpin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            NLZTopSpin.Name = "NLZTopSpin";
            NLZTopSpin.Size = new System.Drawing.Size(81, 17);
            NLZTopSpin.TabIndex = 96;
            NLZTopSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            NLZTopSpin.ValueChanged += new System.EventHandler(OnRefresh);
            // 
            // label30
            // 
            label30.BackColor = System.Drawing.SystemColors.Control;
            label30.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label30.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            label30.Location = new System.Drawing.Point(5, 632);
            label30.Name = "label30";
            label30.Size = new System.Drawing.Size(159, 17);
            label30.TabIndex = 95;
            label30.Text = "No Landing Zone (Subtiles)";
            label30.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label29
            // 
            label29.BackColor = System.Drawing.SystemColors.Window;
            label29.ForeColor = System.Drawing.Color.Blue;
            label29.Location = new System.Drawing.Point(5, 117);
            label29.Name = "label29";
            label29.Size = new System.Drawing.Size(78, 17);
            label29.TabIndex = 94;
            label29.Text = "Tile Props";
            label29.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label29.Click += new System.EventHandler(this.OnEditTileProps);
            // 
            // TilePropSpin
            // 
            TilePropSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            TilePropSpin.Hexadecimal = true;
            TilePropSpin.Location = new System.Drawing.Point(85, 117);
            TilePropSpin.Maximum = new decimal(new int[] {
            7,
            0,
            0,
            0});
            TilePropSpin.Name = "TilePropSpin";
            TilePropSpin.Size = new System.Drawing.Size(81, 17);
            TilePropSpin.TabIndex = 93;
            TilePropSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            TilePropSpin.ValueChanged += new System.EventHandler(OnRefresh);
            // 
            // OverworldCombo
            // 
            OverworldCombo.DropDownWidth = 350;
            OverworldCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            OverworldCombo.ItemHeight = 13;
            OverworldCombo.Location = new System.Drawing.Point(83, 20);
            OverworldCombo.Name = "OverworldCombo";
            OverworldCombo.Size = new System.Drawing.Size(85, 21);
            OverworldCombo.TabIndex = 92;
            // 
            // label28
            // 
            label28.BackColor = System.Drawing.SystemColors.Window;
            label28.Location = new System.Drawing.Point(5, 612);
            label28.Name = "label28";
            label28.Size = new System.Drawing.Size(78, 17);
            label28.TabIndex = 91;
            label28.Text = "Sprite 3";
            label28.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Sprite3Spin
            // 
            Sprite3Spin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            Sprite3Spin.Hexadecimal = true;
            Sprite3Spin.Location = new System.Drawing.Point(85, 612);
            Sprite3Spin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            Sprite3Spin.Name = "Sprite3Spin";
            Sprite3Spin.Size = new System.Drawing.Size(81, 17);
            Sprite3Spin.TabIndex = 90;
            Sprite3Spin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label27
            // 
            label27.BackColor = System.Drawing.SystemColors.Window;
            label27.Location = new System.Drawing.Point(5, 593);
            label27.Name = "label27";
            label27.Size = new System.Drawing.Size(78, 17);
            label27.TabIndex = 89;
            label27.Text = "Sprite 2";
            label27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Sprite2Spin
            // 
            Sprite2Spin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            Sprite2Spin.Hexadecimal = true;
            Sprite2Spin.Location = new System.Drawing.Point(85, 593);
            Sprite2Spin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            Sprite2Spin.Name = "Sprite2Spin";
            Sprite2Spin.Size = new System.Drawing.Size(81, 17);
            Sprite2Spin.TabIndex = 88;
            Sprite2Spin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label26
            // 
            label26.BackColor = System.Drawing.SystemColors.Window;
            label26.Location = new System.Drawing.Point(5, 574);
            label26.Name = "label26";
            label26.Size = new System.Drawing.Size(78, 17);
            label26.TabIndex = 87;
            label26.Text = "Sprite 1";
            label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Sprite1Spin
            // 
            Sprite1Spin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            Sprite1Spin.Hexadecimal = true;
            Sprite1Spin.Location = new System.Drawing.Point(85, 574);
            Sprite1Spin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            Sprite1Spin.Name = "Sprite1Spin";
            Sprite1Spin.Size = new System.Drawing.Size(81, 17);
            Sprite1Spin.TabIndex = 86;
            Sprite1Spin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label18
            // 
            label18.BackColor = System.Drawing.SystemColors.Control;
            label18.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label18.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            label18.Location = new System.Drawing.Point(5, 536);
            label18.Name = "label18";
            label18.Size = new System.Drawing.Size(155, 17);
            label18.TabIndex = 85;
            label18.Text = "Sprites";
            label18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PalShiftSpin
            // 
            PalShiftSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            PalShiftSpin.Hexadecimal = true;
            PalShiftSpin.Location = new System.Drawing.Point(85, 328);
            PalShiftSpin.Maximum = new decimal(new int[] {
            7,
            0,
            0,
            0});
            PalShiftSpin.Name = "PalShiftSpin";
            PalShiftSpin.Size = new System.Drawing.Size(81, 17);
            PalShiftSpin.TabIndex = 83;
            PalShiftSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            PalShiftSpin.ValueChanged += new System.EventHandler(OnChangeSubtile);
            // 
            // label19
            // 
            label19.BackColor = System.Drawing.SystemColors.Window;
            label19.Location = new System.Drawing.Point(5, 328);
            label19.Name = "label19";
            label19.Size = new System.Drawing.Size(78, 17);
            label19.TabIndex = 84;
            label19.Text = "Palette Shift";
            label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label17
            // 
            label17.BackColor = System.Drawing.SystemColors.Window;
            label17.Location = new System.Drawing.Point(5, 480);
            label17.Name = "label17";
            label17.Size = new System.Drawing.Size(78, 17);
            label17.TabIndex = 80;
            label17.Text = "L1/2 Tileset 6";
            label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label16
            // 
            label16.BackColor = System.Drawing.SystemColors.Window;
            label16.Location = new System.Drawing.Point(5, 461);
            label16.Name = "label16";
            label16.Size = new System.Drawing.Size(78, 17);
            label16.TabIndex = 78;
            label16.Text = "L1/2 Tileset 5";
            label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label13
            // 
            label13.BackColor = System.Drawing.SystemColors.Window;
            label13.Location = new System.Drawing.Point(5, 442);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(78, 17);
            label13.TabIndex = 76;
            label13.Text = "L1/2 Tileset 4";
            label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label10
            // 
            label10.BackColor = System.Drawing.SystemColors.Window;
            label10.Location = new System.Drawing.Point(5, 423);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(78, 17);
            label10.TabIndex = 74;
            label10.Text = "L1/2 Tileset 3";
            label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label9
            // 
            label9.BackColor = System.Drawing.SystemColors.Window;
            label9.Location = new System.Drawing.Point(5, 404);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(78, 17);
            label9.TabIndex = 72;
            label9.Text = "L1/2 Tileset 2";
            label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label8
            // 
            label8.BackColor = System.Drawing.SystemColors.Window;
            label8.Location = new System.Drawing.Point(5, 385);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(78, 17);
            label8.TabIndex = 70;
            label8.Text = "L1/2 Tileset 1";
            label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label7
            // 
            label7.BackColor = System.Drawing.SystemColors.Window;
            label7.ForeColor = System.Drawing.Color.Blue;
            label7.Location = new System.Drawing.Point(5, 60);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(78, 17);
            label7.TabIndex = 68;
            label7.Text = "Exits";
            label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label7.Click += new System.EventHandler(this.OnEditExits);
            // 
            // ExitSpin
            // 
            ExitSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            ExitSpin.Hexadecimal = true;
            ExitSpin.Location = new System.Drawing.Point(85, 60);
            ExitSpin.Maximum = new decimal(new int[] {
            7,
            0,
            0,
            0});
            ExitSpin.Name = "ExitSpin";
            ExitSpin.Size = new System.Drawing.Size(81, 17);
            ExitSpin.TabIndex = 67;
            ExitSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            ExitSpin.ValueChanged += new System.EventHandler(OnRefresh);
            // 
            // label6
            // 
            label6.BackColor = System.Drawing.SystemColors.Window;
            label6.ForeColor = System.Drawing.Color.Blue;
            label6.Location = new System.Drawing.Point(5, 98);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(78, 17);
            label6.TabIndex = 66;
            label6.Text = "Music Transit.";
            label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label6.Click += new System.EventHandler(this.OnEditMTD);
            // 
            // MusicTransitionSpin
            // 
            MusicTransitionSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            MusicTransitionSpin.Hexadecimal = true;
            MusicTransitionSpin.Location = new System.Drawing.Point(85, 98);
            MusicTransitionSpin.Maximum = new decimal(new int[] {
            7,
            0,
            0,
            0});
            MusicTransitionSpin.Name = "MusicTransitionSpin";
            MusicTransitionSpin.Size = new System.Drawing.Size(81, 17);
            MusicTransitionSpin.TabIndex = 65;
            MusicTransitionSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            MusicTransitionSpin.ValueChanged += new System.EventHandler(OnRefresh);
            // 
            // label1
            // 
            label1.BackColor = System.Drawing.SystemColors.Window;
            label1.Location = new System.Drawing.Point(5, 555);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(78, 17);
            label1.TabIndex = 64;
            label1.Text = "Sprite 0";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Sprite0Spin
            // 
            Sprite0Spin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            Sprite0Spin.Hexadecimal = true;
            Sprite0Spin.Location = new System.Drawing.Point(85, 555);
            Sprite0Spin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            Sprite0Spin.Name = "Sprite0Spin";
            Sprite0Spin.Size = new System.Drawing.Size(81, 17);
            Sprite0Spin.TabIndex = 63;
            Sprite0Spin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label2
            // 
            label2.BackColor = System.Drawing.SystemColors.Window;
            label2.Location = new System.Drawing.Point(5, 366);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(78, 17);
            label2.TabIndex = 5;
            label2.Text = "L1/2 Tileset 0";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // L3TilesetSpin
            // 
            L3TilesetSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            L3TilesetSpin.Hexadecimal = true;
            L3TilesetSpin.Location = new System.Drawing.Point(85, 499);
            L3TilesetSpin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            L3TilesetSpin.Name = "L3TilesetSpin";
            L3TilesetSpin.Size = new System.Drawing.Size(81, 17);
            L3TilesetSpin.TabIndex = 3;
            L3TilesetSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            L3TilesetSpin.ValueChanged += new System.EventHandler(OnChangeL3Tileset);
            // 
            // label3
            // 
            label3.BackColor = System.Drawing.SystemColors.Window;
            label3.Location = new System.Drawing.Point(5, 499);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(78, 17);
            label3.TabIndex = 7;
            label3.Text = "L3 Tileset";
            label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FlipHorizCombo
            // 
            FlipHorizCombo.DropDownWidth = 96;
            FlipHorizCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            FlipHorizCombo.ItemHeight = 13;
            FlipHorizCombo.Items.AddRange(new object[] {
            "False",
            "True"});
            FlipHorizCombo.Location = new System.Drawing.Point(83, 269);
            FlipHorizCombo.Name = "FlipHorizCombo";
            FlipHorizCombo.Size = new System.Drawing.Size(85, 21);
            FlipHorizCombo.TabIndex = 59;
            FlipHorizCombo.SelectedIndexChanged += new System.EventHandler(OnChangeSubtile);
            // 
            // FlipVertCombo
            // 
            FlipVertCombo.DropDownWidth = 96;
            FlipVertCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            FlipVertCombo.ItemHeight = 13;
            FlipVertCombo.Items.AddRange(new object[] {
            "False",
            "True"});
            FlipVertCombo.Location = new System.Drawing.Point(83, 288);
            FlipVertCombo.Name = "FlipVertCombo";
            FlipVertCombo.Size = new System.Drawing.Size(85, 21);
            FlipVertCombo.TabIndex = 60;
            FlipVertCombo.SelectedIndexChanged += new System.EventHandler(OnChangeSubtile);
            // 
            // imgL12SelectedTile
            // 
            imgL12SelectedTile.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            imgL12SelectedTile.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            imgL12SelectedTile.Location = new System.Drawing.Point(69, 160);
            imgL12SelectedTile.Name = "imgL12SelectedTile";
            imgL12SelectedTile.Size = new System.Drawing.Size(32, 32);
            imgL12SelectedTile.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            imgL12SelectedTile.TabIndex = 46;
            imgL12SelectedTile.TabStop = false;
            imgL12SelectedTile.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnSelectSubtileAsm);
            // 
            // label11
            // 
            label11.BackColor = System.Drawing.SystemColors.Control;
            label11.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label11.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            label11.Location = new System.Drawing.Point(5, 137);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(155, 17);
            label11.TabIndex = 45;
            label11.Text = "Tile";
            label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // OverSpritesCombo
            // 
            OverSpritesCombo.DropDownWidth = 96;
            OverSpritesCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            OverSpritesCombo.ItemHeight = 13;
            OverSpritesCombo.Items.AddRange(new object[] {
            "False",
            "True"});
            OverSpritesCombo.Location = new System.Drawing.Point(83, 307);
            OverSpritesCombo.Name = "OverSpritesCombo";
            OverSpritesCombo.Size = new System.Drawing.Size(85, 21);
            OverSpritesCombo.TabIndex = 61;
            OverSpritesCombo.SelectedIndexChanged += new System.EventHandler(OnChangeSubtile);
            // 
            // OceanPalSpin
            // 
            OceanPalSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            OceanPalSpin.Hexadecimal = true;
            OceanPalSpin.Location = new System.Drawing.Point(85, 214);
            OceanPalSpin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            OceanPalSpin.Name = "OceanPalSpin";
            OceanPalSpin.Size = new System.Drawing.Size(81, 17);
            OceanPalSpin.TabIndex = 56;
            OceanPalSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // PaletteSpin
            // 
            PaletteSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            PaletteSpin.Hexadecimal = true;
            PaletteSpin.Location = new System.Drawing.Point(85, 195);
            PaletteSpin.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            PaletteSpin.Name = "PaletteSpin";
            PaletteSpin.Size = new System.Drawing.Size(81, 17);
            PaletteSpin.TabIndex = 48;
            PaletteSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            PaletteSpin.ValueChanged += new System.EventHandler(OnChangeL12Palette);
            // 
            // label21
            // 
            label21.BackColor = System.Drawing.SystemColors.Window;
            label21.Location = new System.Drawing.Point(5, 271);
            label21.Name = "label21";
            label21.Size = new System.Drawing.Size(78, 17);
            label21.TabIndex = 1;
            label21.Text = "Flip Horizontal";
            label21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            label5.BackColor = System.Drawing.SystemColors.Window;
            label5.ForeColor = System.Drawing.Color.Blue;
            label5.Location = new System.Drawing.Point(5, 79);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(78, 17);
            label5.TabIndex = 43;
            label5.Text = "Events";
            label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label5.Click += new System.EventHandler(this.OnEditEvents);
            // 
            // sLocationCat
            // 
            sLocationCat.BackColor = System.Drawing.SystemColors.Control;
            sLocationCat.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            sLocationCat.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            sLocationCat.Location = new System.Drawing.Point(5, 4);
            sLocationCat.Name = "sLocationCat";
            sLocationCat.Size = new System.Drawing.Size(155, 17);
            sLocationCat.TabIndex = 41;
            sLocationCat.Text = "Overworld";
            sLocationCat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label25
            // 
            label25.BackColor = System.Drawing.SystemColors.Window;
            label25.Location = new System.Drawing.Point(5, 233);
            label25.Name = "label25";
            label25.Size = new System.Drawing.Size(78, 17);
            label25.TabIndex = 0;
            label25.Text = "Quadrant";
            label25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            label4.BackColor = System.Drawing.SystemColors.Window;
            label4.Location = new System.Drawing.Point(5, 41);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(78, 17);
            label4.TabIndex = 9;
            label4.Text = "Map";
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label24
            // 
            label24.BackColor = System.Drawing.SystemColors.Window;
            label24.Location = new System.Drawing.Point(5, 214);
            label24.Name = "label24";
            label24.Size = new System.Drawing.Size(78, 17);
            label24.TabIndex = 57;
            label24.Text = "Ocean Palette";
            label24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label20
            // 
            label20.BackColor = System.Drawing.SystemColors.Window;
            label20.Location = new System.Drawing.Point(5, 309);
            label20.Name = "label20";
            label20.Size = new System.Drawing.Size(78, 17);
            label20.TabIndex = 3;
            label20.Text = "Priority";
            label20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SubtileSpin
            // 
            SubtileSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            SubtileSpin.Hexadecimal = true;
            SubtileSpin.Location = new System.Drawing.Point(85, 252);
            SubtileSpin.Maximum = new decimal(new int[] {
            1023,
            0,
            0,
            0});
            SubtileSpin.Name = "SubtileSpin";
            SubtileSpin.Size = new System.Drawing.Size(81, 17);
            SubtileSpin.TabIndex = 51;
            SubtileSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            SubtileSpin.ValueChanged += new System.EventHandler(this.OnChangeSubtile);
            // 
            // QuadCombo
            // 
            QuadCombo.DropDownWidth = 96;
            QuadCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            QuadCombo.ItemHeight = 13;
            QuadCombo.Items.AddRange(new object[] {
            "NW Quad",
            "NE Quad",
            "SW Quad",
            "SE Quad"});
            QuadCombo.Location = new System.Drawing.Point(83, 231);
            QuadCombo.Name = "QuadCombo";
            QuadCombo.Size = new System.Drawing.Size(85, 21);
            QuadCombo.TabIndex = 47;
            QuadCombo.SelectedIndexChanged += new System.EventHandler(OnSelectSubtile);
            // 
            // MapSpin
            // 
            MapSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            MapSpin.Hexadecimal = true;
            MapSpin.Location = new System.Drawing.Point(85, 41);
            MapSpin.Maximum = new decimal(new int[] {
            7,
            0,
            0,
            0});
            MapSpin.Name = "MapSpin";
            MapSpin.Size = new System.Drawing.Size(81, 17);
            MapSpin.TabIndex = 4;
            MapSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            MapSpin.ValueChanged += new System.EventHandler(this.OnChangeMap);
            // 
            // label14
            // 
            label14.BackColor = System.Drawing.SystemColors.Window;
            label14.Location = new System.Drawing.Point(5, 22);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(78, 17);
            label14.TabIndex = 38;
            label14.Text = "Overworld";
            label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label22
            // 
            label22.BackColor = System.Drawing.SystemColors.Window;
            label22.Location = new System.Drawing.Point(5, 252);
            label22.Name = "label22";
            label22.Size = new System.Drawing.Size(78, 17);
            label22.TabIndex = 53;
            label22.Text = "Subtile";
            label22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // EventsSpin
            // 
            EventsSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            EventsSpin.Hexadecimal = true;
            EventsSpin.Location = new System.Drawing.Point(85, 79);
            EventsSpin.Maximum = new decimal(new int[] {
            7,
            0,
            0,
            0});
            EventsSpin.Name = "EventsSpin";
            EventsSpin.Size = new System.Drawing.Size(81, 17);
            EventsSpin.TabIndex = 42;
            EventsSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            EventsSpin.ValueChanged += new System.EventHandler(this.OnChangeEvents);
            // 
            // label23
            // 
            label23.BackColor = System.Drawing.SystemColors.Window;
            label23.Location = new System.Drawing.Point(5, 290);
            label23.Name = "label23";
            label23.Size = new System.Drawing.Size(78, 17);
            label23.TabIndex = 2;
            label23.Text = "Flip Vertical";
            label23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label15
            // 
            label15.BackColor = System.Drawing.SystemColors.Window;
            label15.Location = new System.Drawing.Point(5, 195);
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size(78, 17);
            label15.TabIndex = 49;
            label15.Text = "L1/2 Palette";
            label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label12
            // 
            label12.BackColor = System.Drawing.SystemColors.Control;
            label12.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label12.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            label12.Location = new System.Drawing.Point(5, 347);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(155, 17);
            label12.TabIndex = 62;
            label12.Text = "Subtile";
            label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // OverworldPropertiesForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(175, 733);
            this.Controls.Add(OWPropPanel);
            this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HideOnClose = true;
            this.Name = "OverworldPropertiesForm";
            this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockLeft;
            this.TabText = "OW Prop";
            this.Text = "Overworld Properties";
            this.Enter += new System.EventHandler(this.OnFocusEnter);
            this.Resize += new System.EventHandler(this.OnResize);
            OWPropPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(L12TASMSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(NLZRightSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(NLZLeftSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(NLZBottomSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(NLZTopSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(TilePropSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(Sprite3Spin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(Sprite2Spin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(Sprite1Spin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(PalShiftSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(ExitSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(MusicTransitionSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(Sprite0Spin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(L3TilesetSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(imgL12SelectedTile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(OceanPalSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(PaletteSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(SubtileSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(MapSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(EventsSpin)).EndInit();
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Builds the seven tileset spins in code, 19 px apart from y=366, to line up with the
        /// "L1/2 Tileset 0".."6" labels; for example i=3 gives y=423 and TabIndex 75, right after
        /// label10 (TabIndex 74) at the same height.
        /// </summary>
        private void InitTilesetSpins()
        {
            int i;
            for (i = 0; i < 7; ++i)
			{
                // These spins are built after InitializeComponent's EndInit calls, so each one
                // gets its own BeginInit/EndInit pair.
                TSSpin[i] = new System.Windows.Forms.NumericUpDown();
				((System.ComponentModel.ISupportInitialize)(TSSpin[i])).BeginInit();

				OWPropPanel.Controls.Add(TSSpin[i]);

				TSSpin[i].BorderStyle = System.Windows.Forms.BorderStyle.None;
                TSSpin[i].Hexadecimal = true;
                TSSpin[i].Location = new System.Drawing.Point(85, 366 + i * 19);
                TSSpin[i].Maximum = new decimal(new int[] { 255, 0, 0, 0 });
                TSSpin[i].Name = "TSSpin[" + i.ToString() + "]";
                TSSpin[i].Size = new System.Drawing.Size(81, 14);
                // Odd tab indexes sit between the labels' even ones; i=0 gets 69, just before
                // label8 at 70.
                TSSpin[i].TabIndex = 69 + i * 2;
                TSSpin[i].TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                // The handler is attached after Maximum and the other properties are set, so none
                // of those writes can reach OnChangeL12Tileset while ActiveMap is still null.
                TSSpin[i].ValueChanged += new System.EventHandler(OnChangeL12Tileset);
				((System.ComponentModel.ISupportInitialize)(TSSpin[i])).EndInit();
			}
        }

        #endregion
        #region Overworld Tab

        /// <summary>
        /// The record sits at OWProp + index*23, so index 2 reads from base+46. Bytes 0-6 are
        /// the tilesets, 8 L3 tileset, 0x0A palette, 0x0B ocean palette, 0x0C-0x0F sprites, 0x10
        /// tile assembly, 0x11 map, 0x12 tile props, 0x13 music transition, 0x15 exits and 0x16
        /// events.
        /// </summary>
        public void OnChangeOverworld(object sender, EventArgs e)
        {
			// Holds the record offset first and is later reused for the NLZ coordinate block.
			uint nDataOffset;

			// Also returns while the map is already loading, so a selection change raised during a
			// load cannot start a second one.
			if ((ActiveMap == null) || ActiveMap.bNoUpdate)
				return;

			// The tab title takes the selected item's text as shown in the combo.
			ActiveMap.TabText = "Overworld - " + OverworldCombo.SelectedItem;
			nDataOffset = (uint)(GlobalShared.GetRomAddr(RomAddr.OWProp) + OverworldCombo.SelectedIndex * 23);
			// Keeps guarded handlers from redrawing on every spin write. The explicit
			// ChangeTileset12 and ChangeMap calls below run only after the values they need are in
			// place.
			ActiveMap.bNoUpdate = true;
			// DecVar's source is set to WorkingData before the ChangeTileset12 and ChangeMap calls
			// below read through it.
			ActiveMap.DecVar.SrcBuffer = GlobalShared.WorkingData;
			// OnChangeL12Palette ignores bNoUpdate and may run here. The final ChangePalette after
			// bNoUpdate is cleared applies the palette with the full record loaded.
			PaletteSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x0A];
			// This write and the seven TSSpin writes raise OnChangeL12Tileset, which does nothing
			// while bNoUpdate is set.
			L12TASMSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x10];
			for (uint i = 0; i < 7; ++i)
				TSSpin[i].Value = GlobalShared.WorkingData[nDataOffset + i];
			// Runs once, after all eight tileset values are in place.
			ActiveMap.ChangeTileset12();
			// OnChangeL3Tileset has no guard, so this write reloads the layer 3 tiles immediately
			// whenever the value changes.
			L3TilesetSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x08];
			// OnChangeMap is suppressed here, and ChangeMap is called explicitly on the next line.
			MapSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x11];
			ActiveMap.ChangeMap();
			// Setting EventsSpin raises OnChangeEvents, which writes this same value back to
			// record byte 0x16.
			EventsSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x16];
			// ExitSpin, MusicTransitionSpin and TilePropSpin feed OnRefresh, which skips
			// RestoreMap while bNoUpdate is set.
			ExitSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x15];
			// The four sprite spins have no change handler, so they only display their bytes.
			Sprite0Spin.Value = GlobalShared.WorkingData[nDataOffset + 0x0C];
			Sprite1Spin.Value = GlobalShared.WorkingData[nDataOffset + 0x0D];
			Sprite2Spin.Value = GlobalShared.WorkingData[nDataOffset + 0x0E];
			Sprite3Spin.Value = GlobalShared.WorkingData[nDataOffset + 0x0F];
			MusicTransitionSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x13];
			TilePropSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x12];
			// OceanPalSpin also has no handler, so byte 0x0B is shown but not applied.
			OceanPalSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x0B];

			// For JPN10 images no NLZ bytes are read, and the spins keep whatever values they held
			// before.
			if (GlobalShared.nRomType != (byte)Rom.JPN10)
			{
				// With mnuAllNLZ enabled, the table holds a two-byte pointer per overworld; index
				// 1 reads the pointer at NLZ base + 17.
				if (MForm.mnuAllNLZ.Enabled)
				{
					// Get the pointer to the current map's NLZ coordinates
					uint nNLZPtrOffset = (uint)(GlobalShared.GetRomAddr(RomAddr.NLZPatch) + (OverworldCombo.SelectedIndex << 1) + 15);

					// When this byte is 0xDA the NLZ spins keep their old values, and EnableNLZ
					// applies the same test to disable them.
					if (GlobalShared.WorkingData[nNLZPtrOffset] != 0xDA)
					{
						// The 16-bit pointer is combined with 0x60000 to give the offset of the
						// coordinate block; top, bottom, left and right are read from bytes 1, 2,
						// 4 and 5 of that block.
						nDataOffset = SNES.GetShort(GlobalShared.WorkingData, nNLZPtrOffset) | 0x60000u;
						// For example, a pointer of 0x8123 gives block 0x68123, and top is read
						// from 0x68124.
						NLZTopSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x01];
						NLZBottomSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x02];
						NLZLeftSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x04];
						NLZRightSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x05];
					}
				}
				else
				{
					// Get the current map's NLZ coordinates
					nDataOffset = (uint)(GlobalShared.GetRomAddr(RomAddr.NLZPatch) + (OverworldCombo.SelectedIndex << 1) + 35);
					// Here left and right sit at +35+2i and top and bottom 16 bytes later, so
					// index 1 reads left from NLZ base+37 and top from base+53.
					NLZTopSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x10];
					NLZBottomSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x11];
					NLZLeftSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x00];
					NLZRightSpin.Value = GlobalShared.WorkingData[nDataOffset + 0x01];
				}
			}
			// EnableNLZ repeats the ROM-type, menu and 0xDA tests so that the Enabled state
			// matches what was just loaded.
			EnableNLZ();
			ActiveMap.bNoUpdate = false;
			ActiveMap.ChangePalette();
			// Runs after bNoUpdate is cleared so that the exits window and the tile selector
			// redraw against the fully loaded map.
			MForm.OWExForm.OverworldFocusEnter(ActiveMap);
			// Resets the layer 1/2 tile selector to tile 0 for the newly loaded map.
			GlobalState.L12TilesForm.SelectTile(0);
		}
        /// <summary>
        /// Skipped during a load because OnChangeOverworld calls ChangeMap itself once the map byte
        /// is set.
        /// </summary>
        private void OnChangeMap(object sender, EventArgs e)
        {
			if (!ActiveMap.bNoUpdate)
				ActiveMap.ChangeMap();
		}

		/// <summary>
		/// Wired to PaletteSpin, so each change applies the palette at once.
		/// </summary>
		private void OnChangeL12Palette(object sender, EventArgs e)
        {
			ActiveMap.ChangePalette();
        }
		/// <summary>
		/// The 32×32 preview is split into 16-pixel quadrants. Bit 4 of Y becomes bit 1 and
		/// X&gt;&gt;4 becomes bit 0, so a click at (20,5) gives 1 (NE) and a click at (3,18) gives
		/// 2 (SW), matching the QuadCombo order.
		/// </summary>
		private void OnSelectSubtileAsm(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			SelectSubtileAsm((byte)(((e.Y & 16) >> 3) | (e.X >> 4)));
		}
		/// <summary>
		/// Both the seven TSSpin controls and L12TASMSpin come here, so any change reloads the
		/// layer 1/2 tiles and redraws the map.
		/// </summary>
		private void OnChangeL12Tileset(object sender, EventArgs e)
		{
			if (!ActiveMap.bNoUpdate)
			{
				ActiveMap.ChangeTileset12();
				// RedrawMap follows the reload so the map shows the new tiles.
				ActiveMap.TileMap.RedrawMap();
			}
		}

		/// <summary>
		/// No bNoUpdate check, so every L3TilesetSpin change, including the one during a record
		/// load, reloads the layer 3 tiles.
		/// </summary>
		private void OnChangeL3Tileset(object sender, EventArgs e)
        {
			ActiveMap.ChangeTileset3();
		}
		/// <summary>
		/// Each tile has four 2-byte words, one per quadrant, at tile*8 + quad*2, read from the
		/// layer 3 table when mnuLayer[2] is checked. The bits split as: 0-9 subtile, 10-12 palette
		/// shift, 13 priority, 14 horizontal flip, 15 vertical flip. For example 0x6405 gives
		/// subtile 5, shift 1, priority on, horizontal flip on, vertical flip off.
		/// </summary>
		public void SelectSubtileAsm(byte nSelSubtile)
		{
			// Set before the first control write, because each write below would otherwise fire
			// OnChangeSubtile and store a half-updated word.
			bNoUpdate = true;
			// AreaSelected[0][0][0] is used as the tile number; for tile 3, quadrant 2 the word is
			// read from offset 24 + 4 = 28.
			ushort nSubtileAsm = (!ActiveMap.mnuLayer[2].Checked) ? SNES.GetShort(ActiveMap.L12TileAsm, (ActiveMap.TileMap.AreaSelected[0][0][0] << 3) + (nSelSubtile << 1))
				: SNES.GetShort(ActiveMap.L3TileAsm, (ActiveMap.TileMap.AreaSelected[0][0][0] << 3) + (nSelSubtile << 1));
			// Keeps only bits 0-9, so the value fits SubtileSpin's Maximum of 1023.
			SubtileSpin.Value = nSubtileAsm & 0x3FF;
			// If the quadrant changes, OnSelectSubtile runs this method again for the same index.
			// The writes after it then repeat values that are already set.
			QuadCombo.SelectedIndex = nSelSubtile;
			OverSpritesCombo.SelectedIndex = (nSubtileAsm & 0x2000) >> 13;
			FlipHorizCombo.SelectedIndex = (nSubtileAsm >> 14) & 1;
			// Shifting a 16-bit word right by 15 leaves only bit 15, so no mask is needed.
			FlipVertCombo.SelectedIndex = (nSubtileAsm >> 15);
			// Gives 0-7, which fits PalShiftSpin's Maximum.
			PalShiftSpin.Value = (nSubtileAsm & 0x1C00) >> 10;
			// Cleared so that later user edits to these controls write through again.
			bNoUpdate = false;
		}

		private void OnEditEvents(object sender, EventArgs e)
		{
			// Opens the events editor for the value currently in EventsSpin, cast to a byte.
			MForm.EditOWEvents((byte)EventsSpin.Value);
		}

		private void OnSelectSubtile(object sender, EventArgs e)
        {
			// The combo index 0-3 is passed on as the quadrant.
			SelectSubtileAsm((byte)QuadCombo.SelectedIndex);
        }
		/// <summary>
		/// Does nothing until a tile is selected. It packs the controls into one word, so subtile
		/// 5, shift 1, priority 1 and horizontal flip give 0x6405, stored low byte first (0x05,
		/// then 0x64).
		/// </summary>
		private void OnChangeSubtile(object sender, EventArgs e)
        {
			if (bNoUpdate || (ActiveMap.TileMap.AreaSelected == null))
				return;

			// SubtileSpin's Maximum keeps this in bits 0-9, so the fields ORed in below never
			// overlap it.
			ushort nSubtileAsm = (ushort)SubtileSpin.Value;
			nSubtileAsm |= (ushort)((byte)PalShiftSpin.Value << 10);
			nSubtileAsm |= (ushort)((byte)OverSpritesCombo.SelectedIndex << 13);
			nSubtileAsm |= (ushort)((byte)FlipHorizCombo.SelectedIndex << 14);
			nSubtileAsm |= (ushort)((byte)FlipVertCombo.SelectedIndex << 15);
			ushort nAddr = (ushort)((ActiveMap.TileMap.AreaSelected[0][0][0] << 3) + (QuadCombo.SelectedIndex << 1));
			// With the layer 3 view checked, the word goes to the layer 3 table SelectSubtileAsm
			// read it from.
			if (!ActiveMap.mnuLayer[2].Checked)
			{
				// Low byte first, matching the order SNES.GetShort reads back in SelectSubtileAsm.
				ActiveMap.L12TileAsm[nAddr] = (byte)(nSubtileAsm & 0xFF);
				ActiveMap.L12TileAsm[nAddr + 1] = (byte)(nSubtileAsm >> 8);

				// Repaints the tile selector's preview of the edited quadrant.
				GlobalState.L12TilesForm.DrawSelectedTile((byte)QuadCombo.SelectedIndex);
				// Flags the subtile-assembly record chosen by L12TASMSpin as modified so the edited
				// words are saved with it.
				GlobalState.SaveRec[(int)RecType.OWTileAsmL12][(int)L12TASMSpin.Value].bModified = true;
			}
			else
			{
				ActiveMap.L3TileAsm[nAddr] = (byte)(nSubtileAsm & 0xFF);
				ActiveMap.L3TileAsm[nAddr + 1] = (byte)(nSubtileAsm >> 8);
				GlobalState.L3TilesForm.DrawSelectedTile((byte)QuadCombo.SelectedIndex);
				// The layer 3 record is chosen by L3TilesetSpin's value, just as L12TASMSpin
				// chooses the layer 1/2 record.
				GlobalState.SaveRec[(int)RecType.OWTileAsmL3][(int)L3TilesetSpin.Value].bModified = true;
			}
			// Reloads the controls from the word just written so that they show the stored value.
			SelectSubtileAsm((byte)QuadCombo.SelectedIndex);
			// The wait cursor is shown only around UpdateTilesInUse for the edited tile, then the
			// default is restored.
			Cursor.Current = Cursors.WaitCursor;
			ActiveMap.TileMap.UpdateTilesInUse((byte)ActiveMap.TileMap.AreaSelected[0][0][0]);
			Cursor.Current = Cursors.Default;
		}
		/// <summary>
		/// Writes straight into record byte 0x16 and does not check bNoUpdate.
		/// </summary>
		private void OnChangeEvents(object sender, EventArgs e)
        {
			// Same offset formula as OnChangeOverworld, so the byte goes to whichever record the
			// combo currently selects.
			uint nMapDataOffset = (uint)(GlobalShared.GetRomAddr(RomAddr.OWProp) + OverworldCombo.SelectedIndex * 23);

			GlobalShared.WorkingData[nMapDataOffset + 0x16] = (byte)EventsSpin.Value;
		}
        /// <summary>
        /// Leaves a small margin around the panel, which sits at (1,1).
        /// </summary>
        private void OnResize(object sender, EventArgs e)
        {
			// A 175×733 client area gives a 173×729 panel.
			int nWidth = base.ClientRectangle.Width;
			int nHeight = base.ClientRectangle.Height;

			OWPropPanel.Width = nWidth - 2;
			OWPropPanel.Height = nHeight - 4;
		}
		/// <summary>
		/// Wired to the NLZ, exits, music transition and tile-props spins. It restores the map view
		/// only when no record load is in progress.
		/// </summary>
		private void OnRefresh(object sender, EventArgs e)
        {
			// During a load the map is restored once, by the explicit calls in OnChangeOverworld,
			// instead of once per spin.
			if (!ActiveMap.bNoUpdate)
				ActiveMap.TileMap.RestoreMap();
		}

		/// <summary>
		/// The NLZ spins are always off for ZS images. With mnuAllNLZ enabled, they are on only
		/// when the overworld's pointer byte is not 0xDA; otherwise they are always on.
		/// </summary>
		public void EnableNLZ()
		{
			if (GlobalShared.nRomType != (byte)Rom.JPN10)
			{
				// Base+15 is the start of the pointer table; overworld 3 tests the byte at
				// base+21.
				uint nNLZPtrOffset = (uint)(GlobalShared.GetRomAddr(RomAddr.NLZPatch) + 15);
				if (MForm.mnuAllNLZ.Enabled)
				{
					bool bEnabled = (GlobalShared.WorkingData[nNLZPtrOffset + (OverworldCombo.SelectedIndex << 1)] != 0xDA);
					NLZTopSpin.Enabled = bEnabled;
					NLZBottomSpin.Enabled = bEnabled;
					NLZLeftSpin.Enabled = bEnabled;
					NLZRightSpin.Enabled = bEnabled;
				}
				else
				{
					// Without mnuAllNLZ the fixed coordinate table read in OnChangeOverworld is
					// used, so the spins stay on.
					NLZTopSpin.Enabled = true;
					NLZBottomSpin.Enabled = true;
					NLZLeftSpin.Enabled = true;
					NLZRightSpin.Enabled = true;
				}
			}
			else
			{
				// Matches OnChangeOverworld, which reads no NLZ data for JPN10.
				NLZTopSpin.Enabled = false;
				NLZBottomSpin.Enabled = false;
				NLZLeftSpin.Enabled = false;
				NLZRightSpin.Enabled = false;
			}
		}

		private void OnEditExits(object sender, EventArgs e)
		{
			// Bring up the Overworld Exits window.
			MForm.OnOWExitsWin(sender, e);
		}

		private void OnEditMTD(object sender, EventArgs e)
		{
			// Bring up the Music Transition Data window.
			MForm.OnMusicTransWin(sender, e);
		}

		private void OnEditTileProps(object sender, EventArgs e)
		{
			// Bring up the Tile Properties window.
			MForm.OnOWTilePropsWin(sender, e);
		}

		/// <summary>
		/// When this panel gains focus, every open OverworldForm child is returned to
		/// DisplayMode.Normal.
		/// </summary>
		private void OnFocusEnter(object sender, EventArgs e)
		{
			// Ensure the selection indicator rectangle is drawn for all windows.
			for (int i = 0; i < MForm.MdiChildren.Length; ++i)
			{
				Form childForm = MForm.MdiChildren[i];
				// The exact type comparison skips any form derived from OverworldForm.
				if (childForm.GetType() == typeof(OverworldForm))
					((OverworldForm)childForm).SetDisplayMode(DisplayMode.Normal);
			}
		}

		/// <summary>
		/// Calls ChangeMap without checking ActiveMap.bNoUpdate.
		/// </summary>
		private void OnNLZ(object sender, EventArgs e)
		{
			ActiveMap.ChangeMap();
		}
	}
        #endregion
}
