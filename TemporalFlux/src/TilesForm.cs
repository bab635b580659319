/*
 * Shows the tileset in a zoomable, scrollable picture box and turns mouse input on it into a copy
 * selection on the active location or overworld map's cTileMap. A press records the start corner
 * in tileset pixels. Dragging updates the size and draws a translucent highlight. The release
 * converts the rectangle to 16-pixel tile units, fills the map's AreaSelected and AreaTileProp
 * arrays, and hands the top-left tile to DrawSelectedTile for a 16x16 preview. Every redraw starts
 * from a fresh clone of bmpTiles, so older highlights vanish, and SelectTile replays the
 * press-and-release sequence for a tile chosen in code.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using WeifenLuo.WinFormsUI.Docking;
using FluxShared;
using GGRLib;
using PSVRender;

namespace Temporal_Flux
{
	internal class TilesForm : DockContent
	{
		/// <summary>
		/// The main window; its ActiveMdiChild decides which map every mouse handler edits, and its
		/// property panels receive the preview.
		/// </summary>
		private MDIForm MForm;

		// MouseDown = true;
		private bool bMouseDown;

		// Container for the unscaled tileset
		public Bitmap bmpTiles;

		// previous mouse position while moving
		private ushort nPrevMouseTileX;
		/// <summary>
		/// Together with nPrevMouseTileX, holds the 16-aligned unzoomed pixel corner of the last
		/// highlighted cell, so OnMouseMove redraws only when the cursor enters another cell.
		/// </summary>
		private ushort nPrevMouseTileY;

		// tiletype last tile was designated
		public byte nTileType;

		// For the scaled tileset for display
		private PictureBox imgTiles;
		private System.ComponentModel.Container components;
		public Panel TilesPanel;

		public TilesForm(MDIForm CallingForm)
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
			this.TilesPanel = new System.Windows.Forms.Panel();
			this.imgTiles = new System.Windows.Forms.PictureBox();
			this.TilesPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgTiles)).BeginInit();
			this.SuspendLayout();
			// 
			// TilesPanel
			// 
			this.TilesPanel.AutoScroll = true;
			this.TilesPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TilesPanel.Controls.Add(this.imgTiles);
			this.TilesPanel.Location = new System.Drawing.Point(1, 1);
			this.TilesPanel.Name = "TilesPanel";
			this.TilesPanel.Size = new System.Drawing.Size(264, 520);
			this.TilesPanel.TabIndex = 3;
			// 
			// imgTiles
			// 
			this.imgTiles.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.imgTiles.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.imgTiles.Location = new System.Drawing.Point(1, 1);
			this.imgTiles.Name = "imgTiles";
			this.imgTiles.Size = new System.Drawing.Size(260, 516);
			this.imgTiles.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.imgTiles.TabIndex = 2;
			this.imgTiles.TabStop = false;
			// 
			// TilesForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(266, 522);
			this.Controls.Add(this.TilesPanel);
			this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)((WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft) 
				| WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight));
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.HideOnClose = true;
			this.Name = "TilesForm";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockRight;
			this.TabText = "Tiles";
			this.Text = "TilesForm";
			this.Resize += new System.EventHandler(this.OnResize);
			this.TilesPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.imgTiles)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public void SelectTile(ushort nTile)
		{
			// The tile index keeps the column in its low four bits and the row above them, as
			// OnMouseUp stores it; nTile 0x13 gives x 48 and y 16 tileset pixels, multiplied by the
			// zoom factor because the handlers divide it out again.
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, ((nTile & 0x0F) << 4) * FluxShared.GlobalShared.nZoomFactor, (nTile & 0x1F0) * FluxShared.GlobalShared.nZoomFactor, 0);

			// Passing this as sender makes OnMouseUp take the multiple-selection path, so the
			// one-tile selection is converted and stored just as a click would be.
			OnMouseDown(this,e);
			OnMouseUp(this,e);
		}

		// when user releases a mouse button--set the new copy selection
		public void OnMouseUp(object sender, MouseEventArgs e)
		{
			// Coordinates arrive in zoomed picture-box pixels; dividing by the zoom factor gives
			// tileset pixels, the unit OnMouseDown stored the start corner in.
			MouseEventArgs eZoomed = new MouseEventArgs(e.Button,
				e.Clicks, e.X / GlobalShared.nZoomFactor, e.Y / GlobalShared.nZoomFactor, e.Delta);

			// button up
			bMouseDown = false;

			// get the active map form
			if (MForm.ActiveMdiChild != null)
			{
				// get the textype of the active form
				byte nActiveForm;

				// Type code 0 for locations and 1 for overworld maps; any other active child
				// returns without touching a selection.
				if (MForm.ActiveMdiChild.GetType() == typeof(LocationForm))
				{
					nActiveForm = 0;
				}
				else if(MForm.ActiveMdiChild.GetType() == typeof(OverworldForm))
				{
					nActiveForm = 1;
				}
				else
				{
					return;
				}

				// get the CalledForm
				MapForm CalledForm = (MapForm)MForm.ActiveMdiChild;
				cTileMap TheMap = CalledForm.TileMap;

				// save the tileset for later reference by FindTile
				GlobalState.RecentMap = TheMap;

				// if user selects subtiles, but no subtiles loaded--bail out
				if (nTileType == 1 && CalledForm.L3TileAsm == null)
				{
					// Without layer-3 assembly data the selection is forced to one tile at (1, 1)
					// in tile units and AreaSelected is not rebuilt, so no preview is drawn.
					TheMap.nCopyAreaSelectY = 1;
					TheMap.nCopyAreaSelectX = 1;
					TheMap.nCopyAreaSelectH = 1;
					TheMap.nCopyAreaSelectW = 1;
					return;
				}

				// if attempting a multiple selection
				if (sender != null)
				{
					// get clicked images on a 16X16 boundry
					ushort nNewX = (ushort)(eZoomed.X & 0xfff0);
					// The release point snapped to the 16-pixel grid; if it lies left of or above
					// the press point it becomes the start corner, so X and Y end up as the
					// smaller corner while W and H, set by OnMouseMove as distances, stay as they
					// are.
					ushort nNewY = (ushort)(eZoomed.Y & 0xfff0);

					// new area start
					if (nNewX < TheMap.nCopyAreaSelectX)
						TheMap.nCopyAreaSelectX = nNewX;
					if (nNewY < TheMap.nCopyAreaSelectY)
						TheMap.nCopyAreaSelectY = nNewY;

					// convert to map units
					TheMap.nCopyAreaSelectY = (ushort)(TheMap.nCopyAreaSelectY >> 4);
					// From here on position and size are in tile units. Example: press at (32,
					// 48), drag to (80, 16): OnMouseMove leaves W 48 and H 32, the release moves Y
					// to 16, and the shifts give X 2, Y 1, W 3, H 2, so the right column and
					// bottom row of the dragged box are left out.
					TheMap.nCopyAreaSelectX = (ushort)(TheMap.nCopyAreaSelectX >> 4);
					TheMap.nCopyAreaSelectH = (ushort)(TheMap.nCopyAreaSelectH >> 4);
					TheMap.nCopyAreaSelectW = (ushort)(TheMap.nCopyAreaSelectW >> 4);

					// ensure within bounds
					if (TheMap.nCopyAreaSelectY + TheMap.nCopyAreaSelectH > 32)
						TheMap.nCopyAreaSelectH = (ushort)(TheMap.nMaxHeight - TheMap.nCopyAreaSelectY);
					// Sizes that run past 16 columns or 32 rows are cut back to nMaxWidth or
					// nMaxHeight minus the start.
					if (TheMap.nCopyAreaSelectX + TheMap.nCopyAreaSelectW > 16)
						TheMap.nCopyAreaSelectW = (ushort)(TheMap.nMaxWidth - TheMap.nCopyAreaSelectX);

					// ensure within bounds
					if (TheMap.nCopyAreaSelectH != 0 && TheMap.nCopyAreaSelectH <= 64 &&
						TheMap.nCopyAreaSelectW != 0 && TheMap.nCopyAreaSelectW <= 64)
					{
						// initialize new Copy Area
						// we use 3 layers for everything for rendering simplicity
						for (ushort i = 0; i < 3; i++)
						{
							// Arrays are rebuilt only when both sizes are 1 to 64; all three
							// layers hold the same entries, laid out [layer][column][row], each
							// being (row << 4) | column, so X 2, Y 1 stores 0x12 in [i][0][0].
							TheMap.AreaSelected[i] = new ushort[TheMap.nCopyAreaSelectW][];

							for (byte j = 0; j < TheMap.nCopyAreaSelectW; j++)
								TheMap.AreaSelected[i][j] = new ushort[TheMap.nCopyAreaSelectH];
						}

						// store selected tiles in CopyArea
						for (ushort i = 0; i < 3; i++)
							for (byte j = 0; j < TheMap.nCopyAreaSelectH; j++)
								for (byte k = 0; k < TheMap.nCopyAreaSelectW; k++)
									TheMap.AreaSelected[i][k][j] = (ushort)(((j + TheMap.nCopyAreaSelectY) << 4) | (k + TheMap.nCopyAreaSelectX));

						// initialize the Prop array
						TheMap.AreaTileProp = new byte[TheMap.nCopyAreaSelectW][][];

						// One three-byte property slot per selected tile, laid out
						// [column][row][3] and left zeroed here.
						for (ushort i = 0; i < TheMap.nCopyAreaSelectW; i++)
						{
							TheMap.AreaTileProp[i] = new byte[TheMap.nCopyAreaSelectH][];

							for (byte j = 0; j < TheMap.nCopyAreaSelectH; j++)
								TheMap.AreaTileProp[i][j] = new byte[3];
						}
					}
				}

				// valid selection required (after 1click selections are decoded)
				if (TheMap.nCopyAreaSelectH == 0 || TheMap.nCopyAreaSelectW == 0)
					return;

				// draw the selected tiles
				DrawSelectedTile(0);

				// Only location maps, and only when a real or replayed click supplied a sender,
				// reset the property swatch to 0 and decode again through DecodeSwatch.
				if (nActiveForm == 0 && sender != null)
				{
					MForm.TPropForm.nTilePropSwatch = 0;
					MForm.TPropForm.DecodeSwatch();
				}

				// create a copy not locked by the bitmap
				imgTiles.Image = bmpTiles.Clone(new Rectangle(0, 0,
					bmpTiles.Width, bmpTiles.Height), bmpTiles.PixelFormat);
				// The clone drops any hover highlight drawn into the previous display image; the
				// forced collection targets the discarded clones.
				System.GC.Collect();
			}
		}

		/// <summary>
		/// Builds a 16x16 preview of the top-left selected tile, AreaSelected[0][0][0], from four
		/// 8x8 subtiles and puts it in the location or overworld property panel; nQuad is only
		/// passed on to SelectSubtileAsm.
		/// </summary>
		public unsafe void DrawSelectedTile(byte nQuad)
		{
			// get the active form
			MapForm CalledForm = (MapForm)MForm.ActiveMdiChild;
			cTileMap TheMap = CalledForm.TileMap;

			// get the active textype
			byte nActiveForm;

			// Form code 0 for locations, 1 for overworld, 2 otherwise; it moves the layer-1/2
			// bounds limit and picks which panel gets the preview.
			if (CalledForm.GetType() == typeof(LocationForm))
			{
				nActiveForm = 0;
			}
			else if(CalledForm.GetType() == typeof(OverworldForm))
			{
				nActiveForm = 1;
			}
			else
			{
				nActiveForm = 2;
			}

			ushort nQuadWord;

			Bitmap bmpSP = new Bitmap(16, 16);
			PutSubtileVar TileInfo = new PutSubtileVar();
			TileInfo.WorkingImage = bmpSP;
			TileInfo.WorkingPalette = CalledForm.LPalette;

			// Tile type 0 draws from layer-1/2 data with planes 1 and 3 set; any other type uses
			// layer-3 data with plane 1 only.
			if (nTileType == 0)
			{
				TileInfo.nBitPlanes = BitPlanes.BitPlane1 | BitPlanes.BitPlane3;
				TileInfo.WorkingBuffer = CalledForm.L12SubtileData;
			}
			else
			{
				TileInfo.nBitPlanes = BitPlanes.BitPlane1;
				TileInfo.WorkingBuffer = CalledForm.L3SubtileData;
			}

			// decode the subtiles
			BitmapData BmpData = bmpSP.LockBits(new System.Drawing.Rectangle(0, 0, bmpSP.Width, bmpSP.Height),
				ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			// PutSubtile writes through this pointer, so all four calls must happen before
			// UnlockBits.
			TileInfo.nWorkingImage = (byte*)BmpData.Scan0.ToPointer();

			// Each tile's assembly is four 16-bit words at tile * 8 + i * 2; word i fills quarter
			// i, placed by dx and dy as 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right.
			for (int i = 0; i < 4; i++)
			{
				if (nTileType == 0)
				{
					nQuadWord = (PSVRender.SNES.GetShort(CalledForm.L12TileAsm,
						(TheMap.AreaSelected[0][0][0] << 3) + (i << 1)));

					// The low ten bits pick a 32-byte subtile; locations count from subtile 256,
					// so lower indexes wrap to large ushort offsets and fail the bounds test.
					// Example: word 0x4D12 gives subtile 274, start (274 - 256) * 32 = 576 on a
					// location, palette 3 and flip 1.
					if (nActiveForm == 0)
						TileInfo.nDecodingStart = (ushort)(((nQuadWord & 1023) - 256) << 5);
					else
						TileInfo.nDecodingStart = (ushort)((nQuadWord & 1023) << 5);

					// ensure within bounds
					if (TileInfo.nDecodingStart < 24576+(nActiveForm * 4096))
					{
						// Bits 14-15 are the flip and bits 10-12 the palette shift; the accepted
						// start limit is 24576 bytes for locations and grows by 4096 per higher
						// form code.
						TileInfo.nFlip = (byte)(nQuadWord >> 14);
						TileInfo.nPaletteShift = (byte)((nQuadWord & 7168) >> 10);
						TileInfo.dx = ((i % 2) << 3);
						TileInfo.dy = ((i & 2) << 2);
						TileInfo.PutSubtile();
					}
				}
				else
				{
					// Masks the stored index in AreaSelected to its low byte, a change that stays
					// after this call.
					TheMap.AreaSelected[0][0][0] &= 0xff;

					nQuadWord = (SNES.GetShort(CalledForm.L3TileAsm,
						(TheMap.AreaSelected[0][0][0] << 3) + (i << 1)));
		
					// Layer-3 subtiles are 16 bytes each and must start below 0x1000 to be drawn.
					TileInfo.nDecodingStart = (ushort)((nQuadWord & 1023) << 4);

					// ensure within bounds
					if (TileInfo.nDecodingStart < 0x1000)
					{
						TileInfo.nFlip = (byte)(nQuadWord >> 14);
						TileInfo.nPaletteShift = (byte)((nQuadWord & 7168) >> 10);
						TileInfo.dx = ((i % 2) << 3);
						TileInfo.dy = ((i & 2) << 2);
						TileInfo.PutSubtile();
					}
				}
			}
			// unlock bits for GC and Bitmap references
			bmpSP.UnlockBits(BmpData);

			// Locations send the preview to the location property panel; every other form code
			// uses the overworld panel.
			if (nActiveForm == 0)
			{
				GlobalState.LocPropForm.imgL12SelectedTile.Image = bmpSP;
				GlobalState.LocPropForm.SelectSubtileAsm(nQuad);
			}
			else
			{
				MForm.OWPropForm.imgL12SelectedTile.Image = bmpSP;
				MForm.OWPropForm.SelectSubtileAsm(nQuad);
			}
		}

		/// <summary>
		/// Redraws only when the cursor enters another 16-pixel cell, each time from a fresh clone
		/// of bmpTiles so the previous highlight disappears.
		/// </summary>
		public void OnMouseMove(object sender, MouseEventArgs e)
		{
			// get the active form
			if (MForm.ActiveMdiChild != null)
			{
				// find out the active form type
				if(MForm.ActiveMdiChild.GetType() != typeof(LocationForm) &&
					MForm.ActiveMdiChild.GetType() != typeof(OverworldForm))
				{
					return;
				}

				// get the zoomed mouse coordinates
				MouseEventArgs eZoom = new MouseEventArgs(e.Button, e.Clicks,
					e.X / GlobalShared.nZoomFactor, e.Y / GlobalShared.nZoomFactor, e.Delta);

				// get the 16x16 clickd image
				ushort nNewX = (ushort)(eZoom.X & 0xfff0);
				ushort nNewY = (ushort)(eZoom.Y & 0xfff0);

				// if mouse has moved onto a new tile
				if (nNewX != nPrevMouseTileX || nNewY != nPrevMouseTileY)
				{
					// create a copy not locked by the bitmap
					imgTiles.Image = bmpTiles.Clone(new Rectangle(0, 0,
						bmpTiles.Width, bmpTiles.Height), bmpTiles.PixelFormat);
					System.GC.Collect();

					// create this after, so graphics objects not mucked up by
					// releasing imgTilemap.Image in this way
					Graphics g = Graphics.FromImage(imgTiles.Image);

					// overwrite existing mouse over highlight
					g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

					// get the active workign tilemap
					cTileMap TheMap = ((MapForm)MForm.ActiveMdiChild).TileMap;

					// draw the selection highlight
					if (bMouseDown == true)
					{
						// initialize new selection dimensions
						ushort nSelW = 0;
						ushort nSelH = 0;
						ushort RegionX = 0;
						ushort RegionY = 0;

						// While the button is held, W and H become pixel distances from the press
						// corner and the highlight starts at whichever corner is smaller; X and Y
						// keep the press point until OnMouseUp.
						if (nNewX < TheMap.nCopyAreaSelectX )
						{
							nSelW = (ushort)(TheMap.nCopyAreaSelectX - nNewX);
							RegionX = nNewX;
						}
						else
						{
							nSelW = (ushort)(nNewX - TheMap.nCopyAreaSelectX);
							RegionX = TheMap.nCopyAreaSelectX;
						}

						if (nNewY < TheMap.nCopyAreaSelectY)
						{
							nSelH = (ushort)(TheMap.nCopyAreaSelectY  - nNewY);
							RegionY = nNewY;
						}
						else
						{
							nSelH = (ushort)(nNewY - TheMap.nCopyAreaSelectY);
							RegionY = TheMap.nCopyAreaSelectY;
						}

						// if they changed the selection--update it
						if (nSelW != TheMap.nCopyAreaSelectW || nSelH != TheMap.nCopyAreaSelectH)
						{
							// Stored in pixels here; OnMouseUp shifts them to tile units, and
							// dragging back onto the start cell leaves 0, which OnMouseUp rejects.
							TheMap.nCopyAreaSelectW = nSelW;
							TheMap.nCopyAreaSelectH = nSelH;

							g.FillRectangle(new SolidBrush(Color.FromArgb(32, 255, 255, 255)),
								RegionX, RegionY, nSelW, nSelH);
						}
					}
					else if (TheMap.AreaSelected !=null && TheMap.nCopyAreaSelectH != 0 && TheMap.nCopyAreaSelectH <=64 &&
						TheMap.nCopyAreaSelectW != 0 && TheMap.nCopyAreaSelectW <= 64)
					{
						// Without a drag, a valid previous selection of 1 to 64 tiles each way is
						// shown at the cursor in its tile size times 16, otherwise a single cell.
						g.FillRectangle(new SolidBrush(Color.FromArgb(32, 255, 255, 255)),
							nNewX, nNewY, TheMap.nCopyAreaSelectW * 16, TheMap.nCopyAreaSelectH * 16);
					}
					else
					{
						g.FillRectangle(new SolidBrush(Color.FromArgb(32, 255, 255, 255)),
							nNewX, nNewY, 16, 16);
					}

					// refresh the screen-resetting the imgTiles.Image
					imgTiles.Invalidate();
					g.Dispose();

					nPrevMouseTileX = nNewX;
					nPrevMouseTileY = nNewY;
				}
			}
		}

		// when user presses mouse button--start the selection region
		public void OnMouseDown(object sender, MouseEventArgs e)
		{
			MouseEventArgs zoomed = new MouseEventArgs(e.Button, e.Clicks,
				e.X / GlobalShared.nZoomFactor, e.Y / GlobalShared.nZoomFactor, e.Delta);

			// find the active form
			if (MForm.ActiveMdiChild != null)
			{
				// find out the active form type
				if(!(MForm.ActiveMdiChild.GetType() == typeof(LocationForm) ||
					MForm.ActiveMdiChild.GetType() == typeof(OverworldForm)))
				{
					return;
				}

				// get the CalledForm
				MapForm CalledForm = (MapForm)MForm.ActiveMdiChild;
				cTileMap TheMap = CalledForm.TileMap;

				bMouseDown = true;

				// Starts a selection in tileset pixels: the 16-aligned press corner and a one-tile
				// 16x16 size, which OnMouseUp later turns into tile units.
				TheMap.nCopyAreaSelectX = (ushort)(zoomed.X & 0xfff0);
				TheMap.nCopyAreaSelectY = (ushort)(zoomed.Y & 0xfff0);
				TheMap.nCopyAreaSelectW = 16;
				TheMap.nCopyAreaSelectH = 16;
			}
		}

		public void OnUpdateZoom()
		{
			// insure tileset has been initialized
			if (bmpTiles == null)
				return;

			// resize picture box to fit the new zoomed tileset
			imgTiles.Height = (bmpTiles.Height + 4) * GlobalShared.nZoomFactor;
			// Box size is (tileset + 4) * zoom, so a 128-pixel-wide tileset at zoom 2 gives 264;
			// StretchImage scales the image to it.
			imgTiles.Width = (bmpTiles.Width + 4) * GlobalShared.nZoomFactor;

			// redraw the tileset
			imgTiles.Refresh();
		}

		// accepts the unscaled set of tiles and stores them, then scales them
		public void SetTiles(Bitmap bmpTilesIn)
		{
			bmpTiles = bmpTilesIn;
			// Assigned before the null check so a null tileset clears the display.
			imgTiles.Image = bmpTiles;

			// insure tileset has been initialized
			if (bmpTiles == null)
				return;

			// resize picture box to fit the new zoomed tileset
			imgTiles.Size = new System.Drawing.Size((bmpTiles.Width + 4) * GlobalShared.nZoomFactor,
				(bmpTiles.Height + 4) * GlobalShared.nZoomFactor);
		}

		// gives an accurate pictbox for coordinate mapping to tilemap
		public PictureBox GetTiles()
		{
			return imgTiles;
		}

		private void OnResize(object sender, System.EventArgs e)
		{
			int nWidth = ClientRectangle.Width;
			int nHeight = ClientRectangle.Height;

			// Keeps the panel, placed at (1, 1), 3 pixels smaller than the client area each way.
			TilesPanel.Width = nWidth - 3;
			TilesPanel.Height = nHeight - 3;
		}
	}
}
