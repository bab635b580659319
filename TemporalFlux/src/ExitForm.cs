/*
 * Edits the exits of the location selected in the location properties panel, which are stored as
 * 7-byte records in GlobalState.SaveRec[(int)RecType.LocExits][0].LocalRec[location].nData, with the exit count kept
 * as nDataSize / 7. LocationFocusEnter loads the count and the first exit. OnChangeExit unpacks
 * the selected record into the controls while bNoUpdate is set, so the change handlers do not
 * write those values back. Each handler packs its own field into the record and sets bModified,
 * and the source-side handlers also redraw the active LocationForm's tile map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;
using FluxShared;
using GGRLib;

namespace Temporal_Flux {
	/// <summary>
	/// A dockable editor panel for the exits of one location. Every handler finds its record
	/// through two indexes: the current GlobalState.LocPropForm.LocationCombo selection and
	/// ExitSpin.Value times 7. Those two controls must therefore still point at the record that was
	/// last loaded. Clicking the blue Destination label jumps to the exit's target, either a
	/// location or an overworld. Entering the panel switches open location windows to their exit
	/// display.
	/// </summary>
	class ExitForm : DockContent {
		/// <summary>
		/// The main window passed to the constructor. It supplies ActiveMdiChild for redraws,
		/// MdiChildren for the display switch, and OWPropForm and OnOverworldWin for overworld
		/// jumps.
		/// </summary>
		private MDIForm MForm;
		/// <summary>
		/// While true, every change handler skips writing to the record. OnChangeExit sets it while
		/// it fills the controls.
		/// </summary>
		public bool bNoUpdate;
		/// <summary>
		/// Set only inside LocationFocusEnter, so OnChangeTotal still resizes the data and
		/// ExitSpin's range but neither sets bModified nor redraws.
		/// </summary>
		private bool bLocChange;

		private System.ComponentModel.Container components = null;

		private Label label14;
		/// <summary>
		/// Hexadecimal count from 0 to 128. Times 7 it becomes nDataSize, so the largest count
		/// stores 896, which fits the ushort cast in OnChangeTotal.
		/// </summary>
		public NumericUpDown TotalExitsSpin;
		private Label label1;
		private Label label7;
		/// <summary>
		/// The designer maximum of 15 is replaced by OnChangeTotal with count - 1, so the valid
		/// range follows the location's exit count.
		/// </summary>
		public NumericUpDown ExitSpin;
		public NumericUpDown SrcYSpin;
		public NumericUpDown SrcXSpin;
		private Label label2;
		/// <summary>
		/// Range 1 to 64. It is stored as width - 1, so 64 becomes 63 and still fits in bits 0-6
		/// without reaching the vertical bit.
		/// </summary>
		public NumericUpDown WidthSpin;
		private Label label3;
		private Label label4;
		private Label label5;
		public NumericUpDown DestYSpin;
		public NumericUpDown DestXSpin;
		public FlatCombo VerticalCombo;
		private Label label21;
		private Label label25;
		public FlatCombo FacingCombo;
		private Label label8;
		private Label label9;
		private Label sLocationCat;
		private Label label10;
		private Label label11;
		public Panel ExitPanel;
		public FlatCombo HalfLeftCombo;
		public FlatCombo HalfUpCombo;
		/// <summary>
		/// The selected index is the 9-bit destination value itself, so the item order must match
		/// the destination numbering.
		/// </summary>
		public FlatCombo DestCombo;
		private Label label6;

		/// <summary>
		/// MForm is assigned only after InitializeComponent has attached the handlers. Any handler
		/// that uses MForm must not run before this point.
		/// </summary>
		public ExitForm(MDIForm CallingForm) {
			InitializeComponent();
			MForm = CallingForm;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.TotalExitsSpin = new System.Windows.Forms.NumericUpDown();
			this.label14 = new System.Windows.Forms.Label();
			this.ExitSpin = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.SrcYSpin = new System.Windows.Forms.NumericUpDown();
			this.SrcXSpin = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.WidthSpin = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.DestYSpin = new System.Windows.Forms.NumericUpDown();
			this.DestXSpin = new System.Windows.Forms.NumericUpDown();
			this.VerticalCombo = new GGRLib.FlatCombo();
			this.label21 = new System.Windows.Forms.Label();
			this.label25 = new System.Windows.Forms.Label();
			this.FacingCombo = new GGRLib.FlatCombo();
			this.HalfLeftCombo = new GGRLib.FlatCombo();
			this.label8 = new System.Windows.Forms.Label();
			this.HalfUpCombo = new GGRLib.FlatCombo();
			this.label9 = new System.Windows.Forms.Label();
			this.ExitPanel = new System.Windows.Forms.Panel();
			this.DestCombo = new GGRLib.FlatCombo();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.sLocationCat = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.TotalExitsSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ExitSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.SrcYSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.SrcXSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.WidthSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DestYSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DestXSpin)).BeginInit();
			this.ExitPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// TotalExitsSpin
			// 
			this.TotalExitsSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TotalExitsSpin.Hexadecimal = true;
			this.TotalExitsSpin.Location = new System.Drawing.Point(85, 22);
			this.TotalExitsSpin.Maximum = new decimal(new int[] {
            128,
            0,
            0,
            0});
			this.TotalExitsSpin.Name = "TotalExitsSpin";
			this.TotalExitsSpin.Size = new System.Drawing.Size(81, 17);
			this.TotalExitsSpin.TabIndex = 39;
			this.TotalExitsSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.TotalExitsSpin.ValueChanged += new System.EventHandler(this.OnChangeTotal);
			// 
			// label14
			// 
			this.label14.BackColor = System.Drawing.SystemColors.Window;
			this.label14.Location = new System.Drawing.Point(5, 22);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(78, 17);
			this.label14.TabIndex = 40;
			this.label14.Text = "Total Exits";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ExitSpin
			// 
			this.ExitSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ExitSpin.Hexadecimal = true;
			this.ExitSpin.Location = new System.Drawing.Point(85, 41);
			this.ExitSpin.Maximum = new decimal(new int[] {
            15,
            0,
            0,
            0});
			this.ExitSpin.Name = "ExitSpin";
			this.ExitSpin.Size = new System.Drawing.Size(81, 17);
			this.ExitSpin.TabIndex = 41;
			this.ExitSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.ExitSpin.ValueChanged += new System.EventHandler(this.OnChangeExit);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(5, 41);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(78, 17);
			this.label1.TabIndex = 42;
			this.label1.Text = "Exit";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label7
			// 
			this.label7.BackColor = System.Drawing.SystemColors.Window;
			this.label7.Location = new System.Drawing.Point(5, 78);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(78, 17);
			this.label7.TabIndex = 46;
			this.label7.Text = "X";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.SystemColors.Window;
			this.label6.Location = new System.Drawing.Point(5, 97);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(78, 17);
			this.label6.TabIndex = 45;
			this.label6.Text = "Y";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SrcYSpin
			// 
			this.SrcYSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.SrcYSpin.Hexadecimal = true;
			this.SrcYSpin.Location = new System.Drawing.Point(85, 97);
			this.SrcYSpin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.SrcYSpin.Name = "SrcYSpin";
			this.SrcYSpin.Size = new System.Drawing.Size(81, 17);
			this.SrcYSpin.TabIndex = 44;
			this.SrcYSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.SrcYSpin.ValueChanged += new System.EventHandler(this.OnChangeSrcY);
			// 
			// SrcXSpin
			// 
			this.SrcXSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.SrcXSpin.Hexadecimal = true;
			this.SrcXSpin.Location = new System.Drawing.Point(85, 78);
			this.SrcXSpin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.SrcXSpin.Name = "SrcXSpin";
			this.SrcXSpin.Size = new System.Drawing.Size(81, 17);
			this.SrcXSpin.TabIndex = 43;
			this.SrcXSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.SrcXSpin.ValueChanged += new System.EventHandler(this.OnChangeSrcX);
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Location = new System.Drawing.Point(5, 116);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(78, 17);
			this.label2.TabIndex = 48;
			this.label2.Text = "Width";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// WidthSpin
			// 
			this.WidthSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.WidthSpin.Hexadecimal = true;
			this.WidthSpin.Location = new System.Drawing.Point(85, 116);
			this.WidthSpin.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
			this.WidthSpin.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.WidthSpin.Name = "WidthSpin";
			this.WidthSpin.Size = new System.Drawing.Size(81, 17);
			this.WidthSpin.TabIndex = 47;
			this.WidthSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.WidthSpin.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.WidthSpin.ValueChanged += new System.EventHandler(this.OnChangeWidth);
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.SystemColors.Window;
			this.label3.ForeColor = System.Drawing.Color.Blue;
			this.label3.Location = new System.Drawing.Point(5, 172);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(78, 17);
			this.label3.TabIndex = 50;
			this.label3.Text = "Destination";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label3.Click += new System.EventHandler(this.OnGoToDestination);
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.SystemColors.Window;
			this.label4.Location = new System.Drawing.Point(5, 191);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(78, 17);
			this.label4.TabIndex = 54;
			this.label4.Text = "X";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.SystemColors.Window;
			this.label5.Location = new System.Drawing.Point(5, 229);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(78, 17);
			this.label5.TabIndex = 53;
			this.label5.Text = "Y";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DestYSpin
			// 
			this.DestYSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.DestYSpin.Hexadecimal = true;
			this.DestYSpin.Location = new System.Drawing.Point(85, 229);
			this.DestYSpin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.DestYSpin.Name = "DestYSpin";
			this.DestYSpin.Size = new System.Drawing.Size(81, 17);
			this.DestYSpin.TabIndex = 52;
			this.DestYSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.DestYSpin.ValueChanged += new System.EventHandler(this.OnChangeDestY);
			// 
			// DestXSpin
			// 
			this.DestXSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.DestXSpin.Hexadecimal = true;
			this.DestXSpin.Location = new System.Drawing.Point(85, 191);
			this.DestXSpin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.DestXSpin.Name = "DestXSpin";
			this.DestXSpin.Size = new System.Drawing.Size(81, 17);
			this.DestXSpin.TabIndex = 51;
			this.DestXSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.DestXSpin.ValueChanged += new System.EventHandler(this.OnChangeDestX);
			// 
			// VerticalCombo
			// 
			this.VerticalCombo.DropDownWidth = 96;
			this.VerticalCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.VerticalCombo.ItemHeight = 13;
			this.VerticalCombo.Items.AddRange(new object[] {
            "False",
            "True"});
			this.VerticalCombo.Location = new System.Drawing.Point(83, 133);
			this.VerticalCombo.Name = "VerticalCombo";
			this.VerticalCombo.Size = new System.Drawing.Size(85, 21);
			this.VerticalCombo.TabIndex = 61;
			this.VerticalCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeWidth);
			// 
			// label21
			// 
			this.label21.BackColor = System.Drawing.SystemColors.Window;
			this.label21.Location = new System.Drawing.Point(5, 135);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(78, 17);
			this.label21.TabIndex = 60;
			this.label21.Text = "Vertical";
			this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label25
			// 
			this.label25.BackColor = System.Drawing.SystemColors.Window;
			this.label25.Location = new System.Drawing.Point(5, 267);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(78, 17);
			this.label25.TabIndex = 62;
			this.label25.Text = "Facing";
			this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// FacingCombo
			// 
			this.FacingCombo.DropDownWidth = 96;
			this.FacingCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FacingCombo.ItemHeight = 13;
			this.FacingCombo.Items.AddRange(new object[] {
            "Up",
            "Down",
            "Left",
            "Right"});
			this.FacingCombo.Location = new System.Drawing.Point(83, 265);
			this.FacingCombo.Name = "FacingCombo";
			this.FacingCombo.Size = new System.Drawing.Size(85, 21);
			this.FacingCombo.TabIndex = 63;
			this.FacingCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeDest);
			// 
			// HalfLeftCombo
			// 
			this.HalfLeftCombo.DropDownWidth = 96;
			this.HalfLeftCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.HalfLeftCombo.ItemHeight = 13;
			this.HalfLeftCombo.Items.AddRange(new object[] {
            "False",
            "True"});
			this.HalfLeftCombo.Location = new System.Drawing.Point(83, 208);
			this.HalfLeftCombo.Name = "HalfLeftCombo";
			this.HalfLeftCombo.Size = new System.Drawing.Size(85, 21);
			this.HalfLeftCombo.TabIndex = 65;
			this.HalfLeftCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeDest);
			// 
			// label8
			// 
			this.label8.BackColor = System.Drawing.SystemColors.Window;
			this.label8.Location = new System.Drawing.Point(5, 210);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(78, 17);
			this.label8.TabIndex = 64;
			this.label8.Text = "Half Tile Left";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// HalfUpCombo
			// 
			this.HalfUpCombo.DropDownWidth = 96;
			this.HalfUpCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.HalfUpCombo.ItemHeight = 13;
			this.HalfUpCombo.Items.AddRange(new object[] {
            "False",
            "True"});
			this.HalfUpCombo.Location = new System.Drawing.Point(83, 246);
			this.HalfUpCombo.Name = "HalfUpCombo";
			this.HalfUpCombo.Size = new System.Drawing.Size(85, 21);
			this.HalfUpCombo.TabIndex = 67;
			this.HalfUpCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeDest);
			// 
			// label9
			// 
			this.label9.BackColor = System.Drawing.SystemColors.Window;
			this.label9.Location = new System.Drawing.Point(5, 248);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(78, 17);
			this.label9.TabIndex = 66;
			this.label9.Text = "Half Tile Up";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ExitPanel
			// 
			this.ExitPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ExitPanel.Controls.Add(this.DestCombo);
			this.ExitPanel.Controls.Add(this.label11);
			this.ExitPanel.Controls.Add(this.label10);
			this.ExitPanel.Controls.Add(this.sLocationCat);
			this.ExitPanel.Controls.Add(this.TotalExitsSpin);
			this.ExitPanel.Controls.Add(this.label14);
			this.ExitPanel.Controls.Add(this.ExitSpin);
			this.ExitPanel.Controls.Add(this.label1);
			this.ExitPanel.Controls.Add(this.label7);
			this.ExitPanel.Controls.Add(this.label6);
			this.ExitPanel.Controls.Add(this.SrcYSpin);
			this.ExitPanel.Controls.Add(this.SrcXSpin);
			this.ExitPanel.Controls.Add(this.label2);
			this.ExitPanel.Controls.Add(this.WidthSpin);
			this.ExitPanel.Controls.Add(this.label3);
			this.ExitPanel.Controls.Add(this.label4);
			this.ExitPanel.Controls.Add(this.label5);
			this.ExitPanel.Controls.Add(this.DestYSpin);
			this.ExitPanel.Controls.Add(this.DestXSpin);
			this.ExitPanel.Controls.Add(this.VerticalCombo);
			this.ExitPanel.Controls.Add(this.label21);
			this.ExitPanel.Controls.Add(this.label25);
			this.ExitPanel.Controls.Add(this.FacingCombo);
			this.ExitPanel.Controls.Add(this.HalfLeftCombo);
			this.ExitPanel.Controls.Add(this.label8);
			this.ExitPanel.Controls.Add(this.HalfUpCombo);
			this.ExitPanel.Controls.Add(this.label9);
			this.ExitPanel.Enabled = false;
			this.ExitPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ExitPanel.Location = new System.Drawing.Point(1, 1);
			this.ExitPanel.Name = "ExitPanel";
			this.ExitPanel.Size = new System.Drawing.Size(172, 291);
			this.ExitPanel.TabIndex = 68;
			// 
			// DestCombo
			// 
			this.DestCombo.DropDownWidth = 350;
			this.DestCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DestCombo.ItemHeight = 13;
			this.DestCombo.Location = new System.Drawing.Point(83, 170);
			this.DestCombo.Name = "DestCombo";
			this.DestCombo.Size = new System.Drawing.Size(85, 21);
			this.DestCombo.TabIndex = 71;
			this.DestCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeDest);
			// 
			// label11
			// 
			this.label11.BackColor = System.Drawing.SystemColors.Control;
			this.label11.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label11.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.label11.Location = new System.Drawing.Point(5, 154);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(155, 17);
			this.label11.TabIndex = 70;
			this.label11.Text = "Destination";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label10
			// 
			this.label10.BackColor = System.Drawing.SystemColors.Control;
			this.label10.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label10.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.label10.Location = new System.Drawing.Point(5, 60);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(51, 17);
			this.label10.TabIndex = 69;
			this.label10.Text = "Source";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// sLocationCat
			// 
			this.sLocationCat.BackColor = System.Drawing.SystemColors.Control;
			this.sLocationCat.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.sLocationCat.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.sLocationCat.Location = new System.Drawing.Point(5, 4);
			this.sLocationCat.Name = "sLocationCat";
			this.sLocationCat.Size = new System.Drawing.Size(155, 17);
			this.sLocationCat.TabIndex = 68;
			this.sLocationCat.Text = "Exit";
			this.sLocationCat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ExitForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(174, 294);
			this.Controls.Add(this.ExitPanel);
			this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)(((WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft) 
            | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight)));
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.HideOnClose = true;
			this.Name = "ExitForm";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockLeft;
			this.TabText = "Exits";
			this.Text = "Exits";
			this.Enter += new System.EventHandler(OnFocusEnter);
			((System.ComponentModel.ISupportInitialize)(this.TotalExitsSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ExitSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.SrcYSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.SrcXSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.WidthSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DestYSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DestXSpin)).EndInit();
			this.ExitPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Raised by a click on the Destination label. It follows DestCombo's current selection,
		/// not the stored bytes, although the two match unless an edit was skipped.
		/// </summary>
		private void OnGoToDestination(object sender, System.EventArgs e) {
			// Selections from 496 through 503 go to the overworld view; index & 7 picks the
			// overworld, so 498 becomes 2. Any other index selects that location.
			if(this.DestCombo.SelectedIndex < 496 || this.DestCombo.SelectedIndex > 503)
				GlobalState.LocPropForm.LocationCombo.SelectedIndex = this.DestCombo.SelectedIndex;
			else {
				this.MForm.OWPropForm.OverworldCombo.SelectedIndex = ((this.DestCombo.SelectedIndex) & 7);
				// Runs after OverworldCombo is set, so the overworld chosen from the destination
				// is already selected when this is called.
				this.MForm.OnOverworldWin(sender, e);
			}
		}
		/// <summary>
		/// The caller must already have selected the location in LocPropForm.LocationCombo, because
		/// every read and write here uses that index.
		/// </summary>
		public void LocationFocusEnter(MapForm LocForm) {
			bLocChange = true;
			// A 21-byte block gives 3 exits. OnChangeTotal stores nDataSize back as a multiple of 7
			// and bounds ExitSpin; it is called explicitly too, as ValueChanged does not fire when
			// the count is unchanged.
			this.TotalExitsSpin.Value = GlobalState.SaveRec[(int)RecType.LocExits][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nDataSize / 7;
			OnChangeTotal(null, EventArgs.Empty);
			this.ExitSpin.Value = 0;
			// ValueChanged does not fire if ExitSpin was already 0, so the record is reloaded by
			// an explicit call.
			OnChangeExit(null, EventArgs.Empty);
			// Cleared only after both loads. Clearing it earlier would let OnChangeTotal set
			// bModified and redraw just because a location was opened.
			bLocChange = false;
		}
		private void OnChangeExit(object sender, System.EventArgs e) {
			// Set first because each assignment below fires that control's change handler. Without
			// it, setting DestCombo would rewrite byte 4 using the previous exit's facing and
			// half-tile values.
			bNoUpdate = true;
			byte[] ExitData = GlobalState.SaveRec[(int)RecType.LocExits][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData;
			// The record layout is: byte 0 source X, byte 1 source Y, byte 2 width-1 in bits 0-6
			// with the vertical flag in bit 7, bytes 3-4 destination, byte 5 destination X, byte 6
			// destination Y.
			int nOff = (int)ExitSpin.Value * 7;
			// Exit 2 gives nOff 14, so its record is bytes 14 through 20.
			SrcXSpin.Value = ExitData[nOff];
			SrcYSpin.Value = ExitData[nOff + 1];
			// Byte 2 = 0x83 gives width 4 and vertical True.
			WidthSpin.Value = (ExitData[nOff + 2] & 0x7F) + 1;
			VerticalCombo.SelectedIndex = (ExitData[nOff + 2] & 0x80) >> 7;
			// The destination is 9 bits: byte 3 plus bit 0 of byte 4. For example, 0x05 and 0x01
			// give 261.
			DestCombo.SelectedIndex = ExitData[nOff + 3] | (ExitData[nOff + 4] & 1) << 8;
			DestXSpin.Value = ExitData[nOff + 5];
			DestYSpin.Value = ExitData[nOff + 6];
			// Byte 4 bits 1-2 hold the facing (0-3 in Up, Down, Left, Right order), bit 3 holds
			// half tile left, and bit 4 holds half tile up.
			FacingCombo.SelectedIndex = (ExitData[nOff + 4] & 6) >> 1;
			HalfLeftCombo.SelectedIndex = (ExitData[nOff + 4] & 8) >> 3;
			HalfUpCombo.SelectedIndex = (ExitData[nOff + 4] & 0x10) >> 4;
			// Cleared last so that later edits by the user are written back.
			bNoUpdate = false;			
		}
		private void OnChangeTotal(object sender, System.EventArgs e) {
			if(!bNoUpdate) {
				// Only nDataSize changes here. For example, 3 exits store 21 and set ExitSpin's
				// maximum to 2.
				GlobalState.SaveRec[(int)RecType.LocExits][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nDataSize = (ushort)(TotalExitsSpin.Value * 7);
				// With zero exits the maximum stays 0, so ExitSpin can only show index 0.
				if(TotalExitsSpin.Value == 0)
					ExitSpin.Maximum = 0;
				else
					ExitSpin.Maximum = TotalExitsSpin.Value - 1;
				if(!bLocChange) {
					GlobalState.SaveRec[(int)RecType.LocExits][0].bModified = true;
					((LocationForm)this.MForm.ActiveMdiChild).TileMap.RestoreMap();
				}
			}
		}
		private void OnChangeSrcX(object sender, System.EventArgs e) {
			if(!bNoUpdate) {
				// Writes byte 0 of the selected exit, then redraws the active location's tile map
				// like the other source-side handlers.
				GlobalState.SaveRec[(int)RecType.LocExits][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData[(int)ExitSpin.Value * 7] = (byte)SrcXSpin.Value;
				GlobalState.SaveRec[(int)RecType.LocExits][0].bModified = true;
				((LocationForm)this.MForm.ActiveMdiChild).TileMap.RestoreMap();
			}
		}
		private void OnChangeSrcY(object sender, System.EventArgs e) {
			if(!bNoUpdate) {
				GlobalState.SaveRec[(int)RecType.LocExits][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData[(int)ExitSpin.Value * 7 + 1] = (byte)SrcYSpin.Value;
				GlobalState.SaveRec[(int)RecType.LocExits][0].bModified = true;
				((LocationForm)this.MForm.ActiveMdiChild).TileMap.RestoreMap();
			}
		}
		/// <summary>
		/// Shared by WidthSpin and VerticalCombo. Either change rebuilds the whole of byte 2 from
		/// both controls' current values.
		/// </summary>
		private void OnChangeWidth(object sender, System.EventArgs e) {
			if(!bNoUpdate) {
				// VerticalCombo shares this handler because both values live in byte 2. Width 4
				// with vertical True packs as 3 | 0x80 = 0x83.
				GlobalState.SaveRec[(int)RecType.LocExits][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData[(int)ExitSpin.Value * 7 + 2] = (byte)(((byte)(WidthSpin.Value - 1)) | (VerticalCombo.SelectedIndex << 7));
				GlobalState.SaveRec[(int)RecType.LocExits][0].bModified = true;
				((LocationForm)this.MForm.ActiveMdiChild).TileMap.RestoreMap();
			}
		}
		/// <summary>
		/// Shared by DestCombo, FacingCombo, HalfLeftCombo and HalfUpCombo. Bytes 3 and 4 are
		/// always rewritten together, and bits 5-7 of byte 4 always come out as 0.
		/// </summary>
		private void OnChangeDest(object sender, System.EventArgs e) {
			if(!bNoUpdate) {
				// Only the low 8 bits go here, so 261 stores 0x05. Bit 8 is carried into byte 4.
				GlobalState.SaveRec[(int)RecType.LocExits][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData[(int)ExitSpin.Value * 7 + 3] = (byte)(DestCombo.SelectedIndex & 0xFF);
				// Rewrites all of byte 4 from four controls. Destination 261, facing Left (2) and
				// half left True give 1 | 4 | 8 = 0x0D.
				GlobalState.SaveRec[(int)RecType.LocExits][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData[(int)ExitSpin.Value * 7 + 4] = (byte)((DestCombo.SelectedIndex & 0x100) >> 8 | FacingCombo.SelectedIndex << 1 | HalfUpCombo.SelectedIndex << 4 | HalfLeftCombo.SelectedIndex << 3);
				GlobalState.SaveRec[(int)RecType.LocExits][0].bModified = true;
			}
		}
		/// <summary>
		/// Destination edits only mark the data modified and do not redraw the map.
		/// </summary>
		private void OnChangeDestX(object sender, System.EventArgs e) {
			if(!bNoUpdate) {
				// Writes byte 5 of the selected exit.
				GlobalState.SaveRec[(int)RecType.LocExits][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData[(int)ExitSpin.Value * 7 + 5] = (byte)DestXSpin.Value;
				GlobalState.SaveRec[(int)RecType.LocExits][0].bModified = true;
			}
		}
		private void OnChangeDestY(object sender, System.EventArgs e) {
			if(!bNoUpdate) {
				// Writes byte 6 of the selected exit.
				GlobalState.SaveRec[(int)RecType.LocExits][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex].nData[(int)ExitSpin.Value * 7 + 6] = (byte)DestYSpin.Value;
				GlobalState.SaveRec[(int)RecType.LocExits][0].bModified = true;
			}
		}
		/// <summary>
		/// Attached to the form's Enter event. The exact type comparison means subclasses of
		/// LocationForm are not switched.
		/// </summary>
		private void OnFocusEnter(object sender, EventArgs e) {
			foreach(Form ChildForm in this.MForm.MdiChildren) {
				// When this panel gains focus, every open LocationForm switches to the exit
				// display mode.
				if(ChildForm.GetType() == typeof(LocationForm))
					((LocationForm)ChildForm).SetDisplayMode(DisplayMode.Exits);
			}
		}
	}
}
