/*
 * Exposes inspector-assigned references for background music, sound-effect and voice playback
 * through read-only properties.
 */
using UnityEngine;

public class PRIVITRAAudioManager : MonoBehaviour {

    [SerializeField]
    private BgmManager _bgm;
    public BgmManager bgm { get { return _bgm; } }

    [SerializeField]
    private AudioSource _se;
    public AudioSource se { get { return _se; } }

    [SerializeField]
    private AudioSource _voice;
    public AudioSource voice { get { return _voice; } }
}
