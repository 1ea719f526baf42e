/*
 * Notice dialog content. The web view loads only after the dialog has finished showing and is
 * closed as the dialog starts to hide.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お知らせのWebビュー. 「今日は表示しない」のチェックボックス付き.
/// </summary>
public class MUDCInfo : MUDialogContent
{
    [SerializeField]
    MUUIWebViewController _webView;

    [SerializeField]
    Toggle _onceADayToggle;

    public static MUDCInfo GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUDCInfo>("Dialog/MUDCInfo");
    }

    public bool isCheckedOnceADay
    {
        get { return _onceADayToggle.isOn; }
    }

    public void SetContent(string url, bool showCheckBox, bool checkedOnceADay)
    {
        _webView.url = url;
        // The checkbox value is set even when the checkbox is hidden, so isCheckedOnceADay still
        // returns checkedOnceADay.
        _onceADayToggle.isOn = checkedOnceADay;
        _onceADayToggle.SetActive(showCheckBox);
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
