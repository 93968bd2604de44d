/*
 * Runs a fast elevator between floor heights onF2 (-15) and onF1 (-30). setTargets picks the
 * direction, target and offsetY, and intoElevator starts obj_faster at the up or down start time.
 * to_stat hides the alien and places the elevator at the click object. The first to_onTop switches
 * the camera and schedules moveToNewPosition, which after a direction-dependent delay jumps the
 * elevator to offsetY, continues the clip and sets target to 0. to_end puts the alien at the new
 * height, restores input and parks the elevator at 5000,5000. isloop records that the jump is
 * already scheduled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class obj_fasterElev : MonoBehaviour {
    /// <summary>
    /// Static floor heights in local y; offsetY always takes one of them.
    /// </summary>
    static float onF2 = -15f;
    static float onF1 = -30f;
    private Animator animator;
    private obj_clickit clickObj;
    private ufo_Alien alien;
    public bool isloop;
    public int target;
    private Total_gameControl total_Game;
    private float offsetX = 2.0f,
        offsetY = onF2;
    /// <summary>
    /// Normalized times in obj_faster for the second leg up, and for the start and second leg down.
    /// </summary>
    private float upT_next = 0.25f,
        downT_start = 0.44f,
        downT_next = 0.59f;
    /// <summary>
    /// Keeps its default of 0, so the up trip plays from the clip's start.
    /// </summary>
    private float upT_start;
    Transform transformon;
    void Awake () {
        transformon = transform;
        total_Game = GameObject.FindGameObjectWithTag ("totalControl").GetComponent<Total_gameControl> ();
        // Parked far off-screen until to_stat places it.
        transformon.localPosition = new Vector2 (5000f, 5000f);
        animator = GetComponent<Animator> ();
        alien = GameObject.FindGameObjectWithTag ("alien").GetComponent<ufo_Alien> ();
        // Freezes on the clip's last frame with isloop cleared.
        stop_wait ();
    }
    public void setTargets (string isToUp, obj_clickit clickit) {
        clickObj = clickit;
        // Any string other than "up" selects the downward trip.
        if (isToUp == "up") {
            target = 2;
            offsetY = onF2;
        } else {
            target = 1;
            offsetY = onF1;
        }
    }
    void changeView () {
        // target 2 maps to camera 3, 1 to camera 4, and 0 (after the jump) to camera 2; other
        // values leave the camera unchanged.
        switch (target) {
            case 2:
                total_Game.changeCameraTargets (3);
                break;
            case 1:
                total_Game.changeCameraTargets (4);
                break;
            case 0:
                total_Game.changeCameraTargets (2);
                break;
        }
    }
    public void intoElevator () {
        audioManager.playEffect (0, 4, false);
        // With target 0 or any other value, no clip is started here, but the speed is still set to
        // 1.
        switch (target) {
            case 1:
                animator.Play ("obj_faster", 0, downT_start);
                break;
            case 2:
                animator.Play ("obj_faster", 0, upT_start);
                break;
        }
        animator.speed = 1;
    }
    void stop_wait () {
        isloop = false;
        animator.Play ("obj_faster", 0, 1f);
        animator.speed = 0;
    }
    void to_stat () {
        alien.isInAction = true;
        alien.showOff ();
        isloop = false;
        transformon.localPosition = new Vector2 (clickObj.transform.localPosition.x + offsetX, clickObj.transform.localPosition.y);

        total_Game.changeCameraTargets (2);
        alien.setPositionOn (new Vector2 (5000f, 5000f));
    }
    void to_onTop (float pp) {
        // The first call after to_stat schedules the jump; later calls, while isloop is set,
        // rewind to pp and keep playing.
        if (!isloop) {
            isloop = true;
            changeView ();
            // The down trip jumps sooner, after 0.12 s instead of 0.26 s.
            float d_lastDelay = 0.26f;
            if (target == 1) {
                d_lastDelay = 0.12f;
            }
            StartCoroutine (moveToNewPosition (d_lastDelay));
        } else {
            animator.Play ("obj_faster", 0, pp);
            animator.speed = 1;
        }
    }
    void to_end () {
        stop_wait ();
        // The alien lands 2.02 below the floor height, for example at -17.02 after going up to
        // onF2.
        alien.setPositionOn (new Vector2 (transformon.localPosition.x, offsetY - 2.02f));
        alien.showOn (true);
        alien.isInAction = false;
        total_Game.completeFaster ();
        total_Game.changeCameraTargets (0);
        total_Game.keyCheck.currentObjType = Total_keysCheck.ObjTypes.Move;
        transformon.localPosition = new Vector2 (5000f, 5000f);
    }
    IEnumerator<WaitForSeconds> moveToNewPosition (float delay) {
        yield return new WaitForSeconds (delay);
        transformon.localPosition = new Vector2 (transformon.localPosition.x, offsetY);
        if (target == 2) {
            animator.Play ("obj_faster", 0, upT_next);
        } else if (target == 1) {
            animator.Play ("obj_faster", 0, downT_next);
        }
        animator.speed = 1;
        // Clearing target makes the next changeView choose camera 2, and a repeated intoElevator
        // starts no clip until setTargets runs again.
        target = 0;
        changeView ();
    }
}
