/*
 * Drives the location event editor's command panel and saves the event tree back into the record.
 * Category, command and mode handlers fill the combo boxes, relabel parameter slots, swap spin
 * boxes for combo boxes and enable only the inputs a choice uses, partly from the bitmask table
 * nComboEnable. OnChangeCoordinates turns the coordinate operands into highlight rectangles on
 * TileMap. OnWriteMem rebuilds the string table if needed, writes the object header and every
 * command through GetNodeData, and then runs ProcessLabels. That second pass must come last,
 * because gotos and links can name labels that only get an address later in the first pass.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;
using GGRLib;
using FluxShared;
using PSVRender;

namespace Temporal_Flux
{
    internal partial class LocEventEditorForm : DockContent
    {
        #region Location Event Editor Events


        /// <summary>
        /// Each tree node's Tag holds a byte array: byte 0 holds flags, byte 1 holds the category,
        /// and the packet bytes follow from byte 2.
        /// </summary>
        private void OnChangeCategory(object sender, EventArgs e)
        {
            //We need to rebuild only if it changed
            if (!bNoUpdate && LocEventTree.SelectedNode != null)
            {
                byte[] nData = ((TreeNodeExt)LocEventTree.SelectedNode.Tag).nData;
                // A node is left alone only when every bit of nNonEditTag[0] is set in its flag
                // byte; a partial match still allows editing.
                if ((nData[0] & nNonEditTag[0]) == nNonEditTag[0]) return;
                byte nCat = (byte)CategoryCombo.SelectedIndex;
                // A new category reloads the command list from sLocCom and the variants of its
                // first command, then lets OnChangeCommand rebuild the panel. Picking the same
                // category again just redisplays the node's saved values.
                if (nData[1] != nCat)
                {
                    this.CommandCombo.Items.Clear();
                    this.CommandCombo.Items.AddRange(sLocCom[nCat]);
                    this.VariantCombo.Items.Clear();
                    this.VariantCombo.Items.AddRange(sLocVar[nCat][0]);
                    this.VariantCombo.SelectedIndex = 0;
                    this.CommandCombo.SelectedIndex = 0;
                    OnChangeCommand(null, EventArgs.Empty);
                }
                else OnEditCommand(null, new TreeViewEventArgs(LocEventTree.SelectedNode));
            }
        }


        /// <summary>
        /// Bit nIdx of nComboEnable[i] decides whether parameter control i is enabled for the
        /// chosen entry. For example, an entry of 0x05 enables the control for selections 0 and 2
        /// and disables it for selection 1.
        /// </summary>
        private void OnComboEnable(object sender, EventArgs e)
        {
            int nIdx = ((ComboBox)sender).SelectedIndex;
            for (byte i = 0; i < 16; i++)
            {
                // Only slots 0 to 6 can hold a spin box. When a slot's spin box is on the panel,
                // its combo box is not touched; otherwise the combo box in that slot, if shown,
                // gets the bit.
                if ((i < 7) && CommandPanel.Controls.Contains(ComSpin[i]))
                {
                    ComSpin[i].Enabled = Convert.ToBoolean((nComboEnable[i] >> nIdx) & 1);
                }
                else if (CommandPanel.Controls.Contains(ComCombo[i]))
                {
                    ComCombo[i].Enabled = Convert.ToBoolean((nComboEnable[i] >> nIdx) & 1);
                }
            }
        }

        /// <summary>
        /// Selection 2 of the first combo swaps which inputs are live: combo 1 and spins 2 to 6
        /// turn off, and spins 7 to 9 and text 0 turn on. Every other selection does the reverse.
        /// </summary>
        private void OnColorMathMode(object sender, EventArgs e)
        {
            bool bAddSub = !(ComCombo[0].SelectedIndex == 2);
            byte i = 0;
            ComCombo[1].Enabled = bAddSub;
            for (i = 2; i < 7; i++) ComSpin[i].Enabled = bAddSub;
            for (i = 7; i < 10; i++) ComSpin[i].Enabled = !bAddSub;
            ComText[0].Enabled = !bAddSub;
        }


        private void OnChangeMultiMode88(object sender, EventArgs e)
        {
            // Only the top three bits of the first spin value pick the mode. For example, 0x65
            // masks to 0x60 and falls to the default case. The decimal-to-byte cast throws if the
            // spin allows values above 255.
            byte nMode = (byte)(((byte)ComSpin[0].Value) & 0xE0);
            // Every optional input is disabled first, so each case only has to turn on what it
            // uses.
            ComSpin[1].Enabled = false;
            ComSpin[2].Enabled = false;
            ComSpin[3].Enabled = false;
            ComText[0].Enabled = false;
            switch (nMode)
            {
                case (0x00):
                    break;
                case (0x20):
                    ComSpin[1].Enabled = true;
                    ComSpin[2].Enabled = true;
                    break;
                case (0x40):
                    ComSpin[1].Enabled = true;
                    ComSpin[2].Enabled = true;
                    ComSpin[3].Enabled = true;
                    break;
                default:
                    ComSpin[1].Enabled = true;
                    ComText[0].Enabled = true;
                    break;
            }
        }


        private void OnChangeMode7Special(object sender, EventArgs e)
        {
            // When the first combo changed, the table-driven enabling runs first, and the rules
            // below then override spins 3 to 5.
            if (sender == ComCombo[0]) OnComboEnable(sender, e);

            // If combo 2 was disabled by the table, spins 3 to 5 keep whatever state the table
            // gave them.
            if (ComCombo[2].Enabled)
            {
                ComSpin[3].Enabled = false;
                ComSpin[4].Enabled = false;
                ComSpin[5].Enabled = false;
                if ((ComCombo[2].SelectedIndex == 0) || (ComCombo[2].SelectedIndex == 0x07))
                {
                    ComSpin[3].Enabled = true;
                    ComSpin[4].Enabled = true;
                    ComSpin[5].Enabled = true;
                }
            }
        }


        private void OnChangeSoundCmd(object sender, EventArgs e)
        {
            // Both spins start enabled, so the branches below only need to disable them.
            // Selections past 0x0B keep the current labels with both spins live.
            ComSpin[1].Enabled = true;
            ComSpin[2].Enabled = true;
            if ((ComCombo[0].SelectedIndex == 0x00) || (ComCombo[0].SelectedIndex == 0x01))
            {
                ComLabel[1].Text = "Song";
                // Slot 1 holds either a combo box or a spin box. The one not needed is removed
                // from CommandPanel before the other is added, so the two never sit in the same
                // place.
                if (!CommandPanel.Controls.Contains(ComCombo[1]))
                {
                    CommandPanel.Controls.Remove(ComSpin[1]);
                    CommandPanel.Controls.Add(ComCombo[1]);
                }
                // The DataSource is cleared before Items.Clear because WinForms refuses to change
                // Items while a list is bound. The song list is then bound to the items of the
                // upgraded-epoch combo on another form.
                ComCombo[1].DataSource = null;
                ComCombo[1].Items.Clear();
                ComCombo[1].DataSource = MForm.MSForm.EpochUpgradedCombo.Items;
                ComCombo[1].SelectedIndex = 0;
                ComLabel[2].Text = "";
                ComSpin[2].Enabled = false;
            }
            else if ((ComCombo[0].SelectedIndex == 0x02) || (ComCombo[0].SelectedIndex == 0x03))
            {
                //sound
                ComLabel[1].Text = "Sound";
                if (!CommandPanel.Controls.Contains(ComCombo[1]))
                {
                    CommandPanel.Controls.Remove(ComSpin[1]);
                    CommandPanel.Controls.Add(ComCombo[1]);
                }
                // Unbinding is needed here too, since slot 1 may still be bound to the song list
                // from selections 0 and 1.
                ComCombo[1].DataSource = null;
                ComCombo[1].Items.Clear();
                ComCombo[1].Items.AddRange(GlobalShared.sSoundEffect);
                ComCombo[1].SelectedIndex = 0;
                ComLabel[2].Text = "Position";
            }
            else if (ComCombo[0].SelectedIndex == 0x04)
            {
                ComLabel[1].Text = "Duration";
                if (!CommandPanel.Controls.Contains(ComSpin[1]))
                {
                    CommandPanel.Controls.Remove(ComCombo[1]);
                    CommandPanel.Controls.Add(ComSpin[1]);
                    CommandPanel.Refresh();
                }
                ComLabel[2].Text = "Volume";
            }
            else if (ComCombo[0].SelectedIndex == 0x05)
            {
                ComLabel[1].Text = "Param 1";
                if (!CommandPanel.Controls.Contains(ComSpin[1]))
                {
                    CommandPanel.Controls.Remove(ComCombo[1]);
                    CommandPanel.Controls.Add(ComSpin[1]);
                    CommandPanel.Refresh();
                }
                ComLabel[2].Text = "Param 2";
            }
            else if ((ComCombo[0].SelectedIndex == 0x06) || (ComCombo[0].SelectedIndex == 0x07))
            {
                ComLabel[1].Text = "Duration";
                if (!CommandPanel.Controls.Contains(ComSpin[1]))
                {
                    CommandPanel.Controls.Remove(ComCombo[1]);
                    CommandPanel.Controls.Add(ComSpin[1]);
                    CommandPanel.Refresh();
                }
                ComLabel[2].Text = "Speed";
            }
            else if ((ComCombo[0].SelectedIndex == 0x08) || (ComCombo[0].SelectedIndex == 0x09) || (ComCombo[0].SelectedIndex == 0x0A))
            {
                // Selections 0x08 to 0x0A take no parameters, so both slots are blanked and
                // disabled, while the spin box stays in slot 1.
                ComLabel[1].Text = "";
                if (!CommandPanel.Controls.Contains(ComSpin[1]))
                {
                    CommandPanel.Controls.Remove(ComCombo[1]);
                    CommandPanel.Controls.Add(ComSpin[1]);
                    CommandPanel.Refresh();
                }
                ComSpin[1].Enabled = false;
                ComLabel[2].Text = "";
                ComSpin[2].Enabled = false;
            }
            else if (ComCombo[0].SelectedIndex == 0x0B)
            {
                ComLabel[1].Text = "Duration";
                if (!CommandPanel.Controls.Contains(ComSpin[1]))
                {
                    CommandPanel.Controls.Remove(ComCombo[1]);
                    CommandPanel.Controls.Add(ComSpin[1]);
                    CommandPanel.Refresh();
                }
                ComLabel[2].Text = "Volume";
            }
        }


        private void OnChangeLoadSprite(object sender, EventArgs e)
        {
            // The character list is refilled on every change. SelectedIndex = 0 at the end needs
            // the chosen list to have at least one entry.
            ComCombo[1].Items.Clear();
            if ((ComCombo[0].SelectedIndex == 0x00) || (ComCombo[0].SelectedIndex == 0x01))
            {
                //PC Sprite
                ComLabel[1].Text = "Character";
                ComCombo[1].Items.AddRange(GlobalShared.sPC);
                ComSpin[2].Enabled = false;
                ComCombo[3].Enabled = false;
            }
            else if (ComCombo[0].SelectedIndex == 0x02)
            {
                ComLabel[1].Text = "NPC";
                ComCombo[1].Items.AddRange(GlobalShared.sNPC);
                ComSpin[2].Enabled = false;
                ComCombo[3].Enabled = false;
            }
            else
            {
                ComLabel[1].Text = "Enemy";
                // The enemy choice lists 251 entries, indexes 0 to 250, each prefixed with its
                // index in braces as formatted by SNES.HexStr.
                for (byte i = 0; i < 251; i++) ComCombo[1].Items.Add("{" + SNES.HexStr(i) + "} " + GlobalShared.GetStrFromGroup(StrRecType.Enemies, i));
                // Spin 2 and combo 3 apply only to enemies, so they are enabled only in this
                // branch.
                ComSpin[2].Enabled = true;
                ComCombo[3].Enabled = true;
            }
            ComCombo[1].SelectedIndex = 0;
        }


        private void OnChangeStringIndex(object sender, EventArgs e)
        {
            // Shows the stored string whose index is the value of spin 4, so the text follows the
            // index as it changes.
            ComText[0].Text = StrRec.GetString((byte)ComSpin[4].Value);
        }

        #endregion

        #region Coordinate Methods

        /// <summary>
        /// Fired anytime a coordinate is changed in the GUI, this method updates
        /// the tilemap rectangles to the current operands.
        /// </summary>
        private void OnChangeCoordinates(object sender, EventArgs e)
        {
            // bNoUpdate suppresses redraws while the panel is being filled in code rather than by
            // the user.
            if (TileMap == null || bNoUpdate) return;
            switch (CommandCombo.SelectedItem as String)
            {
                case "Copy Tiles":
                    // Tile coordinates are multiplied by 16 (<< 4) to get pixels.
                    int nLeft = (byte)ComSpin[0].Value << 4, nTop = (byte)ComSpin[1].Value << 4;
                    int nLeft2 = (byte)ComSpin[2].Value << 4, nTop2 = (byte)ComSpin[3].Value << 4;
                    int nLeftD = (byte)ComSpin[4].Value << 4, nTopD = (byte)ComSpin[5].Value << 4;
                    // The end tile is inclusive. For example, left 2 and right 4 give 32 and 64,
                    // so the width is 64 + 16 - 32 = 48, which is three tiles. The destination
                    // rectangle reuses the same size at its own corner.
                    int nWidth = nLeft2 + 16 - nLeft, nHeight = nTop2 + 16 - nTop;
                    TileMap.CoordRect = new Rectangle[2];
                    TileMap.CoordRect[0] = new Rectangle(nLeft, nTop, nWidth, nHeight);
                    TileMap.CoordRect[1] = new Rectangle(nLeftD, nTopD, nWidth, nHeight);
                    break;
                case "Jump":
                case "Move Sprite":
                    TileMap.CoordRect = new Rectangle[1];
                    TileMap.CoordRect[0] = new Rectangle((ushort)ComSpin[0].Value << 4, (ushort)ComSpin[1].Value << 4, 16, 16);
                    break;
                case "Move Party":
                    TileMap.CoordRect = new Rectangle[3];
                    // The high bit of each party coordinate is masked off before scaling, so 0x85
                    // is drawn at tile 5. The three rectangles mark three separate positions.
                    TileMap.CoordRect[0] = new Rectangle(((byte)ComSpin[0].Value & 0x7F) << 4, ((byte)ComSpin[1].Value & 0x7F) << 4, 16, 16);
                    TileMap.CoordRect[1] = new Rectangle(((byte)ComSpin[2].Value & 0x7F) << 4, ((byte)ComSpin[3].Value & 0x7F) << 4, 16, 16);
                    TileMap.CoordRect[2] = new Rectangle(((byte)ComSpin[4].Value & 0x7F) << 4, ((byte)ComSpin[5].Value & 0x7F) << 4, 16, 16);
                    break;
                case "Move Toward Coordinates":
                case "Set Object Coordinates":
                    TileMap.CoordRect = new Rectangle[1];
                    // These two commands hold pixel coordinates already, so their values are used
                    // without the shift.
                    TileMap.CoordRect[0] = new Rectangle((ushort)ComSpin[0].Value, (ushort)ComSpin[1].Value, 16, 16);
                    break;
                default:
                    TileMap.CoordRect = null;
                    break;
            }
            // RestoreMap runs for every command, including the null case, which clears any earlier
            // highlight.
            TileMap.RestoreMap();
        }
        #endregion

        #region Save Data methods

        /// <summary>
        /// Writes the location event tree back into the record's data packet,
        /// rebuilding the string table when needed and resolving goto and link labels.
        /// </summary>
        
        public void OnWriteMem(object sender, EventArgs e)
        {
            // Answering No returns before anything in the record is touched.
            if (nRomType != GlobalShared.nRomType)
                if (DialogResult.No == MessageBox.Show("Current ROM Type does not match to original.\r\nSave anyway?", "Save Error", MessageBoxButtons.YesNo)) return;
            this.Cursor = Cursors.WaitCursor;
            // The record is flagged as modified even if the size check below later aborts the
            // save.
            Rec.bModified = true;
            // nData is the record's own buffer, so the header and commands are written into it in
            // place.
            byte[] nData = Rec.nData;
            // nPtr is the write cursor for command bytes. Header pointers are stored relative to
            // nAddrStart.
            ushort nPtr = 0, nAddrStart = 1;
            byte nCountOffset = 0;

            // GetNodeData refills the labels and comments on each save. Clearing them keeps
            // addresses from an earlier save from surviving, since a duplicate label key is
            // ignored when added.
            LabelHash.Clear();
            if (Rec.CommentAddrList != null) { Rec.CommentAddrList.Clear(); Rec.CommentsList.Clear(); }
            else { Rec.CommentAddrList = new List<ushort>(); Rec.CommentsList = new List<string>(); }

            if (GlobalShared.nRomType != (byte)Rom.JPN10)
            {
                nData[0] = (byte)(this.nObjectCtr - this.nObjRemoved);
                // The header is one count byte plus 32 bytes per object (16 functions with 2 bytes
                // each). With 3 objects, code starts at 3 * 32 + 1 = 97 (0x61). With the CR LF
                // layout it starts at 100.
                nPtr = (ushort)((nData[0] << 5) + 1);
            }
            else
            {
                // Type 2 puts CR LF and a zero byte around the object count. This moves the count
                // to byte 2 and the table to byte 4, which is why nCountOffset indexes the count
                // from here on.
                nData[0] = 0x0D; nData[1] = 0x0A;             //CR LF
                nData[2] = (byte)(this.nObjectCtr - this.nObjRemoved);
                nData[3] = 0x00;
                nPtr = (ushort)((nData[2] << 5) + 4);
                nAddrStart = 4;
                nCountOffset = 2;
            }

            ushort nPrevStart = 0;

            // A changed base string pointer forces a rebuild even when no string was edited.
            if (this.nBaseStrPtr != this.Rec.nBaseStringPointer) this.Rec.bStringsModified = true;

            if (this.Rec.bStringsModified)
            {
                byte nNewStrTotal = 0;
                //prepare method re-adjusts the indices, and discards any unused refs
                foreach (StringRec sr in StrRec.StringArr.Values) sr.nNewIndex = -1;
                for (byte p = 0; p < nData[nCountOffset]; p++)
                    for (byte i = 0; i < 16; i++)
                        for (ushort j = 0; j < LocEventTree.Nodes[p].Nodes[i].Nodes.Count; j++)
                            PrepareDialogue(LocEventTree.Nodes[p].Nodes[i].Nodes[j], ref nNewStrTotal);
                //remove unused strings
                StringRecList newStrRec = new StringRecList();
                foreach (byte idx in StrRec.StringArr.Keys) if (StrRec[idx].nNewIndex != -1) newStrRec.Add(idx, StrRec[idx]);
                this.StrRec = newStrRec;
                //adjust command references
                nNewStrTotal = 0;
                // The counter is reset so that SetDialogue numbers the surviving strings again
                // while it rewrites each command's reference.
                for (byte p = 0; p < nData[nCountOffset]; p++)
                    for (byte i = 0; i < 16; i++)
                        for (ushort j = 0; j < LocEventTree.Nodes[p].Nodes[i].Nodes.Count; j++)
                            SetDialogue(LocEventTree.Nodes[p].Nodes[i].Nodes[j], ref nNewStrTotal);

                //reorder strings based on indexorder
                newStrRec = new StringRecList();
                // The table is re-keyed by new index, so its order follows the renumbered
                // references. The byte key caps it at 256 entries.
                foreach (byte idx in StrRec.StringArr.Keys) newStrRec.Add((byte)StrRec[idx].nNewIndex, StrRec[idx]);
                this.StrRec = newStrRec;
                this.Rec.StrRec = newStrRec;
                // The command panel is refreshed because the string table it reads from has just
                // been replaced.
                OnChangeCommand(null, EventArgs.Empty);
            }

            for (byte i = 0; i < nData[nCountOffset]; i++)
            {
                for (byte j = 0; j < 16; j++)
                {
                    // Function 0 always gets its own pointer. A later function that is empty or
                    // starts with a Link gets the previous real start, nPrevStart, instead of a new
                    // address, so it takes no space of its own.
                    if ((j != 0) && ((LocEventTree.Nodes[i].Nodes[j].Nodes.Count == 0) || (LocEventTree.Nodes[i].Nodes[j].Nodes[0].Text.Substring(0, 4) == "Link")))
                    {
                        // Pointers are little-endian and stored minus nAddrStart. The slot for
                        // object i, function j sits at i * 32 + j * 2 + nAddrStart. For example, i
                        // = 1 and j = 3 give slot 39, and code at 0x61 is stored as 60 00.
                        nData[(i << 5) + (j << 1) + nAddrStart] = (byte)((nPrevStart - nAddrStart) & 0xFF);
                        nData[(i << 5) + (j << 1) + nAddrStart + 1] = (byte)((nPrevStart - nAddrStart) >> 8);
                    }
                    else
                    {
                        nData[(i << 5) + (j << 1) + nAddrStart] = (byte)((nPtr - nAddrStart) & 0xFF);
                        nData[(i << 5) + (j << 1) + nAddrStart + 1] = (byte)((nPtr - nAddrStart) >> 8);
                        nPrevStart = nPtr;
                    }

                    // Each top-level command, with any nested block contents, is appended at nPtr,
                    // and nPtr advances past it.
                    for (ushort k = 0; k < LocEventTree.Nodes[i].Nodes[j].Nodes.Count; k++)
                        GetNodeData(LocEventTree.Nodes[i].Nodes[j].Nodes[k], ref nData, ref nPtr);
                }
            }

            // The size is recorded before the check, so an oversized packet still leaves its size
            // in the record.
            Rec.nDataSize = nPtr;
            //max packet 0x1700
            if (nPtr > 0x1700)
            {
                GlobalShared.PostStatus("Error: Location Event packet " + SNES.HexStr(EventIndex, 3) + " exceeds maximum size of 1700.");
                this.Cursor = Cursors.Default;
                return;
            }

            // The second pass restarts at the first code byte and walks the same nodes in the same
            // order, so nNewDataPtr meets each command at the address GetNodeData gave it. Only
            // the slot offset, without nAddrStart, is passed along.
            ushort nNewDataPtr = (ushort)((nData[nCountOffset] << 5) + nAddrStart);
            for (byte i = 0; i < nData[nCountOffset]; i++)
            {
                for (byte j = 0; j < 16; j++)
                {
                    for (ushort k = 0; k < LocEventTree.Nodes[i].Nodes[j].Nodes.Count; k++)
                        ProcessLabels(LocEventTree.Nodes[i].Nodes[j].Nodes[k], ref nData, (ushort)((i << 5) + (j << 1)), ref nNewDataPtr);
                }
            }
            this.Cursor = Cursors.Default;
        }


        private void GetNodeData(TreeNode ComNode, ref byte[] nData, ref ushort nCurAddr)
        {
            // Only the bytes after the flag and category go into the packet, so nNumArg is the
            // command's length in the packet.
            byte[] nComArr = ((TreeNodeExt)ComNode.Tag).nData;
            ushort nNumArg = (ushort)(nComArr.Length - 2);
            ushort nArgStart = 0;

            //comment
            if ((nComArr[1] == (byte)LocComCat.Project) && (nComArr[2] == 0xFD))
            {
                // Comments take no packet space. They are kept in Rec's lists, keyed by the
                // address of the command that follows them.
                Rec.CommentAddrList.Add(nCurAddr);
                Rec.CommentsList.Add(ComNode.Text);
                return;
            }

            // A label is the text up to the first ']'. It is stored one below its command's first
            // byte, so a label at 0x80 is stored as 0x7F. A duplicate label keeps its first
            // address.
            if (ComNode.Text[0] == '[')
                try { LabelHash.Add(ComNode.Text.Substring(0, ComNode.Text.IndexOf(']') + 1), (ushort)(nCurAddr - 1)); }
                catch { }

            // A command with no bytes writes nothing, and its children are not visited either.
            if (nNumArg == 0) return;   //enough with the redundant command references

            nArgStart = nCurAddr;
            Array.Copy(nComArr, 2, nData, nCurAddr, nNumArg);
            nCurAddr += nNumArg;


            // Flag 0x04 marks a block: its children are written right after its own bytes, and its
            // last byte is then overwritten with the size of that body plus one. For example, a
            // 3-byte block at 0x100 with 5 child bytes gives 0x108 - 0x100 - 3 + 1 = 6.
            if ((nComArr[0] & 0x04) == 0x04)
            {
                for (int i = 0; i < ComNode.Nodes.Count; i++) GetNodeData(ComNode.Nodes[i], ref nData, ref nCurAddr);
                byte nSubSize = (byte)(nCurAddr - nArgStart - nNumArg + 1);
                nData[nArgStart + nNumArg - 1] = nSubSize;
            }
        }

        private void ProcessLabels(TreeNode ComNode, ref byte[] nData, ushort nAddr, ref ushort nCurAddr)
        {
            // Mirrors GetNodeData's walk so that nCurAddr matches each command's written address.
            // nAddr is the header slot offset of the function being walked.
            byte[] nComArr = ((TreeNodeExt)ComNode.Tag).nData;
            ushort nNumArg = (ushort)(nComArr.Length - 2);
            ushort nDst = 0;

            //comment
            if (nComArr[1] == (byte)LocComCat.Project) return;

            // Flag 0x08 marks a link. Opcodes 0x10 and 0x11 are the forward and backward gotos,
            // and either one may be rewritten below.
            if (((nComArr[0] & 0x08) == 0x08) || (nComArr[2] == 0x10) || (nComArr[2] == 0x11))
            {
                // The target is the last bracketed name in the node text, so a command that
                // carries its own label can still name a target.
                string sKey = ComNode.Text.Substring(ComNode.Text.LastIndexOf('['), ComNode.Text.LastIndexOf(']') - ComNode.Text.LastIndexOf('[') + 1);
                try
                {
                    nDst = LabelHash[sKey];
                    // A link writes the label's 16-bit address into this function's pointer slot
                    // in the header, not into the command's bytes; the header and its pointers
                    // count from byte 1, or from byte 4 on ROM type 2.
                    int nStart = GlobalShared.nRomType == (byte)Rom.JPN10 ? 4 : 1;
                    // Links overwrite the function's header pointer with the label's address. The
                    // stored label 0x7F gives 0x7F + 1 - 1 = 0x7F, which is the same encoding the
                    // header uses for code at 0x80.
                    if ((nComArr[0] & 0x08) == 0x08) SNES.SetShort(nData, nAddr + nStart, (uint)(nDst + 1 - nStart));
                    else
                    {
                        // A goto's direction is chosen here. At 0x90, a stored target of 0xA3
                        // becomes 10 13, and a target of 0x85 becomes 11 0B. The node's own opcode
                        // is updated too, so the tree matches the bytes written.
                        if (nCurAddr < nDst)
                        {
                            nComArr[2] = 0x10;
                            nData[nCurAddr] = 0x10;
                            // The warning does not stop the write; the byte cast keeps only the
                            // low eight bits of the distance.
                            if (nDst - nCurAddr > 0xFF) System.Windows.Forms.MessageBox.Show("A goto was longer than the maximum 0xFF bytes\r\n" + ComNode.Text, "Save Error");
                            nData[nCurAddr + 1] = (byte)(nDst - nCurAddr);
                        }
                        else
                        {
                            nComArr[2] = 0x11;
                            nData[nCurAddr] = 0x11;
                            if (nCurAddr - nDst > 0xFF) System.Windows.Forms.MessageBox.Show("A goto was longer than the maximum 0xFF bytes\r\n" + ComNode.Text, "Save Error");
                            nData[nCurAddr + 1] = (byte)(nCurAddr - nDst);
                        }
                    }
                }
                catch
                {
                    // Any lookup or write failure in the block above ends up here, including a
                    // label that no command defines.
                    System.Windows.Forms.MessageBox.Show("A goto or a link had an invalid label\r\n" + ComNode.Text, "Save Error");
                }
            }

            if (nNumArg != 0) nCurAddr += nNumArg;


            // Block children are walked with the same nAddr, so a link inside a block still
            // rewrites its enclosing function's pointer.
            if ((nComArr[0] & 0x04) == 0x04)
                for (int i = 0; i < ComNode.Nodes.Count; i++) ProcessLabels(ComNode.Nodes[i], ref nData, nAddr, ref nCurAddr);
        }

        #endregion

    }
}
