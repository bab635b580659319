/*
 * Dumps every location event script as annotated text, and numbers, rewrites and searches dialogue
 * commands in the event command tree. OnDecodeAll walks a 512-entry table in working data. For
 * each entry it decodes the referenced event's object pointer tables and command bytes into a
 * LocEvents file, and it appends every command line to one of 256 per-opcode files. PrintRawData
 * formats the raw bytes for those lines. PrepareDialogue and SetDialogue are tree walks meant to
 * run in that order: the first gives each string used by a dialogue command a new number in order
 * of first use, and the second writes those numbers back into the commands. OnFindText uses
 * SearchForNode and SearchDialogue to move the tree selection to the next dialogue command,
 * wrapping around once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using PSVRender;
using GGRLib;
using FluxShared;

namespace Temporal_Flux
{
    internal partial class LocEventEditorForm : DockContent
    {
        /// <summary>
        /// Writes one text dump per table entry plus 256 per-opcode files into the folder of the
        /// chosen file name; the chosen name only supplies that folder. Every label line written
        /// also appends to GlobalState.sEventLabels, which this method never clears.
        /// </summary>
        private void OnDecodeAll(Object sender, EventArgs e)
        {
            if (SaveFileDlg.ShowDialog() == DialogResult.Cancel)           // Get a file name
                return;

            Cursor = Cursors.WaitCursor;

            // Saved so the event shown in the editor can be put back after the loop overwrites
            // EventIndex.
            ushort nEventID = EventIndex;
            string sStatus = "Events decoded to file";

            // All 256 per-command writers stay open for the whole run, so lines can be appended as
            // commands are met in any event. They are only flushed and closed at the end.
            FileStream[] ComFile = new FileStream[256];
            // Index of the last separator; everything from it onward is cut so only the folder
            // remains, and a fixed name is then appended after a backslash.
            int nDirEnd = SaveFileDlg.FileName.LastIndexOf(Path.DirectorySeparatorChar);
            string CFile = "";
            StreamWriter[] ComWriter = new StreamWriter[256];
            for (ushort x = 0; x < 256; ++x)
            {
                // One file per opcode value 0 to 255, named with the hex form of that value.
                CFile = SaveFileDlg.FileName.Remove(nDirEnd, SaveFileDlg.FileName.Length - nDirEnd)
                    + "\\EventCommand" + SNES.HexStr((byte)x) + ".txt";
                ComFile[x] = File.Open(CFile,
                    FileMode.Create, FileAccess.Write, FileShare.Read);
                ComWriter[x] = new StreamWriter(ComFile[x],
                    System.Text.Encoding.Unicode);
            }

            for (ushort x = 0; x < 512; ++x)                        // Go through entries
            {
                // Table entries are 0xE bytes apart from 0x360000. For example, entry 2 starts at
                // 0x36001C, and its event number is the 16-bit value at 0x360024.
                uint nPos = 0x360000 + ((uint)x * 0xE);                  // Pos of this entry
                ushort nEvent = SNES.GetShort(GlobalShared.WorkingData, nPos + 8);
                // EventIndex is changed on every pass and only restored once the whole loop
                // finishes.
                EventIndex = nEvent;
                string sNew = "";

                FileStream outStream = null;
                try
                {
                    nDirEnd = SaveFileDlg.FileName.LastIndexOf(Path.DirectorySeparatorChar);
                    CFile = SaveFileDlg.FileName.Remove(nDirEnd, SaveFileDlg.FileName.Length - nDirEnd) + "\\LocEvents" +
                        SNES.HexStr(x, 3) + ".txt";
                    outStream = File.Open(CFile,
                        FileMode.Create, FileAccess.Write, FileShare.Read);
                }
                catch
                {
                    // If one event file cannot be opened, the dump stops here and says so.
                    sStatus = "Error - Cannot write " + CFile;
                    // The break leaves the entry loop, but the per-opcode files are still closed
                    // and the status is still posted below.
                    break;
                }

                StreamWriter outFile = new StreamWriter(outStream,
                    System.Text.Encoding.Unicode);

                // JPN10 data has its count byte at 2 and its pointer table at 4; other ROM types
                // use bytes 0 and 1.
                byte nCountOffset = 0;
                ushort nHeaderOffset = 1;
                if (GlobalShared.nRomType == (byte)Rom.JPN10)           // SFC has 1 extra
                {
                    nCountOffset = 2;
                    nHeaderOffset = 4;
                }

                LESaveRecord LEInfo = (LESaveRecord)GlobalState.SaveRec[(int)RecType.LocEvent][nEvent];
                byte[] LEData = LEInfo.nData;

                // One row of 16 slots per object; the object count is the byte at nCountOffset.
                ushort[][] StartAddr = new ushort[LEData[nCountOffset]][];
                // Commands start right after the pointer table, which holds 32 bytes per object.
                // For example, 3 objects with a non-JPN10 header give (3 << 5) + 1 = 97. This
                // offset only moves forward, never back to a pointer, so commands are dumped in
                // data order.
                ushort nCommandSpot = (ushort)((LEData[nCountOffset] << 5) + nHeaderOffset);
                byte LEIndex, ActIndex;
                // End of the range being dumped; starting at 0 makes the first pointer open a new
                // range.
                ushort nScriptEnd = 0;
                int i;
                byte nScanSlot = 0;
                ushort nSecSize;
                // Jump targets of open conditional commands; reaching one of these offsets closes
                // one indent level.
                List<ushort> EndPos = new List<ushort>();
                uint nCtr = 0;
                byte nStackCtr = 0;

                // Entries with more than 64 objects, and non-JPN10 data starting 0x0D 0x0A, are
                // skipped; their LocEvents file stays created but empty.
                if (LEData[nCountOffset] > 64 || (GlobalShared.nRomType != (byte)Rom.JPN10
                    && LEData[0] == 0x0D
                    && LEData[1] == 0x0A))
                {
                    outFile.Close();
                    outStream.Close();
                    continue;                                           // Null Command
                }
				
                for (LEIndex = 0; LEIndex < LEData[nCountOffset]; ++LEIndex)
                {                                                       // Get non-live commands found in header
                    StartAddr[LEIndex] = new ushort[16];
                    for (ActIndex = 0; ActIndex < 16; ++ActIndex)
                    {
                        // Each stored pointer gets the header offset added so it can be compared
                        // directly with nCommandSpot.
                        StartAddr[LEIndex][ActIndex] = (ushort)(SNES.GetShort(LEData,
                            (uint)(nHeaderOffset + (ActIndex << 1) + (LEIndex << 5))) + nHeaderOffset);
                    }
                }

                for (LEIndex = 0; LEIndex < LEData[nCountOffset]; ++LEIndex)
                {                                                   // Go through each non-live command
                    for (ActIndex = 0; ActIndex < 16; ++ActIndex)
                    {                                               // Check for redundancy
                        // Indent restarts at two levels for each slot's range, while EndPos is not
                        // reset here.
                        nStackCtr = 2;
                        // A slot after slot 0 that equals the next object's startup pointer is
                        // replaced by the previous slot's pointer, so it is labelled with that
                        // earlier address.
                        if (LEIndex < LEData[nCountOffset] - 1
                            && StartAddr[LEIndex][ActIndex]
                            == StartAddr[LEIndex + 1][0]
                            && ActIndex > 0)
                        {
                            StartAddr[LEIndex][ActIndex] = StartAddr[LEIndex][ActIndex - 1];
                        }

                        if (ActIndex == 0)
                        {
                            if (LEIndex > 0)
                                outFile.Write("\n");
                            outFile.Write("                  Object " + SNES.HexStr(LEIndex) + "\n");

                            // The just-added label is read back as the last element of the shared
                            // list.
                            GlobalState.sEventLabels.Add("[" + SNES.HexStr(StartAddr[LEIndex][0]) + "]");
                            outFile.Write("                     " + GlobalState.sEventLabels[GlobalState.sEventLabels.Count - 1]
                                + " Startup / Idle\n");
                        }
                        else if (ActIndex == 1)
                        {
                            GlobalState.sEventLabels.Add("[" + SNES.HexStr(StartAddr[LEIndex][1]) + "]");
                            outFile.Write("                     " + GlobalState.sEventLabels[GlobalState.sEventLabels.Count - 1]
                                + " Activate\n");
                        }
                        else if (ActIndex == 2)
                        {
                            GlobalState.sEventLabels.Add("[" + SNES.HexStr(StartAddr[LEIndex][2]) + "]");
                            outFile.Write("                     " + GlobalState.sEventLabels[GlobalState.sEventLabels.Count - 1]
                                + " Touch\n");
                        }
                        else
                        {
                            // Slots 3 to 15 are printed as Arbitrary0 to ArbitraryC in hex.
                            GlobalState.sEventLabels.Add("[" + SNES.HexStr(StartAddr[LEIndex][ActIndex]) + "]");
                            outFile.Write("                     " + GlobalState.sEventLabels[GlobalState.sEventLabels.Count - 1]
                                    + " Arbitrary" + (ActIndex - 3).ToString("X") + "\n");
                        }

                        // Tests the pointer again after any replacement above; a slot still equal
                        // to the next object's startup gets only its label line.
                        if (LEIndex >= LEData[nCountOffset] - 1
                            || StartAddr[LEIndex][ActIndex]
                            != StartAddr[LEIndex + 1][0])
                        {                                               // No redundancy
                            // Pointers below nScriptEnd fall in a range that has already been
                            // dumped. Only those that point back before this object's own
                            // startup get an explicit link line.
                            if (StartAddr[LEIndex][ActIndex] < nScriptEnd)
                            {                                           // Passed commands
                                if (StartAddr[LEIndex][ActIndex]
                                    < StartAddr[LEIndex][0])
                                {
                                    outFile.Write("                        Link to ["
                                        + SNES.HexStr(StartAddr[LEIndex][ActIndex])
                                        + "]\n");
                                }
                            }
                            else
                            {                                           // Find next ptr
                                // Scans forward through the pointer table until it meets a pointer
                                // above the current one, which becomes the end of the range. The
                                // scan starts at this slot in this object and at slot 0 in later
                                // objects. For example, with pointers 0x61, 0x61, 0x80, the scan
                                // from slot 0 stops at 0x80.
                                for (i = LEIndex; i < LEData[nCountOffset] && nScriptEnd
                                    <= StartAddr[LEIndex][ActIndex]; ++i)
                                {
                                    if (i == LEIndex)
                                        nScanSlot = ActIndex;
                                    else
                                        nScanSlot = 0;
                                    while (nScanSlot < 16 && nScriptEnd <= StartAddr[LEIndex][ActIndex])
                                    {
                                        nScriptEnd =
                                            StartAddr[i][nScanSlot];
                                        ++nScanSlot;
                                    }
                                }
                                // No greater pointer exists in the rest of the table, so the range
                                // runs to the end of the data.
                                if (i == LEData[nCountOffset]
                                    && nScanSlot == 16
                                    && nScriptEnd <= StartAddr[LEIndex][ActIndex])
                                    nScriptEnd = (ushort)LEInfo.nDataSize;
                                while (nCommandSpot < nScriptEnd)
                                {
                                    sNew = "";                          // Get the command
                                    // Ends this range if a command would start beyond the
                                    // data; the dump goes on with the next range.
                                    if (nCommandSpot >= LEInfo.nDataSize)  // Security
                                    {
                                        break;
                                    }

                                    byte nCom = LEData[nCommandSpot];

                                    // Find an expected size for it (if unknown, self to check next)
                                    nSecSize = (ushort)(GlobalState.GetLECSize(nCom) & 0x3F);
                                    // Modify sizes as needed
                                    GlobalState.sEventLabels.Add("[" + SNES.HexStr(nCommandSpot) + "]");
                                    switch (nCom)
                                    {
                                        // F1 takes two more bytes, and one more when its first
                                        // operand is nonzero.
                                        case 0xF1:
                                            nSecSize += (ushort)2;
                                            if (LEData[nCommandSpot + 1] > (byte)0)
                                                nSecSize += (ushort)1;
                                            break;
                                        // FF takes three more bytes when its subcommand byte is
                                        // 0x90 or 0x97.
                                        case 0xFF:
                                            if (LEData[nCommandSpot + 1] == (byte)0x90
                                                || LEData[nCommandSpot + 1] == (byte)0x97)
                                                nSecSize += (ushort)3;
                                            break;
                                        default:
                                            break;
                                    }

                                    // Prints the base-size bytes, padded to a fixed column.
                                    PrintRawData(ref sNew, nCommandSpot, LEData,
                                        nSecSize, false);      // Get bytecode

                                    // nStackCtr sets the indent at three spaces per level: two
                                    // base levels plus one per open conditional.
                                    for (i = 0; i < nStackCtr; ++i)
                                        sNew += "   ";

                                    sNew += GlobalState.sEventLabels[GlobalState.sEventLabels.Count - 1] + " ";

                                    // Line breaks in the decoded text are made literal so each
                                    // command stays on one output line.
                                    sNew += DisplayCommand(LEData, nCommandSpot).Replace("\r\n", "\\n");

                                    // Find # bytes to trace from here (if I know)
                                    switch (nCom)
                                    {
                                        // Second size pass: these opcodes carry trailing data
                                        // whose length is read from their operands.
                                        case 0x2E:                      // Menu
                                            if ((LEData[nCommandSpot + 1] & 0xF0) == (byte)0x40
                                                || (LEData[nCommandSpot + 1] & 0xF0) == (byte)0x50)
                                            {
                                                nSecSize += (ushort)(4);
                                            }
                                            else if ((LEData[nCommandSpot + 1] & 0xF0) == (byte)0x80)
                                            {
                                                // For example, operand byte 3 set to 5 adds 6 more
                                                // bytes.
                                                nSecSize += (ushort)(LEData[nCommandSpot + 3] + 1);
                                            }
                                            break;
                                        case 0x4E:                      // Load Challenge Battle
                                            // Adds the 16-bit value at offset 4, less 2.
                                            nSecSize += (ushort)(SNES.GetShort(LEData,
                                                (uint)nCommandSpot + 4) - 2);
                                            break;
                                        // Subcommand 0x20 or 0x30 adds 2 bytes, upper nibble 4 or
                                        // 5 adds 3, and upper nibble 8 adds the count in operand
                                        // byte 2.
                                        case 0x88:
                                            if (LEData[nCommandSpot + 1] == (byte)0x20
                                                || LEData[nCommandSpot + 1] == (byte)0x30)
                                                nSecSize += (ushort)2;
                                            else if ((LEData[nCommandSpot + 1] & 0xF0) == (byte)0x40
                                                || (LEData[nCommandSpot + 1] & 0xF0) == (byte)0x50)
                                                nSecSize += (ushort)3;
                                            else if ((LEData[nCommandSpot + 1] & 0xF0) == (byte)0x80)
                                                nSecSize += LEData[nCommandSpot + 2];
                                            break;
                                        // FE always carries 16 more bytes.
                                        case 0xFE:                      // FE - Transform(s)
                                            nSecSize += (ushort)16;
                                            break;
                                        default:
                                            break;
                                    }

                                    // These lines get a second hex run. PrintRawData starts again
                                    // at the command's first byte, so this run shows all nSecSize
                                    // bytes, including the ones already printed.
                                    switch (nCom)                       // Display leftovers
                                    {
                                        case 0x2E:                      // Menu
                                        case 0x4E:                      // Load challenge battle
                                        case 0x88:                      // Conditional look
                                        case 0xFE:                      // Transformation
                                            PrintRawData(ref sNew, nCommandSpot, LEData,
                                                nSecSize, true);  // Try bytecode after
                                            break;
                                        default:
                                            break;
                                    }

                                    sNew += "\n";
                                    // Once a command is reported as undocumented, its size is
                                    // unknown, so it takes the rest of this range.
                                    if (sNew.IndexOf("Undocumented", 0) > -1)
                                        nSecSize = (ushort)(nScriptEnd - nCommandSpot);

                                    // Each line goes both to this event's file and to the file for
                                    // its opcode, where it is prefixed with the entry number.
                                    outFile.Write(sNew);
                                    ComWriter[nCom].Write(SNES.HexStr(x, 3)
                                        + " " + sNew);

                                    // Failsafe (Find more branches, avoid offset recurring)
                                    LocComCat Cat = nComType[GlobalShared.nRomType][nCom];
                                    // For condition-type commands, the last byte is read as a
                                    // forward distance counted from that byte. The target is
                                    // stored, and indentation grows until the dump reaches it. For
                                    // example, a 4-byte check at 0x0100 whose last byte is 0x10
                                    // gives 0x0100 + 3 + 0x10 = 0x0113.
                                    if (Cat == LocComCat.Comparison
                                        || Cat == LocComCat.CheckButton
                                        || Cat == LocComCat.CheckInventory
                                        || Cat == LocComCat.CheckParty
                                        || Cat == LocComCat.CheckResult
                                        || Cat == LocComCat.CheckStory)
                                    {
                                        EndPos.Add((ushort)(nCommandSpot
                                            + (nSecSize - (byte)1)
                                            + LEData[nCommandSpot + (nSecSize - (byte)1)]));
                                        ++nCtr;
                                        ++nStackCtr;
                                    }

                                    // Moves past the command. Each open target equal to the new
                                    // offset is removed and lowers the indent by one; targets that
                                    // are stepped over stay in the list.
                                    nCommandSpot += nSecSize;
                                    for (i = EndPos.Count - 1; i > -1; --i)
                                    {
                                        if (nCommandSpot
                                            == EndPos[i])
                                        {
                                            EndPos.RemoveAt(i);
                                            --nStackCtr;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // This entry's file is flushed and closed before the next entry opens its own.
                outFile.Flush();
                outStream.Flush();
                outFile.Close();
                outStream.Close();
            }

            // Closed only after all entries, so each per-opcode file holds lines from every event
            // dumped.
            for (ushort x = 0; x < 256; ++x)
            {
                ComWriter[x].Flush();
                ComFile[x].Flush();
                ComWriter[x].Close();
                ComFile[x].Close();
            }

            // Puts back the event that was selected before the dump.
            EventIndex = nEventID;

            GlobalShared.PostStatus(sStatus);
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Appends nSize bytes from nPos as hex, with an arrow separator first when bPost is set.
        /// Runs shorter than 9 bytes are padded with two spaces per missing byte so the text after
        /// them lines up; longer runs get no padding.
        /// </summary>
        private void PrintRawData(ref string sOutput, uint nPos, byte[] nData,
            ushort nSize, bool bPost)
        {
            if (bPost)
                sOutput += "   ->   ";
            int i;
            for (i = 0; i < nSize; ++i)
                sOutput += SNES.HexStr(nData[nPos + i]);
            for (; i < 9; ++i)
                sOutput += "  ";
        }
        
        /// <summary>
        /// While the box has focus it is widened to 450, and so is the second box when mnuTransProj
        /// is checked; TextFocusLeave sets both back to 161.
        /// </summary>
        private void TextFocusEnter(Object sender, EventArgs e)
        {
            ComText[0].Width = 450;
            if (MForm.TransForm.mnuTransProj.Checked)
                ComText[1].Width = 450;
        }

        private void TextFocusLeave(Object sender, EventArgs e)
        {
            ComText[0].Width = 161;
            if (MForm.TransForm.mnuTransProj.Checked)
                ComText[1].Width = 161;
        }

        /// <summary>
        /// Depth-first walk that gives each string referenced by a dialogue command a new number,
        /// in the order first met, counted in nStrCtr. It must run before SetDialogue, which writes
        /// these numbers into the commands.
        /// </summary>
        private void PrepareDialogue(TreeNode ComNode, ref byte nStrCtr)
        {
            byte[] nCommand = ((TreeNodeExt)ComNode.Tag).nData;

            // Nodes whose first data byte matches nLinkToTag[0] are skipped together with their
            // subnodes.
            if (nCommand[0] == nLinkToTag[0])
                return;

            // The opcode is the third data byte; for the dialogue opcodes the fourth byte is the
            // string index.
            byte nCom = nCommand[2];

            // Area to identify String command
            switch (nCom)                   // Still needs Textbox 2
            {
                case 187:                   // NeedsScan
                case 192:
                case 193:
                case 194:
                case 195:
                case 196:
                    byte nStrIndex = nCommand[3];
                    try                     // in case widely bad scan on end to strings
                    {
                        // Only the first use of a string takes a number, so later uses share it.
                        // nStrCtr is a byte and wraps to 0 after 255 unless overflow checking is
                        // on.
                        if (StrRec[nStrIndex].nNewIndex == -1)
                        {
                            StrRec[nStrIndex].nNewIndex = nStrCtr;
                            ++nStrCtr;
                        }
                    }
                    catch
                    {
                        // An index outside StrRec is reported on the status bar, and the walk goes
                        // on.
                        GlobalShared.PostStatus("Error - Bad string index (" + SNES.HexStr(nStrIndex) + ")");
                    }
                    break;
                default:
                    break;
            }

            // Check for subnodes (misc 04 use)
            if ((nCommand[0] & 0x04) == 0x04)
            {
                // Subnodes are visited only when bit 0x04 of the first data byte is set.
                for (int i = 0; i < ComNode.Nodes.Count; ++i)
                    PrepareDialogue(ComNode.Nodes[i], ref nStrCtr);
            }
        }

        /// <summary>
        /// Second pass after PrepareDialogue: replaces each dialogue command's string index in
        /// place with the number assigned to that string. nStrCtr is only passed along here.
        /// </summary>
        private void SetDialogue(TreeNode ComNode, ref byte nStrCtr)
        {
            byte[] nCommand = ((TreeNodeExt)ComNode.Tag).nData;

            if (nCommand[0] == nLinkToTag[0])
                return;

            byte nCom = nCommand[2];

            switch (nCom)                   // Still needs Textbox 2
            {
                case 187:                   // NeedsScan
                case 192:
                case 193:
                case 194:
                case 195:
                case 196:
                    byte nStrIndex = nCommand[3];
                    try                     // in case widely bad scan on end to strings
                    {
                        nCommand[3] = (byte)StrRec[nStrIndex].nNewIndex;
                    }
                    catch
                    {
                        GlobalShared.PostStatus("Error - Bad string index (" + SNES.HexStr(nStrIndex) + ")");
                    }
                    break;
                default:
                    break;
            }

            // Check for subnodes (misc 04 use)
            if ((nCommand[0] & 0x04) == 0x04)
            {
                for (int i = 0; i < ComNode.Nodes.Count; ++i)
                    SetDialogue(ComNode.Nodes[i], ref nStrCtr);
            }
        }

        /// <summary>
        /// Selects ComNode and sets bDone when it is one of the dialogue opcodes. It tests only
        /// this node, not its subnodes, and ignores data shorter than 3 bytes.
        /// </summary>
        private void SearchDialogue(TreeNode ComNode, ref bool bDone)
        {
            byte[] nCommand = ((TreeNodeExt)ComNode.Tag).nData;

            if (nCommand.Length < 3)
                return;

            switch (nCommand[2])                // Still needs Textbox 2
            {
                case 187:                   // NeedsScan
                case 192:
                case 193:
                case 194:
                case 195:
                case 196:
                    bDone = true;
                    LocEventTree.SelectedNode = ComNode;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Depth-first search: nodes before FindNode are only passed through, and once FindNode is
        /// met, each later subnode is tested after its own subnodes. Meeting FindNode a second time
        /// means the wrap-around pass found nothing, so the search stops with a message.
        /// </summary>
        private void SearchForNode(TreeNode ComNode, TreeNode FindNode, ref bool bFound, ref bool bDone)
        {
            if (ComNode == FindNode)
            {
                if (!bFound)
                    bFound = true;
                else
                {
                    GlobalShared.PostStatus("No text found");
                    bDone = true;
                    return;
                }
            }

            // Recurse for all subnodes of each node (assuming command expects/handles dialogue strings in subnodes)
            for (int i = 0; i < ComNode.Nodes.Count && !bDone; ++i)
            {
                // Before FindNode is met, subnodes are searched only to reach it.
                if (!bFound)                // Recurse for new selected node
                    SearchForNode(ComNode.Nodes[i], FindNode, ref bFound, ref bDone);
                else
                {
                    // A subnode's own subnodes are searched before the subnode itself is tested.
                    SearchForNode(ComNode.Nodes[i], FindNode, ref bFound, ref bDone); // Recurse
                    if (!bDone)
                        SearchDialogue(ComNode.Nodes[i], ref bDone);
                }
            }
        }

        /// <summary>
        /// Moves the selection to the next dialogue command after the current one, wrapping to the
        /// start of the tree. Root nodes are never tested themselves, only their subnodes.
        /// </summary>
        private void OnFindText(Object sender, EventArgs e)           // Find next dialogue command (different command names so can't use global)
        {
            bool bFound = false;
            bool bDone = false;
            int i;

            if (LocEventTree.Nodes.Count == 0)
            {
                GlobalShared.PostStatus("No text to find.");
                return;
            }

            // With nothing selected, the search starts from the first root node.
            if (LocEventTree.SelectedNode == null)
                LocEventTree.SelectedNode = LocEventTree.Nodes[0];

            // First pass: finds the selection and searches what follows it.
            for (i = 0; i < LocEventTree.Nodes.Count; ++i)
                SearchForNode(LocEventTree.Nodes[i], LocEventTree.SelectedNode, ref bFound, ref bDone);

            // Second pass from the top, run only when nothing was found; reaching the selection
            // again ends it.
            for (i = 0; i < LocEventTree.Nodes.Count && !bDone; ++i)
                SearchForNode(LocEventTree.Nodes[i], LocEventTree.SelectedNode, ref bFound, ref bDone);

            // Calls the command change handler for the node now selected, even when the selection
            // did not move.
            OnChangeCommand(null, EventArgs.Empty);
        }
    }
}
