using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace TalmeLin.Desktop.Tests;

public class LocalServerTests : AppDataTest
{
    [Fact]
    public async Task MainWindowInLocalModeStartsServerLoadsItAndStopsItOnClose()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var origin = $"http://127.0.0.1:{port}";
        new AppConfig { Mode = "local", LocalPort = port }.Save();

        // The window's async start resumes through the WinForms message loop, pumped here.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        var form = new MainForm();
        try
        {
            form.Show();
            var view = ViewOf(form);
            var waited = Stopwatch.StartNew();
            while (view.Text.Length == 0 && waited.Elapsed < TimeSpan.FromSeconds(30))
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }

            Assert.Equal(origin + "/", view.Text);
            Assert.Contains("local server pid=", LogText);
        }
        finally
        {
            // Closing is the step under test, and on a failed assertion it still stops the server.
            form.Close();
        }

        // Nothing pumps the window's messages any more, so the last probe resumes off its thread.
        SynchronizationContext.SetSynchronizationContext(null);
        Assert.False(await LocalServerHost.WaitHealthyAsync(origin, TimeSpan.FromSeconds(1)));
    }
}
