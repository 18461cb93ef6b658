/*
 * Modal dialog that edits the passed-in configuration object in place: connection mode, cloud
 * address and local port. The values are saved to disk when the save button is clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalmeLin.Desktop;

internal sealed class SettingsForm : Form
{
    private readonly AppConfig _cfg;
    private readonly ComboBox _mode = new();
    private readonly TextBox _url = new();
    private readonly NumericUpDown _port = new();

    public SettingsForm(AppConfig cfg)
    {
        _cfg = cfg;
        Text = "تنظیمات کارنو پلاس";
        Width = 520;
        Height = 280;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        StartPosition = FormStartPosition.CenterParent;
        RightToLeft = RightToLeft.Yes;
        RightToLeftLayout = true;
        Font = new Font("Segoe UI", 10F);

        var modeLabel = new Label { Text = "حالت اتصال", AutoSize = true, Left = 24, Top = 24 };
        _mode.DropDownStyle = ComboBoxStyle.DropDownList;
        _mode.Items.AddRange(new object[] { "cloud — کارنو‌پلاس ابری", "local — سرور همین رایانه" });
        _mode.Left = 24;
        _mode.Top = 48;
        _mode.Width = 450;
        // Item 1 is local mode. Any other Mode selects item 0, cloud.
        _mode.SelectedIndex = string.Equals(cfg.Mode, "local", StringComparison.OrdinalIgnoreCase) ? 1 : 0;

        var urlLabel = new Label { Text = "نشانی ابری", AutoSize = true, Left = 24, Top = 92 };
        _url.Left = 24;
        _url.Top = 116;
        _url.Width = 450;
        _url.Text = cfg.CloudUrl;

        var portLabel = new Label { Text = "پورت سرور محلی", AutoSize = true, Left = 24, Top = 156 };
        _port.Left = 200;
        _port.Top = 152;
        _port.Minimum = 1025;
        _port.Maximum = 65000;
        // NumericUpDown rejects values outside its range, so the stored port is clamped after the
        // bounds are set: 80 becomes 1025, 70000 becomes 65000, and 17800 stays.
        _port.Value = Math.Min(Math.Max(cfg.LocalPort, _port.Minimum), _port.Maximum);

        var save = new Button { Text = "ذخیره", DialogResult = DialogResult.OK, Left = 280, Top = 200, Width = 90 };
        var cancel = new Button { Text = "انصراف", DialogResult = DialogResult.Cancel, Left = 384, Top = 200, Width = 90 };
        // Writes to the caller's object and to disk before the dialog closes with OK. Cancel
        // leaves both untouched.
        save.Click += (_, _) =>
        {
            _cfg.Mode = _mode.SelectedIndex == 1 ? "local" : "cloud";
            // The address is only trimmed here. AppConfig.Origin removes trailing slashes later.
            _cfg.CloudUrl = _url.Text.Trim();
            _cfg.LocalPort = (int)_port.Value;
            _cfg.Save();
        };

        Controls.AddRange(new Control[] { modeLabel, _mode, urlLabel, _url, portLabel, _port, save, cancel });
        // Enter triggers save and Escape cancels.
        AcceptButton = save;
        CancelButton = cancel;
    }
}
