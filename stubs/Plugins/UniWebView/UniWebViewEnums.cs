// Stand-in for the UniWebView plug-in's option enums: the edge a view slides from and the content inset behaviour.
public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }
public enum UniWebViewContentInsetAdjustmentBehavior { Automatic, ScrollableAxes, Never, Always }

/// <summary>Stand-in for the UniWebView plug-in's JavaScript result: what a script run in the page gives back.</summary>
public class UniWebViewNativeResultPayload
{
    /// <summary>"0" when the script ran without error.</summary>
    public string resultCode { get; set; }
}
