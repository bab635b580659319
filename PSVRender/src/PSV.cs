using System.Drawing;

namespace PSVRender
{
	public static class PSV
	{
		/// <summary>Fills nColors entries with an even grey ramp from black to white.</summary>
		public static void GetGreyPalette(ref Color[] Palette, int nColors)
		{
			if (Palette == null || Palette.Length < nColors)
				Palette = new Color[nColors];
			int nSteps = nColors > 1 ? nColors - 1 : 1;
			for (int i = 0; i < nColors; i++)
			{
				int v = i * 255 / nSteps;
				Palette[i] = Color.FromArgb(255, v, v, v);
			}
		}
	}
}
