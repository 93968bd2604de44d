using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the game's audio sources and clip lists; audioManager finds it by the "music" tag.
/// </summary>
public class GameMusic : MonoBehaviour
{
    /// <summary>
    /// The effect sources, by their index in effectSources.
    /// </summary>
    public enum GameEffect
    {
        Effect0, Effect1, WarningSound
    }
    [Header("音源")]
    public AudioSource mainBGM;
    public AudioSource startShow;
    public AudioSource clickSource;
    public AudioSource stepSource;
    public AudioSource screamSource;
    public AudioSource[] effectSources;
    [Header("音效")]
    public AudioClip mainClip;
    public List<AudioClip> effectClips;
    public List<AudioClip> clickClips;
    public List<AudioClip> stepClips;
    public List<AudioClip> screamClips;
    public List<AudioClip> showClips;
    public List<AudioClip> cellClips;
    /// <summary>
    /// Window music for endSpace 17 to 20, in that order.
    /// </summary>
    public List<AudioClip> winClips;
}
