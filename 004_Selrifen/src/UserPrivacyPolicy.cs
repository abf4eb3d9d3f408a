/*
 * Runs a privacy-policy prompt. Awake finds the agree and refuse buttons and the UniWebView child.
 * InitFrameSize fits the web view to four corner markers, and ShowPrivacyPolicy loads a local HTML
 * page. Agreeing records consent, logs an event and destroys the prompt; refusing exits the app.
 * Both InitFrameSize and ShowPrivacyPolicy use m_webView, so they must follow Awake.
 */
using System.IO;
using Raldania.Start;
using UnityEngine;

public class UserPrivacyPolicy : MonoBehaviour
{
    /// <summary>
    /// Relative path, resolved against persistent data first and streaming assets second.
    /// </summary>
    private const string path = "PrivacyPolicy/main.html";

    private GameObject m_agreeBtn;
    private GameObject m_refuseBtn;
    private UniWebView m_webView;

    void Awake()
    {
        m_agreeBtn = transform.Find("agreeBtn").gameObject;
        m_refuseBtn = transform.Find("refuseBtn").gameObject;
        m_webView = transform.Find("UniWebView").GetComponent<UniWebView>();

        UIEventListener.Get(m_agreeBtn).onClick = delegate (GameObject _go) {
            GameStart.Instance.SetAgreePrivacy(true);
            IxberaPlatformTool.LogUpdateEvent("Launcher", "start", "", "", "", "", "privacy");
            Destroy(gameObject);
        };

        UIEventListener.Get(m_refuseBtn).onClick = delegate (GameObject _go) {
            m_webView = null;
            PlatformInterface.ExitApp();
        };
    }

    public void InitFrameSize(Camera camera, UIRoot bgroot)
    {
        Transform leftTop = transform.Find("UniWebView/bg/leftTop").transform;
        Transform leftBottom = transform.Find("UniWebView/bg/leftBottom").transform;
        Transform rightTop = transform.Find("UniWebView/bg/rightTop").transform;
        Transform rightBottom = transform.Find("UniWebView/bg/rightBottom").transform;

        // The corner markers move under bgroot, so the camera used below is the one under bgroot,
        // not the camera parameter.
        leftTop.SetParent(bgroot.transform);
        leftBottom.SetParent(bgroot.transform);
        rightTop.SetParent(bgroot.transform);
        rightBottom.SetParent(bgroot.transform);
        Camera uiCamera = bgroot.transform.GetComponentInChildren<Camera>();
        Vector3 lpos = uiCamera.WorldToScreenPoint(leftTop.position);
        Vector3 lbpos = uiCamera.WorldToScreenPoint(leftBottom.position);
        Vector3 rpos = uiCamera.WorldToScreenPoint(rightTop.position);
        Vector3 rbpos = uiCamera.WorldToScreenPoint(rightBottom.position);
        int x = (int)lpos.x;
        // Screen points count y from the bottom and the frame counts from the top, so y flips:
        // with height 1080 and lpos.y 900, y is 180.
        int y = (int)(Screen.height - lpos.y);
        int width = (int)(rbpos.x - lpos.x);
        // Height is top minus bottom because screen y grows upward.
        int height = (int)(lpos.y - rbpos.y);
        m_webView.Frame = new Rect(x, y, width, height);
    }

    public void ShowPrivacyPolicy()
    {
        m_webView.SetZoomEnabled(true);
        m_webView.Show(false, UniWebViewTransitionEdge.None);
        m_webView.OnPageFinished += OnPageFinished;
        m_webView.OnShouldClose += OnShouldClose;

        string url = UniWebViewHelper.PersistentDataURLForPath(path);
        // A copy in persistent data wins over the bundled streaming-assets page.
        if (!File.Exists(Path.Combine(Application.persistentDataPath, path)))
        {
            url = UniWebViewHelper.StreamingAssetURLForPath(path);
        }
        m_webView.Load(url, false);
    }

    void OnPageFinished(UniWebView view, int statusCode, string url)
    {
    }

    bool OnShouldClose(UniWebView view)
    {
        Debug.Log("============ OnShouldClose view.url = " + view.Url);
        // Returning false keeps the web view open when it asks to close.
        return false;
    }
}
