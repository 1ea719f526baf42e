/*
 * Renders one row of the waiting room's voice or music list and drives its play/stop toggle. The
 * row's PlaySoundInfo carries which kind it is, its data, a playing flag and the elapsed seconds.
 * UpdateStatus fills the label, summary, icon and a "00:00/length" time from it; OnPush starts or
 * stops audio through the game manager; and Update advances the elapsed time each frame while the
 * flag is set, resetting the row once the voice or BGM source reports it is no longer playing. The
 * clip on the row's data must already be loaded, since every one of these reads its length.
 */
using UnityEngine;
using UnityEngine.UI;
using MUWaitingRoomJWData;

public class MUWaitingRoomListItemView : MUUIListItemView
{
    /// <summary>
    /// Exactly one of voiceData and musicData is non-null, set by the chosen constructor, and
    /// status must match it, because the view reads voiceData for Voice and musicData for every
    /// other status. isPlay and time live here rather than on the view, so UpdateStatus, Update and
    /// OnPush all work on the same playback state.
    /// </summary>
    public class PlaySoundInfo : MUUIListItemView.Info
    {
        private MUWaitingRoomManager.ViewStatus _status;
        private MUWaitingRoomJWData.VoiceData _voiceData;
        private MUWaitingRoomJWData.MusicData _musicData;
        private bool _isPlay;
        private float _time;

        public PlaySoundInfo(MUWaitingRoomManager.ViewStatus status, MUWaitingRoomJWData.VoiceData voiceData)
        {
            _status = status;
            _voiceData = voiceData;
            _musicData = null;
            _isPlay = false;
            _time = 0f;
        }

        public PlaySoundInfo(MUWaitingRoomManager.ViewStatus status, MUWaitingRoomJWData.MusicData musicData)
        {
            _status = status;
            _musicData = musicData;
            _voiceData = null;
            _isPlay = false;
            _time = 0f;
        }

        public MUWaitingRoomManager.ViewStatus status { get { return _status; } }
        public MUWaitingRoomJWData.VoiceData voiceData { get { return _voiceData; } }
        public MUWaitingRoomJWData.MusicData musicData { get { return _musicData; } }
        public bool isPlay { get { return _isPlay; } set { _isPlay = value; } }
        public float time { get { return _time; } set { _time = value; } }
    }

    [SerializeField]
    private Image _image;
    [SerializeField]
    private Text _summary;
    [SerializeField]
    private Text _playTime;
    [SerializeField]
    private Sprite _voiceIcon;
    [SerializeField]
    private MUItemIcon _icon;

    [SerializeField]
    private Image _playing;
    [SerializeField]
    private Sprite _play;
    [SerializeField]
    private Sprite _stop;

    /// <summary>
    /// Voice rows show the fixed voice icon, while music rows load the icon named by the music's
    /// imageId.
    /// </summary>
    public override void UpdateStatus()
    {
        base.UpdateStatus();

        PlaySoundInfo playSoundInfo = info as PlaySoundInfo;

        if (playSoundInfo.status == MUWaitingRoomManager.ViewStatus.Voice)
        {
            _label.text = playSoundInfo.voiceData.title;
            _summary.text = playSoundInfo.voiceData.summary;
            _icon.mainImage = _voiceIcon;
        }
        else
        {
            _label.text = playSoundInfo.musicData.title;
            _summary.text = playSoundInfo.musicData.summary;
            _icon.SetItemIconForResourceID(playSoundInfo.musicData.imageId);
        }

        // A row that is not selected is returned to idle: the flag drops so Update stops counting,
        // and the button shows the play sprite again.
        if (!selected)
        {
            playSoundInfo.isPlay = false;
            _playing.sprite = _play;

            // Length is truncated to whole seconds and split into minutes and seconds; 0 + m is
            // string concatenation that pads a single digit, so 75 s gives "01:15" and 605 s gives
            // "10:05", while 100 minutes or more keep all their digits.
            int time = playSoundInfo.status == MUWaitingRoomManager.ViewStatus.Voice ? (int)playSoundInfo.voiceData.clip.length : (int)playSoundInfo.musicData.clip.length;
            string m = (time / 60).ToString();
            string s = (time % 60).ToString();

            if (m.Length == 1)
            {
                m = 0 + m;
            }

            if (s.Length == 1)
            {
                s = 0 + s;
            }

            string total = m + ":" + s;

            _playTime.text = "00:00/" + total;
        }
        else
        {
            // A selected row that is playing keeps its text, which Update rewrites each frame;
            // only a selected idle row is reset to "00:00".
            if (!playSoundInfo.isPlay)
            {
                int time = playSoundInfo.status == MUWaitingRoomManager.ViewStatus.Voice ? (int)playSoundInfo.voiceData.clip.length : (int)playSoundInfo.musicData.clip.length;
                string m = (time / 60).ToString();
                string s = (time % 60).ToString();

                if (m.Length == 1)
                {
                    m = 0 + m;
                }

                if (s.Length == 1)
                {
                    s = 0 + s;
                }

                string total = m + ":" + s;

                _playTime.text = "00:00/" + total;
            }
        }
    }

    /// <summary>
    /// Runs every frame but returns at once unless this row's info is playing.
    /// </summary>
    private void Update()
    {
        PlaySoundInfo playSoundInfo = info as PlaySoundInfo;

        if (!playSoundInfo.isPlay)
        {
            return;
        }

        if (playSoundInfo.status == MUWaitingRoomManager.ViewStatus.Voice)
        {
            // Voice rows follow the game manager's voice playback; once it reports not playing,
            // the row goes idle and shows the full length again.
            if (!MUGameManager.instance.PlayVoicePlaying())
            {
                playSoundInfo.isPlay = false;
                _playing.sprite = _play;

                int time = (int)playSoundInfo.voiceData.clip.length;
                string m = (time / 60).ToString();
                string s = (time % 60).ToString();

                if (m.Length == 1)
                {
                    m = 0 + m;
                }

                if (s.Length == 1)
                {
                    s = 0 + s;
                }

                string total = m + ":" + s;

                _playTime.text = "00:00/" + total;
            }
            else
            {
                // Elapsed time is summed from frame deltas rather than read from the audio source,
                // counting up from the 0 set in OnPush; after 62.4 s it shows "01:02".
                playSoundInfo.time += Time.deltaTime;

                int timeA = (int)playSoundInfo.time;
                string mA = (timeA / 60).ToString();
                string sA = (timeA % 60).ToString();

                if (mA.Length == 1)
                {
                    mA = 0 + mA;
                }

                if (sA.Length == 1)
                {
                    sA = 0 + sA;
                }

                string totalA = mA + ":" + sA;

                int timeB = (int)playSoundInfo.voiceData.clip.length;
                string mB = (timeB / 60).ToString();
                string sB = (timeB % 60).ToString();

                if (mB.Length == 1)
                {
                    mB = 0 + mB;
                }

                if (sB.Length == 1)
                {
                    sB = 0 + sB;
                }

                string totalB = mB + ":" + sB;

                _playTime.text = totalA + "/" + totalB;
            }
        }
        else
        {
            // Music rows follow the shared BGM source instead, so anything that stops BGM also
            // returns this row to idle.
            if(!MUGameManager.instance.audioBGM.isPlaying)
            {
                playSoundInfo.isPlay = false;
                _playing.sprite = _play;

                int time = (int)playSoundInfo.musicData.clip.length;
                string m = (time / 60).ToString();
                string s = (time % 60).ToString();

                if (m.Length == 1)
                {
                    m = 0 + m;
                }

                if (s.Length == 1)
                {
                    s = 0 + s;
                }

                string total = m + ":" + s;

                _playTime.text = "00:00/" + total;
            }
            else
            {
                playSoundInfo.time += Time.deltaTime;

                int timeA = (int)playSoundInfo.time;
                string mA = (timeA / 60).ToString();
                string sA = (timeA % 60).ToString();

                if (mA.Length == 1)
                {
                    mA = 0 + mA;
                }

                if (sA.Length == 1)
                {
                    sA = 0 + sA;
                }

                string totalA = mA + ":" + sA;

                int timeB = (int)playSoundInfo.musicData.clip.length;
                string mB = (timeB / 60).ToString();
                string sB = (timeB % 60).ToString();

                if (mB.Length == 1)
                {
                    mB = 0 + mB;
                }

                if (sB.Length == 1)
                {
                    sB = 0 + sB;
                }

                string totalB = mB + ":" + sB;

                _playTime.text = totalA + "/" + totalB;
            }
        }
    }
    
    /// <summary>
    /// Toggles playback: a playing row stops its audio, and an idle row starts its clip from the
    /// beginning with the elapsed counter cleared.
    /// </summary>
    public void OnPush()
    {
        PlaySoundInfo soundData = info as PlaySoundInfo;

        if (soundData.status == MUWaitingRoomManager.ViewStatus.Voice)
        {
            if (soundData.isPlay)
            {
                _playing.sprite = _play;
                soundData.isPlay = false;
                MUGameManager.instance.PlayVoiceStop();
            }
            else
            {
                // The flag is set right after the voice starts, so Update's next frame begins
                // counting and checking PlayVoicePlaying.
                MUGameManager.instance.PlayVoiceOneShot(soundData.voiceData.clip, 1f);
                soundData.isPlay = true;
                soundData.time = 0f;
                _playing.sprite = _stop;
            }
        }
        else
        {
            if (soundData.isPlay)
            {
                _playing.sprite = _play;
                // Clearing the flag before the fade stops Update's counting at once; the fade-out
                // callback does nothing more.
                soundData.isPlay = false;
                MUGameManager.instance.audioBGM.FadeOutAndStop(0.2f, (bool isBool) => { });
            }
            else
            {
                _playing.sprite = _stop;
                // The new clip starts only after the 0.2 s fade finishes, and isPlay is set only
                // then, so Update doesn't see the silent BGM in the meantime and reset the row.
                MUGameManager.instance.audioBGM.FadeOutAndStop(0.2f, (bool isBool) =>
                {
                    soundData.isPlay = true;
                    soundData.time = 0f;
                    MUGameManager.instance.audioBGM.Play(soundData.musicData.clip, 1f, false, 0f);
                });
            }
        }
    }
}
