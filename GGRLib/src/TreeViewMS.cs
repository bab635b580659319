using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GGRLib
{
	/// <summary>
	/// TreeView with a multi-selection. A click selects one node, Ctrl+click toggles a node and
	/// Shift+click selects the visible nodes from the last Ctrl or plain click to this one.
	/// Selected nodes are drawn in the highlight colours. SelectedNode keeps its single-node
	/// meaning; a selection made by code or keyboard makes it the only selected node.
	/// </summary>
	public class TreeViewMS : TreeView
	{
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int MK_SHIFT = 0x0004;
		private const int MK_CONTROL = 0x0008;

		private List<TreeNode> SelNodes = new List<TreeNode>();
		// where a Shift+click range starts
		private TreeNode AnchorNode;

		public List<TreeNode> SelectedNodes
		{
			get { return SelNodes; }
			set
			{
				List<TreeNode> NewNodes = new List<TreeNode>();
				foreach (TreeNode Node in value)
				{
					// skip nulls and nodes no longer in this tree
					if (Node != null && Node.TreeView == this) NewNodes.Add(Node);
				}
				SetSelection(NewNodes);
				AnchorNode = NewNodes.Count > 0 ? NewNodes[0] : null;
			}
		}

		/// <summary>
		/// The mouse message carries the Ctrl and Shift state; the click is applied after the
		/// tree has handled it.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_LBUTTONDOWN)
			{
				int nKeys = (int)(long)m.WParam;
				int nPos = (int)(long)m.LParam;
				TreeViewHitTestInfo Hit = HitTest((short)(nPos & 0xFFFF), (short)((nPos >> 16) & 0xFFFF));
				base.WndProc(ref m);
				// the expand button only expands
				if (Hit.Node != null && Hit.Location != TreeViewHitTestLocations.PlusMinus)
				{
					ClickNode(Hit.Node, (nKeys & MK_CONTROL) != 0, (nKeys & MK_SHIFT) != 0);
				}
				return;
			}
			base.WndProc(ref m);
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			// mouse clicks are handled by ClickNode
			if (e.Action != TreeViewAction.ByMouse)
			{
				SelectedNodes = new List<TreeNode>() { e.Node };
			}
			base.OnAfterSelect(e);
		}

		private void ClickNode(TreeNode Node, bool bCtrl, bool bShift)
		{
			List<TreeNode> NewNodes;
			if (bShift && AnchorNode != null && AnchorNode.TreeView == this)
			{
				// visible nodes between the anchor and this one, in display order
				List<TreeNode> Visible = new List<TreeNode>();
				AddVisible(Nodes, Visible);
				int nFrom = Visible.IndexOf(AnchorNode);
				int nTo = Visible.IndexOf(Node);
				if (nFrom == -1) nFrom = nTo;
				NewNodes = Visible.GetRange(Math.Min(nFrom, nTo), Math.Abs(nTo - nFrom) + 1);
			}
			else if (bCtrl)
			{
				NewNodes = new List<TreeNode>(SelNodes);
				if (!NewNodes.Remove(Node)) NewNodes.Add(Node);
				AnchorNode = Node;
			}
			else
			{
				NewNodes = new List<TreeNode>() { Node };
				AnchorNode = Node;
			}
			SetSelection(NewNodes);
		}

		private static void AddVisible(TreeNodeCollection Branch, List<TreeNode> Visible)
		{
			foreach (TreeNode Node in Branch)
			{
				Visible.Add(Node);
				if (Node.IsExpanded) AddVisible(Node.Nodes, Visible);
			}
		}

		/// <summary>
		/// Restores the colours of the old selection and highlights the new one.
		/// </summary>
		private void SetSelection(List<TreeNode> NewNodes)
		{
			foreach (TreeNode Node in SelNodes)
			{
				if (NewNodes.Contains(Node)) continue;
				Node.BackColor = Color.Empty;
				TreeNodeExt Ext = Node.Tag as TreeNodeExt;
				Node.ForeColor = Ext != null ? Ext.DefForeColor : Color.Empty;
			}
			foreach (TreeNode Node in NewNodes)
			{
				Node.BackColor = SystemColors.Highlight;
				Node.ForeColor = SystemColors.HighlightText;
			}
			SelNodes = NewNodes;
		}
	}
}
