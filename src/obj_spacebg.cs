/*
 * Holds the space background on one frame of a paused clip.
 */
using UnityEngine;

public class obj_spacebg : MonoBehaviour
{
    Animator anime;
    public int currentSpace;
    // Use this for initialization
    void Awake()
    {
        anime = GetComponent<Animator>();
        anime.speed = 0;
        anime.Play("spacebg", 0, 0f);
    }

    /// <summary>
    /// n is hundredths of the clip; currentSpace is n-16 capped at 4 with no lower bound, so n 18
    /// gives time 0.18 and space 2.
    /// </summary>
    public void changeBG(int n=0)
    {
        float ans = n / 100f;
        currentSpace = n-16;
        if (currentSpace > 4)
        {
            currentSpace = 4;
        }
        anime.speed = 0;
        anime.Play("spacebg", 0, ans);
    }
}
