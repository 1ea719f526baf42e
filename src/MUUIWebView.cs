/*
 * Hosts one web view at a time, reached through the static uiWebView. GetInstantiated closes any
 * existing instance, instantiates a prefab from Resources/WebView and can parent it under the
 * shared RectTransform. Show and ShowDirectURL store the edge insets and callbacks. ShowDirectURL
 * loads its URL one second later and shows the view when loading completes. Insets are given in a
 * 1920x1080 layout and converted to device pixels, with the letterbox margin added vertically.
 * Close and an app pause go through OnWebViewShouldClose, which hides and cleans the view,
 * destroys this GameObject and runs the close callback once.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MUUIWebView : UUMonoBehaviour {
	static private readonly string _prefabName = "MUUIWebView";
	public enum Type{
		MU_Authentication,
		URL
	}

	static public MUUIWebView uiWebView { get { return _uiWebView; } }
	static private MUUIWebView _uiWebView;

	static public RectTransform rectTransform { 
		get {return _rectTransform; }
		set {_rectTransform = value; }
	}
	static private RectTransform _rectTransform;

	static private UniWebView _uniWebView;

	private Action _loadCompleteAction;
	private Action _closeAction;
	private Action<UniWebViewMessage> _receivedMessageAction;

	private int _top;
	private int _left;
	private int _bottom;
	private int _right;

	private readonly int SCREEN_WIDTH_RATIO = 16;
	private readonly int SCREEN_HEIGHT_RATIO = 9;
	private readonly int SCREEN_WIDTH_BASE = 1920;
	private readonly int SCREEN_HEIGHT_BASE = 1080;

	static public T GetInstantiated<T> (string prefabName) where T : MUUIWebView{

		// Closing the old instance first keeps a single live web view.
		if (_uiWebView != null) {
			_uiWebView.Close ();
			_uiWebView = null;
		}

		// A missing prefab skips instantiation, so the method returns null.
		var prefab = Resources.Load<GameObject> ("WebView/" + prefabName);

		if (prefab != null) {
			var tm = GameObject.Instantiate<GameObject> (prefab);
			_uiWebView = (MUUIWebView)tm.GetComponent<T> ();

			RectTransform findRectTransForm = _rectTransform   != null ? _rectTransform : UnityEngine.Object.FindObjectOfType<RectTransform> ();
			if (rectTransform != null) {
				_rectTransform = findRectTransForm;
				// Passing false keeps the prefab's local layout relative to the new parent instead
				// of its world position.
				tm.transform.SetParent (rectTransform.transform, false);
			}

		}
		return _uiWebView as T;
	}

	static public MUUIWebView GetUIWebView(){
		return GetInstantiated<MUUIWebView> (_prefabName);
	}



	public void ShowDirectURL (Vector2 size, Action loadCompleteAction, Action closeAction, Action<UniWebViewMessage> receivedMessageAction, string url) 
	{
		// Centers the view in the 1920x1080 layout; a 1600x900 size gives 90 for top and bottom
		// and 160 for left and right. Integer division drops an odd pixel.
		_top = (SCREEN_HEIGHT_BASE - (int)size.y) / 2;
		_left = (SCREEN_WIDTH_BASE - (int)size.x) / 2;
		_bottom = (SCREEN_HEIGHT_BASE - (int)size.y) / 2;
		_right = (SCREEN_WIDTH_BASE - (int)size.x) / 2;
		_loadCompleteAction = loadCompleteAction;
		_closeAction = closeAction;
		_receivedMessageAction = receivedMessageAction;
		StartCoroutine (coLoadDirectURL (url));
	}

	public virtual void Show (Type type, int top, int left, int bottom, int right, Action loadCompleteAction, Action closeAction, Action<UniWebViewMessage> receivedMessageAction, string requestJson) 
	{
		// Event handlers are subscribed only when the component is newly added, so reusing an
		// existing one does not subscribe them twice.
		_uniWebView = GetComponent<UniWebView> ();
		if (_uniWebView == null) {
			
			_uniWebView = gameObject.AddComponent<UniWebView> ();
			_uniWebView.OnReceivedMessage += OnReceivedMessage;
			_uniWebView.OnLoadComplete += OnLoadComplete;
			_uniWebView.OnWebViewShouldClose += OnWebViewShouldClose;
			_uniWebView.InsetsForScreenOreitation += InsetsForScreenOreitation;
			_uniWebView.OnLoadBegin += OnLoadBegin;
		}

		_top = top;
		_left = left;
		_bottom = bottom;
		_right = right;

		_uniWebView.backButtonEnable = false;


		_loadCompleteAction = loadCompleteAction;
		_closeAction = closeAction;
		_receivedMessageAction = receivedMessageAction;

		_uniWebView.SetShowSpinnerWhenLoading(false);
		// With http removed, the first page loads normally, and OnLoadBegin adds http back so
		// later http links come through OnReceivedMessage and open outside the app.
		_uniWebView.RemoveUrlScheme("http");
		_uniWebView.SetUseWideViewPort(true);
		_uniWebView.zoomEnable = true;
		switch(type)
		{
		case Type.MU_Authentication:
			break;
		case Type.URL:
			break;
		}
	}

	private IEnumerator coLoadDirectURL(string url){
		// Loading starts one second after ShowDirectURL.
		yield return new WaitForSeconds (1f);
		_uniWebView = GetComponent<UniWebView> ();
		if (_uniWebView == null) {
			_uniWebView = gameObject.AddComponent<UniWebView> ();
			_uniWebView.OnReceivedMessage += OnReceivedMessage;
			_uniWebView.OnLoadComplete += OnLoadComplete;
			_uniWebView.OnWebViewShouldClose += OnWebViewShouldClose;
			_uniWebView.InsetsForScreenOreitation += InsetsForScreenOreitation;
			_uniWebView.OnLoadBegin += OnLoadBegin;
		}
		_uniWebView.backButtonEnable = false;

		_uniWebView.loadOnStart = true;
		// The view appears by itself once the page finishes loading.
		_uniWebView.autoShowWhenLoadComplete = true;
		_uniWebView.toolBarShow = true;
		_uniWebView.SetShowSpinnerWhenLoading(false);

		_uniWebView.Load (url);
	}

	void OnLoadHtmlString(string url, string htmlString) {
		// Loads htmlString with url as its base and shows it right away with no edge transition.
		_uniWebView.LoadHTMLString(htmlString, url);
		_uniWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
	}

	private void OnLoadBegin(UniWebView webView, string loadUrl) {
		webView.AddUrlScheme ("http");
		// Links using these schemes are delivered as messages to OnReceivedMessage instead of
		// being navigated.
		webView.AddUrlScheme ("friendra");
	}

	private void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		if (success) {
			// Zoom is turned off after a successful load, and a failed load does nothing.
			webView.zoomEnable = false;
			if (_loadCompleteAction != null) {
				_loadCompleteAction ();
			}
		} else {
		}
	}

	private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message) {
		// http and https messages open through Application.OpenURL, others go to the stored
		// callback, and without a callback they are dropped.
		if (message.scheme.Equals ("http") || message.scheme.Equals ("https")) {
			Application.OpenURL (message.rawMessage);
		} else if (_receivedMessageAction != null) {
			_receivedMessageAction (message);
		}
	}

	//See InsetsForScreenOreitation delegate for detail.
	private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation) {
		//Keep them just where they are in portrait...
		if (orientation == UniWebViewOrientation.Portrait) {
			// Portrait and landscape both use the same stored insets.
			return SetWebViewRectPoint (_top, _left, _bottom, _right);
		} else {
			//Rotated to landscape mode...
			return SetWebViewRectPoint (_top, _left, _bottom, _right);
		}
	}


	/// <summary>
	/// Scales the 1920-wide layout to the screen width and adds half of the vertical space beyond
	/// 16:9 to top and bottom. On a 1440x1080 screen, ratio is 0.75, virtual height is 810 and
	/// margin is 270. Top 90 becomes 202 (202.5 rounds to even) and left 160 becomes 120.
	/// </summary>
	public UniWebViewEdgeInsets SetWebViewRectPoint(int top, int left, int bottom, int right)
	{
		int trueTop, trueLeft, trueBottom, trueRight;

		int sw = UniWebViewHelper.screenWidth;
		int sh = UniWebViewHelper.screenHeight;

		float virtualScreenHeight = (float)sw / SCREEN_WIDTH_RATIO * SCREEN_HEIGHT_RATIO;
		float ratio = (float)sw / SCREEN_WIDTH_BASE;

		float marginHeight = sh - virtualScreenHeight;

		trueTop = Mathf.RoundToInt(top *  ratio +  marginHeight / 2);
		trueLeft = Mathf.RoundToInt(left * ratio);
		trueBottom = Mathf.RoundToInt(bottom *  ratio +  marginHeight / 2);
		trueRight = Mathf.RoundToInt(right * ratio);

		return new UniWebViewEdgeInsets(trueTop, trueLeft, trueBottom, trueRight);
	}

	public void Close () {
		// The close callback runs only when the view was actually torn down, and it is cleared so
		// it cannot run twice.
		bool destoryWebView = OnWebViewShouldClose(_uniWebView);
		if (destoryWebView && _closeAction != null) {
			_closeAction ();
			_closeAction = null;
		}
	}

	public bool CanGoBack(){
		// Requires _uniWebView to exist, which Show or the delayed load sets up.
		return _uniWebView.CanGoBack ();
	}

	public void GoBack(){
		_uniWebView.GoBack ();
	}

	private bool OnWebViewShouldClose(UniWebView webView) {
		// Acts only on the view stored in the static field, and returns false for any other view.
		if (webView == _uniWebView) {
			if (webView != null) {
				// Destory/Finish web view process
				webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);

				// Make sure to dismiss the web view.
				webView.OnReceivedMessage -= OnReceivedMessage;
				webView.OnLoadComplete -= OnLoadComplete;
				webView.OnWebViewShouldClose -= OnWebViewShouldClose;	
				webView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
				webView.CleanCache();
			}
			webView = null;
			Destroy(webView);
			// Destroys this object, which also removes the web view component attached to it.
			Destroy(gameObject);
			return true;
		}
		return false;
	}

	public bool DestoryWebView(){
		return OnWebViewShouldClose (_uniWebView);
	}

	private void OnApplicationPause (bool pauseStatus) {
		if (pauseStatus) {
			// Sending the app to the background closes the web view.
			Close ();
		}
		else{
		}
	}
}
