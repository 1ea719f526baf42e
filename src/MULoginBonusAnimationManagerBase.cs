/*
 * Scene that presents the login bonus. SetupScene loads every item's resources and the voice, then
 * calls Init, InitItem and completion. StartScene plays the voice, calls OnStartResult after
 * _resultTime and changes to Home after _endTime, passing along the friend bonus aggregate.
 * Subclasses lay out and light the items by overriding InitItem and OnStartResult, using _items,
 * _index and _itemIconGroupPrefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ログインボーナスのシーン. 品目を読み込んで並べ、今日の品目を照らしてからホームへ進む.
/// </summary>
public class MULoginBonusAnimationManagerBase : MUScene
{
    [SerializeField]
    protected GameObject _itemIconGroupPrefab;

    [SerializeField]
    private Text _periodText;

    [SerializeField]
    private Text _messageText;

    [SerializeField]
    private float _resultTime = 1f;

    [SerializeField]
    private float _endTime = 3f;

    protected List<MUItemData> _items;
    protected int _index;
    protected GameObject _itemIconGroup;

    private AudioClip _voice;
    private MULoginBonusJWData.AggregateResultResponce _aggregate;

    public override void SetupScene(object data, Action<float> progress, Action completion)
    {
        // Any data that is not a login bonus response goes to the base setup, and _items stays
        // null.
        var bonus = data as MULoginBonusJWData.LoginBonusResponceData;
        if (bonus == null)
        {
            base.SetupScene(data, progress, completion);
            return;
        }
        _aggregate = bonus.aggregate;
        // This general info request runs alongside the resource load below; nothing waits for it
        // before completion is called.
        MUServerApi.instance.InvokeWWW(new Weltavan.ServerApi.SApis.User.GeneralInfo((api, response) =>
        {
            MUGameManager.instance.ownUserData.ReadJsonObject(response.data, null);
        }));

        var requests = new List<UUResources.IRequest>();
        foreach (var item in bonus.items)
            item.AddResourcesRequests(requests);
        // voice is filled in only by the clip request's callback. If that callback leaves it null,
        // StartScene skips the voice.
        AudioClip voice = null;
        MUAudioVoice.AddResourceRequests(requests, bonus.voice, result => { voice = result.asset; });

        UUResources.RequestGroup.LoadGroup(requests.ToArray(), result =>
        {
            // The response object is passed as its LoginBonusData base, and _index receives the
            // server's 1-based day number.
            Init(bonus, bonus.index, bonus.period, bonus.message, voice);
            InitItem();
            completion();
        }, pv => progress(pv));
    }

    public virtual void Init(MULoginBonusJWData.LoginBonusData data, int index, string period, string message, AudioClip voice)
    {
        _items = data.items;
        _index = index;
        _periodText.text = period;
        _messageText.text = message;
        _voice = voice;
    }

    public virtual void InitItem()
    {
    }

    public virtual void OnStartResult()
    {
    }

    public override void StartScene()
    {
        base.StartScene();
        // Only Init sets _items. After the base setup path it stays null, so neither timer starts
        // and the scene never moves to Home by itself.
        if (_items == null)
            return;
        if (_voice != null)
            MUGameManager.instance.PlayVoiceOneShot(_voice);
        // Both delays count from StartScene. With the defaults of 1 and 3 seconds, Home follows
        // the result by 2 seconds; if _endTime is not larger than _resultTime, the scene change
        // does not come after the result.
        this.DelayActionWithSeconds(OnStartResult, _resultTime);
        this.DelayActionWithSeconds(() => MUGame.ChangeScene(MUSceneID.Home, _aggregate, MUSceneTransitionType.QuickStar), _endTime);
    }
}
