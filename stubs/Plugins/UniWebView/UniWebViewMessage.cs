// Stand-in for the UniWebView plug-in: UniWebViewMessage, a message URL the page sends, with its scheme.
public struct UniWebViewMessage
{
	public string rawMessage { get; private set; }
	public string scheme { get; private set; }
}
