/*
 * Checks that a missing, truncated or null config file loads defaults and is written back with
 * them, and that saved values read back with Origin picked by Mode.
 */
using System.IO;
using Xunit;

namespace TalmeLin.Desktop.Tests;

public class AppConfigTests : AppDataTest
{
    [Fact]
    public void MissingBrokenOrNullFileGivesDefaultsWrittenBack()
    {
        // The base class gives each test an empty data folder, so this Load finds no file and the
        // next check reads what it wrote.
        Assert.Equal("https://talmelin.ir", AppConfig.Load().Origin);
        Assert.Contains("\"LocalPort\": 17800", File.ReadAllText(AppPaths.ConfigFile));

        File.WriteAllText(AppPaths.ConfigFile, "{ \"Mode\": ");
        Assert.Equal("cloud", AppConfig.Load().Mode);
        Assert.Contains("config load: ", LogText);
        Assert.Contains("\"Mode\": \"cloud\"", File.ReadAllText(AppPaths.ConfigFile));

        File.WriteAllText(AppPaths.ConfigFile, "null");
        Assert.Equal(17800, AppConfig.Load().LocalPort);
        Assert.Contains("\"CloudUrl\": \"https://talmelin.ir\"", File.ReadAllText(AppPaths.ConfigFile));
    }

    [Fact]
    public void SavedValuesAreReadBackAndOriginFollowsMode()
    {
        // Mode in upper case still selects the local origin, built from loopback and the port.
        new AppConfig { Mode = "LOCAL", CloudUrl = "https://app.talmelin.ir/", LocalPort = 18123 }.Save();
        var cfg = AppConfig.Load();
        Assert.Equal("https://app.talmelin.ir/", cfg.CloudUrl);
        Assert.Equal("http://127.0.0.1:18123", cfg.Origin);

        cfg.Mode = "cloud";
        // Origin drops the trailing slash, and a null CloudUrl falls back to the default address.
        Assert.Equal("https://app.talmelin.ir", cfg.Origin);
        cfg.CloudUrl = null!;
        Assert.Equal("https://talmelin.ir", cfg.Origin);
    }
}
