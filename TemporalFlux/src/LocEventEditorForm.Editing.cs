/*
 * Designer part and command editing of the location event editor. The tree holds one node per
 * object, its sixteen function slots and their commands (an if-block's body nested under it).
 * Selecting a command fills the category, command and variant combos (OnEditCommand); the
 * variant is the opcode, and OnChangeCommand lays out the inputs of that opcode from the pooled
 * labels, spins, combos and text boxes, filling them from the node when the node holds that
 * opcode. Most layouts come from a field list per opcode (ComFields) that reads and writes the
 * operand bytes the way OpcodeDisplay shows them; the commands with variable sizes, modes or
 * strings have their own branches. OnUpdateCommand writes the inputs back into the node.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using GGRLib;
using FluxShared;
using PSVRender;

namespace Temporal_Flux
{
	internal partial class LocEventEditorForm : DockContent
	{
		// Textbox opcodes by type (text, decimal) and position (auto, top, bottom)
		private static readonly byte[] nTextOps = { 0xBB, 0xC1, 0xC2, 0xC0, 0xC3, 0xC4 };
		// EC sub-commands of the sound modes 0..10; mode 11 is opcode EB
		private static readonly byte[] nSoundSub = { 0x11, 0x14, 0x18, 0x19, 0x82, 0x83, 0x85, 0x86, 0x88, 0xF0, 0xF2 };
		// Spin field kinds and their largest values
		private const string sSpinKinds = "bowlmMxXnhu";
		/// <summary>
		/// Each entry is the largest value of the spin kind at the same position in sSpinKinds,
		/// worked out from how GetField decodes the bytes: m is 0x7F0200 + 2 * 0xFF = 0x7F03FE, o
		/// is 0xFF &gt;&gt; 1 = 0x7F, x is 0xFF * 16 = 0xFF0, X is 0xFFFF / 16 = 0xFFF and u is
		/// 0xFFFF &gt;&gt; 9 = 0x7F. AddFields finds the maximum by the kind's index in that
		/// string, so both lists must change together.
		/// </summary>
		private static readonly uint[] nKindMax = { 0xFF, 0x7F, 0xFFFF, 0xFFFFFF, 0x7F03FE, 0x7FFFFF, 0xFF0, 0xFFF, 0xF, 0xF, 0x7F };

		#region Designer
		/// <summary>
		/// Designer layout. The tree's AfterSelect runs OnEditCommand, its drag events move nodes
		/// and KeyUp deletes, cuts, copies and pastes; the three combos feed OnChangeCategory,
		/// OnChangeCommand and OnChangeVariant.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.LocEventTree = new GGRLib.TreeViewMS();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.ExpandAllBtn = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.LinkBtn = new System.Windows.Forms.Button();
			this.VariantCombo = new GGRLib.FlatCombo();
			this.label2 = new System.Windows.Forms.Label();
			this.CommandCombo = new GGRLib.FlatCombo();
			this.label1 = new System.Windows.Forms.Label();
			this.CategoryCombo = new GGRLib.FlatCombo();
			this.label14 = new System.Windows.Forms.Label();
			this.button5 = new System.Windows.Forms.Button();
			this.button6 = new System.Windows.Forms.Button();
			this.CategoryPanel = new System.Windows.Forms.Panel();
			this.CommandPanel = new System.Windows.Forms.Panel();
			this.mnuLocEvent = new System.Windows.Forms.MainMenu(this.components);
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.SaveFileDlg = new System.Windows.Forms.SaveFileDialog();
			this.button7 = new System.Windows.Forms.Button();
			this.button8 = new System.Windows.Forms.Button();
			this.CategoryPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// LocEventTree
			// 
			this.LocEventTree.AllowDrop = true;
			this.LocEventTree.FullRowSelect = true;
			this.LocEventTree.HotTracking = true;
			this.LocEventTree.Location = new System.Drawing.Point(169, 3);
			this.LocEventTree.Name = "LocEventTree";
			this.LocEventTree.SelectedNodes = new System.Collections.Generic.List<System.Windows.Forms.TreeNode>();
			this.LocEventTree.Size = new System.Drawing.Size(246, 280);
			this.LocEventTree.TabIndex = 0;
			this.LocEventTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
			this.LocEventTree.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
			this.LocEventTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnEditCommand);
			this.LocEventTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
			this.LocEventTree.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
			this.LocEventTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.OnDrag);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(8, 3);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 1;
			this.button2.Text = "Command";
			this.button2.Click += new System.EventHandler(this.OnNewCommand);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(85, 3);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(75, 23);
			this.button3.TabIndex = 2;
			this.button3.Text = "Label";
			this.button3.Click += new System.EventHandler(this.OnLabel);
			// 
			// button5
			// 
			this.button5.Location = new System.Drawing.Point(8, 28);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(75, 23);
			this.button5.TabIndex = 3;
			this.button5.Text = "Update";
			this.button5.Click += new System.EventHandler(this.OnUpdateCommand);
			// 
			// button6
			// 
			this.button6.Location = new System.Drawing.Point(85, 28);
			this.button6.Name = "button6";
			this.button6.Size = new System.Drawing.Size(75, 23);
			this.button6.TabIndex = 4;
			this.button6.Text = "Write Mem.";
			this.button6.Click += new System.EventHandler(this.OnWriteMem);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(8, 53);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 5;
			this.button1.Text = "Object";
			this.button1.Click += new System.EventHandler(this.OnNewObject);
			// 
			// button8
			// 
			this.button8.Location = new System.Drawing.Point(85, 53);
			this.button8.Name = "button8";
			this.button8.Size = new System.Drawing.Size(75, 23);
			this.button8.TabIndex = 6;
			this.button8.Text = "Delete";
			this.button8.Click += new System.EventHandler(this.OnDeleteNodes);
			// 
			// LinkBtn
			// 
			this.LinkBtn.Location = new System.Drawing.Point(8, 78);
			this.LinkBtn.Name = "LinkBtn";
			this.LinkBtn.Size = new System.Drawing.Size(75, 23);
			this.LinkBtn.TabIndex = 7;
			this.LinkBtn.Text = "Link";
			this.LinkBtn.Click += new System.EventHandler(this.OnLinkFunctions);
			// 
			// button4
			// 
			this.button4.Location = new System.Drawing.Point(85, 78);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(75, 23);
			this.button4.TabIndex = 8;
			this.button4.Text = "Promote";
			this.button4.Click += new System.EventHandler(this.OnPromote);
			// 
			// button7
			// 
			this.button7.Location = new System.Drawing.Point(8, 103);
			this.button7.Name = "button7";
			this.button7.Size = new System.Drawing.Size(75, 23);
			this.button7.TabIndex = 9;
			this.button7.Text = "Find Text";
			this.button7.Click += new System.EventHandler(this.OnFindText);
			// 
			// ExpandAllBtn
			// 
			this.ExpandAllBtn.Location = new System.Drawing.Point(85, 103);
			this.ExpandAllBtn.Name = "ExpandAllBtn";
			this.ExpandAllBtn.Size = new System.Drawing.Size(75, 23);
			this.ExpandAllBtn.TabIndex = 10;
			this.ExpandAllBtn.Text = "Expand All";
			this.ExpandAllBtn.Click += new System.EventHandler(this.OnExpandAll);
			// 
			// label14
			// 
			this.label14.BackColor = System.Drawing.SystemColors.Window;
			this.label14.Location = new System.Drawing.Point(0, 0);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(78, 17);
			this.label14.TabIndex = 70;
			this.label14.Text = "Category";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// CategoryCombo
			// 
			this.CategoryCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CategoryCombo.DropDownWidth = 350;
			this.CategoryCombo.ItemHeight = 13;
			this.CategoryCombo.Location = new System.Drawing.Point(78, -2);
			this.CategoryCombo.Name = "CategoryCombo";
			this.CategoryCombo.Size = new System.Drawing.Size(85, 21);
			this.CategoryCombo.TabIndex = 71;
			this.CategoryCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeCategory);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(0, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(78, 17);
			this.label1.TabIndex = 72;
			this.label1.Text = "Command";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// CommandCombo
			// 
			this.CommandCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CommandCombo.DropDownWidth = 350;
			this.CommandCombo.ItemHeight = 13;
			this.CommandCombo.Location = new System.Drawing.Point(78, 17);
			this.CommandCombo.Name = "CommandCombo";
			this.CommandCombo.Size = new System.Drawing.Size(85, 21);
			this.CommandCombo.TabIndex = 73;
			this.CommandCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeCommand);
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Location = new System.Drawing.Point(0, 38);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(78, 17);
			this.label2.TabIndex = 74;
			this.label2.Text = "Variant";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// VariantCombo
			// 
			this.VariantCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.VariantCombo.DropDownWidth = 350;
			this.VariantCombo.ItemHeight = 13;
			this.VariantCombo.Location = new System.Drawing.Point(78, 36);
			this.VariantCombo.Name = "VariantCombo";
			this.VariantCombo.Size = new System.Drawing.Size(85, 21);
			this.VariantCombo.TabIndex = 75;
			this.VariantCombo.SelectedIndexChanged += new System.EventHandler(this.OnChangeVariant);
			// 
			// CommandPanel
			// 
			this.CommandPanel.AutoScroll = true;
			this.CommandPanel.Location = new System.Drawing.Point(0, 57);
			this.CommandPanel.Name = "CommandPanel";
			this.CommandPanel.Size = new System.Drawing.Size(163, 90);
			this.CommandPanel.TabIndex = 76;
			// 
			// CategoryPanel
			// 
			this.CategoryPanel.AutoScroll = true;
			this.CategoryPanel.Controls.Add(this.CommandPanel);
			this.CategoryPanel.Controls.Add(this.label14);
			this.CategoryPanel.Controls.Add(this.CategoryCombo);
			this.CategoryPanel.Controls.Add(this.label1);
			this.CategoryPanel.Controls.Add(this.CommandCombo);
			this.CategoryPanel.Controls.Add(this.label2);
			this.CategoryPanel.Controls.Add(this.VariantCombo);
			this.CategoryPanel.Location = new System.Drawing.Point(4, 131);
			this.CategoryPanel.Name = "CategoryPanel";
			this.CategoryPanel.Size = new System.Drawing.Size(163, 152);
			this.CategoryPanel.TabIndex = 11;
			// 
			// mnuLocEvent
			// 
			this.mnuLocEvent.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem2});
			this.menuItem1.Text = "Loc Event";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "Decode All...";
			this.menuItem2.Click += new System.EventHandler(this.OnDecodeAll);
			// 
			// SaveFileDlg
			// 
			this.SaveFileDlg.AddExtension = false;
			this.SaveFileDlg.DefaultExt = "txt";
			this.SaveFileDlg.FileName = "(not used)";
			this.SaveFileDlg.Filter = "Text Files (*.txt)|*.txt";
			this.SaveFileDlg.OverwritePrompt = false;
			this.SaveFileDlg.Title = "Choose Directory";
			// 
			// LocEventEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(419, 287);
			this.Controls.Add(this.CategoryPanel);
			this.Controls.Add(this.ExpandAllBtn);
			this.Controls.Add(this.button7);
			this.Controls.Add(this.button4);
			this.Controls.Add(this.LinkBtn);
			this.Controls.Add(this.button8);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button6);
			this.Controls.Add(this.button5);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.LocEventTree);
			this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Menu = this.mnuLocEvent;
			this.MinimumSize = new System.Drawing.Size(390, 330);
			this.Name = "LocEventEditorForm";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.Document;
			this.ShowInTaskbar = false;
			this.TabText = "Location Event Editor";
			this.Text = "Location Event Editor";
			this.Resize += new System.EventHandler(this.OnResize);
			this.CategoryPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Depth of a node: object 0, slot 1, a command in a slot 2, inside an if-block 3 and more.
		/// </summary>
		private int NodeLevel(TreeNode Node)
		{
			// TreeNode.Level counts from 0 for root nodes, and OnNewObject adds objects straight
			// to LocEventTree.Nodes, so objects are 0 and their slots 1.
			return Node.Level;
		}

		/// <summary>
		/// Size of the command at nPos: the table size plus the variable parts, by the same rules
		/// as DecodeEvents.
		/// </summary>
		internal static ushort ComSize(byte[] nData, int nPos)
		{
			// The low six bits of the table entry are the base size, from 0 to 63, counted from
			// the opcode itself. OnUpdateCommand adds 2 for the tag bytes in front of it.
			ushort nSize = (ushort)(GlobalState.GetLECSize(nData[nPos]) & 0x3F);
			// The byte after the opcode is read even for commands that never use it, so nData must
			// reach at least nPos + 1. The padded buffer OnUpdateCommand passes always does.
			byte nSub = nData[nPos + 1];
			switch (nData[nPos])
			{
				case 0x2E:
					// Menu forms 4x and 5x add a fixed 4 bytes.
					if ((nSub & 0xF0) == 0x40 || (nSub & 0xF0) == 0x50) nSize += 4;
					else if ((nSub & 0xF0) == 0x80) nSize += (ushort)(nData[nPos + 3] + 1);
					break;
				case 0x4E:
					// The word at opcode + 4 holds the full variable length, and 2 of those bytes
					// are already in the table size. A word of 0x0010 adds 0x0E.
					nSize += (ushort)(SNES.GetShort(nData, nPos + 4) - 2);
					break;
				case 0x88:
					// Sub-modes 20 and 30 add 2, forms 4x and 5x add 3, and form 8x adds the byte
					// at opcode + 2 unchanged. With the layout the Multi-mode 88 branch writes
					// (data length + 2 there), 3 data bytes give a count of 5.
					if (nSub == 0x20 || nSub == 0x30) nSize += 2;
					else if ((nSub & 0xF0) == 0x40 || (nSub & 0xF0) == 0x50) nSize += 3;
					else if ((nSub & 0xF0) == 0x80) nSize += nData[nPos + 2];
					break;
				case 0xF1:
					// 0xF1 gains 3 bytes when its first operand is nonzero and 2 when it is zero.
					nSize += (ushort)(nSub > 0 ? 3 : 2);
					break;
				case 0xFE:
					// The transform command always carries 16 more bytes.
					nSize += 0x10;
					break;
				case 0xFF:
					// Only sub-ops 0x90 and 0x97 of 0xFF get the 3-byte tail. Other sub-ops keep
					// the table size.
					if (nSub == 0x90 || nSub == 0x97) nSize += 3;
					break;
			}
			// Any opcode not in the switch keeps its table size.
			return nSize;
		}

		#region Tree Events
		private void OnDrag(object sender, ItemDragEventArgs e)
		{
			// The node is stored before the tag test, but the drag only starts for editable nodes,
			// so a drop follows only those.
			DragNode = (TreeNode)e.Item;
			// objects, slots and links stay where they are
			if ((((TreeNodeExt)DragNode.Tag).nData[0] & nNonEditTag[0]) != nNonEditTag[0])
			{
				// A node whose tag byte holds every bit of nNonEditTag (objects, slots, links)
				// never starts a drag.
				DoDragDrop(e.Item, DragDropEffects.Move);
			}
		}

		private void OnDragEnter(object sender, DragEventArgs e)
		{
			// Any drag over the tree is offered as a move. The node to move comes from DragNode,
			// not from the dragged data.
			e.Effect = DragDropEffects.Move;
		}

		private void OnDragOver(object sender, DragEventArgs e)
		{
			// Selects the node under the pointer, the drop target; a node hovered for a second
			// opens.
			e.Effect = DragDropEffects.Move;
			// Drag events give screen coordinates, and GetNodeAt needs tree client coordinates.
			Point ClientPoint = LocEventTree.PointToClient(new Point(e.X, e.Y));
			TreeNode SelectNode = LocEventTree.GetNodeAt(ClientPoint);
			if (SelectNode != null)
			{
				if (SelectNode != OldNode)
				{
					// Moving to another node restarts the hover timer, so only a node kept under
					// the pointer for more than a second gets expanded.
					ExpandTime = DateTime.Now;
				}
				else if ((DateTime.Now - ExpandTime).TotalSeconds > 1)
				{
					SelectNode.Expand();
				}
				// Selecting the hover target raises AfterSelect, so OnEditCommand reloads the
				// combos for each node passed over during the drag.
				LocEventTree.SelectedNode = OldNode = SelectNode;
			}
		}

		private void OnDragDrop(object sender, DragEventArgs e)
		{
			// The drop target is worked out the same way as in OnDragOver.
			Point ClientPoint = LocEventTree.PointToClient(new Point(e.X, e.Y));
			TreeNode SelectNode = LocEventTree.GetNodeAt(ClientPoint);
			// not onto itself nor into its own body
			for (TreeNode Node = SelectNode; Node != null; Node = Node.Parent)
			{
				// Walking up from the target stops a node from being dropped on itself or anywhere
				// in its own body. Inserting it there would put it inside its own subtree.
				if (Node == DragNode) return;
			}
			if (SelectNode != null && DragNode != null)
			{
				// The node is detached first and then inserted by AddTreeNode's rules next to the
				// target. Dropping on a slot or an if-block puts it at the start of the body.
				DragNode.Remove();
				LocEventTree.SelectedNode = SelectNode;
				// bOverrideIf is false, so a drop on an if-block nests the node inside it and does
				// not place it after the block.
				AddTreeNode(DragNode, false);
			}
		}

		/// <summary>
		/// Delete removes the selected nodes (never the slots; a removed object is counted for
		/// OnWriteMem); Ctrl+C, Ctrl+X and Ctrl+V copy, cut and paste the selected commands.
		/// </summary>
		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			// With no selected node none of the keys do anything, and the multi-selection is left
			// alone.
			if (LocEventTree.SelectedNode == null) return;
			// The list is copied because removing nodes in the loops below would change
			// SelectedNodes while they are being walked.
			List<TreeNode> ClipList = new List<TreeNode>(LocEventTree.SelectedNodes);
			// Ctrl+Delete falls through to the last branch and is ignored.
			if (e.Modifiers != Keys.Control && e.KeyCode == Keys.Delete)
			{
				foreach (TreeNode ComNode in ClipList)
				{
					// Nodes holding every bit of nNonDelTag are the sixteen slots, so Delete skips
					// them even inside a wider selection.
					if ((((TreeNodeExt)ComNode.Tag).nData[0] & nNonDelTag[0]) == nNonDelTag[0]) continue;
					// Only removed objects are counted; removed commands need no count.
					if (NodeLevel(ComNode) == 0) nObjRemoved++;
					ComNode.Remove();
				}
				e.Handled = true;
			}
			else if (e.Modifiers == Keys.Control && (e.KeyCode == Keys.C || e.KeyCode == Keys.X))
			{
				// only commands go to the clipboard: copies, so later edits leave them as they are
				ClipList.RemoveAll(n => NodeLevel(n) < 2);
				// If only objects or slots were selected, nothing goes to the clipboard and the
				// old clipboard content stays.
				if (ClipList.Count > 0)
				{
					if (e.KeyCode == Keys.X)
					{
						// Cut puts the real nodes on the clipboard after taking them out of the
						// tree, so they are not cloned.
						foreach (TreeNode ComNode in ClipList) ComNode.Remove();
					}
					else
					{
						// Copy clones each node with its body, so later edits in the tree do not
						// reach the clipboard.
						ClipList = ClipList.ConvertAll(CloneNode);
					}
					// With false as the second argument, the list stays on the clipboard only
					// while this program runs.
					Clipboard.SetDataObject(new DataObject(ClipList), false);
				}
				e.Handled = true;
			}
			else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.V)
			{
				IDataObject iData = Clipboard.GetDataObject();
				// The format is the list type itself, so only lists put there by this form are
				// accepted.
				if (iData != null && iData.GetDataPresent(ClipList.GetType()))
				{
					// each paste inserts copies, after the node pasted before
					ClipList = (List<TreeNode>)iData.GetData(ClipList.GetType());
					// The clipboard list is cloned again on every paste, so pasting the same
					// content twice never puts the same TreeNode in two places.
					for (int i = 0; i < ClipList.Count; i++)
					{
						// AddTreeNode selects each node it inserts. The first node goes in by the
						// normal rules, and each later one is forced after the previous one, even
						// if that one is an if-block.
						AddTreeNode(CloneNode(ClipList[i]), i > 0);
					}
				}
				e.Handled = true;
			}
			else return;
			// After any handled key, the multi-selection shrinks to the single current node.
			LocEventTree.SelectedNodes = new List<TreeNode>() { LocEventTree.SelectedNode };
		}

		private void OnDeleteNodes(object sender, EventArgs e)
		{
			// The Delete button runs the same path as the Delete key, slot protection and object
			// count included.
			OnKeyUp(sender, new KeyEventArgs(Keys.Delete));
		}

		/// <summary>
		/// A copy of the node, its data and its body.
		/// </summary>
		private TreeNode CloneNode(TreeNode Node)
		{
			// The clone keeps only the data bytes and the default color. Other fields of
			// TreeNodeExt are not copied.
			TreeNodeExt Ext = (TreeNodeExt)Node.Tag;
			TreeNode NewNode = new TreeNode(Node.Text);
			// The byte array is cloned, so editing the copy's command does not change the
			// original.
			NewNode.Tag = new TreeNodeExt() { nData = (byte[])Ext.nData.Clone(), DefForeColor = Ext.DefForeColor };
			// The copy takes the default color, not the node's current color.
			NewNode.ForeColor = Ext.DefForeColor;
			// Children are cloned recursively, so an if-block comes with its whole body.
			foreach (TreeNode Child in Node.Nodes)
			{
				NewNode.Nodes.Add(CloneNode(Child));
			}
			// The clone is not attached to any tree; the caller places it.
			return NewNode;
		}

		/// <summary>
		/// Inserts a node after the selected one and selects it: at the start of a selected slot
		/// (or the first slot of a selected object), and at the start of a selected if-block's body
		/// unless bOverrideIf.
		/// </summary>
		private void AddTreeNode(TreeNode NewNode, bool bOverrideIf)
		{
			TreeNode SelNode = LocEventTree.SelectedNode;
			// With nothing selected the node is dropped and the selection stays as it was.
			if (SelNode == null) return;
			if (NodeLevel(SelNode) == 0)
			{
				// An object has no commands of its own, so the node goes to the top of its first
				// slot, the startup slot.
				SelNode.FirstNode.Nodes.Insert(0, NewNode);
			}
			else if (NodeLevel(SelNode) == 1 || (!bOverrideIf && (((TreeNodeExt)SelNode.Tag).nData[0] & nIfClauseTag[0]) == nIfClauseTag[0]))
			{
				// A slot, or an if-block unless bOverrideIf is set, takes the node as the first
				// command of its body.
				SelNode.Nodes.Insert(0, NewNode);
			}
			else
			{
				// Any other node gets the new one as its next sibling, inside the same slot or
				// block.
				SelNode.Parent.Nodes.Insert(SelNode.Index + 1, NewNode);
			}
			// Selecting the new node raises AfterSelect, so OnEditCommand loads it into the
			// combos.
			LocEventTree.SelectedNode = NewNode;
		}

		private void OnNewCommand(object sender, EventArgs e)
		{
			// A placeholder Return (End category, opcode 00), to be changed with Update.
			TreeNode NewNode = new TreeNode();
			// Byte 0 is the tag byte and byte 1 the category; the opcode sits at index 2, where
			// DisplayCommand and ComSize read it.
			NewNode.Tag = new TreeNodeExt() { nData = new byte[] { 0x00, (byte)LocComCat.End, 0x00 } };
			// The text is built from offset 2, the opcode, the same way OnUpdateCommand rebuilds
			// it.
			NewNode.Text = DisplayCommand(((TreeNodeExt)NewNode.Tag).nData, 2);
			AddTreeNode(NewNode, false);
		}

		/// <summary>
		/// Adds an object at the end: its sixteen slots, the startup slot holding a Return.
		/// </summary>
		private void OnNewObject(object sender, EventArgs e)
		{
			// The object is named by the number of objects already in the tree, so the first one
			// is Object 00.
			TreeNode ObjNode = new TreeNode("Object " + SNES.HexStr((byte)LocEventTree.Nodes.Count));
			// Objects take nNonEditTag, so they cannot be edited or dragged.
			ObjNode.Tag = new TreeNodeExt() { nData = nNonEditTag };
			for (byte nSlot = 0; nSlot < 0x10; nSlot++)
			{
				// Slot nodes take nNonDelTag and are named from sObjFunc in slot order 0 to 15.
				ObjNode.Nodes.Add(new TreeNode(GlobalState.sObjFunc[nSlot]) { Tag = new TreeNodeExt() { nData = nNonDelTag } });
			}
			// The startup slot starts with a Return, built with the same bytes OnNewCommand uses.
			ObjNode.FirstNode.Nodes.Add(new TreeNode(DisplayCommand(new byte[] { 0, 0, 0 }, 2)) { Tag = new TreeNodeExt() { nData = new byte[] { 0x00, (byte)LocComCat.End, 0x00 } } });
			LocEventTree.Nodes.Add(ObjNode);
			// nObjectCtr counts added objects, just as OnKeyUp's nObjRemoved counts removed ones.
			nObjectCtr++;
			LocEventTree.SelectedNode = ObjNode;
		}

		/// <summary>
		/// Loads the selected command into the category, command and variant combos, then its
		/// inputs through OnChangeCommand.
		/// </summary>
		private void OnEditCommand(object sender, TreeViewEventArgs e)
		{
			// AfterSelect can also come from code, for example a drag or a paste, so the selection
			// is checked again.
			if (LocEventTree.SelectedNode == null) return;
			byte[] nCom = ((TreeNodeExt)LocEventTree.SelectedNode.Tag).nData;
			// objects, slots and links hold no command; the Unused category has no command list
			if ((nCom[0] & nNonEditTag[0]) == nNonEditTag[0] || nCom[1] >= CategoryCombo.Items.Count) return;
			// bNoUpdate stops the combo change events below from rebuilding the inputs while the
			// combos are being set one after another.
			bNoUpdate = true;
			CategoryCombo.SelectedIndex = nCom[1];
			CommandCombo.Items.Clear();
			// The command list of the node's category replaces whatever list was shown before.
			CommandCombo.Items.AddRange(sLocCom[nCom[1]]);
			for (byte k = 0; k < sLocCom[nCom[1]].Length; k++)
			{
				for (byte v = 0; v < sLocVar[nCom[1]][k].Length; v++)
				{
					// Each variant entry is an opcode in hex text, so the node's opcode is matched
					// as text. The first command whose variant list holds it wins.
					if (sLocVar[nCom[1]][k][v] == SNES.HexStr(nCom[2]))
					{
						// The variant is set before the command. The explicit rebuild with a null
						// sender then keeps this variant and does not reset it to the first one.
						VariantCombo.Items.Clear();
						VariantCombo.Items.AddRange(sLocVar[nCom[1]][k]);
						VariantCombo.SelectedIndex = v;
						CommandCombo.SelectedIndex = k;
						// Setting CommandCombo also raises OnChangeCommand, but bNoUpdate blocks
						// it, so only this call with a null sender builds the inputs.
						OnChangeCommand(null, EventArgs.Empty);
						// The flag is cleared only after the inputs are filled, so no event from
						// their setup is taken as a user change.
						bNoUpdate = false;
						return;
					}
				}
			}
			// an opcode another ROM type files elsewhere: no command, nothing to update
			CommandPanel.Controls.Clear();
			// This is reached when no variant matches. The panel is cleared and the combos keep
			// their last lists.
			bNoUpdate = false;
		}

		private void OnChangeVariant(object sender, EventArgs e)
		{
			// While OnEditCommand or OnChangeCommand is filling VariantCombo, changing the variant
			// does not rebuild the inputs.
			if (!bNoUpdate) OnChangeCommand(null, EventArgs.Empty);
		}
		#endregion

		#region Command inputs
		private void AddRow(int i, string sLabel, Control Input)
		{
			// Row i uses the pooled label i, so each row index must be used once per layout.
			ComLabel[i].Text = sLabel;
			CommandPanel.Controls.Add(ComLabel[i]);
			// A null input leaves a label-only row, used as a header above a text box placed by
			// AddText.
			if (Input != null) CommandPanel.Controls.Add(Input);
		}

		private void AddSpin(int i, string sLabel, uint nMin, uint nMax, uint nInc)
		{
			// The maximum is set before the minimum, so with the reset range 0 to 0xFF a minimum
			// such as 0x7F0200 never goes above the current maximum.
			ComSpin[i].Maximum = nMax;
			ComSpin[i].Minimum = nMin;
			ComSpin[i].Increment = nInc;
			AddRow(i, sLabel, ComSpin[i]);
		}

		private void AddCombo(int i, string sLabel, object[] Items)
		{
			ComCombo[i].Items.AddRange(Items);
			// An empty item list leaves the combo with no selection, which SetFields writes as 0.
			if (Items.Length > 0) ComCombo[i].SelectedIndex = 0;
			AddRow(i, sLabel, ComCombo[i]);
		}

		private void SetCombo(int i, int nIndex)
		{
			// An index outside the list, such as -1 from a missing label or a byte past the end of
			// a short list, leaves the current selection as it is.
			if (nIndex >= 0 && nIndex < ComCombo[i].Items.Count) ComCombo[i].SelectedIndex = nIndex;
		}

		/// <summary>
		/// Shows a text box on the form, over the command panel's row nRow, so it can widen over
		/// the tree while it has the focus.
		/// </summary>
		private void AddText(int i, int nRow, int nHeight)
		{
			// The box is placed in form coordinates at row nRow of the command panel and added to
			// the form, not the panel. This lets it widen over the tree, but it does not move with
			// the panel's scrolling.
			ComText[i].Location = new Point(CategoryPanel.Left + CommandPanel.Left, CategoryPanel.Top + CommandPanel.Top + nItemHeight * nRow);
			// 161 is the same narrow width TextFocusLeave returns to.
			ComText[i].Size = new Size(161, nHeight);
			// OnChangeCommand removes these handlers at each rebuild, so placing a box again never
			// adds them twice.
			ComText[i].Enter += TextFocusEnter;
			ComText[i].Leave += TextFocusLeave;
			Controls.Add(ComText[i]);
			// The box is brought to the front so it lies above the panel that holds the row
			// labels.
			ComText[i].BringToFront();
		}

		private static string HexText(byte[] nData, int nFrom, int nTo)
		{
			string sText = "";
			// nTo is exclusive and capped at the array length. Bytes 7 to 10 of 07 08 09 0A 0B
			// give "0A 0B 0C"-style text of three bytes at indices 7, 8 and 9.
			for (int i = nFrom; i < nTo && i < nData.Length; i++) sText += SNES.HexStr(nData[i]) + " ";
			// Trim removes the trailing space, so an empty range gives an empty string.
			return sText.Trim();
		}

		private static byte[] ParseHex(string sText)
		{
			// Spaces, commas and line breaks all separate bytes, and empty pieces are dropped, so
			// empty text gives an empty array.
			string[] sBytes = sText.Split(new char[] { ' ', ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			// Each piece is parsed as hex. A piece that is not hex, or is above FF, makes
			// Convert.ToByte throw, and the exception goes to the caller.
			return Array.ConvertAll(sBytes, s => Convert.ToByte(s, 16));
		}

		/// <summary>
		/// Inputs of an opcode, "kind offset label" per field separated by ';', field i on row i.
		/// Offsets count from the opcode. Spin kinds: b byte, o object (byte / 2), w word, l 24-bit,
		/// m local memory (7F0200 + 2 * byte), M 7F-bank word address, x pixels (byte * 16),
		/// X pixels (word / 16), n low and h high nibble, u top 7 bits of a word. Combo kinds:
		/// c character, d direction, f function (low nibble), i item, q operator (low 3 bits),
		/// s sound, L location (low 9 bits of a word).
		/// </summary>
		private static string ComFields(byte nOp)
		{
			// Offsets are hex, so "bA X5" reads opcode + 0xA. AddFields adds 2 for the tag bytes,
			// so "b1" is nCom[3].
			switch (nOp)
			{
				case 0xAA: case 0xAB: case 0xAC: return "b1 Animation";
				case 0xB7: return "b1 Animation;b2 Loops";
				case 0x47: return "b1 Limit";
				case 0x20: case 0x55: case 0x7F: return "m1 Store to";
				case 0x19: case 0xA7: case 0xC7: case 0x8A: return "m1 Load from";
				case 0x71: case 0x72: case 0x73: case 0x75: case 0x76: case 0x77: return "m1 Address";
				case 0x1C: return "M1 Load from";
				case 0x48: case 0x49: return "l1 Load from;m4 Store to";
				case 0x4C: case 0x4D: return "l1 Store to;m4 Load from";
				case 0x51: case 0x52: case 0x5D: case 0x5E: case 0x61: return "m1 Load from;m2 Store to";
				case 0x53: case 0x54: return "M1 Load from;m3 Store to";
				case 0x58: case 0x59: return "m1 Load from;M2 Store to";
				case 0x5A: case 0x18: return "b1 Storyline";
				case 0x1A: return "b1 Result";
				case 0x4A: return "l1 Store to;b4 Value";
				case 0x4B: return "l1 Store to;w4 Value";
				case 0x4F: case 0x5B: case 0x5F: return "b1 Value;m2 Store to";
				case 0x50: case 0x60: return "w1 Value;m3 Store to";
				case 0x56: return "b1 Value;M2 Store to";
				case 0x63: case 0x64: return "b1 Bit;m2 Address";
				case 0x65: case 0x66: return "b1 Bit;b2 Address";
				case 0x67: case 0x69: case 0x6B: return "b1 Mask;m2 Address";
				case 0x6F: return "b1 Shift;m2 Address";
				// The location and the unknown value share one word: L keeps the low 9 bits and u
				// the top 7.
				case 0xDC: case 0xDD: case 0xDE: case 0xDF: case 0xE0: case 0xE1: return "L1 Location;u1 Unknown;b3 X Coord;b4 Y Coord";
				case 0xE2: return "m1 Location;m2 Unknown;m3 X Coord;m4 Y Coord";
				case 0xCC: case 0xCD: case 0xCE: return "w1 Gold";
				case 0xC9: case 0xCA: case 0xCB: return "i1 Item";
				case 0xCF: case 0xD2: case 0xD0: case 0xD1: case 0xD3: case 0xD4: case 0xD6: return "c1 Character";
				case 0x27: case 0x28: case 0x0A: case 0x0B: case 0x0C: case 0x8F: case 0x94: case 0x95:
				case 0xB5: case 0xB6: case 0xA8: case 0xA9: case 0x9E: case 0x9F: return "o1 Object";
				// The operator is the low 3 bits of its byte, and q writes only those bits.
				case 0x12: return "m1 Address;b2 Value;q3 Operator";
				case 0x13: return "m1 Address;w2 Value;q4 Operator";
				case 0x14: case 0x15: return "m1 Address;m2 Compare to;q3 Operator";
				case 0x16: return "b1 Address;b2 Value;q3 Operator";
				case 0x23: case 0x24: return "o1 Object;m2 Store to";
				case 0x1E: case 0x1F: case 0x25: case 0x26: return "b1 Object";
				case 0xA6: return "d1 Direction";
				case 0xD5: return "c1 Character;i2 Item";
				case 0xD7: return "i1 Item;m2 Store to";
				// The seventeen fields run from opcode + 1 to opcode + 0x11, one byte each.
				case 0xFE: return "b1 Param;b2 X1;b3 X2;b4 Y1;b5 Y2;b6 X3;b7 X4;b8 Y3;b9 Y4;bA X5;bB X6;bC Y5;bD Y6;bE X7;bF X8;b10 Y7;b11 Y8";
				case 0x21: case 0x22: return "o1 Object;m2 X Store to;m3 Y Store to";
				// One coordinate byte counts 16 pixels, so the spin steps by 16.
				case 0x8B: return "x1 X Coord (pix);x2 Y Coord (pix)";
				// These coordinates are words in pixels shown divided by 16, at offsets 1 and 3.
				case 0x8D: return "X1 X Coord (pix);X3 Y Coord (pix)";
				case 0x9A: return "x1 X Coord (pix);x2 Y Coord (pix);b3 Param";
				case 0x8C: case 0x97: case 0xA1: return "m1 X Load from;m2 Y Load from";
				case 0x9D: return "m1 Speed from;m2 Facing from";
				// The function and the priority share byte 2: f is the low nibble and h the high
				// nibble.
				case 0x02: case 0x03: case 0x04: case 0x05: case 0x06: case 0x07: return "o1 Object;f2 Function;h2 Priority";
				case 0x33: return "b1 Palette";
				case 0xAD: return "b1 Duration";
				case 0xE4: case 0xE5: return "b1 Left;b2 Top;b3 Right;b4 Bottom;b5 Dest X;b6 Dest Y;b7 Flags";
				case 0xF0: case 0xF4: case 0xE3: case 0x84: case 0x0D: case 0x0E: case 0x29: case 0xC8: return "b1 Mode";
				case 0x87: case 0x89: return "b1 Speed";
				case 0x7C: case 0x7D: case 0x8E: return "b1 Index";
				case 0xE6: return "w1 Param 1;b3 Param 2;b4 Param 3";
				case 0x2F: case 0xE7: case 0x2C: case 0xD8: return "b1 Param 1;b2 Param 2";
				case 0x7A: return "b1 X Coord;b2 Y Coord;b3 Height";
				case 0x7B: return "b1 Param 1;b2 Param 2;b3 Param 3;b4 Param 4";
				case 0xD9: return "b1 X Coord 1;b2 Y Coord 1;b3 X Coord 2;b4 Y Coord 2;b5 X Coord 3;b6 Y Coord 3";
				case 0x96: case 0xA0: return "b1 X Coord;b2 Y Coord";
				case 0x98: case 0x99: return "o1 Object;b2 Distance";
				case 0x92: case 0x9C: return "b1 Speed;o2 Direction";
				case 0xB8: return "l1 Address";
			}
			// An opcode without a list gives an empty string, and AddFields then adds no inputs.
			return "";
		}

		private object[] FieldItems(char cKind)
		{
			// A null result means the kind is a spin. Any non-null list makes AddFields and
			// SetFields treat the field as a combo.
			switch (cKind)
			{
				case 'c': return GlobalShared.sPC;
				case 'd': return GlobalShared.sCardDir;
				case 'f': return GlobalState.sObjFunc;
				case 'q': return GlobalState.IfOperatorSymbols;
				case 's': return GlobalShared.sSoundEffect;
				case 'L': return GlobalShared.sLocation;
				case 'i':
					object[] sItems = new object[256];
					// The list is built fresh on each call with one entry per item number, so the
					// combo index equals the item byte.
					for (ushort i = 0; i < 256; i++) sItems[i] = "{" + SNES.HexStr((byte)i) + "} " + GlobalShared.GetStrFromGroup(StrRecType.ItemNames, i);
					return sItems;
			}
			// Kinds that are not combos, including b, fall back to null here.
			return null;
		}

		private static uint GetField(char cKind, byte[] nCom, int nOff)
		{
			switch (cKind)
			{
				// An object byte is twice the object number: byte 6 is object 3.
				case 'o': return (uint)nCom[nOff] >> 1;
				case 'w': return SNES.GetShort(nCom, nOff);
				case 'l': return SNES.GetInt24(nCom, nOff);
				// A local memory byte picks a word in 7F0200 and up: byte 0x10 gives 0x7F0220.
				case 'm': return 0x7F0200U | ((uint)nCom[nOff] << 1);
				case 'M': return 0x7F0000U | SNES.GetShort(nCom, nOff);
				// Byte 0x05 gives 0x50 pixels.
				case 'x': return (uint)nCom[nOff] << 4;
				case 'X': return (uint)SNES.GetShort(nCom, nOff) >> 4;
				case 'n': case 'f': return (uint)nCom[nOff] & 0x0F;
				case 'h': return (uint)nCom[nOff] >> 4;
				case 'q': return (uint)nCom[nOff] & 0x07;
				// Word 0xFE05 gives 0x7F, its top 7 bits.
				case 'u': return (uint)SNES.GetShort(nCom, nOff) >> 9;
				// Word 0xFE05 gives location 0x005.
				case 'L': return (uint)SNES.GetShort(nCom, nOff) & 0x1FF;
			}
			// b and the combo kinds c, d, i and s read the raw byte.
			return nCom[nOff];
		}

		private static void SetField(char cKind, byte[] nCom, int nOff, uint nVal)
		{
			switch (cKind)
			{
				// Object 3 is stored as byte 6, the reverse of GetField.
				case 'o': nCom[nOff] = (byte)(nVal << 1); break;
				case 'w': case 'M': SNES.SetShort(nCom, nOff, nVal); break;
				case 'l': SNES.SetShort(nCom, nOff, nVal); nCom[nOff + 2] = (byte)(nVal >> 16); break;
				// 0x7F0220 becomes byte 0x10. The spin's step of 2 and its minimum keep the value
				// even and above 0x7F0200.
				case 'm': nCom[nOff] = (byte)((nVal - 0x7F0200) >> 1); break;
				// Pixels are divided by 16, so 0x50 is stored as 0x05.
				case 'x': nCom[nOff] = (byte)(nVal >> 4); break;
				case 'X': SNES.SetShort(nCom, nOff, nVal << 4); break;
				// The high nibble is kept, so the f and h fields on one byte can be written in
				// either order without clearing each other.
				case 'n': case 'f': nCom[nOff] = (byte)((nCom[nOff] & 0xF0U) | nVal); break;
				case 'h': nCom[nOff] = (byte)((nCom[nOff] & 0x0FU) | (nVal << 4)); break;
				// The top 5 bits of the operator byte are kept.
				case 'q': nCom[nOff] = (byte)((nCom[nOff] & 0xF8U) | nVal); break;
				// u keeps the low 9 bits and L keeps the top 7, so the two fields on one word
				// combine.
				case 'u': SNES.SetShort(nCom, nOff, (SNES.GetShort(nCom, nOff) & 0x1FFU) | (nVal << 9)); break;
				case 'L': SNES.SetShort(nCom, nOff, (SNES.GetShort(nCom, nOff) & 0xFE00U) | nVal); break;
				// b and the combo kinds c, d, i and s store the value as a single byte.
				default: nCom[nOff] = (byte)nVal; break;
			}
		}

		/// <summary>
		/// Adds the inputs of a field list, filled from nCom when it is given.
		/// </summary>
		private void AddFields(string sFields, byte[] nCom)
		{
			// An empty list adds no rows, and the panel stays empty.
			if (sFields.Length == 0) return;
			string[] sField = sFields.Split(';');
			for (int i = 0; i < sField.Length; i++)
			{
				char cKind = sField[i][0];
				// For "m4 Store to" the space is at 2, the hex "4" gives offset 4 + 2 = 6, and the
				// label is "Store to".
				int nSp = sField[i].IndexOf(' '), nOff = Convert.ToInt32(sField[i].Substring(1, nSp - 1), 16) + 2;
				// FieldItems decides for each field whether it shows as a combo or a spin.
				object[] Items = FieldItems(cKind);
				if (Items != null)
				{
					AddCombo(i, sField[i].Substring(nSp + 1), Items);
				}
				else
				{
					// m starts at 0x7F0200 and steps by 2, M starts at 0x7F0000, x steps by 16,
					// and any other spin starts at 0 and steps by 1. The maximum comes from
					// nKindMax by the kind's index.
					AddSpin(i, sField[i].Substring(nSp + 1), cKind == 'm' ? 0x7F0200U : cKind == 'M' ? 0x7F0000U : 0, nKindMax[sSpinKinds.IndexOf(cKind)], cKind == 'm' ? 2U : cKind == 'x' ? 16U : 1);
				}
				// With no node data the inputs keep the defaults they got when they were added.
				if (nCom != null)
				{
					// Values from GetField stay within nKindMax (an m byte of 0xFF gives exactly
					// 0x7F03FE), so setting Value stays inside the spin's range.
					if (Items != null) SetCombo(i, (int)GetField(cKind, nCom, nOff));
					else ComSpin[i].Value = GetField(cKind, nCom, nOff);
				}
			}
		}

		/// <summary>
		/// Writes the inputs of a field list into nCom.
		/// </summary>
		private void SetFields(string sFields, byte[] nCom)
		{
			// The list is split the same way as in AddFields, so field i is still read from row i.
			if (sFields.Length == 0) return;
			string[] sField = sFields.Split(';');
			for (int i = 0; i < sField.Length; i++)
			{
				char cKind = sField[i][0];
				// Only the kind and the offset are needed here; the label is skipped.
				int nOff = Convert.ToInt32(sField[i].Substring(1, sField[i].IndexOf(' ') - 1), 16) + 2;
				// A combo with no selection gives -1, which is written as 0. A spin's decimal
				// value is converted to uint before SetField packs it.
				SetField(cKind, nCom, nOff, FieldItems(cKind) != null ? (uint)Math.Max(0, ComCombo[i].SelectedIndex) : (uint)ComSpin[i].Value);
			}
		}

		/// <summary>
		/// Lays out the inputs of the selected command and variant; fills them from the node when
		/// the node holds that opcode. A null sender rebuilds for the current node (OnEditCommand,
		/// OnChangeCategory, OnChangeVariant); the command combo itself also reloads the variants.
		/// </summary>
		private void OnChangeCommand(object sender, EventArgs e)
		{
			// A user change to the command combo is ignored while bNoUpdate is set. A call with a
			// null sender always rebuilds, provided a node and a command are selected.
			if ((bNoUpdate == false || sender == null) && LocEventTree.SelectedNode != null && CommandCombo.SelectedIndex >= 0)
			{
				byte[] nCom = ((TreeNodeExt)LocEventTree.SelectedNode.Tag).nData;
				// Objects, slots and links keep the last layout and never get one of their own.
				if ((nCom[0] & nNonEditTag[0]) == nNonEditTag[0]) return;
				int i;
				// The panel holds the pooled labels and inputs. The text boxes sit on the form
				// itself and must be removed from there.
				CommandPanel.Controls.Clear();
				Controls.Remove(ComText[0]);
				Controls.Remove(ComText[1]);
				// Only a real pick in the command combo reloads the variants. bNoUpdate keeps
				// OnChangeVariant from starting a second rebuild when the first variant is
				// selected.
				if (sender != null)
				{
					bNoUpdate = true;
					VariantCombo.Items.Clear();
					VariantCombo.Items.AddRange(sLocVar[CategoryCombo.SelectedIndex][CommandCombo.SelectedIndex]);
					VariantCombo.SelectedIndex = 0;
					bNoUpdate = false;
				}
				// the pooled inputs lose the handlers and settings of the previous layout
				for (i = 0; i < ComCombo.Length; i++)
				{
					// Every handler that any branch attaches is detached here. Removing one that
					// is not attached does nothing, so the order of layouts does not matter.
					ComCombo[i].SelectedIndexChanged -= OnComboEnable;
					ComCombo[i].SelectedIndexChanged -= OnColorMathMode;
					ComCombo[i].SelectedIndexChanged -= OnChangeMode7Special;
					ComCombo[i].SelectedIndexChanged -= OnChangeSoundCmd;
					ComCombo[i].SelectedIndexChanged -= OnChangeLoadSprite;
					// A DataSource, as the song list uses, must be cleared before Items can be
					// changed.
					ComCombo[i].DataSource = null;
					ComCombo[i].Items.Clear();
					ComCombo[i].Enabled = true;
					ComCombo[i].Width = 85;
					// nComboEnable is reset so that a layout without enable rules leaves every row
					// enabled.
					nComboEnable[i] = 0;
				}
				for (i = 0; i < ComSpin.Length; i++)
				{
					ComSpin[i].ValueChanged -= OnChangeMultiMode88;
					ComSpin[i].ValueChanged -= OnChangeStringIndex;
					ComSpin[i].ValueChanged -= OnChangeCoordinates;
					// Minimum and Value go back to 0 before Maximum returns to 0xFF, so the range
					// never excludes the current value.
					ComSpin[i].Enabled = true;
					ComSpin[i].DecimalPlaces = 0;
					ComSpin[i].Hexadecimal = true;
					ComSpin[i].Minimum = 0;
					ComSpin[i].Value = 0;
					ComSpin[i].Maximum = 0xFF;
					ComSpin[i].Increment = 1;
					ComSpin[i].Width = 81;
				}
				for (i = 0; i < ComText.Length; i++)
				{
					// These match the handlers AddText adds, so text boxes placed by the last
					// layout do not keep them.
					ComText[i].Enter -= TextFocusEnter;
					ComText[i].Leave -= TextFocusLeave;
					ComText[i].Text = "";
					ComText[i].CharacterCasing = CharacterCasing.Upper;
					ComText[i].ScrollBars = ScrollBars.Vertical;
					ComText[i].Enabled = true;
					ComText[i].ReadOnly = false;
				}

				// The variant text is the opcode in hex.
				byte nOp = Convert.ToByte((string)VariantCombo.SelectedItem, 16);
				// values come from the node only when it holds this opcode; past its end they read 0
				byte[] nFill = null;
				// Values are filled only when the node's opcode equals the chosen variant. For any
				// other variant the inputs keep their defaults.
				if (nCom[2] == nOp)
				{
					// 0x20 zero bytes are added past the end, so fields beyond a short command
					// read as 0 and not out of range.
					nFill = new byte[nCom.Length + 0x20];
					nCom.CopyTo(nFill, 0);
				}
				// Each branch is chosen by the command's display name, so these names must match
				// the command list exactly.
				string sCom = (string)CommandCombo.SelectedItem;
				switch (sCom)
				{
					case "Comments":
						AddRow(0, "Comments", null);
						ComText[0].CharacterCasing = CharacterCasing.Normal;
						AddText(0, 1, 75);
						// A comment's text is the node's text itself, without any data bytes.
						if (nFill != null) ComText[0].Text = LocEventTree.SelectedNode.Text;
						break;
					case "Goto":
						// The labels are the ones DecodeAll adds to sEventLabels in "[xxxx]" form.
						AddCombo(0, "Label", GlobalState.sEventLabels.ToArray());
						if (nFill != null)
						{
							// the label the text names last, as ProcessLabels reads it
							string sText = LocEventTree.SelectedNode.Text;
							// For "[0040] Goto [0080]" the last bracketed label is "[0080]". A
							// label not in the list gives -1, which SetCombo ignores.
							SetCombo(0, GlobalState.sEventLabels.IndexOf(sText.Substring(sText.LastIndexOf('['), sText.LastIndexOf(']') - sText.LastIndexOf('[') + 1)));
						}
						break;
					case "Textbox":
						// The position is the index modulo 3 and the type the index divided by 3.
						// 0xC3 is at index 4, which gives Top and Decimal.
						i = Array.IndexOf(nTextOps, nOp);
						AddCombo(0, "Position", new object[] { "Auto", "Top", "Bottom" });
						AddCombo(1, "Type", new object[] { "Text", "Decimal" });
						AddSpin(2, "Mode 1", 0, 3, 1);
						AddSpin(3, "Mode 2", 0, 3, 1);
						AddSpin(4, "String", 0, 0xFF, 1);
						AddRow(5, "Text", null);
						// the modes only for decimal boxes
						nComboEnable[0] = nComboEnable[1] = nComboEnable[4] = 3;
						nComboEnable[2] = nComboEnable[3] = 2;
						ComCombo[1].SelectedIndexChanged += OnComboEnable;
						ComCombo[0].SelectedIndex = i % 3;
						ComCombo[1].SelectedIndex = i / 3;
						// This is called once by hand so the initial type sets which rows are
						// enabled before the user changes anything.
						OnComboEnable(ComCombo[1], EventArgs.Empty);
						ComSpin[4].ValueChanged += OnChangeStringIndex;
						if (nFill != null)
						{
							// Byte 3 is the string index. Byte 4 holds Mode 1 in bits 0 and 1 and
							// Mode 2 in bits 2 and 3, so 0x0D gives 1 and 3.
							ComSpin[4].Value = nFill[3];
							ComSpin[2].Value = nFill[4] & 3;
							ComSpin[3].Value = (nFill[4] >> 2) & 3;
						}
						ComText[0].CharacterCasing = CharacterCasing.Normal;
						AddText(0, 6, 60);
						// ValueChanged fires only when the value changes, so a string index of 0
						// would never load its text without this call. It also runs after the text
						// box is placed.
						OnChangeStringIndex(null, EventArgs.Empty);
						if (MForm.TransForm.mnuTransProj.Checked)
						{
							// the original text beside it, read only
							AddText(1, 9, 60);
							ComText[1].CharacterCasing = CharacterCasing.Normal;
							ComText[1].ReadOnly = true;
							// The second box shows the original string for the same index and
							// cannot be edited.
							ComText[1].Text = StrRec.GetOriginal((byte)ComSpin[4].Value);
						}
						break;
					case "Color Math":
						AddCombo(0, "Mode", new object[] { "Add", "Subtract", "Data" });
						AddCombo(1, "Color", GlobalShared.sColorMathColors);
						AddSpin(2, "I", 0, 0xFF, 1);
						AddSpin(3, "N", 0, 0xFF, 1);
						AddSpin(4, "S", 0, 0xF, 1);
						AddSpin(5, "E", 0, 0xF, 1);
						AddSpin(6, "D", 0, 0xFF, 1);
						AddSpin(7, "Mode", 0, 0xF, 1);
						AddSpin(8, "P", 0, 0xF, 1);
						AddSpin(9, "S", 0, 0xF, 1);
						AddRow(10, "Data", null);
						AddText(0, 11, 45);
						ComCombo[0].SelectedIndexChanged += OnColorMathMode;
						if (nFill != null)
						{
							// The high nibble picks the mode: 0x50 is Subtract, 0x80 is Data, and
							// any other value is taken as Add.
							byte nMode = (byte)(nFill[3] & 0xF0);
							ComCombo[0].SelectedIndex = nMode == 0x50 ? 1 : nMode == 0x80 ? 2 : 0;
							if (nMode == 0x80)
							{
								ComSpin[7].Value = nFill[3] & 0x0F;
								ComSpin[8].Value = nFill[4] >> 4;
								ComSpin[9].Value = nFill[4] & 0x0F;
								// The word at 5 counts the data plus 2, and the data starts at 7.
								// A word of 5 shows the three bytes at 7, 8 and 9.
								ComText[0].Text = HexText(nFill, 7, SNES.GetShort(nFill, 5) + 5);
							}
							else
							{
								// Subtract stores 0x57 minus the color, so color 2 is stored as
								// 0x55 and read back as 7 - 5 = 2. Add stores 0x40 plus the color.
								ComCombo[1].SelectedIndex = nMode == 0x50 ? 7 - (nFill[3] & 7) : nFill[3] & 7;
								ComSpin[2].Value = nFill[4];
								ComSpin[3].Value = nFill[5];
								ComSpin[4].Value = nFill[6] >> 4;
								ComSpin[5].Value = nFill[6] & 0x0F;
								ComSpin[6].Value = nFill[7];
							}
						}
						// This is called once so the rows that belong to the loaded mode are
						// enabled.
						OnColorMathMode(null, EventArgs.Empty);
						break;
					case "Color Addition":
						AddCombo(0, "Color", GlobalShared.sColorMathColors);
						AddSpin(1, "Intensity", 0, 0x1F, 1);
						AddSpin(2, "Amount", 0, 0x7F, 1);
						AddCombo(3, "Sign", new object[] { "+", "-" });
						if (nFill != null)
						{
							// Byte 3 holds the color in its top 3 bits and the intensity in its
							// low 5. Byte 4 holds the sign in its top bit and the amount in its
							// low 7.
							ComCombo[0].SelectedIndex = nFill[3] >> 5;
							ComSpin[1].Value = nFill[3] & 0x1F;
							ComSpin[2].Value = nFill[4] & 0x7F;
							ComCombo[3].SelectedIndex = nFill[4] >> 7;
						}
						break;
					case "Memory Copy":
						AddSpin(0, "Address", 0, 0xFFFFFF, 1);
						AddRow(1, "Data", null);
						AddText(0, 2, 45);
						if (nFill != null)
						{
							// The 24-bit address is at 3 and the length word at 6 counts the data
							// plus 2. A word of 6 shows four bytes from 8.
							ComSpin[0].Value = SNES.GetInt24(nFill, 3);
							ComText[0].Text = HexText(nFill, 8, SNES.GetShort(nFill, 6) + 6);
						}
						break;
					case "Multi-mode 88":
						AddSpin(0, "Mode", 0, 0xFF, 1);
						AddSpin(1, "Param 1", 0, 0xFF, 1);
						AddSpin(2, "Param 2", 0, 0xFF, 1);
						AddSpin(3, "Param 3", 0, 0xFF, 1);
						AddRow(4, "Data", null);
						AddText(0, 5, 45);
						ComSpin[0].ValueChanged += OnChangeMultiMode88;
						if (nFill != null)
						{
							// 20/30: two bytes, 4x/5x: three, 8x: a count, a byte and the data
							ComSpin[0].Value = nFill[3];
							// Mode 8x keeps a count at 4 (data plus 2), Param 1 at 5, and the data
							// from 6. A count of 5 shows bytes 6 to 8.
							if ((nFill[3] & 0xF0) == 0x80)
							{
								ComSpin[1].Value = nFill[5];
								ComText[0].Text = HexText(nFill, 6, nFill[4] + 4);
							}
							else
							{
								// Other modes keep three plain parameters in bytes 4 to 6.
								for (i = 1; i < 4; i++) ComSpin[i].Value = nFill[i + 3];
							}
						}
						// This is called once so the row enabling follows the loaded mode.
						OnChangeMultiMode88(null, EventArgs.Empty);
						break;
					case "Mode7 (and special purpose)":
						AddCombo(0, "Type", new object[] { "Scene", "Special" });
						AddSpin(1, "Scene", 0, 0xFF, 1);
						AddCombo(2, "Special", new object[] { "{90} Portal Open", "{91}", "{92} Left-Right Swipe Open", "{93} Right-Left Swipe Open",
							"{94} Left-Right Swipe Close", "{95} Right-Left Swipe Close", "{96} Reset", "{97}", "{98}", "{99}", "{9A}",
							"{9B} Massive Portal", "{9C}", "{9D} Reset Mem.7E0154, Bits 02", "{9E} Reality Distortion", "{9F} New Game+" });
						for (i = 3; i < 6; i++) AddSpin(i, "Param " + (i - 2), 0, 0xFF, 1);
						// the scene for type 0, the special mode and its three bytes for type 1
						nComboEnable[0] = 3;
						nComboEnable[1] = 1;
						nComboEnable[2] = nComboEnable[3] = nComboEnable[4] = nComboEnable[5] = 2;
						ComCombo[0].SelectedIndexChanged += OnChangeMode7Special;
						ComCombo[2].SelectedIndexChanged += OnChangeMode7Special;
						if (nFill != null)
						{
							// Bytes 90 to 9F pick a special mode, whose list index is the byte
							// minus 0x90, with three parameters in bytes 4 to 6. Any other byte is
							// a scene number.
							if (nFill[3] >= 0x90 && nFill[3] <= 0x9F)
							{
								ComCombo[0].SelectedIndex = 1;
								ComCombo[2].SelectedIndex = nFill[3] - 0x90;
								for (i = 3; i < 6; i++) ComSpin[i].Value = nFill[i + 1];
							}
							else ComSpin[1].Value = nFill[3];
						}
						// This is called with combo 0 as the sender so the initial type enables
						// its rows.
						OnChangeMode7Special(ComCombo[0], EventArgs.Empty);
						break;
					case "Sound":
						// E8 and EA have a single combo: sound effects, or the song list shared
						// with another form through DataSource.
						if (nOp == 0xE8 || nOp == 0xEA)
						{
							AddRow(0, nOp == 0xE8 ? "Sound" : "Song", ComCombo[0]);
							if (nOp == 0xE8) ComCombo[0].Items.AddRange(GlobalShared.sSoundEffect);
							else ComCombo[0].DataSource = MForm.MSForm.EpochUpgradedCombo.Items;
							// Without node data the first entry is selected.
							SetCombo(0, nFill != null ? nFill[3] : 0);
							break;
						}
						// OnChangeSoundCmd swaps spin 1 and combo 1 by mode
						AddRow(0, "Mode", ComCombo[0]);
						// The rows get empty labels here; OnChangeSoundCmd picks what they show
						// for each mode.
						AddRow(1, "", ComSpin[1]);
						AddRow(2, "", ComSpin[2]);
						ComCombo[0].Items.AddRange(new object[] { "Play Song", "Interrupt Song", "Play Sound", "Play Sound 19", "Sound Volume", "Unknown 83",
							"Song Speed", "Song Speed 86", "Change Song State", "Song to Silence", "Sound to Silence", "Song Volume" });
						ComCombo[0].SelectedIndexChanged += OnChangeSoundCmd;
						// EB is always mode 11. For EC the sub-command's place in nSoundSub is the
						// mode, so 0x18 gives 2, Play Sound, and an unknown sub-command falls back
						// to 0.
						ComCombo[0].SelectedIndex = nFill == null ? 0 : nOp == 0xEB ? 11 : Math.Max(0, Array.IndexOf(nSoundSub, nFill[3]));
						if (nFill != null)
						{
							// EB's values start right after the opcode, EC's after the sub-command
							int nAt = nOp == 0xEB ? 3 : 4;
							// Modes 0 to 3 take their value from combo 1, read from byte 4. The
							// others use spin 1 at nAt, and EB's mode 11 always goes this way.
							if (ComCombo[0].SelectedIndex < 4) SetCombo(1, nFill[4]);
							else ComSpin[1].Value = nFill[nAt];
							// The second value always sits right after the first.
							ComSpin[2].Value = nFill[nAt + 1];
						}
						break;
					case "Load Sprite":
						// Opcodes below 0x80 leave the panel empty.
						if (nOp < 0x80) break;		// the opcodes of one character have no inputs
						AddCombo(0, "Type", new object[] { "PC", "PC 81", "NPC", "Enemy" });
						AddRow(1, "", ComCombo[1]);
						AddSpin(2, "Param", 0, 0x7F, 1);
						AddCombo(3, "Mode", new object[] { "Normal", "Static" });
						ComCombo[0].SelectedIndexChanged += OnChangeLoadSprite;
						// The type is the opcode minus 0x80: 80 PC, 81 PC 81, 82 NPC, 83 Enemy.
						ComCombo[0].SelectedIndex = nOp - 0x80;
						// This is called before filling so combo 1 already has the list for the
						// type when SetCombo picks from it.
						OnChangeLoadSprite(null, EventArgs.Empty);
						if (nFill != null)
						{
							// Byte 3 selects from that list. Byte 4 holds the mode in its top bit
							// and the parameter in its low 7.
							SetCombo(1, nFill[3]);
							ComSpin[2].Value = nFill[4] & 0x7F;
							ComCombo[3].SelectedIndex = nFill[4] >> 7;
						}
						break;
					default:
						// Every command without a special layout comes here, with nFill null when
						// the opcode differs.
						AddFields(ComFields(nOp), nFill);
						// the map marks the coordinates these commands hold
						if (Array.IndexOf(new string[] { "Copy Tiles", "Jump", "Move Sprite", "Move Party", "Move Toward Coordinates", "Set Object Coordinates" }, sCom) >= 0)
						{
							// Only the first six spins get the coordinate handler, whatever this
							// opcode's fields are.
							for (i = 0; i < 6; i++) ComSpin[i].ValueChanged += OnChangeCoordinates;
							OnChangeCoordinates(null, EventArgs.Empty);
						}
						break;
				}
				// Refresh repaints the form after the controls were swapped.
				Refresh();
			}
		}

		/// <summary>
		/// Writes the inputs into the selected node: the opcode is the variant (or what the mode
		/// inputs pick), the size follows the table and the variable parts, and the text is
		/// rebuilt behind the node's label.
		/// </summary>
		private void OnUpdateCommand(object sender, EventArgs e)
		{
			TreeNode ComNode = LocEventTree.SelectedNode;
			// Nothing is written unless a node and a command are selected.
			if (ComNode == null || CommandCombo.SelectedIndex < 0) return;
			TreeNodeExt ComExt = (TreeNodeExt)ComNode.Tag;
			// Objects, slots and links are never rewritten.
			if ((ComExt.nData[0] & nNonEditTag[0]) == nNonEditTag[0]) return;
			string sCom = (string)CommandCombo.SelectedItem;
			// The color returns to the default text color before any branch picks a different one.
			ComNode.ForeColor = ComExt.DefForeColor = Color.FromKnownColor(KnownColor.WindowText);
			if (sCom == "Comments")
			{
				// A comment becomes three fixed bytes: tag 0, the Project category and 0xFD. The
				// text holds the comment.
				ComExt.nData = new byte[] { 0x00, (byte)LocComCat.Project, 0xFD };
				// The highlight is the window color XORed with 0xFF66CC. On a white window
				// 0xFFFFFFFF this gives 0xFF009933.
				ComNode.ForeColor = ComExt.DefForeColor = Color.FromArgb(Color.FromKnownColor(KnownColor.Window).ToArgb() ^ 0xFF66CC);
				// Comments lose any label prefix, since the whole text is replaced.
				ComNode.Text = ComText[0].Text;
				return;
			}
			byte nOp = Convert.ToByte((string)VariantCombo.SelectedItem, 16);
			int i;
			// opcodes the mode inputs pick
			if (sCom == "Textbox") nOp = nTextOps[ComCombo[1].SelectedIndex * 3 + ComCombo[0].SelectedIndex];
			else if (sCom == "Sound" && nOp > 0xEA) nOp = (byte)(ComCombo[0].SelectedIndex == 11 ? 0xEB : 0xEC);
			else if (sCom == "Load Sprite" && nOp >= 0x80) nOp = (byte)(0x80 + ComCombo[0].SelectedIndex);
			// room for the longest data list; the same opcode keeps what no input covers
			byte[] nCom = new byte[Math.Max(0x40 + ComText[0].Text.Length, ComExt.nData.Length)];
			// Only the bytes from the opcode on are copied, so byte 0 starts as 0 and the inputs
			// then overwrite what they cover.
			if (ComExt.nData[2] == nOp) Array.Copy(ComExt.nData, 2, nCom, 2, ComExt.nData.Length - 2);
			// The category is whatever CategoryCombo shows now.
			nCom[1] = (byte)CategoryCombo.SelectedIndex;
			nCom[2] = nOp;
			// as DecodeEvents: the tests are blocks whose body follows them
			LocComCat nCat = nComType[GlobalShared.nRomType][nOp];
			// A command whose type is a test gets the if-clause tag. Any other command keeps tag
			// 0, so AddTreeNode then treats it as a plain command.
			if (nCat == LocComCat.Comparison || nCat == LocComCat.CheckStory || nCat == LocComCat.CheckButton || nCat == LocComCat.CheckInventory || nCat == LocComCat.CheckParty || nCat == LocComCat.CheckResult)
			{
				nCom[0] = nIfClauseTag[0];
			}
			byte[] nBytes;
			switch (sCom)
			{
				case "Goto":
					// Byte 3 is left at 0. The target lives in the node text, where ProcessLabels
					// reads it.
					nCom[3] = 0;
					break;
				case "Textbox":
					// Bytes 3 and 4 are packed the same way the Textbox layout unpacks them.
					nCom[3] = (byte)ComSpin[4].Value;
					nCom[4] = (byte)(((byte)ComSpin[3].Value << 2) | (byte)ComSpin[2].Value);
					// OnWriteMem renumbers the strings and the record writes them
					StrRec.SetString(nCom[3], ComText[0].Text);
					// The strings are marked modified so the changed text is saved.
					Rec.bStringsModified = true;
					break;
				case "Color Math":
					if (ComCombo[0].SelectedIndex == 2)
					{
						// The text is parsed first, so a parse failure leaves the node as it was.
						nBytes = ParseHex(ComText[0].Text);
						nCom[3] = (byte)(0x80 | (byte)ComSpin[7].Value);
						nCom[4] = (byte)(((byte)ComSpin[8].Value << 4) | (byte)ComSpin[9].Value);
						// The length word is the data count plus 2, as the layout reads it back;
						// three bytes give 5.
						SNES.SetShort(nCom, 5, (uint)nBytes.Length + 2);
						nBytes.CopyTo(nCom, 7);
					}
					else
					{
						// Add stores 0x40 plus the color; Subtract stores 0x57 minus it, so color
						// 2 gives 0x55.
						nCom[3] = (byte)(ComCombo[0].SelectedIndex == 0 ? 0x40 | ComCombo[1].SelectedIndex : 0x57 - ComCombo[1].SelectedIndex);
						nCom[4] = (byte)ComSpin[2].Value;
						nCom[5] = (byte)ComSpin[3].Value;
						nCom[6] = (byte)(((byte)ComSpin[4].Value << 4) | (byte)ComSpin[5].Value);
						nCom[7] = (byte)ComSpin[6].Value;
					}
					break;
				case "Color Addition":
					// Color 3 with intensity 0x10 gives 0x60 | 0x10 = 0x70.
					nCom[3] = (byte)((ComCombo[0].SelectedIndex << 5) | (byte)ComSpin[1].Value);
					nCom[4] = (byte)((ComCombo[3].SelectedIndex << 7) | (byte)ComSpin[2].Value);
					break;
				case "Memory Copy":
					nBytes = ParseHex(ComText[0].Text);
					// The 24-bit address fills bytes 3 to 5, and the length word follows at 6.
					SetField('l', nCom, 3, (uint)ComSpin[0].Value);
					SNES.SetShort(nCom, 6, (uint)nBytes.Length + 2);
					nBytes.CopyTo(nCom, 8);
					break;
				case "Multi-mode 88":
					nCom[3] = (byte)ComSpin[0].Value;
					if ((nCom[3] & 0xF0) == 0x80)
					{
						nBytes = ParseHex(ComText[0].Text);
						// The count at 4 is the data length plus 2, the byte ComSize adds for mode
						// 8x.
						nCom[4] = (byte)(nBytes.Length + 2);
						nCom[5] = (byte)ComSpin[1].Value;
						nBytes.CopyTo(nCom, 6);
					}
					else
					{
						for (i = 1; i < 4; i++) nCom[i + 3] = (byte)ComSpin[i].Value;
					}
					break;
				case "Mode7 (and special purpose)":
					// A scene is written as is, and a special mode as 0x90 plus its index.
					nCom[3] = (byte)(ComCombo[0].SelectedIndex == 0 ? (byte)ComSpin[1].Value : 0x90 + ComCombo[2].SelectedIndex);
					// The three parameters are written in both types.
					for (i = 3; i < 6; i++) nCom[i + 1] = (byte)ComSpin[i].Value;
					break;
				case "Sound":
					if (nOp == 0xE8 || nOp == 0xEA)
					{
						// For E8 and EA the combo index is the sound or song number.
						nCom[3] = (byte)ComCombo[0].SelectedIndex;
						break;
					}
					// EB's values start right after the opcode. EC has its sub-command at 3, so
					// its values start at 4.
					i = nOp == 0xEB ? 3 : 4;
					// EC takes the sub-command for the mode; mode 11 is already EB, so its
					// sub-command is never looked up.
					if (nOp == 0xEC) nCom[3] = nSoundSub[ComCombo[0].SelectedIndex];
					nCom[i] = (byte)(ComCombo[0].SelectedIndex < 4 ? ComCombo[1].SelectedIndex : ComSpin[1].Value);
					nCom[i + 1] = (byte)ComSpin[2].Value;
					break;
				case "Load Sprite":
					if (nOp < 0x80) break;
					// Byte 3 is the index in the type's list, and byte 4 packs the mode into the
					// top bit.
					nCom[3] = (byte)ComCombo[1].SelectedIndex;
					nCom[4] = (byte)((ComCombo[3].SelectedIndex << 7) | (byte)ComSpin[2].Value);
					break;
				default:
					// The generic path writes each field with SetField at the same offsets
					// AddFields read them from.
					SetFields(ComFields(nOp), nCom);
					break;
			}
			// The record is 2 tag bytes plus the command size. ComSize reads the variable parts
			// from the buffer just written, so they must already be in place.
			ComExt.nData = new byte[ComSize(nCom, 2) + 2];
			Array.Copy(nCom, ComExt.nData, ComExt.nData.Length);

			// the label in front stays; a goto names its target label, which ProcessLabels reads
			string sText = ComNode.Text;
			// A leading "[xxxx]" label and the one character after it are kept. "[0040] Return"
			// keeps "[0040] ", and text without a leading bracket keeps nothing.
			sText = sText.Length > 0 && sText[0] == '[' ? sText.Substring(0, Math.Min(sText.Length, sText.IndexOf(']') + 2)) : "";
			// A goto's text names its target label, since the data bytes do not hold it.
			if (sCom == "Goto") ComNode.Text = sText + "Goto " + ComCombo[0].SelectedItem;
			else ComNode.Text = sText + DisplayCommand(ComExt.nData, 2).Replace("\r\n", @"\n");
		}
		#endregion
	}
}
