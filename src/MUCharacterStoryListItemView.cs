/*
 * Shows one character story as a list row. CSInfo wraps a server story entry so the generic list
 * view can carry it. UpdateStatus first shows the title, hides the NEW marker and the unlock text,
 * and then sets each status case's button interactivity, dotted line, lock icon, heart icon and
 * NEW marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUCharacterStoryListItemView : MUUIListItemView 
{
    /// <summary>
    /// List-item payload wrapping one story entry; the entry can be replaced through the setter.
    /// </summary>
    public class CSInfo : Info 
    {
        MUCharacterStoryManager.CharacterStoryData.Info _info;

        public CSInfo(MUCharacterStoryManager.CharacterStoryData.Info info) {
            _info = info;
        }

        public MUCharacterStoryManager.CharacterStoryData.Info info {
            get {
                return _info;
            }
            set { _info = value; }
        }
    }

    [SerializeField]
    private Image _newLabel;  //NEW表示

    [SerializeField]
    private Text  _unLockText; //アンロック条件テキスト
    
    [SerializeField]
    private Image _favicon;//アンロック済みのハートアイコン

    [SerializeField]
    private Text _lineText; //点線

    [SerializeField]
    private Image _lockicon;  //ロックのアイコン

    public override void UpdateStatus() {
        base.UpdateStatus();
        // UpdateStatus expects the row's info to be a CSInfo, because the title is read from it
        // right away.
        CSInfo csinfo = info as CSInfo;
        _label.text = csinfo.info.title;

        UUExt.SetActive(_label, true);
        UUExt.SetActive(_newLabel, false);
        UUExt.SetActive(_unLockText, false);

        switch (csinfo.info.status) {
            case MUCharacterStoryManager.CharacterStoryData.Info.BUTTON_STATE.YET:
                // A "special" unlock with a nonzero sub value also hides the heart icon; other
                // unlocks leave it as it was.
                if (csinfo.info.unlockType == "special" && csinfo.info.unlockSubValue != 0) {
                    _lineText.text = "......................................";
                    _favicon.enabled = false;
                    _button.interactable = true;
                    UUExt.SetActive(_label, true);
                    UUExt.SetActive(_unLockText, false);
                    _lockicon.enabled = false;
                    UUExt.SetActive(_newLabel, true);
                }
                else {
                    _button.interactable = true;
                    UUExt.SetActive(_newLabel, true);
                    _lineText.text = "......................................";
                    _lockicon.enabled = false;
                }
                break;
            // Playing and finished rows look the same: clickable, dotted line shown, no lock icon
            // and no NEW marker.
            case MUCharacterStoryManager.CharacterStoryData.Info.BUTTON_STATE.PLAYING:
                _button.interactable = true;
                _lineText.text = "......................................";
                _lockicon.enabled = false;
                break;
            case MUCharacterStoryManager.CharacterStoryData.Info.BUTTON_STATE.FINISHED:
                _button.interactable = true;
                _lineText.text = "......................................";
                _lockicon.enabled = false;
                break;
            // Locked rows cannot be clicked, and the unlock condition text replaces the title.
            case MUCharacterStoryManager.CharacterStoryData.Info.BUTTON_STATE.UNLOCK://アンロック条件表示して操作は禁止
                // A special unlock shows the server-supplied text, clears the dotted line and
                // shows the lock icon.
                if (csinfo.info.unlockType == "special" && csinfo.info.unlockSubValue != 0) {
                    _favicon.enabled = false;
                    _button.interactable = false;
                    UUExt.SetActive(_label, false);
                    UUExt.SetActive(_unLockText, true);
                    _unLockText.text = csinfo.info.unlocktext;
                    _lineText.text = string.Empty;
                    _lockicon.enabled = true;
                }
                else {
                    _button.interactable = false;
                    UUExt.SetActive(_label, false);
                    UUExt.SetActive(_unLockText, true);
                    // Otherwise the condition is built from unlockValue. For example, 50 gives
                    // "人気度50以上でストーリー解放".
                    _unLockText.text = "人気度" + csinfo.info.unlockValue + "以上でストーリー解放";
                    _lineText.text = "......................................";
                    _lockicon.enabled = false;
                }
                break;
        }
    }
}
