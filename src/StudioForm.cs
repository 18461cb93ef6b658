/*
 * Shows a maximized right-to-left window that hosts the origin's "/studio" page, with a full-size
 * label shown while the embedded browser starts. On Load it passes the WebView2 control to
 * WebViewSetup.PrepareAsync with its own user-data folder and no admin or studio callbacks. It
 * then navigates and swaps the label for the browser. On failure the label shows the error message
 * and the full exception is logged.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TalmeLin.Desktop;

internal sealed class StudioForm : Form
{
    private readonly WebView2 _web = new();
    private readonly Label _splash = new();
    private readonly string _url;

    public StudioForm(string origin)
    {
        _url = origin.TrimEnd('/') + "/studio";
        Text = "استودیو — کارنو پلاس";
        Width = 1280;
        Height = 840;
        MinimumSize = new Size(960, 640);
        StartPosition = FormStartPosition.CenterScreen;
        WindowState = FormWindowState.Maximized;
        BackColor = Color.FromArgb(11, 45, 45);
        RightToLeft = RightToLeft.Yes;
        RightToLeftLayout = true;
        // Any icon load failure is swallowed and the form keeps its default icon.
        try
        {
            var ico = Path.Combine(AppContext.BaseDirectory, "Assets", "app.ico");
            if (File.Exists(ico)) Icon = new Icon(ico);
        }
        catch
        {
        }
        _splash.Dock = DockStyle.Fill;
        _splash.TextAlign = ContentAlignment.MiddleCenter;
        _splash.ForeColor = Color.FromArgb(232, 238, 246);
        _splash.Font = new Font("Segoe UI", 12f);
        _splash.Text = "در حال باز کردن استودیو…";
        Controls.Add(_splash);
        _web.Dock = DockStyle.Fill;
        // The browser stays hidden until setup succeeds, so the splash label shows in its place.
        _web.Visible = false;
        Controls.Add(_web);
        Load += async (_, _) =>
        {
            try
            {
                await WebViewSetup.PrepareAsync(
                    _web,
                    Path.Combine(AppPaths.Root, "webview-studio"),
                    _url,
                    null,
                    null);
                // CoreWebView2 is set only once PrepareAsync's EnsureCoreWebView2Async completes,
                // so navigation must follow the await.
                _web.CoreWebView2.Navigate(_url);
                _web.Visible = true;
                _splash.Visible = false;
            }
            catch (Exception ex)
            {
                _splash.Text = "WebView2 آماده نیست.\n" + ex.Message;
                AppPaths.Log(ex.ToString());
            }
        };
    }
}
