// Stand-in for the UniWebView plug-in: UniWebViewMessage, a message URL the page sends, with its scheme.
public struct UniWebViewMessage
{
	public UniWebViewMessage(string rawMessage)
	{
		this.rawMessage = rawMessage;
		int index = rawMessage.IndexOf("://");
		scheme = index < 0 ? "" : rawMessage.Substring(0, index);
	}

	public string rawMessage { get; private set; }
	public string scheme { get; private set; }
}
