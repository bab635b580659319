/*
 * Entry point: runs the MDIForm main window on a single-threaded apartment thread until that
 * window closes.
 */
using System;
using System.Windows.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TemporalFluxTests")]

namespace Temporal_Flux
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MDIForm());
		}
	}
}
