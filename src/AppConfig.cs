/*
 * Holds the connection settings that are read from and written to the JSON config file, and
 * derives from them the origin the windows load.
 */
using System;
using System.IO;
using System.Text.Json;

namespace TalmeLin.Desktop;

internal sealed class AppConfig
{
    public string Mode { get; set; } = "cloud";
    public string CloudUrl { get; set; } = "https://talmelin.ir";
    public int LocalPort { get; set; } = 17800;
    public bool OpenAdminSeparate { get; set; } = true;

    public string Origin => string.Equals(Mode, "local", StringComparison.OrdinalIgnoreCase)
        ? $"http://127.0.0.1:{LocalPort}"
        : (CloudUrl ?? "https://talmelin.ir").TrimEnd('/');

    public static AppConfig Load()
    {
        AppPaths.Ensure();
        try
        {
            if (File.Exists(AppPaths.ConfigFile))
            {
                var cfg = JsonSerializer.Deserialize<AppConfig>(File.ReadAllText(AppPaths.ConfigFile));
                if (cfg != null)
                {
                    return cfg;
                }
            }
        }
        catch (Exception ex)
        {
            AppPaths.Log("config load: " + ex.Message);
        }

        // A missing file, unreadable JSON or a literal null all end here, and the defaults are
        // written back to disk.
        var fresh = new AppConfig();
        fresh.Save();
        return fresh;
    }

    public void Save()
    {
        AppPaths.Ensure();
        var json = JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true });
        File.WriteAllText(AppPaths.ConfigFile, json);
    }
}
