/*
 * Location variant of cTileMap, built with map type 0, that draws two overlays onto the map
 * form's current image. DrawExits outlines each exit of the location chosen in the location
 * property panel. DrawSolidity tints every 16x16 cell from its 24-bit tile property word for
 * each checked overlay: solidity, wind, Z plane, battle and NPC solidity. Both draw with
 * SourceOver, so they add to whatever the image already holds.
 */
using System.Drawing;
using FluxShared;
using PSVRender;

namespace Temporal_Flux
{
	internal class cLocMap : cTileMap
	{
		/// <summary>
		/// Quarters covered by the solid quad types 0x60 to 0x74, one bit each: 1 NW, 2 NE, 4 SW
		/// and 8 SE. Solidity Mod bit 19 gives the other quarters.
		/// </summary>
		private static byte[] nQuadMask = { 5, 3, 4, 8, 2, 1 };

		public cLocMap(MapForm CallingForm) : base(CallingForm, 0)
		{
		}

		// overlays exits onto the screen
		public override void DrawExits()
		{
			if (LocForm.mnuExits.Checked == true)
			{
				Graphics g = Graphics.FromImage(LocForm.imgMap.Image);
				g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
				Pen ExitPen = new Pen(Color.FromArgb(255, 255, 32, 32), 1);

				// Location exits are 7-byte entries from byte 0, with no count byte: X and Y in
				// tiles, then the width - 1 in bits 0-6 and the vertical flag in bit 7.
				SaveRecord ExitRec = GlobalState.SaveRec[(int)RecType.LocExits][0].LocalRec[GlobalState.LocPropForm.LocationCombo.SelectedIndex];
				for (uint n = 0; n + 7 <= ExitRec.nDataSize; n += 7)
				{
					int nWidth = ((ExitRec.nData[n + 2] & 0x7F) + 1) << 4;
					if ((ExitRec.nData[n + 2] & 0x80) == 0x80)
						g.DrawRectangle(ExitPen, ExitRec.nData[n] << 4, ExitRec.nData[n + 1] << 4, 15, nWidth - 1);
					else
						g.DrawRectangle(ExitPen, ExitRec.nData[n] << 4, ExitRec.nData[n + 1] << 4, nWidth - 1, 15);
				}
			}
		}

		// overlays the tile properties of each checked overlay
		public override void DrawSolidity()
		{
			Graphics g = Graphics.FromImage(LocForm.imgMap.Image);
			g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

			SolidBrush SolidFill = new SolidBrush(Color.FromArgb(160, 0, 0, 255));		// blue - solid
			SolidBrush StairBrush = new SolidBrush(Color.FromArgb(160, 255, 255, 0));	// yellow - stairs
			SolidBrush LadderBrush = new SolidBrush(Color.FromArgb(160, 255, 128, 0));	// orange - ladder
			Pen WindPen = new Pen(Color.FromArgb(255, 0, 255, 255), 2);					// teal - wind
			// Z planes in ZPlaneCombo order: transitional solid, plane 1 (the usual one, left
			// clear), plane 2, transitional walkable.
			SolidBrush[] ZPlaneBrush = {
				new SolidBrush(Color.FromArgb(96, 255, 0, 0)),
				null,
				new SolidBrush(Color.FromArgb(96, 0, 0, 255)),
				new SolidBrush(Color.FromArgb(96, 255, 255, 0)) };
			SolidBrush ZMarkBrush = new SolidBrush(Color.FromArgb(255, 255, 255, 255));	// white - Z solidity off / neutral
			SolidBrush BattleBrush = new SolidBrush(Color.FromArgb(160, 255, 0, 0));	// red - battle
			SolidBrush NPCBrush = new SolidBrush(Color.FromArgb(160, 255, 0, 255));		// purple - NPC

			for (byte y = 0; y < nMaxHeight; y++)
			{
				for (byte x = 0; x < nMaxWidth; x++)
				{
					// Bits 0-1 are the tile-number high bits; the properties start at bit 2.
					uint nProp = SNES.GetInt24(MapTileProp, (uint)(3 * ((y * nMaxWidth) + x)));
					int px = x << 4, py = y << 4;

					if (LocForm.mnuSolidity.Checked)
					{
						uint nSolid = nProp & 0xFC;
						if (nSolid == 0x04)
						{
							// Solid only while Solidity Mod bit 19 and Z plane neutral bit 21
							// are clear.
							if ((nProp & 0x280000) == 0)
								g.FillRectangle(SolidFill, px, py, 16, 16);
						}
						else if (nSolid >= 0x08 && nSolid < 0x58)
						{
							// Rounded corner: the corner bits read as TilePropsForm.DecodeSwatch
							// reads them (0 NW, 1 NE, 2 SW, 3 SE), reversed by bit 19.
							int nCorner = (int)(((nSolid >> 2) - 2) & 3);
							if ((nProp & 0x80000) == 0x80000)
								nCorner = 3 - nCorner;
							int cx = px + ((nCorner & 1) << 4), cy = py + ((nCorner & 2) << 3);
							int ox = px + 16 - ((nCorner & 1) << 4), oy = py + 16 - ((nCorner & 2) << 3);
							g.FillPolygon(SolidFill, new Point[] { new Point(cx, cy), new Point(ox, cy), new Point(cx, oy) });
						}
						else if (nSolid == 0x58)
							g.FillPolygon(StairBrush, new Point[] { new Point(px, py + 16), new Point(px + 16, py), new Point(px + 16, py + 16) });
						else if (nSolid == 0x5C)
							g.FillPolygon(StairBrush, new Point[] { new Point(px, py), new Point(px + 16, py + 16), new Point(px, py + 16) });
						else if (nSolid >= 0x60 && nSolid < 0x78)
						{
							byte nQuads = nQuadMask[(nSolid - 0x60) >> 2];
							if ((nProp & 0x80000) == 0x80000)
								nQuads ^= 0xF;
							for (byte q = 0; q < 4; q++)
								if ((nQuads & (1 << q)) != 0)
									g.FillRectangle(SolidFill, px + ((q & 1) << 3), py + ((q & 2) << 2), 8, 8);
						}
						else if (nSolid == 0x78)
							g.FillRectangle(LadderBrush, px, py, 16, 16);
					}

					// Wind blows when its speed (bits 10-11) is set: a line from the centre to
					// the edge in its direction (bits 8-9: N, S, W, E).
					if (LocForm.mnuWind.Checked && (nProp & 0xC00) != 0)
					{
						int[] nDirX = { 8, 8, 0, 16 }, nDirY = { 0, 16, 8, 8 };
						uint nDir = (nProp & 0x300) >> 8;
						g.DrawLine(WindPen, px + 8, py + 8, px + nDirX[nDir], py + nDirY[nDir]);
					}

					// Z plane in bits 16-17; a mark at the top left for Z-plane solidity off
					// (bit 18) and in the middle for Z plane neutral (bit 21).
					if (LocForm.mnuZPlane.Checked)
					{
						if (ZPlaneBrush[(nProp & 0x30000) >> 16] != null)
							g.FillRectangle(ZPlaneBrush[(nProp & 0x30000) >> 16], px, py, 16, 16);
						if ((nProp & 0x40000) == 0x40000)
							g.FillRectangle(ZMarkBrush, px, py, 4, 4);
						if ((nProp & 0x200000) == 0x200000)
							g.FillRectangle(ZMarkBrush, px + 6, py + 6, 4, 4);
					}

					if (LocForm.mnuBattle.Checked && (nProp & 0x8000) == 0x8000)
						g.FillRectangle(BattleBrush, px, py, 16, 16);

					if (LocForm.mnuNPC.Checked && (nProp & 0x800000) == 0x800000)
						g.FillRectangle(NPCBrush, px, py, 16, 16);
				}
			}
		}
	}
}
