/*
 * Fills a read-only multiline text box with fixed thanks text and offers one Close button, which
 * also answers the Enter and Escape keys.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

	namespace Temporal_Flux {

		class Ack : System.Windows.Forms.Form {
			System.Windows.Forms.Button ctlClose;
			private System.ComponentModel.Container components;

			private System.Windows.Forms.TextBox AckText;
			
			private string sAckText;

			public Ack() {
				InitializeComponent();
				sAckText="Thanks to BetaHelper for providing beta-test, feedback, and quite a bit of data information.\r\n\r\nThanks to EarlyTester for prior beta-team involvement.\r\n\r\nThanks to CodeSharer for providing reference source code.\r\n\r\nThanks to everyone else who has contributed in some small way to Temporal Flux's development.\r\n";
				AckText.Text=sAckText;
				// Clears the selection so the text does not open fully highlighted.
				AckText.Select(0,0);
			}
			protected override void Dispose( bool disposing ) {
				if( disposing ) {
					if (components != null) {
						components.Dispose();
					}
				}
				base.Dispose( disposing );
			}

			/// <summary>
			/// The Close button's Cancel result ends the dialog when it is shown modally.
			/// </summary>
			private void InitializeComponent() {
				this.AckText = new System.Windows.Forms.TextBox();
				this.ctlClose = new System.Windows.Forms.Button();
				this.SuspendLayout();
				this.AckText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
				this.AckText.Location = new System.Drawing.Point(0, 0);
				this.AckText.Multiline = true;
				this.AckText.Name = "AckText";
				this.AckText.ReadOnly = true;
				this.AckText.Size = new System.Drawing.Size(308, 149);
				this.AckText.TabIndex = 0;
				this.AckText.Text = "";
				this.ctlClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
				this.ctlClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				this.ctlClose.Location = new System.Drawing.Point(116, 155);
				this.ctlClose.Name = "ctlClose";
				this.ctlClose.Size = new System.Drawing.Size(77, 20);
				this.ctlClose.TabIndex = 1;
				this.ctlClose.Text = "Close";
				this.AcceptButton = this.ctlClose;
				this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
				this.CancelButton = this.ctlClose;
				this.ClientSize = new System.Drawing.Size(308, 178);
				this.ControlBox = false;
				this.Controls.Add(this.ctlClose);
				this.Controls.Add(this.AckText);
				this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.Name = "Ack";
				this.ShowInTaskbar = false;
				this.Text = "Acknowledgements";
				this.ResumeLayout(false);
			}
		}
	}
