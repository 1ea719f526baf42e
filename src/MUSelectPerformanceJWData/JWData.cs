/*
 * Turns keyed server data into typed objects for choosing and playing performances and events.
 * Every class overrides PropertyProcess from PRITALIX.JWData. Each override passes its private
 * fields by reference to a PropertyProcessor under string keys, usually with a default, and
 * exposes them through getters. DataProperty reads nested objects or lists, with `this` passed as
 * the parent, which builds trees such as RepertoireListData, then RepertoireData, then MusicData,
 * then StageData, then StageResourceData. Some overrides reshape values after reading: they copy
 * lists, collect numbered keys, keep a first element, choose between costume layouts, or map
 * server strings onto enums through lookup tables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MUSelectPerformanceJWData
{
    /// <summary>
    /// One difficulty of one song, read from the server. Only fields with [SerializeField] are
    /// stored by Unity serialization. _maxRank and _cost are private and have no such attribute, so
    /// they hold only what PropertyProcess writes.
    /// </summary>
    [Serializable]
    public class StageData : PRITALIX.JWData
    {
        [SerializeField] private int _stageId;
        public int stageId { get { return this._stageId; } }

        [SerializeField] private int _musicId;
        public int musicId { get { return this._musicId; } }

        [SerializeField] private int _maxScore;
        public int maxScore { get { return this._maxScore; } }

        [SerializeField] private int _maxCombo;
        public int maxCombo { get { return this._maxCombo; } }

        private string _maxRank;
        public string maxRank { get { return this._maxRank; } }

        /// <summary>
        /// The server sends difficulty as text. It is not read as a number; PropertyProcess
        /// translates it through MUStageDifficulty.Infos.valueDictionary.
        /// </summary>
        [SerializeField] private MUStageDifficulty.Type _difficulty;
        public MUStageDifficulty.Type difficulty { get { return this._difficulty; } }

        private int _cost;
        public int cost { get { return this._cost; } }

        /// <summary>
        /// No key writes this field directly. PropertyProcess copies the items of the
        /// "stageResource" data into it, and the stageResourceList getter returns it.
        /// </summary>
        [SerializeField] private List<StageResourceData> _stageResourceList;

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("stageId", ref this._stageId, 0); // ステージ情報ID
            proc.Property("musicId", ref this._musicId, 0); // 楽曲ID
            proc.Property("maxScore", ref this._maxScore, 0); // ハイスコア
            proc.Property("maxCombo", ref this._maxCombo, 0); // ハイコンボ
            proc.Property("maxRank", ref this._maxRank, string.Empty); // 最高ランク
            // ValueFromStringProperty looks up the incoming string in the given string-to-enum
            // dictionary. The mapping lives in MUStageDifficulty.Infos, not in this class.
            proc.ValueFromStringProperty<MUStageDifficulty.Type>("difficulty", ref this._difficulty, MUStageDifficulty.Infos.valueDictionary); // 曲難易度
            proc.Property("cost", ref this._cost, 0); // 消費体力

            // ステージ写真リソースIDをリストに展開
            PRITALIX.JWDataList<MUSelectPerformanceJWData.StageResourceData> stageResourceList = null;
            // The local starts as null and is passed by ref, so proc can assign a JWDataList to
            // it. Only that list's items are kept; the JWDataList object itself is not stored.
            proc.DataProperty<PRITALIX.JWDataList<MUSelectPerformanceJWData.StageResourceData>>("stageResource", ref stageResourceList, this);

            // A new list is created only when none exists yet, for example after Unity has filled
            // the field. If PropertyProcess runs twice on the same object, the second run's items
            // are appended after the first run's items.
            if (this._stageResourceList == null)
                this._stageResourceList = new List<MUSelectPerformanceJWData.StageResourceData>();
            foreach (var data in stageResourceList)
                this._stageResourceList.Add(data);
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes a caller makes show up in this object.
        /// </summary>
        public List<StageResourceData> stageResourceList { get { return this._stageResourceList; } }
    }

    /// <summary>
    /// One stage photo entry, read from the "stageResource" data of a StageData. It carries its own
    /// stageId under the same key name as StageData, plus a singer id and a resource id string.
    /// </summary>
    [Serializable]
    public class StageResourceData : PRITALIX.JWData
    {
        [SerializeField] private int _stageResourceId;
        public int stageResourceId { get { return this._stageResourceId; } }

        [SerializeField] private int _stageId;
        public int stageId { get { return this._stageId; } }

        [SerializeField] private int _singerId;
        public int singerId { get { return this._singerId; } }

        [SerializeField] private string _resourceId;
        public string resourceId { get { return this._resourceId; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("stageResourceId", ref this._stageResourceId, 0); // ステージ写真ID
            proc.Property("stageId", ref this._stageId, 0); // ステージ情報ID
            proc.Property("singerId", ref this._singerId, 0); // 機体ID
            proc.Property("resourceId", ref this._resourceId, string.Empty); // 機体リソースID
        }
    }

    /// <summary>
    /// A reward item. It is read both as a single object (EventPointData's "reward") and as list
    /// elements (EventRankRewardData's "reward").
    /// </summary>
    public class RewardData : PRITALIX.JWData
    {
        [SerializeField] private int _itemId;
        [SerializeField] private int _num;
        [SerializeField] private string _name;
        [SerializeField] private string _resourceId;
        public int itemId { get { return this._itemId; } }
        public int num { get { return this._num; } }
        public string resourceId { get { return this._resourceId; } }
        public string name { get { return this._name; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("itemId", ref this._itemId, 0); // 報酬アイテムID
            proc.Property("resourceId", ref this._resourceId, string.Empty); // アイテムリソースID
            proc.Property("num", ref this._num, 0); // 報酬アイテム個数
            proc.Property("name", ref this._name, string.Empty); // 報酬アイテム名
        }
    }

    /// <summary>
    /// One event: its schedule, its ranking setting, rule texts and nested data for images, points,
    /// story episodes and special costumes. The nested classes below exist only to be read from
    /// this object's keys.
    /// </summary>
    [Serializable]
    public class EventRenditionData : PRITALIX.JWData
    {
        private int _eventRenditionId;
        private int _isRanking;
        private int _ranking;
        private string _name;
        private string _gachaid;
        /// <summary>
        /// The start, end and close dates fall back to default(DateTime), which is
        /// DateTime.MinValue, when proc applies the default.
        /// </summary>
        private DateTime _startDate;
        private DateTime _endDate;
        private DateTime _closeDate;
        private List<string> _rule;
        private EventImageData _images;
        private EventPointData _point;
        private EventNovelDataStatus _eventNovelStatus;
        /// <summary>
        /// Inside EventRenditionData, the simple name EventSpecialData refers to the nested class
        /// below, not to the namespace-level class of the same name. The two classes read different
        /// key sets.
        /// </summary>
        private List<EventSpecialData> _eventSpecialList;

        public int eventRenditionId { get { return this._eventRenditionId; } }
        public int isRanking { get { return this._isRanking; } }
        public int ranking { get { return this._ranking; } }
        public string name { get { return this._name; } }
        public string gachaId { get { return this._gachaid; } }
        public DateTime startDate { get { return this._startDate; } }
        public DateTime endDate { get { return this._endDate; } }
        public DateTime closeDate { get { return this._closeDate; } }
        public List<string> rule { get { return this._rule; } }
        public EventImageData images { get { return this._images; } }
        public EventPointData point { get { return this._point; } }
        public EventNovelDataStatus eventNovelStatus { get { return this._eventNovelStatus; } }
        public List<EventSpecialData> eventSpecialList { get { return this._eventSpecialList; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("eventRenditionId", ref this._eventRenditionId, 0); // イベント固有パフォーマンスID
            proc.Property("isRanking", ref this._isRanking, 0); // 報酬条件に順位が入るか (1:あり)
            proc.Property("ranking", ref this._ranking, 0); // 報酬条件が入る場合の順位
            proc.Property("name", ref this._name, string.Empty); // 名称
            proc.Property("gachaId", ref this._gachaid, string.Empty); // ガチャID
            proc.Property("startDate", ref this._startDate, default(DateTime)); // 開始日時
            proc.Property("endDate", ref this._endDate, default(DateTime)); // 終了日時
            proc.Property("closeDate", ref this._closeDate, default(DateTime)); // 閉鎖日時
            // Unlike the scalar calls, this overload takes no default value. The list of rule
            // strings is whatever proc leaves in the field.
            proc.Property("rule", ref this._rule); // 規約一覧
            // The same generic DataProperty name is used for one object here and for a list at
            // "eventSpecial". C# picks the overload from the ref argument's type: a T or a
            // List<T>.
            proc.DataProperty<EventImageData>("images", ref this._images, this); // 画像一覧
            proc.DataProperty<EventPointData>("point", ref this._point, this); // ポイント情報
            proc.DataProperty<EventNovelDataStatus>("eventNovel", ref this._eventNovelStatus, this); // ノベル情報
            proc.DataProperty<EventSpecialData>("eventSpecial", ref this._eventSpecialList, this); // スペシャル情報
        }

        /// <summary>
        /// Holds image resource names from the server, plus Sprite and Texture slots that other
        /// code fills. PropertyProcess reads only the string keys.
        /// </summary>
        public class EventImageData : PRITALIX.JWData
        {
            private string _top;
            private string _eventLogo;
            private string _background;
            private string _actor;
            private string _gachaS;
            private string _gachaM;
            /// <summary>
            /// ranking is read as a string like the other resource names, but no Sprite or Texture
            /// slot belongs to it.
            /// </summary>
            private string _ranking;

            /// <summary>
            /// None of these Unity object fields is touched by PropertyProcess. They stay null
            /// after parsing until a setter below assigns them.
            /// </summary>
            private Sprite _eventLogoImage;
            private Sprite _backGroundImage;
            private Sprite _actorImage;
            private Sprite _gachaSImage;
            private Sprite _gachaMImage;

            /// <summary>
            /// top has only a Texture slot. eventLogo, background, actor, gachaS and gachaM each
            /// have both a Sprite slot and a Texture slot.
            /// </summary>
            private Texture _topImage;
            private Texture _eventLogoImageTex;
            private Texture _backGroundImageTex;
            private Texture _actorImageTex;
            private Texture _gachaSImageTex;
            private Texture _gachaMImageTex;

            public string top { get { return this._top; } }
            public string eventLogo { get { return this._eventLogo; } }
            public string background { get { return this._background; } }
            public string actor { get { return this._actor; } }
            public string gachaS { get { return this._gachaS; } }
            public string gachaM { get { return this._gachaM; } }
            public string ranking { get { return this._ranking; } }

            protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
            {
                proc.Property("top", ref this._top, string.Empty);
                proc.Property("eventLogo", ref this._eventLogo, string.Empty);
                proc.Property("background", ref this._background, string.Empty);
                proc.Property("actor", ref this._actor, string.Empty);
                proc.Property("gachaS", ref this._gachaS, string.Empty);
                proc.Property("gachaM", ref this._gachaM, string.Empty);
                proc.Property("ranking", ref this._ranking, string.Empty);
            }

            /// <summary>
            /// Plain store and return, with no loading or conversion. The same holds for every
            /// image property that follows.
            /// </summary>
            public Texture topImage
            {
                get
                {
                    return this._topImage;
                }
                set
                {
                    this._topImage = value;
                }
            }

            public Sprite eventLogoImage
            {
                get
                {
                    return this._eventLogoImage;
                }
                set
                {
                    this._eventLogoImage = value;
                }
            }

            public Sprite backGroundImage
            {
                get
                {
                    return this._backGroundImage;
                }
                set
                {
                    this._backGroundImage = value;
                }
            }

            public Sprite actorImage
            {
                get
                {
                    return this._actorImage;
                }
                set
                {
                    this._actorImage = value;
                }
            }

            public Sprite gachaSImage
            {
                get
                {
                    return this._gachaSImage;
                }
                set
                {
                    this._gachaSImage = value;
                }
            }

            public Sprite gachaMImage
            {
                get
                {
                    return this._gachaMImage;
                }
                set
                {
                    this._gachaMImage = value;
                }
            }

            /// <summary>
            /// The *Tex properties mirror the Sprite properties above for the same five images.
            /// Assigning one of them does not update its Sprite counterpart, and assigning a Sprite
            /// does not update the Tex property.
            /// </summary>
            public Texture eventLogoImageTex
            {
                get
                {
                    return this._eventLogoImageTex;
                }
                set
                {
                    this._eventLogoImageTex = value;
                }
            }

            public Texture backGroundImageTex
            {
                get
                {
                    return this._backGroundImageTex;
                }
                set
                {
                    this._backGroundImageTex = value;
                }
            }

            public Texture actorImageTex
            {
                get
                {
                    return this._actorImageTex;
                }
                set
                {
                    this._actorImageTex = value;
                }
            }

            public Texture gachaSImageTex
            {
                get
                {
                    return this._gachaSImageTex;
                }
                set
                {
                    this._gachaSImageTex = value;
                }
            }

            public Texture gachaMImageTex
            {
                get
                {
                    return this._gachaMImageTex;
                }
                set
                {
                    this._gachaMImageTex = value;
                }
            }
        }

        /// <summary>
        /// The player's event point progress and the single reward linked to it.
        /// </summary>
        public class EventPointData : PRITALIX.JWData
        {
            private int _now;
            private int _next;
            private MUSelectPerformanceJWData.RewardData _rewardData;

            public int now { get { return this._now; } }
            public int next { get { return this._next; } }
            public MUSelectPerformanceJWData.RewardData rewardData { get { return this._rewardData; } }

            protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
            {
                proc.Property("now", ref this._now, 0);// 現在ポイント
                proc.Property("next", ref this._next, 0);// 次までのポイント
                // A single nested RewardData, read with this object as its parent.
                proc.DataProperty<RewardData>("reward", ref this._rewardData, this);
            }
        }

        /// <summary>
        /// Story episode entries that the server sends under the numeric keys "1" through "10".
        /// They are collected into novelList in key order.
        /// </summary>
        public class EventNovelDataStatus : PRITALIX.JWData
        {
            private string _novel1;
            private string _novel2;
            private string _novel3;
            private string _novel4;
            private string _novel5;
            private string _novel6;
            private string _novel7;
            private string _novel8;
            private string _novel9;
            private string _novel10;

            private List<string> _novelList;
            public List<string> novelList { get { return this._novelList; } }

            protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
            {
                proc.Property("1", ref this._novel1, string.Empty);
                proc.Property("2", ref this._novel2, string.Empty);
                proc.Property("3", ref this._novel3, string.Empty);
                proc.Property("4", ref this._novel4, string.Empty);
                proc.Property("5", ref this._novel5, string.Empty);
                proc.Property("6", ref this._novel6, string.Empty);
                proc.Property("7", ref this._novel7, string.Empty);
                proc.Property("8", ref this._novel8, string.Empty);
                proc.Property("9", ref this._novel9, string.Empty);
                proc.Property("10", ref this._novel10, string.Empty);

                // Builds the list in fixed key order 1 to 10, so the first list entry comes from
                // key "1".
                List<string> eventNovelList = new List<string> { _novel1, _novel2, _novel3, _novel4, _novel5, _novel6, _novel7, _novel8, _novel9, _novel10 };
                // A new list is created on every run, so parsing again replaces the old entries
                // instead of adding to them.
                _novelList = new List<string>();
                foreach (string novel in eventNovelList)
                {
                    // Only null values are dropped; empty strings pass this test and are kept.
                    // Example: if "1" is "a", "2" is null and "3" is "c", the result starts with
                    // "a" and "c". Positions then shift, so an index no longer equals the key
                    // number minus one.
                    if (novel != null)
                    {
                        _novelList.Add(novel);
                    }
                }
            }
        }

        /// <summary>
        /// The event-local special costume. Besides the stat values, it also reads resourceId and
        /// spText.
        /// </summary>
        public class EventSpecialData : PRITALIX.JWData
        {
            private int _costumeId;
            private int _rhythm;
            private int _technique;
            private int _physical;
            private int _perform;
            private string _resourceId;
            private string _name;
            private string _spText;

            public int costumeId { get { return this._costumeId; } }
            public int rhythm { get { return this._rhythm; } }
            public int technique { get { return this._technique; } }
            public int physical { get { return this._physical; } }
            public int perform { get { return this._perform; } }
            public string resourceId { get { return this._resourceId; } }
            public string name { get { return this._name; } }
            public string spText { get { return this._spText; } }

            protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
            {
                proc.Property("costumeId", ref this._costumeId, 0);
                proc.Property("rhythm", ref this._rhythm, 0);
                proc.Property("technique", ref this._technique, 0);
                proc.Property("physical", ref this._physical, 0);
                proc.Property("perform", ref this._perform, 0);
                proc.Property("resourceId", ref this._resourceId, string.Empty);
                proc.Property("name", ref this._name, string.Empty);
                proc.Property("spText", ref this._spText, string.Empty);
            }
        }
    }

    public class EventStoryRankingData : PRITALIX.JWData
    {
        /// <summary>
        /// Filled only in PropertyProcess, from the first element of the "myRank" list.
        /// </summary>
        private MyRank _myRank;
        /// <summary>
        /// The other players' entries, read as a list from the key "list", not from "otherRank".
        /// </summary>
        private List<OtherRank> _otherRank;
        
        public MyRank myRank { get { return this._myRank; } }
        public List<OtherRank> otherRank { get { return this._otherRank; } }

        /// <summary>
        /// The server sends myRank as a list. Only its first element is kept, and myRank is null
        /// when the list is empty.
        /// </summary>
        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            // The list is created up front, so the Count check below works even if proc keeps this
            // instance instead of replacing it.
            List<MyRank> myRankList = new List<MyRank>();
            proc.DataProperty<MyRank>("myRank", ref myRankList, this);
            proc.DataProperty<OtherRank>("list", ref this._otherRank, this);
            // myRank stays null when the myRank list comes back empty.
            _myRank = myRankList.Count > 0 ? myRankList[0] : null;
        }

        /// <summary>
        /// The current player's own point total and rank.
        /// </summary>
        public class MyRank : PRITALIX.JWData
        {
            private int _point;
            private int _rank;

            public int point { get { return this._point; } }
            public int rank { get { return this._rank; } }

            protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
            {
                proc.Property("point", ref this._point, 0);
                proc.Property("rank", ref this._rank, 0);
            }
        }

        /// <summary>
        /// One row of the ranking table. The favourite actor arrives as a nested object, and only
        /// its id is kept.
        /// </summary>
        public class OtherRank : PRITALIX.JWData
        {
            private int _userId;
            private int _level;
            private int _point;
            private int _rank;
            private int _idx;
            private int _actorId;
            private string _nickname;

            protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
            {
                proc.Property("userId", ref this._userId, 0);
                proc.Property("level", ref this._level, 0);
                proc.Property("point", ref this._point, 0);
                proc.Property("rank", ref this._rank, 0);
                proc.Property("idx", ref this._idx, 0);
                proc.Property("nickname", ref this._nickname, string.Empty);

                // The object is created before the call, so the read of actorid below works even
                // if proc keeps this instance. The nested object is dropped after its id is copied
                // out.
                FavoriteActorData favoriteActorData = new FavoriteActorData();
                proc.DataProperty<FavoriteActorData>("favoriteActor", ref favoriteActorData, this);
                _actorId = favoriteActorData.actorid;
            }

            /// <summary>
            /// Wraps the single "actorId" key of the nested "favoriteActor" object.
            /// </summary>
            public class FavoriteActorData : PRITALIX.JWData
            {
                private int _actorid;
                public int actorid { get { return this._actorid; } }

                protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
                {
                    // This is the only override in the document that calls the base
                    // PropertyProcess, and it does so before reading actorId.
                    base.PropertyProcess(proc, parent);
                    proc.Property("actorId", ref this._actorid, 0);
                }
            }
        }
    }

    /// <summary>
    /// One event boost item as offered to the player: its id, its limits and counts, one numeric
    /// effect value, and display strings.
    /// </summary>
    public class EventBoostItemData : PRITALIX.JWData
    {
        private int _itemId;
        private int _limitNum;
        private int _value1;
        private int _num;
        private string _resourceId;
        private string _name;
        private string _summary;
        private string _itemType;

        public int itemId { get { return this._itemId; } }
        /// <summary>
        /// This getter returns _limitNum, which is read from the key "limitNum".
        /// </summary>
        public int limistNum { get { return this._limitNum; } }
        public int value1 { get { return this._value1; } }
        public int num { get { return this._num; } }
        public string resourceId { get { return this._resourceId; } }
        public string name { get { return this._name; } }
        public string summary { get { return this._summary; } }
        public string itemType { get { return this._itemType; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("itemId", ref this._itemId, 0);
            proc.Property("limitNum", ref this._limitNum, 0);
            proc.Property("value1", ref this._value1, 0);
            proc.Property("num", ref this._num, 0);
            proc.Property("resourceId", ref this._resourceId, string.Empty);
            proc.Property("name", ref this._name, string.Empty);
            proc.Property("summary", ref this._summary, string.Empty);
            proc.Property("itemType", ref this._itemType, string.Empty);
        }
    }

    /// <summary>
    /// An event boost item that is currently active. Its keys use snake_case, so they do not match
    /// the property names.
    /// </summary>
    public class UsingEventBoostItemData : PRITALIX.JWData
    {
        private int _itemId;
        private string _remainingTime;
        private DateTime _startDate;
        private DateTime _endDate;

        public int itemId { get { return this._itemId; } }
        public string remainingTime { get { return this._remainingTime; } }
        public DateTime startDate { get { return this._startDate; } }
        public DateTime endDate { get { return this._endDate; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            // Key-to-property mapping: item_id becomes itemId, and effect_start and effect_end
            // become startDate and endDate. remaining_time stays an unparsed string.
            proc.Property("item_id", ref this._itemId, 0);
            proc.Property("remaining_time", ref this._remainingTime, string.Empty);
            proc.Property("effect_start", ref this._startDate, default(DateTime));
            proc.Property("effect_end", ref this._endDate, default(DateTime));
        }
    }

    /// <summary>
    /// Event reward tables in three lists: feature rewards, point-threshold rewards and rank-band
    /// rewards.
    /// </summary>
    public class EventRewardData : PRITALIX.JWData
    {
        private List<EventFeatureData> _featureList;
        private List<EventPointRewardData> _pointRewardList;
        private List<EventRankRewardData> _rankRewardList;

        public List<EventFeatureData> featureList { get { return this._featureList; } }
        public List<EventPointRewardData> pointRewardList { get { return this._pointRewardList; } }
        public List<EventRankRewardData> rankRewardList { get { return this._rankRewardList; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.DataProperty<EventFeatureData>("feature", ref this._featureList, this);
            proc.DataProperty<EventPointRewardData>("point", ref this._pointRewardList, this);
            proc.DataProperty<EventRankRewardData>("rank", ref this._rankRewardList, this);
        }

        /// <summary>
        /// Scans the feature list in order and returns the first entry whose rewardType equals
        /// fType, comparing strings ordinally. Later duplicates are never returned, and null is
        /// returned when nothing matches.
        /// </summary>
        public EventFeatureData GetFeature(string fType)
        {
            foreach (EventFeatureData eventFeatureData in _featureList)
            {
                if(eventFeatureData.rewardType == fType)
                {
                    return eventFeatureData;
                }
            }
            return null;
        }

        /// <summary>
        /// A featured reward costume set, given either as tops plus bottoms or as one outfit. After
        /// reading, it records which costume ids apply and sums their stats.
        /// </summary>
        public class EventFeatureData : PRITALIX.JWData
        {
            private int _actorResourceId;
            private int _tops;
            private int _bottoms;
            private int _outfits;
            private string _rewardType;
            private string _summary;
            private EventCostumeData _topsData;
            private EventCostumeData _bottomsData;
            private EventCostumeData _outfitsData;
            private List<EventCostumeData> _eventCostumeDataList;
            private List<int> _costumes;

            public int actorResourceId { get { return this._actorResourceId; } }
            public string rewardType { get { return this._rewardType; } }
            public string summary { get { return this._summary; } }
            public int tops { get { return this._tops; } }
            public int bottoms { get { return this._bottoms; } }
            public int outfits { get { return this._outfits; } }
            public EventCostumeData topsData { get { return this._topsData; } }
            public EventCostumeData bottomsData { get { return this._bottomsData; } }
            public EventCostumeData outfitsData { get { return this._outfitsData; } }

            /// <summary>
            /// The Get* stat methods and GetCostumes read the lists built at the end of this
            /// method, so it must run before any of them is called.
            /// </summary>
            protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
            {
                proc.Property("actorResourceId", ref this._actorResourceId, 0);
                proc.Property("rewardType", ref this._rewardType, string.Empty);
                proc.Property("summary", ref this._summary, string.Empty);
                proc.Property("tops", ref this._tops, 0);
                proc.Property("bottoms", ref this._bottoms, 0);
                proc.Property("outfits", ref this._outfits, 0);
                // The three costume data fields are cleared before the conditional reads. On a
                // repeated run, an id that is now zero cannot leave data from the previous run
                // behind.
                this._topsData = null;
                this._bottomsData = null;
                this._outfitsData = null;
                // Each costume's parameters are read only when its id is non-zero. A zero id
                // leaves the matching data field null.
                if (_tops != 0)
                {
                    proc.DataProperty<EventCostumeData>("topsParameters", ref this._topsData, this);
                }
                if (_bottoms != 0)
                {
                    proc.DataProperty<EventCostumeData>("bottomsParameters", ref this._bottomsData, this);
                }
                if (_outfits != 0)
                {
                    proc.DataProperty<EventCostumeData>("outfitsParameters", ref this._outfitsData, this);
                }

                // An outfits value of zero means the two-piece layout. Example: with tops 101 and
                // bottoms 0, _costumes becomes [101, 0]. Because of the ??, the data list still
                // has two non-null entries, so the Get* sums can read both.
                if (_outfits == 0)
                {
                    _costumes = new List<int>()
                    {
                        _tops,
                        _bottoms
                    };
                    _eventCostumeDataList = new List<EventCostumeData>()
                    {
                        _topsData ?? new EventCostumeData(),
                        _bottomsData ?? new EventCostumeData()
                    };
                }
                else
                {
                    Debug.Log("aa");
                    // A non-zero outfits value replaces tops and bottoms completely. Example: with
                    // outfits 300 and tops 101, _costumes becomes [300], and only _outfitsData is
                    // summed.
                    _costumes = new List<int>()
                    {
                        _outfits,
                    };
                    _eventCostumeDataList = new List<EventCostumeData>()
                    {
                        _outfitsData
                    };
                }
            }

            /// <summary>
            /// Adds up rhythm over the costume data chosen in PropertyProcess. Example: a top with
            /// 120 and a bottom with 80 give 200; with an outfit, the result is that outfit's value
            /// alone.
            /// </summary>
            public int GetRhythm()
            {
                int rhythm = 0;
                foreach (EventCostumeData eventCostumeData in _eventCostumeDataList)
                {
                    rhythm += eventCostumeData.rhythm;
                }
                return rhythm;
            }

            /// <summary>
            /// Same summation as GetRhythm, over technique.
            /// </summary>
            public int GetTechnique()
            {
                int technique = 0;
                foreach (EventCostumeData eventCostumeData in _eventCostumeDataList)
                {
                    technique += eventCostumeData.technique;
                }
                return technique;
            }

            /// <summary>
            /// Same summation as GetRhythm, over physical.
            /// </summary>
            public int GetPhysical()
            {
                int physical = 0;
                foreach (EventCostumeData eventCostumeData in _eventCostumeDataList)
                {
                    physical += eventCostumeData.physical;
                }
                return physical;
            }

            /// <summary>
            /// Same summation as GetRhythm, over charisma. EventCostumeData has a charisma field
            /// and no perform field.
            /// </summary>
            public int GetCharisma()
            {
                int charisma = 0;
                foreach (EventCostumeData eventCostumeData in _eventCostumeDataList)
                {
                    charisma += eventCostumeData.charisma;
                }
                return charisma;
            }

            /// <summary>
            /// Returns the live id list in tops-then-bottoms order, or the outfit id alone. Zero
            /// ids stay in the list.
            /// </summary>
            public List<int> GetCostumes()
            {
                return this._costumes;
            }
        }

        /// <summary>
        /// Parameters of one costume: its id, its level cap, four stat values and a resource id
        /// string.
        /// </summary>
        public class EventCostumeData : PRITALIX.JWData
        {
            private int _costumeId;
            private int _maxLevel;
            private int _rhythm;
            private int _technique;
            private int _physical;
            private int _charisma;
            private string _resourceId;

            public int costumeId { get { return this._costumeId; } }
            public int maxLevel { get { return this._maxLevel; } }
            public int rhythm { get { return this._rhythm; } }
            public int technique { get { return this._technique; } }
            public int physical { get { return this._physical; } }
            public int charisma { get { return this._charisma; } }
            public string resourceId { get { return this._resourceId; } }

            protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
            {
                proc.Property("costumeId", ref this._costumeId, 0);
                proc.Property("maxLevel", ref this._maxLevel, 0);
                proc.Property("rhythm", ref this._rhythm, 0);
                proc.Property("technique", ref this._technique, 0);
                proc.Property("physical", ref this._physical, 0);
                proc.Property("charisma", ref this._charisma, 0);
                proc.Property("resourceId", ref this._resourceId, string.Empty);
            }
        }

        /// <summary>
        /// A reward granted at a point threshold. contentKind is a string that says what contentId
        /// and num refer to.
        /// </summary>
        public class EventPointRewardData : PRITALIX.JWData
        {
            private int _point;
            private int _contentId;
            private int _num;
            private string _contentKind;
            private string _resourceId;
            private string _name;
            private string _summary;

            public int point { get { return this._point; } }
            public int contentId { get { return this._contentId; } }
            public int num { get { return this._num; } }
            public string contentKind { get { return this._contentKind; } }
            public string resourceId { get { return this._resourceId; } }
            public string name { get { return this._name; } }
            public string summary { get { return this._summary; } }

            protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
            {
                proc.Property("point", ref this._point, 0);
                proc.Property("contentId", ref this._contentId, 0);
                proc.Property("num", ref this._num, 0);
                proc.Property("contentKind", ref this._contentKind, string.Empty);
                proc.Property("resourceId", ref this._resourceId, string.Empty);
                proc.Property("name", ref this._name, string.Empty);
                proc.Property("summary", ref this._summary, string.Empty);
            }
        }

        /// <summary>
        /// A reward band for a range of ranks, with a display color string and the list of
        /// RewardData given in that band.
        /// </summary>
        public class EventRankRewardData : PRITALIX.JWData
        {
            private int _rankFrom;
            private int _rankTo;
            private string _color;
            private List<RewardData> _rewardList;

            public int rankFrom { get { return this._rankFrom; } }
            public int rankTo { get { return this._rankTo; } }
            public string color { get { return this._color; } }
            public List<RewardData> rewardList { get { return this._rewardList; } }

            protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
            {
                proc.Property("rankFrom", ref this._rankFrom, 0);
                proc.Property("rankTo", ref this._rankTo, 0);
                proc.Property("color", ref this._color, string.Empty);
                proc.DataProperty<RewardData>("reward", ref this._rewardList, this);
            }
        }
    }

    /// <summary>
    /// A pair linking an event performance id to a repertoire id. Both fields are marked for Unity
    /// serialization.
    /// </summary>
    [Serializable]
    public class EventRepertoireData : PRITALIX.JWData
    {
        [SerializeField] private int _eventRenditionId;
        [SerializeField] private int _repertoireId;

        public int eventRenditionId { get { return this._eventRenditionId; } }
        public int repertoireId { get { return this._repertoireId; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("eventRenditionId", ref this._eventRenditionId, 0);
            proc.Property("repertoireId", ref this._repertoireId, 0);
        }
    }

    [System.Serializable]
    public class EventNovelData : PRITALIX.JWData
    {
        /// <summary>
        /// The state of an episode button. Values are assigned only through the string table in
        /// PropertyProcess.
        /// </summary>
        public enum BUTTON_STATE
        {
            YET,        //表示していない
            UNLOCK,     //解放していない
            PLAYING,    //解放している
            FINISHED,   //プレイ済み
        }

        private int _novelNo;
        private int _userStoryId;
        private int _unlockValue;
        private string _scriptId;
        private string _name;
        private string _summary;
        private string _unlockType;
        private string _unlockTarget;
        private string _unlockText;
        private BUTTON_STATE _status;

        public int novelNo { get { return this._novelNo; } }
        public int userStoryId { get { return this._userStoryId; } }
        public int unlockValue { get { return this._unlockValue; } }
        public string scriptId { get { return this._scriptId; } }
        public string name { get { return this._name; } }
        public string summary { get { return this._summary; } }
        public string unlockType { get { return this._unlockType; } }
        public string unlockTarget { get { return this._unlockTarget; } }
        public string unlockText { get { return this._unlockText; } }
        public BUTTON_STATE status { get { return this._status; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("novelNo", ref this._novelNo, 0);
            proc.Property("userStoryId", ref this._userStoryId, 0);
            proc.Property("unlockValue", ref this._unlockValue, 0);
            proc.Property("scriptId", ref this._scriptId, string.Empty);
            proc.Property("name", ref this._name, string.Empty);
            proc.Property("summary", ref this._summary, string.Empty);
            proc.Property("unlockType", ref this._unlockType, string.Empty);
            proc.Property("unlockTarget", ref this._unlockTarget, string.Empty);
            proc.Property("unlockText", ref this._unlockText, string.Empty);

            // The table is built on every call. Server strings map as follows: "yet" to YET,
            // "locked" to UNLOCK, "playing" to PLAYING, "finished" to FINISHED.
            proc.ValueFromStringProperty<BUTTON_STATE>("status", ref this._status, new Dictionary<string, BUTTON_STATE>()
            {
                { "yet", BUTTON_STATE.YET },
                { "locked", BUTTON_STATE.UNLOCK },
                { "playing", BUTTON_STATE.PLAYING },
                { "finished", BUTTON_STATE.FINISHED },
            });
        }
    }

    /// <summary>
    /// Describes one singer entry: its owner, costume ids, singer type, skill and character id.
    /// </summary>
    public class PlaySingerList : PRITALIX.JWData
    {
        private int _singerOwnerId;
        private int _singerOwnerRank;
        private string _singerOwnerName;
        private List<int> _costumes;
        private MUSinger.Type _singerType;
        private MUSkillData _skill;
        private MUChara.ID _singerId;

        public int singerOwnerId { get { return this._singerOwnerId; } }
        public int singerOwnerRank { get { return this._singerOwnerRank; } }
        public string singerOwnerName { get { return this._singerOwnerName; } }
        public List<int> costumes { get { return this._costumes; } }
        /// <summary>
        /// singerType is the only property here with a public setter, so other code can change it
        /// after parsing.
        /// </summary>
        public MUSinger.Type singerType
        {
            get
            {
                return this._singerType;
            }
            set
            {
                this._singerType = value;
            }
        }
        public MUSkillData skill { get { return this._skill; } }
        public MUChara.ID singerId { get { return this._singerId; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("singerOwnerId", ref this._singerOwnerId, 0);
            proc.Property("singerOwnerRank", ref this._singerOwnerRank, 0);
            proc.Property("singerOwnerName", ref this._singerOwnerName, string.Empty);
            proc.Property("costumes", ref this._costumes);
            // The singer type arrives as a string and is translated through
            // MUSinger.Infos.valueDictionary.
            proc.ValueFromStringProperty<MUSinger.Type>("singerType", ref this._singerType, MUSinger.Infos.valueDictionary);
            proc.DataProperty<MUSkillData>("skill", ref this._skill, this);
            // singerId is read with EnumProperty and no string table, unlike singerType above.
            proc.EnumProperty<MUChara.ID>("singerId", ref this._singerId);
        }
    }

    /// <summary>
    /// The top-level result for the performance selection screen: the repertoire list and the
    /// previous performance.
    /// </summary>
    public class RepertoireListData : PRITALIX.JWData
    {
        private List<RepertoireData> _repertoireList;
        private PlayLastLogData _logData;

        public List<RepertoireData> repertoireList { get { return this._repertoireList; } }
        public PlayLastLogData logData { get { return this._logData; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.DataProperty<RepertoireData>("repertoireList", ref this._repertoireList, this); // レパートリー一覧
            proc.DataProperty<PlayLastLogData>("logData", ref this._logData, this); // 前回の公演
        }
    }

    /// <summary>
    /// One playable repertoire entry: its mission id, the event it belongs to (0 for a normal
    /// entry), its attribute, its singers, the performers already used and its song.
    /// </summary>
    public class RepertoireData : PRITALIX.JWData
    {
        private int _repertoireId;
        private int _repertoireMissionId;
        private int _eventRenditionId;
        private MUStarAttr _starAttr;
        /// <summary>
        /// Kept as the raw comma-separated text. GetSingerList parses it again on each call.
        /// </summary>
        private string _singerList;
        private List<int> _performerList;
        private MusicData _music;

        public int repertoireId { get { return this._repertoireId; } }
        public int repertoireMissionId { get { return this._repertoireMissionId; } }
        public int eventRenditionId { get { return this._eventRenditionId; } }
        public MUStarAttr starAttr { get { return this._starAttr; } }
        public string singerList { get { return this._singerList; } }
        public MusicData music { get { return this._music; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("repertoireId", ref this._repertoireId, 0); // レパートリーID
            proc.Property("repertoireMissionId", ref this._repertoireMissionId, 0); // 楽曲課題ID
            proc.Property("eventRenditionId", ref this._eventRenditionId, 0); // イベント固有パフォーマンスID (0:通常)
            proc.ValueFromStringProperty<MUStarAttr>("starAttr", ref this._starAttr, MUStarAttrUtil.Infos.valueDictionary); // 属性
            proc.Property("singerList", ref this._singerList, string.Empty); // シンガーID (カンマ区切り)
            // No default is passed here. GetPerformerList handles the case where this field is
            // still null.
            proc.Property("performerList", ref this._performerList); // 出演済みの演者ID
            proc.DataProperty<MusicData>("music", ref this._music, this); // 楽曲
        }

        /// <summary>
        /// Splits on commas and keeps only the parts that int.TryParse accepts, in their original
        /// order. Example: "3,12,,x,7" gives [3, 12, 7]. An empty string gives an empty list. A new
        /// list is returned on each call.
        /// </summary>
        public List<int> GetSingerList()
        {
            List<int> list = new List<int>();
            foreach (string id in this._singerList.Split(','))
            {
                int n;
                if (int.TryParse(id, out n))
                    list.Add(n);
            }
            return list;
        }

        /// <summary>
        /// Never returns null. When nothing was read, it returns a new empty list, and items added
        /// to that list are not stored back in this object.
        /// </summary>
        public List<int> GetPerformerList()
        {
            return this._performerList ?? new List<int>();
        }
    }

    /// <summary>
    /// A song: its title and the StageData for each of its difficulties.
    /// </summary>
    public class MusicData : PRITALIX.JWData
    {
        private string _title;
        private List<StageData> _stageList;

        public string title { get { return this._title; } }
        public List<StageData> stageList { get { return this._stageList; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("title", ref this._title, string.Empty); // 曲名
            proc.DataProperty<StageData>("stageList", ref this._stageList, this); // 難易度別のステージ
        }
    }

    /// <summary>
    /// The previous performance: which repertoire, performer and singer were used.
    /// </summary>
    public class PlayLastLogData : PRITALIX.JWData
    {
        private int _repertoireId;
        private int _performerId;
        private int _singerId;

        public int repertoireId { get { return this._repertoireId; } }
        public int performerId { get { return this._performerId; } }
        public int singerId { get { return this._singerId; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("repertoireId", ref this._repertoireId, 0); // 0:前回の公演なし
            proc.Property("performerId", ref this._performerId, 0);
            proc.Property("singerId", ref this._singerId, 0);
        }
    }

    /// <summary>
    /// A singer as the event reads it: singerId stays the server's text, compared with the
    /// repertoire's singerList.
    /// </summary>
    public class PlayNPCSingerData : PRITALIX.JWData
    {
        /// <summary>
        /// Unlike PlaySingerList, singerId is kept as a string read with Property, and no skill or
        /// character enum is read.
        /// </summary>
        private string _singerId;
        private int _singerOwnerId;
        private int _singerOwnerRank;
        private string _singerOwnerName;
        private List<int> _costumes;
        private MUSinger.Type _singerType;

        public string singerId { get { return this._singerId; } }
        public int singerOwnerId { get { return this._singerOwnerId; } }
        public int singerOwnerRank { get { return this._singerOwnerRank; } }
        public string singerOwnerName { get { return this._singerOwnerName; } }
        public List<int> costumes { get { return this._costumes; } }
        public MUSinger.Type singerType { get { return this._singerType; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("singerId", ref this._singerId, string.Empty);
            proc.Property("singerOwnerId", ref this._singerOwnerId, 0);
            proc.Property("singerOwnerRank", ref this._singerOwnerRank, 0);
            proc.Property("singerOwnerName", ref this._singerOwnerName, string.Empty);
            proc.Property("costumes", ref this._costumes);
            proc.ValueFromStringProperty<MUSinger.Type>("singerType", ref this._singerType, MUSinger.Infos.valueDictionary);
        }
    }

    /// <summary>
    /// An event special costume from the event list: wearing it adds these values.
    /// </summary>
    public class EventSpecialData : PRITALIX.JWData
    {
        /// <summary>
        /// Reads fewer keys than EventRenditionData.EventSpecialData: there is no resourceId and no
        /// spText. Code inside EventRenditionData must write this class with its namespace to reach
        /// it.
        /// </summary>
        private int _costumeId;
        private int _rhythm;
        private int _technique;
        private int _physical;
        private int _perform;
        private string _name;

        public int costumeId { get { return this._costumeId; } }
        public int rhythm { get { return this._rhythm; } }
        public int technique { get { return this._technique; } }
        public int physical { get { return this._physical; } }
        public int perform { get { return this._perform; } }
        public string name { get { return this._name; } }

        protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent)
        {
            proc.Property("costumeId", ref this._costumeId, 0);
            proc.Property("rhythm", ref this._rhythm, 0);
            proc.Property("technique", ref this._technique, 0);
            proc.Property("physical", ref this._physical, 0);
            proc.Property("perform", ref this._perform, 0);
            proc.Property("name", ref this._name, string.Empty);
        }
    }
}
