/*
 * Drives the overlay's background Animator: the show and pass clips open from 0 and close by
 * jumping to 0.2 and 0.1 of the same clips, and stopAnim freezes playback. completedShow tells the
 * parent obj_frontBG to close.
 */
using UnityEngine;

public class obj_frontBG_bg : MonoBehaviour {
    public obj_frontBG uperObj;
    private Animator anime;
    // Start is called before the first frame update
    void Start () {
        anime = GetComponent<Animator> ();
        // Frozen until one of the an_ methods sets the speed to 1.
        anime.speed = 0f;
    }

    public void an_bgShowOpen () {
        anime.Play ("frontBG", 0, 0f);
        anime.speed = 1f;
    }
    public void an_bgShowClose () {
        anime.Play ("frontBG", 0, 0.2f);
        anime.speed = 1f;
    }
    public void an_bgPassOpen () {
        anime.Play ("passBG", 0, 0f);
        anime.speed = 1f;
    }
    public void an_bgPassClose () {
        anime.Play ("passBG", 0, 0.1f);
        anime.speed = 1f;
    }

    void showText () {
    }
    void noTexts () {
    }
    void completedShow () {
        uperObj.closedShow ();
    }
    void stopAnim () {
        anime.speed = 0;
    }
}
