/*
 * Tests three GGRLib controls: TreeViewMS multi-selection, MyDataGrid.ScrollToRow and the fixed
 * height of FlatSpin. Tree click tests host the tree on a shown Form, so it has a window handle
 * and node bounds. They then feed left-button messages straight into WndProc, with the Ctrl or
 * Shift flag added. After the clicks, SelectedNodes, SelectedNode and each node's colours are
 * checked together, while the setter test works on a tree with no handle at all.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GGRLib;
using Xunit;

public class TreeViewMSTests
{
	// sends the tree the mouse messages a click gives it
	class ClickTree : TreeViewMS
	{
		public void Click(TreeNode Node, int nKeys)
		{
			Rectangle Bounds = Node.Bounds;
			// lParam carries y in the high word and x in the low word: two pixels in from the
			// node's left edge, at its vertical middle.
			IntPtr nPos = (IntPtr)(((Bounds.Y + Bounds.Height / 2) << 16) | (Bounds.X + 2));
			// 0x0201 and 0x0202 are WM_LBUTTONDOWN and WM_LBUTTONUP. On the way down wParam is
			// MK_LBUTTON (0x0001) plus the Ctrl (0x0008) or Shift (0x0004) flag; on the way up it
			// is the flag alone.
			Message Msg = Message.Create(Handle, 0x0201, (IntPtr)(0x0001 | nKeys), nPos);
			WndProc(ref Msg);
			Msg = Message.Create(Handle, 0x0202, (IntPtr)nKeys, nPos);
			WndProc(ref Msg);
		}
	}

	// A, B (B1 collapsed), C (C1 expanded), D, E on a shown form
	static ClickTree MakeTree(Form Host)
	{
		ClickTree Tree = new ClickTree() { Dock = DockStyle.Fill };
		foreach (string sName in "A B C D E".Split(' ')) Tree.Nodes.Add(sName, sName);
		// B1 is hidden under its collapsed parent while C1 shows, so the visible order is A B C C1
		// D E, and Shift ranges follow that order.
		Tree.Nodes["B"].Nodes.Add("B1", "B1");
		Tree.Nodes["C"].Nodes.Add("C1", "C1");
		Tree.Nodes["C"].Expand();
		Host.Controls.Add(Tree);
		// Showing the form creates the handle and lays out the node bounds that Click aims at.
		Host.Show();
		return Tree;
	}

	// clicks: node names, ^ = Ctrl, + = Shift
	[Theory]
	[InlineData("B", "B")]
	[InlineData("A ^C ^D", "A C D")]
	[InlineData("A ^C ^A", "C")]
	[InlineData("A ^C E", "E")]
	[InlineData("B +D", "B C C1 D")]
	[InlineData("D +B", "B C C1 D")]
	[InlineData("B +D +A", "A B")]
	[InlineData("A ^D +E", "D E")]
	public void ClicksSelectAndHighlight(string sClicks, string sExpected)
	{
		using (Form Host = new Form())
		{
			ClickTree Tree = MakeTree(Host);
			TreeNode Node = null;
			foreach (string sClick in sClicks.Split(' '))
			{
				// A leading ^ or + is trimmed off before the lookup and picks the key flag; Node
				// ends up as the last node clicked.
				Node = Tree.Nodes.Find(sClick.TrimStart('^', '+'), true)[0];
				Tree.Click(Node, sClick[0] == '^' ? 0x0008 : sClick[0] == '+' ? 0x0004 : 0);
			}
			// Selections are listed in tree order, so "D +B" gives B C C1 D, with the hidden B1
			// left out. A Shift range runs from the last plain or Ctrl click, so "B +D +A" gives A
			// B and "A ^D +E" gives D E.
			Assert.Equal(sExpected, string.Join(" ", Tree.SelectedNodes.Select(n => n.Text)));
			Assert.Same(Node, Tree.SelectedNode);
			foreach (string sName in "A B B1 C C1 D E".Split(' '))
			{
				Node = Tree.Nodes.Find(sName, true)[0];
				// Every selected node, and only those, has the Highlight back colour.
				Assert.Equal(Tree.SelectedNodes.Contains(Node) ? SystemColors.Highlight : Color.Empty, Node.BackColor);
			}
		}
	}

	[Fact]
	public void SetterSkipsNullAndRemovedNodesAndRestoresColours()
	{
		// No form is used here: the setter works without a window handle, which stays uncreated.
		TreeViewMS Tree = new TreeViewMS();
		TreeNode Pink = new TreeNode("P") { Tag = new TreeNodeExt() { DefForeColor = Color.HotPink } };
		TreeNode NoExt = new TreeNode("N");
		Tree.Nodes.AddRange(new[] { Pink, NoExt });
		Tree.SelectedNodes = new List<TreeNode>() { Pink, NoExt };
		// A selected node gets highlight colours, checked here on one node each.
		Assert.Equal(SystemColors.HighlightText, Pink.ForeColor);
		Assert.Equal(SystemColors.Highlight, NoExt.BackColor);

		Pink.Remove();
		// The null and the removed node are dropped. Pink, now deselected, gets its DefForeColor
		// back and an empty back colour.
		Tree.SelectedNodes = new List<TreeNode>() { null, Pink, NoExt };
		Assert.Equal(new[] { NoExt }, Tree.SelectedNodes);
		Assert.Equal(Color.HotPink, Pink.ForeColor);
		Assert.Equal(Color.Empty, Pink.BackColor);

		Tree.SelectedNodes = new List<TreeNode>() { null };
		Assert.Empty(Tree.SelectedNodes);
		// A node without a TreeNodeExt goes back to Color.Empty text.
		Assert.Equal(Color.Empty, NoExt.ForeColor);
		Assert.False(Tree.IsHandleCreated);
	}

	[Fact]
	public void SelectedNodeSetByCodeRaisesAfterSelectAndSelectsOnlyIt()
	{
		using (Form Host = new Form())
		{
			ClickTree Tree = MakeTree(Host);
			TreeNode NodeA = Tree.Nodes["A"], NodeD = Tree.Nodes["D"];
			Tree.SelectedNodes = new List<TreeNode>() { NodeA, NodeD };
			int nEvents = 0;
			Tree.AfterSelect += (s, e) => nEvents++;
			// Setting SelectedNode in code raises AfterSelect once and replaces the whole
			// selection, so A loses its highlight.
			Tree.SelectedNode = NodeD;
			Assert.Equal(1, nEvents);
			Assert.Equal(new[] { NodeD }, Tree.SelectedNodes);
			Assert.Equal(Color.Empty, NodeA.BackColor);
		}
	}
}

public class ControlTests
{
	[Fact]
	public void ScrollToRowMakesRowCurrentAndVisible()
	{
		DataTable Table = new DataTable();
		Table.Columns.Add("S");
		// 200 rows in a form 200 pixels high leave most rows off screen; going to row 150 and then
		// back to 10 checks scrolling both ways.
		for (int i = 0; i < 200; i++) Table.Rows.Add(i.ToString());
		using (Form Host = new Form() { ClientSize = new Size(300, 200) })
		{
			MyDataGrid Grid = new MyDataGrid() { Dock = DockStyle.Fill };
			Host.Controls.Add(Grid);
			Host.Show();
			Grid.DataSource = Table;
			foreach (int nRow in new[] { 150, 10 })
			{
				Grid.ScrollToRow(nRow);
				Assert.Equal(nRow, Grid.CurrentRowIndex);
				// The cell's bounds must lie wholly inside the client area, not only be the
				// current row.
				Assert.True(Grid.ClientRectangle.Contains(Grid.GetCellBounds(nRow, 0)));
			}
		}
	}

	[Fact]
	public void FlatSpinKeepsItsHeight()
	{
		using (Form Host = new Form())
		{
			// FlatSpin is built with height 12, and a 20-point font must not change that height.
			FlatSpin Spin = new FlatSpin(12);
			Host.Controls.Add(Spin);
			Host.Show();
			Spin.Font = new Font(FontFamily.GenericSansSerif, 20f);
			Assert.Equal(12, Spin.Height);
		}
	}
}
