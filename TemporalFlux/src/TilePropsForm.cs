/*
 * Lets the user build a map tile's property word from dropdowns and spin boxes, and reads an
 * existing word back into them. Any control change runs OnChangeSwatch, which rebuilds
 * nTilePropSwatch from every field. A type change first runs OnChangeTileType to enable only the
 * fields that type uses. DecodeSwatch goes the other way, so a caller sets nTilePropSwatch and then
 * calls it. The shared bNoUpdate flag stops control events raised during setup, decoding or a
 * rebuild from rebuilding the word halfway through.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using GGRLib;

namespace Temporal_Flux
{
	/// <summary>
	/// The panel for setting tile properties.
	/// </summary>
	internal class TilePropsForm : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		// Private Variables
			private MDIForm MForm;
			/// <summary>
			/// Type codes for the twelve Solid Quads entries, in SolidQuadCombo order. Entries 6 to
			/// 11 reuse the low bytes of entries 4, 5, 3, 2, 1 and 0, and add bit 19, the low
			/// Solidity Mod bit.
			/// </summary>
			private uint[] nSolidQuads = new uint[12] {0x74, 0x70, 0x68, 0x6C, 0x60, 0x64, 0x80060, 0x80064, 0x8006C, 0x80068, 0x80070, 0x80074};
			/// <summary>
			/// Maps an AngleCombo index to the two-bit angle code stored in the word; for example,
			/// index 0 stores 2. DecodeSwatch searches this table in reverse.
			/// </summary>
			private byte[] nAngles = new byte[4] {2, 1, 0, 3};

		// Public Variables
			public uint nTilePropSwatch;
			/// <summary>
			/// While true, OnChangeSwatch does nothing, so setting controls from code can't rebuild
			/// the word from half-set fields.
			/// </summary>
			public bool bNoUpdate;

		// Designer Variables
			private System.Windows.Forms.Label label25;
			public GGRLib.FlatCombo SolidityCombo;
			private System.Windows.Forms.Label label1;
			private System.Windows.Forms.Label label2;
			private System.Windows.Forms.Label label3;
			private System.Windows.Forms.Label label4;
			private System.Windows.Forms.Label label5;
			private System.Windows.Forms.Label label6;
			private GGRLib.FlatCombo AngleCombo;
			private GGRLib.FlatCombo SolidCornerCombo;
			private System.Windows.Forms.NumericUpDown WindSpeedSpin;
			private GGRLib.FlatCombo WindDirCombo;
			private GGRLib.FlatCombo SolidQuadCombo;
		private System.ComponentModel.Container components = null;
		public System.Windows.Forms.Panel TilePropPanel;
		private System.Windows.Forms.Label label7;
		private GGRLib.FlatCombo ZPlaneCombo;
		private System.Windows.Forms.Label label8;
		private GGRLib.FlatCombo SprOverL2Combo;
		private System.Windows.Forms.Label label9;
		private GGRLib.FlatCombo SprOverL1Combo;
		private System.Windows.Forms.Label label10;
		private GGRLib.FlatCombo ZPlaneNeutCombo;
		private System.Windows.Forms.Label label13;
		private GGRLib.FlatCombo ZPlaneSolidityCombo;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.NumericUpDown SolidModSpin;
		private GGRLib.FlatCombo BattleCombo;
		private System.Windows.Forms.Label label16;
		private GGRLib.FlatCombo NPCCombo;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private GGRLib.FlatCombo Unk120Combo;
		private GGRLib.FlatCombo DoorCombo;
		private GGRLib.FlatCombo StairDirCombo;

		/// <summary>
		/// Initializes the panel from scratch.
		/// </summary>
		public TilePropsForm(MDIForm CallingForm)
		{
			InitializeComponent();

			MForm = CallingForm;
			// Selecting index 0 raises change events; with the flag set, they leave
			// nTilePropSwatch at 0.
			bNoUpdate = true;
			SolidityCombo.SelectedIndex = 0;
			AngleCombo.SelectedIndex = 0;
			SolidCornerCombo.SelectedIndex = 0;
			StairDirCombo.SelectedIndex = 0;
			SolidQuadCombo.SelectedIndex = 0;
			WindDirCombo.SelectedIndex = 0;
			ZPlaneCombo.SelectedIndex = 0;
			SprOverL1Combo.SelectedIndex = 0;
			SprOverL2Combo.SelectedIndex = 0;
			ZPlaneNeutCombo.SelectedIndex = 0;
			ZPlaneSolidityCombo.SelectedIndex = 0;
			BattleCombo.SelectedIndex = 0;
			NPCCombo.SelectedIndex = 0;
			DoorCombo.SelectedIndex = 0;
			Unk120Combo.SelectedIndex = 0;
			bNoUpdate = false;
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

 

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.TilePropPanel = new System.Windows.Forms.Panel();
			this.label12 = new System.Windows.Forms.Label();
			this.Unk120Combo = new GGRLib.FlatCombo();
			this.label11 = new System.Windows.Forms.Label();
			this.DoorCombo = new GGRLib.FlatCombo();
			this.label16 = new System.Windows.Forms.Label();
			this.NPCCombo = new GGRLib.FlatCombo();
			this.SolidModSpin = new System.Windows.Forms.NumericUpDown();
			this.label15 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.BattleCombo = new GGRLib.FlatCombo();
			this.label13 = new System.Windows.Forms.Label();
			this.ZPlaneSolidityCombo = new GGRLib.FlatCombo();
			this.label9 = new System.Windows.Forms.Label();
			this.SprOverL1Combo = new GGRLib.FlatCombo();
			this.label8 = new System.Windows.Forms.Label();
			this.SprOverL2Combo = new GGRLib.FlatCombo();
			this.label7 = new System.Windows.Forms.Label();
			this.ZPlaneCombo = new GGRLib.FlatCombo();
			this.WindSpeedSpin = new System.Windows.Forms.NumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.WindDirCombo = new GGRLib.FlatCombo();
			this.label4 = new System.Windows.Forms.Label();
			this.SolidQuadCombo = new GGRLib.FlatCombo();
			this.label2 = new System.Windows.Forms.Label();
			this.SolidCornerCombo = new GGRLib.FlatCombo();
			this.label1 = new System.Windows.Forms.Label();
			this.AngleCombo = new GGRLib.FlatCombo();
			this.label25 = new System.Windows.Forms.Label();
			this.SolidityCombo = new GGRLib.FlatCombo();
			this.label3 = new System.Windows.Forms.Label();
			this.StairDirCombo = new GGRLib.FlatCombo();
			this.label10 = new System.Windows.Forms.Label();
			this.ZPlaneNeutCombo = new GGRLib.FlatCombo();
			this.TilePropPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.SolidModSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.WindSpeedSpin)).BeginInit();
			this.SuspendLayout();
			// 
			// TilePropPanel
			// 
			this.TilePropPanel.AutoScroll = true;
			this.TilePropPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TilePropPanel.Controls.Add(this.label12);
			this.TilePropPanel.Controls.Add(this.Unk120Combo);
			this.TilePropPanel.Controls.Add(this.label11);
			this.TilePropPanel.Controls.Add(this.DoorCombo);
			this.TilePropPanel.Controls.Add(this.label16);
			this.TilePropPanel.Controls.Add(this.NPCCombo);
			this.TilePropPanel.Controls.Add(this.SolidModSpin);
			this.TilePropPanel.Controls.Add(this.label15);
			this.TilePropPanel.Controls.Add(this.label14);
			this.TilePropPanel.Controls.Add(this.BattleCombo);
			this.TilePropPanel.Controls.Add(this.label13);
			this.TilePropPanel.Controls.Add(this.ZPlaneSolidityCombo);
			this.TilePropPanel.Controls.Add(this.label9);
			this.TilePropPanel.Controls.Add(this.SprOverL1Combo);
			this.TilePropPanel.Controls.Add(this.label8);
			this.TilePropPanel.Controls.Add(this.SprOverL2Combo);
			this.TilePropPanel.Controls.Add(this.label7);
			this.TilePropPanel.Controls.Add(this.ZPlaneCombo);
			this.TilePropPanel.Controls.Add(this.WindSpeedSpin);
			this.TilePropPanel.Controls.Add(this.label6);
			this.TilePropPanel.Controls.Add(this.label5);
			this.TilePropPanel.Controls.Add(this.WindDirCombo);
			this.TilePropPanel.Controls.Add(this.label4);
			this.TilePropPanel.Controls.Add(this.SolidQuadCombo);
			this.TilePropPanel.Controls.Add(this.label2);
			this.TilePropPanel.Controls.Add(this.SolidCornerCombo);
			this.TilePropPanel.Controls.Add(this.label1);
			this.TilePropPanel.Controls.Add(this.AngleCombo);
			this.TilePropPanel.Controls.Add(this.label25);
			this.TilePropPanel.Controls.Add(this.SolidityCombo);
			this.TilePropPanel.Controls.Add(this.label3);
			this.TilePropPanel.Controls.Add(this.StairDirCombo);
			this.TilePropPanel.Controls.Add(this.label10);
			this.TilePropPanel.Controls.Add(this.ZPlaneNeutCombo);
			this.TilePropPanel.Enabled = false;
			this.TilePropPanel.Location = new System.Drawing.Point(1, 1);
			this.TilePropPanel.Name = "TilePropPanel";
			this.TilePropPanel.Size = new System.Drawing.Size(173, 334);
			this.TilePropPanel.TabIndex = 3;
			// 
			// label12
			// 
			this.label12.BackColor = System.Drawing.SystemColors.Window;
			this.label12.Location = new System.Drawing.Point(5, 309);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(78, 17);
			this.label12.TabIndex = 80;
			this.label12.Text = "Unknown 1.20";
			this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Unk120Combo
			// 
			this.Unk120Combo.DropDownWidth = 96;
			this.Unk120Combo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Unk120Combo.ItemHeight = 13;
			this.Unk120Combo.Items.AddRange(new object[] {
															 "False",
															 "True"});
			this.Unk120Combo.Location = new System.Drawing.Point(83, 307);
			this.Unk120Combo.Name = "Unk120Combo";
			this.Unk120Combo.Size = new System.Drawing.Size(85, 21);
			this.Unk120Combo.TabIndex = 81;
			this.Unk120Combo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// label11
			// 
			this.label11.BackColor = System.Drawing.SystemColors.Window;
			this.label11.Location = new System.Drawing.Point(5, 290);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(78, 17);
			this.label11.TabIndex = 78;
			this.label11.Text = "Door Trigger";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DoorCombo
			// 
			this.DoorCombo.DropDownWidth = 96;
			this.DoorCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.DoorCombo.ItemHeight = 13;
			this.DoorCombo.Items.AddRange(new object[] {
														   "False",
														   "True"});
			this.DoorCombo.Location = new System.Drawing.Point(83, 288);
			this.DoorCombo.Name = "DoorCombo";
			this.DoorCombo.Size = new System.Drawing.Size(85, 21);
			this.DoorCombo.TabIndex = 79;
			this.DoorCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// label16
			// 
			this.label16.BackColor = System.Drawing.SystemColors.Window;
			this.label16.Location = new System.Drawing.Point(5, 271);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(78, 17);
			this.label16.TabIndex = 76;
			this.label16.Text = "NPC Solidity";
			this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// NPCCombo
			// 
			this.NPCCombo.DropDownWidth = 96;
			this.NPCCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.NPCCombo.ItemHeight = 13;
			this.NPCCombo.Items.AddRange(new object[] {
														  "False",
														  "True"});
			this.NPCCombo.Location = new System.Drawing.Point(83, 269);
			this.NPCCombo.Name = "NPCCombo";
			this.NPCCombo.Size = new System.Drawing.Size(85, 21);
			this.NPCCombo.TabIndex = 77;
			this.NPCCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// SolidModSpin
			// 
			this.SolidModSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.SolidModSpin.Hexadecimal = true;
			this.SolidModSpin.Location = new System.Drawing.Point(85, 176);
			this.SolidModSpin.Maximum = new System.Decimal(new int[] {
																		 3,
																		 0,
																		 0,
																		 0});
			this.SolidModSpin.Name = "SolidModSpin";
			this.SolidModSpin.Size = new System.Drawing.Size(81, 17);
			this.SolidModSpin.TabIndex = 75;
			this.SolidModSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.SolidModSpin.ValueChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// label15
			// 
			this.label15.BackColor = System.Drawing.SystemColors.Window;
			this.label15.Location = new System.Drawing.Point(5, 176);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(78, 17);
			this.label15.TabIndex = 74;
			this.label15.Text = "Solidity Mod";
			this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label14
			// 
			this.label14.BackColor = System.Drawing.SystemColors.Window;
			this.label14.Location = new System.Drawing.Point(5, 252);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(78, 17);
			this.label14.TabIndex = 72;
			this.label14.Text = "Battle Solidity";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// BattleCombo
			// 
			this.BattleCombo.DropDownWidth = 96;
			this.BattleCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.BattleCombo.ItemHeight = 13;
			this.BattleCombo.Items.AddRange(new object[] {
															 "False",
															 "True"});
			this.BattleCombo.Location = new System.Drawing.Point(83, 250);
			this.BattleCombo.Name = "BattleCombo";
			this.BattleCombo.Size = new System.Drawing.Size(85, 21);
			this.BattleCombo.TabIndex = 73;
			this.BattleCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// label13
			// 
			this.label13.BackColor = System.Drawing.SystemColors.Window;
			this.label13.Location = new System.Drawing.Point(5, 195);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(78, 17);
			this.label13.TabIndex = 70;
			this.label13.Text = "ZPlane Solidity";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ZPlaneSolidityCombo
			// 
			this.ZPlaneSolidityCombo.DropDownWidth = 96;
			this.ZPlaneSolidityCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ZPlaneSolidityCombo.ItemHeight = 13;
			this.ZPlaneSolidityCombo.Items.AddRange(new object[] {
																	 "Enabled",
																	 "Disabled"});
			this.ZPlaneSolidityCombo.Location = new System.Drawing.Point(83, 193);
			this.ZPlaneSolidityCombo.Name = "ZPlaneSolidityCombo";
			this.ZPlaneSolidityCombo.Size = new System.Drawing.Size(85, 21);
			this.ZPlaneSolidityCombo.TabIndex = 71;
			this.ZPlaneSolidityCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// label9
			// 
			this.label9.BackColor = System.Drawing.SystemColors.Window;
			this.label9.Location = new System.Drawing.Point(5, 214);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(78, 17);
			this.label9.TabIndex = 65;
			this.label9.Text = "Sprite Over L1";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SprOverL1Combo
			// 
			this.SprOverL1Combo.DropDownWidth = 96;
			this.SprOverL1Combo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SprOverL1Combo.ItemHeight = 13;
			this.SprOverL1Combo.Items.AddRange(new object[] {
																"False",
																"True"});
			this.SprOverL1Combo.Location = new System.Drawing.Point(83, 212);
			this.SprOverL1Combo.Name = "SprOverL1Combo";
			this.SprOverL1Combo.Size = new System.Drawing.Size(85, 21);
			this.SprOverL1Combo.TabIndex = 66;
			this.SprOverL1Combo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// label8
			// 
			this.label8.BackColor = System.Drawing.SystemColors.Window;
			this.label8.Location = new System.Drawing.Point(5, 233);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(78, 17);
			this.label8.TabIndex = 63;
			this.label8.Text = "Sprite Over L2";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SprOverL2Combo
			// 
			this.SprOverL2Combo.DropDownWidth = 96;
			this.SprOverL2Combo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SprOverL2Combo.ItemHeight = 13;
			this.SprOverL2Combo.Items.AddRange(new object[] {
																"False",
																"True"});
			this.SprOverL2Combo.Location = new System.Drawing.Point(83, 231);
			this.SprOverL2Combo.Name = "SprOverL2Combo";
			this.SprOverL2Combo.Size = new System.Drawing.Size(85, 21);
			this.SprOverL2Combo.TabIndex = 64;
			this.SprOverL2Combo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// label7
			// 
			this.label7.BackColor = System.Drawing.SystemColors.Window;
			this.label7.Location = new System.Drawing.Point(5, 138);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(78, 17);
			this.label7.TabIndex = 61;
			this.label7.Text = "Z Plane";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ZPlaneCombo
			// 
			this.ZPlaneCombo.DropDownWidth = 115;
			this.ZPlaneCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ZPlaneCombo.ItemHeight = 13;
			this.ZPlaneCombo.Items.AddRange(new object[] {
															 "Transitional (Solid)",
															 "Plane 1",
															 "Plane 2",
															 "Transitional (Walkable)"});
			this.ZPlaneCombo.Location = new System.Drawing.Point(83, 136);
			this.ZPlaneCombo.Name = "ZPlaneCombo";
			this.ZPlaneCombo.Size = new System.Drawing.Size(85, 21);
			this.ZPlaneCombo.TabIndex = 62;
			this.ZPlaneCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// WindSpeedSpin
			// 
			this.WindSpeedSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.WindSpeedSpin.Hexadecimal = true;
			this.WindSpeedSpin.Location = new System.Drawing.Point(85, 119);
			this.WindSpeedSpin.Maximum = new System.Decimal(new int[] {
																		  3,
																		  0,
																		  0,
																		  0});
			this.WindSpeedSpin.Name = "WindSpeedSpin";
			this.WindSpeedSpin.Size = new System.Drawing.Size(81, 17);
			this.WindSpeedSpin.TabIndex = 60;
			this.WindSpeedSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.WindSpeedSpin.ValueChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.SystemColors.Window;
			this.label6.Location = new System.Drawing.Point(5, 119);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(78, 17);
			this.label6.TabIndex = 58;
			this.label6.Text = "Wind Speed";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.SystemColors.Window;
			this.label5.Location = new System.Drawing.Point(5, 100);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(78, 17);
			this.label5.TabIndex = 56;
			this.label5.Text = "Wind Direction";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// WindDirCombo
			// 
			this.WindDirCombo.DropDownWidth = 96;
			this.WindDirCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.WindDirCombo.ItemHeight = 13;
			this.WindDirCombo.Items.AddRange(new object[] {
															  "N",
															  "S",
															  "W",
															  "E"});
			this.WindDirCombo.Location = new System.Drawing.Point(83, 98);
			this.WindDirCombo.Name = "WindDirCombo";
			this.WindDirCombo.Size = new System.Drawing.Size(85, 21);
			this.WindDirCombo.TabIndex = 57;
			this.WindDirCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.SystemColors.Window;
			this.label4.Location = new System.Drawing.Point(5, 62);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(78, 17);
			this.label4.TabIndex = 54;
			this.label4.Text = "Solid Quads";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SolidQuadCombo
			// 
			this.SolidQuadCombo.DropDownWidth = 96;
			this.SolidQuadCombo.Enabled = false;
			this.SolidQuadCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SolidQuadCombo.ItemHeight = 13;
			this.SolidQuadCombo.Items.AddRange(new object[] {
																"NW",
																"NE",
																"SW",
																"SE",
																"NW, SW",
																"NW, NE",
																"NE, SE",
																"SW, SE",
																"NW, NE, SW",
																"NW, NE, SE",
																"NW, SW, SE",
																"NE, SW, SE"});
			this.SolidQuadCombo.Location = new System.Drawing.Point(83, 60);
			this.SolidQuadCombo.Name = "SolidQuadCombo";
			this.SolidQuadCombo.Size = new System.Drawing.Size(85, 21);
			this.SolidQuadCombo.TabIndex = 55;
			this.SolidQuadCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Location = new System.Drawing.Point(5, 43);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(78, 17);
			this.label2.TabIndex = 52;
			this.label2.Text = "Solid Corner";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SolidCornerCombo
			// 
			this.SolidCornerCombo.DropDownWidth = 96;
			this.SolidCornerCombo.Enabled = false;
			this.SolidCornerCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SolidCornerCombo.ItemHeight = 13;
			this.SolidCornerCombo.Items.AddRange(new object[] {
																  "NW",
																  "NE",
																  "SW",
																  "SE"});
			this.SolidCornerCombo.Location = new System.Drawing.Point(83, 41);
			this.SolidCornerCombo.Name = "SolidCornerCombo";
			this.SolidCornerCombo.Size = new System.Drawing.Size(85, 21);
			this.SolidCornerCombo.TabIndex = 53;
			this.SolidCornerCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(5, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(78, 17);
			this.label1.TabIndex = 50;
			this.label1.Text = "Angle";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// AngleCombo
			// 
			this.AngleCombo.DropDownWidth = 96;
			this.AngleCombo.Enabled = false;
			this.AngleCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.AngleCombo.ItemHeight = 13;
			this.AngleCombo.Items.AddRange(new object[] {
															"22",
															"30",
															"45",
															"75"});
			this.AngleCombo.Location = new System.Drawing.Point(83, 22);
			this.AngleCombo.Name = "AngleCombo";
			this.AngleCombo.Size = new System.Drawing.Size(85, 21);
			this.AngleCombo.TabIndex = 51;
			this.AngleCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// label25
			// 
			this.label25.BackColor = System.Drawing.SystemColors.Window;
			this.label25.Location = new System.Drawing.Point(5, 5);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(78, 17);
			this.label25.TabIndex = 48;
			this.label25.Text = "Type";
			this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SolidityCombo
			// 
			this.SolidityCombo.DropDownWidth = 96;
			this.SolidityCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SolidityCombo.ItemHeight = 13;
			this.SolidityCombo.Items.AddRange(new object[] {
															   "Walkable",
															   "Solid",
															   "Rounded Corner",
															   "Solid Quads",
															   "Stairs",
															   "Ladder"});
			this.SolidityCombo.Location = new System.Drawing.Point(83, 3);
			this.SolidityCombo.Name = "SolidityCombo";
			this.SolidityCombo.Size = new System.Drawing.Size(85, 21);
			this.SolidityCombo.TabIndex = 49;
			this.SolidityCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeTileType);
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.SystemColors.Window;
			this.label3.Location = new System.Drawing.Point(5, 81);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(78, 17);
			this.label3.TabIndex = 50;
			this.label3.Text = "Stair Direction";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// StairDirCombo
			// 
			this.StairDirCombo.DropDownWidth = 96;
			this.StairDirCombo.Enabled = false;
			this.StairDirCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.StairDirCombo.ItemHeight = 13;
			this.StairDirCombo.Items.AddRange(new object[] {
															   "SW to NE",
															   "SE to NW"});
			this.StairDirCombo.Location = new System.Drawing.Point(83, 79);
			this.StairDirCombo.Name = "StairDirCombo";
			this.StairDirCombo.Size = new System.Drawing.Size(85, 21);
			this.StairDirCombo.TabIndex = 51;
			this.StairDirCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// label10
			// 
			this.label10.BackColor = System.Drawing.SystemColors.Window;
			this.label10.Location = new System.Drawing.Point(5, 157);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(78, 17);
			this.label10.TabIndex = 67;
			this.label10.Text = "ZPlane Neutral";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ZPlaneNeutCombo
			// 
			this.ZPlaneNeutCombo.DropDownWidth = 96;
			this.ZPlaneNeutCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ZPlaneNeutCombo.ItemHeight = 13;
			this.ZPlaneNeutCombo.Items.AddRange(new object[] {
																 "False",
																 "True"});
			this.ZPlaneNeutCombo.Location = new System.Drawing.Point(83, 155);
			this.ZPlaneNeutCombo.Name = "ZPlaneNeutCombo";
			this.ZPlaneNeutCombo.Size = new System.Drawing.Size(85, 21);
			this.ZPlaneNeutCombo.TabIndex = 68;
			this.ZPlaneNeutCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
			// 
			// TilePropsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(174, 336);
			this.Controls.Add(this.TilePropPanel);
			this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)(((WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft) 
				| WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight)));
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.HideOnClose = true;
			this.Name = "TilePropsForm";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockRight;
			this.TabText = "Tile Properties";
			this.Text = "Tile Properties";
			this.Enter += new System.EventHandler(this.OnFocusEnter);
			this.TilePropPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.SolidModSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.WindSpeedSpin)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Changes the enabled state of fields based on the tile type.
		/// </summary>
		private void OnChangeTileType(object sender, System.EventArgs e)
		{
			// Disables every shape field, then enables only those the chosen type reads: angle and
			// corner for Rounded Corner, quads for Solid Quads and direction for Stairs.
			AngleCombo.Enabled = false;
			SolidCornerCombo.Enabled = false;
			StairDirCombo.Enabled = false;
			SolidQuadCombo.Enabled = false;
			if (SolidityCombo.SelectedIndex == 2)
			{
				AngleCombo.Enabled = true;
				SolidCornerCombo.Enabled = true;
			}
			else if (SolidityCombo.SelectedIndex == 3)
				SolidQuadCombo.Enabled = true;
			else if (SolidityCombo.SelectedIndex == 4)
				StairDirCombo.Enabled = true;
			OnChangeSwatch(sender, e);
		}

		/// <summary>
		/// Regenerates the tile data.
		/// </summary>
		private void OnChangeSwatch(object sender, System.EventArgs e)
		{
			if (!bNoUpdate)
			{
				// The defaults written below raise their own change events. Those events return
				// early here, and the final OR then reads the new values.
				bNoUpdate = true;
				// set the property field
				if (SolidityCombo.SelectedIndex == 0)
				{
					nTilePropSwatch = 0;
					// Defaults are applied only when the type combo itself changed, so edits to
					// other fields keep the user's Solidity Mod and Z plane.
					if (sender == SolidityCombo)
					{
						SolidModSpin.Value = 0;
						ZPlaneCombo.SelectedIndex = 1;
					}
				}
				else if (SolidityCombo.SelectedIndex == 1)
				{
					nTilePropSwatch = 4;
					if (sender == SolidityCombo)
					{
						SolidModSpin.Value = 0;
						ZPlaneCombo.SelectedIndex = 1;
					}
				}
				else if (SolidityCombo.SelectedIndex == 2)
				{
					// Type bits are ((angle code << 2 | (3 - corner)) + 2) << 2. For example,
					// angle 22 (code 2) with corner NW (index 0) gives ((8 | 3) + 2) << 2 = 0x34.
					nTilePropSwatch = (uint)(((uint)nAngles[AngleCombo.SelectedIndex] << 2 | (uint)(3-SolidCornerCombo.SelectedIndex)) + 2) << 2;
					if (sender == SolidityCombo)
					{
						// Angle code 0, the 45 entry, gets Solidity Mod 0 and plane 1; the other
						// angles get mod 1 and plane 0.
						if (nAngles[AngleCombo.SelectedIndex] > 0)
						{
							SolidModSpin.Value = 1;
							ZPlaneCombo.SelectedIndex = 0;
						}
						else
						{
							SolidModSpin.Value = 0;
							ZPlaneCombo.SelectedIndex = 1;
						}
					}
				}
				else if (SolidityCombo.SelectedIndex == 3)
				{
					// The mask keeps only the type byte. Bit 19 of entries 6 to 11 reaches the
					// word through SolidModSpin, which is set to 1 for those entries only.
					nTilePropSwatch = nSolidQuads[SolidQuadCombo.SelectedIndex] & 0xFF;
					if (sender == SolidityCombo)
					{
						SolidModSpin.Value = SolidQuadCombo.SelectedIndex < 6 ? 0 : 1;
						ZPlaneCombo.SelectedIndex = 0;
					}
					else if (sender == SolidQuadCombo)
					{
						if (SolidQuadCombo.SelectedIndex < 6)
						{
							SolidModSpin.Value = 0;
						}
						else
						{
							SolidModSpin.Value = 1;
							ZPlaneCombo.SelectedIndex = 0;
						}
					}
				}
				else if (SolidityCombo.SelectedIndex == 4)
				{
					// Gives 0x58 for SW to NE and 0x5C for SE to NW.
					nTilePropSwatch = (uint)(0x58 | (StairDirCombo.SelectedIndex << 2));
				}
				else if (SolidityCombo.SelectedIndex == 5)
				{
					nTilePropSwatch = 0x78;
				}
				// The fields are ORed above the type bits: wind direction in bits 8-9, wind speed
				// in 10-11, battle in 15, Z plane in 16-17, Solidity Mod in 19-20 and Z plane
				// neutral in 21. Both spin boxes cap at 3, so each fills only its two bits.
				nTilePropSwatch |= (uint)((ZPlaneNeutCombo.SelectedIndex << 21) |
					((byte)(SolidModSpin.Value)) << 19 |
					(ZPlaneCombo.SelectedIndex << 16) |
					(WindDirCombo.SelectedIndex << 8) |
					((int)WindSpeedSpin.Value << 10) |
					(BattleCombo.SelectedIndex << 15));
				// Door is bit 12, Unknown 1.20 bit 13, sprite over L1 bit 14, Z plane solidity bit
				// 18, sprite over L2 bit 22 and NPC bit 23. Bits 0 and 1 are never set.
				nTilePropSwatch |= (uint)((DoorCombo.SelectedIndex << 12) |
					(Unk120Combo.SelectedIndex << 13) |
					(NPCCombo.SelectedIndex << 23) |
					(SprOverL1Combo.SelectedIndex << 14) |
					(SprOverL2Combo.SelectedIndex << 22) |
					(ZPlaneSolidityCombo.SelectedIndex << 18));
				bNoUpdate = false;
			}
		}

		/// <summary>
		/// Sets the fields of the tile type from the current tile data.
		/// </summary>
		public void DecodeSwatch()
		{
			// The flag is held for the whole decode. Setting the type still runs OnChangeTileType
			// to update which fields are enabled, but it doesn't rebuild the word.
			bNoUpdate = true;
			WindDirCombo.SelectedIndex = ((int)nTilePropSwatch & 0x300) >> 8;
			WindSpeedSpin.Value = (int)((nTilePropSwatch & 0xC00) >> 10);
			ZPlaneCombo.SelectedIndex = ((int)nTilePropSwatch & 0x30000) >> 16;
			ZPlaneNeutCombo.SelectedIndex = ((int)nTilePropSwatch & 0x200000) >> 21;
			ZPlaneSolidityCombo.SelectedIndex = (((int)nTilePropSwatch & 0x40000) >> 18);
			SolidModSpin.Value = ((int)nTilePropSwatch & 0x180000) >> 19;
			BattleCombo.SelectedIndex = ((int)nTilePropSwatch & 0x8000) >> 15;
			NPCCombo.SelectedIndex = ((int)nTilePropSwatch & 0x800000) >> 23;
			SprOverL1Combo.SelectedIndex = ((int)nTilePropSwatch & 0x4000) >> 14;
			SprOverL2Combo.SelectedIndex = (((int)nTilePropSwatch & 0x400000) >> 22);
			DoorCombo.SelectedIndex = ((int)nTilePropSwatch & 0x1000) >> 12;
			Unk120Combo.SelectedIndex = ((int)nTilePropSwatch & 0x2000) >> 13;
			// Bits 2-7 pick the type by range: 0, 4, 0x08-0x54 rounded corner, 0x58-0x5C stairs,
			// 0x60-0x74 quads and 0x78 ladder. Anything above 0x78 shows as Walkable.
			uint nProp = nTilePropSwatch & 0xFC;
			if (nProp == 0x0)
			{
				SolidityCombo.SelectedIndex = 0;
			}
			else if (nProp == 0x4)
			{
				// Code 4 shows as Walkable when bit 19 (Solidity Mod) or bit 21 (Z plane neutral)
				// is set.
				if ((nTilePropSwatch & 0x280000) > 0)
					SolidityCombo.SelectedIndex = 0;
				else
					SolidityCombo.SelectedIndex = 1;
			}
			else if (nProp < 0x58)
			{
				SolidityCombo.SelectedIndex = 2;
				// Reverses the encoding to leave the angle code in bits 2-3 and the stored corner
				// in bits 0-1. For 0x34, this gives 13, then 11, so the corner bits are 3.
				nProp = nProp >> 2;
				nProp -= 2;
				SolidCornerCombo.SelectedIndex = (int)(nProp & 3);
				// The corner bits are turned into 3 minus their value only when bit 19 is set.
				if ((nTilePropSwatch & 0x80000) == 0x80000)
				{
					SolidCornerCombo.SelectedIndex = 3-SolidCornerCombo.SelectedIndex;
				}
				nProp = nProp >> 2;
				// Raw codes 0x48 to 0x54 leave 4 here and are shown as angle code 3.
				if (nProp == 4)
				{
					nProp = 3;
				}
				for (int i = 0; i < 4; i++)
					if (nAngles[i] == (nProp & 3))
					{
						AngleCombo.SelectedIndex = i;
						break;
					}
			}
			else if (nProp < 0x60)
			{
				SolidityCombo.SelectedIndex = 4;
				// 0x58 >> 2 is 22, so 0x58 gives index 0 and 0x5C gives index 1.
				StairDirCombo.SelectedIndex = (int)(nProp >> 2) - 22;
			}
			else if (nProp < 0x78)
			{
				SolidityCombo.SelectedIndex = 3;
				// Selects the table entry equal to the type byte and bit 19. If no entry matches,
				// SolidQuadCombo keeps its previous selection.
				nProp = nTilePropSwatch & 0x800FC;
				for (int i = 0; i < 12; i++)
					if (nSolidQuads[i] ==  nProp)
					{
						SolidQuadCombo.SelectedIndex = i;
						break;
					}
			}
			else if (nProp == 0x78)
			{
				SolidityCombo.SelectedIndex = 5;
			}
			else
			{
				SolidityCombo.SelectedIndex = 0;
			}
			bNoUpdate = false;
		}

		/// <summary>
		/// Switches the open location windows to the properties display mode.
		/// </summary>
		private void OnFocusEnter(object sender, System.EventArgs e)
		{
			// Each LocationForm child of the main MDI form is switched to properties mode; other
			// child forms are skipped.
			for (int i = 0; i < MForm.MdiChildren.Length; i++)
			{
				Form ChildForm = MForm.MdiChildren[i];
				if (ChildForm.GetType() == typeof(LocationForm))
				{
					((LocationForm)ChildForm).SetDisplayMode(DisplayMode.Props);
				}
			}
		}
	}
}
