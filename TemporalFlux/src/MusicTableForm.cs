/*
 * The song lists of every release and the music panel of the location window. MusicCombo holds
 * the songs of the open ROM, then "Other" (any other song byte), then "No Music" (byte 255);
 * LocationForm maps the location's music byte to it. Choosing a song shows its 32-byte track
 * record from WorkingData, read only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using FluxShared;
using PSVRender;
using GGRLib;

namespace Temporal_Flux
{
	internal class MusicTableForm : DockContent
	{
		/// <summary>
		/// Songs 0 to 0x50, shared by the releases of types 0 and 1.
		/// </summary>
		public static string[] sSongs = SongNames(0, 0x51, false);
		/// <summary>
		/// Per ROM type, the songs from 0x51 up to the song count, then "Other" and "No Music".
		/// Type 2 reads sBetaSongs instead.
		/// </summary>
		public static string[][] sExtraSongs = { SongNames(0x51, 0, true), SongNames(0x51, 2, true), SongNames(0x51, 0, true) };
		/// <summary>
		/// The 0x46 songs of type 2, then "Other" and "No Music".
		/// </summary>
		public static string[] sBetaSongs = SongNames(0, 0x46, true);

		private MDIForm MForm;
		public Panel MusicPanel;
		public FlatCombo MusicCombo;
		private Label sMusicCat;
		private Label label1;
		private TextBox TrackText;
		private System.ComponentModel.Container components = null;

		public MusicTableForm(MDIForm CallingForm)
		{
			InitializeComponent();
			MForm = CallingForm;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.MusicPanel = new System.Windows.Forms.Panel();
			this.sMusicCat = new System.Windows.Forms.Label();
			this.MusicCombo = new GGRLib.FlatCombo();
			this.label1 = new System.Windows.Forms.Label();
			this.TrackText = new System.Windows.Forms.TextBox();
			this.MusicPanel.SuspendLayout();
			this.SuspendLayout();
			//
			// MusicPanel
			//
			this.MusicPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.MusicPanel.Controls.Add(this.sMusicCat);
			this.MusicPanel.Controls.Add(this.MusicCombo);
			this.MusicPanel.Controls.Add(this.label1);
			this.MusicPanel.Controls.Add(this.TrackText);
			this.MusicPanel.Enabled = false;
			this.MusicPanel.Location = new System.Drawing.Point(1, 1);
			this.MusicPanel.Name = "MusicPanel";
			this.MusicPanel.Size = new System.Drawing.Size(172, 150);
			this.MusicPanel.TabIndex = 0;
			//
			// sMusicCat
			//
			this.sMusicCat.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.sMusicCat.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.sMusicCat.Location = new System.Drawing.Point(5, 4);
			this.sMusicCat.Name = "sMusicCat";
			this.sMusicCat.Size = new System.Drawing.Size(155, 17);
			this.sMusicCat.TabIndex = 0;
			this.sMusicCat.Text = "Music";
			//
			// MusicCombo
			//
			this.MusicCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.MusicCombo.DropDownWidth = 200;
			this.MusicCombo.Location = new System.Drawing.Point(5, 22);
			this.MusicCombo.Name = "MusicCombo";
			this.MusicCombo.Size = new System.Drawing.Size(160, 21);
			this.MusicCombo.TabIndex = 1;
			this.MusicCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeMusic);
			//
			// label1
			//
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.label1.ForeColor = System.Drawing.SystemColors.InactiveCaption;
			this.label1.Location = new System.Drawing.Point(5, 48);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(155, 17);
			this.label1.TabIndex = 2;
			this.label1.Text = "Track";
			//
			// TrackText
			//
			this.TrackText.Font = new System.Drawing.Font("Courier New", 8.25F);
			this.TrackText.Location = new System.Drawing.Point(5, 66);
			this.TrackText.Multiline = true;
			this.TrackText.Name = "TrackText";
			this.TrackText.ReadOnly = true;
			this.TrackText.Size = new System.Drawing.Size(160, 76);
			this.TrackText.TabIndex = 3;
			//
			// MusicTableForm
			//
			this.ClientSize = new System.Drawing.Size(174, 153);
			this.Controls.Add(this.MusicPanel);
			this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)(((WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft)
			| WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight)));
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.HideOnClose = true;
			this.Name = "MusicTableForm";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockLeft;
			this.TabText = "Music";
			this.Text = "Music";
			this.MusicPanel.ResumeLayout(false);
			this.MusicPanel.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		// Names nCount songs from nFirst as "Song nn" (hex), then "Other" and "No Music" when bEnds.
		private static string[] SongNames(int nFirst, int nCount, bool bEnds)
		{
			string[] sNames = new string[nCount + (bEnds ? 2 : 0)];
			for (int i = 0; i < nCount; i++)
				sNames[i] = "Song " + SNES.HexStr((byte)(nFirst + i));
			if (bEnds)
			{
				sNames[nCount] = "Other";
				sNames[nCount + 1] = "No Music";
			}
			return sNames;
		}

		/// <summary>
		/// Fills MusicCombo for the open ROM: its song count of songs, then "Other" and
		/// "No Music".
		/// </summary>
		public void InitForm()
		{
			MusicCombo.Items.Clear();
			if (GlobalShared.nRomType != (byte)Rom.JPN10)
			{
				MusicCombo.Items.AddRange(sSongs);
				MusicCombo.Items.AddRange(sExtraSongs[GlobalShared.nRomType]);
			}
			else
				MusicCombo.Items.AddRange(sBetaSongs);
		}

		/// <summary>
		/// Shows the selected song's 32-byte track record, eight bytes a line; "Other" and
		/// "No Music" have none.
		/// </summary>
		public void OnChangeMusic(object sender, EventArgs e)
		{
			string sTrack = "";
			if (MusicCombo.SelectedIndex >= 0 && MusicCombo.SelectedIndex < GlobalShared.GetRomValue(RomValue.SongCount))
			{
				uint nAddr = GlobalShared.GetRomAddr(RomAddr.Instruments) + (uint)(MusicCombo.SelectedIndex << 5);
				for (uint i = 0; i < 32; i++)
					sTrack += SNES.HexStr(GlobalShared.WorkingData[nAddr + i]) + ((i & 7) == 7 ? "\r\n" : " ");
			}
			TrackText.Text = sTrack;
		}
	}
}
