using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using Xunit;

// The windows share one display and the config folder is process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalmeLin.Desktop.Tests;

/// <summary>
/// Points local application data (XDG_DATA_HOME under Mono) at a fresh folder for each test, so
/// the user's real config and log are left alone.
/// </summary>
public abstract class AppDataTest : IDisposable
{
    protected readonly string _dataHome = Path.Combine(Path.GetTempPath(), "talmelin-tests-" + Guid.NewGuid().ToString("N"));

    protected AppDataTest()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataHome);
    }

    protected static string LogText => File.ReadAllText(Path.Combine(AppPaths.Logs, "desktop-shell.log"));

    protected static WebView2 ViewOf(Form form) => form.Controls.OfType<WebView2>().Single();

    public void Dispose()
    {
        if (Directory.Exists(_dataHome))
        {
            Directory.Delete(_dataHome, true);
        }
    }
}
