using System.IO;
using App.Text;
using FishingBot;
using Xunit;

public class ProgramTests
{
    [Fact]
    public void StopArgumentWritesTheFlagAndExitsZero()
    {
        File.Delete(FishingBot2.stopFlagPath);
        Assert.Equal(0, Program2.Main(new[] { StringTable.Text379() }));
        Assert.True(File.Exists(FishingBot2.stopFlagPath));
        File.Delete(FishingBot2.stopFlagPath);
    }

    [Fact]
    public void AnyOtherArgumentsExit64()
    {
        Assert.Equal(64, Program2.Main(new[] { "stop" }));
        Assert.Equal(64, Program2.Main(new[] { StringTable.Text379(), StringTable.Text379() }));
        Assert.False(File.Exists(FishingBot2.stopFlagPath));
    }
}
