/*
 * Hosts the admin web pages in their own window. A centered status label covers the form while the
 * WebView2 control is prepared on Load. The control is then navigated to the target URL and
 * swapped in. If preparation throws, the label stays and shows the failure instead.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;

namespace TalmeLin.Desktop;

/// <summary>پنجرهٔ مستقل پنل ادمین (وقتی ورود به پنجرهٔ بومی باز می‌شود).</summary>
internal sealed class AdminForm : Form
{
    private readonly string _url;
    private readonly WebView2 _web = new();
    private readonly Label _splash = new();

    public AdminForm(string origin, string? url = null)
    {
        _url = string.IsNullOrWhiteSpace(url) ? origin.TrimEnd('/') + "/admin/login" : url;
        Text = "پنل ادمین — کارنو پلاس";
        Width = 1280;
        Height = 840;
        MinimumSize = new Size(960, 640);
        StartPosition = FormStartPosition.CenterScreen;
        WindowState = FormWindowState.Maximized;
        BackColor = Color.FromArgb(11, 45, 45);
        RightToLeft = RightToLeft.Yes;
        RightToLeftLayout = true;
        TryIcon();
        _splash.Dock = DockStyle.Fill;
        _splash.TextAlign = ContentAlignment.MiddleCenter;
        _splash.ForeColor = Color.FromArgb(232, 238, 246);
        _splash.Font = new Font("Segoe UI", 12F);
        _splash.Text = "در حال باز کردن پنل ادمین…";
        Controls.Add(_splash);
        _web.Dock = DockStyle.Fill;
        _web.Visible = false;
        Controls.Add(_web);
        Load += async (_, _) => await StartAsync();
    }

    private void TryIcon()
    {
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
    }

    private async Task StartAsync()
    {
        try
        {
            await WebViewSetup.PrepareAsync(_web, Path.Combine(AppPaths.Root, "webview-admin"), _url, null, null);
            // Navigation only happens after PrepareAsync finishes. The browser is shown and the
            // label hidden last, so a failure leaves the label visible.
            _web.CoreWebView2.Navigate(_url);
            _web.Visible = true;
            _splash.Visible = false;
        }
        catch (Exception ex)
        {
            _splash.Text = "WebView2 روی این رایانه آماده نیست.\nنصب‌کننده را دوباره اجرا کنید.\n\n" + ex.Message;
            AppPaths.Log(ex.ToString());
        }
    }
}
