/*
 * Menu canvas for the character story scene. During setup it queues texture loads for
 * character-name images, turning each loaded texture into a sprite keyed by its asset name, and
 * adds the menu reference's own requests. After loading, CreateView stores the character id, and a
 * coroutine sets the name image and fills the list with one row per story entry. Picking a row
 * builds a SetupData from that entry and switches straight to the AdventurePart scene; the return
 * button goes back or falls through to Home.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Weltavan.ServerApi.SApis;
using Weltavan.ServerApi.SApis.Novel;

public class MUCharacterStoryUIMenu : MUBaseCanvas
{
    [Serializable]
    public class DetailWindowInfo
    {
        [SerializeField]
        private Text storyValueText;

        [SerializeField]
        private Text titleText;

        [SerializeField]
        private Text detailText;

        public string storyValue {
            get {
                return storyValueText.text;
            }
            set {
                storyValueText.text = value;
            }
        }

        public string title {
            get {
                return titleText.text;
            }
            set {
                titleText.text = value;
            }
        }

        public string detail {
            get {
                return detailText.text;
            }
            set {
                detailText.text = value;
            }
        }
    }

    const string ROOT_PATH = "ui/";

    DetailWindowInfo _detailWindowInfo;

    [SerializeField]
    private Image _actorName;//キャラクター名画像
    [SerializeField]
    private List<string> _resourceNameList;//キャラクターキャラ名書き出し
    /// <summary>
    /// Set in CreateView and copied into the SetupData for the next scene.
    /// </summary>
    private int cID;

    /// <summary>
    /// Rebuilt empty by each AddResourcesRequests call and filled by the load callbacks.
    /// </summary>
    private Dictionary<string, Sprite> _actorNameDic;
    
    [SerializeField]
    private MUUIListViewController _listViewController;


    [SerializeField]
    private MUUIMenuRef _uiMenuRef;

    MUCharacterStoryManager.CharacterStoryData.Info _selectedInfo;


    public event Func<List<MUCharacterStoryInfo>> GetCharacterStoryInfo;

    /// <summary>
    /// Requests only the first name containing the id as a substring. For example, cid 1 also
    /// matches a name containing "12". The menu reference's requests are added only when some name
    /// matches.
    /// </summary>
    public void AddResourcesRequests(List<UUResources.IRequest> requests, int cid)
    {
        _actorNameDic  = new Dictionary<string, Sprite>();
        foreach (var name in _resourceNameList)
        {
            if (name.Contains(cid.ToString()))
            {
                requests.Add(new UUResources.Request<Texture2D>
                             (string.Format("{0}{1}", ROOT_PATH,name),
                             (UUResources.Result<Texture2D> result) => {
                                 if (result.code == UUResources.ResultCode.Success)
                                 {
                                     // The sprite covers the whole texture with its pivot at the
                                     // centre (0.5, 0.5).
                                     Vector2 sizeX = new Vector2(result.asset.width, result.asset.height);
                                     Sprite sprite = Sprite.Create(result.asset,new Rect(Vector2.zero, sizeX),Vector2.one / 2);
                                     // Dictionary.Add throws if two loaded textures share an asset
                                     // name.
                                     _actorNameDic.Add(result.asset.name, sprite);
                                 }
                          
                             }));
                _uiMenuRef.AddResourcesRequests(requests);
                break;
            }
        }
    }
    
    /// <summary>
    /// Requests every listed name and always adds the menu reference's requests.
    /// </summary>
    public void AddResourcesRequests(List<UUResources.IRequest> requests)
    {
        _actorNameDic  = new Dictionary<string, Sprite>();
        foreach (var name in _resourceNameList)
        {
            requests.Add(new UUResources.Request<Texture2D>
                        (string.Format("{0}{1}", ROOT_PATH,name),
                        (UUResources.Result<Texture2D> result) => {
                            if (result.code == UUResources.ResultCode.Success)
                            {
                                Vector2 sizeX = new Vector2(result.asset.width, result.asset.height);
                                Sprite sprite = Sprite.Create(result.asset,new Rect(Vector2.zero, sizeX),Vector2.one / 2);
                                _actorNameDic.Add(result.asset.name, sprite);
                            }
                            
                        }));
        }
        _uiMenuRef.AddResourcesRequests(requests);
    }

    
    /// <summary>
    /// Assigns each loaded sprite in turn, so the image ends on the last one enumerated. When
    /// nothing has loaded, the image is left unchanged.
    /// </summary>
    private void SetActorName(int id)
    {
        foreach (var texture in _actorNameDic)
        {
            _actorName.sprite = texture.Value;
            _actorName.SetNativeSize();
        }
    }
    public GameObject GetDialogRoot()
    {
        return _uiMenuRef.gameObject;
    }

  


    readonly string fixPath = "AdventurePart/txt/";

    public void CreateView( MUCharacterStoryManager.CharacterStoryData csd, MUCharacterStoryManager.SetupData setupData )
    {
        Debug.Log(csd._csdList.Count);
        foreach (var item in csd._csdList)
        {
            Debug.Log(item.title);
        }
        
        cID = setupData.characterID;
        // The list is built in a coroutine so that it fills after a one-frame wait.
        StartCoroutine( coc(csd, setupData));
    }

    IEnumerator coc( MUCharacterStoryManager.CharacterStoryData csd, MUCharacterStoryManager.SetupData setupData)
    {
        //キャラに同期した名前画像をセット
        SetActorName(setupData.characterID);
        yield return null;
        List<MUUIListItemView.Info> itemInfoList = new List<MUUIListItemView.Info>();
        foreach (var csdInfo in csd._csdList)
        {
            itemInfoList.Add(new MUCharacterStoryListItemView.CSInfo(csdInfo));
        }
        //ストーリーのリストを表示
        _listViewController.SetItemInfos(itemInfoList);
    }

    public void OnSelectedListItem(MUUIListViewController lvc)
    {
        // The selected info is expected to be a CSInfo, and selecting a row starts the story at
        // once.
        MUCharacterStoryListItemView.CSInfo csInfo = lvc.selectedInfo as MUCharacterStoryListItemView.CSInfo;
        _selectedInfo = csInfo.info;
        OnPushSelectButton();
    }

    public void OnPushSelectButton()
    {
        // The next scene gets the story's scriptId as storyValue and its userStoryId as text in
        // novelNo.
        MUCharacterStoryManager.SetupData setupData = new MUCharacterStoryManager.SetupData();
        setupData.characterID = this.cID;
        setupData.storyValue = this._selectedInfo.scriptid;
        setupData.novelNo = this._selectedInfo.userStoryId.ToString();
        setupData.name    = this._selectedInfo.title;
        setupData.isTutorial = false;

        // The BGM fades out over 0.5 seconds while the scene change begins.
        MUGameManager.instance.audioBGM.FadeOutAndStop(0.5f);
        MUGameManager.instance.ChangeScene(
			MUSceneID.AdventurePart,setupData,MUSceneTransitionType.QuickStar,true);
    }

    public void OnPushReturnButton()
    {
        // When there is no previous scene to return to, the menu goes to Home instead.
        if (!MUGameManager.instance.GoBackToPrevScene())
        {
            MUGameManager.instance.ChangeScene(MUSceneID.Home, null, MUSceneTransitionType.QuickStar, true);
        }
    }



    //リソースのパスを動的に取得させる
    private List<string> ReadScript()
    {
        // Collects the names of all assets loaded from the Resources folder "AdventurePart/txt/".
        List<string> ListScript = new List<string>();
        UnityEngine.Object[] resources = Resources.LoadAll(fixPath);
	
        foreach (var item in resources)
        {
            ListScript.Add(item.name);
        }
        return ListScript;
    }
}
