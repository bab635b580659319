/*
 * Docked panel holding a hexadecimal transition index; whenever the panel gains focus it switches
 * every open overworld map window into the MTD display mode.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using FluxShared;
using GGRLib;
using PSVRender;

namespace Temporal_Flux
{
	internal class MusicTransitionForm : DockContent
	{
		private System.Windows.Forms.Label label6;
		public System.Windows.Forms.Panel MusicTransPanel;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Hexadecimal spin limited to 0 through 7; its panel starts disabled.
		/// </summary>
		public System.Windows.Forms.NumericUpDown TransIndexSpin;
		private MDIForm MForm;

		public MusicTransitionForm(MDIForm CallingForm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			MForm = CallingForm;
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
			this.TransIndexSpin = new System.Windows.Forms.NumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.MusicTransPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.TransIndexSpin)).BeginInit();
			this.MusicTransPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// TransIndexSpin
			// 
			this.TransIndexSpin.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TransIndexSpin.Hexadecimal = true;
			this.TransIndexSpin.Location = new System.Drawing.Point(85, 8);
			this.TransIndexSpin.Maximum = new System.Decimal(new int[] {
																		   7,
																		   0,
																		   0,
																		   0});
			this.TransIndexSpin.Name = "TransIndexSpin";
			this.TransIndexSpin.Size = new System.Drawing.Size(81, 17);
			this.TransIndexSpin.TabIndex = 62;
			this.TransIndexSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.SystemColors.Window;
			this.label6.Location = new System.Drawing.Point(5, 8);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(78, 17);
			this.label6.TabIndex = 61;
			this.label6.Text = "Trans Index";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MusicTransPanel
			// 
			this.MusicTransPanel.AutoScroll = true;
			this.MusicTransPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.MusicTransPanel.Controls.Add(this.TransIndexSpin);
			this.MusicTransPanel.Controls.Add(this.label6);
			this.MusicTransPanel.Enabled = false;
			this.MusicTransPanel.Location = new System.Drawing.Point(1, 1);
			this.MusicTransPanel.Name = "MusicTransPanel";
			this.MusicTransPanel.Size = new System.Drawing.Size(174, 35);
			this.MusicTransPanel.TabIndex = 63;
			// 
			// MusicTransitionForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(177, 38);
			this.Controls.Add(this.MusicTransPanel);
			this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)((WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft) 
				| WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight));
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.HideOnClose = true;
			this.Name = "MusicTransitionForm";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockRight;
			this.TabText = "Music Transition";
			this.Text = "Music Transition";
			this.Enter += new System.EventHandler(this.OnFocusEnter);
			((System.ComponentModel.ISupportInitialize)(this.TransIndexSpin)).EndInit();
			this.MusicTransPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Walks all MDI children on every focus entry, so maps opened since the last entry switch
		/// too, while location forms are left alone.
		/// </summary>
		private void OnFocusEnter(object sender, EventArgs e)
		{
			// for each open ow map
			for (int i = 0; i < MForm.MdiChildren.Length; i++)
				if (MForm.MdiChildren[i].GetType() == typeof(OverworldForm))
				{
					OverworldForm OWForm = (OverworldForm)MForm.MdiChildren[i];

					// sidebar in music trans mode
					OWForm.SetDisplayMode(DisplayMode.MTD);
				}
		}
	}
}
