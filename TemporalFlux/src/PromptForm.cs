/*
 * Modal text prompt. The caller shows it, then reads PromptText.Text; OK keeps the text, while
 * Cancel or closing the window leaves it empty, which callers take as "do nothing".
 */
using System;
using System.Windows.Forms;

namespace Temporal_Flux
{
	internal class PromptForm : Form
	{
		public TextBox PromptText;
		private Button OKButton;
		private Button CancelBtn;
		private Label label1;

		public PromptForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Each button carries its own DialogResult, so clicking it closes the modal form without
		/// any Click handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.PromptText = new System.Windows.Forms.TextBox();
			this.OKButton = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(264, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Enter text:";
			//
			// PromptText
			//
			this.PromptText.Location = new System.Drawing.Point(8, 28);
			this.PromptText.Name = "PromptText";
			this.PromptText.Size = new System.Drawing.Size(264, 20);
			this.PromptText.TabIndex = 1;
			//
			// OKButton
			//
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKButton.Location = new System.Drawing.Point(116, 58);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(75, 23);
			this.OKButton.TabIndex = 2;
			this.OKButton.Text = "OK";
			//
			// CancelBtn
			//
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(197, 58);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(75, 23);
			this.CancelBtn.TabIndex = 3;
			this.CancelBtn.Text = "Cancel";
			//
			// PromptForm
			//
			this.AcceptButton = this.OKButton;
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(280, 89);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.PromptText);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.CancelBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PromptForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Enter Text";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnClosed);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		// Anything but OK leaves the text empty.
		private void OnClosed(object sender, FormClosedEventArgs e)
		{
			// Enter presses OKButton as the AcceptButton; Escape, Cancel and the close box leave
			// DialogResult as Cancel, so the text is cleared.
			if (DialogResult != DialogResult.OK)
				PromptText.Text = "";
		}
	}
}
