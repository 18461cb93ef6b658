/*
 * Checks the guard's allow rules and path detection case by case, then sends a prepared view
 * through four navigations to see admin and studio links handed to callbacks and an off-list host
 * blocked and logged.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.WinForms;
using Xunit;

namespace TalmeLin.Desktop.Tests;

public class NavigationGuardTests : AppDataTest
{
    /// <summary>
    /// Hosts match regardless of case and trailing dot, exactly or as a subdomain, so a lookalike
    /// prefix fails. The scheme must match too, and localhost counts as the loopback origin. In
    /// these cases mailto and tel pass, while relative or null input is refused.
    /// </summary>
    [Theory]
    [InlineData("https://talmelin.ir/page", "https://talmelin.ir", true)]
    [InlineData("https://App.TalmeLin.ir./page", "https://talmelin.ir", true)]
    [InlineData("https://eviltalmelin.ir/", "https://talmelin.ir", false)]
    [InlineData("http://talmelin.ir/", "https://talmelin.ir", false)]
    [InlineData("https://example.com/", "https://talmelin.ir", false)]
    [InlineData("http://localhost:17800/x", "http://127.0.0.1:17800", true)]
    [InlineData("http://127.0.0.1:17800/x", "https://talmelin.ir", false)]
    [InlineData("mailto:info@talmelin.ir", "https://talmelin.ir", true)]
    [InlineData("tel:+982100000000", "https://talmelin.ir", true)]
    [InlineData("ftp://talmelin.ir/file", "https://talmelin.ir", false)]
    [InlineData("/relative", "https://talmelin.ir", false)]
    [InlineData(null, "https://talmelin.ir", false)]
    public void OriginGuardAllowsListedHostsOnly(string? uri, string origin, bool allowed)
    {
        Assert.Equal(allowed, OriginGuard.IsAllowed(uri, origin));
    }

    /// <summary>
    /// Matching ignores case, and a query value counts too; null gives false.
    /// </summary>
    [Fact]
    public void AdminAndStudioPathsAreFoundAnywhereInTheUri()
    {
        Assert.True(OriginGuard.IsAdminPath("https://talmelin.ir/ADMIN/login"));
        Assert.True(OriginGuard.IsStudioPath("https://talmelin.ir/?next=/studio"));
        Assert.False(OriginGuard.IsAdminPath("https://talmelin.ir/studio"));
        Assert.False(OriginGuard.IsStudioPath(null));
    }

    [Fact]
    public async Task MainViewHandsAdminAndStudioOnAndBlocksOffListHosts()
    {
        var admin = new List<string>();
        var studio = new List<string>();
        using var view = new WebView2();
        await WebViewSetup.PrepareAsync(view, Path.Combine(_dataHome, "webview"), "https://talmelin.ir", admin.Add, studio.Add);

        // The stub changes the view's text only when a navigation is not cancelled, so text left
        // at this first address shows the next three were cancelled.
        view.CoreWebView2.Navigate("https://talmelin.ir/");
        view.CoreWebView2.Navigate("https://talmelin.ir/admin/login");
        view.CoreWebView2.Navigate("https://talmelin.ir/studio");
        view.CoreWebView2.Navigate("https://evil.example/");

        Assert.Equal(new[] { "https://talmelin.ir/admin/login" }, admin);
        Assert.Equal(new[] { "https://talmelin.ir/studio" }, studio);
        Assert.Equal("https://talmelin.ir/", view.Text);
        Assert.Contains("blocked navigation: https://evil.example/", LogText);
    }
}
