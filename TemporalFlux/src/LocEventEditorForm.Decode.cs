/*
 * Decodes one location event packet into a tree of objects, their sixteen script slots and the
 * commands under each slot, and handles the editor's resize, expand, label, promote and link
 * actions on that tree. DecodeEvents reads a header of sixteen two-byte script pointers per object
 * and adds an object node with its slot nodes. It then walks the command bytes once, in order,
 * placing each run of commands under the slot whose script it belongs to and nesting commands
 * under conditional nodes until their end offset. GlobalState.sEventLabels gains a label for every
 * decoded command and for every user label, and OnLinkFunctions offers those labels as link
 * targets.
 */
namespace Temporal_Flux
{
    using FluxShared;
    using GGRLib;
    using PSVRender;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using WeifenLuo.WinFormsUI.Docking;

    internal partial class LocEventEditorForm : DockContent
    {
        public void DecodeEvents(ushort nEventPacket, LocationForm ActiveMap)
        {
            // The working record is looked up in the global save table by the LocEvent record type
            // and this packet index.
            this.EventIndex = nEventPacket;
            this.Rec = (LESaveRecord)GlobalState.SaveRec[(int)RecType.LocEvent][this.EventIndex];
            this.nRomType = GlobalShared.nRomType;
            this.TabText = this.TabText + " - " + SNES.HexStr(this.EventIndex, 3);
            this.StrRec.StringArr = this.Rec.StrRec.DeepClone();
            this.nBaseStrPtr = this.Rec.nBaseStringPointer;
            if (ActiveMap != null)
            {
                this.TileMap = ActiveMap.TileMap;
            }
            // JPN10 packets keep the object count at byte 2 and the header from byte 4; other
            // versions keep the count at byte 0 and the header from byte 1.
            int nCountOffset = 0;
            if (GlobalShared.nRomType == (byte)Rom.JPN10)
            {
                nCountOffset = 2;
            }
            int nHeaderOffset = 1;
            if (GlobalShared.nRomType == (byte)Rom.JPN10)
            {
                nHeaderOffset = 4;
            }
            // The pointer array is sized from the count byte before the sanity check, so a count
            // of 0 leaves it empty and no objects are decoded.
            ushort[][] nScriptPtrs = new ushort[this.Rec.nData[nCountOffset]][];
            // The packet is flagged if it claims more than 0x40 objects, or if a non-JPN10 packet
            // starts with the bytes 13 and 10; answering No abandons the decode before any nodes
            // are added.
            if ((this.Rec.nData[nCountOffset] > 0x40) || ((GlobalShared.nRomType != (byte)Rom.JPN10) && ((this.Rec.nData[0] == 13) && (this.Rec.nData[1] == 10))))
            {
                if (DialogResult.No == MessageBox.Show("Packet appears to be corrupt or incorrect version.\r\nDecode anyway?", "Decode Error", MessageBoxButtons.YesNo))
                {
                    return;
                }
            }
            byte nObj = 0;
            byte nSlot;
            while (nObj < this.Rec.nData[nCountOffset])
            {
                nScriptPtrs[nObj] = new ushort[0x10];
                for (nSlot = 0; nSlot < 0x10; nSlot++)
                {
                    // Each object takes 32 header bytes, so for a non-JPN10 packet object 1, slot
                    // 2 is read at 1 + 4 + 32 = 37; adding the header offset turns the stored
                    // value into an index into nData.
                    nScriptPtrs[nObj][nSlot] = (ushort)(SNES.GetShort(this.Rec.nData, nHeaderOffset + (nSlot << 1) + (nObj << 5)) + nHeaderOffset);
                }
                // Object nodes get the non-editable tag and every slot node gets the non-deletable
                // tag, so the user can't remove the fixed sixteen-slot layout.
                TreeNode objNode = new TreeNode("Object " + SNES.HexStr(nObj));
                objNode.Tag = new TreeNodeExt() {
                    nData = this.nNonEditTag
                };
                this.LocEventTree.Nodes.Add(objNode);
                TreeNode slotNode = new TreeNode("[" + SNES.HexStr(nScriptPtrs[nObj][0]) + "] Startup / Idle");
                slotNode.Tag = new TreeNodeExt() {
                    nData = this.nNonDelTag
                };
                objNode.Nodes.Add(slotNode);
                slotNode = new TreeNode("[" + SNES.HexStr(nScriptPtrs[nObj][1]) + "] Activate");
                slotNode.Tag = new TreeNodeExt() {
                    nData = this.nNonDelTag
                };
                objNode.Nodes.Add(slotNode);
                slotNode = new TreeNode("[" + SNES.HexStr(nScriptPtrs[nObj][2]) + "] Touch");
                slotNode.Tag = new TreeNodeExt() {
                    nData = this.nNonDelTag
                };
                objNode.Nodes.Add(slotNode);
                for (nSlot = 3; nSlot < 0x10; nSlot++)
                {
                    // Slots 3 to 0x0F are numbered from 0 in hex, giving Arbitrary0 through
                    // ArbitraryC.
                    slotNode = new TreeNode("[" + SNES.HexStr(nScriptPtrs[nObj][nSlot]) + "] Arbitrary" + (nSlot - 3).ToString("X"));
                    slotNode.Tag = new TreeNodeExt() {
                        nData = this.nNonDelTag
                    };
                    objNode.Nodes.Add(slotNode);
                }
                nObj++;
            }
            this.nObjectCtr = nObj;
            // Script bytes start right after the header; with three objects in a non-JPN10 packet,
            // decoding begins at 3 * 32 + 1 = 97.
            ushort nDataCtr = (ushort)((this.nObjectCtr << 5) + nHeaderOffset);
            ushort nScriptEnd = 0;
            // Holds the end offsets of the open conditional commands, innermost last.
            List<ushort> ifEndList = new List<ushort>();
            int nScanObj;
            byte nScanSlot = 0;
            ushort nCommentCtr = 0;
            // nDataCtr is never reset between slots, so commands are decoded strictly in byte
            // order and each slot only receives the bytes between the previous script end and its
            // own.
            for (nObj = 0; nObj < this.nObjectCtr; nObj++)
            {
                for (nSlot = 0; nSlot < 0x10; nSlot++)
                {
                    // A slot whose pointer equals the next object's startup pointer is treated as
                    // empty; it inherits the previous slot's pointer so later end scans see no new
                    // script start here.
                    if ((nObj < this.nObjectCtr - 1) && (nScriptPtrs[nObj][nSlot] == nScriptPtrs[nObj + 1][0]))
                    {
                        if (nSlot > 0)
                        {
                            nScriptPtrs[nObj][nSlot] = nScriptPtrs[nObj][nSlot - 1];
                        }
                    }
                    else if (nScriptPtrs[nObj][nSlot] < nScriptEnd)
                    {
                        if (nScriptPtrs[nObj][nSlot] < nScriptPtrs[nObj][0])
                        {
                            TreeNode linkNode = new TreeNode("Link to [" + SNES.HexStr(nScriptPtrs[nObj][nSlot]) + "]");
                            linkNode.Tag = new TreeNodeExt();
                            ((TreeNodeExt) linkNode.Tag).nData = new byte[2];
                            ((TreeNodeExt) linkNode.Tag).nData[0] = this.nLinkToTag[0];
                            this.LocEventTree.Nodes[nObj].Nodes[nSlot].Nodes.Add(linkNode);
                        }
                    }
                    else
                    {
                        // Scans forward from this slot, then through later objects from slot 0,
                        // and stops at the first pointer greater than this slot's. With pointers
                        // 0x61, 0x61, 0x70 the scan passes the two 0x61 entries and stops with
                        // nScriptEnd = 0x70.
                        for (nScanObj = nObj; (nScanObj < this.nObjectCtr) && (nScriptEnd <= nScriptPtrs[nObj][nSlot]); nScanObj++)
                        {
                            if (nScanObj == nObj)
                            {
                                nScanSlot = nSlot;
                            }
                            else
                            {
                                nScanSlot = 0;
                            }
                            while (nScanSlot < 0x10)
                            {
                                if (nScriptEnd > nScriptPtrs[nObj][nSlot])
                                {
                                    break;
                                }
                                nScriptEnd = nScriptPtrs[nScanObj][nScanSlot];
                                nScanSlot = (byte) (nScanSlot + 1);
                            }
                        }
                        // If every remaining pointer is at or below this slot's, the script runs
                        // to the end of the packet data.
                        if ((nScanObj == this.nObjectCtr) && ((nScanSlot == 0x10) && (nScriptEnd <= nScriptPtrs[nObj][nSlot])))
                        {
                            nScriptEnd = (ushort) this.Rec.nDataSize;
                        }
                        // Commands attach to the slot node until a conditional command makes
                        // itself the new parent.
                        TreeNode parentNode = this.LocEventTree.Nodes[nObj].Nodes[nSlot];
                        while (nDataCtr < nScriptEnd)
                        {
                            TreeNodeExt comExt;
                            // Running past the data ends the whole decode at once, so in that case
                            // the first node isn't selected.
                            if (nDataCtr >= this.Rec.nDataSize)
                            {
                                return;
                            }
                            TreeNode comNode = new TreeNode();
                            comNode.Tag = comExt = new TreeNodeExt();
                            // Project comments stored at this address are inserted ahead of the
                            // command. Their colour is the window colour XOR 0xFF66CC, so on a
                            // white window FFFFFF becomes 009933 while alpha stays FF.
                            while ((nCommentCtr < this.Rec.CommentAddrList.Count) && (nDataCtr == this.Rec.CommentAddrList[nCommentCtr]))
                            {
                                comNode.Text = this.Rec.CommentsList[nCommentCtr++];
                                comExt.nData = new byte[] { 0, (byte)LocComCat.Project, 0xfd };
                                comNode.ForeColor = Color.FromArgb(Color.FromKnownColor(KnownColor.Window).ToArgb() ^ 0xff66cc);
                                comExt.DefForeColor = comNode.ForeColor;
                                parentNode.Nodes.Add(comNode);
                                comNode = new TreeNode();
                                comNode.Tag = comExt = new TreeNodeExt();
                            }
                            byte nOpcode = this.Rec.nData[nDataCtr];
                            // The base size is the low six bits of the size table entry; the
                            // switch below adds the variable part for opcodes whose length depends
                            // on their operands.
                            ushort nComSize = (ushort) (GlobalState.GetLECSize(nOpcode) & 0x3f);
                            // Every decoded command adds its own hex address label, and the node
                            // text starts with that label so OnLabel can replace it later.
                            GlobalState.sEventLabels.Add("[" + SNES.HexStr(nDataCtr) + "]");
                            comNode.Text = GlobalState.sEventLabels[GlobalState.sEventLabels.Count - 1] + " ";
                            // Line breaks in the disassembly are shown as a literal \n so each
                            // command stays on one tree line.
                            comNode.Text = comNode.Text + this.DisplayCommand(this.Rec.nData, nDataCtr).Replace("\r\n", @"\n");
                            switch (nOpcode)
                            {
                                case 0x2e:
                                {
                                    // Only the high nibble of the first operand is tested: 0x40 or
                                    // 0x50 add four bytes, and 0x80 adds the byte at offset 3 plus
                                    // one.
                                    byte nSubType = (byte) (this.Rec.nData[nDataCtr + 1] & 240);
                                    if ((nSubType == 0x40) || (nSubType == 80))
                                    {
                                        nComSize = (ushort) (nComSize + 4);
                                    }
                                    else if (nSubType == 0x80)
                                    {
                                        nComSize = (ushort) (nComSize + ((ushort) (this.Rec.nData[nDataCtr + 3] + 1)));
                                    }
                                    break;
                                }
                                case 0x4e:
                                    // Adds the 16-bit value at offset 4, less 2, to the base size.
                                    nComSize = (ushort) (nComSize + ((ushort) (SNES.GetShort(this.Rec.nData, nDataCtr + 4) - 2)));
                                    break;

                                case 0x88:
                                {
                                    // Subtypes 0x20 and 0x30 add two bytes; high nibbles 0x40 and
                                    // 0x50 add three; high nibble 0x80 adds the count byte at
                                    // offset 2.
                                    byte nSubType = this.Rec.nData[nDataCtr + 1];
                                    if ((nSubType == 0x20) || (nSubType == 0x30))
                                    {
                                        nComSize = (ushort) (nComSize + 2);
                                    }
                                    else if (((nSubType & 240) == 0x40) || ((nSubType & 240) == 80))
                                    {
                                        nComSize = (ushort) (nComSize + 3);
                                    }
                                    else if ((nSubType & 240) == 0x80)
                                    {
                                        nComSize = (ushort) (nComSize + this.Rec.nData[nDataCtr + 2]);
                                    }
                                    break;
                                }
                                case 0xf1:
                                {
                                    // Always adds two bytes, plus one more when the first operand
                                    // is non-zero.
                                    nComSize = (ushort) (nComSize + 2);
                                    if (this.Rec.nData[nDataCtr + 1] > 0)
                                    {
                                        nComSize = (ushort) (nComSize + 1);
                                    }
                                    break;
                                }
                                case 0xfe:
                                    nComSize = (ushort) (nComSize + 0x10);
                                    break;

                                case 0xff:
                                    // Adds three bytes only for the operand values 0x90 and 0x97.
                                    if ((this.Rec.nData[nDataCtr + 1] == 0x90) || (this.Rec.nData[nDataCtr + 1] == 0x97))
                                    {
                                        nComSize = (ushort) (nComSize + 3);
                                    }
                                    break;
                            }
                            // An undocumented opcode has no known size, so the command takes the
                            // rest of its script and this slot's decoding stops after it.
                            if (comNode.Text.IndexOf("Undocumented", 0) > -1)
                            {
                                nComSize = (ushort) (nScriptEnd - nDataCtr);
                            }
                            // Node data keeps the tag in byte 0, the category in byte 1 and the
                            // raw command bytes from byte 2 on; non-conditional commands keep tag
                            // 0.
                            comExt.nData = new byte[nComSize + 2];
                            Array.Copy(this.Rec.nData, nDataCtr, comExt.nData, 2, nComSize);
                            // The category table is chosen per ROM version and indexed by the
                            // opcode.
                            LocComCat nCat = this.nComType[GlobalShared.nRomType][nOpcode];
                            comExt.nData[1] = (byte) nCat;
                            if (((nCat == LocComCat.Comparison) || (nCat == LocComCat.CheckStory)) || (((nCat == LocComCat.CheckButton) || (nCat == LocComCat.CheckInventory)) || (nCat == LocComCat.CheckParty)))
                            {
                                comExt.nData[0] = this.nIfClauseTag[0];
                            }
                            else if (nCat == LocComCat.CheckResult)
                            {
                                comExt.nData[0] = this.nIfClauseTag[0];
                            }
                            parentNode.Nodes.Add(comNode);
                            // A conditional becomes the parent of the commands after it. Its end
                            // is the address of its last byte plus that byte's value: a 4-byte
                            // command at 0x80 whose last byte is 0x10 closes at 0x83 + 0x10 =
                            // 0x93.
                            if ((nCat == LocComCat.Comparison) || (nCat == LocComCat.CheckButton) || (nCat == LocComCat.CheckInventory) || (nCat == LocComCat.CheckParty) || (nCat == LocComCat.CheckResult) || (nCat == LocComCat.CheckStory))
                            {
                                parentNode = comNode;
                                ifEndList.Add((ushort) ((nDataCtr + (nComSize - 1)) + this.Rec.nData[nDataCtr + (nComSize - 1)]));
                            }
                            nDataCtr = (ushort) (nDataCtr + nComSize);
                            // Every open conditional that ends at the new counter closes one
                            // parent level, newest first, so two conditionals ending at the same
                            // offset both close here.
                            int nIfIdx = ifEndList.Count - 1;
                            while (nIfIdx > -1)
                            {
                                if (nDataCtr == ifEndList[nIfIdx])
                                {
                                    parentNode = parentNode.Parent;
                                    ifEndList.RemoveAt(nIfIdx);
                                }
                                nIfIdx--;
                            }
                        }
                    }
                }
            }
            // Selects the first object once decoding completes and at least one object exists.
            if (this.LocEventTree.Nodes.Count != 0)
            {
                this.LocEventTree.SelectedNode = this.LocEventTree.Nodes[0];
            }
        }

        public string DisplayCommand(byte[] nData, ushort nDataCtr)
        {
            // Picks the ROM version's table of display delegates, indexes it by the opcode byte
            // and passes it the whole buffer and offset so operands can be read.
            return this.DisOp.Display[GlobalShared.nRomType][nData[nDataCtr]](nData, nDataCtr);
        }

        private void OnResize(object sender, EventArgs e)
        {
            // The tree stretches from its own position to the right and bottom of the client area;
            // the command panel's height follows the category panel's, less its own top offset.
            this.LocEventTree.Height = base.ClientRectangle.Height - this.LocEventTree.Location.Y;
            this.LocEventTree.Width = base.ClientRectangle.Width - this.LocEventTree.Location.X;
            this.CategoryPanel.Height = base.ClientRectangle.Height - this.CategoryPanel.Location.Y;
            this.CommandPanel.Height = this.CategoryPanel.Height - this.CommandPanel.Location.Y;
        }

        public void OnExpandAll(object sender, EventArgs e)
        {
            // The button caption doubles as the toggle state, so a caption other than exactly
            // "Expand All" makes the next click collapse.
            if (this.ExpandAllBtn.Text == "Expand All")
            {
                this.LocEventTree.ExpandAll();
                this.ExpandAllBtn.Text = "Collapse All";
            }
            else
            {
                this.LocEventTree.CollapseAll();
                this.ExpandAllBtn.Text = "Expand All";
            }
        }

        private void OnLabel(object sender, EventArgs e)
        {
            // Project comment nodes can't take a label; other nodes get one typed into a prompt,
            // and blank or whitespace-only input changes nothing.
            if ((this.LocEventTree.SelectedNode != null) && (((TreeNodeExt) this.LocEventTree.SelectedNode.Tag).nData[1] != (byte)LocComCat.Project))
            {
                PromptForm form = new PromptForm();
                form.ShowDialog();
                string sLabel = form.PromptText.Text.Trim();
                form.Dispose();
                if (sLabel != "")
                {
                    // The label goes into the global list in brackets so OnLinkFunctions can offer
                    // it as a link target.
                    GlobalState.sEventLabels.Add("[" + sLabel + "]");
                    string sNodeText = this.LocEventTree.SelectedNode.Text;
                    // An existing bracketed prefix is replaced up to the first ']': "[0061] Foo"
                    // labelled Start becomes "[Start] Foo"; text without a prefix just gets the
                    // label put in front.
                    if (sNodeText[0] == '[')
                    {
                        this.LocEventTree.SelectedNode.Text = GlobalState.sEventLabels[GlobalState.sEventLabels.Count - 1] + " " + sNodeText.Remove(0, sNodeText.IndexOf(']', 0) + 1);
                    }
                    else
                    {
                        this.LocEventTree.SelectedNode.Text = GlobalState.sEventLabels[GlobalState.sEventLabels.Count - 1] + " " + sNodeText;
                    }
                }
            }
        }

        private void OnPromote(object sender, EventArgs e)
        {
            TreeNode selectedNode = this.LocEventTree.SelectedNode;
            if (selectedNode != null)
            {
                // Only nodes that NodeLevel places deeper than 2 can move; the node leaves its
                // parent and is put right after that parent among the grandparent's children.
                if (this.NodeLevel(selectedNode) > 2)
                {
                    // The parent's index is read before Remove, while the node is still attached
                    // to it.
                    int nParentIdx = selectedNode.Parent.Index;
                    TreeNode parent = selectedNode.Parent.Parent;
                    selectedNode.Remove();
                    parent.Nodes.Insert(nParentIdx + 1, selectedNode);
                }
            }
        }

        private void OnLinkFunctions(object sender, EventArgs e)
        {
            // The label list is filled by DecodeEvents and OnLabel, so it is empty only before any
            // of those have added a label.
            if (GlobalState.sEventLabels.Count == 0)
            {
                GlobalShared.PostStatus("Error: No labels to link to.");
            }
            else
            {
                SelectLabelForm form = new SelectLabelForm();
                form.ShowDialog();
                string sLabel = (string) form.LabelCombo.SelectedItem;
                form.Dispose();
                TreeNode parent = this.LocEventTree.SelectedNode;
                if (parent != null)
                {
                    // The link node carries only the link-to tag in byte 0, like the link nodes
                    // DecodeEvents adds.
                    TreeNode linkNode = new TreeNode("Link to " + sLabel);
                    linkNode.Tag = new TreeNodeExt();
                    ((TreeNodeExt) linkNode.Tag).nData = new byte[2];
                    ((TreeNodeExt) linkNode.Tag).nData[0] = this.nLinkToTag[0];
                    int nLevel = this.NodeLevel(parent);
                    // For a level 0 selection the link goes to the first child, which DecodeEvents
                    // makes the Startup / Idle slot.
                    if (nLevel == 0)
                    {
                        parent = parent.FirstNode;
                    }
                    // At levels 0 and 1 the link is appended as a child.
                    if (nLevel < 2)
                    {
                        parent.Nodes.Add(linkNode);
                    }
                    else if (((TreeNodeExt) parent.Tag).nData[0] == this.nIfClauseTag[0])
                    {
                        parent.Nodes.Add(linkNode);
                    }
                    else
                    {
                        // Any other deeper node gets the link as the next sibling, right after the
                        // selection.
                        parent.Parent.Nodes.Insert(this.LocEventTree.SelectedNode.Index + 1, linkNode);
                    }
                }
            }
        }
    }
}
