using System.Windows.Forms;

namespace GGRLib
{
	/// <summary>
	/// NumericUpDown with a flat border. Built with a height, it keeps that height instead of the
	/// one NumericUpDown takes from its font.
	/// </summary>
	public class FlatSpin : NumericUpDown
	{
		// fixed height, 0 = size from the font as usual
		private int nFixedHeight;

		public FlatSpin()
		{
			BorderStyle = BorderStyle.FixedSingle;
		}

		public FlatSpin(int nHeight) : this()
		{
			nFixedHeight = nHeight;
			Height = nHeight;
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			if (nFixedHeight > 0) height = nFixedHeight;
			base.SetBoundsCore(x, y, width, height, specified);
		}
	}
}
