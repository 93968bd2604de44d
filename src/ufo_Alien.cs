/*
 * Player character built on Total_moveObj. Each fixed step it updates facing, movement, walk
 * animation speed, and whether a confirm starts an action. Trigger contacts with menu_obj objects
 * record the nearby object and show its alert, so a confirm opens that object's actions. A confirm
 * away from objects plays a lick animation and switches input to Show mode. The show* and anim_*
 * methods set the isShowing, isInAction and canMove flags that gate movement and actions, and play
 * animator states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ufo_Alien : Total_moveObj
{
    [Header("基础数值")]
    public float currentMoveSpeed;    
    public bool isOnActiveObj;
    public bool isInAction;
    public bool isShowing;
    private bool isOnClickAnime;
    [Header("环境")]  
    public obj_activeMenu activeObj;
    private Transform shadow;
    private Total_gameControl total_Game;
    private void Awake() {
        // All gating flags start false, so the alien neither moves nor acts until showOn,
        // showTurnToFront or anim_standLoop sets them.
        setup();
        canMove = false;
        isOnActiveObj = false;
        isInAction = false;
        isShowing = false;
        shadow = GameObject.FindGameObjectWithTag("shadow").GetComponent<Transform>();
        total_Game = GameObject.FindGameObjectWithTag("totalControl").GetComponent<Total_gameControl>();
    }
    private void FixedUpdate() {
        checkToHorizontal();
        checkMove();
        checkAnima();
        checkActions();
    } 
    private void OnTriggerEnter2D(Collider2D other) {
        // activeObj is replaced on every entry made outside an action. isOnActiveObj is set only
        // if that object's alert was not already showing.
        if (other.gameObject.tag == "menu_obj" && isInAction == false){
            activeObj = other.gameObject.GetComponent<obj_activeMenu>();
            if (!activeObj.isAlertShowed){
                activeObj.showAlert();
                isOnActiveObj = true;
            }
        }        
    } 
    private void OnTriggerExit2D(Collider2D other) {
        if (other.gameObject.tag == "menu_obj"){
            // The object left loses its alert; the alien is off objects only when it is the one he
            // last took.
            obj_activeMenu leftObj = other.gameObject.GetComponent<obj_activeMenu>();
            leftObj.showNoAlert();
            if (leftObj == activeObj) isOnActiveObj = false;
        }        
        // Leaving a cells object tells it to run its off-screen handling.
        if (other.gameObject.tag == "cells"){
            other.gameObject.GetComponent<obj_cells>().ifOnBecameInvisible();
        }  
    }  
    private void checkAnima(){
        if (isInAction == false && isShowing){
            // The animator gets the absolute x velocity, so walking left and right drive the same
            // parameter.
            currentMoveSpeed = Mathf.Abs(rigidBody.velocity.x);
            animator.SetFloat("moveSpeed",currentMoveSpeed);
        }
    }
    private void checkActions(){
        // Confirm acts only when standing still (input inside the dead zone), not already in an
        // action, and shown. Since confirmKey is a level flag, setting isInAction is what stops
        // repeats while the button is held.
        if (keys.confirmKey && isMoving == false && isInAction == false && isShowing){
            if (isOnActiveObj){
                isInAction = true;canMove = false;activeObj.showActions();
            }else{
                isInAction = true;
                animator.SetTrigger("lip");
                animator.speed = 1;
                // Show mode makes Total_keysCheck zero all keys. anim_backNormal later returns it
                // to Move.
                keys.currentObjType = Total_keysCheck.ObjTypes.Show;
            }
            
        }
    }

    public void showOff(){        
        canMove = false;
        isShowing = false;
        // Freezes the animator at the end of standing (normalized time 1) with speed 0. The shadow
        // moves to a fixed position instead of following the alien.
        animator.speed = 0;
        animator.Play("standing",0,1);
        shadow.localPosition = new Vector2(5000,5000);
    }
    public void showOn(bool toback = false){
        canMove = true;
        isShowing = true;
        // The shadow sits 0.95 units left of the alien in local space. showshadow repeats this
        // placement.
        shadow.localPosition = new Vector2(transformon.localPosition.x - 0.95f,transformon.localPosition.y);
        if (toback == false){
            anim_standLoop();   
        }              
        animator.speed = 1f;
    }
    /// <summary>
    /// 进入物体场景中的动作
    /// </summary>
    public void showTurnInAction(float t){
        isInAction = true;
        canMove = false;
        // Places the alien 0.1 units right of t, keeping its current height.
        setPositionOn(new Vector2(t + 0.1f , transformon.localPosition.y));
        animator.SetTrigger("turn");        
    }
    public void showTurnToFront(bool fromElev = false){
        isOnActiveObj = false;
        isInAction = false;
        isShowing = true;
        canMove = true;
        if (fromElev)
        {
            animator.Play("back",0,0.12f);
            animator.speed = 1f;
        }else
            anim_toStanding();
    }

    public void doClickActionWith()
    {
        canMove = false;
        activeObj.actionWithClickPanel();
        isOnClickAnime = false;
        animator.speed = 1;
        animator.SetTrigger("action");
        // Clears isOnClickAnime before starting the check, so the loop runs until clickDone sets
        // it again.
        StartCoroutine(checkIfOk());
    }
    /// <summary>
    /// Reschedules itself every 0.6 seconds while isOnClickAnime is false, replaying the action
    /// animation from the start. It stops at the first check after clickDone.
    /// </summary>
    private IEnumerator<WaitForSeconds> checkIfOk(){
        yield return new WaitForSeconds(0.6f);
        if (isOnClickAnime == false){
            animator.speed = 1;
            animator.Play("action",0,0);
            StartCoroutine(checkIfOk());
        }
    }
    //动画
    public void showshadow(){        
        shadow.localPosition = new Vector2(transformon.localPosition.x - 0.95f,transformon.localPosition.y);
    }

    // 完成点击动作
    private void clickDone(){
        isOnClickAnime = true;
        activeObj.beClickedDone();
    }

    //切换动作
    private void anim_standLoop(){
        // While totalGame.inTub is true, canMove is left unchanged, so the alien stands without
        // regaining movement.
        if (total_Game.inTub == false)
        canMove = true;
        isShowing = true;isInAction = false;
        animator.Play("standing",0,0.05f);
        animator.speed = 1;
    }
    private void anim_walkLoop(){
        isInAction = false;
        animator.Play("walking",0,0.05f);
        animator.speed = 1;
    }
    private void anim_backLoop(){
        //inAction的时候才循环
        if (isInAction){
            canMove = false;
            animator.Play("back",0,0.06f);
            animator.speed = 1;
        }        
    }
    private void anim_toStanding(){
        isShowing = true;
        isInAction = false;
        animator.Play("standing",0,0);
        animator.speed = 1;
    }
    private void anim_backNormal()
    {
        // Ends the Show mode set by checkActions, so normal movement input resumes.
        keys.currentObjType = Total_keysCheck.ObjTypes.Move;
    }
    //在动画中前后调用的函数
    private void anim_playClickSound()
    {
        audioManager.playClick(1);
    }
    private void anim_playStepSound(int n)
    {
        audioManager.playfootStep(n);
    }
    private void anim_playLick()
    {        
        // The effect plays only once currentGameProcessing is at least 1.
        if (total_Game.currentGameProcessing >= 1)
            audioManager.playEffect(0,1,false);
    }  
}
