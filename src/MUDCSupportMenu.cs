/*
 * Backs the support menu. The download button only raises onDownload for whoever subscribed, and
 * the interactable properties let the owner enable or disable both buttons. Contact opens
 * MUContactUs.
 */
using Weltavan.ServerApi.SApis.MUServerApisInheritingData;
using UnityEngine;
using UnityEngine.UI;

public class MUDCSupportMenu : MUDialogContent
{
    [SerializeField]
    private MUUIButton _downloadButton;
    [SerializeField]
    private MUUIButton _clearCacheButton;

    public static MUDCSupportMenu GetContent()
	{
        return MUDCSupportMenu.InstantiateAndGetComponent<MUDCSupportMenu>("Dialog/MUDCSupportMenu");
    }

    public bool downloadButtonInteractable
    {
        get { return _downloadButton.interactable; }
        set { _downloadButton.interactable = value; }
    }

    public bool clearCacheButtonInteractable
    {
        get { return _clearCacheButton.interactable; }
        set { _clearCacheButton.interactable = value; }
    }

    public event System.Action onDownload = null;

    public void OnDownload()
    {
        // Nothing happens if no handler is subscribed.
        if (onDownload != null)onDownload();
    }

    public void OnCacheClear()
	{
        // With no stored cache a notice is shown and nothing is deleted; otherwise deletion starts
        // only after the player confirms with yes.
        if (!MUAssetBundleInfos.ExistsStorage())
        {
            MUDialogs.Show("キャッシュ削除", "キャッシュはありません");
            return;
        }

        MUDialogs.Show("キャッシュ削除", "キャッシュ削除しますか？",
            () => 
            {
                MUAssetBundleInfos.StartDeleteStorageProcedure();
            }, "はい", null, "いいえ");
	}

    public void OnContact()
    {
        MUContactUs.Show();
        
    }
}
