using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Text;
using FishingBot;
using Xunit;

public class ProgramTests
{
    [Fact]
    public void StopArgumentWritesTheFlagAndExitsZero()
    {
        File.Delete(FishingBot2.stopFlagPath);
        Assert.Equal(0, Program.Main(new[] { StringTable.Text379() }));
        Assert.True(File.Exists(FishingBot2.stopFlagPath));
        File.Delete(FishingBot2.stopFlagPath);
    }

    [Fact]
    public void AnyOtherArgumentsExit64()
    {
        Assert.Equal(64, Program.Main(new[] { "stop" }));
        Assert.Equal(64, Program.Main(new[] { StringTable.Text379(), StringTable.Text379() }));
        Assert.False(File.Exists(FishingBot2.stopFlagPath));
    }

    [Fact]
    public void ClosingTheLicenceGateUnacceptedExits2()
    {
        // The gate is the only window; it is closed once its stored-state check has run.
        using var closer = new Timer { Interval = 1500 };
        closer.Tick += (_, _) =>
        {
            closer.Stop();
            foreach (var form in Application.OpenForms.Cast<Form>().ToArray()) form.Close();
        };
        closer.Start();
        Assert.Equal(2, Program.Main(new string[0]));
    }
}
