/*
 * Handles the buttons of the menu dialog, most of which switch scenes directly through
 * MUGame.ChangeScene. Returning to the title first asks for confirmation. The takeover entry may
 * show a tutorial slide before the takeover dialog. That dialog's code-issue button requests a new
 * code from the server and opens the password dialog with it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MUDCMenuDialog : MUDialogContent
{
	public void OnTitle()
	{
        MUDialogs.Show("タイトルへ", "タイトル画面へ戻りますか？", () => { MUGame.ChangeScene(MUSceneID.Title); }, "はい", () => { }, "いいえ");
	}

	public void OnFriend()
	{
        MUGame.ChangeScene(MUSceneID.Friend);
	}

	public void OnMusic()
	{
        MUGame.ChangeScene(MUSceneID.ListenMusic);
	}

	public void OnRanking()
	{
        MUGame.ChangeScene(MUSceneID.Ranking);
	}

	public void OnConfig()
	{
        // Config and WaitingRoom pass Fade; the other scene changes use ChangeScene's default
        // transition.
        MUGame.ChangeScene(MUSceneID.Config, MUSceneTransitionType.Fade);
	}

    public void OnItem()
    {
        MUGame.ChangeScene(MUSceneID.Inventory);
    }

    public void OnProfile()
    {
        MUGame.ChangeScene(MUSceneID.Profile);
    }
    public void OnTrade()
    {
        MUGame.ChangeScene(MUSceneID.Trade);
    }

    public void OnWaitingRoom()
	{
        MUGame.ChangeScene(MUSceneID.WaitingRoom, MUSceneTransitionType.Fade);
	}

	public void OnTakeOverTop()
	{
        System.Action show = delegate
        {
            MUInheritingDataDialog.ShowInheritingDataDialog("引き継ぎ設定", "コード発行", null, delegate { CreateId(); });

        };

        var resourcesToLoad = new System.Collections.Generic.List<UUResources.IRequest>();
        // A non-null slide has its resource requests added to resourcesToLoad; null opens the
        // takeover dialog at once.
        MUTutorialSlide tutorialSlide = MUTutorialSlide.AddResourcesRequestsNotDisplayed(MUTutorialSlide.SlideType.Takeover, resourcesToLoad);
        if (tutorialSlide != null)
        {
            // The progress indicator stays up until the resource group finishes loading; then the
            // slide is shown with show passed as its callback.
            MUGameManager.instance.BeginWWWProgress();
            UUResources.RequestGroup.LoadGroup(resourcesToLoad.ToArray(), delegate (UUResources.Result<Object> result)
           {
               MUGameManager.instance.EndWWWProgress();
               MUTutorialSlide.Show(tutorialSlide, show);
           });
        }
        else
        {
            show();
        }
        
	}

    void CreateId()
    {
        // Starts as a fresh object so the completion callback can read pid without a null check;
        // the response callback replaces it with the parsed response data.
        var re = new Weltavan.ServerApi.SApis.MUServerApisInheritingData.CreateIdReponce();
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.MUServerApisInheritingData.CreateId((api, responce) =>
        {
            re = PRITALIX.JWData.Create<Weltavan.ServerApi.SApis.MUServerApisInheritingData.CreateIdReponce>(responce.data);
        }), () => 
        { 
        
            MUInheritingDataDialog.ShowInheritingDataDialogCreate("引き継ぎコード発行", re.pid);
           
        });

    }

	public void OnHelp()
	{
        MUDialogs.ShowWebView("help", "ヘルプ");
	}

	public void OnContactUs()
	{
        MUContactUs.Show();
	}

    public void OnVariousList()
    {
        var content = MUDCVariousList.GetContent();
        MUContentDialog.GetContentDialog().ShowWithButton("各種表記", content, null, "閉じる");
    }

    public void OnTakarattoInfo()
    {
        MUDCTacaratInfo content = MUDCTacaratInfo.GetContent();
        content.SetContent();
        MUContentDialog.GetContentDialog().ShowWithButton("タカラット所持確認", content, null, "閉じる");
    }
}
