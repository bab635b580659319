/*
 * Builds the tables that sort script commands into categories and tie each command name to the hex
 * opcode strings it covers, then creates and places the controls used to edit a command's
 * arguments. InitLocCom fills sLocCom and sLocVar in step, so sLocCom[j][k] names the command
 * whose opcodes are listed in sLocVar[j][k]. InitComControls takes a row height from the
 * translation font, builds the labels, spinners, drop-down lists and text boxes, and then calls
 * InitComLocation to stack them in rows of that height. nItemHeight must be set before any
 * placement, which is why the layout call comes last.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GGRLib;

namespace Temporal_Flux {
	partial class LocEventEditorForm : WeifenLuo.WinFormsUI.Docking.DockContent {
		/// <summary>
		/// j is the category index and k the command index inside it; each block sets a category's
		/// names, sizes sLocVar[j] from that name count, fills one opcode array per name, then
		/// advances j and resets k. sLocCom and sLocVar must already hold slots for categories 0
		/// through 32. A name with no matching opcode row is left null in sLocVar[j], and an extra
		/// opcode row past the name count throws IndexOutOfRangeException.
		/// </summary>
		void InitLocCom() {
		byte j = 0, k = 0;
		// Opcode rows follow the order of the names, so "Animation Limiter" is sLocCom[0][1] and
		// its only opcode "47" is sLocVar[0][1][0]; reordering names without reordering the rows
		// below pairs commands with the wrong opcodes.
		sLocCom[j] = new string[] { "Animation", "Animation Limiter", "Reset Animation" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "AA", "AB", "AC", "B3", "B4", "B7" };
		sLocVar[j][k++] = new string[] { "47" };
		sLocVar[j][k++] = new string[] { "AE" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Get PC1", "Get Storyline", "Mem-to-Mem (A)", "Result", "Set Storyline", "Value-to-Mem (A)" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "20" };
		sLocVar[j][k++] = new string[] { "55" };
		// One command name can own many opcodes: all ten strings on this row belong to "Mem-to-Mem
		// (A)" at sLocVar[1][2].
		sLocVar[j][k++] = new string[] { "48", "49", "4C", "4D", "51", "52", "53", "54", "58", "59" };
		sLocVar[j][k++] = new string[] { "19", "1C" };
		sLocVar[j][k++] = new string[] { "5A" };
		sLocVar[j][k++] = new string[] { "4A", "4B", "4F", "50", "56", "75", "76", "77" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Battle" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "D8" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Bit Math", "Downshift", "Set Bits at 7E0154" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "63", "64", "65", "66", "67", "69", "6B" };
		sLocVar[j][k++] = new string[] { "6F" };
		sLocVar[j][k++] = new string[] { "2A", "2B", "32" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Mem-to-Mem (B)", "Value-to-Mem (B)" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "5D", "5E", "61" };
		sLocVar[j][k++] = new string[] { "5B", "5F", "60", "71", "72", "73" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Change Location", "Change Location-from-Mem" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "DC", "DD", "DE", "DF", "E0", "E1" };
		sLocVar[j][k++] = new string[] { "E2" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Check Button" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "2D", "30", "31", "34", "35", "36", "37", "38", "39", "3B", "3C", "3F", "40", "41", "42", "43", "44" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Check Gold", "Check Item" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "CC" };
		sLocVar[j][k++] = new string[] { "C9" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Check Party" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "CF", "D2" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Check Result" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "1A" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Check Story" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "18" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Check Drawn", "Check In Battle", "Mem-to-Mem (C)", "Value-to-Mem (C)" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "27" };
		sLocVar[j][k++] = new string[] { "28" };
		sLocVar[j][k++] = new string[] { "14", "15" };
		sLocVar[j][k++] = new string[] { "12", "13", "16" };
		j++; k = 0;
		sLocCom[j] = new string[] { "End" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		// Three opcodes, including "00", share the single "End" entry, so each opcode maps to one
		// name but a name may map to several opcodes.
		sLocVar[j][k++] = new string[] { "B1", "B2", "00" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Face Object", "Get Facing", "Set Facing", "Set Facing-from-Mem" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "A8", "A9" };
		sLocVar[j][k++] = new string[] { "23", "24" };
		sLocVar[j][k++] = new string[] { "0F", "17", "1B", "1D", "1E", "1F", "25", "26", "A6" };
		sLocVar[j][k++] = new string[] { "A7" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Goto" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "10", "11" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Restore HP / MP" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "F8", "F9", "FA" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Equip", "Get Item Amount", "Gold", "Item", "Item-from-Mem" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "D5" };
		sLocVar[j][k++] = new string[] { "D7" };
		sLocVar[j][k++] = new string[] { "CD", "CE" };
		sLocVar[j][k++] = new string[] { "CA", "CB" };
		sLocVar[j][k++] = new string[] { "C7" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Memory Copy", "Multi-mode 88" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "4E" };
		sLocVar[j][k++] = new string[] { "88" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Draw Geometry", "Mode7 (and special purpose)" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "FE" };
		sLocVar[j][k++] = new string[] { "FF" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Get Object Coordinates", "Set Object Coordinates", "Set Object Coordinates-from-Mem" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "21", "22" };
		sLocVar[j][k++] = new string[] { "8B", "8D" };
		sLocVar[j][k++] = new string[] { "8C" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Activate/Touch", "Call Object Function", "Script Processing" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "08", "09" };
		sLocVar[j][k++] = new string[] { "02", "03", "04", "05", "06", "07" };
		sLocVar[j][k++] = new string[] { "0B", "0C" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Change Palette" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "33" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Pause" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "AD", "B9", "BA", "BC", "BD" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Party Manipulation" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "D0", "D1", "D3", "D4", "D6" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Comments" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "FD" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Random Number" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "7F" };
		j++; k = 0;
		// This category has eleven names, so k runs from 0 to 10 and eleven opcode rows must
		// follow, one per name in the same order.
		sLocCom[j] = new string[] { "Color Addition", "Color Math", "Copy Tiles", "Darken", "Fade Out Screen", "Script Speed", "Scroll Layers", "Scroll Layers 2F", "Scroll Screen", "Shake Screen", "Wait for ColorAdd End" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "F1" };
		sLocVar[j][k++] = new string[] { "2E" };
		sLocVar[j][k++] = new string[] { "E4", "E5" };
		sLocVar[j][k++] = new string[] { "F0" };
		sLocVar[j][k++] = new string[] { "F2" };
		sLocVar[j][k++] = new string[] { "87" };
		sLocVar[j][k++] = new string[] { "E6" };
		sLocVar[j][k++] = new string[] { "2F" };
		sLocVar[j][k++] = new string[] { "E7" };
		sLocVar[j][k++] = new string[] { "F4" };
		sLocVar[j][k++] = new string[] { "F3" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Sound", "Wait for Silence" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "E8", "EA", "EB", "EC" };
		sLocVar[j][k++] = new string[] { "ED", "EE" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Sprite Collision" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "84" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Drawing Status", "Drawing Status from Mem", "Load Sprite", "Sprite Priority" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "0A", "7E", "90", "91" };
		sLocVar[j][k++] = new string[] { "7C", "7D" };
		sLocVar[j][k++] = new string[] { "57", "5C", "62", "68", "6A", "6C", "6D", "80", "81", "82", "83" };
		sLocVar[j][k++] = new string[] { "8E" };
		j++; k = 0;
		// The largest category: seventeen names and seventeen opcode rows, so k ends at 17 after
		// the last row.
		sLocCom[j] = new string[] { "Controllable", "Explore Mode", "Jump", "Jump 7B", "Move Party", "Move Sprite", "Move Sprite-from-Mem", "Move Toward Coordinates", "Move Toward Object", "Object Follow", "Object Movement Properties", "Party Follow", "Destination", "Vector Move", "Vector Move-from-Mem", "Set Speed", "Set Speed-from-Mem" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "AF", "B0" };
		sLocVar[j][k++] = new string[] { "E3" };
		sLocVar[j][k++] = new string[] { "7A" };
		sLocVar[j][k++] = new string[] { "7B" };
		sLocVar[j][k++] = new string[] { "D9" };
		sLocVar[j][k++] = new string[] { "96", "A0" };
		sLocVar[j][k++] = new string[] { "97", "A1" };
		sLocVar[j][k++] = new string[] { "9A" };
		sLocVar[j][k++] = new string[] { "98", "99", "9E", "9F" };
		sLocVar[j][k++] = new string[] { "8F", "94", "95", "B5", "B6" };
		sLocVar[j][k++] = new string[] { "0D" };
		sLocVar[j][k++] = new string[] { "DA" };
		sLocVar[j][k++] = new string[] { "0E" };
		sLocVar[j][k++] = new string[] { "92", "9C" };
		sLocVar[j][k++] = new string[] { "9D" };
		sLocVar[j][k++] = new string[] { "89" };
		sLocVar[j][k++] = new string[] { "8A" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Load Ascii Text", "Special Dialog", "String Index", "Textbox" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "29" };
		sLocVar[j][k++] = new string[] { "C8" };
		sLocVar[j][k++] = new string[] { "B8" };
		sLocVar[j][k++] = new string[] { "BB", "C0", "C1", "C2", "C3", "C4" };
		j++; k = 0;
		sLocCom[j] = new string[] { "Color Crash", "Unknown 2C" };
		sLocVar[j] = new string[sLocCom[j].Length][];
		sLocVar[j][k++] = new string[] { "01" };
		sLocVar[j][k++] = new string[] { "2C" };
		}

		void InitComControls() {
			// Row height is the font's line height rounded to whole pixels plus 6 px of padding;
			// for example, GetHeight() of 13.8 gives 14 + 6 = 20. Math.Round rounds halves to
			// even, so 12.5 becomes 12 and yields 18.
			nItemHeight = (byte)(Math.Round(MForm.TransForm.TransFont.GetHeight()) + 6d);
			byte i, nSpinH, nLabelH;
			// Labels are drawn 2 px shorter and spinners 3 px shorter than the row, so with a 20
			// px row the labels are 18 px and the spinners 17 px tall, leaving a gap between
			// stacked rows.
			nLabelH = (byte)(nItemHeight - 2);
			nSpinH = (byte)(nItemHeight - 3);

			for (i = 0; i < ComLabel.Length; ++i) {
				ComLabel[i] = new Label();
				ComLabel[i].BackColor = SystemColors.Window;
				ComLabel[i].Name = "ComLabel[" + i + "]";
				// Spinners take tab stops from 12, labels from 77 and drop-down lists from 90,
				// which puts the spinners first when tabbing through the controls.
				ComLabel[i].TabIndex = 77 + i;
				ComLabel[i].TextAlign = ContentAlignment.MiddleLeft;
				ComLabel[i].Font = MForm.TransForm.TransFont;
				// The 78 px label width sets the left column; InitComLocation starts spinners at x
				// 80 and drop-down lists at x 78, just right of it.
				ComLabel[i].Size = new Size(78, nLabelH);
			}
			for (i = 0; i < ComSpin.Length; ++i) {
				// FlatSpin receives the spinner height both through its constructor and through
				// the Height property set below.
				ComSpin[i] = new FlatSpin(nSpinH);
				ComSpin[i].Name = "ComSpin[" + i + "]";
				ComSpin[i].TabIndex = 12 + i;
				ComSpin[i].Font = MForm.TransForm.TransFont;
				ComSpin[i].Height = nSpinH;
			}
			for (i = 0; i < ComCombo.Length; ++i) {
				ComCombo[i] = new FlatCombo();
				// The open list is 360 px wide, so long entries can be read even though the closed
				// control is narrower.
				ComCombo[i].DropDownWidth = (360);
				ComCombo[i].Name = "ComCombo[" + i + "]";
				ComCombo[i].TabIndex = 90 + i;
				ComCombo[i].Font = MForm.TransForm.TransFont;
			}
			for (i = 0; i < ComText.Length; ++i) {
				ComText[i] = new TextBox();
				ComText[i].BorderStyle = BorderStyle.None;
				// Typed letters are forced to upper case, and FixedFont gives the multiline box a
				// monospaced font for the text it shows.
				ComText[i].CharacterCasing = CharacterCasing.Upper;
				ComText[i].Multiline = true;
				ComText[i].Name = "ComText[0]";
				ComText[i].Size = new Size(74, 45);
				ComText[i].TabIndex = 80;
				ComText[i].Font = MForm.TransForm.FixedFont;
			}
			// Placement reads nItemHeight and the array elements, so it has to run after the row
			// height is computed and every control is constructed.
			InitComLocation();
			LocEventTree.Font = MForm.TransForm.TransFont;
		}

		/// <summary>
		/// Puts row i at y = nItemHeight * i; with a 20 px row, the label and spinner of row 3 both
		/// sit at y 60.
		/// </summary>
		void InitComLocation() {
			for (ushort i = 0; i < ComLabel.Length; ++i) {
				ComLabel[i].Location = new Point(0, nItemHeight * i);
			}
			for (ushort i = 0; i < ComSpin.Length; ++i) {
				ComSpin[i].Location = new Point(80, (nItemHeight) * i);
			}
			for (ushort i = 0; i < ComCombo.Length; ++i) {
				// Drop-down lists sit 2 px higher than their row, so row 0 starts at y -2; the
				// multiplication is done in int, so the negative value is allowed.
				ComCombo[i].Location = new Point(78, (nItemHeight) * i - 2);
			}
			for (ushort i = 0; i < ComText.Length; ++i) {
				// The text box sits at x 80, one row down, level with the second spinner.
				ComText[0].Location = new Point(80, (nItemHeight));
			}
		}

	#region Designer
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
			// components is null when the designer added no components, and disposing is false
			// when the call comes from the finalizer, so managed parts are released only on an
			// explicit Dispose; base.Dispose runs in every case.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	#endregion
	}
}
