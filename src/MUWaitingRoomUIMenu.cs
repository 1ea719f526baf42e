/*
 * Holds the waiting room's UI: the dialog root, the menu resources added to the scene's load
 * group, and two list windows, one for voices and one for music. CreateListView builds one
 * PlaySoundInfo per entry of the chosen list and fades that window in; ShowWindow fades in a
 * window that is already built, and HideWindow hides it at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using MUWaitingRoomJWData;
using PRITALIX;
using uTools;

public class MUWaitingRoomUIMenu : MUBaseCanvas
{
    [Serializable]
    private class LVCStateController
    {
        [SerializeField]
        private MUUIListViewController _lvc;
        [SerializeField]
        private CanvasGroup _cg;
        [SerializeField]
        private Image _lvcLabel;

        public MUUIListViewController lvc { get { return _lvc; } }

        /// <summary>
        /// Makes the window clickable at once, then copies the label tween's alpha onto the canvas
        /// group each frame until it reaches 1, so the whole window fades in together with its
        /// label; the last assignment leaves it fully opaque.
        /// </summary>
        public IEnumerator coShowWindow(float wait)
        {
            _cg.blocksRaycasts = true;

            _lvcLabel.SetNativeSize();

            var tween = uTools.uTweenAlpha.Begin(_lvcLabel.gameObject, wait, 0f, 0f, 1f);

            while (tween.alpha < 1f)
            {
                _cg.alpha = tween.alpha;
                yield return null;
            }

            _cg.alpha = 1f;
        }

        /// <summary>
        /// Hides the window instantly, with no fade, and stops it catching input; the label gets
        /// its own alpha tween toward 0 as well.
        /// </summary>
        public void HideWindow()
        {
            _cg.blocksRaycasts = false;
            _cg.alpha = 0f;

            uTools.uTweenAlpha.Begin(_lvcLabel.gameObject, 0f, 0f, 1f, 0f);
        }
    }    

    [SerializeField]
    private GameObject _dialogRoot;
    [SerializeField]
    private MUUIMenuRef _uiMenuRef;
    [SerializeField]
    private LVCStateController _lvcVoice;
    [SerializeField]
    private LVCStateController _lvcMusic;

    public GameObject dialogRoot { get { return _dialogRoot; } }

    /// <summary>
    /// Every status other than Voice, Top included, maps to the music window.
    /// </summary>
    private LVCStateController GetLvc(MUWaitingRoomManager.ViewStatus status)
    {
        if (status == MUWaitingRoomManager.ViewStatus.Voice)
        {
            return _lvcVoice;
        }
        else
        {
            return _lvcMusic;
        }
    }

    public void AddResourcesRequests(List<UUResources.IRequest> requests)
    {
        _uiMenuRef.AddResourcesRequests(requests);
    }

    /// <summary>
    /// Builds the rows from the list that matches status, replaces the window's items with them,
    /// and then fades the window in over the same 1.5 value that ShowWindow uses.
    /// </summary>
    public void CreateListView(MUWaitingRoomManager.ViewStatus status, MUWaitingRoomJWData.SoundData soundData, Action completion = null)
    {
        var informations = new List<MUUIListItemView.Info>();

        if (status == MUWaitingRoomManager.ViewStatus.Voice)
        {
            foreach (VoiceData data in soundData.voiceList)
            {
                informations.Add(new MUWaitingRoomListItemView.PlaySoundInfo(status, data));
            }
        }
        else
        {
            foreach (MusicData data in soundData.musicList)
            {
                informations.Add(new MUWaitingRoomListItemView.PlaySoundInfo(status, data));
            }
        }

        GetLvc(status).lvc.SetItemInfos(informations);
        StartCoroutine(GetLvc(status).coShowWindow(1.5f));
    }

    public void ShowWindow(MUWaitingRoomManager.ViewStatus status)
    {
        StartCoroutine(GetLvc(status).coShowWindow(1.5f));
    }
    
    public void OnPushChangeCast(int charaId, JWDataList<ActorList> actorInfoList, Action<int> completion)
    {
        MUWaitingRoomDialogs.ChangeCast(charaId, actorInfoList, completion);
    }

    public void HideWindow(MUWaitingRoomManager.ViewStatus status)
    {
        GetLvc(status).HideWindow();
    }
}
