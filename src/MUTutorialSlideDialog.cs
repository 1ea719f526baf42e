/*
 * Shows tutorial slides as a horizontal strip of images paged by OnPushNextArrow and
 * OnPushPrevArrow, which each slide image's flick events call. ShowWithButton stores the slide
 * list, builds one image per slide from textures that the SlideInfo requests must already have
 * loaded, then lays out the dialog buttons. Each page change tweens the strip for 0.2 s while
 * _isWork blocks further paging, then refreshes the arrows, page counter and button visibility;
 * the button row only appears on the last slide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using uTools;
using PRITALIX;

public class MUTutorialSlideDialog : MUDialog
{
    /// <summary>
    /// Describes one slide: the texture name and its offset in the strip. texture stays null until
    /// a request added by AddResourcesRequests completes.
    /// </summary>
    [Serializable]
    public class SlideInfo
    {
        [SerializeField]
        private string _name;
        private UnityEngine.Texture _texture;
        private Vector3 _pos;

        public string name { get { return _name; } }
        public UnityEngine.Texture texture { get { return _texture; } }

        public Vector3 pos { get { return _pos; } set { _pos = value; } }

        public void SetName(string path)
        {
            _name = path;
        }
        /// <summary>
        /// Loads from the "tutorial" folder; the isCDN overload uses _name as the full path and
        /// does not read the flag.
        /// </summary>
        public void AddResourcesRequests(List<UUResources.IRequest> requests)
        {
            requests.Add(new UUResources.Request<UnityEngine.Texture>
            (
                Path.Combine("tutorial", _name),
                (UUResources.Result<UnityEngine.Texture> result) => { _texture = result.asset; },
                null
            ));
        }
        public void AddResourcesRequests(List<UUResources.IRequest> requests, bool isCDN)
        {
            requests.Add(new UUResources.Request<UnityEngine.Texture>
            (
                _name,
                (UUResources.Result<UnityEngine.Texture> result) => { _texture = result.asset; },
                null
            ));
        }
    }

    [SerializeField]
    private RectTransform _buttonContainer;

    [SerializeField]
    private GameObject _imageContainer;

    [SerializeField]
    private GameObject _imagePrefab;

    [SerializeField]
    private Image _NextArrow;

    [SerializeField]
    private Image _PrevArrow;

    [SerializeField]
    private Text _currentPauge;

    [SerializeField]
    private Text _summary;

    [SerializeField]
    private MUUIButton _nextButton;

    private MUDialogButton[] _buttons;

    private List<SlideInfo> _infoList;

    /// <summary>
    /// _index is the shown slide, _isEnd marks the last one, _co is the running slide tween and
    /// _isWork is true while it runs.
    /// </summary>
    private int _index;
    private bool _isEnd;
    private IEnumerator _co;
    private bool _isWork;

    public static MUTutorialSlideDialog GetContentDialog(bool systemDialog = false, bool only = true)
    {
        var dialog = LoadAndInstantiate<MUTutorialSlideDialog>("MUTutorialSlideDialog", systemDialog, only);
        return dialog;
    }

    /// <summary>
    /// Builds a single Ok button from changeText, defaulting to "閉じる", and changeAction. The slides
    /// are set up before Show lays out the buttons.
    /// </summary>
    public void ShowWithButton(List<SlideInfo> infoList, System.Action finishPlayShowAction = null, System.Action changeAction = null, string changeText = null, System.Action closeAction = null, string closeText = null, System.Action completion = null)
    {
        SetupDialog(infoList);

        var changeButtonInfo = new ButtonInfo(ButtonInfo.Type.Ok, changeText != null ? changeText : "閉じる", MUDialogButton.ColorType.Yellow, changeAction);
        var buttonInfos = new[] { changeButtonInfo };

        Show(buttonInfos, completion);
    }

    private void SetupDialog(List<SlideInfo> infoList)
    {
        _infoList = infoList;

        Init();
    }

    /// <summary>
    /// Slide i is placed at x = 1378·i, and moving the container to that slide's pos (−1378·i)
    /// brings it to the origin: e.g. slide 2 sits at +2756 and is shown by moving the container to
    /// −2756. Textures are copied once here.
    /// </summary>
    private void Init()
    {
        _index = 0;
        // With a single slide the first page is already the last, so the buttons show at once.
        _isEnd = _index == _infoList.Count - 1 ? true : false;

        UUExt.SetActive(_buttonContainer, false);

        var pos = Vector3.zero;

        for (int i = 0; i < _infoList.Count; ++i)
        {
            _infoList[i].pos = Vector3.left * (1378 * i);
            MUTutorialSlideImage image = UUExt.AddChild<MUTutorialSlideImage>(_imageContainer.transform, _imagePrefab);
            image.texture = _infoList[i].texture;
            image.transform.localPosition = _infoList[i].pos * -1;
            image.onNext += OnPushNextArrow;
            image.onPrev += OnPushPrevArrow;
        }
        ArrowEnable();

        if(_isEnd)
        {
            UUExt.SetActive(_buttonContainer, _isEnd);
        }
    }

    /// <summary>
    /// Ignored mid-tween or on the last slide. _index advances before the tween starts, but the
    /// arrows and counter change only when the tween ends.
    /// </summary>
    public void OnPushNextArrow()
    {
        if (_isWork == true || _index == _infoList.Count - 1)
        {
            return;
        }

        if (_co != null)
        {
            StopCoroutine(_co);
        }
        _co = null;
        _co = coMove(_infoList[++_index].pos);

        StartCoroutine(_co);
    }

    /// <summary>
    /// Leaving any page means the last one is no longer shown, so the button row hides and the next
    /// button returns right away.
    /// </summary>
    public void OnPushPrevArrow()
    {
        if (_isWork == true || _index == 0)
        {
            return;
        }

        UUExt.SetActive(_buttonContainer, false);
        UUExt.SetActive(_nextButton, true);

        if (_co != null)
        {
            StopCoroutine(_co);
        }
        _co = null;
        _co = coMove(_infoList[--_index].pos);

        StartCoroutine(_co);
    }

    /// <summary>
    /// Starts an ease-out tween from the current position and waits for its length, so the state
    /// refresh lands when the motion ends. _isEnd is recomputed for the new index in ArrowEnable
    /// before the check below.
    /// </summary>
    IEnumerator coMove(Vector3 toPos)
    {
        _isWork = true;
        uTweenPosition.Begin(_imageContainer, _imageContainer.transform.localPosition, toPos, 0.2f, 0.0f).easeType = EaseType.easeOutExpo;

        yield return new WaitForSeconds(0.2f);
        ArrowEnable();
        _isWork = false;
        if(_isEnd)
        {
            UUExt.SetActive(_buttonContainer, true);
            UUExt.SetActive(_nextButton, false);
        }
    }

    /// <summary>
    /// Turns both arrows and the next button on, then hides what does not apply: no next on the
    /// last slide, no prev on the first. With one slide both arrows are hidden.
    /// </summary>
    private void ArrowEnable()
    {
        _NextArrow.enabled = true;
        _PrevArrow.enabled = true;
        UUExt.SetActive(_nextButton, true);

        _isEnd = false;

        if (_index == _infoList.Count - 1)
        {
            _NextArrow.enabled = false;
            UUExt.SetActive(_nextButton, false);
            _isEnd = true;
        }

        if (_index == 0)
        {
            _PrevArrow.enabled = false;
        }
        UpdatePauge();
    }

    private void UpdatePauge()
    {
        // Shows the 1-based page: e.g. index 2 of 5 slides reads "3/5".
        _currentPauge.text = (_index + 1).ToString() + "/" + _infoList.Count.ToString();
    }

    /// <summary>
    /// Creates a button for each entry except Close entries, then centres them in a row with 75
    /// between them. E.g. widths 200 and 300 give a total of 575; the first centre lands at
    /// −287.5+100 = −187.5, the second at −187.5+100+75+150 = 137.5.
    /// </summary>
    public void Show(ButtonInfo[] buttonInfos, System.Action completion)
    {
        Reset();

        _completion = completion;

        int buttonIndex = 0;
        bool canCloseByCancel = false;

        if (buttonInfos != null)
        {
            // The array is sized to all entries first, then trimmed to the buttons actually made
            // before the width loops read it.
            _buttons = new MUDialogButton[buttonInfos.Length]; // 一旦領域を確保
            foreach (var buttonInfo in buttonInfos)
            {
                if (buttonInfo.type == ButtonInfo.Type.Close)
                {
                    // Closeはタップによる自動CloseがYesだと解釈する
                    canCloseByCancel = true;
                }
                else
                {
                    var button = UUExt.AddChild<MUDialogButton>(_buttonContainer, "Dialog/MUDialogButton");

                    _buttons[buttonIndex] = button; // 後からサイズを合わせる為に記録
                    ++buttonIndex;
                    SetupButton(button, buttonInfo);
                    // Ids run "dialogButton1", "dialogButton2" in creation order; system dialogs
                    // get an empty id.
                    button.buttonId = this.isSystemDialog ? string.Empty : "dialogButton" + buttonIndex;

                    if (buttonInfo.type == ButtonInfo.Type.Cancel)
                    {
                        // Cancelがあれば、本来のダイアログシステム設定どおり
                        canCloseByCancel = true;
                    }
                }
            }
            Array.Resize(ref _buttons, buttonIndex);
            // ボタンの幅を決めると、それを元に自動で幅が出る
            // それを使ってセンターに配置していきます
            const float interval = 75.0f; // まぁまぁ離した方が良さそうです

            var buttonsWidth = (_buttons.Length - 1) * interval;
            foreach (var button in _buttons)
            {
                buttonsWidth += button.width;
            }
            var left = (-buttonsWidth) * 0.5f;
            foreach (var button in _buttons)
            {
                var width = button.width * 0.5f;
                left += width;
                button.transform.localPosition = new Vector3(left, 0.0f, 0.0f);
                button.height = 112.0f;
                left += width + interval;
            }
            UUExt.SetWidth(_buttonContainer, buttonsWidth);
        }

        PlayShow(null);
    }
}
