/*
 * Keeps the cell and window source arrays handed in through addSourceInUFO, and reaches the
 * GameMusic object through a tag lookup on every call. Each play method fetches that component,
 * sets clip and loop on one source through play, and starts it. Clip numbers index the GameMusic
 * lists directly, so a number past the end of a list throws. playCell and playWinBGM need
 * addSourceInUFO to have run first, since until then both arrays are null.
 */
using UnityEngine;

/// <summary>
/// Plays every sound of the game on the sources of the GameMusic object and on the cell and
/// window sources that Total_gameControl hands in.
/// </summary>
public static class audioManager
{
    static AudioSource[] soundInCells;
    static AudioSource[] soundInWins;

    /// <summary>
    /// Looks the music object up again on each use; methods that touch it more than once copy it to
    /// a local first.
    /// </summary>
    static GameMusic music
    {
        get { return GameObject.FindGameObjectWithTag("music").GetComponent<GameMusic>(); }
    }

    public static void addSourceInUFO(AudioSource[] cells, AudioSource[] wins)
    {
        soundInCells = cells;
        soundInWins = wins;
    }

    /// <summary>
    /// The clip is set before Play, so the source restarts with the new clip and drops whatever it
    /// was playing.
    /// </summary>
    static void play(AudioSource source, AudioClip clip, bool loop)
    {
        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    public static void playEffect(GameMusic.GameEffect source, int clip, bool loop)
    {
        playEffect((int)source, clip, loop);
    }
    public static void playEffect(int source, int clip, bool loop)
    {
        GameMusic m = music;
        play(m.effectSources[source], m.effectClips[clip], loop);
    }

    public static void playMainBGM(bool playit)
    {
        GameMusic m = music;
        if (playit)
        {
            play(m.mainBGM, m.mainClip, true);
        }
        else
        {
            m.mainBGM.Stop();
        }
    }
    public static void audioPause()
    {
        music.mainBGM.Pause();
    }
    public static void audioReplay()
    {
        music.mainBGM.UnPause();
    }

    public static void playClick(int n)
    {
        GameMusic m = music;
        play(m.clickSource, m.clickClips[n], false);
    }
    public static void playfootStep(int n)
    {
        GameMusic m = music;
        play(m.stepSource, m.stepClips[n], false);
    }
    public static void playGirlScream(int n)
    {
        GameMusic m = music;
        play(m.screamSource, m.screamClips[n], false);
    }
    public static void playStartShow(int n, bool stop)
    {
        GameMusic m = music;
        if (stop)
        {
            m.startShow.Stop();
        }
        else
        {
            play(m.startShow, m.showClips[n], false);
        }
    }

    /// <summary>
    /// Loops clip on the source of cell, or stops that source.
    /// </summary>
    public static void playCell(int cell, int clip, bool stop)
    {
        if (stop)
        {
            soundInCells[cell].Stop();
        }
        else
        {
            play(soundInCells[cell], music.cellClips[clip], true);
        }
    }

    /// <summary>
    /// 0 stops the window music; 17 to 20 pick it.
    /// </summary>
    public static void playWinBGM(int n)
    {
        foreach (AudioSource s in soundInWins)
        {
            if (n == 0)
            {
                s.Stop();
            }
            else
            {
                // Both window sources get the same clip: 17 picks winClips[0] and 20 picks
                // winClips[3].
                play(s, music.winClips[n - 17], true);
            }
        }
    }
}
