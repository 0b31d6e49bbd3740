using System.IO;
using System.Threading.Tasks;
using FishingBot;
using Xunit;

public class LicenseTests
{
    // Needs the licence server stand-in (stubs/license-server.py), which refuses every key.
    [Fact]
    public async Task ActivationIsRefusedWithTheServersMessageAndNothingIsStored()
    {
        var refusal = await Assert.ThrowsAsync<LicenseException>(() => LicenseService.A("ABCDE-12345-ABCDE-12345-ABCDE-12345"));
        Assert.Equal("The licence server refused the key ABCDE...", refusal.Message);
        Assert.False(File.Exists(Path.Combine(FishingBot2.dataFolder, "license.key")));
    }

    [Fact]
    public async Task StoredStateIsRefusedWithAMessageWhenNoKeyIsStored()
    {
        LicenseService.A();
        Assert.False(await LicenseService.a());
        Assert.Contains("No licence key", LicenseService.Message);
    }
}
