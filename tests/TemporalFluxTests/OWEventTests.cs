/*
 * Drives the overworld event editor against a generated test image, calling its private handlers
 * and fields by name through TestApp's F and Call. Each test opens overworld 1's event script from
 * the overworld properties panel, then works on the command tree the way a user would: it selects
 * nodes, sets the category, command, spin and combo inputs, and calls the update, new, label, key
 * and drag handlers. It then checks the node texts and the bytes each node carries. Later tests
 * write the script to memory, save and reopen the image, and check the stored record, the exit
 * block's pointers and the notes file kept beside the image.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FluxShared;
using GGRLib;
using Temporal_Flux;
using Xunit;
using static TestApp;

public class OWEventTests
{
	static TreeViewMS Tree(OWEventEditorForm Ed) { return (TreeViewMS)F(Ed, "OWEventTree"); }
	/// <summary>
	/// ComSpin and ComCombo are arrays of the editor's argument inputs, and i picks one by
	/// position; which position holds which argument depends on the command shown.
	/// </summary>
	static NumericUpDown Spin(OWEventEditorForm Ed, int i) { return ((NumericUpDown[])F(Ed, "ComSpin"))[i]; }
	static ComboBox Combo(OWEventEditorForm Ed, int i) { return ((FlatCombo[])F(Ed, "ComCombo"))[i]; }
	static string[] Texts(OWEventEditorForm Ed) { return Tree(Ed).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray(); }
	/// <summary>
	/// First throws if no top-level node starts with sStart, so a wrong prefix fails the test at
	/// the lookup and not at the assertion.
	/// </summary>
	static TreeNode Node(OWEventEditorForm Ed, string sStart) { return Tree(Ed).Nodes.Cast<TreeNode>().First(n => n.Text.StartsWith(sStart)); }
	/// <summary>
	/// Only a key-up is sent; the editor's shortcuts for delete, cut, copy and paste are reached
	/// through OnKeyUp.
	/// </summary>
	static void Key(OWEventEditorForm Ed, Keys nKeys) { Call(Ed, "OnKeyUp", new KeyEventArgs(nKeys)); }
	static TreeNode Select(OWEventEditorForm Ed, string sStart) { return Tree(Ed).SelectedNode = Node(Ed, sStart); }

	// The overworld panel's Events link on overworld 1, as a user opens it.
	static OWEventEditorForm OpenEvents(MDIForm MForm)
	{
		MForm.OWPropForm.OverworldCombo.SelectedIndex = 1;
		MForm.OWPropForm.EventsSpin.Value = 1;
		// OnEditEvents opens the editor as the active MDI child, and the caller casts that child
		// to OWEventEditorForm.
		Call(MForm.OWPropForm, "OnEditEvents");
		return (OWEventEditorForm)MForm.ActiveMdiChild;
	}

	/// <summary>
	/// Each offset advances by the length of the command before it: InitMemory at 0000 takes 1
	/// byte, SetPalette at 0001 takes 2, SetSpeed at 0003 takes 2, and the If at 0005 and the Goto
	/// at 0008 take 3 each, which puts End at 000B. An empty string is a separator node, and one
	/// follows the Goto and one follows End.
	/// </summary>
	static readonly string[] sScript = { "[0000] InitMemory", "[0001] SetPalette(05)", "[0003] SetSpeed(10)",
		"[0005] If(ObjectMem.05 == 00) Goto [000B]", "[0008] Goto [000B]", "", "[000B] End", "" };

	[Fact]
	public void OpenEventsShowsScriptAsCommandTree()
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom());
			OWEventEditorForm Ed = OpenEvents(MForm);
			Assert.Equal("Overworld Event Editor - 001", Ed.TabText);
			Assert.Equal(sScript, Texts(Ed));
			Select(Ed, "[0005]");
			// The variant combo shows the opcode 1C. Spin 1 holds the object memory offset 05, and
			// combo 4 holds the jump target.
			Assert.Equal(new object[] { "Comparison", "Comparison", "1C" }, new[] { Ed.CategoryCombo.SelectedItem, Ed.CommandCombo.SelectedItem, Ed.VariantCombo.SelectedItem });
			Assert.Equal(5, Spin(Ed, 1).Value);
			Assert.Equal("[000B]", Combo(Ed, 4).SelectedItem);
			Ed.Close();
		});
	}


	[Fact]
	public void EditCommandsLabelAndLink()
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom());
			OWEventEditorForm Ed = OpenEvents(MForm);
			// an argument
			Select(Ed, "[0003]");
			Assert.Equal("Set Speed", Ed.CommandCombo.SelectedItem);
			Spin(Ed, 0).Value = 0x20;
			Call(Ed, "OnUpdateCommand");
			// the category, then the variant through the Pause type
			Select(Ed, "[0001]");
			Ed.CategoryCombo.SelectedIndex = (int)OWComCat.Pause;
			Spin(Ed, 0).Value = 1;
			Combo(Ed, 1).SelectedIndex = 1;
			Call(Ed, "OnUpdateCommand");
			// a new command after the comparison, made Set Speed (command 2 of its category)
			Select(Ed, "[0005]");
			// The new node goes directly after the selected comparison. It starts as an End with
			// no offset and a separator after it, and that separator is gone once the node becomes
			// Set Speed.
			Call(Ed, "OnNewCommand");
			Assert.Equal(new[] { "End", "" }, Texts(Ed).Skip(4).Take(2));
			Ed.CategoryCombo.SelectedIndex = (int)OWComCat.SpriteMovement;
			Ed.CommandCombo.SelectedIndex = 2;
			Spin(Ed, 0).Value = 5;
			Call(Ed, "OnUpdateCommand");
			// labelled, and the goto linked to it
			Answer<Form>(MForm, Dlg => { ((PromptForm)Dlg).PromptText.Text = " mid "; Dlg.DialogResult = DialogResult.OK; });
			Call(Ed, "OnLabel");
			Select(Ed, "[0008]");
			Combo(Ed, 0).SelectedItem = "[mid]";
			Call(Ed, "OnUpdateCommand");
			Assert.Equal(new[] { "[0000] InitMemory", "[0001] Pause(1.000, Glo)", "[0003] SetSpeed(20)",
				"[0005] If(ObjectMem.05 == 00) Goto [000B]", "[mid]SetSpeed(05)", "[0008] Goto [mid]", "", "[000B] End", "" }, Texts(Ed));
			Assert.Equal(new byte[] { 0, 11, 0x32, 0x40 }, Data(Node(Ed, "[0001]")));
			Assert.Equal(new byte[] { 0, 16, 0x39, 0x05 }, Data(Node(Ed, "[mid]")));
			// a separator takes no label
			Tree(Ed).SelectedNode = Tree(Ed).Nodes.Cast<TreeNode>().First(n => n.Text == "");
			AnswerPrompt(MForm, "sep");
			Call(Ed, "OnLabel");
			// The separator count is still 2, so answering the prompt on a separator neither adds
			// a label nor changes the node.
			Assert.Equal(2, Texts(Ed).Count(s => s == ""));
			Ed.Close();
		});
	}

	// Bit Math on a plain address outside the tables is 0x14; Play Sound on type 2 takes its
	// opcode from the Type input.
	[Fact]
	public void UpdatePicksTheOpcodeFromItsInputs()
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom());
			OWEventEditorForm Ed = OpenEvents(MForm);
			Select(Ed, "[0003]");
			Ed.CategoryCombo.SelectedIndex = (int)OWComCat.BitMath;
			Spin(Ed, 1).Value = 128;
			Spin(Ed, 2).Value = 0x7E0002;
			Call(Ed, "OnUpdateCommand");
			// Byte 2 is the opcode, after the two leading bytes that every node's data carries.
			Assert.Equal(0x14, Data(Node(Ed, "[0003]"))[2]);
			Ed.Close();

			TestApp.Open(MForm, new TestRom(2));
			Ed = OpenEvents(MForm);
			Select(Ed, "[0003]");
			Ed.CategoryCombo.SelectedIndex = (int)OWComCat.Sound;
			Ed.CommandCombo.SelectedItem = "Play Sound";
			for (int i = 0; i < 6; i++)
				Spin(Ed, i).Value = i == 2 ? 0 : i + 1;
			Spin(Ed, 6).Value = 1;
			Call(Ed, "OnUpdateCommand");
			// Spins 0 to 5 hold 1, 2, 0, 4, 5, 6 and are written in that order after the opcode;
			// Type 1 in spin 6 selects 0x3C.
			Assert.Equal(new byte[] { 0x3C, 1, 2, 0, 4, 5, 6 }, Data(Node(Ed, "[0003]")).Skip(2));
			Ed.Close();
		});
	}

	[Fact]
	public void DeleteCutCopyPasteAndDragNodes()
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom());
			OWEventEditorForm Ed = OpenEvents(MForm);
			TreeViewMS EvTree = Tree(Ed);
			Select(Ed, "[0001]");
			Key(Ed, Keys.Delete);
			EvTree.SelectedNodes = new List<TreeNode> { Select(Ed, "[0003]"), Node(Ed, "[0005]") };
			// Paste puts nodes directly after the selected node. Cutting 0003 and 0005 and pasting
			// at End therefore places both, still in order, after End.
			Key(Ed, Keys.Control | Keys.X);
			Select(Ed, "[000B]");
			Key(Ed, Keys.Control | Keys.V);
			Select(Ed, "[0000]");
			Key(Ed, Keys.Control | Keys.C);
			Select(Ed, "[0008]");
			// The copied InitMemory lands after the Goto, so once the Goto is dragged away the two
			// InitMemory nodes sit next to each other.
			Key(Ed, Keys.Control | Keys.V);
			// drag the goto onto the End: it lands after it
			Ed.GetType().GetField("DragNode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Ed, Node(Ed, "[0008]"));
			TreeNode Target = Node(Ed, "[000B]");
			System.Drawing.Point At = EvTree.PointToScreen(new System.Drawing.Point(Target.Bounds.X + 2, Target.Bounds.Y + 2));
			DragEventArgs Drag = new DragEventArgs(null, 0, At.X, At.Y, DragDropEffects.Move, DragDropEffects.Move);
			Call(Ed, "OnDragOver", Drag, EvTree);
			Call(Ed, "OnDragDrop", Drag, EvTree);
			Assert.Equal(new[] { "[0000] InitMemory", "[0000] InitMemory", "", "[000B] End", "[0008] Goto [000B]",
				"[0003] SetSpeed(10)", "[0005] If(ObjectMem.05 == 00) Goto [000B]", "" }, Texts(Ed));
			// pasted nodes are copies with their own data
			Assert.NotSame(Data(EvTree.Nodes[0]), Data(EvTree.Nodes[1]));
			Assert.Equal(Data(EvTree.Nodes[0]), Data(EvTree.Nodes[1]));
			// a selection of more than 255 nodes is deleted whole
			for (int i = 0; i < 300; i++)
				EvTree.Nodes.Add(new TreeNode("") { Tag = new TreeNodeExt() });
			EvTree.SelectedNode = EvTree.Nodes[0];
			EvTree.SelectedNodes = EvTree.Nodes.Cast<TreeNode>().Skip(1).ToList();
			// The tree holds 8 + 300 = 308 nodes. With node 0 as the focused selection and the
			// other 307 in SelectedNodes, Delete removes all 307.
			Key(Ed, Keys.Delete);
			Assert.Equal(new[] { "[0000] InitMemory" }, Texts(Ed));
			Ed.Close();
		});
	}

	[Fact]
	public void WriteMemSaveAndReopenKeepScriptJumpsExitPointersAndComment()
	{
		TestApp.Run(MForm =>
		{
			string sFile = TestApp.Open(MForm, new TestRom());
			OWEventEditorForm Ed = OpenEvents(MForm);
			// SetPalette (2 bytes) becomes Set Object Coords (5 bytes): the commands after it move by 3
			Select(Ed, "[0001]");
			Ed.CategoryCombo.SelectedIndex = (int)OWComCat.ObjectCoords;
			Spin(Ed, 0).Value = 0x123;
			Call(Ed, "OnUpdateCommand");
			// a comment before the comparison
			Select(Ed, "[0003]");
			Call(Ed, "OnNewCommand");
			Ed.CategoryCombo.SelectedIndex = (int)OWComCat.Project;
			((TextBox)F(Ed, "ComText1")).Text = "check slot 5";
			// A Project comment node takes no offset and no bytes: in the saved record 39 10 is
			// followed directly by 1C. OnWriteMem copies the script to its save record, and
			// SaveROM writes the comment to OW001.Notes in the .proj folder.
			Call(Ed, "OnUpdateCommand");
			Call(Ed, "OnWriteMem");
			Ed.Close();
			MForm.SaveROM();
			Assert.True(File.Exists(sFile + ".proj/OW001.Notes"));

			Assert.True(MForm.LoadROM(sFile));
			SaveRecord Rec = GlobalState.SaveRec[2][1];
			// The comparison keeps 1C 05 06 while it moves from 0005 to 0008 and its target moves
			// from 000B to 000E, so both targets stay 6 past it.
			Assert.Equal(new byte[] { 0x00, 0x2C, 0x23, 0x01, 0, 0, 0x39, 0x10, 0x1C, 0x05, 0x06, 0x1A, 0x0D, 0x04, 0x52 }, Rec.nData.Take((int)Rec.nDataSize));
			// the exit block's event pointers follow SetSpeed and End
			Assert.Equal(new byte[] { 2, 0x06, 0x04, 0x0E, 0x04 }, GlobalState.SaveRec[3][1].nData.Skip(2560).Take(5));
			Ed = OpenEvents(MForm);
			Assert.Equal(new[] { "[0000] InitMemory", "[0001] SetObjCoords(x0123, y0000)", "[0006] SetSpeed(10)", "check slot 5",
				"[0008] If(ObjectMem.05 == 00) Goto [000E]", "[000B] Goto [000E]", "", "[000E] End", "" }, Texts(Ed));
			Ed.Close();
		});
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void NotesAreReadBackOnlyWhenWholeAndForTheirData(bool bDamaged)
	{
		TestApp.Run(MForm =>
		{
			string sFile = TestApp.Open(MForm, new TestRom());
			OESaveRecord Rec = (OESaveRecord)GlobalState.SaveRec[2][1];
			// Offset 3 is where SetSpeed starts in the test script.
			Rec.CommentAddrList.Add(3);
			Rec.CommentsList.Add("speed");
			Rec.bModified = true;
			MForm.SaveROM();
			if (bDamaged)
			{
				// cut inside the last comment
				using (FileStream Notes = File.Open(sFile + ".proj/OW001.Notes", FileMode.Open))
					Notes.SetLength(Notes.Length - 2);
			}
			else
			{
				// the script changes while its comments are dropped, so the old notes stay
				Assert.True(MForm.LoadROM(sFile));
				Rec = (OESaveRecord)GlobalState.SaveRec[2][1];
				Assert.Equal("speed", Rec.CommentsList.Single());
				Rec.CommentAddrList.Clear();
				Rec.CommentsList.Clear();
				// Byte 4 is SetSpeed's argument (InitMemory at 0, SetPalette at 1 to 2, SetSpeed
				// at 3 to 4). Changing it means the script's bytes no longer match the ones the
				// notes were written for.
				Rec.nData[4] = 0x11;
				Rec.bModified = true;
				MForm.SaveROM();
			}
			Assert.True(MForm.LoadROM(sFile));
			Rec = (OESaveRecord)GlobalState.SaveRec[2][1];
			Assert.Empty(Rec.CommentAddrList);
			Assert.Empty(Rec.CommentsList);
		});
	}

	[Fact]
	public void DecodeAllWritesEventAndCommandFiles()
	{
		TestApp.Run(MForm =>
		{
			TestApp.Open(MForm, new TestRom());
			OWEventEditorForm Ed = OpenEvents(MForm);
			// A fresh GUID-named folder keeps the decoded files apart from any earlier run.
			string sDir = Path.Combine(Path.GetTempPath(), "owdecode" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(sDir);
			// the file name picked in the save dialog only gives the folder
			Answer<Form>(MForm, Dlg =>
			{
				// The save dialog's name box and Save button are found by their shown text, and
				// the decode writes into that folder.
				Dlg.Controls.OfType<ComboBox>().First(c => c.Text == "(not used)").Text = Path.Combine(sDir, "any.txt");
				Dlg.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
			});
			((MenuItem)F(Ed, "menuItem2")).PerformClick();
			Ed.Close();
			// 8 script files and 83 per-opcode files are written.
			Assert.Equal(8, Directory.GetFiles(sDir, "OWEvents*.txt").Length);
			Assert.Equal(83, Directory.GetFiles(sDir, "OWEventCommand*.txt").Length);
			Assert.Contains("1C0506            [0005] If(ObjectMem.05 == 00) Goto [000B]\n1A0A04            [0008] Goto [000B]\n\n",
				File.ReadAllText(Path.Combine(sDir, "OWEvents001.txt")));
			// The End file has one line for each of the 8 event sets, whose index is formatted X3
			// (000 to 007), and each line is followed by a blank line.
			Assert.Equal(string.Concat(Enumerable.Range(0, 8).Select(i => i.ToString("X3") + " 52                [000B] End\n\n")),
				File.ReadAllText(Path.Combine(sDir, "OWEventCommand52.txt")));
			// the folder stays: a file dialog hangs opening a folder deleted since
			foreach (string sOut in Directory.GetFiles(sDir))
				File.Delete(sOut);
		});
	}

	[Fact]
	public void SelectLabelEndsWithALabelSelected()
	{
		TestApp.Run(MForm =>
		{
			GlobalState.sEventLabels.Add("[label]");
			SelectLabelForm Dlg = new SelectLabelForm();
			// The queued handler closes the dialog once it is shown, so ShowDialog returns and the
			// combo's state can be checked.
			Answer<Form>(MForm, Shown => Shown.Close());
			Dlg.ShowDialog();
			Assert.Equal(GlobalState.sEventLabels[0], Dlg.LabelCombo.SelectedItem);
			Assert.Equal(GlobalState.sEventLabels.Count, Dlg.LabelCombo.Items.Count);
		});
	}
}
