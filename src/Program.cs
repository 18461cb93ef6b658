/*
 * With an --admin argument, the process shows only the admin window. Otherwise a modal splash runs
 * to completion before the main window opens.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace TalmeLin.Desktop;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        ApplicationConfiguration.Initialize();
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        AppPaths.Ensure();

        var isAdminProcess = Environment.GetCommandLineArgs()
            .Any(a => string.Equals(a, "--admin", StringComparison.OrdinalIgnoreCase));

        if (isAdminProcess)
        {
            // پنجرهٔ فقط ادمین — جدا از برنامهٔ اصلی
            var cfg = AppConfig.Load();
            LocalServerHost? host = null;
            // In local mode the server is started without waiting for it to answer. A start
            // failure is logged and the admin window still opens.
            if (string.Equals(cfg.Mode, "local", StringComparison.OrdinalIgnoreCase))
            {
                host = new LocalServerHost();
                try
                {
                    host.Start(cfg);
                }
                catch (Exception ex)
                {
                    AppPaths.Log(ex.ToString());
                }
            }

            try
            {
                Application.Run(new AdminForm(cfg.Origin));
            }
            finally
            {
                // Runs once the admin window closes and stops the server this process started.
                host?.Dispose();
            }

            return;
        }

        using (var splash = new SplashForm())
        {
            splash.ShowDialog();
        }

        Application.Run(new MainForm());
    }
}
