/*
 * Data types filled from mission server responses through PRITALIX.JWData: each overrides
 * PropertyProcess to bind its private fields to JSON keys, with nested objects and arrays read
 * through DataProperty. MissionDataManager is the root, holding a completion image name and a
 * MissionDataList. That list holds four MissionData lists and indexes them by the keys normal,
 * daily, weekly and limited. MissionData carries progress, texts, date strings, the jump scene and
 * an ItemRewardData, with string enums mapped through explicit tables. AllRewardGet and RewardInfo
 * model the bulk-receive result, reusing ItemRewardData.
 */
using System;
using System.Collections.Generic;
using static MUItemData;

namespace MUMissionJWData{
    // jsonファイルの型定義

    public class MissionDataManager:PRITALIX.JWData{
        /// <summary>
        /// Name read from the JSON key completion; the manager collects it as an asset name.
        /// </summary>
        private string _completionImage;
        private MissionDataList _missionDataList;

        public string completionImage { get { return this._completionImage; } }

        public MissionDataList missionDataList { get { return this._missionDataList; } }

        /// <summary>
        /// Reads completion as a string and missionList as a nested MissionDataList.
        /// </summary>
        protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc,PRITALIX.JWData parent){
                proc.Property("completion",ref _completionImage);
                proc.DataProperty<MissionDataList>("missionList",ref _missionDataList,this);
        }
    }

    /// <summary>
    /// Missions split by category, each list filled from the array under the same JSON key.
    /// </summary>
    public class MissionDataList:PRITALIX.JWData{
        private List<MissionData> _normalList;
        private List<MissionData> _dailyList;
        private List<MissionData> _weeklyList;
        private List<MissionData> _limitedList;

        /// <summary>
        /// The getters return the stored lists themselves, so callers share them and can change
        /// them.
        /// </summary>
        public List<MissionData> normalList { get { return this._normalList; } }
        public List<MissionData> dailyList { get { return this._dailyList; } }
        public List<MissionData> weeklyList { get { return this._weeklyList; } }
        public List<MissionData> limitedList { get { return this._limitedList; } }

        /// <summary>
        /// Category-to-list index built in PropertyProcess; its values are the same references as
        /// the four fields, whatever they hold after reading.
        /// </summary>
        private Dictionary<string,List<MissionData>> _dic;

        public Dictionary<string,List<MissionData>> dic { get { return this._dic; } }

        protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc,PRITALIX.JWData parent){
                proc.DataProperty<MissionData>("normal",ref _normalList,this);
                proc.DataProperty<MissionData>("daily",ref _dailyList,this);
                proc.DataProperty<MissionData>("weekly",ref _weeklyList,this);
                proc.DataProperty<MissionData>("limited",ref _limitedList,this);

            // A new dictionary is made on each call, so running PropertyProcess again cannot hit
            // duplicate keys in Add.
            this._dic = new Dictionary<string, List<MissionData>>();
            this._dic.Add ("normal",this._normalList);
            this._dic.Add ("daily",this._dailyList);
            this._dic.Add ("weekly",this._weeklyList);
            this._dic.Add ("limited",this._limitedList);
        }

        /// <summary>
        /// Looks up only the part of key before the first space, so 'daily 2' finds the daily list
        /// and an empty key finds nothing. On a miss TryGetValue sets the out value to null, so the
        /// list created above is dropped and null is returned. On a hit the stored list itself is
        /// returned, not a copy.
        /// </summary>
        public List<MissionData> GetMissionData (string key)
        {
            List<MissionData> missionDatas = new List<MissionData>();

            string[] hoge = key.Split(new char[]{' '});

            UnityEngine.Debug.Log(hoge[0]);

            this._dic.TryGetValue (hoge[0],out missionDatas);

            return missionDatas;
        }
    }

    /// <summary>
    /// One mission as sent by the server; the list row treats it as complete when count equals max.
    /// </summary>
    public class MissionData:PRITALIX.JWData{
        /// <summary>
        /// Sent to the server when the reward of this mission is accepted.
        /// </summary>
        private int _missionId;
        private int _count;
        private int _max;
        /// <summary>
        /// The manager shows the highest achievedCount in a category as that category's badge.
        /// </summary>
        private int _achievedCount;
        /// <summary>
        /// Key used by SetSprite to pick the character sprite.
        /// </summary>
        private string _resourceId;
        private string _title;
        private string _summary;
        private string _startDate;
        /// <summary>
        /// Read by the list row as a date, a space and a time, with the date as year-month-day; an
        /// empty string means no deadline.
        /// </summary>
        private string _endDate;
        private string _expireDate;
        /// <summary>
        /// Scene opened by the challenge button of an incomplete mission.
        /// </summary>
        private MUSceneID _jumpFor;
        private ItemRewardData _rewardData;
        private MissionType _missionType;


        public int missionId { get { return this._missionId; } }
        public int count { get { return this._count; } }
        public int max { get { return this._max; } }
        public int achievedCount { get { return this._achievedCount; } }
        public MissionType missionType { get { return this._missionType; } }
        public string resourceId { get { return this._resourceId; } } 
        public string title { get { return this._title; } }
        public string summary { get { return this._summary; } }
        public string startDate { get { return this._startDate; } }
        public string endDate { get { return this._endDate; } }
        public string expireDate { get { return this._expireDate; } }
        public MUSceneID jumpFor { get { return this._jumpFor; } }
        public ItemRewardData rewardData { get { return this._rewardData; } }

        /// <summary>
        /// Each JSON key matches the field's name except reward, which fills _rewardData;
        /// missionType and jumpFor arrive as strings and are turned into enum values through the
        /// tables below.
        /// </summary>
        protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc,PRITALIX.JWData parent){
                proc.Property("missionId",ref _missionId);
                proc.Property("count",ref _count);
                proc.Property("max",ref _max);
                proc.Property("achievedCount",ref _achievedCount);
                proc.Property("resourceId",ref _resourceId);
                proc.Property("title",ref _title);
                proc.Property("summary",ref _summary);
                proc.Property("startDate",ref _startDate);
                proc.Property("endDate",ref _endDate);
                proc.Property("expireDate",ref _expireDate);
                proc.DataProperty<ItemRewardData>("reward",ref _rewardData,this);
                // The four names match the keys MissionDataList uses for its lists.
                proc.ValueFromStringProperty<MissionType>("missionType",ref _missionType,
					new System.Collections.Generic.Dictionary<string, MissionType>{
						{"normal",MissionType.normal},
						{"daily",MissionType.daily},
						{"weekly",MissionType.weekly},
						{"limited",MissionType.limited}
					});
                // Each listed name maps to the MUSceneID member of the same name; how an unlisted
                // name is handled is up to ValueFromStringProperty.
                proc.ValueFromStringProperty<MUSceneID>("jumpFor", ref _jumpFor,
                    new System.Collections.Generic.Dictionary<string, MUSceneID> {
                        {"Splash",MUSceneID.Splash},
                        {"SplashMovie",MUSceneID.SplashMovie},
                        {"Title",MUSceneID.Title},
                        {"Home",MUSceneID.Home},
                        {"CastSetting",MUSceneID.CastSetting},
                        {"CreateCostume",MUSceneID.CreateCostume},
                        {"Shop",MUSceneID.Shop},
                        {"Story",MUSceneID.Story},
                        {"ActChange",MUSceneID.ActChange},
                        {"ActionPart",MUSceneID.ActionPart},
                        {"EditCostume",MUSceneID.EditCostume},
                        {"DebugADVPart",MUSceneID.DebugADVPart},
                        {"AdventurePart",MUSceneID.AdventurePart},
                        {"CharacterStory",MUSceneID.CharacterStory},
                        {"CharacterStatus",MUSceneID.CharacterStatus},
                        {"Training",MUSceneID.Training},
                        {"Friend",MUSceneID.Friend},
                        {"MakeCostume",MUSceneID.MakeCostume},
                        {"MusicPurchase",MUSceneID.MusicPurchase},
                        {"ListenMusic",MUSceneID.ListenMusic},
                        {"CostumeReinforce",MUSceneID.CostumeReinforce},
                        {"Mission",MUSceneID.Mission},
                        {"Profile",MUSceneID.Profile},
                        {"Ranking",MUSceneID.Ranking},
                        {"Inventory",MUSceneID.Inventory},
                        {"LoginBonus",MUSceneID.LoginBonus},
                        {"StoryRegular",MUSceneID.StoryRegular},
                        {"StoryEvent",MUSceneID.StoryEvent},
                        {"StoryEventTop",MUSceneID.StoryEventTop},
                        {"StoryRehearsal",MUSceneID.StoryRehearsal},
                        {"StoryTop",MUSceneID.StoryTop}
                });
        }

        /// <summary>
        /// Not read from JSON; set only through SetSprite.
        /// </summary>
        private UnityEngine.Sprite _charaSprite;

        public UnityEngine.Sprite charaSprite
        {
            get
            {
                return _charaSprite;
            }
        }

        private UnityEngine.Sprite _completionSprite;

        public UnityEngine.Sprite completionSprite
        {
            get
            {
                return _completionSprite;
            }
        }

        /// <summary>
        /// Takes the character sprite keyed by resourceId when spDic has one, otherwise keeps the
        /// previous sprite; the completion sprite is replaced by comp on every call, even when comp
        /// is null.
        /// </summary>
        public void SetSprite (Dictionary<string,UnityEngine.Sprite> spDic,UnityEngine.Sprite comp)
        {
            UnityEngine.Sprite hoge = null;
            if (spDic.TryGetValue(this.resourceId,out hoge))
            {
                _charaSprite = hoge;
            }
            _completionSprite = comp;
        }

        /// <summary>
        /// Reward of one mission, also reused by RewardInfo for bulk results.
        /// </summary>
        public class ItemRewardData:PRITALIX.JWData{
            private int _contentId;
            /// <summary>
            /// Amount of the item; the bulk receive sums it per name.
            /// </summary>
            private int _num;
            private string _name;
            private string _resourceId;
            private string _summary;
            private ItemType _contentKind;

            public int contentId { get { return this._contentId; } }
            public int num { get { return this._num; } }
            public ItemType contentKind { get { return this._contentKind; } }
            public string name { get { return this._name; } }
            public string resourceId { get { return this._resourceId; } }
            public string summary { get { return this._summary; } }

            /// <summary>
            /// contentKind comes as a lowercase name; the table maps it to ItemType, for example
            /// rmaterial to rMaterial.
            /// </summary>
            protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc,PRITALIX.JWData parent){
                    proc.Property("contentId",ref _contentId);
                proc.Property("resourceId",ref _resourceId);
                    proc.Property("num",ref _num);
                    proc.Property("name",ref _name);
                    proc.Property("summary",ref _summary);
                    proc.ValueFromStringProperty<ItemType>("contentKind",ref _contentKind,
						new System.Collections.Generic.Dictionary<string, ItemType>{
							{"material",ItemType.Material},
							{"rmaterial",ItemType.rMaterial},
							{"ticket",ItemType.Ticket},
							{"money",ItemType.Money},
							{"takaratto",ItemType.Takaratto}
                                                });
            }
        }
    }

    /// <summary>
    /// Response of the bulk receive: a count field and the rewards under the key list.
    /// </summary>
    public class AllRewardGet:PRITALIX.JWData{
        private int _count;
        private List<RewardInfo> _info;

        public int count { get { return this._count; } }
        public List<RewardInfo> info { get { return this._info; } }

        protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc,PRITALIX.JWData parent){
                proc.Property("count",ref _count);
                proc.DataProperty<RewardInfo>("list",ref _info,this);
        }
    }

    /// <summary>
    /// One received reward, read from the key reward.
    /// </summary>
    public class RewardInfo:PRITALIX.JWData{
        private MissionData.ItemRewardData _reward;

        public MissionData.ItemRewardData reward { get { return this._reward; } }

        protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc,PRITALIX.JWData parent){
                proc.DataProperty<MissionData.ItemRewardData>("reward",ref _reward,this);
        }
    }
}
