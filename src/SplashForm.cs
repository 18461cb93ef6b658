/*
 * Borderless, topmost splash that animates in, holds, fades out and closes itself with
 * DialogResult.OK, so ShowDialog returns on its own. One timer drives everything from the _t
 * counter: opacity, logo scale, underline width, and re-centering of the stacked logo, title, line
 * and subtitle.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TalmeLin.Desktop;

internal sealed class SplashForm : Form
{
    private readonly PictureBox _logo = new();
    private readonly Label _title = new();
    private readonly Label _sub = new();
    private readonly Panel _gold = new();
    private readonly System.Windows.Forms.Timer _anim = new();
    private float _t;

    public SplashForm()
    {
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.CenterScreen;
        Size = new Size(560, 640);
        BackColor = Color.FromArgb(11, 45, 45);
        DoubleBuffered = true;
        ShowInTaskbar = false;
        TopMost = true;
        // Starts transparent. The timer starts on Shown and fades the form in.
        Opacity = 0;

        _logo.SizeMode = PictureBoxSizeMode.Zoom;
        _logo.Size = new Size(280, 220);
        _logo.BackColor = Color.Transparent;
        var logoPath = Path.Combine(AppContext.BaseDirectory, "Assets", "logo-splash.png");
        if (File.Exists(logoPath))
        {
            _logo.Image = Image.FromFile(logoPath);
        }

        Controls.Add(_logo);

        _title.AutoSize = false;
        _title.Text = "کارنو پلاس";
        _title.ForeColor = Color.FromArgb(245, 183, 49);
        _title.Font = new Font("Segoe UI", 26F, FontStyle.Bold);
        _title.TextAlign = ContentAlignment.MiddleCenter;
        _title.Size = new Size(520, 48);
        Controls.Add(_title);

        _sub.AutoSize = false;
        _sub.Text = "سامانه تخصصی تجارت، گمرک و سرمایه‌گذاری";
        _sub.ForeColor = Color.FromArgb(200, 232, 238, 246);
        _sub.Font = new Font("Segoe UI", 11F);
        _sub.TextAlign = ContentAlignment.MiddleCenter;
        _sub.Size = new Size(520, 32);
        Controls.Add(_sub);

        _gold.BackColor = Color.FromArgb(245, 183, 49);
        _gold.Size = new Size(0, 3);
        Controls.Add(_gold);

        Layout += (_, _) => Place();
        Place();

        _anim.Interval = 16;
        _anim.Tick += (_, _) =>
        {
            // _t grows by a fixed 0.016 per tick, not by measured time, so the schedule is counted
            // in ticks: closing at 2.65 takes about 166 ticks.
            _t += 0.016f;
            // Fade-in: opacity is 0.5 at _t = 0.175 and full from 0.35.
            Opacity = Math.Min(1, _t / 0.35);
            // The logo grows from 86% to full size over 0.9. At _t = 0.45, EaseOut(0.5) = 0.75,
            // giving scale 0.965 and a 270x212 logo.
            var scale = 0.86f + 0.14f * EaseOut(_t / 0.9f);
            _logo.Size = new Size((int)(280 * scale), (int)(220 * scale));
            Place();
            // The underline starts at 0.35 and reaches 220 px at 1.05; at _t = 0.7 it is 110 px.
            // It is re-centered here because Place does not set its Left.
            var lineW = (int)(220 * Math.Min(1f, Math.Max(0f, (_t - 0.35f) / 0.7f)));
            _gold.Width = lineW;
            _gold.Left = (ClientSize.Width - lineW) / 2;
            if (_t >= 2.35f)
            {
                // Fade-out starts at 2.35 and reaches 0 at 2.63. The form closes at 2.65.
                Opacity = Math.Max(0, 1 - ((_t - 2.35f) / 0.28));
                if (_t >= 2.65f)
                {
                    _anim.Stop();
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        };
        Shown += (_, _) => _anim.Start();
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
        using var br = new System.Drawing.Drawing2D.LinearGradientBrush(
            ClientRectangle,
            Color.FromArgb(7, 32, 32),
            Color.FromArgb(0, 77, 77),
            90f);
        e.Graphics.FillRectangle(br, ClientRectangle);
        using var pen = new Pen(Color.FromArgb(40, 85, 201, 195), 1.5f);
        // Faint ring, 320 px across, centered on the full-size logo.
        e.Graphics.DrawEllipse(pen, ClientSize.Width / 2 - 160, 70, 320, 320);
    }

    private void Place()
    {
        _logo.Left = (ClientSize.Width - _logo.Width) / 2;
        _logo.Top = 120;
        _title.Left = (ClientSize.Width - _title.Width) / 2;
        _title.Top = _logo.Bottom + 28;
        _gold.Top = _title.Bottom + 10;
        _gold.Height = 3;
        _sub.Left = (ClientSize.Width - _sub.Width) / 2;
        _sub.Top = _gold.Bottom + 18;
    }

    private static float EaseOut(float t)
    {
        // Clamped to 0..1, then quadratic ease-out: 0.5 maps to 0.75.
        t = Math.Min(Math.Max(t, 0), 1);
        return 1 - ((1 - t) * (1 - t));
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The timer stops before disposal so no tick touches a disposed form. The logo image
            // is disposed because Image.FromFile keeps the file open.
            _anim.Stop();
            _anim.Dispose();
            _logo.Image?.Dispose();
        }

        base.Dispose(disposing);
    }
}
