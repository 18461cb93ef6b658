/*
 * Derives every folder and file the shell uses under the per-user local application data folder,
 * plus the user's Downloads folder, and appends lines to a text log.
 */
using System;
using System.IO;

namespace TalmeLin.Desktop;

internal static class AppPaths
{
    public static string Root => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TalmeLin");
    public static string Logs => Path.Combine(Root, "logs");
    public static string ConfigFile => Path.Combine(Root, "config", "desktop.json");
    public static string Downloads => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");

    public static void Ensure()
    {
        foreach (var d in new[] { Root, Logs, Path.GetDirectoryName(ConfigFile)!, Downloads })
        {
            Directory.CreateDirectory(d);
        }
    }

    public static void Log(string message)
    {
        try
        {
            Ensure();
            // Errors are swallowed, so callers can log from inside their own catch blocks without
            // raising a second exception.
            File.AppendAllText(Path.Combine(Logs, "desktop-shell.log"), $"[{DateTime.Now:O}] {message}{Environment.NewLine}");
        }
        catch
        {
        }
    }
}
