// Stand-in for the UniWebView plug-in's UniWebView: a web view that loads its page for real over HTTP and raises
// OnPageFinished with the status (or OnPageErrorReceived), keeps its frame, visibility and options, and displays
// nothing. There is no script engine: the JavaScript it is given is kept and never run, so pages send no messages.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    static readonly HttpClient client = new HttpClient();
    readonly List<string> scripts = new List<string>();
    bool backButtonEnabled = true, backForwardGestures, openLinksInExternalBrowser, immersiveMode = true;
    bool horizontalScrollBar = true, verticalScrollBar = true;
    UniWebViewContentInsetAdjustmentBehavior contentInset;
    Rect frame;

    public event Action<UniWebView, UniWebViewMessage> OnMessageReceived;
    public event Action<UniWebView, int, string> OnPageFinished;
    public event Action<UniWebView, int, string> OnPageErrorReceived;
    public event Action<UniWebView, ScreenOrientation> OnOrientationChanged;
    public event Action<UniWebView, int> OnKeyCodeReceived;
    public event Func<UniWebView, bool> OnShouldClose;

    public bool Visible { get; private set; }
    public Rect Frame { get => frame; set => frame = value; }
    public void UpdateFrame() { }

    public void Load(string url)
    {
        Task.Run(async () =>
        {
            try
            {
                using (HttpResponseMessage answer = await client.GetAsync(url))
                {
                    int status = (int)answer.StatusCode;
                    // A failed request reports code -1 and the exception's message, not the
                    // platform's own error code as the real plug-in does.
                    EngineLoop.Post(() => OnPageFinished?.Invoke(this, status, answer.ReasonPhrase));
                }
            }
            catch (Exception e) { EngineLoop.Post(() => OnPageErrorReceived?.Invoke(this, -1, e.Message)); }
        });
    }

    /// <summary>
    /// Fade, edge and duration are ignored. The view shows at once, and the completion handler runs
    /// before Show returns.
    /// </summary>
    public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null) =>
        SetVisible(true, completionHandler);
    public bool Hide(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null) =>
        SetVisible(false, completionHandler);

    bool SetVisible(bool visible, Action completionHandler)
    {
        if (Visible == visible) return false;
        Visible = visible;
        completionHandler?.Invoke();
        return true;
    }

    public void AddJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null) => scripts.Add(jsString);
    /// <summary>
    /// The script is only kept. Unlike the real plug-in, the completion handler is never called
    /// with a result.
    /// </summary>
    public void EvaluateJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null) => scripts.Add(jsString);

    public void SetBackButtonEnabled(bool enabled) => backButtonEnabled = enabled;
    public void SetAllowBackForwardNavigationGestures(bool flag) => backForwardGestures = flag;
    public void SetOpenLinksInExternalBrowser(bool flag) => openLinksInExternalBrowser = flag;
    public void SetContentInsetAdjustmentBehavior(UniWebViewContentInsetAdjustmentBehavior behavior) => contentInset = behavior;
    public void SetHorizontalScrollBarEnabled(bool enabled) => horizontalScrollBar = enabled;
    public void SetVerticalScrollBarEnabled(bool enabled) => verticalScrollBar = enabled;
    public void SetImmersiveModeEnabled(bool enabled) => immersiveMode = enabled;
}
