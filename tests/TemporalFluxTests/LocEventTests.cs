/*
 * Drives the location event editor end to end inside TestApp. A TestRom is opened, the editor is
 * reached through the location panel's Events link, and the tests work its tree and inputs the way
 * a user would, passing handler names to Call. The tree has objects at level 0, their function
 * slots at level 1 and commands below them; each command's caption starts with its bracketed
 * address. The tests cover decoding three rom types, editing commands, labels, links, promotion,
 * clipboard and drag, text search, writing back to the LocEvent save record, saving and reloading
 * the rom, dumping to text files, and when saved strings move.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FluxShared;
using GGRLib;
using Temporal_Flux;
using Xunit;
using static TestApp;

public class LocEventTests
{
	/// <summary>
	/// Spin, Combo and Text pick row i of the editor's argument controls. Which of Spin and Combo a
	/// row uses depends on the command's layout; see Input.
	/// </summary>
	static NumericUpDown Spin(LocEventEditorForm Ed, int i) { return ((FlatSpin[])F(Ed, "ComSpin"))[i]; }
	static ComboBox Combo(LocEventEditorForm Ed, int i) { return ((FlatCombo[])F(Ed, "ComCombo"))[i]; }
	static TextBox Text(LocEventEditorForm Ed, int i) { return ((TextBox[])F(Ed, "ComText"))[i]; }
	static string[] Texts(TreeNode Node) { return Node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray(); }
	/// <summary>
	/// Slot gives function slot nSlot of object nObj.
	/// </summary>
	static TreeNode Slot(LocEventEditorForm Ed, int nObj, int nSlot) { return Ed.LocEventTree.Nodes[nObj].Nodes[nSlot]; }

	/// <summary>
	/// Searches depth first for the first command node, level 2 or deeper, whose caption starts
	/// with sStart. A node's children are searched before its next sibling, and object and slot
	/// captions never match.
	/// </summary>
	static TreeNode Find(TreeNodeCollection Nodes, string sStart)
	{
		foreach (TreeNode Node in Nodes)
		{
			TreeNode Found = Node.Level > 1 && Node.Text.StartsWith(sStart) ? Node : Find(Node.Nodes, sStart);
			if (Found != null) return Found;
		}
		return null;
	}
	/// <summary>
	/// Selects the match and returns it, or null when nothing matches.
	/// </summary>
	static TreeNode Select(LocEventEditorForm Ed, string sStart) { return Ed.LocEventTree.SelectedNode = Find(Ed.LocEventTree.Nodes, sStart); }
	/// <summary>
	/// Sends a key-up with the given keys; the clipboard and delete shortcuts are reached this way
	/// here.
	/// </summary>
	static void Key(LocEventEditorForm Ed, Keys nKeys) { Call(Ed, "OnKeyUp", new KeyEventArgs(nKeys)); }

	// Sets input i, the combo or the spin the layout shows on that row.
	static void Input(LocEventEditorForm Ed, int i, int nValue)
	{
		// A row shows a combo only when that combo is on CommandPanel; otherwise the row's spin is
		// its input.
		if (((Panel)F(Ed, "CommandPanel")).Controls.Contains(Combo(Ed, i))) Combo(Ed, i).SelectedIndex = nValue;
		else Spin(Ed, i).Value = nValue;
	}
	static int Input(LocEventEditorForm Ed, int i)
	{
		return ((Panel)F(Ed, "CommandPanel")).Controls.Contains(Combo(Ed, i)) ? Combo(Ed, i).SelectedIndex : (int)Spin(Ed, i).Value;
	}

	// The Events link of the location panel, on location 0's event.
	static LocEventEditorForm OpenEvents(MDIForm MForm)
	{
		// Any open editor is closed first, so the one returned is new and reads the current record
		// data. Reopening after changing that data relies on this.
		foreach (LocEventEditorForm Old in MForm.DockMan.Documents.OfType<LocEventEditorForm>().ToList())
			Old.Close();
		// No active map and EventsSpin at 0 make the link open location 0's event.
		GlobalState.LocPropForm.ActiveMap = null;
		GlobalState.LocPropForm.EventsSpin.Value = 0;
		Call(GlobalState.LocPropForm, "OnEditEvents");
		return (LocEventEditorForm)MForm.ActiveMdiChild;
	}

	/// <summary>
	/// The comparison shows 0x7F0200 under the name KnownAddr gives it, so the expected text is
	/// built the same way.
	/// </summary>
	static string sIf { get { return "If(" + GlobalShared.KnownAddr(0x7F0200) + " == 05)"; } }

	/// <summary>
	/// nType picks a TestRom layout; in type 2 there is a single object and the scripts start at
	/// 0x24 instead of 0x41.
	/// </summary>
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void OpenEventsShowsObjectsSlotsCommandsAndText(byte nType)
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom(nType));
			LocEventEditorForm Ed = OpenEvents(MForm);
			Assert.Equal("Location Event Editor - 000", Ed.TabText);
			// Type 2 has one object and the others two.
			Assert.Equal(nType == 2 ? 1 : 2, Ed.LocEventTree.Nodes.Count);
			foreach (TreeNode Obj in Ed.LocEventTree.Nodes)
				Assert.Equal(GlobalState.sObjFunc, Texts(Obj).Select(s => s.Substring(7)));
			TreeNode Slot0 = Slot(Ed, 0, 0);
			string[] sStr = { Ed.StrRec.GetString(0), Ed.StrRec.GetString(1) };
			// The event reads two strings, and neither is empty.
			Assert.Equal(2, Ed.StrRec.Count);
			Assert.All(sStr, s => Assert.NotEmpty(s));
			Assert.StartsWith(nType == 2 ? "[0024] StringIndex(" : "[0041] StringIndex(", Slot0.Nodes[0].Text);
			if (nType == 2)
			{
				Assert.Equal(new[] { "[0028] " + sIf, "[002F] Goto [0033]", "[0031] Textbox(Auto, \"" + sStr[0] + "\")", "[0033] Return" }, Texts(Slot0).Skip(1));
				Assert.Equal(new[] { "[002D] Pause(0.500)   (0.125)" }, Texts(Slot0.Nodes[1]));
			}
			else
			{
				Assert.Equal(new[] { "[0045] " + sIf, "[004E] Goto [0052]", "[0050] Textbox(Bottom, \"" + sStr[1] + "\")", "[0052] Return" }, Texts(Slot0).Skip(1));
				Assert.Equal(new[] { "[004A] Textbox(Auto, \"" + sStr[0] + "\")", "[004C] Pause(0.500)   (0.125)" }, Texts(Slot0.Nodes[1]));
				// Data holds two bytes before the command's own bytes; the second of them is the
				// category.
				Assert.Equal(new byte[] { 0x04, (byte)LocComCat.Comparison, 0x12, 0x00, 0x05, 0x00, 0x05 }, Data(Slot0.Nodes[1]));
				Assert.Equal(new[] { "[0053] CallObjFunc(Obj01, Activate, 02, cont)", "[0056] " + OpcodeDisplay.DisplayMusic(new byte[] { 0, 5 }, 0, "SoundCmd(PlaySong, ") + ")", "[005A] Return" }, Texts(Slot(Ed, 0, 1)));
				// Object 1's slot 1 starts at the same 0x53 as object 0's slot 1, so it is shown
				// as a link instead of a second copy.
				Assert.Equal(new[] { "Link to [0053]" }, Texts(Slot(Ed, 1, 1)));
				// a text command opens in its category
				Select(Ed, "[0050]");
				// Selecting a text command fills the category, command and variant combos, and
				// text box 0 gets its string.
				Assert.Equal(new object[] { "Text", "Textbox", "C2" }, new[] { Ed.CategoryCombo.SelectedItem, Ed.CommandCombo.SelectedItem, Ed.VariantCombo.SelectedItem });
				Assert.Equal(sStr[1], Text(Ed, 0).Text);

				// An undocumented command keeps its own bytes to the end of its script, and the
				// scripts after it are still read.
				byte[] nData = GlobalState.SaveRec[(int)RecType.LocEvent][0].nData;
				nData[0x56] = 0x88;
				nData[0x57] = 0x10;
				// Reopening decodes the changed data: the raw node keeps 0x56 to 0x5A, through the
				// Return, and object 1's slot 0 is still read from 0x5B.
				Ed = OpenEvents(MForm);
				Assert.Equal(new byte[] { 0x88, 0x10, 0x05, 0x00, 0x00 }, Data(Find(Ed.LocEventTree.Nodes, "[0056]")).Skip(2));
				Assert.Equal(new[] { "[005B] Facing", "[005D] Return" }, Texts(Slot(Ed, 1, 0)).Select(s => s.Substring(0, 13)));
			}
			Ed.Close();
		});
	}

	[Fact]
	public void ChangeAddLabelLinkPromoteAndFindText()
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom());
			LocEventEditorForm Ed = OpenEvents(MForm);
			// an argument
			Select(Ed, "[004C]");
			// Pause's input is its raw value: 8 shows as 0.500, so 0x10 becomes 1.000 after the
			// update.
			Assert.Equal(new object[] { "Pause", "Pause", "AD", 8m }, new[] { Ed.CategoryCombo.SelectedItem, Ed.CommandCombo.SelectedItem, Ed.VariantCombo.SelectedItem, Spin(Ed, 0).Value });
			Spin(Ed, 0).Value = 0x10;
			// OnUpdateCommand writes the current inputs into the selected node.
			Call(Ed, "OnUpdateCommand");
			// the command and its variant
			Select(Ed, "[005B]");
			Assert.Equal(2, Combo(Ed, 0).SelectedIndex);
			Ed.CommandCombo.SelectedItem = "Face Object";
			Ed.VariantCombo.SelectedItem = "A9";
			Spin(Ed, 0).Value = 3;
			// Face Object with variant A9 and input 3 stores 06, which shows as PC03.
			Call(Ed, "OnUpdateCommand");
			// the category
			Select(Ed, "[0056]");
			Assert.Equal(new[] { 0, 5 }, new[] { Combo(Ed, 0).SelectedIndex, Combo(Ed, 1).SelectedIndex });
			Ed.CategoryCombo.SelectedIndex = (int)LocComCat.Pause;
			Spin(Ed, 0).Value = 8;
			// Switching the category of the sound command at 0x56 turns it into a pause of 8,
			// shown as 0.500.
			Call(Ed, "OnUpdateCommand");
			// the text
			Select(Ed, "[0050]");
			Combo(Ed, 0).SelectedIndex = 0;
			Text(Ed, 0).Text = "SEE YOU";
			// Combo 0 at 0 picks Auto placement. The node keeps string index 1, and that string is
			// replaced in StrRec.
			Call(Ed, "OnUpdateCommand");
			Assert.Equal(new[] { "[004C] Pause(1.000)   (0.250)", "[005B] Facing(PC03)", "[0056] Pause(0.500)   (0.125)", "[0050] Textbox(Auto, \"SEE YOU\")" },
				new[] { "[004C]", "[005B]", "[0056]", "[0050]" }.Select(s => Find(Ed.LocEventTree.Nodes, s).Text));
			Assert.Equal(new byte[] { 0, (byte)LocComCat.Facing, 0xA9, 0x06 }, Data(Find(Ed.LocEventTree.Nodes, "[005B]")));
			Assert.Equal(new byte[] { 0, (byte)LocComCat.Text, 0xBB, 0x01 }, Data(Find(Ed.LocEventTree.Nodes, "[0050]")));
			Assert.Equal("SEE YOU", Ed.StrRec.GetString(1));
			// a new command after the last, made a goto to a label
			Select(Ed, "[0052]");
			// A new command goes after the selected Return and is the node the following updates
			// change; combo 0 offers addresses as goto targets.
			Call(Ed, "OnNewCommand");
			Ed.CategoryCombo.SelectedIndex = (int)LocComCat.Goto;
			Combo(Ed, 0).SelectedItem = "[0045]";
			Call(Ed, "OnUpdateCommand");
			Select(Ed, "[0041]");
			// The answer is set up before the handler that opens the dialog. The label is typed
			// with spaces around it, and its node's caption then starts with [top].
			Answer<PromptForm>(MForm, Dlg => { Dlg.PromptText.Text = " top "; Dlg.DialogResult = DialogResult.OK; });
			Call(Ed, "OnLabel");
			Ed.LocEventTree.SelectedNode = Slot(Ed, 0, 2);
			// The label is added to the dialog's list if it is not there, then chosen.
			Answer<SelectLabelForm>(MForm, Dlg => { if (!Dlg.LabelCombo.Items.Contains("[top]")) Dlg.LabelCombo.Items.Add("[top]"); Dlg.LabelCombo.SelectedItem = "[top]"; Dlg.DialogResult = DialogResult.OK; });
			Call(Ed, "OnLinkFunctions");
			// the textbox out of the if-block
			Select(Ed, "[004A]");
			// Promote moves the textbox out of the if-block to just after it, leaving only the
			// pause inside.
			Call(Ed, "OnPromote");
			TreeNode Slot0 = Slot(Ed, 0, 0);
			// Captions are cut at the first space, except for the new goto, whose caption starts
			// with Goto.
			Assert.Equal(new[] { "[top]", "[0045]", "[004A]", "[004E]", "[0050]", "[0052]", "Goto [0045]" }, Texts(Slot0).Select(s => s.Split(' ')[0] == "Goto" ? s : s.Split(' ')[0]));
			Assert.Equal(new[] { "[004C] Pause(1.000)   (0.250)" }, Texts(Slot0.Nodes[1]));
			Assert.Equal(new[] { "Link to [top]" }, Texts(Slot(Ed, 0, 2)));
			// the next text command, twice
			Ed.LocEventTree.SelectedNode = Slot0;
			// Each call moves the selection on to the next text command after the current node.
			Call(Ed, "OnFindText");
			Assert.StartsWith("[004A]", Ed.LocEventTree.SelectedNode.Text);
			Call(Ed, "OnFindText");
			Assert.StartsWith("[0050]", Ed.LocEventTree.SelectedNode.Text);
			// and round again, past a slot of more than 255 commands
			for (int i = 0; i < 300; i++)
				Slot(Ed, 1, 2).Nodes.Add(new TreeNode("[0000] Pause") { Tag = new TreeNodeExt { nData = new byte[] { 0, (byte)LocComCat.Pause, 0xAD, 0x08 } } });
			Call(Ed, "OnFindText");
			Assert.StartsWith("[004A]", Ed.LocEventTree.SelectedNode.Text);
			Ed.Close();
		});
	}

	[Fact]
	public void DeleteCutCopyPasteAndDragNodes()
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom());
			LocEventEditorForm Ed = OpenEvents(MForm);
			Ed.OnExpandAll(null, EventArgs.Empty);
			TreeNode Slot0 = Slot(Ed, 0, 0);
			// a copy of an if-block's command after the last command
			Select(Ed, "[004A]");
			// Ctrl+C on a command inside the if-block and Ctrl+V on the last command put a copy
			// after that Return.
			Key(Ed, Keys.Control | Keys.C);
			Select(Ed, "[0052]");
			Key(Ed, Keys.Control | Keys.V);
			// a slot stays, a command goes
			Ed.LocEventTree.SelectedNode = Slot0;
			Key(Ed, Keys.Delete);
			Select(Ed, "[0050]");
			Key(Ed, Keys.Delete);
			// the goto cut, pasted into object 1
			Select(Ed, "[004E]");
			Key(Ed, Keys.Control | Keys.X);
			Select(Ed, "[005D]");
			Key(Ed, Keys.Control | Keys.V);
			Assert.Equal(new[] { "[0041]", "[0045]", "[0052]", "[004A]" }, Texts(Slot0).Select(s => s.Substring(0, 6)));
			// The pasted copy has its own Tag, not a second reference to the original's data.
			Assert.NotSame(Find(Slot0.Nodes[1].Nodes, "[004A]").Tag, Slot0.Nodes[3].Tag);
			Assert.Equal(new[] { "[005B]", "[005D]", "[004E]" }, Texts(Slot(Ed, 1, 0)).Select(s => s.Substring(0, 6)));
			// Object 0 still has all 16 slots after Delete was pressed on a slot.
			Assert.Equal(16, Ed.LocEventTree.Nodes[0].Nodes.Count);
			// the string index dragged onto the return
			Ed.GetType().GetField("DragNode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Ed, Slot0.Nodes[0]);
			TreeNode Target = Slot0.Nodes[2];
			// The drop point is two pixels inside the Return's bounds, turned into screen
			// coordinates, which is what DragEventArgs carries.
			System.Drawing.Point At = Ed.LocEventTree.PointToScreen(new System.Drawing.Point(Target.Bounds.X + 2, Target.Bounds.Y + 2));
			DragEventArgs Drag = new DragEventArgs(null, 0, At.X, At.Y, DragDropEffects.Move, DragDropEffects.Move);
			Call(Ed, "OnDragOver", Drag);
			Call(Ed, "OnDragDrop", Drag);
			// Dropped on the Return, the string index moves to just after it.
			Assert.Equal(new[] { "[0045]", "[0052]", "[0041]", "[004A]" }, Texts(Slot0).Select(s => s.Substring(0, 6)));
			// a deleted object leaves the count
			Ed.LocEventTree.SelectedNode = Ed.LocEventTree.Nodes[1];
			Key(Ed, Keys.Delete);
			Call(Ed, "OnWriteMem");
			// Byte 0 of the written record is the object count, 2 before and 1 after object 1 is
			// deleted.
			Assert.Equal(1, GlobalState.SaveRec[(int)RecType.LocEvent][0].nData[0]);
			Ed.Close();
		});
	}

	[Fact]
	public void WriteMemSaveAndReopenKeepsCommandsStringsAndComments()
	{
		TestApp.Run(MForm =>
		{
			// Open returns the rom's file path, which is used to reload it after saving.
			string sFile = TestApp.Open(MForm, new TestRom());
			LocEventEditorForm Ed = OpenEvents(MForm);
			string sIndex = Select(Ed, "[0041]").Text, sHello = Ed.StrRec.GetString(0);
			Call(Ed, "OnNewCommand");
			Ed.CategoryCombo.SelectedIndex = (int)LocComCat.Project;
			Text(Ed, 0).Text = "a note";
			// A Project command holds a note: its text is the node's whole caption, with no
			// address.
			Call(Ed, "OnUpdateCommand");
			Select(Ed, "[004C]");
			Spin(Ed, 0).Value = 0x20;
			Call(Ed, "OnUpdateCommand");
			Select(Ed, "[0050]");
			Text(Ed, 0).Text = "SEE YOU LATER";
			Call(Ed, "OnUpdateCommand");
			Call(Ed, "OnWriteMem");
			Ed.Close();
			// OnWriteMem puts the tree into the save record, and SaveROM then writes the rom file
			// that LoadROM reads back.
			MForm.SaveROM();

			Assert.True(MForm.LoadROM(sFile));
			Ed = OpenEvents(MForm);
			TreeNode Slot0 = Slot(Ed, 0, 0);
			// the longer strings moved: the string index points to them
			Assert.NotEqual(sIndex, Slot0.Nodes[0].Text);
			Assert.Equal(new[] { "a note", "[0045] " + sIf, "[004E] Goto [0052]", "[0050] Textbox(Bottom, \"SEE YOU LATER\")", "[0052] Return" }, Texts(Slot0).Skip(1));
			// 0x20 shows as 2.000. The if-block is now slot child 2 because the note sits before
			// it.
			Assert.Equal(new[] { "[004A] Textbox(Auto, \"" + sHello + "\")", "[004C] Pause(2.000)   (0.500)" }, Texts(Slot0.Nodes[2]));
			Ed.Close();
		});
	}

	// A link puts the label's address, counted from the header start, into its slot's pointer.
	[Theory]
	[InlineData(0, "[0045]", 1)]
	[InlineData(2, "[0028]", 4)]
	public void LinkSetsTheSlotPointer(byte nType, string sLabel, int nHeader)
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom(nType));
			LocEventEditorForm Ed = OpenEvents(MForm);
			Ed.LocEventTree.SelectedNode = Slot(Ed, 0, 2);
			Answer<SelectLabelForm>(MForm, Dlg => { if (!Dlg.LabelCombo.Items.Contains(sLabel)) Dlg.LabelCombo.Items.Add(sLabel); Dlg.LabelCombo.SelectedItem = sLabel; Dlg.DialogResult = DialogResult.OK; });
			Call(Ed, "OnLinkFunctions");
			Call(Ed, "OnWriteMem");
			byte[] nData = GlobalState.SaveRec[(int)RecType.LocEvent][0].nData;
			// The header is 1 byte (the object count) for type 0 and 4 bytes for type 2.
			Assert.Equal(nType == 2 ? new byte[] { 0x0D, 0x0A, 1, 0 } : new byte[] { 2 }, nData.Take(nHeader));
			// The word at header + 4 holds the label's address minus the header length: 0x45 - 1 =
			// 0x44, or 0x28 - 4 = 0x24.
			Assert.Equal(Convert.ToInt32(sLabel.Substring(1, 4), 16) - nHeader, PSVRender.SNES.GetShort(nData, nHeader + 4));
			Ed.Close();
		});
	}

	[Theory]
	[InlineData(0, "[0041] Startup / Idle", "[0045] If(")]
	[InlineData(2, "[0024] Startup / Idle", "[0028] If(")]
	public void DecodeAllWritesLocationAndCommandFiles(byte nType, string sSlot, string sCom)
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom(nType));
			// an undocumented command ends only its own range
			if (nType == 0)
				Array.Copy(new byte[] { 0x88, 0x10 }, 0, GlobalState.SaveRec[(int)RecType.LocEvent][0].nData, 0x56, 2);
			LocEventEditorForm Ed = OpenEvents(MForm);
			// A fresh temporary folder keeps each run's output files apart.
			string sDir = Path.Combine(Path.GetTempPath(), "locev" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(sDir);
			((SaveFileDialog)F(Ed, "SaveFileDlg")).FileName = Path.Combine(sDir, "(not used)");
			// Answer clicks the accept button of the form the dump shows.
			Answer<Form>(MForm, Dlg => ((IButtonControl)Dlg.AcceptButton).PerformClick());
			Call(Ed, "OnDecodeAll");
			string sLoc = File.ReadAllText(Path.Combine(sDir, "LocEvents000.txt"));
			Assert.Contains(sSlot, sLoc);
			Assert.Contains(sCom, sLoc);
			Assert.Contains(nType == 0 ? "[005B] Facing" : "[0033] Return", sLoc);
			// EventCommandAD.txt gathers the uses of variant AD, the pause.
			Assert.Contains("1FF ", File.ReadAllText(Path.Combine(sDir, "EventCommandAD.txt")));
			// the folder stays: the file dialog opens there next time
			foreach (string sOut in Directory.GetFiles(sDir))
				File.Delete(sOut);

			// A range that runs past the event's data ends there, and the dump goes on.
			GlobalState.SaveRec[(int)RecType.LocEvent][0].nDataSize -= 6;
			Answer<Form>(MForm, Dlg => ((IButtonControl)Dlg.AcceptButton).PerformClick());
			Call(Ed, "OnDecodeAll");
			GlobalState.SaveRec[(int)RecType.LocEvent][0].nDataSize += 6;
			Assert.Equal("Events decoded to file", ((StatusBarPanel)F(MForm, "MainStatus")).Text);
			Assert.Contains("1FF ", File.ReadAllText(Path.Combine(sDir, "EventCommandAD.txt")));
			foreach (string sOut in Directory.GetFiles(sDir))
				File.Delete(sOut);

			// An event file that can't be made stops the dump with a message; the files so far
			// are closed, and the cursor comes back.
			Directory.CreateDirectory(Path.Combine(sDir, "LocEvents001.txt"));
			Answer<Form>(MForm, Dlg => ((IButtonControl)Dlg.AcceptButton).PerformClick());
			Call(Ed, "OnDecodeAll");
			Assert.StartsWith("Error - Cannot write ", ((StatusBarPanel)F(MForm, "MainStatus")).Text);
			// Event 000's lines reached the AD file before the failure.
			Assert.Contains("000 ", File.ReadAllText(Path.Combine(sDir, "EventCommandAD.txt")));
			Assert.Equal(Cursors.Default, Ed.Cursor);
			Directory.Delete(Path.Combine(sDir, "LocEvents001.txt"));
			foreach (string sOut in Directory.GetFiles(sDir))
				File.Delete(sOut);
			Ed.Close();
		});
	}

	// category, command, variant, inputs by row, data text, the node's data after Update
	[Theory]
	[InlineData(LocComCat.ChangeLocation, 0, "DC", new[] { 0x105, 3, 4, 5 }, "", new byte[] { 0, 5, 0xDC, 0x05, 0x07, 0x04, 0x05 })]
	[InlineData(LocComCat.Comparison, 3, "13", new[] { 0x7F0204, 0x1234, 3 }, "", new byte[] { 4, 11, 0x13, 0x02, 0x34, 0x12, 0x03, 0x00 })]
	[InlineData(LocComCat.ObjectFunction, 1, "05", new[] { 3, 2, 4 }, "", new byte[] { 0, 20, 0x05, 0x06, 0x42 })]
	[InlineData(LocComCat.SpriteMovement, 7, "9A", new[] { 0x120, 0x30, 7 }, "", new byte[] { 0, 30, 0x9A, 0x12, 0x03, 0x07 })]
	[InlineData(LocComCat.Assignment, 5, "4B", new[] { 0x7E1234, 0xBEEF }, "", new byte[] { 0, 1, 0x4B, 0x34, 0x12, 0x7E, 0xEF, 0xBE })]
	[InlineData(LocComCat.Text, 3, "BB", new[] { 1, 1, 2, 1, 1 }, "BYE", new byte[] { 0, 31, 0xC3, 0x01, 0x06 })]
	[InlineData(LocComCat.Sound, 0, "EC", new[] { 4, 0x10, 0x20 }, "", new byte[] { 0, 27, 0xEC, 0x82, 0x10, 0x20 })]
	[InlineData(LocComCat.Sound, 0, "EC", new[] { 11, 0x10, 0x20 }, "", new byte[] { 0, 27, 0xEB, 0x10, 0x20 })]
	[InlineData(LocComCat.Mode7, 1, "FF", new[] { 1, 0, 7, 1, 2, 3 }, "", new byte[] { 0, 18, 0xFF, 0x97, 1, 2, 3 })]
	[InlineData(LocComCat.MemCpy, 1, "88", new[] { 0x80, 0x11 }, "01 02 03", new byte[] { 0, 17, 0x88, 0x80, 0x05, 0x11, 1, 2, 3 })]
	[InlineData(LocComCat.SceneManip, 1, "2E", new[] { 1, 2, 3, 4, 5, 6, 7 }, "", new byte[] { 0, 26, 0x2E, 0x55, 3, 4, 0x56, 7 })]
	public void UpdateWritesOperandsAndReadsThemBack(LocComCat nCat, int nCom, string sVariant, int[] nInputs, string sText, byte[] nData)
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom());
			LocEventEditorForm Ed = OpenEvents(MForm);
			// The Return at 0x52 is turned into each command in turn.
			TreeNode Node = Select(Ed, "[0052]");
			Ed.CategoryCombo.SelectedIndex = (int)nCat;
			Ed.CommandCombo.SelectedIndex = nCom;
			Ed.VariantCombo.SelectedItem = sVariant;
			// Inputs go through Input, so each row uses the control its layout shows.
			for (int i = 0; i < nInputs.Length; i++)
				Input(Ed, i, nInputs[i]);
			if (sText != "") Text(Ed, 0).Text = sText;
			Call(Ed, "OnUpdateCommand");
			// Operands are stored little-endian: Assignment's 0x7E1234 becomes 34 12 7E and 0xBEEF
			// becomes EF BE. MemCpy's count is the list length plus 2, so three bytes give 05.
			Assert.Equal(nData, Data(Node));
			Select(Ed, "[0041]");
			Ed.LocEventTree.SelectedNode = Node;
			// Leaving the node and coming back reloads the inputs from its bytes, and they must
			// read the same values.
			Assert.Equal(nInputs, Enumerable.Range(0, nInputs.Length).Select(i => Input(Ed, i)));
			Assert.Equal(sText, Text(Ed, 0).Text);
			Ed.Close();
		});
	}

	// A copy list of 252 bytes (count 254) is shown whole.
	[Fact]
	public void LongMemCpyIsShown()
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom());
			LocEventEditorForm Ed = OpenEvents(MForm);
			TreeNode Node = Select(Ed, "[0052]");
			Ed.CategoryCombo.SelectedIndex = (int)LocComCat.MemCpy;
			Ed.CommandCombo.SelectedIndex = 1;
			Ed.VariantCombo.SelectedItem = "88";
			Input(Ed, 0, 0x80);
			Input(Ed, 1, 0x11);
			Text(Ed, 0).Text = string.Join(" ", Enumerable.Repeat("01", 252));
			Call(Ed, "OnUpdateCommand");
			// 252 bytes give a count of 254, stored in byte 4 of the node data.
			Assert.Equal(254, Data(Node)[4]);
			// The caption holds every byte: the first, then 251 more, each after a comma.
			Assert.EndsWith(string.Concat(Enumerable.Repeat(", 01", 251)) + " })", Node.Text);
			Ed.Close();
		});
	}

	// The strings of an event another event reads too move; unshared ones that fit stay.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SavedStringsStayInPlaceUnlessShared(bool bShared)
	{
		TestApp.Run(MForm =>
		{
			TestRom Rom = new TestRom();
			if (bShared)
				Array.Copy(Rom.Data, Rom.Addr(RomAddr.LocEvent), Rom.Data, Rom.Addr(RomAddr.LocEvent) + 3, 3);
			string sFile = TestApp.Open(MForm, Rom);
			LESaveRecord Rec = (LESaveRecord)GlobalState.SaveRec[(int)RecType.LocEvent][0];
			// The old string table address is kept, to tell afterwards whether the strings moved.
			uint nTable = Rec.nBaseStringPointer;
			string sHello = Rec.StrRec.GetString(0);
			LocEventEditorForm Ed = OpenEvents(MForm);
			Select(Ed, "[004A]");
			// HI is shorter than the old string, so when unshared it fits where it was.
			Text(Ed, 0).Text = "HI";
			Call(Ed, "OnUpdateCommand");
			Call(Ed, "OnWriteMem");
			Ed.Close();
			MForm.SaveROM();

			Assert.True(MForm.LoadROM(sFile));
			Rec = (LESaveRecord)GlobalState.SaveRec[(int)RecType.LocEvent][0];
			Assert.Equal("HI", Rec.StrRec.GetString(0));
			// When shared, the string table moves and event 1 keeps the old first string. When
			// unshared, event 1's first string reads empty.
			Assert.Equal(bShared, Rec.nBaseStringPointer != nTable);
			Assert.Equal(bShared ? sHello : "", ((LESaveRecord)GlobalState.SaveRec[(int)RecType.LocEvent][1]).StrRec.GetString(0));
		});
	}
}
