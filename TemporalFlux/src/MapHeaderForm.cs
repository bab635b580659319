/*
 * Shows and edits the six header bytes at the start of a tile map's MapData. DecodeMapHeader reads
 * bytes 0 to 5 into the spin boxes, combos and toggle buttons, and also fills the map's derived
 * fields: layer sizes, layer offsets, the draw flag, translucency and color-math flags.
 * OnChangeMap and OnChangeData pack the controls back into those bytes. All three share bNoUpdate,
 * which is held true while controls are set from code so their change events write nothing back.
 * TileMap is only assigned in DecodeMapHeader, so that method must run before either edit handler
 * does any work.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;

namespace Temporal_Flux
{
	/// <summary>
	/// Dockable panel that can float or dock left or right, and is hidden rather than closed when
	/// the user closes it. MapPropPanel is created disabled, so none of its controls take input
	/// until something enables it.
	/// </summary>
	internal class MapHeaderForm : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		/// <summary>
		/// Null until DecodeMapHeader runs. Both edit handlers write straight into its MapData
		/// array and its flag arrays.
		/// </summary>
		private cTileMap TileMap;
		private MDIForm MForm;

		/// <summary>
		/// Holds every editing control, including the sixteen buttons built in ExtraInit, and is
		/// sized to the form by OnResize.
		/// </summary>
		public System.Windows.Forms.Panel MapPropPanel;
		/// <summary>
		/// Toggle buttons whose index is the bit number in MapData[4]: 0 to 3 are main screen L1,
		/// L2, L3 and sprites, and 4 to 7 are the same for the sub screen.
		/// </summary>
		private System.Windows.Forms.CheckBox[] LayerPriorityCheck = new System.Windows.Forms.CheckBox[8];
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label sLocationCat;
		private System.Windows.Forms.Label label8;
		private GGRLib.FlatCombo DrawL3Combo;
		private System.Windows.Forms.NumericUpDown L1ScrollSpin;
		private System.Windows.Forms.NumericUpDown L1WidthSpin;
		private System.Windows.Forms.NumericUpDown L1HeightSpin;
		private System.Windows.Forms.NumericUpDown L2WidthSpin;
		private System.Windows.Forms.NumericUpDown L2HeightSpin;
		private System.Windows.Forms.NumericUpDown L3WidthSpin;
		private System.Windows.Forms.NumericUpDown L3HeightSpin;
		private System.Windows.Forms.NumericUpDown L2ScrollSpin;
		private System.Windows.Forms.NumericUpDown L3ScrollSpin;
		private System.Windows.Forms.Label label9;
		/// <summary>
		/// The index is the bit number in MapData[5]; only indices 0 to 2 are mirrored into
		/// TileMap.bTranslucent.
		/// </summary>
		private System.Windows.Forms.CheckBox[] LayerTransCheck = new System.Windows.Forms.CheckBox[6];
		private System.Windows.Forms.Label label14;
		private GGRLib.FlatCombo EffectCombo;
		private System.Windows.Forms.Label label15;
		private GGRLib.FlatCombo IntensityCombo;
		private System.Windows.Forms.Label label16;

		/// <summary>
		/// Starts true so that values set by InitializeComponent and ExtraInit fire no handler
		/// while TileMap is still unset; the constructor clears it last.
		/// </summary>
		private bool bNoUpdate = true;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// CallingForm is kept in MForm. bNoUpdate is cleared only at the very end, so no handler
		/// can write while the controls are still being built.
		/// </summary>
		public MapHeaderForm(MDIForm CallingForm)
		{
			InitializeComponent();
			// Must follow InitializeComponent because it adds buttons to MapPropPanel and sets
			// combo indexes.
			ExtraInit();

			MForm = CallingForm;
			bNoUpdate = false;
		}

		/// <summary>
		/// Builds the priority and translucency buttons in code, places them on MapPropPanel below
		/// the designer labels, and wires each button to the handler that owns its header byte.
		/// </summary>
		private void ExtraInit()
		{
			for(byte b = 0; b<8; b++)
			{
				LayerPriorityCheck[b] = new System.Windows.Forms.CheckBox();
				this.MapPropPanel.Controls.Add(LayerPriorityCheck[b]);
				LayerPriorityCheck[b].Appearance = System.Windows.Forms.Appearance.Button;
				// With AutoCheck off, a click does not toggle the box; the handlers flip it
				// themselves, and only when bNoUpdate is false.
				LayerPriorityCheck[b].AutoCheck = false;
				LayerPriorityCheck[b].Font = this.Font;
				// The column comes from bit 2 and the row from bits 0-1. For example, b = 5 gives
				// x = 6+79 = 85 and y = 249+19 = 268, the L2 button under Subscreen.
				LayerPriorityCheck[b].Location = new System.Drawing.Point(6+79*((b&4)>>2), 249+19*(b&3));
				LayerPriorityCheck[b].Name = "LPCheck" + b.ToString();
				LayerPriorityCheck[b].Size = new System.Drawing.Size(78,18);
				LayerPriorityCheck[b].TabIndex = 74 + b;
				LayerPriorityCheck[b].TextAlign = ContentAlignment.MiddleCenter;

				// Sprite buttons (3 and 7) only change the priority byte, so they go to
				// OnChangeData, which skips the resize. Layer buttons also update TileMap.bLMain
				// or bLSub.
				if((b&3)==3)
				{ LayerPriorityCheck[b].Click += new System.EventHandler(this.OnChangeData); }
				else
				{ LayerPriorityCheck[b].Click += new System.EventHandler(this.OnChangeMap); }
			}

			// Steps by 4 so that one pass labels the Mainscreen column and the next labels the
			// Subscreen column.
			for(byte b = 0; b<8; b+=4)
			{
				LayerPriorityCheck[b+0].Text = "L1";
				LayerPriorityCheck[b+1].Text = "L2";
				LayerPriorityCheck[b+2].Text = "L3";
				LayerPriorityCheck[b+3].Text = "SPRITES";
			}


			// Every translucency button goes to OnChangeMap, because MapData[5] is written only
			// there.
			for(byte b = 0; b<6; b++)
			{
				LayerTransCheck[b] = new System.Windows.Forms.CheckBox();
				this.MapPropPanel.Controls.Add(LayerTransCheck[b]);
				LayerTransCheck[b].Appearance = System.Windows.Forms.Appearance.Button;
				LayerTransCheck[b].AutoCheck = false;
				LayerTransCheck[b].Font = this.Font;
				// Three buttons per column: b = 4 gives x = 85 and y = 402+19 = 421.
				LayerTransCheck[b].Location = new System.Drawing.Point(6+79*(b/3), 402+19*(b%3));
				LayerTransCheck[b].Name = "LTCheck" + b.ToString();
				LayerTransCheck[b].Size = new System.Drawing.Size(78,18);
				LayerTransCheck[b].TabIndex = 91 + b;
				LayerTransCheck[b].TextAlign = ContentAlignment.MiddleCenter;

				LayerTransCheck[b].Click += new System.EventHandler(this.OnChangeMap);
			}

			LayerTransCheck[0].Text = "L1";
			LayerTransCheck[1].Text = "L2";
			LayerTransCheck[2].Text = "L3";
			LayerTransCheck[3].Text = "Unk. 5.08";
			LayerTransCheck[4].Text = "SPRITES";
			LayerTransCheck[5].Text = "Def.Color?";

			// Setting SelectedIndex raises SelectedIndexChanged, which calls OnChangeMap. Because
			// bNoUpdate is still true at this point, the handler returns without touching the
			// still-null TileMap.
			DrawL3Combo.SelectedIndex = 0;
			EffectCombo.SelectedIndex = 0;
			IntensityCombo.SelectedIndex = 0;

			
		}
		
		/// <summary>
		/// Only the designer components container is disposed here; the base call handles the
		/// form's controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.MapPropPanel = new System.Windows.Forms.Panel();
			this.label16 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.IntensityCombo = new GGRLib.FlatCombo();
			this.label14 = new System.Windows.Forms.Label();
			this.EffectCombo = new GGRLib.FlatCombo();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.sLocationCat = new System.Windows.Forms.Label();
			this.L3ScrollSpin = new System.Windows.Forms.NumericUpDown();
			this.L2ScrollSpin = new System.Windows.Forms.NumericUpDown();
			this.L3HeightSpin = new System.Windows.Forms.NumericUpDown();
			this.L3WidthSpin = new System.Windows.Forms.NumericUpDown();
			this.L2HeightSpin = new System.Windows.Forms.NumericUpDown();
			this.L2WidthSpin = new System.Windows.Forms.NumericUpDown();
			this.L1HeightSpin = new System.Windows.Forms.NumericUpDown();
			this.L1WidthSpin = new System.Windows.Forms.NumericUpDown();
			this.label13 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.DrawL3Combo = new GGRLib.FlatCombo();
			this.L1ScrollSpin = new System.Windows.Forms.NumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label25 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.MapPropPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.L3ScrollSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.L2ScrollSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.L3HeightSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.L3WidthSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.L2HeightSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.L2WidthSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.L1HeightSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.L1WidthSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.L1ScrollSpin)).BeginInit();
			this.SuspendLayout();
			// 
			// MapPropPanel
			// 
			this.MapPropPanel.AutoScroll = true;
			this.MapPropPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.MapPropPanel.Controls.Add(this.label16);
			this.MapPropPanel.Controls.Add(this.label15);
			this.MapPropPanel.Controls.Add(this.IntensityCombo);
			this.MapPropPanel.Controls.Add(this.label14);
			this.MapPropPanel.Controls.Add(this.EffectCombo);
			this.MapPropPanel.Controls.Add(this.label9);
			this.MapPropPanel.Controls.Add(this.label8);
			this.MapPropPanel.Controls.Add(this.sLocationCat);
			this.MapPropPanel.Controls.Add(this.L3ScrollSpin);
			this.MapPropPanel.Controls.Add(this.L2ScrollSpin);
			this.MapPropPanel.Controls.Add(this.L3HeightSpin);
			this.MapPropPanel.Controls.Add(this.L3WidthSpin);
			this.MapPropPanel.Controls.Add(this.L2HeightSpin);
			this.MapPropPanel.Controls.Add(this.L2WidthSpin);
			this.MapPropPanel.Controls.Add(this.L1HeightSpin);
			this.MapPropPanel.Controls.Add(this.L1WidthSpin);
			this.MapPropPanel.Controls.Add(this.label13);
			this.MapPropPanel.Controls.Add(this.label7);
			this.MapPropPanel.Controls.Add(this.DrawL3Combo);
			this.MapPropPanel.Controls.Add(this.L1ScrollSpin);
			this.MapPropPanel.Controls.Add(this.label6);
			this.MapPropPanel.Controls.Add(this.label5);
			this.MapPropPanel.Controls.Add(this.label4);
			this.MapPropPanel.Controls.Add(this.label2);
			this.MapPropPanel.Controls.Add(this.label1);
			this.MapPropPanel.Controls.Add(this.label25);
			this.MapPropPanel.Controls.Add(this.label3);
			this.MapPropPanel.Controls.Add(this.label10);
			this.MapPropPanel.Controls.Add(this.label12);
			this.MapPropPanel.Controls.Add(this.label11);
			this.MapPropPanel.Enabled = false;
			this.MapPropPanel.Location = new System.Drawing.Point(1, 1);
			this.MapPropPanel.Name = "MapPropPanel";
			this.MapPropPanel.Size = new System.Drawing.Size(172, 468);
			this.MapPropPanel.TabIndex = 4;
			// 
			// label16
			// 
			this.label16.BackColor = System.Drawing.SystemColors.Window;
			this.label16.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label16.Location = new System.Drawing.Point(52, 383);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(67, 17);
			this.label16.TabIndex = 89;
			this.label16.Text = "Enable for";
			this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label15
			// 
			this.label15.BackColor = System.Drawing.SystemColors.Window;
			this.label15.Location = new System.Drawing.Point(5, 364);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(78, 17);
			this.label15.TabIndex = 87;
			this.label15.Text = "Intensity";
			this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// IntensityCombo
			// 
			this.IntensityCombo.DropDownWidth = 115;
			this.IntensityCombo.ItemHeight = 13;
			this.IntensityCombo.Items.AddRange(new object[] {
																"Full",
																"Half"});
			this.IntensityCombo.Location = new System.Drawing.Point(83, 362);
			this.IntensityCombo.Name = "IntensityCombo";
			this.IntensityCombo.Size = new System.Drawing.Size(85, 21);
			this.IntensityCombo.TabIndex = 88;
			this.IntensityCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeMap);
			// 
			// label14
			// 
			this.label14.BackColor = System.Drawing.SystemColors.Window;
			this.label14.Location = new System.Drawing.Point(5, 345);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(78, 17);
			this.label14.TabIndex = 85;
			this.label14.Text = "Effect";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// EffectCombo
			// 
			this.EffectCombo.DropDownWidth = 115;
			this.EffectCombo.ItemHeight = 13;
			this.EffectCombo.Items.AddRange(new object[] {
															 "Addition",
															 "Subtraction"});
			this.EffectCombo.Location = new System.Drawing.Point(83, 343);
			this.EffectCombo.Name = "EffectCombo";
			this.EffectCombo.Size = new System.Drawing.Size(85, 21);
			this.EffectCombo.TabIndex = 86;
			this.EffectCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeMap);
			// 
			// label9
			// 
			this.label9.BackColor = System.Drawing.SystemColors.Control;
			this.label9.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label9.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.label9.Location = new System.Drawing.Point(6, 327);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(155, 17);
			this.label9.TabIndex = 84;
			this.label9.Text = "Layer Translucency";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label8
			// 
			this.label8.BackColor = System.Drawing.SystemColors.Control;
			this.label8.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label8.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.label8.Location = new System.Drawing.Point(6, 212);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(155, 17);
			this.label8.TabIndex = 83;
			this.label8.Text = "Layer Priority";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// sLocationCat
			// 
			this.sLocationCat.BackColor = System.Drawing.SystemColors.Control;
			this.sLocationCat.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.sLocationCat.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.sLocationCat.Location = new System.Drawing.Point(4, 2);
			this.sLocationCat.Name = "sLocationCat";
			this.sLocationCat.Size = new System.Drawing.Size(155, 17);
			this.sLocationCat.TabIndex = 82;
			this.sLocationCat.Text = "Map Parameters";
			this.sLocationCat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// L3ScrollSpin
			// 
			this.L3ScrollSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.L3ScrollSpin.Hexadecimal = true;
			this.L3ScrollSpin.Location = new System.Drawing.Point(85, 193);
			this.L3ScrollSpin.Maximum = new System.Decimal(new int[] {
																		 255,
																		 0,
																		 0,
																		 0});
			this.L3ScrollSpin.Name = "L3ScrollSpin";
			this.L3ScrollSpin.Size = new System.Drawing.Size(81, 17);
			this.L3ScrollSpin.TabIndex = 81;
			this.L3ScrollSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.L3ScrollSpin.ValueChanged += new System.EventHandler(this.OnChangeData);
			// 
			// L2ScrollSpin
			// 
			this.L2ScrollSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.L2ScrollSpin.Hexadecimal = true;
			this.L2ScrollSpin.Location = new System.Drawing.Point(85, 117);
			this.L2ScrollSpin.Maximum = new System.Decimal(new int[] {
																		 255,
																		 0,
																		 0,
																		 0});
			this.L2ScrollSpin.Name = "L2ScrollSpin";
			this.L2ScrollSpin.Size = new System.Drawing.Size(81, 17);
			this.L2ScrollSpin.TabIndex = 80;
			this.L2ScrollSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.L2ScrollSpin.ValueChanged += new System.EventHandler(this.OnChangeData);
			// 
			// L3HeightSpin
			// 
			this.L3HeightSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.L3HeightSpin.Hexadecimal = true;
			this.L3HeightSpin.Increment = new System.Decimal(new int[] {
																		   16,
																		   0,
																		   0,
																		   0});
			this.L3HeightSpin.Location = new System.Drawing.Point(85, 174);
			this.L3HeightSpin.Maximum = new System.Decimal(new int[] {
																		 64,
																		 0,
																		 0,
																		 0});
			this.L3HeightSpin.Minimum = new System.Decimal(new int[] {
																		 16,
																		 0,
																		 0,
																		 0});
			this.L3HeightSpin.Name = "L3HeightSpin";
			this.L3HeightSpin.Size = new System.Drawing.Size(81, 17);
			this.L3HeightSpin.TabIndex = 79;
			this.L3HeightSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.L3HeightSpin.Value = new System.Decimal(new int[] {
																	   16,
																	   0,
																	   0,
																	   0});
			this.L3HeightSpin.ValueChanged += new System.EventHandler(this.OnChangeMap);
			// 
			// L3WidthSpin
			// 
			this.L3WidthSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.L3WidthSpin.Hexadecimal = true;
			this.L3WidthSpin.Increment = new System.Decimal(new int[] {
																		  16,
																		  0,
																		  0,
																		  0});
			this.L3WidthSpin.Location = new System.Drawing.Point(85, 155);
			this.L3WidthSpin.Maximum = new System.Decimal(new int[] {
																		64,
																		0,
																		0,
																		0});
			this.L3WidthSpin.Minimum = new System.Decimal(new int[] {
																		16,
																		0,
																		0,
																		0});
			this.L3WidthSpin.Name = "L3WidthSpin";
			this.L3WidthSpin.Size = new System.Drawing.Size(81, 17);
			this.L3WidthSpin.TabIndex = 78;
			this.L3WidthSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.L3WidthSpin.Value = new System.Decimal(new int[] {
																	  16,
																	  0,
																	  0,
																	  0});
			this.L3WidthSpin.ValueChanged += new System.EventHandler(this.OnChangeMap);
			// 
			// L2HeightSpin
			// 
			this.L2HeightSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.L2HeightSpin.Hexadecimal = true;
			this.L2HeightSpin.Increment = new System.Decimal(new int[] {
																		   16,
																		   0,
																		   0,
																		   0});
			this.L2HeightSpin.Location = new System.Drawing.Point(85, 98);
			this.L2HeightSpin.Maximum = new System.Decimal(new int[] {
																		 64,
																		 0,
																		 0,
																		 0});
			this.L2HeightSpin.Minimum = new System.Decimal(new int[] {
																		 16,
																		 0,
																		 0,
																		 0});
			this.L2HeightSpin.Name = "L2HeightSpin";
			this.L2HeightSpin.Size = new System.Drawing.Size(81, 17);
			this.L2HeightSpin.TabIndex = 77;
			this.L2HeightSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.L2HeightSpin.Value = new System.Decimal(new int[] {
																	   16,
																	   0,
																	   0,
																	   0});
			this.L2HeightSpin.ValueChanged += new System.EventHandler(this.OnChangeMap);
			// 
			// L2WidthSpin
			// 
			this.L2WidthSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.L2WidthSpin.Hexadecimal = true;
			this.L2WidthSpin.Increment = new System.Decimal(new int[] {
																		  16,
																		  0,
																		  0,
																		  0});
			this.L2WidthSpin.Location = new System.Drawing.Point(85, 79);
			this.L2WidthSpin.Maximum = new System.Decimal(new int[] {
																		64,
																		0,
																		0,
																		0});
			this.L2WidthSpin.Minimum = new System.Decimal(new int[] {
																		16,
																		0,
																		0,
																		0});
			this.L2WidthSpin.Name = "L2WidthSpin";
			this.L2WidthSpin.Size = new System.Drawing.Size(81, 17);
			this.L2WidthSpin.TabIndex = 76;
			this.L2WidthSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.L2WidthSpin.Value = new System.Decimal(new int[] {
																	  16,
																	  0,
																	  0,
																	  0});
			this.L2WidthSpin.ValueChanged += new System.EventHandler(this.OnChangeMap);
			// 
			// L1HeightSpin
			// 
			this.L1HeightSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.L1HeightSpin.Hexadecimal = true;
			this.L1HeightSpin.Increment = new System.Decimal(new int[] {
																		   16,
																		   0,
																		   0,
																		   0});
			this.L1HeightSpin.Location = new System.Drawing.Point(85, 41);
			this.L1HeightSpin.Maximum = new System.Decimal(new int[] {
																		 64,
																		 0,
																		 0,
																		 0});
			this.L1HeightSpin.Minimum = new System.Decimal(new int[] {
																		 16,
																		 0,
																		 0,
																		 0});
			this.L1HeightSpin.Name = "L1HeightSpin";
			this.L1HeightSpin.Size = new System.Drawing.Size(81, 17);
			this.L1HeightSpin.TabIndex = 75;
			this.L1HeightSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.L1HeightSpin.Value = new System.Decimal(new int[] {
																	   16,
																	   0,
																	   0,
																	   0});
			this.L1HeightSpin.ValueChanged += new System.EventHandler(this.OnChangeMap);
			// 
			// L1WidthSpin
			// 
			this.L1WidthSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.L1WidthSpin.Hexadecimal = true;
			this.L1WidthSpin.Increment = new System.Decimal(new int[] {
																		  16,
																		  0,
																		  0,
																		  0});
			this.L1WidthSpin.Location = new System.Drawing.Point(85, 22);
			this.L1WidthSpin.Maximum = new System.Decimal(new int[] {
																		64,
																		0,
																		0,
																		0});
			this.L1WidthSpin.Minimum = new System.Decimal(new int[] {
																		16,
																		0,
																		0,
																		0});
			this.L1WidthSpin.Name = "L1WidthSpin";
			this.L1WidthSpin.Size = new System.Drawing.Size(81, 17);
			this.L1WidthSpin.TabIndex = 74;
			this.L1WidthSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.L1WidthSpin.Value = new System.Decimal(new int[] {
																	  16,
																	  0,
																	  0,
																	  0});
			this.L1WidthSpin.ValueChanged += new System.EventHandler(this.OnChangeMap);
			// 
			// label13
			// 
			this.label13.BackColor = System.Drawing.SystemColors.Window;
			this.label13.Location = new System.Drawing.Point(5, 193);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(78, 17);
			this.label13.TabIndex = 70;
			this.label13.Text = "L3 Scrolling";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label7
			// 
			this.label7.BackColor = System.Drawing.SystemColors.Window;
			this.label7.Location = new System.Drawing.Point(5, 136);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(78, 17);
			this.label7.TabIndex = 61;
			this.label7.Text = "Draw L3";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DrawL3Combo
			// 
			this.DrawL3Combo.DropDownWidth = 115;
			this.DrawL3Combo.ItemHeight = 13;
			this.DrawL3Combo.Items.AddRange(new object[] {
															 "False",
															 "True"});
			this.DrawL3Combo.Location = new System.Drawing.Point(83, 134);
			this.DrawL3Combo.Name = "DrawL3Combo";
			this.DrawL3Combo.Size = new System.Drawing.Size(85, 21);
			this.DrawL3Combo.TabIndex = 62;
			this.DrawL3Combo.SelectedIndexChanged += new System.EventHandler(this.OnChangeMap);
			// 
			// L1ScrollSpin
			// 
			this.L1ScrollSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.L1ScrollSpin.Hexadecimal = true;
			this.L1ScrollSpin.Location = new System.Drawing.Point(85, 60);
			this.L1ScrollSpin.Maximum = new System.Decimal(new int[] {
																		 7,
																		 0,
																		 0,
																		 0});
			this.L1ScrollSpin.Name = "L1ScrollSpin";
			this.L1ScrollSpin.Size = new System.Drawing.Size(81, 17);
			this.L1ScrollSpin.TabIndex = 60;
			this.L1ScrollSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.L1ScrollSpin.ValueChanged += new System.EventHandler(this.OnChangeData);
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.SystemColors.Window;
			this.label6.Location = new System.Drawing.Point(5, 60);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(78, 17);
			this.label6.TabIndex = 58;
			this.label6.Text = "L1 Scrolling";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.SystemColors.Window;
			this.label5.Location = new System.Drawing.Point(5, 174);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(78, 17);
			this.label5.TabIndex = 56;
			this.label5.Text = "L3 Height";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.SystemColors.Window;
			this.label4.Location = new System.Drawing.Point(5, 98);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(78, 17);
			this.label4.TabIndex = 54;
			this.label4.Text = "L2 Height";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Location = new System.Drawing.Point(5, 79);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(78, 17);
			this.label2.TabIndex = 52;
			this.label2.Text = "L2 Width";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(5, 41);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(78, 17);
			this.label1.TabIndex = 50;
			this.label1.Text = "L1 Height";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label25
			// 
			this.label25.BackColor = System.Drawing.SystemColors.Window;
			this.label25.Location = new System.Drawing.Point(5, 22);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(78, 17);
			this.label25.TabIndex = 48;
			this.label25.Text = "L1 Width";
			this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.SystemColors.Window;
			this.label3.Location = new System.Drawing.Point(5, 155);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(78, 17);
			this.label3.TabIndex = 50;
			this.label3.Text = "L3 Width";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label10
			// 
			this.label10.BackColor = System.Drawing.SystemColors.Window;
			this.label10.Location = new System.Drawing.Point(5, 117);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(78, 17);
			this.label10.TabIndex = 67;
			this.label10.Text = "L2 Scrolling";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label12
			// 
			this.label12.BackColor = System.Drawing.SystemColors.Window;
			this.label12.Location = new System.Drawing.Point(85, 230);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(78, 17);
			this.label12.TabIndex = 73;
			this.label12.Text = "Subscreen";
			this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label11
			// 
			this.label11.BackColor = System.Drawing.SystemColors.Window;
			this.label11.Location = new System.Drawing.Point(5, 230);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(78, 17);
			this.label11.TabIndex = 70;
			this.label11.Text = "Mainscreen";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// MapHeaderForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(178, 473);
			this.Controls.Add(this.MapPropPanel);
			this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)((WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft) 
				| WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight));
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.HideOnClose = true;
			this.Name = "MapHeaderForm";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockLeft;
			this.TabText = "Map Properties";
			this.Text = "Map Properties";
			this.Resize += new System.EventHandler(this.OnResize);
			this.MapPropPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.L3ScrollSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.L2ScrollSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.L3HeightSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.L3WidthSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.L2HeightSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.L2WidthSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.L1HeightSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.L1WidthSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.L1ScrollSpin)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Expects MapData to hold at least the six header bytes. bNoUpdate is set first because
		/// each Value, SelectedIndex or Checked assignment below can raise an event wired to
		/// OnChangeMap or OnChangeData; without it, decoding would call ChangeMapSize and rewrite
		/// the header halfway through.
		/// </summary>
		public void DecodeMapHeader(cTileMap TileMapIn)
		{
			bNoUpdate = true;

			this.TileMap = TileMapIn;

			// Layer data starts after the 6 header bytes, and each later offset is the previous
			// offset plus width times height.
			TileMap.nLOffset[0] = 6;
			// The two-bit size code 0..3 becomes 16..64 in steps of 16; code 1 gives (1+1)<<4 =
			// 32.
			TileMap.nLWidth[0] = (byte)(((TileMap.MapData[0]&3)+1)<<4);

			// Every decoded size falls between 16 and 64, inside the spin's Minimum and Maximum. A
			// value outside that range would make the Value assignment throw.
			L1WidthSpin.Value = TileMap.nLWidth[0];

			// Bits 2-3 are used in place, so (code*4+4)<<2 also yields (code+1)*16; 0x08 gives
			// (8+4)*4 = 48.
			TileMap.nLHeight[0] = (byte)(((TileMap.MapData[0]&12)+4)<<2);

			L1HeightSpin.Value = TileMap.nLHeight[0];

			// For a 32 by 48 layer 1, this is 6 + 1536 = 1542.
			TileMap.nLOffset[1] = (ushort)(TileMap.nLOffset[0] + (TileMap.nLWidth[0]*TileMap.nLHeight[0]));

			// Bits 4-5 are already multiples of 16, so adding 16 gives the size directly: 0x20
			// gives 32+16 = 48.
			TileMap.nLWidth[1] = (byte)((TileMap.MapData[0]&48) + 16);

			L2WidthSpin.Value = TileMap.nLWidth[1];

			// Bits 6-7: 0xC0 gives (192+64)>>2 = 64.
			TileMap.nLHeight[1] = (byte)(((TileMap.MapData[0]&192)+64)>>2);

			L2HeightSpin.Value = TileMap.nLHeight[1];

			// Layer 3 starts right after layer 2. With 16 by 16 layers for both L1 and L2, the
			// offsets are 6, 262 and 518.
			TileMap.nLOffset[2] = (ushort)(TileMap.nLOffset[1] + (TileMap.nLWidth[1]*TileMap.nLHeight[1]));

			TileMap.nLWidth[2] = (byte)(((TileMap.MapData[1]&3)+1)<<4);

			L3WidthSpin.Value = TileMap.nLWidth[2];

			TileMap.nLHeight[2] = (byte)(((TileMap.MapData[1]&12)+4)<<2);

			L3HeightSpin.Value = TileMap.nLHeight[2];

			// Bits 4-6 hold the layer 1 scroll value, 0..7, matching the spin's maximum.
			L1ScrollSpin.Value =  (TileMap.MapData[1]&112)>>4;

			// Convert.ToBoolean of an int is true for any nonzero value, so the masked 128 becomes
			// true.
			TileMap.bDrawLayer3 = System.Convert.ToBoolean(TileMap.MapData[1]&128);
			DrawL3Combo.SelectedIndex = System.Convert.ToByte(TileMap.bDrawLayer3);

			// Bytes 2 and 3 are stored whole. The spin Maximum of 255 covers every byte value.
			L2ScrollSpin.Value = TileMap.MapData[2];
			L3ScrollSpin.Value = TileMap.MapData[3];

			for(byte b = 0; b<8; b++)
			{
				// Button b mirrors bit b, so 0x11 checks main L1 (bit 0) and sub L1 (bit 4).
				LayerPriorityCheck[b].Checked = System.Convert.ToBoolean(TileMap.MapData[4]&(1<<b));
			}
			// Sprite bits 3 and 7 have no TileMap flag and live only in the byte.
			for(byte b = 0; b < 3; b++)
			{
				TileMap.bLMain[b] = LayerPriorityCheck[b+0].Checked;
				TileMap.bLSub[b] = LayerPriorityCheck[b+4].Checked;				
			}

			// Bit 7 selects subtraction and bit 6 half intensity; bits 0-5 belong to the
			// translucency buttons.
			EffectCombo.SelectedIndex = (TileMap.MapData[5]&128)>>7;

			// The flag is taken from the combo's index rather than the byte, but both hold the
			// same 0 or 1.
			TileMap.bSubtractive = System.Convert.ToBoolean(EffectCombo.SelectedIndex);

			IntensityCombo.SelectedIndex = (TileMap.MapData[5]&64)>>6;

			TileMap.bHalfColor = System.Convert.ToBoolean(IntensityCombo.SelectedIndex);


			for(byte b = 0; b<6; b++)
			{
				LayerTransCheck[b].Checked = System.Convert.ToBoolean(TileMap.MapData[5]&(1<<b));
				if(b<3)
				{TileMap.bTranslucent[b] = LayerTransCheck[b].Checked;}
			}
			
			bNoUpdate = false;
		}

		/// <summary>
		/// Repacks bytes 0, 1, 4 and 5 from the controls, refreshes the TileMap flags, and then
		/// resizes the map. Setting bNoUpdate while it runs stops the Checked flip, or any control
		/// it changes, from starting a second pass.
		/// </summary>
		private void OnChangeMap(object sender, System.EventArgs e)
		{
			if(bNoUpdate == false)
			{
				this.bNoUpdate = true;

				// This is an exact type test, so spin and combo senders are not toggled. The flip
				// is what makes an AutoCheck-off button change state.
				if(sender.GetType() == typeof(CheckBox))
				{ ((CheckBox)sender).Checked = !((CheckBox)sender).Checked; }

				// Reverses the decode: 48>>4 = 3, minus 1 gives code 2.
				byte width1 = (byte)(((byte)L1WidthSpin.Value>>4) - 1);
				// A value typed by hand that is not a multiple of 16 is truncated by the shift:
				// 0x28 (40) gives 2-1 = 1, which decodes back as 32.
				byte height1 = (byte)(((byte)L1HeightSpin.Value>>4) - 1);
				byte width2 = (byte)(((byte)L2WidthSpin.Value>>4) - 1);
				byte height2 = (byte)(((byte)L2HeightSpin.Value>>4) - 1);

				byte width3 = (byte)(((byte)L3WidthSpin.Value>>4) - 1);
				byte height3 = (byte)(((byte)L3HeightSpin.Value>>4) - 1);

				// With all four L1 and L2 sizes at 64, each code is 3, so the byte is 3|12|48|192
				// = 0xFF.
				TileMap.MapData[0] = (byte)(width1 | (height1<<2) | (width2<<4) | (height2<<6));
				// &112 keeps bits 4-6, the layer 1 scroll that only OnChangeData writes.
				TileMap.MapData[1] = (byte)(width3 | (height3<<2) | (DrawL3Combo.SelectedIndex<<7) | (TileMap.MapData[1]&112));

				TileMap.bDrawLayer3 = System.Convert.ToBoolean(DrawL3Combo.SelectedIndex);

				// Cleared before the loop so that unchecked buttons leave their bits at zero
				// instead of keeping old values.
				TileMap.MapData[4] = 0x00;
				for(byte b = 0; b<8; b++)
				{
					if(LayerPriorityCheck[b].Checked)
					{ TileMap.MapData[4] |= (byte)(1<<b); }

					// Indices 4 to 6 map to bLSub 0 to 2; 3 and 7 are sprite bits and update no
					// flag.
					if(b<3)
					{ TileMap.bLMain[b] = LayerPriorityCheck[b].Checked; }
					else if(b < 7 && b!=3)
					{ TileMap.bLSub[b-4] = LayerPriorityCheck[b].Checked; }
				}

				// Starts from only the effect and intensity bits, so any bits 0-5 left from before
				// are dropped before the loop below adds the checked buttons.
				TileMap.MapData[5] = (byte)((EffectCombo.SelectedIndex<<7) | (IntensityCombo.SelectedIndex<<6));

				TileMap.bSubtractive = System.Convert.ToBoolean(EffectCombo.SelectedIndex);
				TileMap.bHalfColor = System.Convert.ToBoolean(IntensityCombo.SelectedIndex);

				for(byte b = 0; b<6; b++)
				{
					if(LayerTransCheck[b].Checked)
					{ TileMap.MapData[5] |= (byte)(1<<b); }

					if(b<3)
					{ TileMap.bTranslucent[b] = LayerTransCheck[b].Checked; }
				}

				// Runs after every header byte and flag is written, so it sees the new header.
				TileMap.ChangeMapSize();

				bNoUpdate = false;
			}
		}

		/// <summary>
		/// Handles the L1, L2 and L3 scroll spins and the two sprite buttons. None of these change
		/// layer sizes or TileMap flags, so it only rewrites bytes 1 to 4 and skips ChangeMapSize.
		/// </summary>
		private void OnChangeData(object sender, System.EventArgs e)
		{
			if(bNoUpdate == false)
			{
				this.bNoUpdate = true;

				if(sender.GetType() == typeof(CheckBox))
				{ ((CheckBox)sender).Checked = !((CheckBox)sender).Checked; }

				// 143 (0x8F) keeps the layer 3 size bits and the draw bit; the spin's maximum of 7
				// keeps the shift within bits 4-6.
				TileMap.MapData[1] = (byte)(((byte)L1ScrollSpin.Value<<4) | (TileMap.MapData[1]&143));

				// Casting the decimal Value to byte is in range because both spins are limited to
				// 0..255.
				TileMap.MapData[2] = (byte)L2ScrollSpin.Value;
				TileMap.MapData[3] = (byte)L3ScrollSpin.Value;


				// Rebuilt from all eight buttons, so a sprite click keeps the layer bits that
				// OnChangeMap set.
				TileMap.MapData[4] = 0x00;
				for(byte b = 0; b<8; b++)
				{
					if(LayerPriorityCheck[b].Checked)
					{ TileMap.MapData[4] |= (byte)(1<<b); }
				}

				bNoUpdate = false;
			}
		}

		/// <summary>
		/// Wired to the form's Resize event in InitializeComponent.
		/// </summary>
		private void OnResize(object sender, System.EventArgs e)
		{
			// Keeps the panel, placed at (1,1), filling the client area with a small margin.
			int iW = this.ClientRectangle.Width;
			int iH = this.ClientRectangle.Height;

			MapPropPanel.Width = iW - 2;
			// The margins follow the panel's (1,1) placement: with the designer client size of 178
			// by 473, the panel becomes 176 by 469.
			MapPropPanel.Height = iH - 4;
		}




	}
}
