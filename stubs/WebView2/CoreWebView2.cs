// Stand-in for the core of the WebView2 browser (Microsoft.Web.WebView2.Core), whose Edge runtime
// cannot run on these machines. Navigate raises NavigationStarting like the browser does; nothing
// else is loaded, so the other events are never raised.
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.Core;

public class CoreWebView2Environment
{
    public static Task<CoreWebView2Environment> CreateAsync(string? browserExecutableFolder = null, string? userDataFolder = null)
        => Task.FromResult(new CoreWebView2Environment());
}

public class CoreWebView2Settings
{
    public bool AreDevToolsEnabled { get; set; } = true;
    public bool AreDefaultContextMenusEnabled { get; set; } = true;
    public bool IsStatusBarEnabled { get; set; } = true;
    public bool AreBrowserAcceleratorKeysEnabled { get; set; } = true;
    public bool IsWebMessageEnabled { get; set; } = true;
    public bool AreHostObjectsAllowed { get; set; } = true;
    public bool IsGeneralAutofillEnabled { get; set; } = true;
    public bool IsPasswordAutosaveEnabled { get; set; } = true;
    public bool IsZoomControlEnabled { get; set; } = true;
    public bool AreDefaultScriptDialogsEnabled { get; set; } = true;
}

public class CoreWebView2
{
    private readonly Control _view;

    internal CoreWebView2(Control view)
    {
        _view = view;
    }

    public CoreWebView2Settings Settings { get; } = new();

    public event EventHandler<CoreWebView2NavigationStartingEventArgs>? NavigationStarting;
    // Subscribed to by the shell, but nothing here opens windows, checks certificates or downloads.
#pragma warning disable CS0067
    public event EventHandler<CoreWebView2NewWindowRequestedEventArgs>? NewWindowRequested;
    public event EventHandler<CoreWebView2ServerCertificateErrorDetectedEventArgs>? ServerCertificateErrorDetected;
    public event EventHandler<CoreWebView2DownloadStartingEventArgs>? DownloadStarting;
#pragma warning restore CS0067

    /// <summary>
    /// A navigation that a handler cancels leaves the view where it was.
    /// </summary>
    public void Navigate(string uri)
    {
        var e = new CoreWebView2NavigationStartingEventArgs(uri);
        NavigationStarting?.Invoke(this, e);
        if (!e.Cancel)
        {
            _view.Text = uri;
        }
    }
}

public class CoreWebView2NavigationStartingEventArgs : EventArgs
{
    internal CoreWebView2NavigationStartingEventArgs(string uri)
    {
        Uri = uri;
    }

    public string Uri { get; }
    public bool Cancel { get; set; }
}

public class CoreWebView2NewWindowRequestedEventArgs : EventArgs
{
    public string Uri { get; } = "";
    public bool Handled { get; set; }
}

public class CoreWebView2ServerCertificateErrorDetectedEventArgs : EventArgs
{
    public string RequestUri { get; } = "";
    public CoreWebView2ServerCertificateErrorAction Action { get; set; }
}

public class CoreWebView2DownloadStartingEventArgs : EventArgs
{
    public string ResultFilePath { get; set; } = "";
    public bool Handled { get; set; }
}

public enum CoreWebView2ServerCertificateErrorAction
{
    AlwaysAllow,
    Cancel,
    Default,
}
