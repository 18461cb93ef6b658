/*
 * Creates a WebView2 environment in a given user-data folder, restricts browser settings, and
 * attaches handlers that filter navigations, new windows, certificate errors and downloads.
 * Navigations and new-window requests are checked in the same order. Admin paths go to onAdmin and
 * studio paths to onStudio, each only when that callback is supplied. Every other URI must pass
 * OriginGuard.IsAllowed against origin. Callers must await PrepareAsync before touching
 * view.CoreWebView2.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.IO;
using System.Threading.Tasks;

namespace TalmeLin.Desktop;

internal static class WebViewSetup
{
    public static async Task PrepareAsync(
        WebView2 view,
        string userDataFolder,
        string origin,
        Action<string>? onAdmin = null,
        Action<string>? onStudio = null)
    {
        // CreateDirectory is a no-op when the folder already exists, so repeated setups reuse the
        // same profile.
        Directory.CreateDirectory(userDataFolder);
        var env = await CoreWebView2Environment.CreateAsync(null, userDataFolder);
        await view.EnsureCoreWebView2Async(env);
        var settings = view.CoreWebView2.Settings;
        settings.AreDevToolsEnabled = false;
        settings.AreDefaultContextMenusEnabled = true;
        settings.IsStatusBarEnabled = false;
        settings.AreBrowserAcceleratorKeysEnabled = false;
        // With web messages and host objects off, page script has no channel to host code.
        settings.IsWebMessageEnabled = false;
        settings.AreHostObjectsAllowed = false;
        settings.IsGeneralAutofillEnabled = false;
        settings.IsPasswordAutosaveEnabled = false;
        settings.IsZoomControlEnabled = true;
        settings.AreDefaultScriptDialogsEnabled = true;
        view.CoreWebView2.NavigationStarting += (_, e) =>
        {
            // A URI routed to a callback is cancelled here, so the callback decides what opens it.
            if (onAdmin != null && OriginGuard.IsAdminPath(e.Uri))
            {
                e.Cancel = true;
                onAdmin(e.Uri);
                return;
            }
            if (onStudio != null && OriginGuard.IsStudioPath(e.Uri))
            {
                e.Cancel = true;
                onStudio(e.Uri);
                return;
            }
            // Cancelling keeps the current page loaded; allowed navigations proceed untouched.
            if (!OriginGuard.IsAllowed(e.Uri, origin))
            {
                e.Cancel = true;
                AppPaths.Log("blocked navigation: " + e.Uri);
            }
        };
        view.CoreWebView2.NewWindowRequested += (_, e) =>
        {
            // Handled is set first so no popup window is ever created; blank URIs are dropped, and
            // allowed ones load in this same view instead.
            e.Handled = true;
            if (string.IsNullOrWhiteSpace(e.Uri)) return;
            if (onAdmin != null && OriginGuard.IsAdminPath(e.Uri))
            {
                onAdmin(e.Uri);
                return;
            }
            if (onStudio != null && OriginGuard.IsStudioPath(e.Uri))
            {
                onStudio(e.Uri);
                return;
            }
            if (OriginGuard.IsAllowed(e.Uri, origin))
            {
                view.CoreWebView2.Navigate(e.Uri);
                return;
            }
            AppPaths.Log("blocked window: " + e.Uri);
        };
        view.CoreWebView2.ServerCertificateErrorDetected += (_, e) =>
        {
            // Any certificate error cancels the request rather than letting the user proceed.
            e.Action = CoreWebView2ServerCertificateErrorAction.Cancel;
            AppPaths.Log("tls rejected: " + e.RequestUri);
        };
        WireDownloads(view);
    }

    private static void WireDownloads(WebView2 view)
    {
        Directory.CreateDirectory(AppPaths.Downloads);
        view.CoreWebView2.DownloadStarting += (_, e) =>
        {
            try
            {
                // GetFileName strips directories, e.g. "C:\\x\\report.pdf" becomes "report.pdf",
                // so every file lands in AppPaths.Downloads; an empty suggestion falls back to
                // "talmelin.bin".
                var name = Path.GetFileName(string.IsNullOrWhiteSpace(e.ResultFilePath)
                    ? "talmelin.bin"
                    : e.ResultFilePath);
                e.ResultFilePath = Path.Combine(AppPaths.Downloads, name);
                // Marking the event handled suppresses WebView2's default download UI.
                e.Handled = true;
            }
            catch
            {
                // If building the path throws, the default download handling takes over.
                e.Handled = false;
            }
        };
    }
}
