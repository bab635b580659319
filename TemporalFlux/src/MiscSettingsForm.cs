/*
 * Loads a fixed set of story-trigger, map, enemy, music and sound-effect values from
 * GlobalShared.WorkingData into spin boxes and drop-down lists, and writes them all back whenever
 * any control changes. InitForm must run after the constructor has stored the MDIForm, because it
 * reads that form's music list and startup-location menu item. It raises bInit while filling the
 * controls, so the change events they fire do not write half-loaded values back. OnSetting then
 * rewrites every field on each change, so every control must already hold a value read from the
 * data. Addresses come from GlobalShared.GetRomAddr, and a few fields are read and written only
 * when nRomType is not 2.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using PSVRender;
using FluxShared;
using WeifenLuo.WinFormsUI.Docking;
using GGRLib;

namespace Temporal_Flux
{
	/// <summary>
	/// Docked as a document tab; with HideOnClose it is hidden rather than disposed on close, so
	/// InitForm can reload the same instance.
	/// </summary>
	internal class MiscSettingsForm : DockContent
	{
		/// <summary>
		/// True only while InitForm fills the controls; OnSetting ignores events while it is set.
		/// </summary>
		private bool bInit;

		/// <summary>
		/// Byte-sized fields use spin boxes capped at 255, while the Dactyl map and startup
		/// location, held as 16-bit values, allow up to 511; all spins show hexadecimal.
		/// PartyEquipSpin, StartupLocSpin and BlackOmenStorySpin start disabled until InitForm
		/// enables them.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label9 = new System.Windows.Forms.Label();
			this.ManagePartyLocSpin = new System.Windows.Forms.NumericUpDown();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.ManagePartyOWSpin = new System.Windows.Forms.NumericUpDown();
			this.PartyEquipLabel = new System.Windows.Forms.Label();
			this.PartyEquipSpin = new System.Windows.Forms.NumericUpDown();
			this.StartupLocLabel = new System.Windows.Forms.Label();
			this.StartupLocSpin = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.EpochLastVillageSpin = new System.Windows.Forms.NumericUpDown();
			this.sLocationCat = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.DactylMapSpin = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.BlackOmenStorySpin = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.GameOverCombo = new GGRLib.FlatCombo();
			this.PartyMenuNPCCombo = new GGRLib.FlatCombo();
			this.label7 = new System.Windows.Forms.Label();
			this.PartyMenuMusicCombo = new GGRLib.FlatCombo();
			this.label8 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.UncompressedEnemySpin = new System.Windows.Forms.NumericUpDown();
			this.label11 = new System.Windows.Forms.Label();
			this.BattleMusicCombo = new GGRLib.FlatCombo();
			this.label12 = new System.Windows.Forms.Label();
			this.DoorSoundCombo = new GGRLib.FlatCombo();
			this.label13 = new System.Windows.Forms.Label();
			this.ChestSoundCombo = new GGRLib.FlatCombo();
			this.label14 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.EpochUpgradedCombo = new GGRLib.FlatCombo();
			this.label16 = new System.Windows.Forms.Label();
			this.EpochHovercraftCombo = new GGRLib.FlatCombo();
			this.label17 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.ManagePartyLocSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ManagePartyOWSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PartyEquipSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.StartupLocSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.EpochLastVillageSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DactylMapSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.BlackOmenStorySpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.UncompressedEnemySpin)).BeginInit();
			this.SuspendLayout();
			// 
			// label9
			// 
			this.label9.BackColor = System.Drawing.SystemColors.Window;
			this.label9.Location = new System.Drawing.Point(3, 60);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(143, 17);
			this.label9.TabIndex = 19;
			this.label9.Text = "Manage Party (Location)";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip1.SetToolTip(this.label9, "Party Management screen becomes available at this point in the story");
			// 
			// ManagePartyLocSpin
			// 
			this.ManagePartyLocSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ManagePartyLocSpin.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ManagePartyLocSpin.Hexadecimal = true;
			this.ManagePartyLocSpin.Location = new System.Drawing.Point(148, 60);
			this.ManagePartyLocSpin.Maximum = new System.Decimal(new int[] {
																			   255,
																			   0,
																			   0,
																			   0});
			this.ManagePartyLocSpin.Name = "ManagePartyLocSpin";
			this.ManagePartyLocSpin.Size = new System.Drawing.Size(81, 17);
			this.ManagePartyLocSpin.TabIndex = 18;
			this.ManagePartyLocSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.toolTip1.SetToolTip(this.ManagePartyLocSpin, "Party Management screen becomes available at this point in the story");
			this.ManagePartyLocSpin.ValueChanged += new System.EventHandler(this.OnSetting);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(3, 79);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(143, 17);
			this.label1.TabIndex = 21;
			this.label1.Text = "Manage Party (Overworld)";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip1.SetToolTip(this.label1, "Party Management screen becomes available at this point in the story");
			// 
			// ManagePartyOWSpin
			// 
			this.ManagePartyOWSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ManagePartyOWSpin.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ManagePartyOWSpin.Hexadecimal = true;
			this.ManagePartyOWSpin.Location = new System.Drawing.Point(148, 79);
			this.ManagePartyOWSpin.Maximum = new System.Decimal(new int[] {
																			  255,
																			  0,
																			  0,
																			  0});
			this.ManagePartyOWSpin.Name = "ManagePartyOWSpin";
			this.ManagePartyOWSpin.Size = new System.Drawing.Size(81, 17);
			this.ManagePartyOWSpin.TabIndex = 20;
			this.ManagePartyOWSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.toolTip1.SetToolTip(this.ManagePartyOWSpin, "Party Management screen becomes available at this point in the story");
			this.ManagePartyOWSpin.ValueChanged += new System.EventHandler(this.OnSetting);
			// 
			// PartyEquipLabel
			// 
			this.PartyEquipLabel.BackColor = System.Drawing.SystemColors.Window;
			this.PartyEquipLabel.Location = new System.Drawing.Point(3, 98);
			this.PartyEquipLabel.Name = "PartyEquipLabel";
			this.PartyEquipLabel.Size = new System.Drawing.Size(143, 17);
			this.PartyEquipLabel.TabIndex = 23;
			this.PartyEquipLabel.Text = "Party Equip Scrollbar";
			this.PartyEquipLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip1.SetToolTip(this.PartyEquipLabel, "Scrollbar on party equip menu becomes available at this point in the story.");
			// 
			// PartyEquipSpin
			// 
			this.PartyEquipSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.PartyEquipSpin.Enabled = false;
			this.PartyEquipSpin.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.PartyEquipSpin.Hexadecimal = true;
			this.PartyEquipSpin.Location = new System.Drawing.Point(148, 98);
			this.PartyEquipSpin.Maximum = new System.Decimal(new int[] {
																		   255,
																		   0,
																		   0,
																		   0});
			this.PartyEquipSpin.Name = "PartyEquipSpin";
			this.PartyEquipSpin.Size = new System.Drawing.Size(81, 17);
			this.PartyEquipSpin.TabIndex = 22;
			this.PartyEquipSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.toolTip1.SetToolTip(this.PartyEquipSpin, "Scrollbar on party equip menu becomes available at this point in the story.");
			this.PartyEquipSpin.ValueChanged += new System.EventHandler(this.OnSetting);
			// 
			// StartupLocLabel
			// 
			this.StartupLocLabel.BackColor = System.Drawing.SystemColors.Window;
			this.StartupLocLabel.Location = new System.Drawing.Point(3, 117);
			this.StartupLocLabel.Name = "StartupLocLabel";
			this.StartupLocLabel.Size = new System.Drawing.Size(143, 17);
			this.StartupLocLabel.TabIndex = 44;
			this.StartupLocLabel.Text = "Startup Location";
			this.StartupLocLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip1.SetToolTip(this.StartupLocLabel, "Location game loads at startup.  Requires patch.");
			// 
			// StartupLocSpin
			// 
			this.StartupLocSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.StartupLocSpin.Enabled = false;
			this.StartupLocSpin.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.StartupLocSpin.Hexadecimal = true;
			this.StartupLocSpin.Location = new System.Drawing.Point(148, 117);
			this.StartupLocSpin.Maximum = new System.Decimal(new int[] {
																		   511,
																		   0,
																		   0,
																		   0});
			this.StartupLocSpin.Name = "StartupLocSpin";
			this.StartupLocSpin.Size = new System.Drawing.Size(81, 17);
			this.StartupLocSpin.TabIndex = 43;
			this.StartupLocSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.toolTip1.SetToolTip(this.StartupLocSpin, "Location game loads at startup.  Requires patch.");
			this.StartupLocSpin.ValueChanged += new System.EventHandler(this.OnSetting);
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.SystemColors.Window;
			this.label4.Location = new System.Drawing.Point(3, 41);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(143, 17);
			this.label4.TabIndex = 50;
			this.label4.Text = "Epoch to Last Village";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip1.SetToolTip(this.label4, "Storyline value at which the Epoch will travel to Last Village instead of the Dar" +
				"k Ages map");
			// 
			// EpochLastVillageSpin
			// 
			this.EpochLastVillageSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.EpochLastVillageSpin.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.EpochLastVillageSpin.Hexadecimal = true;
			this.EpochLastVillageSpin.Location = new System.Drawing.Point(148, 41);
			this.EpochLastVillageSpin.Maximum = new System.Decimal(new int[] {
																				 255,
																				 0,
																				 0,
																				 0});
			this.EpochLastVillageSpin.Name = "EpochLastVillageSpin";
			this.EpochLastVillageSpin.Size = new System.Drawing.Size(81, 17);
			this.EpochLastVillageSpin.TabIndex = 49;
			this.EpochLastVillageSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.toolTip1.SetToolTip(this.EpochLastVillageSpin, "Storyline value at which the Epoch will travel to Last Village instead of the Dar" +
				"k Ages map");
			this.EpochLastVillageSpin.ValueChanged += new System.EventHandler(this.OnSetting);
			// 
			// sLocationCat
			// 
			this.sLocationCat.BackColor = System.Drawing.SystemColors.Control;
			this.sLocationCat.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.sLocationCat.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.sLocationCat.Location = new System.Drawing.Point(3, 2);
			this.sLocationCat.Name = "sLocationCat";
			this.sLocationCat.Size = new System.Drawing.Size(155, 17);
			this.sLocationCat.TabIndex = 42;
			this.sLocationCat.Text = "Storyline Points";
			this.sLocationCat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Location = new System.Drawing.Point(3, 157);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(143, 17);
			this.label2.TabIndex = 46;
			this.label2.Text = "Dactyl Map";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DactylMapSpin
			// 
			this.DactylMapSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.DactylMapSpin.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.DactylMapSpin.Hexadecimal = true;
			this.DactylMapSpin.Location = new System.Drawing.Point(148, 157);
			this.DactylMapSpin.Maximum = new System.Decimal(new int[] {
																		  511,
																		  0,
																		  0,
																		  0});
			this.DactylMapSpin.Name = "DactylMapSpin";
			this.DactylMapSpin.Size = new System.Drawing.Size(81, 17);
			this.DactylMapSpin.TabIndex = 45;
			this.DactylMapSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.DactylMapSpin.ValueChanged += new System.EventHandler(this.OnSetting);
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.SystemColors.Window;
			this.label3.Location = new System.Drawing.Point(3, 22);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(143, 17);
			this.label3.TabIndex = 48;
			this.label3.Text = "Black Omen";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// BlackOmenStorySpin
			// 
			this.BlackOmenStorySpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.BlackOmenStorySpin.Enabled = false;
			this.BlackOmenStorySpin.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.BlackOmenStorySpin.Hexadecimal = true;
			this.BlackOmenStorySpin.Location = new System.Drawing.Point(148, 22);
			this.BlackOmenStorySpin.Maximum = new System.Decimal(new int[] {
																			   255,
																			   0,
																			   0,
																			   0});
			this.BlackOmenStorySpin.Name = "BlackOmenStorySpin";
			this.BlackOmenStorySpin.Size = new System.Drawing.Size(81, 17);
			this.BlackOmenStorySpin.TabIndex = 47;
			this.BlackOmenStorySpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.BlackOmenStorySpin.ValueChanged += new System.EventHandler(this.OnSetting);
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.SystemColors.Window;
			this.label5.Location = new System.Drawing.Point(238, 79);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(143, 17);
			this.label5.TabIndex = 52;
			this.label5.Text = "Game Over";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.SystemColors.Control;
			this.label6.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label6.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.label6.Location = new System.Drawing.Point(3, 137);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(155, 17);
			this.label6.TabIndex = 53;
			this.label6.Text = "Other Values";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// GameOverCombo
			// 
			this.GameOverCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.GameOverCombo.DropDownWidth = 350;
			this.GameOverCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.GameOverCombo.ItemHeight = 13;
			this.GameOverCombo.Location = new System.Drawing.Point(381, 77);
			this.GameOverCombo.Name = "GameOverCombo";
			this.GameOverCombo.Size = new System.Drawing.Size(85, 21);
			this.GameOverCombo.TabIndex = 72;
			this.GameOverCombo.SelectedIndexChanged += new System.EventHandler(this.OnSetting);
			// 
			// PartyMenuNPCCombo
			// 
			this.PartyMenuNPCCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.PartyMenuNPCCombo.DropDownWidth = 350;
			this.PartyMenuNPCCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.PartyMenuNPCCombo.ItemHeight = 13;
			this.PartyMenuNPCCombo.Location = new System.Drawing.Point(146, 193);
			this.PartyMenuNPCCombo.Name = "PartyMenuNPCCombo";
			this.PartyMenuNPCCombo.Size = new System.Drawing.Size(85, 21);
			this.PartyMenuNPCCombo.TabIndex = 74;
			this.PartyMenuNPCCombo.SelectedIndexChanged += new System.EventHandler(this.OnSetting);
			// 
			// label7
			// 
			this.label7.BackColor = System.Drawing.SystemColors.Window;
			this.label7.Location = new System.Drawing.Point(3, 195);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(143, 17);
			this.label7.TabIndex = 73;
			this.label7.Text = "Party Menu NPC";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// PartyMenuMusicCombo
			// 
			this.PartyMenuMusicCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.PartyMenuMusicCombo.DropDownWidth = 350;
			this.PartyMenuMusicCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.PartyMenuMusicCombo.ItemHeight = 13;
			this.PartyMenuMusicCombo.Location = new System.Drawing.Point(381, 96);
			this.PartyMenuMusicCombo.Name = "PartyMenuMusicCombo";
			this.PartyMenuMusicCombo.Size = new System.Drawing.Size(85, 21);
			this.PartyMenuMusicCombo.TabIndex = 76;
			this.PartyMenuMusicCombo.SelectedIndexChanged += new System.EventHandler(this.OnSetting);
			// 
			// label8
			// 
			this.label8.BackColor = System.Drawing.SystemColors.Window;
			this.label8.Location = new System.Drawing.Point(238, 98);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(143, 17);
			this.label8.TabIndex = 75;
			this.label8.Text = "Party Menu";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label10
			// 
			this.label10.BackColor = System.Drawing.SystemColors.Window;
			this.label10.Location = new System.Drawing.Point(3, 176);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(143, 17);
			this.label10.TabIndex = 78;
			this.label10.Text = "First Uncompressed Enemy";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// UncompressedEnemySpin
			// 
			this.UncompressedEnemySpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.UncompressedEnemySpin.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.UncompressedEnemySpin.Hexadecimal = true;
			this.UncompressedEnemySpin.Location = new System.Drawing.Point(148, 176);
			this.UncompressedEnemySpin.Maximum = new System.Decimal(new int[] {
																				  255,
																				  0,
																				  0,
																				  0});
			this.UncompressedEnemySpin.Name = "UncompressedEnemySpin";
			this.UncompressedEnemySpin.Size = new System.Drawing.Size(81, 17);
			this.UncompressedEnemySpin.TabIndex = 77;
			this.UncompressedEnemySpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.UncompressedEnemySpin.ValueChanged += new System.EventHandler(this.OnSetting);
			// 
			// label11
			// 
			this.label11.BackColor = System.Drawing.SystemColors.Control;
			this.label11.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label11.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.label11.Location = new System.Drawing.Point(238, 2);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(155, 17);
			this.label11.TabIndex = 79;
			this.label11.Text = "Music";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// BattleMusicCombo
			// 
			this.BattleMusicCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.BattleMusicCombo.DropDownWidth = 350;
			this.BattleMusicCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.BattleMusicCombo.ItemHeight = 13;
			this.BattleMusicCombo.Location = new System.Drawing.Point(381, 20);
			this.BattleMusicCombo.Name = "BattleMusicCombo";
			this.BattleMusicCombo.Size = new System.Drawing.Size(85, 21);
			this.BattleMusicCombo.TabIndex = 81;
			this.BattleMusicCombo.SelectedIndexChanged += new System.EventHandler(this.OnSetting);
			// 
			// label12
			// 
			this.label12.BackColor = System.Drawing.SystemColors.Window;
			this.label12.Location = new System.Drawing.Point(238, 22);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(143, 17);
			this.label12.TabIndex = 80;
			this.label12.Text = "Battle";
			this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DoorSoundCombo
			// 
			this.DoorSoundCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.DoorSoundCombo.DropDownWidth = 350;
			this.DoorSoundCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.DoorSoundCombo.ItemHeight = 13;
			this.DoorSoundCombo.Location = new System.Drawing.Point(381, 174);
			this.DoorSoundCombo.Name = "DoorSoundCombo";
			this.DoorSoundCombo.Size = new System.Drawing.Size(85, 21);
			this.DoorSoundCombo.TabIndex = 83;
			this.DoorSoundCombo.SelectedIndexChanged += new System.EventHandler(this.OnSetting);
			// 
			// label13
			// 
			this.label13.BackColor = System.Drawing.SystemColors.Window;
			this.label13.Location = new System.Drawing.Point(238, 176);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(143, 17);
			this.label13.TabIndex = 82;
			this.label13.Text = "Door";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ChestSoundCombo
			// 
			this.ChestSoundCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ChestSoundCombo.DropDownWidth = 350;
			this.ChestSoundCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ChestSoundCombo.ItemHeight = 13;
			this.ChestSoundCombo.Location = new System.Drawing.Point(381, 155);
			this.ChestSoundCombo.Name = "ChestSoundCombo";
			this.ChestSoundCombo.Size = new System.Drawing.Size(85, 21);
			this.ChestSoundCombo.TabIndex = 85;
			this.ChestSoundCombo.SelectedIndexChanged += new System.EventHandler(this.OnSetting);
			// 
			// label14
			// 
			this.label14.BackColor = System.Drawing.SystemColors.Window;
			this.label14.Location = new System.Drawing.Point(238, 157);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(143, 17);
			this.label14.TabIndex = 84;
			this.label14.Text = "Chest";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label15
			// 
			this.label15.BackColor = System.Drawing.SystemColors.Control;
			this.label15.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label15.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.label15.Location = new System.Drawing.Point(238, 137);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(155, 17);
			this.label15.TabIndex = 86;
			this.label15.Text = "Sounds";
			this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// EpochUpgradedCombo
			// 
			this.EpochUpgradedCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.EpochUpgradedCombo.DropDownWidth = 350;
			this.EpochUpgradedCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.EpochUpgradedCombo.ItemHeight = 13;
			this.EpochUpgradedCombo.Location = new System.Drawing.Point(381, 58);
			this.EpochUpgradedCombo.Name = "EpochUpgradedCombo";
			this.EpochUpgradedCombo.Size = new System.Drawing.Size(85, 21);
			this.EpochUpgradedCombo.TabIndex = 90;
			this.EpochUpgradedCombo.SelectedIndexChanged += new System.EventHandler(this.OnSetting);
			// 
			// label16
			// 
			this.label16.BackColor = System.Drawing.SystemColors.Window;
			this.label16.Location = new System.Drawing.Point(238, 60);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(143, 17);
			this.label16.TabIndex = 89;
			this.label16.Text = "Epoch (Upgraded)";
			this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// EpochHovercraftCombo
			// 
			this.EpochHovercraftCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.EpochHovercraftCombo.DropDownWidth = 350;
			this.EpochHovercraftCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.EpochHovercraftCombo.ItemHeight = 13;
			this.EpochHovercraftCombo.Location = new System.Drawing.Point(381, 39);
			this.EpochHovercraftCombo.Name = "EpochHovercraftCombo";
			this.EpochHovercraftCombo.Size = new System.Drawing.Size(85, 21);
			this.EpochHovercraftCombo.TabIndex = 88;
			this.EpochHovercraftCombo.SelectedIndexChanged += new System.EventHandler(this.OnSetting);
			// 
			// label17
			// 
			this.label17.BackColor = System.Drawing.SystemColors.Window;
			this.label17.Location = new System.Drawing.Point(238, 41);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(143, 17);
			this.label17.TabIndex = 87;
			this.label17.Text = "Epoch (Hovercraft)";
			this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MiscSettingsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(467, 216);
			this.Controls.Add(this.EpochUpgradedCombo);
			this.Controls.Add(this.label16);
			this.Controls.Add(this.EpochHovercraftCombo);
			this.Controls.Add(this.label17);
			this.Controls.Add(this.label15);
			this.Controls.Add(this.ChestSoundCombo);
			this.Controls.Add(this.label14);
			this.Controls.Add(this.DoorSoundCombo);
			this.Controls.Add(this.label13);
			this.Controls.Add(this.BattleMusicCombo);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.UncompressedEnemySpin);
			this.Controls.Add(this.PartyMenuMusicCombo);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.PartyMenuNPCCombo);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.GameOverCombo);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.EpochLastVillageSpin);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.BlackOmenStorySpin);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.DactylMapSpin);
			this.Controls.Add(this.StartupLocLabel);
			this.Controls.Add(this.StartupLocSpin);
			this.Controls.Add(this.sLocationCat);
			this.Controls.Add(this.PartyEquipLabel);
			this.Controls.Add(this.PartyEquipSpin);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ManagePartyOWSpin);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.ManagePartyLocSpin);
			this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HideOnClose = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MiscSettingsForm";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.Document;
			this.ShowInTaskbar = false;
			this.TabText = "Misc Settings";
			this.Text = "Misc Settings";
			((System.ComponentModel.ISupportInitialize)(this.ManagePartyLocSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ManagePartyOWSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PartyEquipSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.StartupLocSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.EpochLastVillageSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DactylMapSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.BlackOmenStorySpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.UncompressedEnemySpin)).EndInit();
			this.ResumeLayout(false);
		}
		#region Form Definition

		/// <summary>
		/// Owning editor window; supplies the music list and the startup-location menu state that
		/// InitForm reads.
		/// </summary>
		private MDIForm MForm;
		private Label label9;
		private ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Holds the byte at RomAddr.MPLoc, shown in hex and capped at 255 so that OnSetting's byte
		/// cast loses nothing; ManagePartyOWSpin below does the same for RomAddr.MPOW.
		/// </summary>
		public NumericUpDown ManagePartyLocSpin;
		private Label label1;
		public NumericUpDown ManagePartyOWSpin;
        public Label PartyEquipLabel;
		/// <summary>
		/// Loaded and enabled only when nRomType is not 2; for other ROMs OnSetting leaves its byte
		/// untouched.
		/// </summary>
		public System.Windows.Forms.NumericUpDown PartyEquipSpin;
		private Label sLocationCat;
		public System.Windows.Forms.Label StartupLocLabel;
		/// <summary>
		/// Used only when the startup-location menu item on MForm is disabled, and then it is read
		/// and written as a 16-bit value at a fixed offset.
		/// </summary>
		public System.Windows.Forms.NumericUpDown StartupLocSpin;
		public System.Windows.Forms.Label label2;
		/// <summary>
		/// Maps to a 16-bit field, read with SNES.GetShort and written with SNES.SetShort, unlike
		/// the byte-sized spins.
		/// </summary>
		public System.Windows.Forms.NumericUpDown DactylMapSpin;
		public System.Windows.Forms.Label label3;
		/// <summary>
		/// Same rule as PartyEquipSpin: loaded, enabled and saved only when nRomType is not 2.
		/// </summary>
		public System.Windows.Forms.NumericUpDown BlackOmenStorySpin;
		public System.Windows.Forms.Label label4;
		public System.Windows.Forms.NumericUpDown EpochLastVillageSpin;
		public System.Windows.Forms.Label label5;
		private Label label6;
		/// <summary>
		/// The first link in the chain of five music combos that InitForm binds; its Items feed
		/// PartyMenuMusicCombo.
		/// </summary>
		public GGRLib.FlatCombo GameOverCombo;
		/// <summary>
		/// Bound to GlobalShared.sNPC, the only combo not tied to the music or sound-effect lists.
		/// </summary>
		public GGRLib.FlatCombo PartyMenuNPCCombo;
		public System.Windows.Forms.Label label7;
		public GGRLib.FlatCombo PartyMenuMusicCombo;
		public System.Windows.Forms.Label label8;
		public System.Windows.Forms.Label label10;
		public System.Windows.Forms.NumericUpDown UncompressedEnemySpin;
		private Label label11;
		public GGRLib.FlatCombo BattleMusicCombo;
		public Label label12;
		public GGRLib.FlatCombo DoorSoundCombo;
		public Label label13;
		/// <summary>
		/// Bound to GlobalShared.sSoundEffect, and its Items in turn feed DoorSoundCombo.
		/// </summary>
		public GGRLib.FlatCombo ChestSoundCombo;
		public Label label14;
		private Label label15;
		public GGRLib.FlatCombo EpochUpgradedCombo;
		public Label label16;
		public GGRLib.FlatCombo EpochHovercraftCombo;
		public Label label17;
		/// <summary>
		/// Constructor
		/// </summary>
		public MiscSettingsForm(MDIForm CallingForm)
		{
			// Builds the controls and subscribes every spin and combo to OnSetting; no ROM data is
			// read until InitForm.
			InitializeComponent();
			// Must be stored before any InitForm call, which dereferences it.
			MForm = CallingForm;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// True only on an explicit Dispose call; on the finalizer path the managed components
			// are left alone.
			if( disposing )
			{
				if(components != null)
				{
					// Releases toolTip1, the one component created on this container.
					components.Dispose();
				}
			}
			// The base class disposes the child controls in Controls.
			base.Dispose( disposing );
		}

		/// <summary>
		/// Initialization of Form
		/// </summary>
		public void InitForm()
		{

			// Setting Value or SelectedIndex below raises the change events wired to OnSetting;
			// without this flag each one would write all the other controls, still unloaded, over
			// the data.
			this.bInit = true;
			//set up combos
			PartyMenuNPCCombo.DataSource = GlobalShared.sNPC;
			// DataSource is cleared first because WinForms rejects changes to Items while a data
			// source is bound.
			GameOverCombo.DataSource = null;
            // Emptied once unbound, so a later InitForm on the same hidden instance rebinds from
            // an empty list.
            GameOverCombo.Items.Clear();
			// The music combos bind in a chain to the previous combo's Items, so all five show the
			// list taken from the music form; this one must be bound before the others.
			GameOverCombo.DataSource = MForm.MusicForm.MusicCombo.Items;
			PartyMenuMusicCombo.DataSource = null;
            PartyMenuMusicCombo.Items.Clear();
			// Because GameOverCombo was rebound just above, its Items already hold the music
			// form's entries by this point.
			PartyMenuMusicCombo.DataSource = GameOverCombo.Items;
			BattleMusicCombo.DataSource = null;
            BattleMusicCombo.Items.Clear();
			BattleMusicCombo.DataSource = PartyMenuMusicCombo.Items;
			EpochHovercraftCombo.DataSource = null;
            EpochHovercraftCombo.Items.Clear();
			// Each combo in the chain takes the Items of the one bound before it, so moving these
			// lines would bind a combo to a list that has not been filled yet.
			EpochHovercraftCombo.DataSource = BattleMusicCombo.Items;
			EpochUpgradedCombo.DataSource = null;
            EpochUpgradedCombo.Items.Clear();
			EpochUpgradedCombo.DataSource = EpochHovercraftCombo.Items;
			ChestSoundCombo.DataSource = null;
            ChestSoundCombo.Items.Clear();
			// Door and chest sounds share the sound-effect list the same way.
			ChestSoundCombo.DataSource = GlobalShared.sSoundEffect;
			DoorSoundCombo.DataSource = null;
            DoorSoundCombo.Items.Clear();
			// Same pattern as the music chain: it takes ChestSoundCombo's Items, so it must come
			// after the line above.
			DoorSoundCombo.DataSource = ChestSoundCombo.Items;
			
			// Catch any memory space exceptions that
			// occur if game is played through in cd and
			// these are accessed past the memory space
			try
			{
				//get settings from rom
				this.ManagePartyLocSpin.Value = GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.MPLoc)];
				// A single byte read, 0 to 255, which always fits this spin's maximum.
				this.ManagePartyOWSpin.Value = GlobalShared.WorkingData[(int)GlobalShared.GetRomAddr(RomAddr.MPOW)];
				// Read as a 16-bit value with SNES.GetShort, hence the 511 maximum on its spin
				// instead of 255.
				this.DactylMapSpin.Value = (int)SNES.GetShort((GlobalShared.WorkingData), GlobalShared.GetRomAddr(RomAddr.DactylMap));
				// Each stored byte is used directly as the list index, e.g. byte 0x1A selects item
				// 26; a byte past the end of the list throws, and the catch below then leaves this
				// and every later control in the block unset.
				this.PartyMenuNPCCombo.SelectedIndex = GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.PartyMenuNpc)];
				// All five music combos share one list, but each reads its own address, so each
				// can pick a different track.
				this.PartyMenuMusicCombo.SelectedIndex = GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.PartyMenuMusic)];
				this.GameOverCombo.SelectedIndex = GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.GameOverMusic)];
				// Taken from the sound-effect list rather than the music list, by way of the chain
				// bound above.
				this.DoorSoundCombo.SelectedIndex = GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.DoorSound)];
				this.ChestSoundCombo.SelectedIndex = GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.ChestSound)];
				this.BattleMusicCombo.SelectedIndex = GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.BattleMusic)];
				this.EpochHovercraftCombo.SelectedIndex = GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.EpochHovercraftMusic)];
				this.EpochUpgradedCombo.SelectedIndex = GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.EpochUpgradedMusic)];
                // Only the first of the two Last Village bytes is read; OnSetting copies it into
                // EpochLastVillage2 for ROMs whose nRomType is not 2.
                this.EpochLastVillageSpin.Value = GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.EpochLastVillage)];
				// If this is the last line reached, every control above already holds its loaded
				// value.
				this.UncompressedEnemySpin.Value = GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.UncompressedEnemy)];
			}
			catch
			{
				// Any failure stops loading at that control; the controls before it keep their new
				// values.
				GlobalShared.PostStatus("Error - File may be corrupt");
			}
			//disable if not US rom
			bool bUSRom = GlobalShared.nRomType != (byte)Rom.JPN10;

			//get settings from rom
            if (bUSRom)
            {
                // Read only when nRomType is not 2; otherwise both spins keep their previous
                // values and stay disabled.
                this.PartyEquipSpin.Value = GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.PartyEquip)];
                // Outside the try block, unlike the reads above.
                this.BlackOmenStorySpin.Value = GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.BlackOmenStory)];
            }

			//enable/disable controls
			PartyEquipSpin.Enabled = bUSRom;
			// Set on every call, so reloading after the ROM type changes turns both spins off or
			// on again.
			BlackOmenStorySpin.Enabled = bUSRom;

			//is startup location patch applied
			if (!MForm.mnuStartupLoc.Enabled)
			{
				// Read from a fixed offset rather than through GetRomAddr, and only when the menu
				// item is disabled; otherwise the spin keeps its designer-disabled state.
				StartupLocSpin.Enabled = !MForm.mnuStartupLoc.Enabled;
				// The spin is enabled on the line above, so a value loaded here can be edited at
				// once.
				StartupLocSpin.Value = (int)SNES.GetShort((GlobalShared.WorkingData), 62205);
			}
				

			// Cleared last so that later user edits reach OnSetting.
			this.bInit = false;
		}

		#endregion

		////	EVENTS

		// Setting change event handler
		private void OnSetting(object sender, System.EventArgs e)
		{
			//process changes to all controls
			if (!bInit)
			{
				// get data
				GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.MPLoc)] = (byte)this.ManagePartyLocSpin.Value;
				// One handler serves every control: each event rewrites all fields from the
				// current control values, not only the sender's. The Dactyl map goes back as a
				// 16-bit value through SNES.SetShort.
				SNES.SetShort((GlobalShared.WorkingData), GlobalShared.GetRomAddr(RomAddr.DactylMap), (ushort)this.DactylMapSpin.Value);
                // The spin maximum of 255 keeps this byte cast exact; the same holds for the two
                // lines below.
                GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.EpochLastVillage)] = (byte)this.EpochLastVillageSpin.Value;
                GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.UncompressedEnemy)] = (byte)this.UncompressedEnemySpin.Value;
                // Written after the Dactyl map, but each field has its own address, so the order
                // does not matter.
                GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.MPOW)] = (byte)this.ManagePartyOWSpin.Value;
				// Written as a 16-bit value to the same fixed offset that InitForm reads, when the
				// patch is applied.
				if (!MForm.mnuStartupLoc.Enabled)
					SNES.SetShort((GlobalShared.WorkingData), 62205, (ushort)this.StartupLocSpin.Value);
				// Selected indices go back as bytes, so list position n is stored as n, the
				// reverse of the load in InitForm.
				GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.GameOverMusic)] = (byte)this.GameOverCombo.SelectedIndex;
				// In C#'s default unchecked context, a SelectedIndex of -1 (no selection) casts to
				// byte 255, and this holds for each combo line here.
				GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.PartyMenuNpc)] = (byte)this.PartyMenuNPCCombo.SelectedIndex;
				GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.PartyMenuMusic)] = (byte)this.PartyMenuMusicCombo.SelectedIndex;
				GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.DoorSound)] = (byte)this.DoorSoundCombo.SelectedIndex;
				GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.ChestSound)] = (byte)this.ChestSoundCombo.SelectedIndex;
				GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.BattleMusic)] = (byte)this.BattleMusicCombo.SelectedIndex;
				GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.EpochHovercraftMusic)] = (byte)this.EpochHovercraftCombo.SelectedIndex;
				// Each combo writes its own index even when it shares its list with others.
				GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.EpochUpgradedMusic)] = (byte)this.EpochUpgradedCombo.SelectedIndex;

				// if US rom
				if (GlobalShared.nRomType != (byte)Rom.JPN10)
				{
                    // The late Last Village byte has no control of its own; it is copied from the
                    // byte written just above, keeping the two equal.
                    GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.EpochLastVillage2)] = GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.EpochLastVillage)];
					// Skipped for ROMs whose nRomType is 2, matching InitForm, which neither reads
					// nor enables these spins for them.
					GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.PartyEquip)] = (byte)this.PartyEquipSpin.Value;
					// Written last; every field above is rewritten first on each change.
					GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.BlackOmenStory)] = (byte)this.BlackOmenStorySpin.Value;
				}
			}
		}
	}
}
