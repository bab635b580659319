/*
 * Shows and edits the exit data of the overworld selected in MForm.OWPropForm.OverworldCombo,
 * which is held in GlobalState.SaveRec[(int)RecType.OWExit][index].nData. OnChangeExit reads the selected exit,
 * event exit and code pointer into the controls while bNoUpdate is set. Each control's change
 * handler then packs its value back into the same bytes and sets bModified. The record holds an
 * exit count at 0x000 followed by 7-byte exits, an event count at 0x800 followed by 3-byte
 * entries, and a pointer count at 0xA00 followed by 2-byte entries. The total spins also cap their
 * index spins, and count and source edits redraw the active overworld's tile map.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PSVRender;
using GGRLib;
using FluxShared;
using WeifenLuo.WinFormsUI.Docking;

namespace Temporal_Flux 
{
	internal class OWExitForm : DockContent 
	{
		/// <summary>
		/// Main form; gives access to the overworld selector, the active MDI child and the other
		/// panels.
		/// </summary>
		private MDIForm MForm;
		/// <summary>
		/// True while OnChangeExit copies data into the controls, so the change handlers this fires
		/// do not write the same values back into the record.
		/// </summary>
		public bool bNoUpdate;
		private StringForm StrForm;
		private System.ComponentModel.Container components; 
		private Label label14;
		/// <summary>
		/// Its value is the exit count byte at 0x000, and OnChangeTotal keeps ExitSpin's maximum
		/// one below it.
		/// </summary>
		public NumericUpDown TotalExitsSpin;
		private Label label1;
		private Label label7;
		/// <summary>
		/// Its ValueChanged runs OnChangeExit, which reloads every field. Each per-exit write
		/// handler also reads this value to find the exit's bytes, so its current value decides
		/// which exit an edit changes.
		/// </summary>
		public NumericUpDown ExitSpin;
		public NumericUpDown SrcYSpin;
		public NumericUpDown SrcXSpin;
		private Label label3;
		private Label label4;
		private Label label5;
		private Label label6;
		public NumericUpDown DestYSpin;
		public NumericUpDown DestXSpin;
		private Label label21;
		private Label label25;
		public FlatCombo FacingCombo;
		private Label label8;
		private Label label9;
		private Label sLocationCat;
		private Label label10;
		private Label label11;
		private Label label2;
		/// <summary>
		/// Holds every editing control and starts disabled, so none of them take input until the
		/// panel is enabled.
		/// </summary>
		public Panel ExitPanel;
		public FlatCombo HalfLeftCombo;
		public FlatCombo HalfUpCombo;
		public FlatCombo AvailableCombo;
		/// <summary>
		/// Read and written only through SelectedValue, so its items must carry string values that
		/// System.Convert.ToByte accepts in base 16.
		/// </summary>
		public FlatCombo NameCombo;
		/// <summary>
		/// SelectedIndex holds the full nine-bit destination, 0 to 0x1FF. OnGoToDestination reads
		/// the range 0x1F0 to 0x1F7 as overworlds rather than locations.
		/// </summary>
		public FlatCombo DestCombo;
		private Label label12;
		private Label label13;
		public NumericUpDown EventTotalSpin;
		private Label label15;
		public NumericUpDown EventExitSpin;
		private Label label16;
		private Label label17;
		private Label label18;
		public NumericUpDown EventYSpin;
		public NumericUpDown EventXSpin;
		private Label label19;
		public NumericUpDown EventCodeIndexSpin;
		public NumericUpDown PointerTotalSpin;
		private Label label20;
		private Label label22;
		public NumericUpDown PointerSpin;
		private Label label23;
		private Label label24;
		public NumericUpDown AddressSpin;

		/// <summary>
		/// Initializes form
		/// </summary>
		/// <param name="CallingForm">the Main form</param>
		public OWExitForm(MDIForm CallingForm) 
		{
			// Controls must exist before any handler can run, because every handler reads them.
			InitializeComponent();
			MForm = CallingForm;
			// The main form's StrForm is read once here, so it must already exist when this form
			// is built, and a later replacement is not picked up.
			StrForm = MForm.StrForm;
		}

		/// <summary> Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing) 
		{
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Base disposal runs in both cases, after the owned components are released.
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// ExitForm InitializeComponent 
		/// </summary>
		private void InitializeComponent()
		{
			this.TotalExitsSpin = new System.Windows.Forms.NumericUpDown();
			this.label14 = new System.Windows.Forms.Label();
			this.ExitSpin = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.SrcYSpin = new System.Windows.Forms.NumericUpDown();
			this.SrcXSpin = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.DestYSpin = new System.Windows.Forms.NumericUpDown();
			this.DestXSpin = new System.Windows.Forms.NumericUpDown();
			this.AvailableCombo = new GGRLib.FlatCombo();
			this.label21 = new System.Windows.Forms.Label();
			this.label25 = new System.Windows.Forms.Label();
			this.FacingCombo = new GGRLib.FlatCombo();
			this.HalfLeftCombo = new GGRLib.FlatCombo();
			this.label8 = new System.Windows.Forms.Label();
			this.HalfUpCombo = new GGRLib.FlatCombo();
			this.label9 = new System.Windows.Forms.Label();
			this.ExitPanel = new System.Windows.Forms.Panel();
			this.label20 = new System.Windows.Forms.Label();
			this.PointerTotalSpin = new System.Windows.Forms.NumericUpDown();
			this.label22 = new System.Windows.Forms.Label();
			this.PointerSpin = new System.Windows.Forms.NumericUpDown();
			this.label23 = new System.Windows.Forms.Label();
			this.label24 = new System.Windows.Forms.Label();
			this.AddressSpin = new System.Windows.Forms.NumericUpDown();
			this.label19 = new System.Windows.Forms.Label();
			this.EventCodeIndexSpin = new System.Windows.Forms.NumericUpDown();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.EventTotalSpin = new System.Windows.Forms.NumericUpDown();
			this.label15 = new System.Windows.Forms.Label();
			this.EventExitSpin = new System.Windows.Forms.NumericUpDown();
			this.label16 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.EventYSpin = new System.Windows.Forms.NumericUpDown();
			this.EventXSpin = new System.Windows.Forms.NumericUpDown();
			this.DestCombo = new GGRLib.FlatCombo();
			this.NameCombo = new GGRLib.FlatCombo();
			this.label2 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.sLocationCat = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.TotalExitsSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ExitSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.SrcYSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.SrcXSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DestYSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DestXSpin)).BeginInit();
			this.ExitPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PointerTotalSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PointerSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.AddressSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.EventCodeIndexSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.EventTotalSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.EventExitSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.EventYSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.EventXSpin)).BeginInit();
			this.SuspendLayout();
			// 
			// TotalExitsSpin
			// 
			this.TotalExitsSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TotalExitsSpin.Hexadecimal = true;
			this.TotalExitsSpin.Location = new System.Drawing.Point(85, 22);
			this.TotalExitsSpin.Maximum = new decimal(new int[] {
			255,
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
			255,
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
			63,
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
			127,
			0,
			0,
			0});
			this.SrcXSpin.Name = "SrcXSpin";
			this.SrcXSpin.Size = new System.Drawing.Size(81, 17);
			this.SrcXSpin.TabIndex = 43;
			this.SrcXSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.SrcXSpin.ValueChanged += new System.EventHandler(this.OnChangeSrcX);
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
			// AvailableCombo
			// 
			this.AvailableCombo.DropDownWidth = 96;
			this.AvailableCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.AvailableCombo.ItemHeight = 13;
			this.AvailableCombo.Items.AddRange(new object[] {
			"False",
			"True"});
			this.AvailableCombo.Location = new System.Drawing.Point(83, 133);
			this.AvailableCombo.Name = "AvailableCombo";
			this.AvailableCombo.Size = new System.Drawing.Size(85, 21);
			this.AvailableCombo.TabIndex = 61;
			this.AvailableCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSrcX);
			// 
			// label21
			// 
			this.label21.BackColor = System.Drawing.SystemColors.Window;
			this.label21.Location = new System.Drawing.Point(5, 135);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(78, 17);
			this.label21.TabIndex = 60;
			this.label21.Text = "Available";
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
			this.FacingCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
			this.HalfLeftCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
			this.HalfUpCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
			this.ExitPanel.AutoScroll = true;
			this.ExitPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ExitPanel.Controls.Add(this.label20);
			this.ExitPanel.Controls.Add(this.PointerTotalSpin);
			this.ExitPanel.Controls.Add(this.label22);
			this.ExitPanel.Controls.Add(this.PointerSpin);
			this.ExitPanel.Controls.Add(this.label23);
			this.ExitPanel.Controls.Add(this.label24);
			this.ExitPanel.Controls.Add(this.AddressSpin);
			this.ExitPanel.Controls.Add(this.label19);
			this.ExitPanel.Controls.Add(this.EventCodeIndexSpin);
			this.ExitPanel.Controls.Add(this.label12);
			this.ExitPanel.Controls.Add(this.label13);
			this.ExitPanel.Controls.Add(this.EventTotalSpin);
			this.ExitPanel.Controls.Add(this.label15);
			this.ExitPanel.Controls.Add(this.EventExitSpin);
			this.ExitPanel.Controls.Add(this.label16);
			this.ExitPanel.Controls.Add(this.label17);
			this.ExitPanel.Controls.Add(this.label18);
			this.ExitPanel.Controls.Add(this.EventYSpin);
			this.ExitPanel.Controls.Add(this.EventXSpin);
			this.ExitPanel.Controls.Add(this.DestCombo);
			this.ExitPanel.Controls.Add(this.NameCombo);
			this.ExitPanel.Controls.Add(this.label2);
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
			this.ExitPanel.Controls.Add(this.label3);
			this.ExitPanel.Controls.Add(this.label4);
			this.ExitPanel.Controls.Add(this.label5);
			this.ExitPanel.Controls.Add(this.DestYSpin);
			this.ExitPanel.Controls.Add(this.DestXSpin);
			this.ExitPanel.Controls.Add(this.AvailableCombo);
			this.ExitPanel.Controls.Add(this.label21);
			this.ExitPanel.Controls.Add(this.label25);
			this.ExitPanel.Controls.Add(this.FacingCombo);
			this.ExitPanel.Controls.Add(this.HalfLeftCombo);
			this.ExitPanel.Controls.Add(this.label8);
			this.ExitPanel.Controls.Add(this.HalfUpCombo);
			this.ExitPanel.Controls.Add(this.label9);
			this.ExitPanel.Enabled = false;
			this.ExitPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ExitPanel.Location = new System.Drawing.Point(1, 1);
			this.ExitPanel.Name = "ExitPanel";
			this.ExitPanel.Size = new System.Drawing.Size(172, 522);
			this.ExitPanel.TabIndex = 68;
			this.ExitPanel.Resize += new System.EventHandler(this.OnResize);
			// 
			// label20
			// 
			this.label20.BackColor = System.Drawing.SystemColors.Control;
			this.label20.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label20.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.label20.Location = new System.Drawing.Point(5, 442);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(155, 17);
			this.label20.TabIndex = 92;
			this.label20.Text = "Code Pointers";
			this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// PointerTotalSpin
			// 
			this.PointerTotalSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.PointerTotalSpin.Hexadecimal = true;
			this.PointerTotalSpin.Location = new System.Drawing.Point(85, 460);
			this.PointerTotalSpin.Maximum = new decimal(new int[] {
			16,
			0,
			0,
			0});
			this.PointerTotalSpin.Name = "PointerTotalSpin";
			this.PointerTotalSpin.Size = new System.Drawing.Size(81, 17);
			this.PointerTotalSpin.TabIndex = 86;
			this.PointerTotalSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.PointerTotalSpin.ValueChanged += new System.EventHandler(this.OnChangeCodeTotal);
			// 
			// label22
			// 
			this.label22.BackColor = System.Drawing.SystemColors.Window;
			this.label22.Location = new System.Drawing.Point(5, 460);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(78, 17);
			this.label22.TabIndex = 87;
			this.label22.Text = "Total Pointers";
			this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// PointerSpin
			// 
			this.PointerSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.PointerSpin.Hexadecimal = true;
			this.PointerSpin.Location = new System.Drawing.Point(85, 479);
			this.PointerSpin.Maximum = new decimal(new int[] {
			15,
			0,
			0,
			0});
			this.PointerSpin.Name = "PointerSpin";
			this.PointerSpin.Size = new System.Drawing.Size(81, 17);
			this.PointerSpin.TabIndex = 88;
			this.PointerSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.PointerSpin.ValueChanged += new System.EventHandler(this.OnChangeExit);
			// 
			// label23
			// 
			this.label23.BackColor = System.Drawing.SystemColors.Window;
			this.label23.Location = new System.Drawing.Point(5, 479);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(78, 17);
			this.label23.TabIndex = 89;
			this.label23.Text = "Pointer";
			this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label24
			// 
			this.label24.BackColor = System.Drawing.SystemColors.Window;
			this.label24.Location = new System.Drawing.Point(5, 498);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(78, 17);
			this.label24.TabIndex = 91;
			this.label24.Text = "Address";
			this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// AddressSpin
			// 
			this.AddressSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.AddressSpin.Hexadecimal = true;
			this.AddressSpin.Location = new System.Drawing.Point(85, 498);
			this.AddressSpin.Maximum = new decimal(new int[] {
			6000,
			0,
			0,
			0});
			this.AddressSpin.Name = "AddressSpin";
			this.AddressSpin.Size = new System.Drawing.Size(81, 17);
			this.AddressSpin.TabIndex = 90;
			this.AddressSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.AddressSpin.ValueChanged += new System.EventHandler(this.OnChangeAddress);
			// 
			// label19
			// 
			this.label19.BackColor = System.Drawing.SystemColors.Window;
			this.label19.Location = new System.Drawing.Point(5, 411);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(78, 17);
			this.label19.TabIndex = 85;
			this.label19.Text = "Code Index";
			this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// EventCodeIndexSpin
			// 
			this.EventCodeIndexSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.EventCodeIndexSpin.Hexadecimal = true;
			this.EventCodeIndexSpin.Location = new System.Drawing.Point(85, 411);
			this.EventCodeIndexSpin.Maximum = new decimal(new int[] {
			15,
			0,
			0,
			0});
			this.EventCodeIndexSpin.Name = "EventCodeIndexSpin";
			this.EventCodeIndexSpin.Size = new System.Drawing.Size(81, 17);
			this.EventCodeIndexSpin.TabIndex = 84;
			this.EventCodeIndexSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.EventCodeIndexSpin.ValueChanged += new System.EventHandler(this.OnChangeEventData);
			// 
			// label12
			// 
			this.label12.BackColor = System.Drawing.SystemColors.Control;
			this.label12.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label12.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.label12.Location = new System.Drawing.Point(5, 355);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(76, 17);
			this.label12.TabIndex = 83;
			this.label12.Text = "Properties";
			this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label13
			// 
			this.label13.BackColor = System.Drawing.SystemColors.Control;
			this.label13.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label13.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.label13.Location = new System.Drawing.Point(5, 299);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(155, 17);
			this.label13.TabIndex = 82;
			this.label13.Text = "Event Exits";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// EventTotalSpin
			// 
			this.EventTotalSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.EventTotalSpin.Hexadecimal = true;
			this.EventTotalSpin.Location = new System.Drawing.Point(85, 317);
			this.EventTotalSpin.Maximum = new decimal(new int[] {
			16,
			0,
			0,
			0});
			this.EventTotalSpin.Name = "EventTotalSpin";
			this.EventTotalSpin.Size = new System.Drawing.Size(81, 17);
			this.EventTotalSpin.TabIndex = 74;
			this.EventTotalSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.EventTotalSpin.ValueChanged += new System.EventHandler(this.OnChangeEventTotal);
			// 
			// label15
			// 
			this.label15.BackColor = System.Drawing.SystemColors.Window;
			this.label15.Location = new System.Drawing.Point(5, 317);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(78, 17);
			this.label15.TabIndex = 75;
			this.label15.Text = "Total Exits";
			this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// EventExitSpin
			// 
			this.EventExitSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.EventExitSpin.Hexadecimal = true;
			this.EventExitSpin.Location = new System.Drawing.Point(85, 336);
			this.EventExitSpin.Maximum = new decimal(new int[] {
			15,
			0,
			0,
			0});
			this.EventExitSpin.Name = "EventExitSpin";
			this.EventExitSpin.Size = new System.Drawing.Size(81, 17);
			this.EventExitSpin.TabIndex = 76;
			this.EventExitSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.EventExitSpin.ValueChanged += new System.EventHandler(this.OnChangeExit);
			// 
			// label16
			// 
			this.label16.BackColor = System.Drawing.SystemColors.Window;
			this.label16.Location = new System.Drawing.Point(5, 336);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(78, 17);
			this.label16.TabIndex = 77;
			this.label16.Text = "Exit";
			this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label17
			// 
			this.label17.BackColor = System.Drawing.SystemColors.Window;
			this.label17.Location = new System.Drawing.Point(5, 373);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(78, 17);
			this.label17.TabIndex = 81;
			this.label17.Text = "X Coord";
			this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label18
			// 
			this.label18.BackColor = System.Drawing.SystemColors.Window;
			this.label18.Location = new System.Drawing.Point(5, 392);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(78, 17);
			this.label18.TabIndex = 80;
			this.label18.Text = "Y Coord";
			this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// EventYSpin
			// 
			this.EventYSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.EventYSpin.Hexadecimal = true;
			this.EventYSpin.Location = new System.Drawing.Point(85, 392);
			this.EventYSpin.Maximum = new decimal(new int[] {
			63,
			0,
			0,
			0});
			this.EventYSpin.Name = "EventYSpin";
			this.EventYSpin.Size = new System.Drawing.Size(81, 17);
			this.EventYSpin.TabIndex = 79;
			this.EventYSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.EventYSpin.ValueChanged += new System.EventHandler(this.OnChangeEventData);
			// 
			// EventXSpin
			// 
			this.EventXSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.EventXSpin.Hexadecimal = true;
			this.EventXSpin.Location = new System.Drawing.Point(85, 373);
			this.EventXSpin.Maximum = new decimal(new int[] {
			127,
			0,
			0,
			0});
			this.EventXSpin.Name = "EventXSpin";
			this.EventXSpin.Size = new System.Drawing.Size(81, 17);
			this.EventXSpin.TabIndex = 78;
			this.EventXSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.EventXSpin.ValueChanged += new System.EventHandler(this.OnChangeEventData);
			// 
			// DestCombo
			// 
			this.DestCombo.DropDownWidth = 350;
			this.DestCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.DestCombo.ItemHeight = 13;
			this.DestCombo.Location = new System.Drawing.Point(83, 170);
			this.DestCombo.Name = "DestCombo";
			this.DestCombo.Size = new System.Drawing.Size(85, 21);
			this.DestCombo.TabIndex = 73;
			this.DestCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeDest);
			// 
			// NameCombo
			// 
			this.NameCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.NameCombo.DropDownWidth = 150;
			this.NameCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.NameCombo.ItemHeight = 13;
			this.NameCombo.Location = new System.Drawing.Point(83, 114);
			this.NameCombo.Name = "NameCombo";
			this.NameCombo.Size = new System.Drawing.Size(85, 21);
			this.NameCombo.TabIndex = 72;
			this.NameCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeName);
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Location = new System.Drawing.Point(5, 116);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(78, 17);
			this.label2.TabIndex = 71;
			this.label2.Text = "Name";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label11
			// 
			this.label11.BackColor = System.Drawing.SystemColors.Control;
			this.label11.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
			this.label10.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label10.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.label10.Location = new System.Drawing.Point(5, 60);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(76, 17);
			this.label10.TabIndex = 69;
			this.label10.Text = "Source";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// sLocationCat
			// 
			this.sLocationCat.BackColor = System.Drawing.SystemColors.Control;
			this.sLocationCat.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.sLocationCat.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.sLocationCat.Location = new System.Drawing.Point(5, 4);
			this.sLocationCat.Name = "sLocationCat";
			this.sLocationCat.Size = new System.Drawing.Size(155, 17);
			this.sLocationCat.TabIndex = 68;
			this.sLocationCat.Text = "Exit";
			this.sLocationCat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// OWExitForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(175, 527);
			this.Controls.Add(this.ExitPanel);
			this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)(((WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft) 
			| WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight)));
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.HideOnClose = true;
			this.Name = "OWExitForm";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockLeft;
			this.TabText = "OW Exits";
			this.Text = "Overworld Exits";
			this.Resize += new System.EventHandler(this.OnResize);
			this.Enter += new System.EventHandler(this.OnFocusEnter);
			((System.ComponentModel.ISupportInitialize)(this.TotalExitsSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ExitSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.SrcYSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.SrcXSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DestYSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DestXSpin)).EndInit();
			this.ExitPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PointerTotalSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PointerSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.AddressSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.EventCodeIndexSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.EventTotalSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.EventExitSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.EventYSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.EventXSpin)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Runs when the blue Destination label is clicked. It navigates to the destination now
		/// selected in DestCombo, not to the stored record value.
		/// </summary>
		private void OnGoToDestination(object sender, System.EventArgs e)
		{
			if(DestCombo.SelectedIndex >= 0x01f0 && DestCombo.SelectedIndex <= 0x01f7)
			{
				// Destination indices 0x1F0 to 0x1F7 pick an overworld by their low three bits,
				// e.g. 0x1F3 selects overworld 3.
				MForm.OWPropForm.OverworldCombo.SelectedIndex = DestCombo.SelectedIndex & 0x07;
			}
			else
			{
				// Any other destination is treated as a location index and opens the location
				// window on it.
				GlobalState.LocPropForm.LocationCombo.SelectedIndex = DestCombo.SelectedIndex;
				// The location combo is set first so the location window opens on the chosen
				// location.
				MForm.OnLocationWin(sender, e);
			}
		}

		/// <summary>
		/// The record is picked by OverworldCombo's selection rather than by OWForm, so the combo
		/// must already point at that overworld. OWForm is used only to redraw its tile map.
		/// </summary>
		public void OverworldFocusEnter(OverworldForm OWForm) 
		{
			// Setting the totals and resetting the indices to 0 starts the panel on the first
			// exit, event exit and pointer of the newly focused overworld.
			TotalExitsSpin.Value  = (decimal) GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[0x0000];
			ExitSpin.Value        = 0;
			EventTotalSpin.Value  = GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[0x0800];
			EventExitSpin.Value   = 0;
			PointerTotalSpin.Value = GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[0x0a00];
			PointerSpin.Value     = 0;
			// Called explicitly because ValueChanged does not fire when ExitSpin was already 0, so
			// the fields would otherwise keep the previous overworld's data.
			OnChangeExit(null, EventArgs.Empty);
			// Redraws the map of the window passed in, after the fields are loaded.
			OWForm.TileMap.RestoreMap();
		}

		/// <summary>
		/// Handles ValueChanged for ExitSpin, EventExitSpin and PointerSpin. A change to any of the
		/// three indices reloads the exit, event exit and pointer sections together.
		/// </summary>
		private void OnChangeExit(object sender, System.EventArgs e)
		{
			ushort wOffset;
			bNoUpdate = true;
			// Exit n starts at n*7+1, just past the count byte, e.g. exit 2 starts at 15. Its
			// bytes are source X, source Y, name, destination low byte, destination flags,
			// destination X and destination Y.
			wOffset                    = (ushort) ((ExitSpin.Value * 0x07) + 0x1);
			// The 0x7F mask keeps the value within SrcXSpin's maximum of 127. NumericUpDown throws
			// when Value is set above Maximum.
			SrcXSpin.Value             = (decimal) (GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset] & 0x7f);
			// Bit 7 of the source X byte is the availability flag, while the low seven bits are
			// the coordinate.
			AvailableCombo.SelectedIndex = (GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset] & 0x80) >> 7;
			// Masking with 0x3F matches SrcYSpin's maximum of 63.
			SrcYSpin.Value             = (decimal) (GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset + 0x1] & 0x3f);
			// The destination is nine bits: the low byte at +3 plus bit 0 of +4, e.g. 0x34 with
			// 0x01 gives 0x134.
			DestCombo.SelectedIndex    = GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset + 0x3] | ((GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset + 0x4] & 0x1) << 8);
			// DestXSpin and DestYSpin allow up to 255, so any stored byte fits unmasked.
			DestXSpin.Value            = (decimal) GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset + 0x5];
			DestYSpin.Value            = (decimal) GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset + 0x6];
			// The +4 byte also holds the facing in bits 1 and 2, half tile left in bit 3 and half
			// tile up in bit 4.
			FacingCombo.SelectedIndex  = (GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset + 0x4] & 0x6) >> 1;
			HalfLeftCombo.SelectedIndex = (GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset + 0x4] & 0x8) >> 3;
			HalfUpCombo.SelectedIndex  = (GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset + 0x4] & 0x10) >> 4;
			// The name byte is matched through the combo's value as a hex string, so the combo's
			// values must use the same format as SNES.HexStr.
			NameCombo.SelectedValue    = PSVRender.SNES.HexStr(GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset + 0x2]);

			// events
			wOffset                    = (ushort) ((EventExitSpin.Value * 0x03) + 0x801);
			// Event exit n starts at n*3+0x801 and holds X, Y and a code index.
			EventXSpin.Value           = (decimal) GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset];
			EventYSpin.Value           = (decimal) GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset + 0x1];
			EventCodeIndexSpin.Value   = (decimal) GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset + 0x2];

			// event pointers
			wOffset                    = (ushort) ((PointerSpin.Value * 0x02) + 0xa01);
			// Code pointer n starts at n*2+0xA01.
			ushort wValue                 = SNES.GetShort(GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData, wOffset);
			// A stored zero stays zero; any other value is shown with 0x400 removed, e.g. 0x0520
			// shows as 0x120.
			if(wValue != 0)
			{
				wValue -= 0x400;
			}
			AddressSpin.Value          = wValue;
			// Cleared only after every control is filled, so later user edits write through again.
			bNoUpdate = false;
		}

		/// <summary>
		/// Handles only TotalExitsSpin. Writes are skipped while OnChangeExit is loading the
		/// controls.
		/// </summary>
		private void OnChangeTotal(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				if(TotalExitsSpin.Value >= 0x100)
				{
                    GlobalShared.PostStatus("Maximum number of exits reached");
					return;
				}
				// The exit count lives in byte 0 of the record.
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[0] = (byte) TotalExitsSpin.Value;
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].bModified = true;
				if(TotalExitsSpin.Value > 0)
				{
					// Keeps ExitSpin within the existing exits, e.g. a total of 5 allows 0 to 4; a
					// total of 0 still leaves index 0 selectable.
					ExitSpin.Maximum = TotalExitsSpin.Value - 1;
				}
				else
				{
					ExitSpin.Maximum = 0;
				}
				// Uses OWPropForm.ActiveMap rather than a window passed in, so an active overworld
				// map must be set when a count or source edit happens.
				MForm.OWPropForm.ActiveMap.TileMap.RestoreMap();
			}		
		}
		/// <summary>
		/// Shared by SrcXSpin and AvailableCombo. The byte offset is built from ExitSpin's current
		/// value at the time of the edit.
		/// </summary>
		private void OnChangeSrcX(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				// Repacks X and availability into one byte, e.g. X 0x25 marked available gives
				// 0xA5. AvailableCombo also uses this handler, so both parts are always written
				// together.
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[(((byte) ExitSpin.Value) * 0x07) + 0x1] = (byte) ((byte) SrcXSpin.Value | (AvailableCombo.SelectedIndex << 7));
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].bModified = true;
				// Source edits redraw the map, because the exit's position on the map may have
				// moved.
				MForm.OWPropForm.ActiveMap.TileMap.RestoreMap();
			}		
		}
		/// <summary>
		/// Writes the Y spin's value, which is already within 0 to 63, with no other bits merged.
		/// </summary>
		private void OnChangeSrcY(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[(((byte) ExitSpin.Value) * 0x07) + 0x2] = (byte) SrcYSpin.Value;
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].bModified = true;
				MForm.OWPropForm.ActiveMap.TileMap.RestoreMap();
			}		
		}
		/// <summary>
		/// Shared by DestCombo, FacingCombo, HalfLeftCombo and HalfUpCombo. A change to any one of
		/// them rewrites both bytes from all four controls.
		/// </summary>
		private void OnChangeDest(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				// Both destination bytes are rebuilt from all four combos. For example,
				// destination 0x134, facing Left (index 2), half left True and half up False give
				// 0x34 and 1|4|8 = 0x0D. Destination edits do not redraw the map.
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[(((byte) ExitSpin.Value) * 0x07) + 0x4] = (byte) (DestCombo.SelectedIndex & 0x00ff);
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[(((byte) ExitSpin.Value) * 0x07) + 0x5] = (byte) (((DestCombo.SelectedIndex & 0x0100) >> 8) | (FacingCombo.SelectedIndex << 1) | (HalfUpCombo.SelectedIndex << 4) | (HalfLeftCombo.SelectedIndex << 3));
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].bModified = true;
			}		
		}
		/// <summary>
		/// Destination X is stored as a plain byte with no flag bits.
		/// </summary>
		private void OnChangeDestX(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[(((byte) ExitSpin.Value) * 0x07) + 0x6] = (byte) DestXSpin.Value;
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].bModified = true;
			}		
		}
		private void OnChangeDestY(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[(((byte) ExitSpin.Value) * 0x07) + 0x7] = (byte) DestYSpin.Value;
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].bModified = true;
			}		
		}
		
		/// <summary>
		/// NameCombo is a DropDownList, so the value comes only from its own items.
		/// </summary>
		private void OnChangeName(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				// Parses the selected hex-string value back into the name byte.
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[(((byte) ExitSpin.Value) * 0x07) + 0x3] = System.Convert.ToByte((string) NameCombo.SelectedValue, 16);
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].bModified = true;
			}
		}

		/// <summary>
		/// EventTotalSpin allows 0 to 16, so the last index it allows is 15, which matches
		/// EventExitSpin's designer maximum. Event edits do not redraw the map.
		/// </summary>
		private void OnChangeEventTotal(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				// The event exit count lives at 0x800, and EventExitSpin is capped in the same way
				// as ExitSpin.
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[0x800] = (byte) EventTotalSpin.Value;
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].bModified = true;
				if(EventTotalSpin.Value > 0)
				{
					// As with ExitSpin, lowering the maximum below the current index moves the
					// index down and reloads the fields through OnChangeExit.
					EventExitSpin.Maximum = EventTotalSpin.Value - 1;
				}
				else
				{
					EventExitSpin.Maximum = 0;
				}
			}
		}
		/// <summary>
		/// Shared by EventXSpin, EventYSpin and EventCodeIndexSpin. Any one change rewrites all
		/// three bytes of the selected event exit.
		/// </summary>
		private void OnChangeEventData(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				// Uses the same 3-byte layout that OnChangeExit reads.
				ushort wOffset = (ushort) ((EventExitSpin.Value * 0x03) + 0x801);
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset        ] = (byte) EventXSpin.Value;
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset + 0x1    ] = (byte) EventYSpin.Value;
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset + 0x2    ] = (byte) EventCodeIndexSpin.Value;
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].bModified = true;
			}		
		}

		/// <summary>
		/// PointerTotalSpin allows 0 to 16, so the last index it allows is 15, PointerSpin's
		/// designer maximum. Pointer edits do not redraw the map.
		/// </summary>
		private void OnChangeCodeTotal(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				// The code pointer count lives at 0xA00, and PointerSpin is capped in the same way
				// as ExitSpin.
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[0xA00] = (byte) PointerTotalSpin.Value;
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].bModified = true;
				if(PointerTotalSpin.Value > 0)
				{
					PointerSpin.Maximum = PointerTotalSpin.Value - 1;
				}
				else
				{
					PointerSpin.Maximum = 0;
				}
			}
		}		
		/// <summary>
		/// Writes the selected code pointer, mirroring the read in OnChangeExit.
		/// </summary>
		private void OnChangeAddress(object sender, System.EventArgs e)
		{
			if(!bNoUpdate)
			{
				ushort wOffset = (ushort) ((PointerSpin.Value * 0x02) + 0xa01);
				// AddressSpin's maximum of 6000 plus 0x400 is 7024, which still fits in 16 bits.
				ushort wValue  = (ushort) AddressSpin.Value;
				if(wValue != 0)
				{
					// This reverses the read side, e.g. 0x120 becomes 0x520 and is stored low byte
					// first as 0x20 then 0x05. Zero is stored as zero.
					wValue += 0x0400;
				}
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset        ] = (byte) (wValue & 0xff);
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].nData[wOffset + 0x1    ] = (byte) (wValue >> 8);
				GlobalState.SaveRec[(int)RecType.OWExit][MForm.OWPropForm.OverworldCombo.SelectedIndex].bModified = true;
			}		
		}

		/// <summary>
		/// Hooked to the Resize event of both the form and ExitPanel.
		/// </summary>
		private void OnResize(object sender, System.EventArgs e)
		{
			int nWidth, nHeight;

			// The panel fills the client area less a small margin; its AutoScroll handles a window
			// shorter than its contents.
			nHeight = ClientRectangle.Height;
			nWidth = ClientRectangle.Width;
			// The 2 and 4 pixel margins leave room for the panel's single border inside the client
			// area.
			ExitPanel.Width = nWidth - 2;
			ExitPanel.Height = nHeight - 4;
		}

		/// <summary>
		/// Runs on the form's Enter event, before any control handler for the entered field.
		/// </summary>
		private void OnFocusEnter(object sender, System.EventArgs e)
		{
			// Entering this panel switches every open overworld window to exit display mode.
			for(int i=0; i < MForm.MdiChildren.Length; i++)
			{
				Form form = MForm.MdiChildren[i];
				// An exact type comparison, so only windows whose runtime type is OverworldForm
				// itself are switched, not subclasses of it.
				if(form.GetType() == typeof(OverworldForm))
				{
					((OverworldForm) form).SetDisplayMode(DisplayMode.Exits);
				}
			}
		}
	}
}
