/*
 * Standby dialog content that demonstrates the beat. Half a second after it is shown, it plays its
 * audio source and auto-taps the action button once per beat. A beat is half the clip length, and
 * the start-time anchoring matches the timing scene's.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUDCConfigRhythmTimingStandby : MUDialogContent
{
    [SerializeField]
    private MUACUIActionButton _rhythmButton;
    [SerializeField]
    private AudioSource _audioSource;

    private float _startTime;
    private float _rhythmTime;
    /// <summary>
    /// Starts at -1 so beat 0 produces a tap as soon as UpdateRhythm first runs.
    /// </summary>
    private int _count = -1;

    public static MUDCConfigRhythmTimingStandby GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUDCConfigRhythmTimingStandby>("Dialog/MUDCConfigRhythmTimingStandby");
    }

    public override void OnDidShow()
    {
        this.DelayActionWithSeconds(StartRhythm, 0.5f);
    }

    private void StartRhythm()
    {
        _audioSource.Play();
        _rhythmTime = _audioSource.clip.length * 0.5f;
        this.Loop(UpdateStandby, true);
    }

    private bool UpdateStandby()
    {
        if (_audioSource.time > 0.0f)
        {
            // Back-dates the start so elapsed time follows the audio position.
            _startTime = Time.time - _audioSource.time;
            this.Loop(UpdateRhythm, true);
            return false;
        }
        return true;
    }

    private bool UpdateRhythm()
    {
        var elapsedTime = Time.time - _startTime;
        // With a 1.0 s beat, elapsed 2.4 gives beat 2. A tap fires only when the index rises, so a
        // frame that skips several beats still taps once.
        var count = ((int)(elapsedTime / _rhythmTime));
        if (_count < count)
        {
            _count = count;
            _rhythmButton.InvokeTap(0.3f);
        }

        return true;
    }
}
