// Stand-in for the UniWebView plug-in: the web-view component and its URL helpers. There is no browser:
// the frame, zoom and shown state are kept; loading a local file finishes at once with status 200
// (404 when the file is missing); a remote page is never fetched, so nothing follows it. No close
// request ever comes from a user.
using System;
using System.IO;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event PageFinishedDelegate OnPageFinished;
    public event ShouldCloseDelegate OnShouldClose;

    bool m_zoomEnabled;

    public Rect Frame { get; set; }

    public string Url { get; private set; }

    public void SetZoomEnabled(bool enabled)
    {
        m_zoomEnabled = enabled;
    }

    public bool Show(bool fade, UniWebViewTransitionEdge edge)
    {
        return true;
    }

    public void Load(string url, bool skipEncoding)
    {
        Url = url;
        string path = LocalPath(url);
        if (path != null && OnPageFinished != null)
            OnPageFinished(this, File.Exists(path) ? 200 : 404, url);
    }

    // The file a file:// URL or a plain path names; null for any other scheme.
    static string LocalPath(string url)
    {
        if (string.IsNullOrEmpty(url))
            return null;
        if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            return Uri.UnescapeDataString(url.Substring("file://".Length));
        return url.Contains("://") ? null : url;
    }
}

public static class UniWebViewHelper
{
    public static string PersistentDataURLForPath(string path)
    {
        return "file://" + Path.Combine(Application.persistentDataPath, path);
    }

    public static string StreamingAssetURLForPath(string path)
    {
        return "file://" + Path.Combine(Application.streamingAssetsPath, path);
    }
}
