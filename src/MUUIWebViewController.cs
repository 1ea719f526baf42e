/*
 * Embeds a UniWebView over the area of this object's RectTransform. Load creates or reuses the
 * UniWebView component through InitWebView and keeps it hidden while loading; OnLoadComplete then
 * sizes it from the rect and shows it. Messages with an http or https scheme open in the external
 * browser, and other schemes go to _receivedMessageAction. CloseWebView tears the component down,
 * so the next Load builds a new one.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class MUUIWebViewController : MonoBehaviour
{
   
    /// <summary>
    /// The 16:9 ratio and the 1920 base width are used by GetWebViewRectPoint.
    /// </summary>
    private readonly int SCREEN_WIDTH_RATIO = 16;
    private readonly int SCREEN_HEIGHT_RATIO = 9;
    private readonly int SCREEN_WIDTH_BASE = 1920;
    private readonly int SCREEN_HEIGHT_BASE = 1080;

    [SerializeField]
    private string _url;
    [SerializeField]
    private bool _autoLoad = false;

    private UniWebView _uniWebView;
    private RectTransform _rectTransform;

    private Action _loadCompleteAction;
    private Action _closeAction;
    private Action<UniWebViewMessage> _receivedMessageAction;

    public string url
    {
        get { return _url; }
        set
        {
            _url = value;
        }
    }

    void Awake()
    {
        _rectTransform = this.GetComponent<RectTransform>();
    }

    void Start()
    {
        if (_autoLoad)
        {
            // With _autoLoad set, the serialized URL is loaded on start.
            Load();
        }
    }

    public void Load()
    {
        Load(_url);
    }

    public void Load(string url)
    {
        InitWebView();

        _uniWebView.Load(url);
    }

    /// <summary>
    /// Hides the native view while the app is paused and shows it again on resume.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (_uniWebView == null)
        {
            return;
        }

        if (pauseStatus)
        {
            _uniWebView.Hide();
        }
        else
        {
            _uniWebView.Show();
        }
    }

    private void InitWebView()
    {
        // Already set up, so repeated Load calls reuse the view.
        if (_uniWebView != null)
        {
            return;
        }

        _uniWebView = GetComponent<UniWebView>();
        // Handlers are attached only when this method adds the component; a UniWebView already on
        // the object is configured but not subscribed.
        if (_uniWebView == null)
        {
            _uniWebView = gameObject.AddComponent<UniWebView>();

            _uniWebView.OnReceivedMessage += OnReceivedMessage;
            _uniWebView.OnLoadComplete += OnLoadComplete;
            _uniWebView.InsetsForScreenOreitation += InsetsForScreenOreitation;
            _uniWebView.OnWebViewShouldClose += OnWebViewShouldClose;
            _uniWebView.OnLoadBegin += OnLoadBegin;
        }

        _uniWebView.backButtonEnable = false;
        _uniWebView.SetShowSpinnerWhenLoading(false);
        _uniWebView.zoomEnable = true;
        _uniWebView.loadOnStart = true;
        // The view stays hidden until OnLoadComplete shows it after setting the insets.
        _uniWebView.autoShowWhenLoadComplete = false;
        _uniWebView.toolBarShow = false;
        _uniWebView.Hide();
    }

    private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        // The view is shown even after a failed load; only the callback depends on success.
        if (success)
        {
            if (_loadCompleteAction != null)
            {
                _loadCompleteAction.Invoke();
            }
        }
        _uniWebView.insets = GetUniWebViewEdgeInsets();
        _uniWebView.Show(true);
    }

    private UniWebViewEdgeInsets GetUniWebViewEdgeInsets()
    {
        float iosScreenWidth = UniWebViewHelper.screenWidth;
        float iosScreenHeight = UniWebViewHelper.screenHeight;
        float unityScreenWidth = 1920;
        // The screen is treated as 1920 units wide, with a height that follows the device aspect,
        // so both rates are device pixels per unit. For example, on a 1920x1080 device both rates
        // are 1, and a rect with corners (-800,-400) and (800,400) gives top 140, left 160, bottom
        // 140 and right 160.
        float unityScreenHeight = (iosScreenHeight * unityScreenWidth) / iosScreenWidth;

        float toiOSScreenXRate = iosScreenWidth / unityScreenWidth;
        float toiOSScreenYRate = iosScreenHeight / unityScreenHeight;
        Vector3 unityToiOSScreenRate = new Vector3(toiOSScreenXRate, toiOSScreenYRate, 1);
        float unityScreenHalfX = unityScreenWidth / 2;
        float unityScreenHalfY = unityScreenHeight / 2;

        Vector3[] corners = new Vector3[4];
        // Corner 0 is bottom-left and corner 2 is top-right; their world values are read as units
        // from the screen centre.
        _rectTransform.GetWorldCorners(corners);

        int top = (int)((unityScreenHalfY - corners[2].y) * unityToiOSScreenRate.y);
        int left = (int)((corners[0].x + unityScreenHalfX) * unityToiOSScreenRate.x);
        int bottom = (int)((corners[0].y + unityScreenHalfY) * unityToiOSScreenRate.y);
        int right = (int)((unityScreenHalfX - corners[2].x) * unityToiOSScreenRate.x);

        UniWebViewEdgeInsets uniWebViewEdgeInsets = new UniWebViewEdgeInsets(top, left, bottom, right);
        return uniWebViewEdgeInsets;
    }

    /// <summary>
    /// Recomputes the insets from the rect whenever the orientation changes.
    /// </summary>
    private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        return GetUniWebViewEdgeInsets();
    }

    private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        // Plain web links leave the app; custom schemes are handed to the callback if one is set.
        if (message.scheme.Equals("http") || message.scheme.Equals("https"))
        {
            Application.OpenURL(message.rawMessage);
        }
        else if (_receivedMessageAction != null)
        {
            _receivedMessageAction(message);
        }
    }

    private bool OnWebViewShouldClose(UniWebView webView)
    {
        // Closes only for its own view, returning true so UniWebView treats the close as handled.
        if (webView == _uniWebView)
        {
            CloseWebView();
            return true;
        }
        return false;
    }

    public void CloseWebView()
    {
        if (_uniWebView != null)
        {
            _uniWebView.Hide();
            _uniWebView.OnReceivedMessage -= OnReceivedMessage;
            _uniWebView.OnLoadComplete -= OnLoadComplete;
            _uniWebView.OnWebViewShouldClose -= OnWebViewShouldClose;
            _uniWebView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
            // Clears the cache before the component is destroyed; setting the field to null lets
            // InitWebView create a new one.
            _uniWebView.CleanCache ();
            Destroy(_uniWebView);
            _uniWebView = null;
        }
    }

    private void OnLoadBegin(UniWebView webView, string loadUrl)
    {

    }

    public UniWebViewEdgeInsets GetWebViewRectPoint(int top, int left, int bottom, int right)
    {
        int topInsets, leftInsets, bottomInsets, rightInsets;

        int screenWidth = UniWebViewHelper.screenWidth;
        int screenHeight = UniWebViewHelper.screenHeight;

        //screen height which drop the letter box
        float fullScreenHeight = ((float)screenWidth / SCREEN_WIDTH_RATIO) * SCREEN_HEIGHT_RATIO;
        //ratio of iOS display size
        float ratio = (float)screenWidth / SCREEN_WIDTH_BASE;

        // This is the height left outside the 16:9 area, split evenly between top and bottom. For
        // example, a 1920x1440 screen gives fullScreenHeight 1080, ratio 1 and letterBoxHeight
        // 360, so the inputs 100, 0, 100, 0 become 280, 0, 280, 0.
        float letterBoxHeight = screenHeight - fullScreenHeight;

        topInsets = Mathf.RoundToInt(top * ratio + letterBoxHeight / 2);
        leftInsets = Mathf.RoundToInt(left * ratio);
        bottomInsets = Mathf.RoundToInt(bottom * ratio + letterBoxHeight / 2);
        rightInsets = Mathf.RoundToInt(right * ratio);

        return new UniWebViewEdgeInsets(topInsets, leftInsets, bottomInsets, rightInsets);
    }

}
