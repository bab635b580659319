using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GGRLib;
using Temporal_Flux;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One main window for the whole test run (GlobalState.Init runs once per process), on its own UI
/// thread with a message loop; tests run their steps on that thread through Run.
/// </summary>
static class TestApp
{
	static MDIForm MForm;
	static Exception StartFailure;
	static readonly object Lock = new object();

	public static void Run(Action<MDIForm> Step)
	{
		lock (Lock)
			if (MForm == null)
			{
				ManualResetEvent Ready = new ManualResetEvent(false);
				Thread UI = new Thread(() =>
				{
					try
					{
						MForm = new MDIForm();
						MForm.Shown += (s, e) => Ready.Set();
						Application.Run(MForm);
					}
					catch (Exception ex)
					{
						StartFailure = ex;
						Ready.Set();
					}
				});
				UI.SetApartmentState(ApartmentState.STA);
				UI.IsBackground = true;
				UI.Start();
				Ready.WaitOne();
				// Ends the message loop before the runner exits, so the UI thread is not aborted.
				AppDomain.CurrentDomain.ProcessExit += (s, e) =>
				{
					MForm.BeginInvoke((MethodInvoker)Application.ExitThread);
					UI.Join(5000);
				};
			}
		if (StartFailure != null)
			throw new Exception("Main window failed", StartFailure);
		Exception Failure = null;
		MForm.Invoke((MethodInvoker)delegate
		{
			try { Step(MForm); }
			catch (Exception ex) { Failure = ex; }
		});
		if (Failure != null)
			throw new Exception("Step failed", Failure);
	}

	// A non-public field, and a non-public or public (sender, e) handler called as its control
	// calls it.
	public static object F(object o, string s) { return o.GetType().GetField(s, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
	public static void Call(object o, string s, object e = null, object Sender = null)
	{
		o.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).First(m => m.Name == s && m.GetParameters().Length == 2).Invoke(o, new object[] { Sender, e ?? EventArgs.Empty });
	}

	// The command bytes behind an event editor's tree node.
	public static byte[] Data(TreeNode Node) { return ((TreeNodeExt)Node.Tag).nData; }

	// Answers the next modal dialog from inside its modal loop.
	public static void Answer<T>(MDIForm MForm, Action<T> Fill) where T : Form
	{
		MForm.BeginInvoke((MethodInvoker)delegate { Fill(Application.OpenForms.OfType<T>().Last()); });
	}

	// Answers the next modal dialog: puts sText in its prompt and presses OK, or Cancel when
	// sText is null.
	public static void AnswerPrompt(MDIForm MForm, string sText)
	{
		MForm.BeginInvoke((MethodInvoker)delegate
		{
			foreach (Form Open in Application.OpenForms)
				if (Open is PromptForm)
				{
					((PromptForm)Open).PromptText.Text = "typed";
					if (sText != null)
						((PromptForm)Open).PromptText.Text = sText;
					((Button)(sText != null ? Open.AcceptButton : Open.CancelButton)).PerformClick();
				}
		});
	}

	/// <summary>
	/// Opens a fresh test image (written to a temporary file) in the main window.
	/// </summary>
	public static string Open(MDIForm MForm, TestRom Rom)
	{
		string sFile = Rom.Write();
		Assert.True(MForm.LoadROM(sFile));
		return sFile;
	}
}
