/*
 * Shows a page in an embedded web view: SetContent sets the URL, Load runs once the dialog is
 * shown, and CloseWebView runs before it hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCWebView : MUDialogContent
{
    [SerializeField]
    MUUIWebViewController _webView;

    public static MUDCWebView GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUDCWebView>("Dialog/MUDCWebView");
    }

    public void SetContent(string url)
    {
        _webView.url = url;
    }

    public override void OnWillHide()
    {
        _webView.CloseWebView();
    }

    public override void OnDidShow()
    {
        _webView.Load();
    }

}
