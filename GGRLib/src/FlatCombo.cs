using System.Windows.Forms;

namespace GGRLib
{
	/// <summary>
	/// ComboBox with a flat look; everything else is the standard ComboBox.
	/// </summary>
	public class FlatCombo : ComboBox
	{
		public FlatCombo()
		{
			FlatStyle = FlatStyle.Flat;
		}
	}
}
