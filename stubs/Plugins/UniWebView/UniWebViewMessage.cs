// Stand-in for the UniWebView plug-in's UniWebViewMessage: a message a page sends as a "uniwebview://path?key=value"
// link, read into its path and arguments.
using System;
using System.Collections.Generic;

public struct UniWebViewMessage
{
    public string RawMessage { get; }
    public string Path { get; }
    public Dictionary<string, string> Args { get; }

    public UniWebViewMessage(string rawMessage)
    {
        RawMessage = rawMessage;
        Args = new Dictionary<string, string>();
        string rest = rawMessage ?? "";
        // The scheme is skipped and not kept, while UniWebView's message also offers it as Scheme.
        int scheme = rest.IndexOf("://", StringComparison.Ordinal);
        if (scheme >= 0) rest = rest.Substring(scheme + 3);
        int query = rest.IndexOf('?');
        Path = Uri.UnescapeDataString(query >= 0 ? rest.Substring(0, query) : rest).TrimEnd('/');
        if (query < 0) return;
        foreach (string pair in rest.Substring(query + 1).Split('&'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string key = Uri.UnescapeDataString(eq >= 0 ? pair.Substring(0, eq) : pair);
            Args[key] = eq >= 0 ? Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' ')) : "";
        }
    }
}
