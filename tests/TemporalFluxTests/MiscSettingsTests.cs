using FluxShared;
using Xunit;

public class MiscSettingsTests
{
	[Fact]
	public void SettingsSurviveSaveAndReopen()
	{
		TestApp.Run(MForm =>
		{
			string sFile = TestApp.Open(MForm, new TestRom());
			MForm.MSForm.ManagePartyLocSpin.Value = 0x21;
			MForm.MSForm.DactylMapSpin.Value = 0x1F0;
			MForm.MSForm.EpochLastVillageSpin.Value = 7;
			MForm.MSForm.PartyEquipSpin.Value = 3;
			MForm.MSForm.BattleMusicCombo.SelectedIndex = 5;
			MForm.MSForm.DoorSoundCombo.SelectedIndex = 9;
			MForm.MSForm.PartyMenuNPCCombo.SelectedIndex = 4;
			MForm.SaveROM();
			Assert.True(MForm.LoadROM(sFile));

			Assert.Equal(0x21, MForm.MSForm.ManagePartyLocSpin.Value);
			Assert.Equal(0x1F0, MForm.MSForm.DactylMapSpin.Value);
			Assert.Equal(7, MForm.MSForm.EpochLastVillageSpin.Value);
			Assert.Equal(3, MForm.MSForm.PartyEquipSpin.Value);
			Assert.Equal(5, MForm.MSForm.BattleMusicCombo.SelectedIndex);
			Assert.Equal(9, MForm.MSForm.DoorSoundCombo.SelectedIndex);
			Assert.Equal(4, MForm.MSForm.PartyMenuNPCCombo.SelectedIndex);
			// The late Last Village byte follows the one the spin sets.
			Assert.Equal(7, GlobalShared.WorkingData[GlobalShared.GetRomAddr(RomAddr.EpochLastVillageLate)]);
		});
	}
}
