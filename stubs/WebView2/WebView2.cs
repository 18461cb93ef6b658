// Stand-in for the WebView2 WinForms control (Microsoft.Web.WebView2), whose Edge runtime cannot
// run on these machines. It renders no page: it shows the address its CoreWebView2 last went to.
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms;

public class WebView2 : Control
{
    public WebView2()
    {
        BackColor = Color.White;
        ForeColor = Color.Black;
    }

    /// <summary>
    /// Null until EnsureCoreWebView2Async has run.
    /// </summary>
    public CoreWebView2 CoreWebView2 { get; private set; } = null!;

    /// <summary>
    /// Each call gives the control a new core, so handlers from an earlier setup are dropped.
    /// </summary>
    public Task EnsureCoreWebView2Async(CoreWebView2Environment? environment = null)
    {
        CoreWebView2 = new CoreWebView2(this);
        return Task.FromResult(0);
    }

    protected override void OnTextChanged(System.EventArgs e)
    {
        base.OnTextChanged(e);
        Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        using var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        using var brush = new SolidBrush(ForeColor);
        e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
    }
}
