/*
 * Provides the shared editor window behind both location maps (nType 0) and overworld maps (any
 * other nType), with buffer sizes, the name combo and the property form chosen once at
 * construction. Mouse events are scaled down by the zoom factor and snapped to 16-pixel cells. A
 * right drag builds a copy rectangle on TileMap and a left drag builds a paste rectangle; mouse-up
 * then commits the paste or finishes the copy. Overlay menu checks are stored per DisplayMode in
 * bDisplayState: SetDisplayMode loads them and OnCheckMenu saves them. Subclasses supply tileset
 * drawing, memory writes, revert and focus handling.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

using PSVRender;
using FluxShared;
using GGRLib;

namespace Temporal_Flux
{
	/// <summary>
	/// Abstract base; derived forms must implement the tileset, palette, write-back and focus
	/// members declared abstract below.
	/// </summary>
	internal abstract class MapForm : DockContent
	{
		public byte[] L3SubtileData = new byte[0x1000];
		/// <summary>
		/// Allocated in ExtraInit, which the constructor runs before handing this array to
		/// ChunkVar12 as its working buffer.
		/// </summary>
		public byte[] L12SubtileData;	//24576 for Location, 28672 for Overworld

		public byte[] L12TileAsm;
		public byte[] L3TileAsm;

		public Color[] LPalette = new Color[128];
		protected Bitmap bmpL12Subtiles;
		protected Bitmap bmpL3Subtiles;
		protected Bitmap bmpL3Tiles;
		protected Bitmap bmpL12Tiles;
		public byte[] nTilePrior;	//3072 for Location, 2048 for Overworld
		
		protected PutSubtileVar ChunkVar12 = new PutSubtileVar();
		public CompressionDataVar DecVar = new CompressionDataVar();
		/// <summary>
		/// While set, ChangeMap only updates tile data, and ChangePalette and ChangeMask do
		/// nothing.
		/// </summary>
		public bool bNoUpdate;
		protected bool bMouseDown;	// mouse button state
		public MDIForm MForm;
		public ushort nLocation; // Zero-based location number
		protected ushort nEvents;
		protected ushort nMap;
		protected byte nLPalette;
		protected byte[] nTileset = new byte[8];
		protected byte nL3Tileset;
		/// <summary>
		/// Tick count of the last resize; OnMapMouseUp ignores releases within one second of it.
		/// </summary>
		protected long nResizeTime;
		/// <summary>
		/// Last snapped cell under the cursor; OnMapMouseMove repaints only when the cell changes.
		/// </summary>
		protected ushort nPrevMouseTileX;
		protected ushort nPrevMouseTileY;
		public MenuItem[] mnuLayer;
		/// <summary>
		/// Item 0 (Normal) is checked exactly when none of items 1 to 4 is checked; items 5 and 6
		/// toggle on their own.
		/// </summary>
		public MenuItem[] mnuExplicit = new MenuItem[7];

		/// <summary>
		/// Indexed [(byte)DisplayMode][i], where flag i mirrors mnuMap.MenuItems[4 + i]. After the
		/// three layer items are inserted, that covers Exits through Music Transition.
		/// </summary>
		private bool[][] bDisplayState = new bool[5][];	// store the states
		private byte nType;			// distinguish maps from overworlds
		private DisplayMode Display;
		/// <summary>
		/// Its SelectedIndex picks the target slot for Write To Memory and the number in the PNG
		/// file name.
		/// </summary>
		private FlatCombo LocCombo;	// used for saving to map.  overworld and location are different.

		public cTileMap TileMap;
		public System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem menuItem8;
		protected System.Windows.Forms.MenuItem mnuLocation;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem4;
		protected System.Windows.Forms.MenuItem mnuMap;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MainMenu LocMenu;
		public System.Windows.Forms.MenuItem mnuScrollMask;
		public System.Windows.Forms.MenuItem mnuExits;
		public System.Windows.Forms.PictureBox imgMap;
		public System.Windows.Forms.MenuItem mnuSolidity;
		public System.Windows.Forms.MenuItem mnuZPlane;
		public System.Windows.Forms.MenuItem mnuWind;
		public System.Windows.Forms.MenuItem mnuBattle;
		public System.Windows.Forms.MenuItem mnuNPC;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		public System.Windows.Forms.MenuItem mnuDoorTrigger;
		public System.Windows.Forms.MenuItem mnuUnk120;
		public System.Windows.Forms.MenuItem mnuTreasure;
		private System.Windows.Forms.MenuItem mnuExp;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.SaveFileDialog SaveFileDlg;
		public System.Windows.Forms.MenuItem mnuMusicTransition;
		public System.Windows.Forms.MenuItem mnuNLZ;

		public MapForm(MDIForm CallingForm, byte nTypeIn)
		{
			MForm = CallingForm;
			nType = nTypeIn;
			// InitializeComponent must run first because ExtraInit adds items to mnuMap and
			// mnuExp, which it creates.
			InitializeComponent();
			ExtraInit();
            DecVar.nDecRoutine = CompressionRoutines.LC_LZ2;
            DecVar.WorkingBuffer = new byte[65536];
			ChunkVar12.nBitPlanes = BitPlanes.BitPlane1 | BitPlanes.BitPlane3;
			// Valid only because ExtraInit has already allocated L12SubtileData at the size for
			// this map kind.
			ChunkVar12.WorkingBuffer = L12SubtileData;
			ChunkVar12.WorkingPalette = new Color[16];
			// Fills the 16-entry working palette with greys.
			PSV.GetGreyPalette(ref ChunkVar12.WorkingPalette, 16);
		}

		private void ExtraInit()
		{
			// Layer menu
			mnuLayer = new MenuItem[3];
			// Layers 1 and 2 start checked and Layer 3 starts unchecked; the mouse-up handler uses
			// Layer 3's check to choose which tile form receives the selection.
			mnuLayer[0] = new MenuItem("Layer 1", OnCheckLayer, Shortcut.Ctrl1);
			mnuLayer[1] = new MenuItem("Layer 2", OnCheckLayer, Shortcut.Ctrl2);
			mnuLayer[2] = new MenuItem("Layer 3", OnCheckLayer, Shortcut.Ctrl3);
			for (byte i = 0; i < 3; i++)
			{
				if (i < 2)
				{
					mnuLayer[i].Checked = true;
				}	
				mnuLayer[i].Index = i;
				// Add with an index inserts at the front, so the designer items shift down by
				// three; the 4 + i lookups elsewhere depend on this offset.
				this.mnuMap.MenuItems.Add(i, mnuLayer[i]);
			}

			// Explicit paste types menu
			mnuExplicit[0] = new MenuItem("Normal", OnExplicit, Shortcut.CtrlShift0);
			mnuExplicit[1] = new MenuItem("Layer 1", OnExplicit, Shortcut.CtrlShift1);
			mnuExplicit[2] = new MenuItem("Layer 2", OnExplicit, Shortcut.CtrlShift2);
			mnuExplicit[3] = new MenuItem("Layer 3", OnExplicit, Shortcut.CtrlShift3);
			mnuExplicit[4] = new MenuItem("Properties", OnExplicit, Shortcut.CtrlShift4);
			mnuExplicit[5] = new MenuItem("Most Recent Copy", OnExplicit, Shortcut.CtrlShift5);
			mnuExplicit[6] = new MenuItem("Swap L1 and L2", OnExplicit, Shortcut.CtrlShift6);
			for (byte i = 0; i < 7; i++)
			{
				mnuExplicit[i].Index = i;
				this.mnuExp.MenuItems.Add(i, mnuExplicit[i]);
			}
			mnuExplicit[0].Checked = true;

			// Misc properties of locations or overworlds
			if (nType == 0)
			{
				L12SubtileData = new byte[24576];
				nTilePrior = new byte[3072];
				LocCombo = GlobalState.LocPropForm.LocationCombo;
			}
			else
			{
				L12SubtileData = new byte[28672];
				nTilePrior = new byte[2048];
				LocCombo = MForm.OWPropForm.OverworldCombo;
			}

			// Display combination initialization
			for (byte i = 0; i < 5; i++)
			{
				bDisplayState[i] = new bool[10];
			}
			// Default overlay per mode: mode 1 shows Exits (flag 0), mode 2 Music Transition (flag
			// 9), mode 3 Solidity (flag 2), mode 4 Treasure (flag 1), and mode 0 shows none.
			bDisplayState[1][0] = true;
			bDisplayState[2][9] = true;
			bDisplayState[3][2] = true;
			bDisplayState[4][1] = true;
		}

		// Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.LocMenu = new System.Windows.Forms.MainMenu(this.components);
			this.mnuLocation = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.mnuMap = new System.Windows.Forms.MenuItem();
			this.mnuScrollMask = new System.Windows.Forms.MenuItem();
			this.mnuExits = new System.Windows.Forms.MenuItem();
			this.mnuTreasure = new System.Windows.Forms.MenuItem();
			this.mnuSolidity = new System.Windows.Forms.MenuItem();
			this.mnuWind = new System.Windows.Forms.MenuItem();
			this.mnuZPlane = new System.Windows.Forms.MenuItem();
			this.mnuBattle = new System.Windows.Forms.MenuItem();
			this.mnuNPC = new System.Windows.Forms.MenuItem();
			this.mnuDoorTrigger = new System.Windows.Forms.MenuItem();
			this.mnuUnk120 = new System.Windows.Forms.MenuItem();
			this.mnuMusicTransition = new System.Windows.Forms.MenuItem();
			this.mnuNLZ = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.mnuExp = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.imgMap = new System.Windows.Forms.PictureBox();
			this.SaveFileDlg = new System.Windows.Forms.SaveFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.imgMap)).BeginInit();
			this.SuspendLayout();
			// 
			// LocMenu
			// 
			this.LocMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuLocation,
            this.mnuMap});
			// 
			// mnuLocation
			// 
			this.mnuLocation.Index = 0;
			this.mnuLocation.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem2,
            this.menuItem8,
            this.menuItem9});
			this.mnuLocation.Text = "Location";
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.Shortcut = System.Windows.Forms.Shortcut.F2;
			this.menuItem1.Text = "Rename...";
			this.menuItem1.Click += new System.EventHandler(this.OnRename);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "Default Names";
			this.menuItem2.Click += new System.EventHandler(OnDefaultNames);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 2;
			this.menuItem8.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftZ;
			this.menuItem8.Text = "Revert";
			this.menuItem8.Click += new System.EventHandler(this.OnRevert);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 3;
			this.menuItem9.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.menuItem9.Text = "Write To Memory";
			this.menuItem9.Click += new System.EventHandler(this.OnWriteToMemory);
			// 
			// mnuMap
			// 
			this.mnuMap.Index = 1;
			this.mnuMap.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuScrollMask,
            this.mnuExits,
            this.mnuTreasure,
            this.mnuSolidity,
            this.mnuWind,
            this.mnuZPlane,
            this.mnuBattle,
            this.mnuNPC,
            this.mnuDoorTrigger,
            this.mnuUnk120,
            this.mnuMusicTransition,
            this.mnuNLZ,
            this.menuItem7,
            this.mnuExp,
            this.menuItem4,
            this.menuItem3});
			this.mnuMap.Text = "Map";
			// 
			// mnuScrollMask
			// 
			this.mnuScrollMask.Checked = true;
			this.mnuScrollMask.Index = 0;
			this.mnuScrollMask.Shortcut = System.Windows.Forms.Shortcut.Ctrl4;
			this.mnuScrollMask.Text = "Scroll Mask";
			this.mnuScrollMask.Click += new System.EventHandler(this.OnCheckMenu);
			// 
			// mnuExits
			// 
			this.mnuExits.Index = 1;
			this.mnuExits.Shortcut = System.Windows.Forms.Shortcut.Ctrl5;
			this.mnuExits.Text = "Exits";
			this.mnuExits.Click += new System.EventHandler(this.OnCheckMenu);
			// 
			// mnuTreasure
			// 
			this.mnuTreasure.Index = 2;
			this.mnuTreasure.Shortcut = System.Windows.Forms.Shortcut.CtrlT;
			this.mnuTreasure.Text = "Treasure";
			this.mnuTreasure.Click += new System.EventHandler(this.OnCheckMenu);
			// 
			// mnuSolidity
			// 
			this.mnuSolidity.Index = 3;
			this.mnuSolidity.Shortcut = System.Windows.Forms.Shortcut.Ctrl6;
			this.mnuSolidity.Text = "Solidity";
			this.mnuSolidity.Click += new System.EventHandler(this.OnCheckMenu);
			// 
			// mnuWind
			// 
			this.mnuWind.Index = 4;
			this.mnuWind.Shortcut = System.Windows.Forms.Shortcut.Ctrl7;
			this.mnuWind.Text = "Wind";
			this.mnuWind.Click += new System.EventHandler(this.OnCheckMenu);
			// 
			// mnuZPlane
			// 
			this.mnuZPlane.Index = 5;
			this.mnuZPlane.Shortcut = System.Windows.Forms.Shortcut.Ctrl8;
			this.mnuZPlane.Text = "Z-Plane";
			this.mnuZPlane.Click += new System.EventHandler(this.OnCheckMenu);
			// 
			// mnuBattle
			// 
			this.mnuBattle.Index = 6;
			this.mnuBattle.Shortcut = System.Windows.Forms.Shortcut.Ctrl9;
			this.mnuBattle.Text = "Battle Solidity";
			this.mnuBattle.Click += new System.EventHandler(this.OnCheckMenu);
			// 
			// mnuNPC
			// 
			this.mnuNPC.Index = 7;
			this.mnuNPC.Text = "NPC Solidity";
			this.mnuNPC.Click += new System.EventHandler(this.OnCheckMenu);
			// 
			// mnuDoorTrigger
			// 
			this.mnuDoorTrigger.Index = 8;
			this.mnuDoorTrigger.Text = "Door Trigger";
			this.mnuDoorTrigger.Click += new System.EventHandler(this.OnCheckMenu);
			// 
			// mnuUnk120
			// 
			this.mnuUnk120.Index = 9;
			this.mnuUnk120.Text = "Unknown 1.20";
			this.mnuUnk120.Click += new System.EventHandler(this.OnCheckMenu);
			// 
			// mnuMusicTransition
			// 
			this.mnuMusicTransition.Index = 10;
			this.mnuMusicTransition.Text = "Music Transition";
			this.mnuMusicTransition.Click += new System.EventHandler(this.OnCheckMenu);
			// 
			// mnuNLZ
			// 
			this.mnuNLZ.Index = 11;
			this.mnuNLZ.Text = "No Landing Zone";
			this.mnuNLZ.Click += new System.EventHandler(this.OnCheckMenu);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 12;
			this.menuItem7.Text = "-";
			// 
			// mnuExp
			// 
			this.mnuExp.Index = 13;
			this.mnuExp.Text = "Explicit Paste";
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 14;
			this.menuItem4.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
			this.menuItem4.Text = "Save Map To PNG";
			this.menuItem4.Click += new System.EventHandler(this.OnSaveMapToPNG);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 15;
			this.menuItem3.Text = "Decode All Treasure...";
			this.menuItem3.Click += new System.EventHandler(this.OnDecodeChests);
			// 
			// imgMap
			// 
			this.imgMap.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.imgMap.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.imgMap.Location = new System.Drawing.Point(1, 3);
			this.imgMap.Name = "imgMap";
			this.imgMap.Size = new System.Drawing.Size(404, 245);
			this.imgMap.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.imgMap.TabIndex = 1;
			this.imgMap.TabStop = false;
			this.imgMap.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMapMouseDown);
			this.imgMap.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMapMouseMove);
			this.imgMap.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMapMouseUp);
			// 
			// SaveFileDlg
			// 
			this.SaveFileDlg.AddExtension = false;
			this.SaveFileDlg.DefaultExt = "txt";
			this.SaveFileDlg.FileName = "Chests.txt";
			this.SaveFileDlg.Filter = "Text Files (*.txt)|*.txt";
			this.SaveFileDlg.OverwritePrompt = false;
			// 
			// MapForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(406, 249);
			this.Controls.Add(this.imgMap);
			this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Menu = this.LocMenu;
			this.Name = "MapForm";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.Document;
			this.ShowInTaskbar = false;
			this.TabText = "Location";
			this.Text = "Location";
			this.Deactivate += new System.EventHandler(this.OnFocusLeave);
			this.Resize += new System.EventHandler(this.OnResize);
			this.Activated += new System.EventHandler(this.OnFocusEnter);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClose);
			((System.ComponentModel.ISupportInitialize)(this.imgMap)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		// MENU COMMANDS

		// Save to memory
		protected void OnWriteToMemory(object sender, EventArgs e)
		{
			// Writes into the slot currently selected in this map kind's combo.
			WriteToMemory(((uint)LocCombo.SelectedIndex));
		}

		protected abstract void OnRevert(object sender, EventArgs e);

		// Save to memory
		public abstract void WriteToMemory(uint nIndex);

		// Redraw map tile
		public void ChangeMap()
		{
			// Tile data is always updated; only the redraw is skipped while bNoUpdate is set.
			TileMap.ChangeMap();
			if (!bNoUpdate)
			{
				TileMap.RedrawMap();
			}
		}

		public void ChangePalette()
		{
			if (!bNoUpdate)
			{
				// Re-renders both tile sets with the new palette and then redraws the whole map.
				DrawL3Tiles();
				DrawL12Tiles();
				TileMap.RedrawMap();
			}
		}

		public abstract void ChangeTileset12();

		public abstract void DrawL12Tiles();

		public abstract void ChangeTileset3();

		public abstract void DrawL3Tiles();

		// Show
		protected abstract void OnFocusEnter(object sender, EventArgs e);

		protected abstract void OnFocusLeave(object sender, EventArgs e);

		// Close
		protected abstract void OnClose(object sender, FormClosingEventArgs e);

		// Print location to png
		private void OnSaveMapToPNG(object sender, EventArgs e)
		{
			string sFilename = "ct";
			if (nType==0)
			{
				sFilename += "loc";
			}
			else
			{
				sFilename += "ow";
			}
			// The path is relative, so the PNG goes to the current working directory and replaces
			// any file of the same name there.
			sFilename += SNES.HexStr(LocCombo.SelectedIndex, 3) + ".png";
			imgMap.Image.Save(sFilename, System.Drawing.Imaging.ImageFormat.Png);
		}

		// Toggle layer check
		public void OnCheckLayer(object sender, EventArgs e)
		{
			Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			MenuItem ClickedItem = (MenuItem)sender;
			ClickedItem.Checked = !ClickedItem.Checked;

			// A layer toggle needs a full RedrawMap, while overlay toggles use the cheaper
			// RestoreMap.
			this.TileMap.RedrawMap();

			Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		public void OnExplicit(object sender, EventArgs e)
		{
			MenuItem ClickedItem = (MenuItem)sender;
			// Clicking Normal clears the four layer and property flags but leaves Most Recent Copy
			// and Swap unchanged.
			if (mnuExplicit[0] == ClickedItem)
			{
				mnuExplicit[0].Checked = true;
				mnuExplicit[1].Checked = false;
				mnuExplicit[2].Checked = false;
				mnuExplicit[3].Checked = false;
				mnuExplicit[4].Checked = false;
			}
			else
			{
				ClickedItem.Checked = !ClickedItem.Checked;
				// Example: checking Layer 1 unchecks Normal; unchecking Layer 1 again leaves none
				// of 1 to 4 checked, so Normal comes back on.
				if (mnuExplicit[1].Checked || mnuExplicit[2].Checked || mnuExplicit[3].Checked || mnuExplicit[4].Checked)
				{
					mnuExplicit[0].Checked = false;
				}
				else
				{
					mnuExplicit[0].Checked = true;
				}
			}
		}

		// MOUSE FUNCTIONS

		// Mouse up
		public void OnMapMouseUp(object sender, MouseEventArgs e)
		{
			bMouseDown = false;
			// A tick is 100 ns, so 10,000,000 ticks is one second. A release within a second of a
			// resize or of MForm.nOpenTime is dropped, after bMouseDown has already been cleared.
			long nCutoffTime = DateTime.Now.Ticks - 10000000;
			if (nResizeTime > nCutoffTime || MForm.nOpenTime > nCutoffTime) return; // cancel mouse up event if form was resized recently

			// Integer division turns zoomed screen pixels into map pixels; at zoom 2, screen X 101
			// becomes map X 50.
			MouseEventArgs e2 = new MouseEventArgs(e.Button, e.Clicks,
				e.X/GlobalShared.nZoomFactor, e.Y/GlobalShared.nZoomFactor, e.Delta);

			if (e.Button == MouseButtons.Left)
			{
				// A left release writes the pending paste rectangle into the map.
				TileMap.ChangeMapTile(e2); // update tile data
			}
			else
			{
				TileMap.bCopyFinished = true;
				TileMap.SelectMapTile(e2);
				// A right release ends the copy and forwards the selection to the L3 tile form
				// when Layer 3 is checked, and to the L1/L2 form otherwise.
				if (mnuLayer[2].Checked) // depending on the layer, update the proper one
				{
					GlobalState.L3TilesForm.OnMouseUp(null, e2);
				}
				else
				{
					GlobalState.L12TilesForm.OnMouseUp(null, e2);
				}
			}
		}

		// Mouse movement
		public void OnMapMouseMove(object sender, MouseEventArgs e)
		{
			MouseEventArgs e2 = new MouseEventArgs(e.Button, e.Clicks,
				e.X/GlobalShared.nZoomFactor, e.Y/GlobalShared.nZoomFactor, e.Delta);
			MForm.CoordStatus.Text = "(" + e2.X.ToString("X") + ", " + e2.Y.ToString("X") + ")";
			
			// Clearing the low four bits snaps to the 16-pixel cell; X 0x2B becomes 0x20.
			ushort nTileX = (ushort)((e2.X) & 0xFFF0);
			ushort nTileY = (ushort)((e2.Y) & 0xFFF0);
			
			// Redraw the map, if it's necessary
			if (nTileX != nPrevMouseTileX || nTileY != nPrevMouseTileY)
			{
				// Each cell change starts from a restored map image, so only one highlight is ever
				// layered on it.
				TileMap.RestoreMap();
				Graphics Graph = Graphics.FromImage(imgMap.Image);
				Graph.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

				ushort[][][] AreaSelected = TileMap.AreaSelected;
				ushort nAreaSelectH = TileMap.nCopyAreaSelectH;
				ushort nAreaSelectW = TileMap.nCopyAreaSelectW;
				// With Most Recent Copy checked on a location, the hover preview takes its size
				// from the shared GlobalState.RecentMap selection instead of this map's.
				if (nType == 0 && mnuExplicit[5].Checked)
				{
					AreaSelected = GlobalState.RecentMap.AreaSelected;
					nAreaSelectH = GlobalState.RecentMap.nCopyAreaSelectH;
					nAreaSelectW = GlobalState.RecentMap.nCopyAreaSelectW;
				}

				if (bMouseDown) // If the mouse button is down
				{
					TileMap.bAreaSelectStarted = true;
					if (e2.Button == MouseButtons.Right)
					{
						// Builds a normalized rectangle from the anchor cell to the cursor cell.
						// With anchor X 0x40 and cursor 0x20, newX is 0x20 and newW is 0x20
						// pixels; on the anchor cell the width is 0.
						ushort newW = 0, newH = 0, newX = 0, newY = 0;
						if (nTileX < TileMap.nCopyAreaSelectX)
						{
							newW = (ushort)((TileMap.nCopyAreaSelectX - nTileX));
							newX = nTileX;
						}
						else
						{
							newW = (ushort)((nTileX - TileMap.nCopyAreaSelectX));
							newX = TileMap.nCopyAreaSelectX;
						}
						if (nTileY < TileMap.nCopyAreaSelectY)
						{
							newH = (ushort)((TileMap.nCopyAreaSelectY - nTileY));
							newY = nTileY;
						}
						else
						{
							newH = (ushort)((nTileY - TileMap.nCopyAreaSelectY));
							newY = TileMap.nCopyAreaSelectY;
						}
						// The size is stored and highlighted only when it changes, which avoids
						// repainting the same rectangle.
						if (newW != TileMap.nCopyAreaSelectW || newH != TileMap.nCopyAreaSelectH)
						{
							TileMap.nCopyAreaSelectW = newW;
							TileMap.nCopyAreaSelectH = newH;
							Graph.FillRectangle(new SolidBrush(Color.FromArgb(32, 255, 255, 255)),
								newX, newY, newW, newH);
						}
					}
					else
					{
						// Same normalization for the paste rectangle, which any button other than
						// Right drives.
						ushort newW2 = 0, newH2 = 0, newX2 = 0, newY2 = 0;
						if (nTileX < TileMap.nPasteAreaSelectX)
						{
							newW2 = (ushort)((TileMap.nPasteAreaSelectX - nTileX));
							newX2 = nTileX;
						}
						else
						{
							newW2 = (ushort)((nTileX - TileMap.nPasteAreaSelectX));
							newX2 = TileMap.nPasteAreaSelectX;
						}
						if (nTileY < TileMap.nPasteAreaSelectY)
						{
							newH2 = (ushort)((TileMap.nPasteAreaSelectY - nTileY));
							newY2 = nTileY;
						}
						else
						{
							newH2 = (ushort)((nTileY - TileMap.nPasteAreaSelectY));
							newY2 = TileMap.nPasteAreaSelectY;
						}
						if (newW2 != TileMap.nPasteAreaSelectW || newH2 != TileMap.nPasteAreaSelectH)
						{
							TileMap.nPasteAreaSelectW = newW2;
							TileMap.nPasteAreaSelectH = newH2;
							Graph.FillRectangle(new SolidBrush(Color.FromArgb(32, 255, 255, 255)),
								newX2, newY2, newW2, newH2);
						}
					}
				}
				else
				{
					// When a copy of 1 to 64 cells per side exists, the preview uses that size;
					// the shift by 4 turns cells into pixels, so 3x2 cells give 48x32. Otherwise
					// one 16x16 cell is lit.
					if (AreaSelected != null && nAreaSelectH != 0 && nAreaSelectH <= 64 &&
						nAreaSelectW != 0 && nAreaSelectW <= 64)
					{
						Graph.FillRectangle(new SolidBrush(Color.FromArgb(32, 255, 255, 255)),
							nTileX, nTileY, nAreaSelectW << 4, nAreaSelectH << 4);
					}
					else
					{
						Graph.FillRectangle(new SolidBrush(Color.FromArgb(32, 255, 255, 255)),
							nTileX, nTileY, 16, 16);
					}
				}
				// Drawing into the Image does not repaint the control by itself; Invalidate makes
				// it show.
				imgMap.Invalidate();
				Graph.Dispose();

				nPrevMouseTileY = nTileY;
				nPrevMouseTileX = nTileX;
			}
		}

		//mouse down
		private void OnMapMouseDown(object sender, MouseEventArgs e)
		{
			// A press anchors the copy rectangle (right button) or the paste rectangle (any other
			// button) at one 16x16 cell; later moves resize it from that anchor.
			MouseEventArgs e2 = new MouseEventArgs(e.Button, e.Clicks,
				e.X/GlobalShared.nZoomFactor, e.Y/GlobalShared.nZoomFactor, e.Delta);
			bMouseDown = true;
			ushort nTileX = (ushort)((e2.X) & 0xFFF0);
			ushort nTileY = (ushort)((e2.Y) & 0xFFF0);

			if (e.Button == MouseButtons.Right)
			{
				TileMap.nCopyAreaSelectX = nTileX;
				TileMap.nCopyAreaSelectY = nTileY;

				TileMap.nCopyAreaSelectW = 16;
				TileMap.nCopyAreaSelectH = 16;

				// Cleared here and set again on right release, so TileMap can tell a copy still
				// being dragged.
				TileMap.bCopyFinished = false;
			}
			else
			{
				TileMap.nPasteAreaSelectX = nTileX;
				TileMap.nPasteAreaSelectY = nTileY;

				TileMap.nPasteAreaSelectW = 16;
				TileMap.nPasteAreaSelectH = 16;
			}
		}

		// Toggle menus
		protected void OnCheckMenu(object sender, EventArgs e)
		{
			Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			MenuItem ClickedItem = (MenuItem)sender;
			ClickedItem.Checked = !ClickedItem.Checked;

			for (byte i = 0; i < 10; i++)
			{
				// Only items 4 to 13 are saved per mode; Scroll Mask and No Landing Zone toggle
				// without being recorded, and SetDisplayMode leaves them untouched.
				if (mnuMap.MenuItems[4 + i] == ClickedItem)
				{
					bDisplayState[(byte)Display][i] = ClickedItem.Checked;
					break;
				}
			}

            // Overlays are redrawn with RestoreMap; layer contents are unchanged.
            this.TileMap.RestoreMap();

			Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		// Change the map size after zoom change
		public void OnUpdateZoom()
		{
			// Adds a 4-pixel margin before zooming; a 512x512 map at zoom 2 gives a 1032x1032 box.
			imgMap.Height = (TileMap.bmpMap.Height + 4) * GlobalShared.nZoomFactor;
			imgMap.Width = (TileMap.bmpMap.Width + 4) * GlobalShared.nZoomFactor;
			imgMap.Refresh();
		}

		//on resize
		protected void OnResize(object sender, EventArgs e)
		{
			nResizeTime = DateTime.Now.Ticks;
		}

		public void ChangeMask()
		{
			if (!bNoUpdate)
			{
				Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				TileMap.RestoreMap();
				Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}

		// Rename location or overworld
		private void OnRename(object sender, EventArgs e)
		{
			PromptForm Prompt = new PromptForm();
			Prompt.ShowDialog();
			string sRename = Prompt.PromptText.Text.Trim();
			Prompt.Dispose();

			ushort nLocationNum = 0;
			ushort nOverworldNum = 0;
			// Only the trimmed text decides the outcome; an empty or all-space entry changes
			// nothing.
			if (sRename != "")
			{
				if (nType == 0)
				{
					nLocationNum = (ushort)GlobalState.LocPropForm.LocationCombo.SelectedIndex;
					// Locations 0x1F0 to 0x1F7 share names with overworlds 0 to 7; renaming
					// location 0x1F2 also renames overworld 2.
					GlobalShared.sLocation[nLocationNum] = "{" + SNES.HexStr(nLocationNum,3) + "} "+ sRename;
					
					// Update corresponding overworld, if necessary
					if (nLocationNum > 0x1EF && nLocationNum < 0x1F8)
					{
						nOverworldNum = (ushort)(nLocationNum - 0x1F0);
						GlobalShared.sOverworld[nOverworldNum] = "{" + nOverworldNum.ToString("X") + "} " + sRename;
					}
				}
				else
				{
					nOverworldNum = (ushort)MForm.OWPropForm.OverworldCombo.SelectedIndex;
					GlobalShared.sOverworld[nOverworldNum] = "{" + nOverworldNum.ToString("X") + "} " + sRename;

					// Update corresponding map
					nLocationNum = (ushort)(nOverworldNum + 0x1F0);
					GlobalShared.sLocation[nLocationNum] = "{" + SNES.HexStr(nLocationNum, 3) + "} " + sRename;
				}

				// Update everywhere
				MForm.ExForm.DestCombo.Items[nLocationNum] = GlobalShared.sLocation[nLocationNum]; //Explicit paste form
				GlobalState.LocPropForm.LocationCombo.Items[nLocationNum] = GlobalShared.sLocation[nLocationNum]; //Location property form
				MForm.OWExForm.DestCombo.Items[nLocationNum] = GlobalShared.sLocation[nLocationNum]; //Overworld paste form
				MForm.OWPropForm.OverworldCombo.Items[nOverworldNum] = GlobalShared.sOverworld[nOverworldNum]; //Overworld property form
			}
		}

		// Revert to default names
		public static void OnDefaultNames(object sender, EventArgs e)
		{
			// Depending on the current Chrono Trigger version, copy the appropriate locations to the current locations
			if(GlobalShared.nRomType!=2)  // Copied from a Japanese or US ROM
				Array.Copy(GlobalShared.sDefLocation, 0, GlobalShared.sLocation, 0, 512);
			else  // Copied from a Beta ROM
				Array.Copy(GlobalShared.sBetaLocation, 0, GlobalShared.sLocation, 0, 512);
			// Location names come from sDefLocation, or from sBetaLocation when nRomType is 2;
			// then all eight overworld names are reset from sDefOverworld.
			Array.Copy(GlobalShared.sDefOverworld, 0, GlobalShared.sOverworld, 0, 8);
			GlobalState.MForm.FillNameLists();
		}

		//decode chest data to file
		private void OnDecodeChests(object sender, EventArgs e)
		{
			// Each of the 512 location records holds 4-byte chest entries (nDataSize >> 2 of
			// them), written out one row each. Zero X and Y gives Pntr with the 16-bit value from
			// bytes 2-3; bit 0x80 of byte 3 gives Gold, the low 15 bits doubled (0x64, 0x80 gives
			// 0xC8); bit 0x40 gives Empt; anything else is an item named by byte 2. The UTF-16
			// file is replaced without any prompt.
			if(SaveFileDlg.ShowDialog() == DialogResult.Cancel) return; //show the dialog box

			//change cursor
			Cursor = Cursors.WaitCursor;
			//create/open file to save data to
			FileStream fOut = File.Open(SaveFileDlg.FileName, FileMode.Create, FileAccess.Write, FileShare.Read);
			//streamwriter
			StreamWriter sOut = new StreamWriter(fOut, System.Text.Encoding.Unicode);
			//line string
			string sLine = "";
			//output header row
			sOut.Write("Room  Chest  X   Y   Type  Value               Location\r\n");
			//loop for each room/location
			for(ushort i=0; i<512; i++)
			{
				//get a local copy of the data
				SaveRecord[] sRec = GlobalState.SaveRec[(int)RecType.Treasure][0].LocalRec; //c7df80
				//get a local copy of the chest data
				byte[] rData = sRec[i].nData;
				//loop for each chest in the room
				for(byte j=0, nChests = (byte)(sRec[i].nDataSize>>2); j<nChests; j++)
				{
					//add in room number
					sLine = " " + SNES.HexStr(i, 3) + "  ";
					//add in chest number
					sLine += j.ToString("X").PadLeft(5) + "  ";
					//the starting location
					byte k = (byte)(j<<2);
					//add x location
					sLine += (SNES.HexStr(rData[k]) + "  ");
					//add y location
					sLine += (SNES.HexStr(rData[k+1]) + "  ");
					//no chest
					if(rData[k]==0 && rData[k+1]==0)
					{
						//add in type
						sLine += "Pntr  ";
						//add in the value
						sLine += SNES.HexStr(SNES.GetShort(rData, k+2), 3).PadRight(20);
					}
					//gold
					else if((rData[k+3]&0x80)==0x80)
					{
						//add in type
						sLine += "Gold  ";
						//add in the value
						sLine += SNES.HexStr((ushort)(((rData[k+3]&0x7f)<<8 | rData[k+2])<<1)).PadRight(20);
					}
					//chest that was already opened
					else if((rData[k+3]&0x40)==0x40)
					{
						//add in type
						sLine += "Empt  ";
						//filler space
						sLine += "".PadRight(20);
					}
					//item
					else
					{
						//add in type
						sLine += "Item  ";
						//add in value
						sLine += ((StrSaveRecord)GlobalState.SaveRec[(int)RecType.Strings][(int)StrRecType.ItemNames]).GetStr(rData[k+2]).PadRight(20);
					}
					//location name
					sLine += GlobalShared.sLocation[i] + "\r\n";
					//write string
					sOut.Write(sLine);
				}
			}

			//flush
			sOut.Flush();
			// The writer is flushed first so its buffered text reaches the FileStream before that
			// is flushed.
			fOut.Flush();
			//close
			sOut.Close();
			// Closing the StreamWriter already closes fOut, and closing a closed FileStream again
			// has no effect.
			fOut.Close();
			//status
			GlobalShared.PostStatus("Chests decoded to file");
			//change cursor
			Cursor = Cursors.Default;
		}

		// Create display combination
		public void SetDisplayMode(DisplayMode nDisplay)
		{
			// Loads the chosen mode's ten saved flags into the Exits through Music Transition
			// items and then redraws the overlays. With the defaults, mode 3 shows only Solidity.
			Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			Display = nDisplay;
			for (byte i = 0; i < 10; i++)
			{
				mnuMap.MenuItems[4 + i].Checked = bDisplayState[(byte)nDisplay][i];
			}

			TileMap.RestoreMap();
			Cursor.Current = System.Windows.Forms.Cursors.Default;
		}
	}
}
