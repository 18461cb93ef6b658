/*
 * Acts as the main window. It loads the configuration, reuses or starts the loopback server in
 * local mode, and opens the site root in WebView2 while a solid panel hides it. Admin and studio
 * pages open in separate owned windows, one instance each, through a hidden menu, keyboard
 * shortcuts or callbacks given to WebViewSetup. Saving the settings dialog reruns the same start
 * sequence, which first disposes any server process this form started.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace TalmeLin.Desktop;

internal sealed class MainForm : Form
{
    private readonly WebView2 _web = new();
    private readonly Panel _veil = new();
    private LocalServerHost? _host;
    /// <summary>
    /// Read at construction and again at every start, so the file on disk is the source of truth.
    /// </summary>
    private AppConfig _cfg = AppConfig.Load();
    private string _origin = "https://talmelin.ir";
    private AdminForm? _admin;
    private StudioForm? _studio;

    public MainForm()
    {
        Text = "کارنو پلاس";
        Width = 1366;
        Height = 860;
        MinimumSize = new Size(1024, 700);
        StartPosition = FormStartPosition.CenterScreen;
        WindowState = FormWindowState.Maximized;
        BackColor = Color.FromArgb(11, 45, 45);
        RightToLeft = RightToLeft.Yes;
        RightToLeftLayout = true;
        // KeyPreview sends key presses to the form's KeyDown before the focused control.
        // Ctrl+Shift+A opens admin, Ctrl+Shift+S opens the studio and Ctrl+comma opens settings.
        KeyPreview = true;
        try
        {
            var ico = Path.Combine(AppContext.BaseDirectory, "Assets", "app.ico");
            if (File.Exists(ico))
            {
                Icon = new Icon(ico);
            }
        }
        catch
        {
        }

        _web.Dock = DockStyle.Fill;
        _web.Visible = false;
        Controls.Add(_web);
        _veil.Dock = DockStyle.Fill;
        _veil.BackColor = Color.FromArgb(11, 45, 45);
        Controls.Add(_veil);
        _veil.BringToFront();

        var menu = new MenuStrip { Visible = false, ImageScalingSize = new Size(16, 16) };
        var tools = new ToolStripMenuItem("کارنو");
        tools.DropDownItems.Add("پنل ادمین", null, (_, _) => OpenAdmin());
        tools.DropDownItems.Add("استودیو", null, (_, _) => OpenStudio());
        tools.DropDownItems.Add(new ToolStripSeparator());
        tools.DropDownItems.Add("تنظیمات اتصال", null, (_, _) => OpenSettings());
        menu.Items.Add(tools);
        MainMenuStrip = menu;
        Controls.Add(menu);

        KeyDown += (_, e) =>
        {
            if (e.Control && e.Shift && e.KeyCode == Keys.A)
            {
                e.Handled = true;
                OpenAdmin();
            }

            if (e.Control && e.Shift && e.KeyCode == Keys.S)
            {
                e.Handled = true;
                OpenStudio();
            }

            if (e.Control && e.KeyCode == Keys.Oemcomma)
            {
                e.Handled = true;
                OpenSettings();
            }
        };

        Load += async (_, _) => await StartAsync();
        FormClosing += (_, _) =>
        {
            // The server is stopped first. Each child window closes in its own try, so one failure
            // does not skip the other.
            _host?.Dispose();
            try
            {
                _admin?.Close();
            }
            catch
            {
            }

            try
            {
                _studio?.Close();
            }
            catch
            {
            }
        };
    }

    private void OpenAdmin(string? url = null)
    {
        // A window that is still open and visible is brought forward instead of a second one being
        // created.
        if (_admin is { IsDisposed: false, Visible: true })
        {
            _admin.Activate();
            return;
        }

        // فقط ادمین: هرگز پنل مدیر در همین پنجره لود نمی‌شود
        _admin = new AdminForm(_origin, url);
        _admin.Show(this);
    }

    private void OpenStudio(string? url = null)
    {
        if (_studio is { IsDisposed: false, Visible: true })
        {
            _studio.Activate();
            return;
        }

        _studio = new StudioForm(_origin);
        _studio.Show(this);
    }

    private async void OpenSettings()
    {
        using var dlg = new SettingsForm(_cfg);
        if (dlg.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }

        // The dialog has already saved its values, so they are re-read from disk before
        // restarting.
        _cfg = AppConfig.Load();
        await StartAsync();
    }

    private async Task StartAsync()
    {
        _veil.Visible = true;
        _web.Visible = false;
        try
        {
            // Restarting disposes the previous server process, if this form started one.
            _host?.Dispose();
            _host = null;
            _cfg = AppConfig.Load();
            if (string.Equals(_cfg.Mode, "local", StringComparison.OrdinalIgnoreCase))
            {
                _origin = $"http://127.0.0.1:{_cfg.LocalPort}";
                // A 2 s probe runs first. If something already answers on the port, no process is
                // started and _host stays null, so closing the form leaves that server running.
                if (!await LocalServerHost.WaitHealthyAsync(_origin, TimeSpan.FromSeconds(2)))
                {
                    _host = new LocalServerHost();
                    _host.Start(_cfg);
                    if (!await LocalServerHost.WaitHealthyAsync(_origin, TimeSpan.FromSeconds(60)))
                    {
                        MessageBox.Show(this, "سرور محلی بالا نیامد. Ctrl+, را بزنید و حالت ابری را انتخاب کنید.",
                            "کارنو پلاس", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Returning here keeps the veil up and the browser hidden until the
                        // settings are changed.
                        return;
                    }
                }
            }
            else
            {
                _origin = _cfg.Origin;
            }

            // The two callbacks let WebViewSetup hand a URI to OpenAdmin or OpenStudio.
            await WebViewSetup.PrepareAsync(
                _web, Path.Combine(AppPaths.Root, "webview-main"), _origin,
                uri => OpenAdmin(uri), uri => OpenStudio(uri));
            _web.CoreWebView2.Navigate(_origin.TrimEnd('/') + "/");
            _web.Visible = true;
            _veil.Visible = false;
            _web.BringToFront();
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, "خطا در شروع برنامه:\n" + ex.Message, "کارنو پلاس", MessageBoxButtons.OK, MessageBoxIcon.Error);
            AppPaths.Log(ex.ToString());
        }
    }
}
