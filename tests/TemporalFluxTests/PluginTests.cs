/*
 * Checks that exactly one plugin is loaded and that its menu is in the main menu. Opening an image
 * must record Init then GetRecords in the plugin's sCalls field, and the window's OnClose handler
 * must record Close. An edit to the plugin's first record is written at file offset 0xFFC0 by
 * SaveROM, which clears its modified flag.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FluxShared;
using Xunit;

public class PluginTests
{
	[Fact]
	public void ExamplePluginIsLoadedShownAndCalledInOrder()
	{
		TestApp.Run(MForm =>
		{
			IFluxPlugin Plugin = Assert.Single(MForm.Plugins);
			Assert.Equal("Example Plugin", Plugin.sPlugName);
			Assert.Contains(Plugin.PlugMenu, MForm.Menu.MenuItems.Cast<MenuItem>());

			string sFile = TestApp.Open(MForm, new TestRom());
			// sCalls is read by reflection on the plugin's own type. Each call is followed by a
			// space, which is why the prefix and suffix checks include the trailing space.
			string sCalls = (string)Plugin.GetType().GetField("sCalls").GetValue(Plugin);
			Assert.StartsWith("Init GetRecords ", sCalls);

			// Its modified record is saved with Save ROM.
			SaveRecord Title = Plugin.RecList[0][0];
			Title.nData[0] = (byte)'X';
			Title.bModified = true;
			MForm.SaveROM();
			Assert.Equal((byte)'X', File.ReadAllBytes(sFile)[0xFFC0]);
			Assert.False(Title.bModified);

			// What the main window runs when the program closes.
			MForm.GetType().GetMethod("OnClose", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(MForm, new object[] { MForm, new FormClosedEventArgs(CloseReason.UserClosing) });
			Assert.EndsWith("Close ", (string)Plugin.GetType().GetField("sCalls").GetValue(Plugin));
		});
	}
}
