/*
 * Holds serialized editor state for one music track: its source clip, a waveform texture, a
 * sections foldout flag and a view scale, each exposed read-only.
 */
using UnityEngine;

/// <summary>Editor work data for a music track.</summary>
public class MUMusicEditWorkAsset : ScriptableObject
{
    [SerializeField]
    private AudioClip sourceAudioClip;
    [SerializeField]
    private Texture2D sourceAudioClipWaveForm;
    [SerializeField]
    private bool foldoutSections = true;
    /// <summary>
    /// Defaults to 20 horizontally and 1 vertically.
    /// </summary>
    [SerializeField]
    private Vector2 viewScale = new Vector2(20, 1);

    public bool FoldoutSections { get { return foldoutSections; } }
    public Vector2 ViewScale { get { return viewScale; } }
    public AudioClip SourceAudioClip { get { return sourceAudioClip; } }
    public Texture2D SourceAudioClipWaveForm { get { return sourceAudioClipWaveForm; } }

}
