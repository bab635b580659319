/*
 * Overworld map window, the sibling of LocationForm, drawn by cOWMap. Its state is the 23-byte
 * overworld record shown in OverworldPropertiesForm: the spins are saved into the form on focus
 * leave and pushed back on focus enter. The seven L1/L2 graphics come from the LocTilesL12
 * pointer table that the location tilesets use, and the palette is a compressed record behind the
 * OWPal pointer table. Write To Memory is the only place the record (but for its events byte,
 * which the panel writes at once), the NLZ box and the map tiles are written back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using PSVRender;
using FluxShared;

namespace Temporal_Flux
{
	internal class OverworldForm : MapForm
	{
		// Record bytes that the shared MapForm fields do not hold
		byte nL12TASM, nOceanPal, nExit, nMusicTransition, nTileProp;
		byte[] nSprite = new byte[4];
		// No Landing Zone: top, bottom, left, right
		byte[] nNLZ = new byte[4];
		// Set once OnFocusLeave has stored the panel; until then the panel already shows what
		// OnChangeOverworld loaded for this window.
		bool bStateSaved;

		public OverworldForm(MDIForm CallingForm) : base(CallingForm, 1)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			TileMap = new cOWMap(this);
			// These overlays read the location panels and records, so an overworld has none of
			// them; the scroll mask starts checked in MapForm.
			mnuScrollMask.Checked = false;
			mnuScrollMask.Enabled = false;
			mnuTreasure.Enabled = false;
			mnuWind.Enabled = false;
			mnuZPlane.Enabled = false;
			mnuBattle.Enabled = false;
			mnuNPC.Enabled = false;
			mnuDoorTrigger.Enabled = false;
			mnuUnk120.Enabled = false;
			mnuLocation.Text = "Overworld";
			TabText = "Overworld";
			Text = "Overworld";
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
		/// Writes the 23-byte record of overworld nIndex from the panel (bytes 7, 9 and 0x14 are
		/// left unchanged), its NLZ box, and the map tiles into the map's save record.
		/// </summary>
		public override void WriteToMemory(uint nIndex)
		{
			// Indexes of 65535 and above write nothing, and only "Done" is posted.
			if (nIndex < 65535)
			{
				OverworldPropertiesForm Prop = MForm.OWPropForm;
				uint nAddr = GlobalShared.GetRomAddr(RomAddr.OWProp) + nIndex * 23;
				for (uint i = 0; i < 7; i++)
					GlobalShared.WorkingData[nAddr + i] = (byte)Prop.TSSpin[i].Value;
				GlobalShared.WorkingData[nAddr + 0x08] = (byte)Prop.L3TilesetSpin.Value;
				GlobalShared.WorkingData[nAddr + 0x0A] = (byte)Prop.PaletteSpin.Value;
				GlobalShared.WorkingData[nAddr + 0x0B] = (byte)Prop.OceanPalSpin.Value;
				GlobalShared.WorkingData[nAddr + 0x0C] = (byte)Prop.Sprite0Spin.Value;
				GlobalShared.WorkingData[nAddr + 0x0D] = (byte)Prop.Sprite1Spin.Value;
				GlobalShared.WorkingData[nAddr + 0x0E] = (byte)Prop.Sprite2Spin.Value;
				GlobalShared.WorkingData[nAddr + 0x0F] = (byte)Prop.Sprite3Spin.Value;
				GlobalShared.WorkingData[nAddr + 0x10] = (byte)Prop.L12TASMSpin.Value;
				GlobalShared.WorkingData[nAddr + 0x11] = (byte)Prop.MapSpin.Value;
				GlobalShared.WorkingData[nAddr + 0x12] = (byte)Prop.TilePropSpin.Value;
				GlobalShared.WorkingData[nAddr + 0x13] = (byte)Prop.MusicTransitionSpin.Value;
				GlobalShared.WorkingData[nAddr + 0x15] = (byte)Prop.ExitSpin.Value;
				GlobalShared.WorkingData[nAddr + 0x16] = (byte)Prop.EventsSpin.Value;

				uint[] nNLZAddr = GetNLZAddr(nIndex);
				if (nNLZAddr != null)
				{
					GlobalShared.WorkingData[nNLZAddr[0]] = (byte)Prop.NLZTopSpin.Value;
					GlobalShared.WorkingData[nNLZAddr[1]] = (byte)Prop.NLZBottomSpin.Value;
					GlobalShared.WorkingData[nNLZAddr[2]] = (byte)Prop.NLZLeftSpin.Value;
					GlobalShared.WorkingData[nNLZAddr[3]] = (byte)Prop.NLZRightSpin.Value;
				}

				// Both 0x60 x 0x40 layers, layer 2 at 0x1800 (cTileMap.ChangeMap). Solidity and
				// music transition are edited in their own records while painting.
				GlobalShared.PostStatus("Writing map");
				SaveRecord MapRec = GlobalState.SaveRec[(int)RecType.OWMap][(int)Prop.MapSpin.Value];
				MapRec.nDataSize = 0x3000;
				Array.Copy(TileMap.MapData, 0, MapRec.nData, 0, 0x3000);
				MapRec.bModified = true;
			}
			GlobalShared.PostStatus("Done");
		}

		/// <summary>
		/// File offsets of the NLZ top, bottom, left and right bytes of overworld nIndex, where
		/// OverworldPropertiesForm.OnChangeOverworld reads them; null when there are none (ZS
		/// images, or a 0xDA pointer byte while the All NLZ patch is not applied).
		/// </summary>
		private uint[] GetNLZAddr(uint nIndex)
		{
			if (GlobalShared.nRomType == (byte)Rom.JPN10)
				return null;
			uint nBase = GlobalShared.GetRomAddr(RomAddr.NLZPatch) + (nIndex << 1);
			if (MForm.mnuAllNLZ.Enabled)
			{
				if (GlobalShared.WorkingData[nBase + 15] == 0xDA)
					return null;
				uint nBlock = SNES.GetShort(GlobalShared.WorkingData, nBase + 15) | 0x60000u;
				return new uint[] { nBlock + 0x01, nBlock + 0x02, nBlock + 0x04, nBlock + 0x05 };
			}
			return new uint[] { nBase + 35 + 0x10, nBase + 35 + 0x11, nBase + 35, nBase + 35 + 0x01 };
		}

		/// <summary>
		/// Loads the seven graphics of the L1/L2 tileset, one 4096-byte slot each, and redraws the
		/// subtile sheet. The numbers are those of the location tilesets: 224 and above keep the
		/// slot's previous data.
		/// </summary>
		public override void ChangeTileset12()
		{
			//Decompress the graphics
			GlobalShared.PostStatus("Decompressing graphics");
			for (uint nGraphic = 0; nGraphic < 7; nGraphic++)
			{
				nTileset[nGraphic] = (byte)MForm.OWPropForm.TSSpin[nGraphic].Value;
				if (nTileset[nGraphic] < 224)
				{
					DecVar.nSrcOff = GlobalShared.GetFileOffset((int)(GlobalShared.GetRomAddr(RomAddr.LocTilesL12) + nTileset[nGraphic] * 3));
					DecVar.DecompressData();
					Array.Copy(DecVar.WorkingBuffer, 0, L12SubtileData, (int)(nGraphic << 12), 4096);
				}
			}

			//Draw the subtile image: 896 subtiles, 16 a row
			GlobalShared.PostStatus("Drawing subtiles");
			bmpL12Subtiles = new Bitmap(128, 448, PixelFormat.Format32bppArgb);
			ChunkVar12.WorkingImage = bmpL12Subtiles;
			ChunkVar12.nDecodingStart = 0;
			ChunkVar12.ProcessSpriteData();

			MForm.L12SubtilesForm.SetTiles(bmpL12Subtiles);
			if (!bNoUpdate)
				DrawL12Tiles();
		}

		/// <summary>
		/// Decompresses palette PaletteSpin through the OWPal pointer table: eight palettes of 16
		/// colours (256 bytes, a copy of the BG colours), taken into LPalette as they are.
		/// </summary>
		private void LoadPalette()
		{
			DecVar.nSrcOff = GlobalShared.GetFileOffset((int)(GlobalShared.GetRomAddr(RomAddr.OWPal) + (uint)MForm.OWPropForm.PaletteSpin.Value * 3));
			DecVar.DecompressData();

			GetSnesPaletteVar PalVar = new GetSnesPaletteVar();
			PalVar.nPaletteColors = 16;
			PalVar.nPaletteShift = 0;
			PalVar.nSnesPalette = DecVar.WorkingBuffer;
			PalVar.nSnesStartIndex = 0;
			PalVar.WorkingPalette = LPalette;
			PalVar.nWorkStartIndex = 0;
			PalVar.nPaletteSize = 16;
			PalVar.nNumPalettes = 8;
			PalVar.GetSnesPalette();
		}

		/// <summary>
		/// Draws 32 rows of 16 tiles, each 16x16, into a 256x512 image from the tile assembly
		/// chosen by L12TASMSpin. Tiles 0x100 and up are the layer 2 tiles.
		/// </summary>
		public override unsafe void DrawL12Tiles()
		{
			ushort nTile;
			BitmapData BmpData;

			bmpL12Tiles = new Bitmap(256, 512, PixelFormat.Format32bppArgb);
			if (MForm.OWPropForm.L12TASMSpin.Value < GlobalState.SaveRec[(int)RecType.OWTileAsmL12].Length)
			{
				L12TileAsm = GlobalState.SaveRec[(int)RecType.OWTileAsmL12][(int)MForm.OWPropForm.L12TASMSpin.Value].nData;
				LoadPalette();

				PutSubtileVar PstVar = new PutSubtileVar();
				PstVar.nBitPlanes = BitPlanes.BitPlane1 | BitPlanes.BitPlane3;
				PstVar.WorkingBuffer = L12SubtileData;
				PstVar.WorkingImage = bmpL12Tiles;
				PstVar.WorkingPalette = LPalette;

				GlobalShared.PostStatus("Drawing tiles");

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
							nTile = SNES.GetShort(L12TileAsm, (((nTileY << 4) | (nTileCol)) << 3) + (nQuad << 1));
							// 512 tiles of 4 quarters fill all 2048 priority entries.
							nTilePrior[nQuad | (nTileCol << 2) | (nTileY << 6)] = (byte)((nTile & 0x2000) >> 13);
							// Overworld subtiles count from 0, 32 bytes each, up to the seven
							// loaded graphics (0x7000 bytes).
							PstVar.nDecodingStart = (ushort)((nTile & 0x3ff) << 5);
							if (PstVar.nDecodingStart < 0x7000)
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
				bmpL12Tiles.UnlockBits(BmpData);
			}
			else
				L12TileAsm = new byte[4096];

			GlobalState.L12TilesForm.SetTiles(bmpL12Tiles);
		}

		protected override void OnFocusEnter(object sender, EventArgs e)
		{
			OverworldPropertiesForm Prop = MForm.OWPropForm;
			Prop.ActiveMap = this;
			if (!bNoUpdate && bStateSaved)
			{
				// Setting the controls below would otherwise fire their change handlers against
				// this map; EventsSpin still writes its value (the stored one) to record byte 0x16.
				bNoUpdate = true;
				Prop.OverworldCombo.SelectedIndex = nLocation;
				Prop.EventsSpin.Value = nEvents;
				Prop.MapSpin.Value = nMap;
				Prop.PaletteSpin.Value = nLPalette;
				for (int i = 0; i < 7; i++)
					Prop.TSSpin[i].Value = nTileset[i];
				Prop.L3TilesetSpin.Value = nL3Tileset;
				Prop.L12TASMSpin.Value = nL12TASM;
				Prop.OceanPalSpin.Value = nOceanPal;
				Prop.Sprite0Spin.Value = nSprite[0];
				Prop.Sprite1Spin.Value = nSprite[1];
				Prop.Sprite2Spin.Value = nSprite[2];
				Prop.Sprite3Spin.Value = nSprite[3];
				Prop.ExitSpin.Value = nExit;
				Prop.MusicTransitionSpin.Value = nMusicTransition;
				Prop.TilePropSpin.Value = nTileProp;
				Prop.NLZTopSpin.Value = nNLZ[0];
				Prop.NLZBottomSpin.Value = nNLZ[1];
				Prop.NLZLeftSpin.Value = nNLZ[2];
				Prop.NLZRightSpin.Value = nNLZ[3];
				Prop.EnableNLZ();

				MForm.OWExForm.OverworldFocusEnter(this);
				bNoUpdate = false;
			}

			// Nothing else enables these panels.
			Prop.OWPropPanel.Enabled = true;
			MForm.OWExForm.ExitPanel.Enabled = true;
			MForm.MusicTransForm.MusicTransPanel.Enabled = true;
			MForm.OWTPropForm.TilePropPanel.Enabled = true;

			GlobalState.L12TilesForm.SetTiles(bmpL12Tiles);
			GlobalState.L3TilesForm.SetTiles(bmpL3Tiles);
			MForm.L12SubtilesForm.SetTiles(bmpL12Subtiles);
			MForm.L3SubtilesForm.SetTiles(bmpL3Subtiles);
		}

		protected override void OnFocusLeave(object sender, EventArgs e)
		{
			OverworldPropertiesForm Prop = MForm.OWPropForm;
			nLocation = (ushort)Prop.OverworldCombo.SelectedIndex;
			nEvents = (ushort)Prop.EventsSpin.Value;
			nMap = (byte)Prop.MapSpin.Value;
			nLPalette = (byte)Prop.PaletteSpin.Value;
			for (int i = 0; i < 7; i++)
				nTileset[i] = (byte)Prop.TSSpin[i].Value;
			nL3Tileset = (byte)Prop.L3TilesetSpin.Value;
			nL12TASM = (byte)Prop.L12TASMSpin.Value;
			nOceanPal = (byte)Prop.OceanPalSpin.Value;
			nSprite[0] = (byte)Prop.Sprite0Spin.Value;
			nSprite[1] = (byte)Prop.Sprite1Spin.Value;
			nSprite[2] = (byte)Prop.Sprite2Spin.Value;
			nSprite[3] = (byte)Prop.Sprite3Spin.Value;
			nExit = (byte)Prop.ExitSpin.Value;
			nMusicTransition = (byte)Prop.MusicTransitionSpin.Value;
			nTileProp = (byte)Prop.TilePropSpin.Value;
			nNLZ[0] = (byte)Prop.NLZTopSpin.Value;
			nNLZ[1] = (byte)Prop.NLZBottomSpin.Value;
			nNLZ[2] = (byte)Prop.NLZLeftSpin.Value;
			nNLZ[3] = (byte)Prop.NLZRightSpin.Value;
			bStateSaved = true;

			Prop.OWPropPanel.Enabled = false;
			MForm.OWExForm.ExitPanel.Enabled = false;
			MForm.MusicTransForm.MusicTransPanel.Enabled = false;
			MForm.OWTPropForm.TilePropPanel.Enabled = false;
		}

		/// <summary>
		/// Loads the single L3 graphic, whose number is the tileset value itself, as locations
		/// do. Values past the overworld L3 tile assemblies clear the subtile data.
		/// </summary>
		public override void ChangeTileset3()
		{
			if (MForm.OWPropForm.L3TilesetSpin.Value < GlobalState.SaveRec[(int)RecType.OWTileAsmL3].Length)
			{
				//Decompress the graphics
				GlobalShared.PostStatus("Decompressing graphics");
				DecVar.nSrcOff = GlobalShared.GetFileOffset((int)(GlobalShared.GetRomAddr(RomAddr.LocTilesL12) + (int)MForm.OWPropForm.L3TilesetSpin.Value * 3));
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
		/// Draws 16 rows of 16 tiles into a 256x256 image from the overworld L3 tile assembly.
		/// Overworld maps never draw layer 3, and the 2048 priority entries belong to layers 1
		/// and 2, so no priority is kept here.
		/// </summary>
		public override unsafe void DrawL3Tiles()
		{
			ushort nTile;
			BitmapData BmpData;

			bmpL3Tiles = new Bitmap(256, 256, PixelFormat.Format32bppArgb);
			if (MForm.OWPropForm.L3TilesetSpin.Value < GlobalState.SaveRec[(int)RecType.OWTileAsmL3].Length)
			{
				L3TileAsm = GlobalState.SaveRec[(int)RecType.OWTileAsmL3][(int)MForm.OWPropForm.L3TilesetSpin.Value].nData;
				LoadPalette();

				PutSubtileVar PstVar = new PutSubtileVar();
				PstVar.nBitPlanes = BitPlanes.BitPlane1;
				PstVar.WorkingBuffer = L3SubtileData;
				PstVar.WorkingImage = bmpL3Tiles;
				PstVar.WorkingPalette = LPalette;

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
						for (int nQuad = 0; nQuad < 4; nQuad++)
						{
							nTile = SNES.GetShort(L3TileAsm, (((nTileY << 4) | (nTileCol)) << 3) + (nQuad << 1));
							// L3 subtiles are 16 bytes each from number 0.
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
		/// Restores the overworld's 23-byte record and its NLZ box from the unedited data, then
		/// reloads the form from them. The map tiles are not reverted.
		/// </summary>
		protected override void OnRevert(object sender, EventArgs e)
		{
			uint nIndex = (uint)MForm.OWPropForm.OverworldCombo.SelectedIndex;
			uint nAddr = GlobalShared.GetRomAddr(RomAddr.OWProp) + nIndex * 23;
			Array.Copy(MForm.RomData, nAddr, GlobalShared.WorkingData, nAddr, 23);
			uint[] nNLZAddr = GetNLZAddr(nIndex);
			if (nNLZAddr != null)
				foreach (uint nAt in nNLZAddr)
					GlobalShared.WorkingData[nAt] = MForm.RomData[nAt];
			MForm.OWPropForm.OnChangeOverworld(sender, e);
		}

		protected override void OnClose(object sender, FormClosingEventArgs e)
		{
			// Clearing ActiveMap keeps the property form from writing to a closed map.
			MForm.OWPropForm.ActiveMap = null;
		}
	}
}
