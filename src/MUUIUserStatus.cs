/*
 * Shows the player's enne, ticket and tacarat counts from MUGameManager.instance.ownUserData, and
 * opens the shop list for each one from its add button. UpdateStatus runs InitUserStatus, which
 * subscribes once to the data's change events and button clicks, and then writes all three counts;
 * OnDestroy removes the data subscriptions. Update rewrites the ticket countdown text each frame
 * while tickets are below the maximum.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MUUIUserStatus : MonoBehaviour 
{
    [SerializeField]
    private Text _enneNumberText;
    [SerializeField]
    private MUUIButton _enneAddButton;

    [SerializeField]
    private Text _ticketNumberText;
    [SerializeField]
    private Text _ticketNextText;
    [SerializeField]
    private MUUIButton _ticketAddButton;

    [SerializeField]
    private Text _tacaratNumberText;
    [SerializeField]
    private MUUIButton _tacaratAddButton;
   
    int enne
    {
        set {
            // Write-only: the value is only formatted into the label.
            _enneNumberText.text = MUEnne.GetDisplayString(value);
        }
    }

    int tacarat
    {
        set {
			_tacaratNumberText.text = MUTacarat.GetDisplayString(value);
        }
    }

    bool _initUserStatus = false;

    protected virtual void Awake()
    {

    }

    protected virtual void Start()
    {
        UpdateStatus();
    }

    void SetTicket(int value, int maxValue)
    {
		_ticketNumberText.text = MUTicket.GetDisplayString(value, maxValue);
    }

    void UpdateEnne(MUOwnUserData data)
    {
        enne = data.enne;
    }

    void UpdateTicket(MUOwnUserData data)
    {
        SetTicket(data.ticket, data.ticketMax);
    }

    void UpdateTacarat(MUOwnUserData data)
    {
        tacarat = data.tacarat;
    }

    /// <summary>
    /// ユーザー情報を初期化します．
    /// </summary>
    void InitUserStatus()
    {
        // The flag is set only after user data exists, so calls made before the data loads return
        // early and a later UpdateStatus retries the setup.
        if (_initUserStatus) { return; }

        // 一度もらう．
        MUOwnUserData myData = MUGameManager.instance.ownUserData;
        if (null == myData) { return; }

        _initUserStatus = true;

        // コールバック
        _enneAddButton.onClick.AddListener(OnEnneAdd);
        _ticketAddButton.onClick.AddListener(OnTicketAdd);
        _tacaratAddButton.onClick.AddListener(OnTacaratAdd);

        myData.onChangedEnne += UpdateEnne;
        myData.onChangedTicket += UpdateTicket;
        myData.onChangedTacarat += UpdateTacarat;
    }

    /// <summary>
    /// The last countdown shown, so the label is rewritten only when the seconds change.
    /// </summary>
    int _ticketRecoverySec = 0;

    protected virtual void Update()
    {
        // ステータス情報把握．
        MUOwnUserData myData = MUGameManager.instance.ownUserData;
        if (null == myData) { return; }

        if (myData.isMaxTicket)
        {
            // もう回復できません．
            _ticketNextText.text = null;
        }
        else
        {
            // 完全回復までチケット回復が許す．
            int recoverySec = myData.UpdateTicket();

            // もう回復しましたかね．
            if (_ticketRecoverySec != recoverySec)
            {
                // まだ回復してないのところ．
                if (0 != recoverySec)
                {
                    // For example, 125 seconds shows as 00:02:05.
                    TimeSpan timeSpan = new TimeSpan(0, 0, recoverySec);
                    _ticketNextText.text = "あと " + timeSpan.ToString();
                    _ticketRecoverySec = recoverySec;
                }
                else
                {
                    // もう回復しました．
                    _ticketNextText.text = null;
                }
            }
        }
    }

    protected virtual void OnDestroy()
    {
        MUOwnUserData myData = MUGameManager.instance.ownUserData;
        if (null == myData) { return; }

        // Removing a handler that was never added does nothing, so this is fine even if
        // InitUserStatus never subscribed.
        myData.onChangedEnne -= UpdateEnne;
        myData.onChangedTicket -= UpdateTicket;
        myData.onChangedTacarat -= UpdateTacarat;
    }

    /// <summary>
    /// Can be called again later; it retries the setup and refreshes all three labels from the
    /// current data.
    /// </summary>
    public virtual void UpdateStatus()
    {
        // ステータス情報把握．
        InitUserStatus();

        MUOwnUserData myData = MUGameManager.instance.ownUserData;
        if (null == myData) { return; }
        
		UpdateEnne(myData);
		UpdateTicket(myData);
		UpdateTacarat(myData);
    }

    void OnEnneAdd()
    {
        UnityEngine.Debug.Log(UUDebug.ToLog(""));
		// Each add button opens the shop item list filtered by its own display type.
		MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Ennu);
    }

    void OnTicketAdd()
    {
		MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Ticket);
        UnityEngine.Debug.Log(UUDebug.ToLog(""));
    }

    void OnTacaratAdd()
    {
        MUShopDialog.ShowShopItemListDialog(MUShopJWData.DisplayType.Takaratto);
        UnityEngine.Debug.Log(UUDebug.ToLog(""));
    }
};
