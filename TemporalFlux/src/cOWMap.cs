/*
 * Overworld variant of cTileMap, built with map type 1, that draws two overlays onto the map
 * form's current image. DrawExits outlines each exit of the record chosen in the overworld
 * property panel. DrawSolidity tints every 16x16 cell in four quarters from a solidity table
 * chosen the same way. Both draw with SourceOver, so they add to whatever the image already holds.
 */
using System.Windows.Forms;
using System.Drawing;
using FluxShared;
using GGRLib;
using PSVRender;

namespace Temporal_Flux
{
	internal class cOWMap : cTileMap
	{
		public cOWMap(MapForm CallingForm) : base(CallingForm, 1)
		{
		}

		// overlays exits onto the screen
		public override void DrawExits()
		{
			// Exit records start with a count byte followed by 7-byte entries, so entry n begins
			// at byte 1 + 7 * n.
			uint nEntryOff = 1;			// exit data-init after first byte (entry count)

			if (LocForm.mnuExits.Checked == true)
			{
				// ready to draw?
				Graphics g = Graphics.FromImage(LocForm.imgMap.Image);
				// overwrite existing exit
				g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

				SaveRecord ExitRec = GlobalState.SaveRec[(int)RecType.OWExit][(int)MForm.OWPropForm.ExitSpin.Value];

				for (byte n = 0; n < ExitRec.nData[0]; n++)
				{
					// exit coordinates
					ushort nExitX = (ushort)(((ExitRec.nData[nEntryOff]    & 127) << 4) + 1);
					// X uses the low 7 bits and Y the low 6 bits of the entry's first two bytes as
					// tile units; bytes 5 and 3 give a 16-pixel box at (81, 41).
					int nExitY = ((ExitRec.nData[nEntryOff + 1] & 63) << 4) - 7;

					// draw the exit rect
					using (Pen ExitPen = new Pen(Color.FromArgb(255, 255, 32, 32), 1))
						g.DrawRectangle(ExitPen, nExitX, nExitY, 15, 15);

					// advance to next exit
					nEntryOff += 7; 
				}
				g.Dispose();
			}
		}

        // overlays solidity settings on a 64 byte base tilemap
        public override void DrawSolidity()
        {
            // ready to draw?
            Graphics g = Graphics.FromImage(LocForm.imgMap.Image);
            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

            // Alpha 160 leaves the map partly visible; each nibble value picks one of these six
            // brushes.
            SolidBrush[] SolidityColoring = new SolidBrush[6];

            // begin boxes representing solidity
            SolidityColoring[0] = new SolidBrush(Color.FromArgb(160, 255, 0, 255)); // purple - player
            SolidityColoring[1] = new SolidBrush(Color.FromArgb(160, 0, 0, 255)); // blue - solid?
            SolidityColoring[2] = new SolidBrush(Color.FromArgb(160, 0, 255, 255)); // teal - 40
            SolidityColoring[3] = new SolidBrush(Color.FromArgb(160, 128, 128, 255)); // periwin - 80
            SolidityColoring[4] = new SolidBrush(Color.FromArgb(160, 255, 255, 0)); // yellow - c0
            SolidityColoring[5] = new SolidBrush(Color.FromArgb(160, 255, 0, 255)); // pink - other?

            byte[] SolidityData = GlobalState.SaveRec[(int)RecType.OWTileProps][(int)MForm.OWPropForm.TilePropSpin.Value].nData;

            // data fields, table values
            byte nMapTile;
            byte nSolidityN, nSolidityNN, nSolidityE, nSolidityNE;

            // for each map entry
            for (byte y = 0; y < nMaxHeight; y++)
            {
                for (byte x = 0; x < nMaxWidth; x++)
                {
                    // Map bytes are read from offset 6144 in rows 96 bytes wide, and each byte
                    // indexes a 16-bit word in the table chosen by TilePropSpin.
                    nMapTile = MapData[(y * 96) + x + 6144];
                    ushort nSolidityTableValue = SNES.GetShort(SolidityData, nMapTile << 1);

                    nSolidityN = (byte)((nSolidityTableValue & 0xf000) >> 12);
                    nSolidityNN = (byte)((nSolidityTableValue & 0xf00) >> 8);
                    nSolidityE = (byte)((nSolidityTableValue & 0xf0) >> 4);
                    nSolidityNE = (byte)((nSolidityTableValue & 0xf));

                    // Each nibble colours an 8x8 quarter: bits 4-7 top-left, bits 0-3 top-right,
                    // bits 12-15 bottom-left, bits 8-11 bottom-right; word 0x1203 uses brushes 0,
                    // 3, 1 and 2 in that order. A nibble of 5 or more uses brush 5.
                    g.FillRectangle(SolidityColoring[System.Math.Min((int)nSolidityE, 5)], x << 4, y << 4, 8, 8);                   // se
                    g.FillRectangle(SolidityColoring[System.Math.Min((int)nSolidityNE, 5)], (x << 4) + 8, y << 4, 8, 8);            // sw
                    g.FillRectangle(SolidityColoring[System.Math.Min((int)nSolidityN, 5)], x << 4, (y << 4) + 8, 8, 8);				// ne
                    g.FillRectangle(SolidityColoring[System.Math.Min((int)nSolidityNN, 5)], (x << 4) + 8, (y << 4) + 8, 8, 8);      // nw
 
                }
            }
            g.Dispose();
            foreach (SolidBrush Brush in SolidityColoring)
                Brush.Dispose();
        }
	}
}
