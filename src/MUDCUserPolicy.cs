/*
 * Shows the user policy in an embedded web view: SetContent sets the URL, loading starts once the
 * dialog is shown, and the view closes before hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCUserPolicy : MUDialogContent
{
    [SerializeField]
    MUUIWebViewController _webView;

    public static MUDCUserPolicy GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUDCUserPolicy>("Dialog/MUDCUserPolicy");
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
