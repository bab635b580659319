/*
 * Loads one map record into byte buffers, renders its tile layers into a bitmap, and lets the user
 * copy and paste tiles and tile properties with the mouse. The constructor chooses the record
 * table and spinner from nType. ChangeMap must run before anything else because it creates
 * MapData, MapTileProp and bmpMap and sets the layer sizes and offsets that every other method
 * indexes with. ChangeMapSection draws a rectangle of tiles into bmpMap, then RestoreMap copies
 * bmpMap to the form's image and paints overlays on that copy. SelectMapTile captures a block into
 * AreaSelected and AreaTileProp, and ChangeMapTile writes it back through CopyTile.
 * GlobalState.RecentMap lets a block taken on one map be pasted on another.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Temporal_Flux {
    /// <summary>
    /// Subclasses supply DrawExits and DrawSolidity, which RestoreMap calls when their menu items
    /// are checked. nType 0 gets the header-driven layout, the tile property block and the second
    /// blended drawing pass. Any other value uses fixed overworld sizes.
    /// </summary>
    abstract class cTileMap {

        protected MapForm LocForm;
        protected MDIForm MForm;

        /// <summary>
        /// Width and height are in 16-pixel tiles, one entry per layer. The offsets are byte
        /// positions of each layer's row-major tile bytes inside MapData.
        /// </summary>
        public byte[] nLWidth = new byte[3];
        public byte[] nLHeight = new byte[3];
        public ushort[] nLOffset = new ushort[3];

        /// <summary>
        /// Only layers 0 and 1 set these values. They are the row stride of MapTileProp (three
        /// bytes per tile) and the bitmap size divided by 16.
        /// </summary>
        public byte nMaxWidth, nMaxHeight;
        /// <summary>
        /// Always 24582 bytes after ChangeMap or ChangeMapSize. For nType 0, layer 0 starts after a
        /// 6-byte header.
        /// </summary>
        public byte[] MapData;
        /// <summary>
        /// Holds the rendered layers only; overlays go onto a clone in RestoreMap, so they can be
        /// repainted without rendering tiles again.
        /// </summary>
        public Bitmap bmpMap;

        /// <summary>
        /// Fixed at construction: 0 reads RecType.LocMap records through the location property
        /// form's spinner, any other value reads RecType.OWMap through the overworld form's
        /// spinner.
        /// </summary>
        private byte nType;
        private byte MapType;
        private NumericUpDown MapSpin;

        /// <summary>
        /// Set when layer 2 exists. It gates drawing of layer 2 and whether the tile property block
        /// starts after layer 2's data.
        /// </summary>
        public bool bDrawLayer3;
        /// <summary>
        /// ChangeMapTile does nothing while this is false.
        /// </summary>
        public bool bCopyFinished = true;
        /// <summary>
        /// Chooses the paste behaviour in ChangeMapTile: false stamps the copied block at the
        /// click, true fills the dragged paste rectangle. Both SelectMapTile and ChangeMapTile
        /// clear it.
        /// </summary>
        public bool bAreaSelectStarted = false;
        /// <summary>
        /// Callers set these in pixels; SelectMapTile and ChangeMapTile snap and shift them right
        /// by 4, so afterwards they hold tile units.
        /// </summary>
        public ushort nCopyAreaSelectX, nCopyAreaSelectW, nCopyAreaSelectY, nCopyAreaSelectH;
        public ushort nPasteAreaSelectX, nPasteAreaSelectW, nPasteAreaSelectY, nPasteAreaSelectH;

        /// <summary>
        /// Indexed [layer][x][y]. Layer 0 and 1 entries keep a ninth tile-number bit (0x100); layer
        /// 2 entries hold the raw byte.
        /// </summary>
        public ushort[][][] AreaSelected = new ushort[3][][];
        public Rectangle[] CoordRect;

        /// <summary>
        /// Three bytes per tile with row stride nMaxWidth * 3. For nType 0, bits 0 and 1 of the
        /// first byte supply bit 8 of the layer 0 and layer 1 tile numbers. The remaining bits are
        /// property data that the overlays and the swatch edit.
        /// </summary>
        public byte[] MapTileProp;
        /// <summary>
        /// Byte position in MapData where the packed tile property block began when the map was
        /// loaded or resized.
        /// </summary>
        public ushort MapTilePropOff;
        public bool bSubtractive, bHalfColor;
        /// <summary>
        /// bLSub marks the layers drawn in the first pass, bLMain the layers drawn in the second
        /// pass (nType 0 only). bTranslucent picks additive or subtractive blending for a layer in
        /// that second pass.
        /// </summary>
        public bool[] bLSub = new bool[3];
        public bool[] bLMain = new bool[3];
        public bool[] bTranslucent = new bool[3];

        /// <summary>
        /// Indexed [x][y][byte], one three-byte property triple per copied tile. For nType 1, byte
        /// 0 holds the music transition nibble instead.
        /// </summary>
        public byte[][][] AreaTileProp;

        abstract public void DrawExits();
        abstract public void DrawSolidity();

        /// <summary>
        /// Stores only the owning forms and the record source. ChangeMap later reads
        /// SaveRec[MapType][MapSpin.Value], so the spinner chosen here decides which record is
        /// loaded.
        /// </summary>
        public cTileMap(MapForm CallingForm, byte nTypeIn) {
            LocForm = CallingForm;
            MForm = LocForm.MForm;
            nType = nTypeIn;

            if (nType == 0) {
                MapType = (byte)RecType.LocMap;
                MapSpin = GlobalState.LocPropForm.MapSpin;
            } else {
                MapType = (byte)RecType.OWMap;
                MapSpin = MForm.OWPropForm.MapSpin;
            }
        }

        /// <summary>
        /// Rebuilds every buffer from the record the spinner selects. The layout comes from the
        /// header for nType 0 and is fixed for other types. Afterwards bmpMap is blank and must be
        /// drawn with RedrawMap.
        /// </summary>
        public void ChangeMap() {
            // The displayed image becomes an 8x8 bitmap while the buffers are replaced.
            LocForm.imgMap.Image = new Bitmap(8, 8);
            MapData = new byte[24582];
            MapTileProp = new byte[12288];
            // Copies nDataSize bytes; a shorter record leaves the rest of MapData zero, and one
            // longer than 24582 bytes makes Array.Copy throw.
            Array.Copy(GlobalState.SaveRec[MapType][(int)MapSpin.Value].nData, 0, MapData, 0, GlobalState.SaveRec[MapType][(int)MapSpin.Value].nDataSize);

            if (nType == 0) {
                // The header decoder receives this object. The code below relies on it having set
                // nLWidth, nLHeight, nLOffset and bDrawLayer3.
                MForm.MapPropForm.DecodeMapHeader(this);
            } else {
                // Every overworld layer is 96 by 64 tiles. 96 * 64 = 6144 = 0x1800 bytes, so layer
                // 1 begins right after layer 0. Only the first pass draws these layers, and layer
                // 2 stays off.
                for (byte i = 0; i < 3; i++) {
                    nLWidth[i] = 0x60;
                    nLHeight[i] = 0x40;
                    bLSub[i] = true;
                    bLMain[i] = false;
                }
                nLOffset[0] = 0;
                nLOffset[1] = 0x1800;

                bHalfColor = false;
                bDrawLayer3 = false;
            }

            // Layer 2 is left out, so a larger layer 2 is clipped to the area of layers 0 and 1.
            if (nLWidth[0] > nLWidth[1]) {
                nMaxWidth = nLWidth[0];
            } else {
                nMaxWidth = nLWidth[1];
            }

            if (nLHeight[0] > nLHeight[1]) {
                nMaxHeight = nLHeight[0];
            } else {
                nMaxHeight = nLHeight[1];
            }

            // 16 pixels per tile plus a 4-pixel margin, scaled by the zoom factor. A 96 by 64
            // overworld at zoom 1 gives a 1540 by 1028 box around a 1536 by 1024 bitmap.
            LocForm.imgMap.Width = ((nMaxWidth << 4) + 4) * FluxShared.GlobalShared.nZoomFactor;
            LocForm.imgMap.Height = ((nMaxHeight << 4) + 4) * FluxShared.GlobalShared.nZoomFactor;
            bmpMap = new Bitmap(nMaxWidth << 4, nMaxHeight << 4);

            if (nType == 0) {
                // The property block follows layer 2's data when layer 2 exists. Example: layer 2
                // at 8198, sized 32 by 32 -> properties at 9222.
                MapTilePropOff = nLOffset[2];
                if (bDrawLayer3) {
                    MapTilePropOff += (ushort)(nLHeight[2] * nLWidth[2]);
                }

                FluxShared.GlobalShared.PostStatus("Decoding extra map data");

                // This ROM type stores the properties as three planes of nMaxHeight * nMaxWidth
                // bytes each, which are interleaved into triples. For a 64 by 64 map, tile i takes
                // bytes off+i, off+4096+i and off+8192+i.
                if (FluxShared.GlobalShared.nRomType == (byte)FluxShared.Rom.JPN10) {
                    uint nSrcSize = (uint)nMaxHeight * (uint)nMaxWidth;
                    for (int i = 0; i < nSrcSize; i++) {
                        MapTileProp[i * 3] = MapData[i + MapTilePropOff];
                        MapTileProp[(i * 3) + 1] = MapData[i + MapTilePropOff + nSrcSize];
                        MapTileProp[(i * 3) + 2] = MapData[i + MapTilePropOff + (nSrcSize << 1)];
                    }
                } else {
                    // Other ROM types RLE-compress the property block. It unpacks into MapTileProp
                    // with an expected size of three bytes per tile of the largest layer.
                    var Data = new PSVRender.CompressionDataVar();
                    Data.nDecompressedSize = (uint)nMaxHeight * (uint)nMaxWidth * 3;
                    Data.SrcBuffer = MapData;
                    Data.WorkingBuffer = MapTileProp;
                    Data.nSrcOff = MapTilePropOff;
                    Data.nDecRoutine = PSVRender.CompressionRoutines.Rle;
                    Data.nWorkOff = 0;
                    Data.DecompressData();
                }
                // Zeroes MapData from the property block to the end. MapData then holds only the
                // header and layer data, and the properties live only in MapTileProp.
                Array.Clear(MapData, MapTilePropOff, 24582 - MapTilePropOff);
            }
        }

        /// <summary>
        /// Resizes the layers to the dimensions encoded in header bytes MapData[0] and MapData[1].
        /// It keeps the overlapping top-left part of each layer and of the properties, recomputes
        /// offsets and strides, then redraws the whole map. New areas start as zero.
        /// </summary>
        public void ChangeMapSize() {
            int x, y;

            LocForm.imgMap.Image = new Bitmap(8, 8);
            byte[] nTmpMapData = new byte[24582];
            byte[] nTmpMapTileProp = new byte[12288];
            Array.Copy(MapData, 0, nTmpMapData, 0, 6); //copy map header

            // Each layer size takes two header bits that map to 16, 32, 48 or 64 tiles. Example
            // for layer 0 height: bits 0xC = 8 -> (8+4)<<2 = 48. Layer 1 height: 0xC0 ->
            // (0xC0+0x40)>>2 = 64, computed as an int before the byte cast.
            byte nw0 = (byte)(((MapData[0] & 3) + 1) << 4);
            byte nh0 = (byte)(((MapData[0] & 0xC) + 4) << 2);

            byte nw1 = (byte)((MapData[0] & 0x30) + 16);
            byte nh1 = (byte)(((MapData[0] & 0xC0) + 0x40) >> 2);

            byte nw2 = (byte)(((MapData[1] & 3) + 1) << 4);
            byte nh2 = (byte)(((MapData[1] & 0xC) + 4) << 2);
            // Bit 7 of the second header byte enables layer 2.
            byte L3Enable = (byte)((MapData[1] & 0x80) >> 7);

            //recalculate the offsets of the layer data
            ushort nOff = 6;
            // The layers are packed back to back after the 6-byte header. With every layer 64 by
            // 64: layer 1 at 6+4096 = 4102, layer 2 at 8198, and properties at 12294 when layer 2
            // is enabled, otherwise at 8198.
            ushort nL2Off = (ushort)(nOff + (nw0 * nh0));
            ushort nL3Off = (ushort)(nL2Off + (nw1 * nh1));
            ushort nTilePropOff = nL3Off;
            if (L3Enable == 1) {
                nTilePropOff += (ushort)(nw2 * nh2);
            }

            // Each copy extent is the smaller of the old and new size, so shrinking crops the
            // right and bottom and growing pads with zeros.
            byte nCopyL1Width;
            if (nLWidth[0] < nw0) {
                nCopyL1Width = nLWidth[0];
            } else {
                nCopyL1Width = nw0;
            }

            byte nCopyL1Height;
            if (nLHeight[0] < nh0) {
                nCopyL1Height = nLHeight[0];
            } else {
                nCopyL1Height = nh0;
            }

            byte nCopyL2Width;
            if (nLWidth[1] < nw1) {
                nCopyL2Width = nLWidth[1];
            } else {
                nCopyL2Width = nw1;
            }

            byte nCopyL2Height;
            if (nLHeight[1] < nh1) {
                nCopyL2Height = nLHeight[1];
            } else {
                nCopyL2Height = nh1;
            }

            byte nCopyL3Width;
            if (nLWidth[2] < nw2) {
                nCopyL3Width = nLWidth[2];
            } else {
                nCopyL3Width = nw2;
            }

            byte nCopyL3Height;
            if (nLHeight[2] < nh2) {
                nCopyL3Height = nLHeight[2];
            } else {
                nCopyL3Height = nh2;
            }
            //End processing layer data variables

            //Find the greater height/width of both layers
            byte nNewMaxWidth;
            if (nw0 > nw1) {
                nNewMaxWidth = nw0;
            } else {
                nNewMaxWidth = nw1;
            }

            byte nNewMaxHeight;
            if (nh0 > nh1) {
                nNewMaxHeight = nh0;
            } else {
                nNewMaxHeight = nh1;
            }

            //copy background layer 1 data
            for (y = 0; y < nCopyL1Height; y++) {
                for (x = 0; x < nCopyL1Width; x++) {
                    nTmpMapData[nOff + (y * nw0) + x] = MapData[nLOffset[0] + (y * nLWidth[0]) + x];
                }
            }
            //end copy background layer 1 data

            //copy background layer 2 data
            for (y = 0; y < nCopyL2Height; y++) {
                for (x = 0; x < nCopyL2Width; x++) {
                    nTmpMapData[nL2Off + (y * nw1) + x] = MapData[nLOffset[1] + (y * nLWidth[1]) + x];
                }
            }
            //end copy background layer 2 data

            //copy background layer 3 data
            if (L3Enable == 1) {
                // Layer 2 is copied only when the new header enables it and the old map already
                // had it. Otherwise the new layer 2 stays zero.
                if (bDrawLayer3) {
                    for (y = 0; y < nCopyL3Height; y++) {
                        for (x = 0; x < nCopyL3Width; x++) {
                            nTmpMapData[nL3Off + (y * nw2) + x] = MapData[nLOffset[2] + (y * nLWidth[2]) + x];
                        }
                    }
                }
            }
            //end copy background layer 3 data

            MapData = nTmpMapData;

            // The widths and heights are updated only after the copies, which read the old strides
            // through nLWidth and nLHeight.
            nLWidth[0] = nw0;
            nLHeight[0] = nh0;
            nLWidth[1] = nw1;
            nLHeight[1] = nh1;
            nLWidth[2] = nw2;
            nLHeight[2] = nh2;

            //Copy map tile properties
            int nw, nh;
            // The old nMaxWidth is still in place here and serves as the source stride, while
            // nNewMaxWidth is the destination stride. It must not be updated before this copy.
            if (nMaxWidth < nNewMaxWidth) {
                nw = nMaxWidth;
            } else {
                nw = nNewMaxWidth;
            }

            if (nMaxHeight < nNewMaxHeight) {
                nh = nMaxHeight;
            } else {
                nh = nNewMaxHeight;
            }

            for (y = 0; y < nh; y++) {
                for (x = 0; x < nw * 3; x += 3) {
                    nTmpMapTileProp[y * nNewMaxWidth * 3 + x] = MapTileProp[y * nMaxWidth * 3 + x];
                    nTmpMapTileProp[y * nNewMaxWidth * 3 + x + 1] = MapTileProp[y * nMaxWidth * 3 + x + 1];
                    nTmpMapTileProp[y * nNewMaxWidth * 3 + x + 2] = MapTileProp[y * nMaxWidth * 3 + x + 2];
                }
            }

            MapTileProp = nTmpMapTileProp;
            nMaxWidth = nNewMaxWidth;
            nMaxHeight = nNewMaxHeight;

            LocForm.imgMap.Width = ((nMaxWidth << 4) + 4) * FluxShared.GlobalShared.nZoomFactor;
            LocForm.imgMap.Height = ((nMaxHeight << 4) + 4) * FluxShared.GlobalShared.nZoomFactor;
            bmpMap = new Bitmap(nMaxWidth << 4, nMaxHeight << 4);

            nLOffset[0] = nOff;
            nLOffset[1] = nL2Off;
            nLOffset[2] = nL3Off;

            // Offsets and layer 2 state now describe the new buffer, so RedrawMap renders the
            // resized map at once.
            MapTilePropOff = nTilePropOff;
            bDrawLayer3 = Convert.ToBoolean(L3Enable);
            RedrawMap();
        }

        /// <summary>
        /// Redraws every tile: rows 0 to nMaxHeight-1 and columns 0 to nMaxWidth-1.
        /// </summary>
        public void RedrawMap() {
            ChangeMapSection(0, nMaxHeight, 0, nMaxWidth);
        }

        /// <summary>
        /// Bounds are in tiles: top and left inclusive, bottom and right exclusive. Each tile is
        /// four 8x8 chunks. nTilePrior[tile*4+chunk] decides whether a chunk is drawn in the
        /// low-priority entries of the layer order or the high-priority ones. For nType 0 a second
        /// pass draws the bLMain layers blended against a copy of the first pass.
        /// </summary>
        public unsafe void ChangeMapSection(byte nTop, byte nBottom, byte nLeft, byte nRight) {
            byte y, x, nChunk;
            ushort[] nTile = new ushort[3];
            bool[] bInLayer = new bool[3];
            bool[] bPriorityChunk = new bool[3];
            sbyte i;
            bool[] bLayerOn = new bool[3];

            FluxShared.GlobalShared.PostStatus("Drawing tiles");

            // Only right and bottom are clamped; callers keep top and left inside the map.
            if (nMaxWidth < nRight) {
                nRight = nMaxWidth;
            }

            if (nMaxHeight < nBottom) {
                nBottom = nMaxHeight;
            }

            // The bitmap stays locked in 32bpp ARGB while the renderers write through the raw
            // Scan0 pointer. It must be unlocked before Clone or the end of the method.
            BitmapData WorkingBMP = bmpMap.LockBits(new Rectangle(0, 0, bmpMap.Width, bmpMap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            var PSubVar = new PSVRender.PutSubtileVar[3];

            // Layers 0 and 1 share one subtile buffer and palette. Layer 2 gets its own renderer
            // only for nType 0, and ChangeMap turns layer 2 off for other types, so the null slot
            // is never used.
            for (i = 0; i < 2; i++) {
                PSubVar[i] = new PSVRender.PutSubtileVar();
                PSubVar[i].nBitPlanes = PSVRender.BitPlanes.BitPlane1 | PSVRender.BitPlanes.BitPlane3;
                PSubVar[i].WorkingBuffer = LocForm.L12SubtileData;
                PSubVar[i].WorkingImage = bmpMap;
                PSubVar[i].WorkingPalette = LocForm.LPalette;
                PSubVar[i].bHalfColorRender = bHalfColor;
                PSubVar[i].nWorkingImage = (byte*)WorkingBMP.Scan0;
            }

            if (nType == 0) {
                PSubVar[2] = new PSVRender.PutSubtileVar();
                PSubVar[2].nBitPlanes = PSVRender.BitPlanes.BitPlane1;
                PSubVar[2].WorkingBuffer = LocForm.L3SubtileData;
                PSubVar[2].WorkingImage = bmpMap;
                PSubVar[2].WorkingPalette = LocForm.LPalette;
                PSubVar[2].bHalfColorRender = bHalfColor;
                PSubVar[2].nWorkingImage = (byte*)WorkingBMP.Scan0;
            }

            // ClearArea runs once, through layer 0's renderer, on the target rectangle before any
            // layer is drawn into it.
            PSubVar[0].ClearArea(nTop, nBottom, nLeft, nRight);

            // Layer 2 is drawn only if its menu item is checked and the map has a layer 2.
            bLayerOn[2] = (LocForm.mnuLayer[2].Checked) && bDrawLayer3;
            bLayerOn[1] = LocForm.mnuLayer[1].Checked;
            bLayerOn[0] = LocForm.mnuLayer[0].Checked;
            // The first three entries draw non-priority chunks from back to front (2, 1, 0). The
            // last three draw priority chunks (1, 0, 2) over them, so priority layer 2 chunks end
            // up on top.
            byte[] nLayerOrder = { 2, 1, 0, 1, 0, 2 };
            for (i = 0; i < 6; i++) {
                if (bLayerOn[nLayerOrder[i]]) {
                    if (bLSub[nLayerOrder[i]]) {
                        for (y = nTop; y < nBottom; y++) {
                            for (x = nLeft; x < nRight; x++) {
                                // Index of this tile's property triple. Example: tile (5,2) on a
                                // 64-wide map -> 3 * (128+5) = 399.
                                ushort offset = (ushort)(3 * ((y * nMaxWidth) + x));
                                // A layer smaller than the maximum area does not cover this tile;
                                // its chunks are skipped.
                                bInLayer[nLayerOrder[i]] = (nLWidth[nLayerOrder[i]] > x) && (nLHeight[nLayerOrder[i]] > y);
                                if (nType == 0) {
                                    if (bInLayer[nLayerOrder[i]] == true) {
                                        if (nLayerOrder[i] == 2) {
                                            // 0x200 marks a layer 2 tile so RenderSubtile uses the
                                            // layer 2 tile assembly. Layers 0 and 1 take bit 8
                                            // from property bits 0 and 1. Example: property byte
                                            // 0x02 with layer 1 byte 0x25 -> tile 0x125. Layer 0
                                            // is read from fixed offset 6, just after the header.
                                            nTile[2] = (ushort)(MapData[nLOffset[2] + (y * nLWidth[2]) + x] | 0x200);
                                        } else if (nLayerOrder[i] == 1) {
                                            nTile[1] = (ushort)(((MapTileProp[offset] & 2) << 7) | MapData[nLOffset[1] + (y * nLWidth[1]) + x]);
                                        } else {
                                            nTile[0] = (ushort)(((MapTileProp[offset] & 1) << 8) | MapData[6 + (y * nLWidth[0]) + x]);
                                        }
                                    }
                                } else if (bInLayer[nLayerOrder[i]] == true) {
                                    // On the overworld, layer 1 tiles always get bit 8 set. Both
                                    // layers are indexed with layer 0's width, which equals layer
                                    // 1's (96). Layer 0 starts at offset 0.
                                    if (nLayerOrder[i] == 1) {
                                        nTile[1] = (ushort)(MapData[nLOffset[1] + (y * nLWidth[0]) + x] | 0x100);
                                    } else {
                                        nTile[0] = MapData[(y * nLWidth[0]) + x];
                                    }
                                }

                                // Chunk bit 0 selects the right half and bit 1 the bottom half of
                                // the 16x16 tile, as RenderSubtile's dx and dy show.
                                for (nChunk = 0; nChunk < 4; nChunk++) {
                                    bPriorityChunk[nLayerOrder[i]] = LocForm.nTilePrior[(nTile[nLayerOrder[i]] << 2) | nChunk] == 1;
                                    if (i < 3) {
                                        if (bInLayer[nLayerOrder[i]] == true && !bPriorityChunk[nLayerOrder[i]]) {
                                            RenderSubtile(nTile[nLayerOrder[i]], nChunk, PSubVar[nLayerOrder[i]], x, y);
                                        }
                                    } else {
                                        if (bLayerOn[nLayerOrder[i]] && bInLayer[nLayerOrder[i]] && bPriorityChunk[nLayerOrder[i]]) {
                                            RenderSubtile(nTile[nLayerOrder[i]], nChunk, PSubVar[nLayerOrder[i]], x, y);
                                        }
                                    }
                                } // end for
                            } // end for
                        } // end for
                    }
                }
            }

            // Second pass for nType 0. The finished first pass is cloned so the renderers can read
            // it through nSubImage while writing the main image. The bitmap is unlocked for Clone,
            // because GDI+ will not clone a locked bitmap, and then locked again.
            if (nType == 0) {
                bmpMap.UnlockBits(WorkingBMP);
                Bitmap bmpSubMap = bmpMap.Clone(new Rectangle(0, 0, bmpMap.Width, bmpMap.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                WorkingBMP = bmpMap.LockBits(new Rectangle(0, 0, bmpMap.Width, bmpMap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

                BitmapData SubBMP = bmpSubMap.LockBits(new Rectangle(0, 0, bmpSubMap.Width, bmpSubMap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

                for (i = 0; i < 3; i++) {
                    PSubVar[i].nWorkingImage = (byte*)WorkingBMP.Scan0;
                    PSubVar[i].nSubImage = (byte*)SubBMP.Scan0;
                    // Only translucent layers get a blend mode here; the others keep whatever mode
                    // their renderer already has.
                    if (bTranslucent[i]) {
                        if (bSubtractive) {
                            PSubVar[i].PRMode = PSVRender.PixelRenderMode.Subtractive;
                        } else {
                            PSubVar[i].PRMode = PSVRender.PixelRenderMode.Additive;
                        }
                    }
                }

                for (i = 0; i < 6; i++) {
                    if (bLayerOn[nLayerOrder[i]]) {
                        if (bLMain[nLayerOrder[i]]) {
                            for (y = nTop; y < nBottom; y++) {
                                for (x = nLeft; x < nRight; x++) {
                                    ushort offset = (ushort)(3 * ((y * nMaxWidth) + x));
                                    bInLayer[nLayerOrder[i]] = (nLWidth[nLayerOrder[i]] > x) && (nLHeight[nLayerOrder[i]] > y);

                                    if (bInLayer[nLayerOrder[i]] == true) {
                                        if (nType == 0) {
                                            if (nLayerOrder[i] == 2) {
                                                nTile[2] = (ushort)(MapData[nLOffset[2] + (y * nLWidth[2]) + x] | 0x200);
                                            } else if (nLayerOrder[i] == 1) {
                                                nTile[1] = (ushort)(((MapTileProp[offset] & 2) << 7) | MapData[nLOffset[1] + (y * nLWidth[1]) + x]);
                                            } else {
                                                nTile[0] = (ushort)(((MapTileProp[offset] & 1) << 8) | MapData[(6) + (y * nLWidth[0]) + x]);
                                            }
                                        } else {
                                            if (nLayerOrder[i] == 1) {
                                                nTile[1] = (ushort)(MapData[nLOffset[1] + (y * nLWidth[0]) + x] | 0x100);
                                            } else {
                                                nTile[0] = MapData[(y * nLWidth[0]) + x];
                                            }
                                        }

                                        for (nChunk = 0; nChunk < 4; nChunk++) {
                                            bPriorityChunk[nLayerOrder[i]] = LocForm.nTilePrior[(nTile[nLayerOrder[i]] << 2) | nChunk] == 1;
                                            if (i < 3) {
                                                if (!bPriorityChunk[nLayerOrder[i]]) {
                                                    RenderSubtile(nTile[nLayerOrder[i]], nChunk, PSubVar[nLayerOrder[i]], x, y);
                                                }
                                            } else {
                                                if (bPriorityChunk[nLayerOrder[i]]) {
                                                    RenderSubtile(nTile[nLayerOrder[i]], nChunk, PSubVar[nLayerOrder[i]], x, y);
                                                }
                                            }
                                        } // end for
                                    }
                                } // end for
                            } // end for
                        }
                    }
                }

                // The clone is unlocked and disposed here, and bmpMap is unlocked below, before
                // RestoreMap clones bmpMap for display.
                bmpSubMap.UnlockBits(SubBMP);
                bmpSubMap.Dispose();
            }

            bmpMap.UnlockBits(WorkingBMP);
            RestoreMap();
            FluxShared.GlobalShared.PostStatus("Finished Rendering");
        }

        /// <summary>
        /// Looks up one 16-bit entry per chunk: 8 bytes per tile, 2 per chunk. Bits 0-9 give the
        /// 8x8 character, bits 10-12 the palette shift and bits 14-15 the flip. The destination is
        /// the tile's pixel origin plus 8 for the right or bottom half. Example: tile (3,2) chunk 3
        /// -&gt; dx 56, dy 40.
        /// </summary>
        unsafe private void RenderSubtile(ushort nTile, byte nChunk, PSVRender.PutSubtileVar TileChunk, byte xt, byte yt) {
            if ((nTile & 0x200) != 0x200) {
                ushort nAsmEntry = PSVRender.SNES.GetShort(LocForm.L12TileAsm, (nTile << 3) + (nChunk << 1));
                if (nType == 0) {
                    // Layer 0 and 1 characters take 32 bytes each. nType 0 numbers them from
                    // 0x100. A character below 0x100 goes negative and wraps in the ushort cast:
                    // 0xFF -> (-1)<<5 -> 65504, above the limit, so it is not drawn.
                    TileChunk.nDecodingStart = (ushort)(((nAsmEntry & 0x3FF) - 0x100) << 5);
                } else {
                    TileChunk.nDecodingStart = (ushort)((nAsmEntry & 0x3FF) << 5);
                }
                // The limit is 0x6000 bytes for nType 0 and 0x7000 for nType 1.
                if (TileChunk.nDecodingStart < (0x6000 + (nType << 12))) {
                    TileChunk.nFlip = (byte)(nAsmEntry >> 14);
                    TileChunk.nPaletteShift = (byte)((nAsmEntry & 0x1C00) >> 10);

                    TileChunk.dx = (ushort)((xt << 4) | ((nChunk & 1) << 3));
                    TileChunk.dy = (ushort)((yt << 4) | ((nChunk & 2) << 2));

                    TileChunk.PutSubtile();
                }
            } else {
                // Layer 2 chunks are skipped when no layer 2 tile assembly is loaded. Only the low
                // byte selects the tile, and characters take 16 bytes each, up to 4096 bytes.
                if (LocForm.L3TileAsm != null) {
                    nTile &= 0xFF;
                    ushort nAsmEntry = PSVRender.SNES.GetShort(LocForm.L3TileAsm, (nTile << 3) + (nChunk << 1));
                    TileChunk.nDecodingStart = (ushort)((nAsmEntry & 0x3FF) << 4);

                    if (TileChunk.nDecodingStart < 2048 * 2) {
                        TileChunk.nFlip = (byte)(nAsmEntry >> 14);
                        TileChunk.nPaletteShift = (byte)((nAsmEntry & 0x1C00) >> 10);

                        TileChunk.dx = (ushort)((xt << 4) | ((nChunk & 1) << 3));
                        TileChunk.dy = (ushort)((yt << 4) | ((nChunk & 2) << 2));

                        TileChunk.PutSubtile();
                    }
                }
            }
        }

        /// <summary>
        /// Finishes a copy selection. The start stored in nCopyAreaSelectX/Y and the release point
        /// are snapped to 16-pixel tiles, and the smaller of the two becomes the corner. The
        /// top-left tile feeds the property editors. The clamped block is then read into
        /// AreaSelected and AreaTileProp.
        /// </summary>
        public void SelectMapTile(MouseEventArgs mea) {
            bAreaSelectStarted = false;
            ushort nxtileStart = (ushort)(mea.X & 0xFFF0);
            ushort nytileStart = (ushort)(mea.Y & 0xFFF0);

            if (nxtileStart < nCopyAreaSelectX) {
                nCopyAreaSelectX = nxtileStart;
            }
            if (nytileStart < nCopyAreaSelectY) {
                nCopyAreaSelectY = nytileStart;
            }

            nCopyAreaSelectY >>= 4;
            nCopyAreaSelectX >>= 4;
            nCopyAreaSelectH >>= 4;
            nCopyAreaSelectW >>= 4;
            if (nType == 0) {
                // The swatch drops the two low bits because those carry tile-number bits, not
                // properties. RecentMap lets another map paste this block.
                uint nProp = PSVRender.SNES.GetInt24(MapTileProp, (uint)(3 * ((nCopyAreaSelectY * nMaxWidth) + nCopyAreaSelectX)));
                MForm.TPropForm.nTilePropSwatch = nProp & 0xFFFFFC;
                MForm.TPropForm.DecodeSwatch();
                GlobalState.RecentMap = this;
            } else {
                if (LocForm.mnuSolidity.Checked) {
                    byte[] nTileDataRec = GlobalState.SaveRec[(int)RecType.OWTileProps][(byte)MForm.OWPropForm.TilePropSpin.Value].nData;
                    // The byte at 0x1800 + index is the layer 1 tile (nLOffset[1] on the
                    // overworld). It selects a 16-bit entry in the overworld tile property record.
                    MForm.OWTPropForm.DecodeTileProp(PSVRender.SNES.GetShort(nTileDataRec, MapData[(nCopyAreaSelectY * nMaxWidth) + nCopyAreaSelectX + 0x1800] << 1));
                } else if (LocForm.mnuMusicTransition.Checked) {
                    // Music transition cells are offset by half a tile, so the click is shifted by
                    // 8 pixels before snapping. Column 96 wraps to 0, which matches
                    // DrawMusicTransition drawing half of column 0 at the right edge.
                    byte nTransX = (byte)(((mea.X + 8) & 0xFFF0) >> 4);
                    byte nTransY = (byte)nCopyAreaSelectY;
                    if (nTransX > 95) {
                        nTransX = 0;
                    }
                    // Two cells per byte: + binds tighter than >>, so the index is (y*width + x) /
                    // 2. Example: x 5, y 2, width 96 -> byte 98. Odd columns take the low three
                    // bits and even columns the high nibble.
                    byte nbgSelect = GlobalState.SaveRec[(int)RecType.OWMTD][(int)MForm.OWPropForm.MusicTransitionSpin.Value].nData[(nTransY * nMaxWidth) + nTransX >> 1];
                    if ((nTransX & 1) == 1) {
                        nbgSelect &= 0x07;
                    } else {
                        nbgSelect >>= 4;
                    }
                    MForm.MusicTransForm.TransIndexSpin.Value = nbgSelect;
                }
            }

            // Clamps the block to the map edge. Example: start row 60 with height 8 on a 64-row
            // map -> height 4.
            if (nCopyAreaSelectY + nCopyAreaSelectH > nMaxHeight) {
                nCopyAreaSelectH = (ushort)(nMaxHeight - nCopyAreaSelectY);
            }

            if (nCopyAreaSelectX + nCopyAreaSelectW > nMaxWidth) {
                nCopyAreaSelectW = (ushort)(nMaxWidth - nCopyAreaSelectX);
            }

            // Arrays are allocated as [layer][x][y] and [x][y][3]. Nothing is captured if the
            // clamped block is empty, and the previous block stays.
            if (nCopyAreaSelectH > 0 && nCopyAreaSelectH <= nMaxHeight && nCopyAreaSelectW > 0 && nCopyAreaSelectW <= nMaxWidth) {
                byte ny, nx;
                for (ny = 0; ny < 3; ny++) {
                    AreaSelected[ny] = new ushort[nCopyAreaSelectW][];
                    for (nx = 0; nx < nCopyAreaSelectW; nx++) {
                        AreaSelected[ny][nx] = new ushort[nCopyAreaSelectH];
                    }
                }
                AreaTileProp = new byte[nCopyAreaSelectW][][];
                for (ny = 0; ny < nCopyAreaSelectW; ny++) {
                    AreaTileProp[ny] = new byte[nCopyAreaSelectH][];
                    for (nx = 0; nx < nCopyAreaSelectH; nx++) {
                        AreaTileProp[ny][nx] = new byte[3];
                    }
                }

                for (byte nyy = 0; nyy < nCopyAreaSelectH; nyy++) {
                    for (byte nxx = 0; nxx < nCopyAreaSelectW; nxx++) {
                        uint offset = (uint)(3 * ((((uint)nyy + nCopyAreaSelectY) * nMaxWidth) + nxx + nCopyAreaSelectX));
                        if (nType == 0) {
                            AreaTileProp[nxx][nyy][0] = MapTileProp[offset];
                            AreaTileProp[nxx][nyy][1] = MapTileProp[offset + 1];
                            AreaTileProp[nxx][nyy][2] = MapTileProp[offset + 2];

                            // Layer 2 tiles are stored without the 0x200 flag used during drawing.
                            AreaSelected[2][nxx][nyy] = MapData[nLOffset[2] + ((nyy + nCopyAreaSelectY) * nLWidth[2]) + nxx + nCopyAreaSelectX];
                        } else {
                            if (nType == 1) {
                                byte nbgSelect = GlobalState.SaveRec[(int)RecType.OWMTD][(byte)MForm.OWPropForm.MusicTransitionSpin.Value].nData[((nyy + nCopyAreaSelectY) * nMaxWidth) + nxx + nCopyAreaSelectX >> 1];
                                if (((nxx + nCopyAreaSelectX) & 1) == 1) {
                                    nbgSelect &= 0x07;
                                } else {
                                    nbgSelect >>= 4;
                                }
                                AreaTileProp[nxx][nyy][0] = nbgSelect;
                            }
                        }

                        // nType 0 restores bit 8 from the property byte. Other types leave layer 0
                        // entries at zero bit 8 and always set bit 8 on layer 1, matching how
                        // ChangeMapSection builds overworld tile numbers.
                        if (nType == 0) {
                            AreaSelected[0][nxx][nyy] = (ushort)((MapTileProp[offset] & 1) << 8);
                        }
                        AreaSelected[0][nxx][nyy] |= MapData[nLOffset[0] + ((nyy + nCopyAreaSelectY) * nLWidth[0]) + nxx + nCopyAreaSelectX];

                        if (nType == 0) {
                            AreaSelected[1][nxx][nyy] = (ushort)((MapTileProp[offset] & 2) << 7);
                        } else {
                            AreaSelected[1][nxx][nyy] = 256;
                        }
                        AreaSelected[1][nxx][nyy] |= MapData[nLOffset[1] + ((nyy + nCopyAreaSelectY) * nLWidth[1]) + nxx + nCopyAreaSelectX];
                    }
                }
            }

            RestoreMap();
        }

        /// <summary>
        /// Writes the copied block on a click. With no area drag it stamps the block with its
        /// top-left at the clicked tile and clips at the map edges. After an area drag it fills the
        /// dragged rectangle, repeating the block: a 2-wide block over 5 columns uses source
        /// columns 0,1,0,1,0. Only the changed rectangle is redrawn.
        /// </summary>
        public void ChangeMapTile(MouseEventArgs mea) {
            if (!bCopyFinished) {
                return;
            }

            ushort nCopyH = nCopyAreaSelectH;
            ushort nCopyW = nCopyAreaSelectW;

            //Check if explicit copy mode is copy all and replace the selcted area
            //with the recently copied tile properties
            if (nType == 0) {
                // When copying from the most recently selected map, that map's block size is used.
                if (LocForm.mnuExplicit[5].Checked) {
                    nCopyH = GlobalState.RecentMap.nCopyAreaSelectH;
                    nCopyW = GlobalState.RecentMap.nCopyAreaSelectW;
                }
            }
            if (LocForm.mnuMusicTransition.Checked) {
                // With no captured block, music transition editing acts as a single cell that
                // takes the spinner value in CopyTile.
                if (AreaTileProp == null) {
                    nCopyH = 1;
                    nCopyW = 1;
                }
            }
            if (!bAreaSelectStarted) {
                if (nCopyH > 0 && nCopyH <= nMaxHeight && nCopyW > 0 && nCopyW <= nMaxWidth) {
                    // Pixel to tile: 16 pixels per tile.
                    byte nxtile = (byte)(mea.X >> 4);
                    byte nytile = (byte)(mea.Y >> 4);
                    for (byte y = 0; y < nCopyH; y++) {
                        byte newy = (byte)(y + nytile);
                        if (newy < nMaxHeight) {
                            for (byte x = 0; x < nCopyW; x++) {
                                byte newx = (byte)(x + nxtile);
                                if (newx < nMaxWidth) {
                                    CopyTile(x, newx, y, newy);
                                }
                            }
                        }
                    }
                    ChangeMapSection(nytile, (byte)(nytile + nCopyH), nxtile, (byte)(nxtile + nCopyW));
                }
            } else {
                bAreaSelectStarted = false;
                // Same snapping and ordering as SelectMapTile, applied to the paste rectangle
                // fields.
                ushort nxtileStart = (ushort)(mea.X & 0xFFF0);
                ushort nytileStart = (ushort)(mea.Y & 0xFFF0);

                if (nxtileStart < nPasteAreaSelectX) {
                    nPasteAreaSelectX = nxtileStart;
                }
                if (nytileStart < nPasteAreaSelectY) {
                    nPasteAreaSelectY = nytileStart;
                }

                nPasteAreaSelectY >>= 4;
                nPasteAreaSelectX >>= 4;
                nPasteAreaSelectH >>= 4;
                nPasteAreaSelectW >>= 4;

                if (nPasteAreaSelectY + nPasteAreaSelectH > nMaxHeight) {
                    nPasteAreaSelectH = (ushort)(nMaxHeight - nPasteAreaSelectY);
                }

                if (nPasteAreaSelectX + nPasteAreaSelectW > nMaxWidth) {
                    nPasteAreaSelectW = (ushort)(nMaxWidth - nPasteAreaSelectX);
                }

                if (nPasteAreaSelectH > 0 && nPasteAreaSelectH <= nMaxHeight && nPasteAreaSelectW > 0 && nPasteAreaSelectW <= nMaxWidth && nCopyH != 0 && nCopyW != 0) {
                    byte nSrcX;
                    byte nSrcY = 0;

                    for (byte y = 0; y < nPasteAreaSelectH; y++) {
                        nSrcX = 0;
                        for (byte x = 0; x < nPasteAreaSelectW; x++) {
                            byte newx = (byte)(x + nPasteAreaSelectX);
                            byte newy = (byte)(y + nPasteAreaSelectY);

                            // nSrcX and nSrcY wrap at the copied size, so the block is tiled
                            // across the rectangle.
                            CopyTile(nSrcX, newx, nSrcY, newy);

                            nSrcX++;
                            if (nSrcX == nCopyW) {
                                nSrcX = 0;
                            }
                        }
                        nSrcY++;
                        if (nSrcY == nCopyH) {
                            nSrcY = 0;
                        }
                    }

                    ChangeMapSection((byte)nPasteAreaSelectY, (byte)(nPasteAreaSelectY + nPasteAreaSelectH), (byte)nPasteAreaSelectX, (byte)(nPasteAreaSelectX + nPasteAreaSelectW));
                }
            }
        }

        /// <summary>
        /// Writes copied cell (dx,dy) to map tile (x,y). With mnuExplicit[0] checked, the active
        /// overlay or the first checked layer decides what is written. Otherwise items 1 to 4 each
        /// add a part: layer 0, layer 1, layer 2, properties. Item 6 swaps which copied layer feeds
        /// layers 0 and 1.
        /// </summary>
        unsafe private void CopyTile(byte dx, byte x, byte dy, byte y) {
            ushort[][][] LocArea = AreaSelected;
            byte[][][] LocTileProp = AreaTileProp;
            ushort LocH = nCopyAreaSelectH;
            ushort LocW = nCopyAreaSelectW;

            if (nType == 0) {
                if (LocForm.mnuExplicit[5].Checked) {
                    LocArea = GlobalState.RecentMap.AreaSelected;
                    LocTileProp = GlobalState.RecentMap.AreaTileProp;
                    LocH = GlobalState.RecentMap.nCopyAreaSelectH;
                    LocW = GlobalState.RecentMap.nCopyAreaSelectW;
                }
            }

            if (LocForm.mnuExplicit[0].Checked) {
                if (nType == 0) {
                    // While a property overlay is shown on nType 0, only properties are written
                    // and tiles stay unchanged. A 1x1 copy writes the current swatch, and any copy
                    // keeps the two tile-number bits of the destination byte.
                    if (LocForm.mnuSolidity.Checked || LocForm.mnuZPlane.Checked || LocForm.mnuWind.Checked || LocForm.mnuDoorTrigger.Checked || LocForm.mnuUnk120.Checked || LocForm.mnuNPC.Checked || LocForm.mnuBattle.Checked) {
                        ushort offset = (ushort)(3 * ((y * nMaxWidth) + x));
                        if (LocH == 1 && LocW == 1) {
                            MapTileProp[offset] = (byte)((LocForm.MForm.TPropForm.nTilePropSwatch & 0xFC) | (MapTileProp[offset] & 3));
                            MapTileProp[offset + 1] = (byte)((LocForm.MForm.TPropForm.nTilePropSwatch & 0xFF00) >> 8);
                            MapTileProp[offset + 2] = (byte)((LocForm.MForm.TPropForm.nTilePropSwatch & 0xFF0000) >> 16);
                        } else {
                            MapTileProp[offset] = (byte)((LocTileProp[dx][dy][0] & 0xFC) | (MapTileProp[offset] & 3));
                            MapTileProp[offset + 1] = LocTileProp[dx][dy][1];
                            MapTileProp[offset + 2] = LocTileProp[dx][dy][2];
                        }
                        return;
                    }
                } else {
                    if (nType == 1) {
                        // The written value sits at the entry for the destination's layer 1 tile
                        // number, so it affects every place that tile appears. Only a 1x1 copy
                        // writes anything; the early return also prevents tile writes from larger
                        // blocks.
                        if (LocForm.mnuSolidity.Checked) {
                            if (LocH == 1 && LocW == 1) {
                                byte[] nTileDataRec = GlobalState.SaveRec[(int)RecType.OWTileProps][(byte)MForm.OWPropForm.TilePropSpin.Value].nData;
                                GlobalState.SaveRec[(int)RecType.OWTileProps][(byte)MForm.OWPropForm.TilePropSpin.Value].bModified = true;
                                PSVRender.SNES.SetShort(nTileDataRec, ((uint)MapData[(y * nMaxWidth) + x + 0x1800]) << 1, MForm.OWTPropForm.nTilePropSwatch);
                            }
                            return;
                        } else {
                            if (LocForm.mnuMusicTransition.Checked) {
                                byte BGSelected;
                                if ((LocH == 1 && LocW == 1) || LocTileProp == null) {
                                    BGSelected = (byte)MForm.MusicTransForm.TransIndexSpin.Value;
                                } else {
                                    BGSelected = LocTileProp[dx][dy][0];
                                }
                                GlobalState.SaveRec[(int)RecType.OWMTD][(byte)MForm.OWPropForm.MusicTransitionSpin.Value].bModified = true;
                                byte[] MusicTransData = GlobalState.SaveRec[(int)RecType.OWMTD][(byte)MForm.OWPropForm.MusicTransitionSpin.Value].nData;
                                var DataPos = (y * nMaxWidth) + x >> 1;
                                // Odd x replaces the low bits and keeps bits 4-6 (mask 0x70). Even
                                // x moves the value into the high nibble and keeps bits 0-2 (mask
                                // 0x07).
                                if ((x & 1) == 1) {
                                    MusicTransData[DataPos] = (byte)(BGSelected | (MusicTransData[DataPos] & 0x70));
                                } else {
                                    MusicTransData[DataPos] = (byte)((BGSelected << 4) | (MusicTransData[DataPos] & 0x7));
                                }
                                return;
                            }
                        }
                    }
                }

                // Without an overlay, exactly one layer is written: layer 2 if checked (nType 0),
                // else layer 0, else layer 1.
                if (nType == 0 && LocForm.mnuLayer[2].Checked) {
                    if (nLWidth[2] > x && nLHeight[2] > y) {
                        MapData[nLOffset[2] + (y * nLWidth[2]) + x] = (byte)LocArea[2][dx][dy];
                    }
                } else {
                    if (LocForm.mnuLayer[0].Checked) {
                        if (nLWidth[0] > x && nLHeight[0] > y) {
                            if (nType == 0) {
                                // Property bit 0 carries bit 8 of the layer 0 tile, so it is
                                // cleared and then set from the copied value.
                                MapTileProp[3 * ((y * nMaxWidth) + x)] &= 0xFE;
                                MapTileProp[3 * ((y * nMaxWidth) + x)] |= (byte)(LocArea[0][dx][dy] >> 8);
                            }
                            MapData[nLOffset[0] + (y * nLWidth[0]) + x] = (byte)(LocArea[0][dx][dy] & 0xFF);
                        }
                    } else {
                        if (LocForm.mnuLayer[1].Checked && (nLWidth[1] > x && nLHeight[1] > y)) {
                            if (nType == 0) {
                                // Layer 1 copies also bring the copied property bits 2-7 and bytes
                                // 1-2. Bit 0 (layer 0's bit 8) is kept, and bit 1 is set from the
                                // copied tile's bit 8.
                                MapTileProp[3 * ((y * nMaxWidth) + x)] &= 1;
                                MapTileProp[3 * ((y * nMaxWidth) + x)] |= (byte)((LocArea[1][dx][dy] >> 7) & 2);
                                MapTileProp[3 * ((y * nMaxWidth) + x)] |= (byte)(LocTileProp[dx][dy][0] & 0xFC);

                                MapTileProp[(3 * ((y * nMaxWidth) + x)) + 1] = LocTileProp[dx][dy][1];
                                MapTileProp[(3 * ((y * nMaxWidth) + x)) + 2] = LocTileProp[dx][dy][2];
                            }

                            MapData[nLOffset[1] + (y * nLWidth[1]) + x] = (byte)(LocArea[1][dx][dy] & 0xFF);
                        }
                    }
                }
            } else {
                if (LocForm.mnuExplicit[4].Checked) {
                    if (nType == 0) {
                        ushort offset = (ushort)(3 * ((y * nMaxWidth) + x));
                        if (LocH == 1 && LocW == 1) {
                            MapTileProp[offset] = (byte)((LocForm.MForm.TPropForm.nTilePropSwatch & 0xFC) | (MapTileProp[offset] & 3));
                            MapTileProp[offset + 1] = (byte)((LocForm.MForm.TPropForm.nTilePropSwatch & 0xFF00) >> 8);
                            MapTileProp[offset + 2] = (byte)((LocForm.MForm.TPropForm.nTilePropSwatch & 0xFF0000) >> 16);
                        } else {
                            MapTileProp[offset] = (byte)((LocTileProp[dx][dy][0] & 0xFC) | (MapTileProp[offset] & 3));
                            MapTileProp[offset + 1] = LocTileProp[dx][dy][1];
                            MapTileProp[offset + 2] = LocTileProp[dx][dy][2];
                        }
                    } else {
                        if (nType == 1) {
                            byte BGSelected;
                            if ((LocH == 1 && LocW == 1) || LocTileProp == null) {
                                BGSelected = (byte)MForm.MusicTransForm.TransIndexSpin.Value;
                            } else {
                                BGSelected = LocTileProp[dx][dy][0];
                            }
                            GlobalState.SaveRec[(int)RecType.OWMTD][(byte)MForm.OWPropForm.MusicTransitionSpin.Value].bModified = true;
                            byte[] MusicTransData = GlobalState.SaveRec[(int)RecType.OWMTD][(byte)MForm.OWPropForm.MusicTransitionSpin.Value].nData;
                            var DataPos = (y * nMaxWidth) + x >> 1;
                            if ((x & 1) == 1) {
                                MusicTransData[DataPos] = (byte)(BGSelected | (MusicTransData[DataPos] & 0x70));
                            } else {
                                MusicTransData[DataPos] = (byte)((BGSelected << 4) | (MusicTransData[DataPos] & 0x7));
                            }
                        }
                    }
                }

                if (LocForm.mnuExplicit[3].Checked) {
                    if (nLWidth[2] > x && nLHeight[2] > y) {
                        MapData[nLOffset[2] + (y * nLWidth[2]) + x] = (byte)LocArea[2][dx][dy];
                    }
                }

                if (LocForm.mnuExplicit[1].Checked) {
                    // With item 6 checked, layer 0 receives the copied layer 1 tiles; below, layer
                    // 1 receives the copied layer 0 tiles.
                    byte LocLayerPriority = Convert.ToByte(LocForm.mnuExplicit[6].Checked);
                    if (nLWidth[0] > x && nLHeight[0] > y) {
                        if (nType == 0) {
                            MapTileProp[3 * ((y * nMaxWidth) + x)] &= 0xFE;
                            MapTileProp[3 * ((y * nMaxWidth) + x)] |= (byte)(LocArea[LocLayerPriority][dx][dy] >> 8);
                        }
                        MapData[nLOffset[0] + (y * nLWidth[0]) + x] = (byte)(LocArea[LocLayerPriority][dx][dy] & 0xFF);
                    }
                }

                if (LocForm.mnuExplicit[2].Checked) {
                    byte LocLayerPriority = Convert.ToByte(!LocForm.mnuExplicit[6].Checked);
                    if (nLWidth[1] > x && nLHeight[1] > y) {
                        if (nType == 0) {
                            // 0xFD clears only bit 1, the layer 1 tile's bit 8.
                            MapTileProp[3 * ((y * nMaxWidth) + x)] &= 0xFD;
                            MapTileProp[3 * ((y * nMaxWidth) + x)] |= (byte)((LocArea[LocLayerPriority][dx][dy] >> 7) & 2);
                        }
                        MapData[nLOffset[1] + (y * nLWidth[1]) + x] = (byte)(LocArea[LocLayerPriority][dx][dy] & 0xFF);
                    }
                }
            }
        }

        /// <summary>
        /// Shows a clone of bmpMap and paints the enabled overlays onto the clone, so bmpMap stays
        /// free of overlays. Overlays are painted in the listed order, later ones on top.
        /// GC.Collect forces a full collection after these allocations, and Invalidate repaints the
        /// picture box.
        /// </summary>
        public void RestoreMap() {
            LocForm.imgMap.Image = bmpMap.Clone(new Rectangle(0, 0, bmpMap.Width, bmpMap.Height), bmpMap.PixelFormat);

            if (LocForm.mnuScrollMask.Checked) {
                DrawScrollBoundary();
            }

            if (LocForm.mnuExits.Checked) {
                DrawExits();
            }

            if (LocForm.mnuTreasure.Checked) {
                DrawTreasure();
            }

            if (LocForm.mnuSolidity.Checked || LocForm.mnuWind.Checked || LocForm.mnuZPlane.Checked || LocForm.mnuBattle.Checked || LocForm.mnuNPC.Checked) {
                DrawSolidity();
            }

            if (LocForm.mnuDoorTrigger.Checked) {
                DrawDoors();
            }

            if (LocForm.mnuUnk120.Checked) {
                DrawUnknown();
            }

            if (LocForm.mnuMusicTransition.Checked) {
                DrawMusicTransition();
            }

            if (LocForm.mnuNLZ.Checked) {
                DrawNLZ();
            }

            DrawCoordinates();
            GC.Collect();
            LocForm.imgMap.Invalidate();
        }

        /// <summary>
        /// Darkens everything outside the scroll rectangle. The spinner values are tiles,
        /// multiplied by 16 for pixels, and the right and bottom tiles are inclusive, hence the
        /// extra 0x10. Example: top 2, bottom 10, left 1, right 20 -&gt; top band 32 pixels high,
        /// right band from x 336, bottom band from y 176, left strip 16 pixels wide.
        /// </summary>
        public void DrawScrollBoundary() {
            Graphics g = Graphics.FromImage(LocForm.imgMap.Image);
            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            SolidBrush sb = new SolidBrush(Color.FromArgb(128, 0, 0, 0));
            int nUpS = ((int)GlobalState.LocPropForm.TopSpin.Value) << 4;
            int nDownS = ((int)GlobalState.LocPropForm.BottomSpin.Value) << 4;
            int nRightS = ((int)GlobalState.LocPropForm.RightSpin.Value) << 4;
            int nLeftS = ((int)GlobalState.LocPropForm.LeftSpin.Value) << 4;

            // A left value of 128 tiles is replaced by the rectangle from tile 0 to tile 63 (0x3F0
            // / 16) on both axes.
            if (nLeftS == 0x800) {
                nLeftS = 0;
                nUpS = 0;
                nRightS = 0x3F0;
                nDownS = 0x3F0;
            }

            g.FillRectangle(sb, 0, 0, bmpMap.Width, nUpS); //Top
            g.FillRectangle(sb, nRightS + 0x10, nUpS, bmpMap.Width - (nRightS + 0x10), bmpMap.Height - nUpS); //Right
            g.FillRectangle(sb, 0, nDownS + 0x10, nRightS + 0x10, bmpMap.Height - (nDownS + 0x10)); //Bottom
            g.FillRectangle(sb, 0, nUpS, nLeftS, nDownS + 0x10 - nUpS); //Left
        }

        /// <summary>
        /// Outlines every rectangle in CoordRect, and does nothing when it is null.
        /// </summary>
        public void DrawCoordinates() {
            if (CoordRect == null) {
                return;
            }

            Pen p = new Pen(Color.FromArgb(255, 128, 128, 255), 1);

            Graphics e = Graphics.FromImage(LocForm.imgMap.Image);

            for (ushort i = 0; i < CoordRect.Length; i++) {
                e.DrawRectangle(p, CoordRect[i]);
            }
        }

        /// <summary>
        /// Shades tiles whose 24-bit property value has bit 0x1000 set.
        /// </summary>
        private void DrawDoors() {
            SolidBrush sb = new SolidBrush(Color.FromArgb(128, 128, 255, 255));
            Graphics g = Graphics.FromImage(LocForm.imgMap.Image);

            for (byte iy = 0; iy < nMaxHeight; iy++) {
                for (byte ix = 0; ix < nMaxWidth; ix++) {
                    uint nProp = PSVRender.SNES.GetInt24(MapTileProp, (uint)((3 * ((iy * nMaxWidth) + ix)))); //read map tile properties
                    if ((nProp & 0x1000) == 0x1000) {
                        g.FillRectangle(sb, ix << 4, iy << 4, 16, 16);
                    }
                }
            }
        }

        /// <summary>
        /// Same as DrawDoors, but for property bit 0x2000 and in a different colour.
        /// </summary>
        private void DrawUnknown() {
            SolidBrush sb = new SolidBrush(Color.FromArgb(128, 255, 128, 255));
            Graphics g = Graphics.FromImage(LocForm.imgMap.Image);

            for (byte iy = 0; iy < nMaxHeight; iy++) {
                for (byte ix = 0; ix < nMaxWidth; ix++) {
                    uint nProp = PSVRender.SNES.GetInt24(MapTileProp, (uint)((3 * ((iy * nMaxWidth) + ix)))); //read map tile properties
                    if ((nProp & 0x2000) == 0x2000) {
                        g.FillRectangle(sb, ix << 4, iy << 4, 16, 16);
                    }
                }
            }
        }

        /// <summary>
        /// Colours each music transition cell. Brush index bits 2, 1 and 0 raise red, green and
        /// blue from 128 to 192; only indexes 0-7 get a brush. Cells are drawn 8 pixels left of the
        /// tile grid. Column 0's high nibble is split between x 0 and x 1528 (95.5 tiles), the
        /// right edge of a 96-tile map.
        /// </summary>
        public void DrawMusicTransition() {
            Graphics g = Graphics.FromImage(LocForm.imgMap.Image);
            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            SolidBrush[] BGBrush = new SolidBrush[15];

            for (byte i = 0; i < 8; i++) {
                BGBrush[i] = new SolidBrush(Color.FromArgb(176, 128 | ((i & 4) << 4), 128 | ((i & 2) << 5), 128 | ((i & 1) << 6)));
            }

            byte[] BGData = GlobalState.SaveRec[(int)RecType.OWMTD][(byte)MForm.OWPropForm.MusicTransitionSpin.Value].nData;

            for (byte iy = 0; iy < nMaxHeight; iy++) {
                for (byte ix = 0; ix < nMaxWidth; ix += 2) {
                    // For each byte, the high nibble is column ix and the low nibble column ix+1,
                    // as in SelectMapTile.
                    byte oddBGData = (byte)((BGData[((iy * nMaxWidth) + ix) >> 1] & 0xF0) >> 4);
                    byte evenBGData = (byte)(BGData[((iy * nMaxWidth) + ix) >> 1] & 0xF);
                    if (ix == 0) {
                        g.FillRectangle(BGBrush[oddBGData], 0, iy << 4, 8, 16);
                        g.FillRectangle(BGBrush[oddBGData], 1528, iy << 4, 8, 16);
                        g.FillRectangle(BGBrush[evenBGData], ((ix + 1) << 4) - 8, iy << 4, 16, 16);
                    } else {
                        g.FillRectangle(BGBrush[oddBGData], (ix << 4) - 8, iy << 4, 16, 16);
                        g.FillRectangle(BGBrush[evenBGData], ((ix + 1) << 4) - 8, iy << 4, 16, 16);
                    }
                }
            }
        }

        /// <summary>
        /// Darkens a rectangle read from the overworld spinners, eight pixels per unit. Nothing is
        /// drawn for the JPN10 ROM, or when the patch menu is enabled and the ROM byte for the
        /// selected overworld equals 0xDA.
        /// </summary>
        public void DrawNLZ() {
            Graphics g = Graphics.FromImage(LocForm.imgMap.Image);
            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            SolidBrush sb = new SolidBrush(Color.FromArgb(128, 0, 0, 0));
            if (FluxShared.GlobalShared.nRomType == (byte)FluxShared.Rom.JPN10) {
                return;
            }

            if (MForm.mnuAllNLZ.Enabled) {
                uint nNLZValueAddr = (uint)((FluxShared.GlobalShared.GetRomAddr(FluxShared.RomAddr.NLZPatch)) + (MForm.OWPropForm.OverworldCombo.SelectedIndex << 1) + 0xF);
                if (FluxShared.GlobalShared.WorkingData[nNLZValueAddr] == 0xDA) {
                    return;
                }
            }

            int nUpS = ((int)MForm.OWPropForm.NLZTopSpin.Value) << 3;
            int nDownS = ((int)MForm.OWPropForm.NLZBottomSpin.Value) << 3;
            int nLeftS = ((int)MForm.OWPropForm.NLZLeftSpin.Value) << 3;
            int nRightS = ((int)MForm.OWPropForm.NLZRightSpin.Value) << 3;
            // The bottom value 0x3F8 is extended by 7 to 0x3FF.
            if (nDownS == 0x03F8) {
                nDownS += 7;
            }

            g.FillRectangle(sb, nLeftS, nUpS, nRightS - nLeftS, nDownS - nUpS);
        }

        /// <summary>
        /// Counts bytes equal to nTile in the checked layers, ignoring bit 8, and limits each layer
        /// to the map area. Fewer than 20 matches redraws each matching tile on its own; otherwise
        /// the whole map is redrawn.
        /// </summary>
        public void UpdateTilesInUse(byte nTile) {
            ushort total = 0;
            for (byte l = 0; l < 3; l++) {
                if (LocForm.mnuLayer[l].Checked) {
                    for (byte iy = 0; iy < Math.Min(nMaxHeight, nLHeight[l]); iy++) {
                        for (byte ix = 0; ix < Math.Min(nMaxWidth, nLWidth[l]); ix++) {
                            if (MapData[nLOffset[l] + (iy * nLWidth[l]) + ix] == nTile) {
                                total++;
                            }
                        }
                    }
                }
            }

            if (total < 20) {
                for (byte l = 0; l < 3; l++) {
                    if (LocForm.mnuLayer[l].Checked) {
                        for (byte iy = 0; iy < Math.Min(nMaxHeight, nLHeight[l]); iy++) {
                            for (byte ix = 0; ix < Math.Min(nMaxWidth, nLWidth[l]); ix++) {
                                if (MapData[nLOffset[l] + (iy * nLWidth[l]) + ix] == nTile) {
                                    ChangeMapSection(iy, (byte)(iy + 1), ix, (byte)(ix + 1));
                                }
                            }
                        }
                    }
                }
            } else {
                RedrawMap();
            }
        }

        /// <summary>
        /// Outlines treasure positions for the selected location. Entries are 4 bytes: the low six
        /// bits of byte 0 give the x tile and of byte 1 the y tile. The outline is 15 pixels, inset
        /// one pixel. Any entry in tile row 0 or column 0 gives a coordinate of 1 and is skipped.
        /// </summary>
        private void DrawTreasure() {
            uint nSelectedLoc = (uint)GlobalState.LocPropForm.LocationCombo.SelectedIndex;
            Graphics g = Graphics.FromImage(LocForm.imgMap.Image);
            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            FluxShared.SaveRecord sr = GlobalState.SaveRec[(int)RecType.Treasure][0].LocalRec[nSelectedLoc];

            for (ushort i = 0; i < sr.nDataSize; i += 4) {
                ushort xtile = (ushort)(((sr.nData[i] & 0x3F) << 4) + 1);
                ushort ytile = (ushort)(((sr.nData[i + 1] & 0x3F) << 4) + 1);
                if (xtile != 1 && ytile != 1) {
                    g.DrawRectangle(new Pen(Color.FromArgb(255, 32, 255, 32), 1), xtile, ytile, 15, 15);
                }
            }
        }
    }
}
