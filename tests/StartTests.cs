/*
 * Checks that the splash dismisses itself with OK and that a cloud-mode main window loads the
 * saved address.
 */
using System.Windows.Forms;
using Xunit;

namespace TalmeLin.Desktop.Tests;

public class StartTests : AppDataTest
{
    [Fact]
    public void SplashClosesByItself()
    {
        using var splash = new SplashForm();
        Assert.Equal(DialogResult.OK, splash.ShowDialog());
    }

    [Fact]
    public void MainWindowInCloudModeLoadsCloudUrl()
    {
        new AppConfig { CloudUrl = "https://app.talmelin.ir" }.Save();
        using var form = new MainForm();
        form.Show();
        // The loaded address gains a trailing slash.
        Assert.Equal("https://app.talmelin.ir/", ViewOf(form).Text);
    }
}
