/*
 * Checks that opening an image sets the type from the header's region byte at 0xFFD9 and version
 * byte at 0xFFDB (1,0 gives 0; 1,1 gives 1; 0,0 gives 2). It also checks that an image one byte
 * under 0x400000, or one with an unknown region byte, is refused and leaves the working data array
 * in place.
 */
using System.IO;
using FluxShared;
using Xunit;

public class OpenRomTests
{
	[Theory]
	[InlineData(1, 0, 0)]
	[InlineData(1, 1, 1)]
	[InlineData(0, 0, 2)]
	public void OpenRomTakesTypeFromHeader(byte nRegion, byte nVersion, byte nType)
	{
		TestApp.Run(MForm =>
		{
			TestRom Rom = new TestRom(nType);
			Assert.Equal(nRegion, Rom.Data[0xFFD9]);
			Assert.Equal(nVersion, Rom.Data[0xFFDB]);
			string sFile = TestApp.Open(MForm, Rom);
			Assert.Equal(nType, GlobalShared.nRomType);
			Assert.Equal(sFile, MForm.OpenROM.FileName);
			Assert.Equal(Rom.Data, GlobalShared.WorkingData);
		});
	}

	[Fact]
	public void OpenRomRefusesSmallOrUnknownImage()
	{
		TestApp.Run(MForm =>
		{
			byte[] nBefore = GlobalShared.WorkingData;
			string sSmall = Path.GetTempFileName();
			File.WriteAllBytes(sSmall, new byte[0x3FFFFF]);
			Assert.False(MForm.LoadROM(sSmall));
			byte[] nUnknown = new byte[0x400000];
			nUnknown[0xFFD9] = 2;
			File.WriteAllBytes(sSmall, nUnknown);
			Assert.False(MForm.LoadROM(sSmall));
			Assert.Same(nBefore, GlobalShared.WorkingData);
		});
	}
}
