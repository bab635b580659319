/*
 * Modal dialog offering the event labels of GlobalState.sEventLabels, brackets kept, in a
 * drop-down list. The first label starts selected and the list has no empty entry, so however the
 * dialog is closed (OK, Enter or Escape) LabelCombo.SelectedItem holds a label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Temporal_Flux
{
	internal class SelectLabelForm : Form
	{
		public ComboBox LabelCombo;
		private Label label1;
		private Button OKBtn;

		public SelectLabelForm()
		{
			InitializeComponent();
			// Callers open the dialog only when there is a label to choose.
			LabelCombo.Items.AddRange(GlobalState.sEventLabels.ToArray());
			if (LabelCombo.Items.Count > 0)
			{
				LabelCombo.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// OK is both the accept and the cancel button, so Escape also keeps the selection.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.LabelCombo = new System.Windows.Forms.ComboBox();
			this.OKBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 11);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 17);
			this.label1.TabIndex = 0;
			this.label1.Text = "Label";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LabelCombo
			// 
			this.LabelCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.LabelCombo.DropDownWidth = 350;
			this.LabelCombo.Location = new System.Drawing.Point(50, 9);
			this.LabelCombo.Name = "LabelCombo";
			this.LabelCombo.Size = new System.Drawing.Size(170, 21);
			this.LabelCombo.TabIndex = 1;
			// 
			// OKBtn
			// 
			this.OKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKBtn.Location = new System.Drawing.Point(145, 38);
			this.OKBtn.Name = "OKBtn";
			this.OKBtn.Size = new System.Drawing.Size(75, 23);
			this.OKBtn.TabIndex = 2;
			this.OKBtn.Text = "OK";
			// 
			// SelectLabelForm
			// 
			this.AcceptButton = this.OKBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.OKBtn;
			this.ClientSize = new System.Drawing.Size(228, 68);
			this.ControlBox = false;
			this.Controls.Add(this.OKBtn);
			this.Controls.Add(this.LabelCombo);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectLabelForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Label";
			this.ResumeLayout(false);
		}
	}
}
