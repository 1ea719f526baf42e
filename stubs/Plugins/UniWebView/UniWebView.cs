// Stand-in for the UniWebView plug-in: a web view that shows nothing and reports each load complete on the next frame.
using System;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
	public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

	public event LoadBeginDelegate OnLoadBegin;
	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;
	public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

	bool _loading;

	public bool backButtonEnable { get; set; }
	public bool zoomEnable { get; set; }
	public bool loadOnStart { get; set; }
	public bool autoShowWhenLoadComplete { get; set; }
	public bool toolBarShow { get; set; }
	public UniWebViewEdgeInsets insets { get; set; }

	public void SetShowSpinnerWhenLoading(bool show)
	{
	}

	public void AddUrlScheme(string scheme)
	{
	}

	public void RemoveUrlScheme(string scheme)
	{
	}

	public void SetUseWideViewPort(bool use)
	{
	}

	public void Load(string url)
	{
		_loading = true;
		if (OnLoadBegin != null) OnLoadBegin(this, url);
	}

	public void LoadHTMLString(string htmlString, string baseUrl)
	{
		// The HTML is ignored; only baseUrl is reported as loading.
		Load(baseUrl);
	}

	public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
	{
		// finishAction runs at once, since nothing is shown or animated.
		if (finishAction != null) finishAction();
	}

	public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
	{
		if (finishAction != null) finishAction();
	}

	public bool CanGoBack()
	{
		return false;
	}

	public void GoBack()
	{
	}

	public void CleanCache()
	{
	}

	void Update()
	{
		if (!_loading) return;
		_loading = false;
		// Every load reports success on the next frame, and nothing is fetched.
		if (OnLoadComplete != null) OnLoadComplete(this, true, null);
		if (autoShowWhenLoadComplete) Show();
	}
}
