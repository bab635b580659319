using System.Windows.Forms;
using FluxShared;
using Xunit;

public class MiscSettingsTests
{
	[Fact]
	public void SettingsSurviveSaveAndReopen()
	{
		TestApp.Run(MForm =>
		{
			// The startup-location patch is not applied, so its word at 0xF2FD stays as it is.
			TestRom Rom = new TestRom();
			Rom.Data[0xF2FD] = 0x5A;
			string sFile = TestApp.Open(MForm, Rom);
			MForm.MSForm.ManagePartyLocSpin.Value = 0x21;
			MForm.MSForm.DactylMapSpin.Value = 0x1F0;
			MForm.MSForm.EpochLastVillageSpin.Value = 7;
			MForm.MSForm.PartyEquipSpin.Value = 3;
			MForm.MSForm.BattleMusicCombo.SelectedIndex = 5;
			MForm.MSForm.DoorSoundCombo.SelectedIndex = 9;
			MForm.MSForm.PartyMenuNPCCombo.SelectedIndex = 4;
			MForm.SaveROM();
			Assert.True(MForm.LoadROM(sFile));
			StatusBarPanel Status = (StatusBarPanel)TestApp.F(MForm, "MainStatus");
			Assert.StartsWith("Opened ", Status.Text);

			Assert.Equal(0x21, MForm.MSForm.ManagePartyLocSpin.Value);
			Assert.Equal(0x1F0, MForm.MSForm.DactylMapSpin.Value);
			Assert.Equal(7, MForm.MSForm.EpochLastVillageSpin.Value);
			Assert.Equal(3, MForm.MSForm.PartyEquipSpin.Value);
			Assert.Equal(5, MForm.MSForm.BattleMusicCombo.SelectedIndex);
			Assert.Equal(9, MForm.MSForm.DoorSoundCombo.SelectedIndex);
			Assert.Equal(4, MForm.MSForm.PartyMenuNPCCombo.SelectedIndex);
			// The late Last Village byte follows the one the spin sets.
			Assert.Equal(7, GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.EpochLastVillage2)]);
			Assert.Equal(0x5A, GlobalShared.WorkingData[0xF2FD]);

			// A type 2 image with party-menu music past the 72 songs shows the load error.
			TestRom Bad = new TestRom(2);
			Bad.Data[Bad.Addr(RomAddr.PartyMenuMusic)] = 0x60;
			TestApp.Open(MForm, Bad);
			Assert.Equal("Error - File may be corrupt", Status.Text);
		});
	}
}
