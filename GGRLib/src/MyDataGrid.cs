using System.Windows.Forms;

namespace GGRLib
{
	/// <summary>
	/// DataGrid that can scroll to a row.
	/// </summary>
	public class MyDataGrid : DataGrid
	{
		/// <summary>
		/// Scrolls the row to the top of the grid and makes it the current row.
		/// </summary>
		public void ScrollToRow(int nRow)
		{
			GridVScrolled(this, new ScrollEventArgs(ScrollEventType.LargeIncrement, nRow));
			// Mono leaves the scroll bar where it was
			VertScrollBar.Value = nRow;
			CurrentRowIndex = nRow;
		}
	}
}
