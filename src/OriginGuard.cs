/*
 * Decides whether a URI may be visited, given the app's current origin, and tests URIs for admin
 * or studio path text.
 */
using System;

namespace TalmeLin.Desktop;

internal static class OriginGuard
{
    private static readonly string[] AllowedHosts =
    {
        "talmelin.ir",
        "www.talmelin.ir",
        "www.zarinpal.com",
        "api.zarinpal.com",
        "next.zarinpal.com",
        "payment.zarinpal.com",
        "trustseal.enamad.ir",
        "enamad.ir",
        "www.enamad.ir",
        "fonts.googleapis.com",
        "fonts.gstatic.com",
    };

    public static bool IsAllowed(string? uri, string origin)
    {
        if (string.IsNullOrWhiteSpace(uri))
        {
            return false;
        }

        if (!Uri.TryCreate(uri, UriKind.Absolute, out var u))
        {
            return false;
        }

        // Mailto and tel links are allowed before any host check.
        if (u.Scheme == Uri.UriSchemeMailto || u.Scheme == "tel")
        {
            return true;
        }

        if (u.Scheme != Uri.UriSchemeHttps && u.Scheme != Uri.UriSchemeHttp)
        {
            return false;
        }

        // Trailing dots and case are normalized so that "TalmeLin.ir." matches the list.
        var host = u.Host.Trim().TrimEnd('.').ToLowerInvariant();
        if (host is "127.0.0.1" or "localhost"
            && Uri.TryCreate(origin, UriKind.Absolute, out var o)
            && o.Host is "127.0.0.1" or "localhost")
        {
            return true;
        }

        // Every other host needs https, so a listed host over plain http is rejected.
        if (u.Scheme != Uri.UriSchemeHttps)
        {
            return false;
        }

        foreach (var ok in AllowedHosts)
        {
            // Subdomains of listed hosts pass; the leading dot stops "eviltalmelin.ir" from
            // matching.
            if (host == ok || host.EndsWith("." + ok, StringComparison.Ordinal))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Matches the text anywhere in the string, so "/admin/login" and "/administration" both return
    /// true.
    /// </summary>
    public static bool IsAdminPath(string? uri)
        => uri is not null && uri.Contains("/admin", StringComparison.OrdinalIgnoreCase);

    public static bool IsStudioPath(string? uri)
        => uri is not null && uri.Contains("/studio", StringComparison.OrdinalIgnoreCase);
}
