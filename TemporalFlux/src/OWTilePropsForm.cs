/*
 * Docked panel for an overworld solidity word, the 16-bit entry of the tile-property table
 * (SaveRec[(int)RecType.OWTileProps]) that the map's layer 2 tile number picks. Each nibble is one 8x8 quarter of the
 * tile, as cOWMap.DrawSolidity draws it: the low byte is the top row and the high byte the bottom
 * row, the high nibble of each the left quarter. The quarter combos build nTilePropSwatch, which
 * painting with the Solidity overlay on and a 1x1 copy selection writes into the table;
 * DecodeTileProp shows a picked tile's word.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using GGRLib;

namespace Temporal_Flux
{
	internal class OWTilePropsForm : DockContent
	{
		private MDIForm MForm;
		/// <summary>
		/// Bit position of each quarter's nibble, in QuarterCombo order: top left, top right,
		/// bottom left, bottom right.
		/// </summary>
		private int[] nQuarterShift = new int[4] { 4, 0, 12, 8 };
		private FlatCombo[] QuarterCombo;

		public ushort nTilePropSwatch;
		/// <summary>
		/// While true, OnChangeSwatch does nothing, so setting the combos from code can't rebuild
		/// the word from half-set quarters.
		/// </summary>
		public bool bNoUpdate;

		public Panel TilePropPanel;
		private Label label1;
		private Label label2;
		private Label label3;
		private Label label4;
		private FlatCombo TopLeftCombo;
		private FlatCombo TopRightCombo;
		private FlatCombo BottomLeftCombo;
		private FlatCombo BottomRightCombo;
		private System.ComponentModel.Container components = null;

		public OWTilePropsForm(MDIForm CallingForm)
		{
			InitializeComponent();

			MForm = CallingForm;
			QuarterCombo = new FlatCombo[4] { TopLeftCombo, TopRightCombo, BottomLeftCombo, BottomRightCombo };
			bNoUpdate = true;
			foreach (FlatCombo Combo in QuarterCombo)
				Combo.SelectedIndex = 0;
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
		/// The six entries of each quarter are the six classes cOWMap.DrawSolidity colours, named
		/// after its brushes.
		/// </summary>
		private void InitializeComponent()
		{
			this.TilePropPanel = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.TopLeftCombo = new GGRLib.FlatCombo();
			this.label2 = new System.Windows.Forms.Label();
			this.TopRightCombo = new GGRLib.FlatCombo();
			this.label3 = new System.Windows.Forms.Label();
			this.BottomLeftCombo = new GGRLib.FlatCombo();
			this.label4 = new System.Windows.Forms.Label();
			this.BottomRightCombo = new GGRLib.FlatCombo();
			this.TilePropPanel.SuspendLayout();
			this.SuspendLayout();
			//
			// TilePropPanel
			//
			this.TilePropPanel.AutoScroll = true;
			this.TilePropPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TilePropPanel.Controls.Add(this.label1);
			this.TilePropPanel.Controls.Add(this.TopLeftCombo);
			this.TilePropPanel.Controls.Add(this.label2);
			this.TilePropPanel.Controls.Add(this.TopRightCombo);
			this.TilePropPanel.Controls.Add(this.label3);
			this.TilePropPanel.Controls.Add(this.BottomLeftCombo);
			this.TilePropPanel.Controls.Add(this.label4);
			this.TilePropPanel.Controls.Add(this.BottomRightCombo);
			this.TilePropPanel.Enabled = false;
			this.TilePropPanel.Location = new System.Drawing.Point(1, 1);
			this.TilePropPanel.Name = "TilePropPanel";
			this.TilePropPanel.Size = new System.Drawing.Size(173, 92);
			this.TilePropPanel.TabIndex = 3;
			//
			// label1
			//
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(5, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(78, 17);
			this.label1.TabIndex = 0;
			this.label1.Text = "Top Left";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// TopLeftCombo
			//
			InitQuarterCombo(this.TopLeftCombo, "TopLeftCombo", 4, 1);
			//
			// label2
			//
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Location = new System.Drawing.Point(5, 27);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(78, 17);
			this.label2.TabIndex = 2;
			this.label2.Text = "Top Right";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// TopRightCombo
			//
			InitQuarterCombo(this.TopRightCombo, "TopRightCombo", 25, 3);
			//
			// label3
			//
			this.label3.BackColor = System.Drawing.SystemColors.Window;
			this.label3.Location = new System.Drawing.Point(5, 48);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(78, 17);
			this.label3.TabIndex = 4;
			this.label3.Text = "Bottom Left";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// BottomLeftCombo
			//
			InitQuarterCombo(this.BottomLeftCombo, "BottomLeftCombo", 46, 5);
			//
			// label4
			//
			this.label4.BackColor = System.Drawing.SystemColors.Window;
			this.label4.Location = new System.Drawing.Point(5, 69);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(78, 17);
			this.label4.TabIndex = 6;
			this.label4.Text = "Bottom Right";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// BottomRightCombo
			//
			InitQuarterCombo(this.BottomRightCombo, "BottomRightCombo", 67, 7);
			//
			// OWTilePropsForm
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(174, 94);
			this.Controls.Add(this.TilePropPanel);
			this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)(((WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft)
				| WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight)));
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.HideOnClose = true;
			this.Name = "OWTilePropsForm";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockRight;
			this.TabText = "OW Tile Properties";
			this.Text = "OW Tile Properties";
			this.Enter += new System.EventHandler(this.OnFocusEnter);
			this.TilePropPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void InitQuarterCombo(FlatCombo Combo, string sName, int nY, int nTabIndex)
		{
			Combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			Combo.DropDownWidth = 120;
			Combo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			Combo.ItemHeight = 13;
			Combo.Items.AddRange(new object[] {
												"0 Player (purple)",
												"1 Solid (blue)",
												"2 40 (teal)",
												"3 80 (periwinkle)",
												"4 C0 (yellow)",
												"5 Other (pink)"});
			Combo.Location = new System.Drawing.Point(83, nY);
			Combo.Name = sName;
			Combo.Size = new System.Drawing.Size(85, 21);
			Combo.TabIndex = nTabIndex;
			Combo.SelectedIndexChanged += new System.EventHandler(this.OnChangeSwatch);
		}
		#endregion

		/// <summary>
		/// Rebuilds the swatch from the four quarters; quarter values 1, 2, 3 and 4 (top left to
		/// bottom right) give 0x3412.
		/// </summary>
		private void OnChangeSwatch(object sender, EventArgs e)
		{
			if (!bNoUpdate)
			{
				nTilePropSwatch = 0;
				for (int i = 0; i < 4; i++)
					nTilePropSwatch |= (ushort)(QuarterCombo[i].SelectedIndex << nQuarterShift[i]);
			}
		}

		/// <summary>
		/// Takes a solidity word as the swatch and shows its quarters.
		/// </summary>
		public void DecodeTileProp(ushort nProp)
		{
			nTilePropSwatch = nProp;
			bNoUpdate = true;
			for (int i = 0; i < 4; i++)
				QuarterCombo[i].SelectedIndex = (nProp >> nQuarterShift[i]) & 0xF;
			bNoUpdate = false;
		}

		/// <summary>
		/// Switches the open overworld windows to the properties display mode, which shows the
		/// Solidity overlay.
		/// </summary>
		private void OnFocusEnter(object sender, EventArgs e)
		{
			foreach (Form Child in MForm.MdiChildren)
				if (Child.GetType() == typeof(OverworldForm))
					((OverworldForm)Child).SetDisplayMode(DisplayMode.Props);
		}
	}
}
