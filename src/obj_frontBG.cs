/*
 * Coordinates a full-screen overlay that follows the camera while it animates in or out. The menu,
 * movie and pass variants start matching clips on colorbg and on infobg or moviePlay, and each
 * sets keyCheck.currentObjType so input goes to Show or Anim. While isshowing is set, Update pins
 * the overlay to the camera. readyScreen clears the flag 0.75 s later and switches input to Info
 * or Anim according to isMovie. closedShow parks the overlay off-screen and restores Move input
 * after a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class obj_frontBG : MonoBehaviour {
    [Header ("关联物体")]
    public obj_frontBG_bg colorbg;
    public obj_frontBG_info infobg;
    public obj_moviePlay moviePlay;
    public Text tital_Text, infor_Text, lung_Text;
    public Image closPic_Img;
    public Transform cameraTrans;
    private RectTransform rectTransform;
    private Total_gameControl total_Game;
    private bool isshowing;
    [Header ("属性参数")]
    public bool isMovie;
    Transform transformon;
    // Start is called before the first frame update
    void Start () {
        transformon = transform;
        // Starts off-screen; z 80 is kept in both parking positions.
        transformon.localPosition = new Vector3 (2000f, 2000f, 80f);
        rectTransform = GetComponent<RectTransform> ();
        // infobg colors these widgets and applies the menu font to its text widgets.
        infobg.setTexts (tital_Text, infor_Text, lung_Text, closPic_Img);
        total_Game = GameObject.FindGameObjectWithTag ("totalControl").GetComponent<Total_gameControl> ();
    }
    private void Update () {
        if (isshowing) {
            // Copies only x and y of the camera's world position; converting the Vector2 sets z to
            // 0 while the overlay follows.
            transformon.localPosition = new Vector2 (cameraTrans.position.x, cameraTrans.position.y);
        }
    }
    public void changeLanBtnColor(){
        infobg.changeBtncolor();
    }
    public void SetMenuOnScreen () {
        total_Game.keyCheck.currentObjType = Total_keysCheck.ObjTypes.Show;
        isshowing = true;
        colorbg.an_bgShowOpen ();
        infobg.an_bgShowOpen ();
        // Cleared so that the delayed readyScreen step selects Info input.
        isMovie = false;
    }
    public void SetMenuOutScreen () {
        isshowing = true;
        total_Game.keyCheck.currentObjType = Total_keysCheck.ObjTypes.Show;
        colorbg.an_bgShowClose ();
        infobg.an_bgShowClose ();
    }
    public void SetMovieOnScreen (Movie mv) {
        total_Game.keyCheck.currentObjType = Total_keysCheck.ObjTypes.Anim;
        moviePlay.setMoviesIs (mv.name, mv.stpes);
        isMovie = true;
        isshowing = true;
        colorbg.an_bgShowOpen ();
        moviePlay.an_bgShowOpen ();
    }
    public void SetMovieOutScreen () {
        isshowing = true;
        total_Game.keyCheck.currentObjType = Total_keysCheck.ObjTypes.Anim;
        colorbg.an_bgShowClose ();

        moviePlay.an_bgShowClose ();
    }
    public void SetPassScreen (float t = 1f) {
        total_Game.keyCheck.currentObjType = Total_keysCheck.ObjTypes.Show;
        isshowing = true;
        colorbg.an_bgPassOpen ();
        // The pass screen closes half a second after t, so the default of 1 closes it at 1.5 s.
        t += 0.5f;
        StartCoroutine (stopPass (t));
    }
    IEnumerator<WaitForSeconds> stopPass (float delay = 1) {
        yield return new WaitForSeconds (delay);
        isshowing = true;
        colorbg.an_bgPassClose ();
    }
    public void nextMoveStep () {
        moviePlay.goNext ();
    }

    public void readyScreen () {
        StartCoroutine (stopFollow (0.75f));
    }
    IEnumerator<WaitForSeconds> stopFollow (float delay = 0.75f) {
        yield return new WaitForSeconds (delay);
        if (isMovie) {
            total_Game.keyCheck.currentObjType = Total_keysCheck.ObjTypes.Anim;
        } else {
            total_Game.keyCheck.currentObjType = Total_keysCheck.ObjTypes.Info;
        }
        isshowing = false;
    }
    public void closedShow () {
        isshowing = false;
        // Parked at 5000,6000 rather than at Start's 2000,2000.
        transformon.localPosition = new Vector3 (5000, 6000f, 80f);
        StartCoroutine (slowBackFromMovie (1f));
    }
    IEnumerator<WaitForSeconds> slowBackFromMovie (float delay = 1) {
        yield return new WaitForSeconds (delay);
        total_Game.keyCheck.currentObjType = Total_keysCheck.ObjTypes.Move;
    }


}
