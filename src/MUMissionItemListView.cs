/*
 * One row of the mission list: UpdateStatus reads the MissionData carried by the row's MissionInfo
 * and fills the button sprite, label, deadline text and detail panel from it. A mission counts as
 * complete only when count equals max, and that one test picks the receive or challenge look and
 * decides what OnPushButton does. Pressing a complete row sends the accept request. In the action
 * run after that request, it calls back into the owner through MissionInfo.UpdateMission and then
 * shows the reward dialog. An incomplete row changes to the scene named by jumpFor.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using MUMissionJWData;

public class MUMissionItemListView : MUUIListItemView
{
    // ミッションの一つのバーを管理するクラス
    [SerializeField]
    private CharaImageInfo _charaImageInfo;

    [SerializeField]
    private MissionDetail _missionDetail;

    [SerializeField]
    private Sprite _charengeBtn;

    [SerializeField]
    private Sprite _completionBtn;

    [SerializeField]
    private Image _canReceive;

    private bool _isReceive;

    private const string _charengeText = "チャレンジ";

    private const string _completionText = "受け取り";
    /// <summary>
    /// Payload for one row: the mission plus a callback and a category name; UpdateMission invokes
    /// the callback with that name.
    /// </summary>
    public class MissionInfo : Info
    {
        public MissionInfo (MissionData md,Action<string> action,string updateMissionName)
        {
            this._missionData = md;
            this._action = action;
            this._updateMissionName = updateMissionName;
        }

        private MissionData _missionData;

        public string updateMissionName
        {
            get
            {
                return this._updateMissionName;
            }
        }

        public MissionData missionData
        {
            get
            {
                return this._missionData;
            }
        }

        private Sprite _rewardSprite;

        public Sprite rewardSprite
        {
            get
            {
                return this._rewardSprite;
            }
        }

        private Action<string> _action;

        private string _updateMissionName;

        /// <summary>
        /// Passes updateMissionName to the callback given to the constructor; ShowResultDialog
        /// calls it after the accept request.
        /// </summary>
        public void UpdateMission ()
        {
            this._action (this._updateMissionName);
        }
    }

    [Serializable]
    public class CharaImageInfo
    {
        [SerializeField]
        private Image _charaImage;

        [SerializeField]
        private Image _completionImage;

        [SerializeField]
        private Text _limited;

        /// <summary>
        /// Shows the deadline as year/month/day taken from endDate, or clears it when endDate is
        /// empty.
        /// </summary>
        public void Update (MissionData missionData,bool iscompletion)
        {
            if (missionData.endDate != string.Empty)
            {
                // Takes the part before the first space and splits it on '-': 'Y-M-D hh:mm:ss'
                // gives the pieces Y, M and D, shown as 'Y/M/D' followed by まで.
                var date = missionData.endDate.Split (new char[] { ' ' })[0].Split (new char[] { '-' });
                List<string> time = new List<string> (date);

                // Any other piece count leaves the previous text on the label.
                if (time.Count == 3)
                {
                    _limited.text = time[0] + "/" + time[1] + "/" + time[2] + "まで";
                }
            } else
            {
                _limited.text = string.Empty;
            }
        }
    }

    [Serializable]
    public class MissionDetail
    {
        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _summary;

        [SerializeField]
        private Text _rewardNum;

        [SerializeField]
        private MUItemIcon _rewardIcon;

        [SerializeField]
        private MUUIGauge _gauge;

        /// <summary>
        /// Writes title, summary, the reward count as '×' followed by num (num 3 shows ×3), the
        /// reward icon looked up by its resourceId, and the progress gauge.
        /// </summary>
        public void Update (MissionData missionData,Sprite rewardIcon)
        {
            this._title.text = missionData.title;

            this._summary.text = missionData.summary;

            this._rewardNum.text = "×" + missionData.rewardData.num.ToString ();

            this._rewardIcon.SetItemIconForResourceID (missionData.rewardData.resourceId);

            // The gauge range 0..max is set before the current count is applied.
            this._gauge.BarSettingUpdateForMission (0,missionData.max);
            this._gauge.SetBarValueForMission (missionData.count);
        }
    }

    void Update ()
    {
    }

    /// <summary>
    /// Rebuilds every visual part from the mission data after the base update; info must already be
    /// assigned, since it is read as a MissionInfo.
    /// </summary>
    public override void UpdateStatus ()
    {
        base.UpdateStatus ();

        MissionInfo missionSet = this.info as MissionInfo;

        // Complete means count == max exactly, e.g. count 5 of max 5; count 4 of 5 keeps the
        // challenge sprite and text.
        this._button.image.sprite = missionSet.missionData.count == missionSet.missionData.max ? _completionBtn : _charengeBtn;

        this._label.text = missionSet.missionData.count == missionSet.missionData.max ? _completionText : _charengeText;

        this._charaImageInfo.Update(missionSet.missionData,missionSet.missionData.count == missionSet.missionData.max ? true : false);

        this._isReceive = missionSet.missionData.count == missionSet.missionData.max ? true : false;

        this._missionDetail.Update(missionSet.missionData,missionSet.rewardSprite);
    }

    /// <summary>
    /// Uses the same count == max test as UpdateStatus, so the action matches the row's look as
    /// long as the data is unchanged.
    /// </summary>
    public void OnPushButton ()
    {
        MissionInfo data = this.info as MissionInfo;
        if (data.missionData.count == data.missionData.max)
        {
            // The response callback is empty; the reward dialog is opened from the second action
            // passed to InvokeWWW.
            MUServerApi.instance.InvokeWWW
            (
                new Weltavan.ServerApi.SApis.Mission.MissionAccept(data.missionData.missionId,
                (api,responce) =>
                {
                }),
                () =>
                {
                    this.ShowResultDialog(data);
                }
            );
        } else
        {
            // Jumps to the scene mapped from jumpFor with the QuickStar transition.
            MUGame.ChangeScene(data.missionData.jumpFor,MUSceneTransitionType.QuickStar);
        }
    }

    /// <summary>
    /// Notifies the owner first through UpdateMission, then shows the reward icon, name, kind and
    /// count, a note that rewards go to the present box, and an OK button.
    /// </summary>
    public void ShowResultDialog (MissionInfo data)
    {
        data.UpdateMission ();

        MUCommonItemInfoDialogContent.Show ("課題達成",data.missionData.rewardData.resourceId,data.missionData.rewardData.name,data.missionData.rewardData.contentKind,"\n報酬はプレゼントボックスに送られます",data.missionData.rewardData.num,null,"OK");
    }
}
