/*
 * Keeps the panel's controls in step with one 14-byte location record in GlobalShared.WorkingData
 * and passes edits to the LocationForm in ActiveMap. Choosing a location reads the record into the
 * controls while ActiveMap.bNoUpdate is set, then calls the map's change methods itself. Choosing
 * a tile quarter decodes its 16-bit word from the layer's tile assembly into the quarter controls.
 * Editing those controls packs the word back, marks the tileset for saving and reads it again.
 * ActiveMap must be set before any handler runs; only OnChangeLocation checks it for null.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;

using PSVRender;
using GGRLib;
using FluxShared;


namespace Temporal_Flux
{
	/// <summary>
	/// A dockable panel that starts docked on the left, can float or dock left or right, and is
	/// hidden rather than disposed when its close button is used.
	/// </summary>
	internal class LocationPropertiesForm : DockContent
	{
		/// <summary>
		/// The main window passed to the constructor, used to reach the music, exits and treasure
		/// panels, to run its commands and to list its child windows.
		/// </summary>
		private MDIForm MForm;
		/// <summary>
		/// Records which assembly SelectSubtileAsm last read: L3TileAsm when true, L12TileAsm
		/// otherwise. OnChangeSubtile writes to that same buffer.
		/// </summary>
		private bool bL3Selected;
		/// <summary>
		/// Set while SelectSubtileAsm fills the quarter controls, so that their change events do
		/// not run OnChangeSubtile or reselect the quarter.
		/// </summary>
		public bool bNoUpdate;

		/// <summary>
		/// The map window being edited. Its own bNoUpdate flag guards location loading, while this
		/// form's bNoUpdate field guards only the tile quarter controls.
		/// </summary>
		public LocationForm ActiveMap;
		private Label label2;
		public FlatSpin L12TilesetSpin;
		public FlatSpin L3TilesetSpin;
		private Label label3;
		public FlatCombo FlipHorizCombo;
		private Label label9;
		public FlatCombo FlipVertCombo;
		public PictureBox imgL12SelectedTile;
		private Label label11;
		private Label label7;
		private Label label8;
		public FlatCombo OverSpritesCombo;
		public FlatSpin PalShiftSpin;
		public FlatSpin PaletteSpin;
		private Label label21;
		private Label label5;
		private Label sLocationCat;
		public FlatSpin RightSpin;
		private Label label25;
		public FlatSpin BottomSpin;
		private Label label4;
		private Label label24;
		private Label label20;
		public FlatSpin SubtileSpin;
		public FlatCombo QuadCombo;
		public FlatSpin MapSpin;
		private Label label6;
		private Label label14;
		private Label label10;
		private Label label22;
		public FlatSpin TopSpin;
		public FlatSpin EventsSpin;
		public FlatSpin LeftSpin;
		private Label label23;
		private Label label15;
		private Label label12;
		public Panel LocPropPanel;
		public FlatCombo LocationCombo;
		private Label label13;
		private Label label1;
		private Label label16;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		public LocationPropertiesForm(MDIForm CallingForm)
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

            // This is the only handler attached outside InitializeComponent; the other controls
            // are wired inside the designer method.
            this.LocationCombo.SelectedIndexChanged += OnChangeLocation;

			this.MForm = CallingForm;
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// Owned components are disposed only on an explicit Dispose call; when disposing is
			// false, only the base class cleanup runs.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// Runs whether or not disposing is set, so the docking base class always releases its
			// own resources.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LocationPropertiesForm));
            this.LocPropPanel = new Panel();
            this.label13 = new Label();
            this.label1 = new Label();
            this.LocationCombo = new FlatCombo();
            this.label2 = new Label();
            this.L12TilesetSpin = new FlatSpin();
            this.L3TilesetSpin = new FlatSpin();
            this.label3 = new Label();
            this.FlipHorizCombo = new FlatCombo();
            this.label9 = new Label();
            this.FlipVertCombo = new FlatCombo();
            this.imgL12SelectedTile = new PictureBox();
            this.label11 = new Label();
            this.label7 = new Label();
            this.label8 = new Label();
            this.OverSpritesCombo = new FlatCombo();
            this.PalShiftSpin = new FlatSpin();
            this.PaletteSpin = new FlatSpin();
            this.label21 = new Label();
            this.label5 = new Label();
            this.sLocationCat = new Label();
            this.RightSpin = new FlatSpin();
            this.label25 = new Label();
            this.BottomSpin = new FlatSpin();
            this.label4 = new Label();
            this.label24 = new Label();
            this.label20 = new Label();
            this.SubtileSpin = new FlatSpin();
            this.QuadCombo = new FlatCombo();
            this.MapSpin = new FlatSpin();
            this.label6 = new Label();
            this.label14 = new Label();
            this.label10 = new Label();
            this.label22 = new Label();
            this.TopSpin = new FlatSpin();
            this.EventsSpin = new FlatSpin();
            this.LeftSpin = new FlatSpin();
            this.label23 = new Label();
            this.label15 = new Label();
            this.label12 = new Label();
            this.label16 = new Label();
            this.LocPropPanel.SuspendLayout();
            this.L12TilesetSpin.BeginInit();
            this.L3TilesetSpin.BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgL12SelectedTile)).BeginInit();
            this.PalShiftSpin.BeginInit();
            this.PaletteSpin.BeginInit();
            this.RightSpin.BeginInit();
            this.BottomSpin.BeginInit();
            this.SubtileSpin.BeginInit();
            this.MapSpin.BeginInit();
            this.TopSpin.BeginInit();
            this.EventsSpin.BeginInit();
            this.LeftSpin.BeginInit();
            this.SuspendLayout();
            // 
            // LocPropPanel
            // 
            resources.ApplyResources(this.LocPropPanel, "LocPropPanel");
            this.LocPropPanel.BorderStyle = BorderStyle.FixedSingle;
            this.LocPropPanel.Controls.Add(this.label16);
            this.LocPropPanel.Controls.Add(this.label13);
            this.LocPropPanel.Controls.Add(this.label1);
            this.LocPropPanel.Controls.Add(this.LocationCombo);
            this.LocPropPanel.Controls.Add(this.label2);
            this.LocPropPanel.Controls.Add(this.L12TilesetSpin);
            this.LocPropPanel.Controls.Add(this.L3TilesetSpin);
            this.LocPropPanel.Controls.Add(this.label3);
            this.LocPropPanel.Controls.Add(this.FlipHorizCombo);
            this.LocPropPanel.Controls.Add(this.label9);
            this.LocPropPanel.Controls.Add(this.FlipVertCombo);
            this.LocPropPanel.Controls.Add(this.imgL12SelectedTile);
            this.LocPropPanel.Controls.Add(this.label11);
            this.LocPropPanel.Controls.Add(this.label7);
            this.LocPropPanel.Controls.Add(this.label8);
            this.LocPropPanel.Controls.Add(this.OverSpritesCombo);
            this.LocPropPanel.Controls.Add(this.PalShiftSpin);
            this.LocPropPanel.Controls.Add(this.PaletteSpin);
            this.LocPropPanel.Controls.Add(this.label21);
            this.LocPropPanel.Controls.Add(this.label5);
            this.LocPropPanel.Controls.Add(this.sLocationCat);
            this.LocPropPanel.Controls.Add(this.RightSpin);
            this.LocPropPanel.Controls.Add(this.label25);
            this.LocPropPanel.Controls.Add(this.BottomSpin);
            this.LocPropPanel.Controls.Add(this.label4);
            this.LocPropPanel.Controls.Add(this.label24);
            this.LocPropPanel.Controls.Add(this.label20);
            this.LocPropPanel.Controls.Add(this.SubtileSpin);
            this.LocPropPanel.Controls.Add(this.QuadCombo);
            this.LocPropPanel.Controls.Add(this.MapSpin);
            this.LocPropPanel.Controls.Add(this.label6);
            this.LocPropPanel.Controls.Add(this.label14);
            this.LocPropPanel.Controls.Add(this.label10);
            this.LocPropPanel.Controls.Add(this.label22);
            this.LocPropPanel.Controls.Add(this.TopSpin);
            this.LocPropPanel.Controls.Add(this.EventsSpin);
            this.LocPropPanel.Controls.Add(this.LeftSpin);
            this.LocPropPanel.Controls.Add(this.label23);
            this.LocPropPanel.Controls.Add(this.label15);
            this.LocPropPanel.Controls.Add(this.label12);
            this.LocPropPanel.Name = "LocPropPanel";
            // 
            // label13
            // 
            this.label13.BackColor = SystemColors.Window;
            this.label13.ForeColor = Color.Blue;
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            this.label13.Click += OnEditTreasure;
            // 
            // label1
            // 
            this.label1.BackColor = SystemColors.Window;
            this.label1.ForeColor = Color.Blue;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.label1.Click += OnEditExits;
            // 
            // LocationCombo
            // 
            this.LocationCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.LocationCombo.DropDownWidth = 360;
            resources.ApplyResources(this.LocationCombo, "LocationCombo");
            this.LocationCombo.Name = "LocationCombo";
            // 
            // label2
            // 
            this.label2.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // L12TilesetSpin
            // 
            this.L12TilesetSpin.BorderStyle = BorderStyle.None;
            this.L12TilesetSpin.Hexadecimal = true;
            resources.ApplyResources(this.L12TilesetSpin, "L12TilesetSpin");
            this.L12TilesetSpin.Maximum = new Decimal(new int[] {
                                                                    255,
                                                                    0,
                                                                    0,
                                                                    0});
            this.L12TilesetSpin.Name = "L12TilesetSpin";
            this.L12TilesetSpin.ValueChanged += OnChangeL12Tileset;
            // 
            // L3TilesetSpin
            // 
            this.L3TilesetSpin.BorderStyle = BorderStyle.None;
            this.L3TilesetSpin.Hexadecimal = true;
            resources.ApplyResources(this.L3TilesetSpin, "L3TilesetSpin");
            this.L3TilesetSpin.Maximum = new Decimal(new int[] {
                                                                   255,
                                                                   0,
                                                                   0,
                                                                   0});
            this.L3TilesetSpin.Name = "L3TilesetSpin";
            this.L3TilesetSpin.ValueChanged += OnChangeL3Tileset;
            // 
            // label3
            // 
            this.label3.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // FlipHorizCombo
            // 
            this.FlipHorizCombo.DropDownWidth = 96;
            resources.ApplyResources(this.FlipHorizCombo, "FlipHorizCombo");
            this.FlipHorizCombo.Items.AddRange(new object[] {
                                                                resources.GetString("FlipHorizCombo.Items"),
                                                                resources.GetString("FlipHorizCombo.Items1")});
            this.FlipHorizCombo.Name = "FlipHorizCombo";
            this.FlipHorizCombo.SelectedIndexChanged += OnChangeSubtile;
            // 
            // label9
            // 
            this.label9.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // FlipVertCombo
            // 
            this.FlipVertCombo.DropDownWidth = 96;
            resources.ApplyResources(this.FlipVertCombo, "FlipVertCombo");
            this.FlipVertCombo.Items.AddRange(new object[] {
                                                               resources.GetString("FlipVertCombo.Items"),
                                                               resources.GetString("FlipVertCombo.Items1")});
            this.FlipVertCombo.Name = "FlipVertCombo";
            this.FlipVertCombo.SelectedIndexChanged += OnChangeSubtile;
            // 
            // imgL12SelectedTile
            // 
            this.imgL12SelectedTile.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this.imgL12SelectedTile, "imgL12SelectedTile");
            this.imgL12SelectedTile.Name = "imgL12SelectedTile";
            this.imgL12SelectedTile.TabStop = false;
            this.imgL12SelectedTile.MouseDown += OnSelectSubtileAsm;
            // 
            // label11
            // 
            this.label11.BackColor = SystemColors.Control;
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = SystemColors.InactiveCaption;
            this.label11.Name = "label11";
            // 
            // label7
            // 
            this.label7.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            this.label8.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // OverSpritesCombo
            // 
            this.OverSpritesCombo.DropDownWidth = 96;
            resources.ApplyResources(this.OverSpritesCombo, "OverSpritesCombo");
            this.OverSpritesCombo.Items.AddRange(new object[] {
                                                                  resources.GetString("OverSpritesCombo.Items"),
                                                                  resources.GetString("OverSpritesCombo.Items1")});
            this.OverSpritesCombo.Name = "OverSpritesCombo";
            this.OverSpritesCombo.SelectedIndexChanged += OnChangeSubtile;
            // 
            // PalShiftSpin
            // 
            this.PalShiftSpin.BorderStyle = BorderStyle.None;
            this.PalShiftSpin.Hexadecimal = true;
            resources.ApplyResources(this.PalShiftSpin, "PalShiftSpin");
            this.PalShiftSpin.Maximum = new Decimal(new int[] {
                                                                  7,
                                                                  0,
                                                                  0,
                                                                  0});
            this.PalShiftSpin.Name = "PalShiftSpin";
            this.PalShiftSpin.ValueChanged += OnChangeSubtile;
            // 
            // PaletteSpin
            // 
            this.PaletteSpin.BorderStyle = BorderStyle.None;
            this.PaletteSpin.Hexadecimal = true;
            resources.ApplyResources(this.PaletteSpin, "PaletteSpin");
            this.PaletteSpin.Maximum = new Decimal(new int[] {
                                                                 255,
                                                                 0,
                                                                 0,
                                                                 0});
            this.PaletteSpin.Name = "PaletteSpin";
            this.PaletteSpin.ValueChanged += OnChangeL12Palette;
            // 
            // label21
            // 
            this.label21.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // label5
            // 
            this.label5.BackColor = SystemColors.Window;
            this.label5.ForeColor = Color.Blue;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            this.label5.Click += OnEditEvents;
            // 
            // sLocationCat
            // 
            this.sLocationCat.BackColor = SystemColors.Control;
            resources.ApplyResources(this.sLocationCat, "sLocationCat");
            this.sLocationCat.ForeColor = SystemColors.InactiveCaption;
            this.sLocationCat.Name = "sLocationCat";
            // 
            // RightSpin
            // 
            this.RightSpin.BorderStyle = BorderStyle.None;
            this.RightSpin.Hexadecimal = true;
            resources.ApplyResources(this.RightSpin, "RightSpin");
            this.RightSpin.Maximum = new Decimal(new int[] {
                                                               127,
                                                               0,
                                                               0,
                                                               0});
            this.RightSpin.Name = "RightSpin";
            this.RightSpin.ValueChanged += OnChangeScrollMask;
            // 
            // label25
            // 
            this.label25.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label25, "label25");
            this.label25.Name = "label25";
            // 
            // BottomSpin
            // 
            this.BottomSpin.BorderStyle = BorderStyle.None;
            this.BottomSpin.Hexadecimal = true;
            resources.ApplyResources(this.BottomSpin, "BottomSpin");
            this.BottomSpin.Maximum = new Decimal(new int[] {
                                                                127,
                                                                0,
                                                                0,
                                                                0});
            this.BottomSpin.Name = "BottomSpin";
            this.BottomSpin.ValueChanged += OnChangeScrollMask;
            // 
            // label4
            // 
            this.label4.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label24
            // 
            this.label24.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // 
            // label20
            // 
            this.label20.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // SubtileSpin
            // 
            this.SubtileSpin.BorderStyle = BorderStyle.None;
            this.SubtileSpin.Hexadecimal = true;
            resources.ApplyResources(this.SubtileSpin, "SubtileSpin");
            this.SubtileSpin.Maximum = new Decimal(new int[] {
                                                                 1023,
                                                                 0,
                                                                 0,
                                                                 0});
            this.SubtileSpin.Name = "SubtileSpin";
            this.SubtileSpin.ValueChanged += OnChangeSubtile;
            // 
            // QuadCombo
            // 
            this.QuadCombo.DropDownWidth = 96;
            resources.ApplyResources(this.QuadCombo, "QuadCombo");
            this.QuadCombo.Items.AddRange(new object[] {
                                                            resources.GetString("QuadCombo.Items"),
                                                            resources.GetString("QuadCombo.Items1"),
                                                            resources.GetString("QuadCombo.Items2"),
                                                            resources.GetString("QuadCombo.Items3")});
            this.QuadCombo.Name = "QuadCombo";
            this.QuadCombo.SelectedIndexChanged += OnSelectSubtileAsm;
            // 
            // MapSpin
            // 
            this.MapSpin.BorderStyle = BorderStyle.None;
            this.MapSpin.Hexadecimal = true;
            resources.ApplyResources(this.MapSpin, "MapSpin");
            this.MapSpin.Maximum = new Decimal(new int[] {
                                                             255,
                                                             0,
                                                             0,
                                                             0});
            this.MapSpin.Name = "MapSpin";
            this.MapSpin.ValueChanged += OnChangeMap;
            // 
            // label6
            // 
            this.label6.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label14
            // 
            this.label14.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // label10
            // 
            this.label10.BackColor = SystemColors.Control;
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = SystemColors.InactiveCaption;
            this.label10.Name = "label10";
            // 
            // label22
            // 
            this.label22.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // TopSpin
            // 
            this.TopSpin.BorderStyle = BorderStyle.None;
            this.TopSpin.Hexadecimal = true;
            resources.ApplyResources(this.TopSpin, "TopSpin");
            this.TopSpin.Maximum = new Decimal(new int[] {
                                                             127,
                                                             0,
                                                             0,
                                                             0});
            this.TopSpin.Name = "TopSpin";
            this.TopSpin.ValueChanged += OnChangeScrollMask;
            // 
            // EventsSpin
            // 
            this.EventsSpin.BorderStyle = BorderStyle.None;
            this.EventsSpin.Hexadecimal = true;
            resources.ApplyResources(this.EventsSpin, "EventsSpin");
            this.EventsSpin.Maximum = new Decimal(new int[] {
                                                                512,
                                                                0,
                                                                0,
                                                                0});
            this.EventsSpin.Name = "EventsSpin";
            this.EventsSpin.ValueChanged += OnChangeEvents;
            // 
            // LeftSpin
            // 
            this.LeftSpin.BorderStyle = BorderStyle.None;
            this.LeftSpin.Hexadecimal = true;
            resources.ApplyResources(this.LeftSpin, "LeftSpin");
            this.LeftSpin.Maximum = new Decimal(new int[] {
                                                              128,
                                                              0,
                                                              0,
                                                              0});
            this.LeftSpin.Name = "LeftSpin";
            this.LeftSpin.ValueChanged += OnChangeScrollMask;
            // 
            // label23
            // 
            this.label23.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            // 
            // label15
            // 
            this.label15.BackColor = SystemColors.Window;
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // label12
            // 
            this.label12.BackColor = SystemColors.Control;
            resources.ApplyResources(this.label12, "label12");
            this.label12.ForeColor = SystemColors.InactiveCaption;
            this.label12.Name = "label12";
            // 
            // label16
            // 
            this.label16.BackColor = SystemColors.Window;
            this.label16.ForeColor = Color.Blue;
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            this.label16.Click += OnEditTileProps;
            // 
            // LocationPropertiesForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.LocPropPanel);
            this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)(((WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft)
                                                                         | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight)));
            this.HideOnClose = true;
            this.Name = "LocationPropertiesForm";
            this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockLeft;
            this.Resize += OnResize;
            this.Enter += OnFocusEnter;
            this.LocPropPanel.ResumeLayout(false);
            this.L12TilesetSpin.EndInit();
            this.L3TilesetSpin.EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgL12SelectedTile)).EndInit();
            this.PalShiftSpin.EndInit();
            this.PaletteSpin.EndInit();
            this.RightSpin.EndInit();
            this.BottomSpin.EndInit();
            this.SubtileSpin.EndInit();
            this.MapSpin.EndInit();
            this.TopSpin.EndInit();
            this.EventsSpin.EndInit();
            this.LeftSpin.EndInit();
            this.ResumeLayout(false);
        }
		#endregion

		/// <summary>
		/// Public so the location can be reloaded by a direct call as well as by a change to
		/// LocationCombo. The early return on ActiveMap.bNoUpdate makes a call that arrives while a
		/// load is already filling the controls do nothing.
		/// </summary>
		public void OnChangeLocation(object sender, EventArgs e)
		{
            if (ActiveMap == null || ActiveMap.bNoUpdate)
            {
                return;
            }

            // The tab caption uses the text of the selected combo item.
            ActiveMap.TabText = "Location - " + LocationCombo.SelectedItem;
			
			// Offsets in the record: 0 music, 1 layer 1-2 tileset, 2 layer 3 tileset, 3 palette, 4
			// map, 8-9 event index, and 10-13 the left, top, right and bottom scroll limits. For
			// example, location 3 starts 42 bytes past LocProp.
			uint nAddr = GlobalShared.GetRomAddr(RomAddr.LocProp) + (uint)(LocationCombo.SelectedIndex * 14);
            // Stops OnChangeMap and the tileset handlers from acting as the spins are filled. The
            // explicit Change calls below do that work in order instead.
            ActiveMap.bNoUpdate = true;
            // Maps the music byte to a combo index. With 10 songs, 4 stays 4, 255 becomes 11, and
            // any other byte from 10 upward becomes 10.
            if (GlobalShared.WorkingData[nAddr] < GlobalShared.GetRomValue(RomValue.SongCount))
            {
                MForm.MusicForm.MusicCombo.SelectedIndex = GlobalShared.WorkingData[nAddr];
            }
            else if (GlobalShared.WorkingData[nAddr] == 255)
            {
                MForm.MusicForm.MusicCombo.SelectedIndex = GlobalShared.GetRomValue(RomValue.SongCount) + 1;
            }
            else
            {
                MForm.MusicForm.MusicCombo.SelectedIndex = GlobalShared.GetRomValue(RomValue.SongCount);
            }
            ActiveMap.DecVar.SrcBuffer = GlobalShared.WorkingData;
			// PaletteSpin's handler has no bNoUpdate test, so when this value differs from the
			// last one, ChangePalette is also called at this point, before the tilesets and map
			// are loaded.
			PaletteSpin.Value = GlobalShared.WorkingData[nAddr + 3];
			L12TilesetSpin.Value = GlobalShared.WorkingData[nAddr + 1];
			// Each tileset is applied straight after its spin is filled, and both come before
			// ChangeMap; this order is kept by the explicit calls because the spin handlers are
			// muted.
			ActiveMap.ChangeTileset12();
			L3TilesetSpin.Value = GlobalShared.WorkingData[nAddr + 2];
			ActiveMap.ChangeTileset3();
			MapSpin.Value = GlobalShared.WorkingData[nAddr + 4];
			ActiveMap.ChangeMap();
			// Reads the two event bytes at offsets 8 and 9 as one word. Setting the spin raises
			// OnChangeEvents, which writes the same word back.
			EventsSpin.Value = SNES.GetShort(GlobalShared.WorkingData, nAddr + 8);
			// Each of the four limit spins raises OnChangeScrollMask when its value changes, and
			// that handler has no bNoUpdate test, so ChangeMask can run up to four times during a
			// load.
			LeftSpin.Value = GlobalShared.WorkingData[nAddr + 10];
			TopSpin.Value = GlobalShared.WorkingData[nAddr + 11];
            RightSpin.Value = GlobalShared.WorkingData[nAddr + 12];
            BottomSpin.Value = GlobalShared.WorkingData[nAddr + 13];
            // Cleared before ChangePalette so the palette is applied with updates enabled.
            ActiveMap.bNoUpdate = false;
			ActiveMap.ChangePalette();

			// Points the exits and treasure panels at the newly chosen location.
			MForm.ExForm.LocationFocusEnter(ActiveMap);
            MForm.ChestForm.LocationFocusEnter(ActiveMap);

			// After a load, the layer 1-2 tile picker is reset to tile 0.
			GlobalState.L12TilesForm.SelectTile(0);
		}

		/// <summary>
		/// Ignores map changes made while OnChangeLocation is filling the controls; ActiveMap is
		/// assumed non-null here.
		/// </summary>
		private void OnChangeMap(object sender, EventArgs e)
		{
            if (!ActiveMap.bNoUpdate)
            {
                ActiveMap.ChangeMap();
            }
		}

		/// <summary>
		/// Shared by the left, top, right and bottom spins; it does not check which spin changed
		/// and always calls the same ChangeMask.
		/// </summary>
		private void OnChangeScrollMask(object sender, EventArgs e)
		{
            ActiveMap.ChangeMask();
		}

		/// <summary>
		/// Unlike the map and tileset handlers, this one runs even while a location is loading.
		/// </summary>
		private void OnChangeL12Palette(object sender, EventArgs e)
		{
			ActiveMap.ChangePalette();
		}

		/// <summary>
		/// The MouseDown overload for the tile image; the overload taking EventArgs further down
		/// serves QuadCombo.
		/// </summary>
		private void OnSelectSubtileAsm(object sender, MouseEventArgs e)
		{
			// Turns a click on the tile image into a quarter number: bit 4 of Y gives the row (0
			// or 2) and X>>4 gives the column. For example, X=20 and Y=18 give 2|1 = 3.
			this.SelectSubtileAsm((byte)(((e.Y & 16)>>3) | (e.X>>4)));
		}

		/// <summary>
		/// Uses the currently selected location to find the record, with the same 14-byte stride as
		/// OnChangeLocation.
		/// </summary>
		private void OnChangeEvents(object sender, EventArgs e)
		{
            uint nAddr = GlobalShared.GetRomAddr(RomAddr.LocProp) +
                (uint)(LocationCombo.SelectedIndex * 14);
			// Stores the event index low byte first, so 0x1A3 becomes 0xA3 then 0x01. No bNoUpdate
			// check is made here, so filling EventsSpin during a location load writes back the
			// value just read.
			GlobalShared.WorkingData[nAddr + 8] = (byte)((ushort)EventsSpin.Value & 0xFF);
			GlobalShared.WorkingData[nAddr + 9] = (byte)((ushort)EventsSpin.Value >> 8);
		}

		/// <summary>
		/// Outside a load, it applies the new tileset and redraws the whole map. During a load,
		/// OnChangeLocation makes the change calls itself without a redraw here.
		/// </summary>
		private void OnChangeL12Tileset(object sender, EventArgs e)
		{
            if (!ActiveMap.bNoUpdate)
            {
                ActiveMap.ChangeTileset12();
                ActiveMap.TileMap.RedrawMap();
            }
		}

		private void OnChangeL3Tileset(object sender, EventArgs e)
		{
            if (!ActiveMap.bNoUpdate)
            {
                ActiveMap.ChangeTileset3();
                ActiveMap.TileMap.RedrawMap();
            }
		}



		/// <summary>
		/// Each tile takes 8 bytes, four quarters of 2 bytes each, so the offset is tile*8 +
		/// quarter*2; tile 5, quarter 2 reads offset 44. Only the first tile in AreaSelected is
		/// used.
		/// </summary>
		public void SelectSubtileAsm(byte nSelSubtile)
		{
			this.bNoUpdate = true;
			ushort nQuadWord = 0;

			// The layer 3 assembly is read only when the third layer menu item is checked and the
			// L3 tileset is not 255.
			if(!ActiveMap.mnuLayer[2].Checked || L3TilesetSpin.Value == 255)
            {
				// The first tile of the selection is cast to uint before the shift, so the offset
				// is computed in 32 bits.
				nQuadWord = SNES.GetShort(ActiveMap.L12TileAsm,
					((uint)ActiveMap.TileMap.AreaSelected[0][0][0]<<3) +
					((uint)nSelSubtile<<1));
				bL3Selected = false;
			}
			else
            {
				nQuadWord = SNES.GetShort(ActiveMap.L3TileAsm,
					((uint)ActiveMap.TileMap.AreaSelected[0][0][0]<<3) +
					((uint)nSelSubtile<<1));
				bL3Selected = true;
			}

			// Word layout: bits 0-9 are the graphic index, 10-12 the palette, 13 the priority, 14
			// the horizontal flip and 15 the vertical flip. For example, 0x6C05 gives index 5,
			// palette 3, priority 1, horizontal flip 1 and vertical flip 0.
			SubtileSpin.Value = (int)(nQuadWord & 0x3FF);
			// This raises OnSelectSubtileAsm, which returns at once because bNoUpdate is still
			// set.
			QuadCombo.SelectedIndex = nSelSubtile;
			// OverSpritesCombo's two items stand for the priority bit being 0 or 1.
			OverSpritesCombo.SelectedIndex = (int)((nQuadWord & 0x2000) >> 13);
			FlipHorizCombo.SelectedIndex = (nQuadWord >> 14) & 1;
			// The vertical flip is the top bit, so the shift alone leaves 0 or 1 without a mask.
			FlipVertCombo.SelectedIndex = nQuadWord >> 15;
			// Three bits give palette values 0 to 7, which matches PalShiftSpin's maximum of 7.
			PalShiftSpin.Value = (nQuadWord & 0x1C00) >> 10;
			this.bNoUpdate = false;
		}

		private void OnEditEvents(object sender, EventArgs e)
		{
			MForm.EditLocEvents((ushort)EventsSpin.Value, ActiveMap);
		}

		private void OnChangeSubtile(object sender, EventArgs e)
		{
			// Returns when the quarter controls are being filled by SelectSubtileAsm, or when no
			// tile is selected on the map.
			if(this.bNoUpdate || ActiveMap.TileMap.AreaSelected == null)
            {
				return;
			}

			// Builds the word in the same bit layout that SelectSubtileAsm decodes.
			ushort nQuadWord = (ushort)SubtileSpin.Value;
			// For example, index 5, palette 3, priority 1, horizontal flip 1 and vertical flip 0
			// give 5 | 0xC00 | 0x2000 | 0x4000 = 0x6C05, the same word used in the
			// SelectSubtileAsm example.
			nQuadWord |= (ushort)((byte)PalShiftSpin.Value << 10);
			nQuadWord |= (ushort)((byte)OverSpritesCombo.SelectedIndex << 13);
			nQuadWord |= (ushort)((byte)FlipHorizCombo.SelectedIndex << 14);
			nQuadWord |= (ushort)((byte)FlipVertCombo.SelectedIndex << 15);

			// Uses the same offset rule, tile*8 + quarter*2, held as a ushort.
			ushort nOffset = (ushort)((ActiveMap.TileMap.AreaSelected[0][0][0]<<3) +
				(QuadCombo.SelectedIndex<<1));

			// Both the buffer writes and the save-record lookup sit inside the try, so an index
			// that is out of range at either point ends up in the catch.
			try
            {
                if (!bL3Selected)
                {
                    // Stores the word low byte first, the same byte order that SNES.GetShort reads
                    // back in SelectSubtileAsm.
                    ActiveMap.L12TileAsm[nOffset] = (byte)(nQuadWord & 0xFF);
                    ActiveMap.L12TileAsm[nOffset + 1] = (byte)(nQuadWord >> 8);
                    // Redraws only the edited quarter in the layer 1-2 tile picker.
                    GlobalState.L12TilesForm.DrawSelectedTile((byte)this.QuadCombo.SelectedIndex);
                    // Group 5 of SaveRec holds layer 1-2 tilesets and group 7 holds layer 3
                    // tilesets, indexed by tileset number. Setting the flag marks the tileset for
                    // saving.
                    GlobalState.SaveRec[(int)RecType.LocTileAsmL12][(byte)this.L12TilesetSpin.Value].bModified = true;
                }
                else
                {
                    ActiveMap.L3TileAsm[nOffset] = (byte)(nQuadWord & 0xFF);
                    ActiveMap.L3TileAsm[nOffset + 1] = (byte)(nQuadWord >> 8);
                    GlobalState.L3TilesForm.DrawSelectedTile((byte)this.QuadCombo.SelectedIndex);
                    GlobalState.SaveRec[(int)RecType.LocTileAsmL3][(byte)this.L3TilesetSpin.Value].bModified = true;
                }
            
                // Reads the word back so the controls show exactly what was stored.
                this.SelectSubtileAsm((byte)this.QuadCombo.SelectedIndex);

				// Set after the tile picker redraw and the readback, so the wait cursor covers
				// only the map refresh that follows.
				Cursor.Current = Cursors.WaitCursor;

				// Refreshes every map tile that uses the edited tile.
				ActiveMap.TileMap.UpdateTilesInUse((byte)ActiveMap.TileMap.AreaSelected[0][0][0]);
            }
            catch (IndexOutOfRangeException)
            {
                // Reached when the offset lies past the end of the assembly buffer, so nothing
                // further is redrawn.
                GlobalShared.PostStatus("Error: Invalid tilesets");
            }
			// Runs on both the success and the error path, so the wait cursor never stays on.
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// The QuadCombo handler. It shares its name with the MouseDown overload above.
		/// </summary>
		private void OnSelectSubtileAsm(object sender, EventArgs e)
		{
            if (!this.bNoUpdate)
            {
                // Runs for QuadCombo changes made by the user, but not for those set by
                // SelectSubtileAsm.
                this.SelectSubtileAsm((byte)this.QuadCombo.SelectedIndex);
            }
		}

		private void OnResize(object sender, EventArgs e)
		{
			// The client rectangle excludes the window border, so the panel is sized against the
			// usable area.
			int formWidth = this.ClientRectangle.Width;
			int formHeight = this.ClientRectangle.Height;

			// Keeps the panel 2 pixels narrower and 4 pixels shorter than the client area.
			this.LocPropPanel.Width = formWidth - 2;
			this.LocPropPanel.Height = formHeight - 4;

			// The width is given in pixels, so when the panel is auto-hidden it slides out at the
			// width it last had.
			this.AutoHidePortion = formWidth;
		}

		private void OnFocusEnter(object sender, EventArgs e)
		{
			// Entering this panel sets every open map window back to normal display mode.
			foreach(Form ChildForm in MForm.MdiChildren)
            {
				// Compares the exact type, so a class derived from LocationForm would not be
				// reset.
				if(ChildForm.GetType() == typeof(LocationForm))
                {
					((LocationForm)ChildForm).SetDisplayMode(DisplayMode.Normal);
				}
			}
		}

		/// <summary>
		/// Like the other link-label handlers, it forwards straight to a main form command.
		/// </summary>
		private void OnEditExits(object sender, EventArgs e)
		{
			// Handing the sender and event on to the main form lets the link labels behave like
			// its own commands.
			MForm.OnExitsWin(sender, e);
		}

		private void OnEditTreasure(object sender, EventArgs e)
		{
			// Opens the treasure window through the main form's own command.
			MForm.OnTreasure(sender, e);
		}


		private void OnEditTileProps(object sender, EventArgs e)
		{
			// Opens the tile properties window through the main form's own command.
			MForm.OnTilePropsWin(sender, e);
		}
	}
}
