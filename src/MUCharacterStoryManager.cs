/*
 * Scene setup for the character story menu. SetupScene reads the character id, asks the server for
 * that character's story list and parses it into CharacterStoryData. It then collects resource
 * requests from the actor, background and menu canvases, loads them as one group, and finally
 * builds the list view and signals completion. Progress reports 0.1 once the server responds, then
 * rises to 1.0 as the group loads. The nested classes read the server's data fields through
 * PropertyProcess, and SetupData carries a character and story selection from one scene to the
 * next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PRITALIX;

public class MUCharacterStoryManager : MUScene {
    private const string ROOT_PATH = "ChatacterStory/";
    
    [SerializeField]
    private MUCharacterStoryActor _actorCanvas;
    [SerializeField]
    private MUCharacterStoryBackGround _uiBackground;
    [SerializeField]
    private MUCharacterStoryUIMenu _uiCanvas;

    [SerializeField]
    private List<CharacterStoryData> _dataList;
    /// <summary>
    /// Set in the server response callback and read again only after the resource group has loaded.
    /// </summary>
    private CharacterStoryData _csd;
    private int _cID;
    
    public SetupData _setupData;

    /// <summary>
    /// Supplies a SetupData with only characterID set to 1; the strings stay null and isTutorial
    /// stays false.
    /// </summary>
    protected override object GetStandAloneData() {
        return new SetupData() {
            characterID = 1,
        };
    }
    
    
    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        _setupData = data as SetupData;
        // When data is null or not a SetupData, character 6 is used and _setupData stays null.
        _cID = _setupData != null ? _setupData.characterID : 6;
        
        // Everything after this runs inside the response callback, so no resource is requested
        // until the server has replied.
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.Novel.Actor.List(_cID, (api,responce) => {
            progress.Invoke(0.1f);
            
            _csd = JWData.Create<CharacterStoryData>(responce.data);

            // The three canvases add their requests to one shared list so they load as a single
            // group.
            var requests = new List<UUResources.IRequest>();
            _actorCanvas.AddResourcesRequests(requests, _cID);
            _uiBackground.AddResourcesRequests(requests);
            _uiCanvas.AddResourcesRequests(requests, _cID);

            // completion is invoked right after CreateView, but CreateView only starts a
            // coroutine, so the story list is filled a frame later.
            UUResources.RequestGroup.LoadGroup
            (requests.ToArray(), (UUResources.Result<UnityEngine.Object> result) => {
                 // リソースを読み込み終わった後の処理
                 _uiCanvas.CreateView(_csd, _setupData);
                 completion.Invoke ();
             }, (float pv) => { 
                 // The group's 0..1 progress is mapped onto the remaining 90%. For example, pv 0.5
                 // reports 0.55.
                 progress.Invoke (0.1f + pv * 0.9f);
             }
            );
        }));

    }
    

    protected override GameObject GetDialogRoot()
    {
        return _uiCanvas.GetDialogRoot();
    }

    [Serializable]
    public class CharacterStoryData : JWData
    {
        /// <summary>
        /// Filled by PropertyProcess from the "list" field and read by the menu to build the rows.
        /// </summary>
        public List<Info> _csdList;
        
        protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
        {
            JWDataList<Info> list = null;
            proc.DataProperty<JWDataList<Info>>("list", ref list, this);
            // Entries are appended to any existing list rather than replacing it.
            if (_csdList == null)
            {
                _csdList = new List<Info>();
            }
            foreach (var info in list)
            {
                _csdList.Add(info);
            }
            
        }
        
        [Serializable]
        public class Info : JWData
        {
            /// <summary>
            /// UNLOCK is the value read from the server string "locked".
            /// </summary>
            public enum BUTTON_STATE
            {
                YET = 0,
                UNLOCK = 1,
                PLAYING = 2,
                FINISHED = 3,
            };

            [SerializeField]
            private int _novelNo;

            [SerializeField]
            private int _unlockValue;

            [SerializeField]
            private int _userStoryId;

            [SerializeField]
            private int _unlockSubValue;
			
            [SerializeField]
            private string _title;

            [SerializeField]
            private string _summary;

            [SerializeField]
            private string _scriptId;

            [SerializeField]
            private string _unlockType;

            [SerializeField]
            private string _unlocktext;
            
            [SerializeField]
            private BUTTON_STATE _status;
            
            private RewardData _rewardData;
			
            public RewardData rewardData {
                get {
                    return _rewardData;
                }
            }

            public int novelNo {
                get {
                    return _novelNo;
                }
            }

            public int userStoryId {
                get {
                    return _userStoryId;
                }
            }

            public string scriptid {
                get {
                    return _scriptId;
                }
            }

            public string title {
                get {
                    return _title;
                }
            }

            public string summary {
                get {
                    return _summary;
                }
            }

            public BUTTON_STATE status {
                get {
                    return _status;
                }
            }

            public string unlockType {
                get {
                    return _unlockType;
                }
            }

            public int unlockValue {
                get {
                    return _unlockValue;
                }
            }

            public int unlockSubValue {
                get {
                    return _unlockSubValue;
                }
            }

            public string unlocktext {
                get {
                    return _unlocktext;
                }
            }

            protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
            {
                proc.Property("novelNo", ref _novelNo, 0);
                proc.Property("scriptId", ref _scriptId, string.Empty);
                proc.Property("userStoryId", ref _userStoryId, 0);
                // The server's "name" field becomes the story title shown on the list row.
                proc.Property("name", ref _title, string.Empty);
                proc.Property("summary", ref _summary, string.Empty);
                proc.Property("unlockType", ref _unlockType, string.Empty);
                proc.Property("unlockValue", ref _unlockValue, 0);
                proc.Property("unlockSubValue", ref _unlockSubValue, 0);
                proc.Property("unlockText", ref _unlocktext, string.Empty);
                // The nested "reward" object is parsed into RewardData with this entry as its
                // parent.
                proc.DataProperty<RewardData>("reward", ref _rewardData, this);
                // Status comes as a string and is turned into BUTTON_STATE through this table.
                proc.ValueFromStringProperty<BUTTON_STATE>("status", ref _status, new Dictionary<string, BUTTON_STATE>() {
                    {"yet"     , BUTTON_STATE.YET},
                    {"locked"  , BUTTON_STATE.UNLOCK},
                    {"playing" , BUTTON_STATE.PLAYING},
                    {"finished", BUTTON_STATE.FINISHED},
                });
            }
            
            
            
            /// <summary>
            /// Reward attached to a story entry, with fields read from the nested reward data.
            /// </summary>
            public class RewardData : JWData
            {
                private int _contentId;
                private int _num;
                private string _contentKind;
                private string _resourceId;
                private string _name;
                private string _summary;
                
                public RewardData()
                {}
				
                public int contentId {
                    get {
                        return _contentId;
                    }
                }

                public int num {
                    get {
                        return _num;
                    }
                }

                public string contentKind {
                    get {
                        return _contentKind;
                    }
                }
				
                public string resourceId {
                    get {
                        return _resourceId;
                    }
                }

                public string name {
                    get {
                        return _name;
                    }
                }

                public string summary {
                    get {
                        return _summary;
                    }
                }

                protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
                {
                    proc.Property("contentId", ref _contentId, 0);
                    proc.Property("num", ref _num, 0);
                    proc.Property("contentKind", ref _contentKind, string.Empty);
                    proc.Property("resourceId", ref _resourceId, string.Empty);
                    proc.Property("name", ref _name, string.Empty);
                    proc.Property("summary", ref _summary, string.Empty);
                }
            }
        }
    }
    
    /// <summary>
    /// Selection handed between scenes. The menu fills novelNo with the entry's userStoryId as text
    /// and storyValue with its scriptId.
    /// </summary>
    public class SetupData{
        public int characterID;
        public string storyValue;
        public string novelNo;
        public string name;
        public bool isTutorial;

        /// <summary>
        /// Presets the fields for the tutorial: character 0, a fixed story value, an empty novelNo
        /// and isTutorial set to true.
        /// </summary>
        public void SetTutorialData()
        {
            characterID = 0;
            storyValue = "st0100010";
            novelNo = string.Empty;
            name = "チュートリアル";
            isTutorial = true;
        }
    }
}
