/*
 * Carries the alien between floors. whereToGo or setTargets resolves the source and destination
 * click objects by floor number. intoElevator places the elevator beside the source and starts
 * obj_elevatorAct. showInend waits half a second, then outElevator moves the elevator beside the
 * destination, drops the alien below it and resumes the clip at 0.28. Other handlers dim or
 * brighten the two click objects' lights and hide or show the alien, and alienOut clears
 * alien.isInAction, which intoElevator set, and returns input to Move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class obj_elevator : MonoBehaviour {
    private Animator animator;
    private obj_clickit clickObj_last, clickObj_new;
    private ufo_Alien alien;
    private Total_gameControl total_Game;
    /// <summary>
    /// Horizontal gap between the elevator and the click object it stands beside.
    /// </summary>
    private float offsetX = 2.0f;
    Transform transformon;
    void Awake () {
        animator = GetComponent<Animator> ();
        total_Game = GameObject.FindGameObjectWithTag ("totalControl").GetComponent<Total_gameControl> ();
        alien = GameObject.FindGameObjectWithTag ("alien").GetComponent<ufo_Alien> ();
        // Holds the clip frozen on its first frame until intoElevator runs.
        animator.speed = 0;
        animator.Play ("obj_elevatorAct", 0, 0);
        transformon = transform;
    }
    public void whereToGo (string floors) {
        // Reads single digits at positions 0 and 2, so "1-3" means floor 1 to floor 3; a non-digit
        // there fails to parse, and a shorter string throws.
        int lasts = int.Parse (floors[0].ToString ());
        int newis = int.Parse (floors[2].ToString ());
        setTargets (lasts, newis);
    }
    void showInend () {
        animator.speed = 0;
        animator.Play ("obj_elevatorAct", 0, 0);
        // Resets the clip, and after 0.5 s moveToNewPosition continues with outElevator.
        StartCoroutine (moveToNewPosition ());
    }
    IEnumerator<WaitForSeconds> moveToNewPosition () {
        yield return new WaitForSeconds (0.5f);
        outElevator ();
    }
    void showOutend () {
        animator.speed = 0;
        animator.Play ("obj_elevatorAct", 0, 0);
    }
    public void setTargets (int lastis, int newis) {
        clickObj_last = findClickObj (lastis);
        clickObj_new = findClickObj (newis);
    }
    obj_clickit findClickObj (int n) {
        // Floors 1 and up map to the tag "click_f" plus the number; zero or negative values fall
        // back to "click_f3".
        if (n > 0) {
            return GameObject.FindGameObjectWithTag ("click_f" + n.ToString ()).GetComponent<obj_clickit> ();
        } else {
            return GameObject.FindGameObjectWithTag ("click_f3").GetComponent<obj_clickit> ();
        }
    }
    public void intoElevator () {
        audioManager.playEffect (0, 3, false);
        // setTargets must run first, because clickObj_last stays null until then.
        transformon.localPosition = new Vector2 (clickObj_last.transform.localPosition.x + offsetX, clickObj_last.transform.localPosition.y);
        alien.isInAction = true;
        animator.speed = 1;
        // Starts at 0.01 rather than at the 0 frame that Awake and showOutend hold.
        animator.Play ("obj_elevatorAct", 0, 0.01f);
    }
    void outElevator () {
        audioManager.playEffect (1, 3, false);
        transformon.localPosition = new Vector2 (clickObj_new.transform.localPosition.x + offsetX, clickObj_new.transform.localPosition.y);
        // The alien is placed 2 units below the elevator's new position.
        alien.setPositionOn (new Vector2 (transformon.localPosition.x, transformon.localPosition.y - 2f));
        animator.speed = 1;
        animator.Play ("obj_elevatorAct", 0, 0.28f);
    }
    void click_old_toSmall () {
        clickObj_last.toSmallLight ();
    }
    void click_old_toBig () {
        clickObj_last.toBigLight ();
    }
    void click_new_toSmall () {
        clickObj_new.toSmallLight ();
    }
    void click_new_toBig () {
        clickObj_new.toBigLight ();
    }
    void alienIn () {
        alien.showOff ();
    }
    void alienOut () {
        alien.showOn (false);
        alien.isInAction = false;
        // Input returns to Move mode once the alien is shown and freed.
        total_Game.keyCheck.currentObjType = Total_keysCheck.ObjTypes.Move;
    }
    void anim_playStepSound (int n) {
        audioManager.playfootStep (n);
    }
}
