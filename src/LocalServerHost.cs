/*
 * Finds a Python interpreter and a server script beside the program, runs the script as a hidden
 * child process bound to loopback, and polls its root URL until it answers. Dispose kills whatever
 * process the last Start recorded in the single Process field.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalmeLin.Desktop;

internal sealed class LocalServerHost : IDisposable
{
    private Process? _process;

    public bool IsRunning => _process is { HasExited: false };

    /// <summary>
    /// The bundled interpreter under host\python wins over one in a python folder beside the
    /// executable. Null means neither exists.
    /// </summary>
    public static string? FindPython()
    {
        var baseDir = AppContext.BaseDirectory;
        var embedded = Path.Combine(baseDir, "host", "python", "python.exe");
        if (File.Exists(embedded))
        {
            return embedded;
        }

        var near = Path.Combine(baseDir, "python", "python.exe");
        return File.Exists(near) ? near : null;
    }

    public static string? FindServerPy()
    {
        var baseDir = AppContext.BaseDirectory;
        var embedded = Path.Combine(baseDir, "host", "app", "server.py");
        if (File.Exists(embedded))
        {
            return embedded;
        }

        var dir = new DirectoryInfo(baseDir);
        // Checks the base directory and up to seven parents, stopping at the drive root. A folder
        // only counts if it also holds admin\index.html.
        for (var i = 0; i < 8 && dir != null; i++, dir = dir.Parent)
        {
            var p = Path.Combine(dir.FullName, "server.py");
            if (File.Exists(p) && File.Exists(Path.Combine(dir.FullName, "admin", "index.html")))
            {
                return p;
            }
        }

        return null;
    }

    public void Start(AppConfig cfg)
    {
        var server = FindServerPy() ?? throw new FileNotFoundException("server.py کارنو پلاس کنار برنامه پیدا نشد.");
        // Without a bundled interpreter, the bare name "python" is used and left to the system to
        // resolve.
        var python = FindPython() ?? "python";
        var root = Path.GetDirectoryName(server)!;
        var psi = new ProcessStartInfo
        {
            FileName = python,
            UseShellExecute = false,
            CreateNoWindow = true,
            WindowStyle = ProcessWindowStyle.Hidden,
            WorkingDirectory = root,
        };
        // Quoting keeps a script path that contains spaces as one argument.
        psi.Arguments = "\"" + server + "\"";
        psi.Environment["PORT"] = cfg.LocalPort.ToString();
        psi.Environment["TARIFF_BIND_HOST"] = "127.0.0.1";
        psi.Environment["KARNO_DESKTOP"] = "1";
        psi.Environment["TARIFF_PRODUCTION"] = "0";
        _process = Process.Start(psi) ?? throw new InvalidOperationException("شروع سرور محلی ناموفق بود.");
        AppPaths.Log($"local server pid={_process.Id} port={cfg.LocalPort}");
    }

    public static async Task<bool> WaitHealthyAsync(string origin, TimeSpan timeout)
    {
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
        var sw = Stopwatch.StartNew();
        while (sw.Elapsed < timeout)
        {
            try
            {
                var res = await http.GetAsync(origin.TrimEnd('/') + "/");
                // Any status below 500, including 404, means the server is up. Connection errors
                // and the 2 s per-request timeout are retried every 400 ms. The deadline is only
                // checked between attempts, so a call can overrun it by one request.
                if ((int)res.StatusCode < 500)
                {
                    return true;
                }
            }
            catch
            {
            }

            await Task.Delay(400);
        }

        return false;
    }

    /// <summary>
    /// Kills the Python process (net48 cannot kill a whole process tree) and waits up to 5 s.
    /// </summary>
    public void Dispose()
    {
        try
        {
            if (_process is { HasExited: false })
            {
                _process.Kill();
                _process.WaitForExit(5000);
            }
        }
        catch
        {
        }

        // Releases the process handle as well, so each restart from Settings does not keep one.
        _process?.Dispose();
        // Clearing the field makes IsRunning false and turns a second Dispose into a no-op.
        _process = null;
    }
}
