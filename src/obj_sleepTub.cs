/*
 * Plays the sleep-tub opening once when the confirm key is down. isShowing blocks a restart while
 * the clip runs, and isShowed blocks one after it ends. anim_stopHere freezes the clip and tells
 * the game control that the player is in.
 */
using UnityEngine;

public class obj_sleepTub : MonoBehaviour
{

    Animator animator;
    Total_gameControl gameControl;
    public bool isShowed;
    public Vector2 startLocation;
    bool isShowing;
    void Awake()
    {
        gameControl = GameObject.FindGameObjectWithTag("totalControl").GetComponent<Total_gameControl>();
        animator = GetComponent<Animator>();
        // Offset by (-2.05, -2.01) from the tub's local position at wake time.
        startLocation=new Vector2(transform.localPosition.x-2.05f, transform.localPosition.y-2.01f);
    }
    public void checkIfPlayIn()
    {
        if (!isShowed && gameControl.keyCheck.confirmKey)
        {
            gameControl.keyCheck.onceConfirmed = false;
            startInit();
        }
    }
    void startInit()
    {
        // Both flags must be false, so a second confirm during the opening or after it does
        // nothing.
        if (!isShowed && !isShowing) { 
            audioManager.playEffect(1, 2, false);
            animator.speed = 1f;
            animator.Play("sleepTub_open", 0, 0.16f);
            isShowing = true;
        }
    }
    void anim_stopHere()
    {
        animator.speed = 0;
        isShowed = true;
        isShowing = false;
        gameControl.playerHasIn();
    }
    void anim_ighLoop()
    {
        // Restarts the clip at 0, before the 0.16 point that startInit begins from.
        animator.Play("sleepTub_open", 0, 0f);

    }
    void anim_playStepSound(int n)
    {
        audioManager.playfootStep(n);

    }

}
