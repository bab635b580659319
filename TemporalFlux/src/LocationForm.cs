/*
 * Edits one location of the loaded ROM image: it writes location properties and tile properties
 * back, and draws the layer 1/2 and layer 3 tile graphics for the shared tile and subtile windows.
 * ChangeTileset12 and ChangeTileset3 decompress graphics and draw the subtile sheets, then call
 * DrawL12Tiles or DrawL3Tiles unless bNoUpdate is set. Those draw methods build 16x16 tiles from a
 * tile assembly table and a palette. The location's settings live in shared property forms while
 * the window is focused: OnFocusEnter copies the cached fields into them and OnFocusLeave copies
 * them back. WriteToMemory reads those forms, so it relies on them holding this location's values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using PSVRender;
using FluxShared;

namespace Temporal_Flux
{
	internal class LocationForm : MapForm
	{
		/// <summary>
		/// Song index for this location; 255 stands for the last entry of the music combo, and
		/// OnFocusLeave maps that entry back to 255.
		/// </summary>
		byte nMusic;
		/// <summary>
		/// Scroll bounds cached from the property form while another map window has focus; written
		/// to bytes 10 to 13 of the location record.
		/// </summary>
		byte nScrollLeft, nScrollRight, nScrollTop, nScrollBottom;

		//two more rows of animated subtiles used for some tilesets
		private byte[] L12AnimatedSubtiles = new byte[8192];

		/// <summary>
		/// Creates the location tile map and disables the mnuMusicTransition and mnuNLZ menu items
		/// for this kind of map window.
		/// </summary>
		public LocationForm(MDIForm CallingForm) : base(CallingForm, 0)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			TileMap = new cLocMap(this);
			mnuMusicTransition.Enabled = false;
			mnuNLZ.Enabled = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if( components != null )
					components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Indexes 65535 and above skip all writing, but "Done" is still posted. Only bytes 1 to 4
		/// and 10 to 13 of the 14-byte record are written and the rest keep their values; for
		/// example, nIndex 3 writes at LocProp + 42.
		/// </summary>
		public override void WriteToMemory(uint nIndex)
		{

			if (nIndex < 65535)
			{
				uint nAddr;
				nAddr = GlobalShared.GetRomAddr(RomAddr.LocProp) + nIndex * 14;		// 14 is the size of each record in the table
				GlobalShared.WorkingData[nAddr + 1] = (byte)GlobalState.LocPropForm.L12TilesetSpin.Value;
				GlobalShared.WorkingData[nAddr + 2] = (byte)GlobalState.LocPropForm.L3TilesetSpin.Value;
				GlobalShared.WorkingData[nAddr + 3] = (byte)GlobalState.LocPropForm.PaletteSpin.Value;
				GlobalShared.WorkingData[nAddr + 4] = (byte)GlobalState.LocPropForm.MapSpin.Value;
				GlobalShared.WorkingData[nAddr + 10] = (byte)GlobalState.LocPropForm.LeftSpin.Value;
				GlobalShared.WorkingData[nAddr + 11] = (byte)GlobalState.LocPropForm.TopSpin.Value;
				GlobalShared.WorkingData[nAddr + 12] = (byte)GlobalState.LocPropForm.RightSpin.Value;
				GlobalShared.WorkingData[nAddr + 13] = (byte)GlobalState.LocPropForm.BottomSpin.Value;

				//Write tile proporties
				GlobalShared.PostStatus("Writing tile properties");
				// Tile properties hold 3 bytes per map cell in MapTileProp and are stored after
				// MapTilePropOff in MapData. JPN10 stores them raw and split into three planes;
				// other ROM types store them RLE-compressed.
				if (GlobalShared.nRomType != (byte)Rom.JPN10)
				{
					CompressionDataVar CompVar = new CompressionDataVar();
					CompVar.nDecompressedSize = 3 * TileMap.nMaxHeight * TileMap.nMaxWidth;
					CompVar.nDecRoutine = CompressionRoutines.Rle;
					CompVar.nSrcOff = 0;
					CompVar.nWorkOff = TileMap.MapTilePropOff;
					CompVar.SrcBuffer = TileMap.MapTileProp;
					CompVar.WorkingBuffer = TileMap.MapData;

					CompVar.CompressData();

					// The saved length is the map data before the properties plus the compressed
					// bytes. The record is chosen by the map number just written to byte 4. The
					// length is cast to ushort.
					GlobalState.SaveRec[(int)RecType.LocMap][GlobalShared.WorkingData[nAddr + 4]].nDataSize = (ushort)(TileMap.MapTilePropOff + CompVar.nCompressedSize);
				}
				else
				{
					uint nMapSize = (uint)TileMap.nMaxHeight * TileMap.nMaxWidth;
					// Each cell's three bytes go to three separate planes. For a 16x16 map,
					// nMapSize is 256, so cell c's bytes land at MapTilePropOff + c, + 256 + c and
					// + 512 + c.
					for (int c = 0; c < nMapSize; c++)
					{
						TileMap.MapData[c + TileMap.MapTilePropOff] = TileMap.MapTileProp[c * 3];
						TileMap.MapData[c + TileMap.MapTilePropOff + nMapSize] = TileMap.MapTileProp[c * 3 + 1];
						TileMap.MapData[c + TileMap.MapTilePropOff + (nMapSize << 1)] = TileMap.MapTileProp[c * 3 + 2];
					}
					GlobalState.SaveRec[(int)RecType.LocMap][GlobalShared.WorkingData[nAddr + 4]].nDataSize = (ushort)(TileMap.MapTilePropOff + nMapSize * 3);
				}
				// Copies only the first nDataSize bytes of MapData into the save record; bModified
				// marks the record as changed.
				Array.Copy(TileMap.MapData, 0, GlobalState.SaveRec[(int)RecType.LocMap][GlobalShared.WorkingData[nAddr + 4]].nData,
							0, GlobalState.SaveRec[(int)RecType.LocMap][GlobalShared.WorkingData[nAddr + 4]].nDataSize);
				GlobalState.SaveRec[(int)RecType.LocMap][GlobalShared.WorkingData[nAddr + 4]].bModified = true;
			}
			GlobalShared.PostStatus("Done");
		}
		/// <summary>
		/// Each tileset entry is 8 graphic numbers, so tileset 5 starts at LocTileset + 40. Numbers
		/// of 224 or more are skipped, so their part of the buffer keeps its previous contents.
		/// Tileset values of 64 or more clear only L12SubtileData, not L12AnimatedSubtiles.
		/// </summary>
		public override void ChangeTileset12()
		{
			uint nTileOff;

			if (GlobalState.LocPropForm.L12TilesetSpin.Value < 64)
			{
				nTileOff = GlobalShared.GetRomAddr(RomAddr.LocTileset) + ((uint)GlobalState.LocPropForm.L12TilesetSpin.Value << 3);

				//Decompress the graphics
				GlobalShared.PostStatus("Decompressing graphics");
				for (uint nGraphic = 0; nGraphic <= 7; nGraphic++)
				{
					nTileset[nGraphic] = GlobalShared.WorkingData[nTileOff + nGraphic];
					if (nTileset[nGraphic] < 224)
					{
						// The graphics pointer table has 3 bytes per entry, so the entry's offset
						// is its number times 3.
						DecVar.nSrcOff = GlobalShared.GetFileOffset((int)(GlobalShared.GetRomAddr(RomAddr.LocTilesL12) + nTileset[nGraphic] * 3));
						DecVar.DecompressData();

						// Graphics 0 to 4 fill 4096-byte slots at graphic number times 4096.
						// Graphic 5 copies only 3968 bytes. Graphics 6 and 7 go to offsets 0 and
						// 4096 of L12AnimatedSubtiles.
						if (nGraphic < 5)
							Array.Copy(DecVar.WorkingBuffer, 0, L12SubtileData, (int)(nGraphic << 12), 4096);
						else if (nGraphic == 5)
							Array.Copy(DecVar.WorkingBuffer, 0, L12SubtileData, (int)(nGraphic << 12), 3968);
						else
							Array.Copy(DecVar.WorkingBuffer, 0, L12AnimatedSubtiles, (int)((nGraphic - 6) << 12), 4096);
					}
				}
			}
			else
				Array.Clear(L12SubtileData, 0, L12SubtileData.Length);

			//Draw the subtile image
			GlobalShared.PostStatus("Drawing subtiles");
			// A 128x384 sheet; it is handed to the subtile window before the optional tile redraw.
			bmpL12Subtiles = new Bitmap(128, 384, PixelFormat.Format32bppArgb);
			ChunkVar12.WorkingImage = bmpL12Subtiles;
			ChunkVar12.nDecodingStart = 0;
			ChunkVar12.ProcessSpriteData();

			MForm.L12SubtilesForm.SetTiles(bmpL12Subtiles);
			if (!bNoUpdate)
				DrawL12Tiles();
		}
		/// <summary>
		/// The 256x512 bitmap holds 16 columns by 32 rows of 16x16 tiles, 512 in all. Out-of-range
		/// tilesets leave it blank and install an empty 4096-byte assembly.
		/// </summary>
		public override unsafe void DrawL12Tiles()
		{
			ushort nTile;
			BitmapData BmpData;

			bmpL12Tiles = new Bitmap(256, 512, PixelFormat.Format32bppArgb);
			if (GlobalState.LocPropForm.L12TilesetSpin.Value < 64)
			{
				L12TileAsm = GlobalState.SaveRec[(int)RecType.LocTileAsmL12][(byte)GlobalState.LocPropForm.L12TilesetSpin.Value].nData;

				//Get the palette

				GetSnesPaletteVar PalVar = new GetSnesPaletteVar();
				// The first call loads one palette from the start of WorkingData into LPalette
				// entries starting at 0. The second loads 7 palettes into entries starting at 16.
				// Each location palette record is 210 bytes, which is 7 palettes × 15 colours × 2
				// bytes.
				PalVar.nPaletteColors = 15;
				PalVar.nPaletteShift = 16;
				PalVar.nSnesPalette = GlobalShared.WorkingData;
				PalVar.nSnesStartIndex = 0;
				PalVar.WorkingPalette = LPalette;
				PalVar.nWorkStartIndex = 0;
				PalVar.nPaletteSize = 16;
				PalVar.nNumPalettes = 1;
				PalVar.GetSnesPalette();
				PalVar.nNumPalettes = 7;
				PalVar.nPaletteShift = 1;
				PalVar.nWorkStartIndex = 16;
				PalVar.nSnesStartIndex = GlobalShared.GetRomAddr(RomAddr.LocPal) + (uint)GlobalState.LocPropForm.PaletteSpin.Value * 210;
				PalVar.GetSnesPalette();

				PutSubtileVar PstVar = new PutSubtileVar();
				PstVar.nBitPlanes = BitPlanes.BitPlane1 | BitPlanes.BitPlane3;
				PstVar.WorkingBuffer = L12SubtileData;
				PstVar.WorkingImage = bmpL12Tiles;
				PstVar.WorkingPalette = LPalette;

				GlobalShared.PostStatus("Drawing tiles");

				// PutSubtile writes through the raw pointer, so every draw must happen between
				// LockBits and UnlockBits.
				BmpData = bmpL12Tiles.LockBits(new Rectangle(0, 0,
											  bmpL12Tiles.Width, bmpL12Tiles.Height),
											  ImageLockMode.ReadWrite,
											  PixelFormat.Format32bppArgb);
				PstVar.nWorkingImage = (byte*)BmpData.Scan0.ToPointer();

				for (int nTileY = 0; nTileY < 32; nTileY++)
				{
					for (int nTileCol = 0; nTileCol < 16; nTileCol++)
					{
						for (int nQuad = 0; nQuad < 4; nQuad++)  //Read tile data for the subtiles that make up this 16x16 tile
						{
							// Each tile uses 8 bytes, 2 per quadrant, at tile index × 8 + quadrant
							// × 2. In each word, bits 0 to 9 give the subtile, bits 10 to 12 the
							// palette, bit 13 the priority, and bits 14 and 15 the flip.
							nTile = SNES.GetShort(L12TileAsm, (((nTileY << 4) | (nTileCol)) << 3) + (nQuad << 1));
							// Layer 1/2 priorities fill nTilePrior indexes 0 to 2047 (quad, then
							// column × 4, then row × 64).
							nTilePrior[nQuad | (nTileCol << 2) | (nTileY << 6)] = (byte)((nTile & 0x2000) >> 13);
							// Subtile numbering starts at 256 and uses 32 bytes per subtile, so
							// 0x105 starts at byte 160. Numbers below 256 wrap in the ushort cast:
							// 0xFF gives 65504, which fails the check and is not drawn. The
							// highest number, 1023, gives 24544 and passes.
							PstVar.nDecodingStart = (ushort)(((nTile & 0x3ff) - 256) << 5);
							if (PstVar.nDecodingStart < 24576)
							{
								PstVar.nFlip = (byte)(nTile >> 14);
								PstVar.nPaletteShift = (byte)((nTile & 0x1c00) >> 10);
								// Quadrants 1 and 3 move 8 pixels right and 2 and 3 move 8 down.
								// Quadrant 3 of column 2, row 1 is drawn at (40, 24).
								PstVar.dx = (nTileCol << 4) | ((nQuad & 0x01) << 3);
								PstVar.dy = (nTileY << 4) | ((nQuad & 0x02) << 2);
								PstVar.PutSubtile();
							}
						}
					}
				}
				bmpL12Tiles.UnlockBits(BmpData);
			}
			else
				L12TileAsm = new byte[4096];

			GlobalState.L12TilesForm.SetTiles(bmpL12Tiles);
		}

		/// <summary>
		/// bNoUpdate is held true while the cached values are pushed into the shared forms, so code
		/// that checks it, such as the tileset reload methods, skips redrawing. If it is already
		/// set, only the panels and bitmaps are refreshed.
		/// </summary>
		protected override void OnFocusEnter(object sender,EventArgs e)
		{
			GlobalState.LocPropForm.ActiveMap = this;
			if (!bNoUpdate)
			{
				bNoUpdate = true;
				GlobalState.LocPropForm.LocationCombo.SelectedIndex = nLocation;
				GlobalState.LocPropForm.EventsSpin.Value = nEvents;
				GlobalState.LocPropForm.MapSpin.Value = nMap;

				GlobalState.LocPropForm.LeftSpin.Value = nScrollLeft;
				GlobalState.LocPropForm.RightSpin.Value = nScrollRight;
				GlobalState.LocPropForm.TopSpin.Value = nScrollTop;
				GlobalState.LocPropForm.BottomSpin.Value = nScrollBottom;

				GlobalState.LocPropForm.PaletteSpin.Value = nLPalette;
				GlobalState.LocPropForm.L12TilesetSpin.Value = nTileset[0];
				GlobalState.LocPropForm.L3TilesetSpin.Value = nL3Tileset;


				// Valid songs select their own entry. 255 selects entry SongCount + 1. Any other
				// out-of-range value selects entry SongCount.
				if (nMusic < GlobalShared.GetRomValue(RomValue.SongCount))
					MForm.MusicForm.MusicCombo.SelectedIndex = nMusic;
				else if (nMusic == 255)
					MForm.MusicForm.MusicCombo.SelectedIndex = GlobalShared.GetRomValue(RomValue.SongCount) + 1;
				else
					MForm.MusicForm.MusicCombo.SelectedIndex = GlobalShared.GetRomValue(RomValue.SongCount);

				MForm.ExForm.LocationFocusEnter(this);
				MForm.ChestForm.LocationFocusEnter(this);
				MForm.MapPropForm.DecodeMapHeader(TileMap);
				bNoUpdate = false;
			}

			GlobalState.LocPropForm.LocPropPanel.Enabled = true;
			MForm.MapPropForm.MapPropPanel.Enabled = true;
			MForm.ChestForm.TreasurePanel.Enabled = true;
			MForm.ExForm.ExitPanel.Enabled = true;
			MForm.MusicForm.MusicPanel.Enabled = true;
			MForm.TPropForm.TilePropPanel.Enabled = true;

			GlobalState.L12TilesForm.SetTiles(bmpL12Tiles);
			GlobalState.L3TilesForm.SetTiles(bmpL3Tiles);
			MForm.L12SubtilesForm.SetTiles(bmpL12Subtiles);
			MForm.L3SubtilesForm.SetTiles(bmpL3Subtiles);
		}
		/// <summary>
		/// Reads the shared form values back into this window's fields before the panels are
		/// disabled for the next map window.
		/// </summary>
		protected override void OnFocusLeave(object sender, EventArgs e)
		{
			nLocation = (ushort)GlobalState.LocPropForm.LocationCombo.SelectedIndex;
			nEvents = (ushort)GlobalState.LocPropForm.EventsSpin.Value;
			nMap = (byte)GlobalState.LocPropForm.MapSpin.Value;

			nScrollLeft = (byte)GlobalState.LocPropForm.LeftSpin.Value;
			nScrollRight = (byte)GlobalState.LocPropForm.RightSpin.Value;
			nScrollTop = (byte)GlobalState.LocPropForm.TopSpin.Value;
			nScrollBottom = (byte)GlobalState.LocPropForm.BottomSpin.Value;

			nLPalette = (byte)GlobalState.LocPropForm.PaletteSpin.Value;
			nTileset[0] = (byte)GlobalState.LocPropForm.L12TilesetSpin.Value;
			nL3Tileset = (byte)GlobalState.LocPropForm.L3TilesetSpin.Value;

			GlobalState.LocPropForm.LocPropPanel.Enabled = false;
			MForm.ExForm.ExitPanel.Enabled = false;
			MForm.MapPropForm.MapPropPanel.Enabled = false;
			// Only the last combo entry becomes 255; entry SongCount is stored as SongCount, so an
			// out-of-range value read in OnFocusEnter is not kept.
			if (MForm.MusicForm.MusicCombo.SelectedIndex != MForm.MusicForm.MusicCombo.Items.Count - 1)
				nMusic = (byte)MForm.MusicForm.MusicCombo.SelectedIndex;
			else
				nMusic = 255;
			MForm.MusicForm.MusicPanel.Enabled = false;
			MForm.TPropForm.TilePropPanel.Enabled = false;
			MForm.ChestForm.TreasurePanel.Enabled = false;
		}


                /// <summary>
                /// Values of 23 or more clear the layer 3 subtiles. Valid values decompress one
                /// block into the first 4096 bytes of L3SubtileData. The 128x128 sheet is drawn
                /// with a grey palette; tiles use the location palette in DrawL3Tiles.
                /// </summary>
                public override void ChangeTileset3()
		{
			if (GlobalState.LocPropForm.L3TilesetSpin.Value < 23)
			{
				//Decompress the graphics
				GlobalShared.PostStatus("Decompressing graphics");
				DecVar.nSrcOff = GlobalShared.GetFileOffset((int)(GlobalShared.GetRomAddr(RomAddr.LocTilesL12) + (int)GlobalState.LocPropForm.L3TilesetSpin.Value * 3));
				DecVar.DecompressData();
				Array.Copy(DecVar.WorkingBuffer, 0, L3SubtileData, 0, 4096);
			}
			else
				Array.Clear(L3SubtileData, 0, L3SubtileData.Length);

			PutSubtileVar PstVar = new PutSubtileVar();

			//Draw the subtile image
			bmpL3Subtiles = new Bitmap(128, 128, PixelFormat.Format32bppArgb);
			PstVar.nBitPlanes = BitPlanes.BitPlane1;
			PstVar.WorkingBuffer = L3SubtileData;
			PstVar.WorkingImage = bmpL3Subtiles;
			PstVar.WorkingPalette = new Color[16];
			PSV.GetGreyPalette(ref PstVar.WorkingPalette, 16);
			GlobalShared.PostStatus("Drawing subtiles");
			PstVar.nDecodingStart = 0;
			PstVar.ProcessSpriteData();

			MForm.L3SubtilesForm.SetTiles(bmpL3Subtiles);
			if (!bNoUpdate)
				DrawL3Tiles();
		}
		/// <summary>
		/// Draws 16x16 tiles on a 256x256 bitmap, using the same tile word layout and quadrant
		/// placement as DrawL12Tiles. Out-of-range tilesets leave L3TileAsm null and the bitmap
		/// blank.
		/// </summary>
		public override unsafe void DrawL3Tiles()
		{
			ushort nTile;
			BitmapData BmpData;

			bmpL3Tiles = new Bitmap(256, 256, PixelFormat.Format32bppArgb);
			if (GlobalState.LocPropForm.L3TilesetSpin.Value < 23)
			{
				L3TileAsm = GlobalState.SaveRec[(int)RecType.LocTileAsmL3][(byte)GlobalState.LocPropForm.L3TilesetSpin.Value].nData;

				//Get the palette
				GetSnesPaletteVar PalVar = new GetSnesPaletteVar();
				PalVar.nPaletteColors = 15;
				PalVar.nPaletteShift = 16;
				PalVar.nSnesPalette = GlobalShared.WorkingData;
				PalVar.nSnesStartIndex = 0;
				PalVar.WorkingPalette = LPalette;
				PalVar.nWorkStartIndex = 0;
				PalVar.nPaletteSize = 16;
				PalVar.nNumPalettes = 1;
				PalVar.GetSnesPalette();
				PalVar.nNumPalettes = 7;
				PalVar.nPaletteShift = 1;
				PalVar.nWorkStartIndex = 16;
				PalVar.nSnesStartIndex = GlobalShared.GetRomAddr(RomAddr.LocPal) + (uint)GlobalState.LocPropForm.PaletteSpin.Value * 210;
				PalVar.GetSnesPalette();
				PutSubtileVar PstVar = new PutSubtileVar();
				PstVar.nBitPlanes = BitPlanes.BitPlane1;
				PstVar.WorkingBuffer = L3SubtileData;
				PstVar.WorkingImage = bmpL3Tiles;
				PstVar.WorkingPalette = LPalette;
				//Draw the subtiles from the subtile/tilemap
				GlobalShared.PostStatus("Drawing tiles");
				BmpData = bmpL3Tiles.LockBits(new Rectangle(0, 0,
											  bmpL3Tiles.Width, bmpL3Tiles.Height),
											  ImageLockMode.ReadWrite,
											  PixelFormat.Format32bppArgb);
				PstVar.nWorkingImage = (byte*)BmpData.Scan0.ToPointer();
				for (int nTileY = 0; nTileY < 16; nTileY++)
				{
					for (int nTileCol = 0; nTileCol < 16; nTileCol++)
					{
						for (int nQuad = 0; nQuad < 4; nQuad++)  //Read tile data for the subtiles that make up this 16x16 tile
						{
							nTile = SNES.GetShort(L3TileAsm, (((nTileY << 4) | (nTileCol)) << 3) + (nQuad << 1));
							// OR-ing 0x800 stores layer 3 priorities after the 2048 layer 1/2
							// entries in nTilePrior.
							nTilePrior[nQuad | (nTileCol << 2) | (nTileY << 6) | 0x800] = (byte)((nTile & 0x2000) >> 13);
							// Layer 3 subtiles take 16 bytes each and start at 0, so only subtiles
							// 0 to 255 fit the 4096-byte buffer; 0xFF starts at 4080, and 0x100
							// gives 4096 and is skipped.
							PstVar.nDecodingStart = (ushort)((nTile & 0x3ff) << 4);
							if (PstVar.nDecodingStart < 4096)
							{
								PstVar.nFlip = (byte)(nTile >> 14);
								PstVar.nPaletteShift = (byte)((nTile & 0x1c00) >> 10);
								PstVar.dx = (nTileCol << 4) | ((nQuad & 0x01) << 3);
								PstVar.dy = (nTileY << 4) | ((nQuad & 0x02) << 2);
								PstVar.PutSubtile();
							}
						}
					}
				}
				bmpL3Tiles.UnlockBits(BmpData);
			}
			else
				L3TileAsm = null;

			GlobalState.L3TilesForm.SetTiles(bmpL3Tiles);
		}

		/// <summary>
		/// Copies the selected location's 14-byte record from the original ROM data into the
		/// working copy and reloads it through OnChangeLocation. If a valid song is selected, it
		/// also restores that song's 32-byte instrument entry at song × 32, then refreshes the
		/// music form.
		/// </summary>
		protected override void OnRevert(object sender, EventArgs e)
		{
			uint nAddr;

			nAddr = GlobalShared.GetRomAddr(RomAddr.LocProp) + (uint)(GlobalState.LocPropForm.LocationCombo.SelectedIndex * 14);
			Array.Copy(MForm.RomData, nAddr, GlobalShared.WorkingData, nAddr, 14);
			GlobalState.LocPropForm.OnChangeLocation(sender,e);

			if (MForm.MusicForm.MusicCombo.SelectedIndex < GlobalShared.GetRomValue(RomValue.SongCount))
			{
				nAddr = GlobalShared.GetRomAddr(RomAddr.Instruments) + (uint)(MForm.MusicForm.MusicCombo.SelectedIndex << 5);
				Array.Copy(MForm.RomData, nAddr, GlobalShared.WorkingData, nAddr, 32);
			}
			MForm.MusicForm.OnChangeMusic(null,EventArgs.Empty);
		}
		/// <summary>
		/// Clears ActiveMap so the location property form no longer refers to this closing window.
		/// </summary>
		protected override void OnClose(object sender, FormClosingEventArgs e)
		{
			GlobalState.LocPropForm.ActiveMap = null;
		}
	}
}
