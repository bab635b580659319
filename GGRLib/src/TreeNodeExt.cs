using System;
using System.Drawing;

namespace GGRLib
{
	/// <summary>
	/// Data the event editors keep in each tree node's Tag. Serializable, so node lists put on the
	/// clipboard keep their data.
	/// </summary>
	[Serializable]
	public class TreeNodeExt
	{
		/// <summary>Flag byte, category byte, then the raw command.</summary>
		public byte[] nData;
		/// <summary>Fore colour TreeViewMS restores when the node leaves the selection; Empty inherits the tree's.</summary>
		public Color DefForeColor;

		public TreeNodeExt()
		{
		}
	}
}
