/*
 * Turns keyboard, gamepad-button and mouse input into a few shared fields (horizontalKey,
 * verticalKey, confirmKey, cancelKey, currentSelectBtn) that other components read. Each frame,
 * Update runs the handler chosen by currentObjType. Other scripts switch modes by writing
 * currentObjType, and the Move handler switches it itself when the map or info view opens.
 * Consumers that need one event per press call onceConfirmKey and onceCancelKey, whose latches are
 * cleared by the handlers' release branches. When isForAndroid is false, OnGUI draws a cursor
 * texture at the mouse, and the handlers swap that texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Total_keysCheck : MonoBehaviour
{  
    [Header("控制类型")]
    public ObjTypes currentObjType;    
    [Header("动作按键")]
    public float horizontalKey;
    public float verticalKey;
    public bool confirmKey;
    public bool cancelKey;
    /// <summary>
    /// Latch set by onceConfirmKey. It is cleared when confirm or the left mouse button is released
    /// in the action or logo handlers, and by a right-click cancel, so one press yields one true.
    /// </summary>
    public bool onceConfirmed;
    private bool onceCanceled;
    /// <summary>
    /// True while a left press that began in Move mode is held. It stops keyboard axes from
    /// overwriting the horizontalKey or confirmKey set by a clicked on-screen button.
    /// </summary>
    private bool mouseAvailable;
    /// <summary>
    /// Previous raw axis values. checkActionKeys compares against them to report a direction only
    /// on the frame it changes.
    /// </summary>
    private int lastYkey;
    private int lastXkey;
    private RaycastHit2D hit2D;    
    public GameObject currentSelectBtn;    
    /// <summary>
    /// Assigned in Start only when isForLogo is false. The Move, Map, Info and Anim handlers call
    /// into it.
    /// </summary>
    private Total_gameControl totalGame;
    public bool isForLogo = true;
    
    public enum ObjTypes {
        Move, Talk, Action, Show, Map, Info, Anim, Logo
    }
    [Header("鼠标图片")]
    public Texture2D cursor_normal;
    public Texture2D cursor_clicked,cursor_goRight, cursor_goLeft;
    private Texture2D cursor_current;
    private Rect cursorBox;
    /// <summary>
    /// Seconds that onceConfirmKey stays blocked after returning true, even if the button is
    /// released and pressed again within that time.
    /// </summary>
    public float standardDelay = 0.6f;
    private bool clickCheckAvailable = true;
    private bool isForAndroid = true;
    void Start()
    {
        // 如果是logo场景的话，没有Total_Game脚本挂上
        if (!isForLogo){
            totalGame = GameObject.FindGameObjectWithTag("totalControl").GetComponent<Total_gameControl>();
        }
        // Start resets the mode to Move, overriding any value set in the Inspector.
        currentObjType = ObjTypes.Move;
        if (!isForAndroid){
            //设置鼠标图片的大小
            setMouseSize();
            //初始化一个光标为默认为空的指针
           cursor_current = cursor_normal;
        }else{
            // 如果是安卓,隐藏cursor
            Cursor.visible = false;
        }
    }

    void setMouseSize() {
        //隐藏系统指针
        Cursor.visible = false;
        // The cursor is 8% of screen height, so at 1080 pixels the box is (int)86.4 = 86 pixels
        // square. OnGUI recomputes it every call, so it follows resolution changes.
        int cursorSize = (int)(Screen.height * 0.08);
        cursorBox = new Rect(Input.mousePosition.x, Input.mousePosition.y, cursorSize, cursorSize);
    }
    void OnGUI() {
        if (!isForAndroid){
            setMouseSize();
            // Input.mousePosition has its origin at the bottom-left and GUI coordinates at the
            // top-left, so y is flipped. At height 1080, a mouse y of 1000 draws at 80.
            cursorBox.position = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            GUI.DrawTexture(cursorBox, cursor_current, ScaleMode.ScaleToFit);
        }
    }

    void Update()
    {   
        // One handler runs per frame, and Talk shares the Action handler.
        switch(currentObjType){
            case ObjTypes.Move:
                checkMoveKeys();
                break;
            case ObjTypes.Action:
                checkActionKeys();
                break;
            case ObjTypes.Talk:
                checkActionKeys();
                break;
            case ObjTypes.Show:
                keysinShow();
                break;
            case ObjTypes.Map:
                keysinMap();
                break;
            case ObjTypes.Info:
                keysinInfo();
                break;
            case ObjTypes.Anim:
                keysinAnim();                
                break;
            case ObjTypes.Logo:
                keysinLogo();
                break;
        }     
    }

    private void checkMoveKeys(){
        // Opening the map or info view switches mode and returns before any other input is read
        // this frame. Both buttons are ignored while totalGame.inTub is true.
        if (Input.GetButtonDown("Map") && totalGame.inTub == false){
            currentObjType = ObjTypes.Map;
            totalGame.goShowMap(); 
            return; 
        }        
        if (Input.GetButtonDown("Info") && totalGame.inTub == false){
            currentObjType = ObjTypes.Info;
            totalGame.goShowInfo();
            return;
        }
        if (Input.GetMouseButtonDown(0)){
            cursor_current = cursor_clicked;
            mouseAvailable = true;
            // A raycast with zero direction from the mouse's world point returns the collider
            // under the pointer. On-screen buttons are told apart by GameObject name.
            hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector2.zero);
            if (hit2D.collider != null){
                // Arrow and click buttons set the shared keys directly. mouseAvailable stays true
                // until release, so the keyboard block below does not reset them while the button
                // is held.
                switch(hit2D.collider.name){
                    case "rightMouse": horizontalKey = 1; break;
                    case "leftMouse" : horizontalKey = -1;break;
                    case "clickMouse": confirmKey    = true;break;
                    case "infoMouse" : 
                        // The info and map buttons act only once currentGameProcessing is at least
                        // 1. Either way they return, skipping the rest of the frame.
                        if (totalGame.currentGameProcessing >= 1){
                            currentObjType = ObjTypes.Info;
                            totalGame.goShowInfo();
                            } 
                        return;
                    case "mapMouse" :
                        if (totalGame.currentGameProcessing >= 1){                            
                            currentObjType = ObjTypes.Map;
                            totalGame.goShowMap(); 
                            }
                        return;
                }
            }
        }
        // Releasing the left button clears everything the click set and hands control back to the
        // keyboard.
        if (Input.GetMouseButtonUp(0)){
            cursor_current = cursor_normal;
            horizontalKey = 0;confirmKey = false;mouseAvailable = false;
            currentSelectBtn = null;
        }        
        // With no mouse press held, axes are read raw every frame: -1, 0 or 1 from digital input,
        // or anything in that range from an analog stick.
        if (!mouseAvailable){
            //获取键盘输入值
            horizontalKey = Input.GetAxisRaw("Horizontal");
            verticalKey   = Input.GetAxisRaw("Vertical");    
            //Submit
            if (Input.GetButtonDown("Submit") || Input.GetButtonDown("Bbtn")){
                confirmKey = true;
            }
            if (Input.GetButtonUp("Submit") || Input.GetButtonUp("Bbtn")){
                confirmKey = false;
            }
            //Cancel
            if (Input.GetButtonDown("Cancel") || Input.GetButtonDown("Abtn")){
                cancelKey = true;
            }
            if (Input.GetButtonUp("Cancel") || Input.GetButtonUp("Abtn")){
                cancelKey = false;
            }  
            // Hovering only changes the cursor image. If several named colliders overlap, the last
            // one in the array decides.
            Collider2D[] ray2Ds = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            if (ray2Ds.Length != 0){
                foreach(Collider2D col in ray2Ds){
                    switch (col.name){
                        case "rightMouse": cursor_current = cursor_goRight;break;
                        case "leftMouse" : cursor_current = cursor_goLeft;break;
                        case "clickMouse": cursor_current = cursor_normal;break;
                    }
                }
            }else
                cursor_current = cursor_normal;
        }
    }
    private void checkActionKeys(){
        // The axes and the hovered button are cleared every frame, so a direction counts only on the
        // frame it changes and a button only while the pointer is over it.
        verticalKey = 0; horizontalKey = 0; currentSelectBtn = null;
        // A hovered object tagged MenuClickBtnObj becomes currentSelectBtn. When several overlap,
        // the last one checked is kept.
        Collider2D[] ray2Ds = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        if (ray2Ds.Length != 0){
            cursor_current = cursor_normal;
            foreach(Collider2D col in ray2Ds){                
                switch (col.tag){
                    case "MenuClickBtnObj": verticalKey = 0; horizontalKey = 0;currentSelectBtn = col.gameObject;break;
                }
            }
        }
        // Holding up gives 1 on the first frame. After that lastYkey is 1 and verticalKey stays 0
        // until the axis returns to 0 and is pushed again.
        int curYKey = (int)Input.GetAxisRaw("Vertical");
        if (curYKey != lastYkey){
            verticalKey = curYKey;
            lastYkey = curYKey;
        }
        int curXKey = (int)Input.GetAxisRaw("Horizontal");
        if (curXKey != lastXkey){
            verticalKey = curXKey;
            lastXkey = curXKey;
        }
        if (Input.GetButtonDown("Submit") || Input.GetButtonDown("Bbtn")){
            confirmKey = true;cursor_current = cursor_clicked;
        }
        if (Input.GetButtonUp("Submit") || Input.GetButtonUp("Bbtn")){
            confirmKey = false;onceConfirmed = false;cursor_current = cursor_normal;
        }
        if (Input.GetButtonDown("Cancel") || Input.GetButtonDown("Abtn")){
            cancelKey = true;cursor_current = cursor_clicked;
        }
        if (Input.GetButtonUp("Cancel") || Input.GetButtonUp("Abtn")){
            cancelKey = false;onceCanceled = false;cursor_current = cursor_normal;
        }
        // A left click confirms only if the pointer was over a menu button in the hover check
        // above. A click elsewhere clears confirmKey, even one set by a held keyboard confirm.
        if (Input.GetMouseButtonDown(0)){
            cursor_current = cursor_clicked;
            verticalKey = 0; horizontalKey = 0;
            if (currentSelectBtn != null && currentSelectBtn.tag == "MenuClickBtnObj"){
                confirmKey = true;
            }
            else {
                currentSelectBtn = null;
                confirmKey = false;
            }
        }
        if (Input.GetMouseButtonUp(0)){
            cursor_current = cursor_normal;
            confirmKey = false; onceConfirmed = false;currentSelectBtn = null;
        }
        // Right click acts as cancel and drops any pending confirm, resetting its latch. It is
        // ignored while onceCanceled is still set from an earlier cancel.
        if (Input.GetMouseButtonDown(1) && !onceCanceled){
            cursor_current = cursor_clicked;
            cancelKey = true; confirmKey = false;onceConfirmed = false;
        }
        if (Input.GetMouseButtonUp(1)){
            cursor_current = cursor_normal;
            cancelKey = false;onceCanceled = false; currentSelectBtn = null;
        }
    }    
    /// <summary>
    /// Returns true once per press: onceConfirmed stays set until release, and clickCheckAvailable
    /// also blocks for standardDelay seconds.
    /// </summary>
    public bool onceConfirmKey(){
        bool  returnKey = false;
        // All three conditions must hold: confirm is held, this press has not yet been reported,
        // and the delay has elapsed. With standardDelay 0.6, suppose a press reports at t=0, is
        // released at 0.2 and pressed again at 0.4. Calls return false until 0.6, then true on the
        // first call after that if the button is still held.
        if (confirmKey && !onceConfirmed && clickCheckAvailable){
            clickCheckAvailable = false;
            onceConfirmed = true;
            returnKey = true;
            StartCoroutine(delayActiveCheck());
        }
        return returnKey;
    }
    private IEnumerator<WaitForSeconds> delayActiveCheck(){
        // WaitForSeconds counts scaled time, so the block does not expire while Time.timeScale is
        // 0.
        yield return new WaitForSeconds(standardDelay);
        clickCheckAvailable = true;
    }
    /// <summary>
    /// Unlike onceConfirmKey there is no time-out. It returns true once per press, and the cancel
    /// release branches reset onceCanceled.
    /// </summary>
    public bool onceCancelKey(){
        bool  returnKey = false;
        if (cancelKey && !onceCanceled){
            onceCanceled = true;
            returnKey = true;
        }
        return returnKey; 
    }
    /// <summary>
    /// Zeroes every shared key each frame, so readers see no input while this mode is active. The
    /// map, info and anim handlers call it last for the same reason.
    /// </summary>
    private void keysinShow(){
        cursor_current = cursor_normal;
        verticalKey = 0;horizontalKey = 0;confirmKey = false;cancelKey = false;
    }
    private void keysinMap(){
        // Any of these presses closes the map. This handler does not change currentObjType itself.
        if (Input.GetMouseButtonDown(0) || Input.GetButtonDown("Map") || Input.GetButtonDown("Submit") || Input.GetButtonDown("Bbtn") || Input.GetButtonDown("Cancel") || Input.GetButtonDown("Abtn"))
            totalGame.noShowMap();
        keysinShow();
    }   
    private void keysinInfo(){
        // Info, confirm or cancel buttons close the panel. A mouse click closes it only on the
        // closeMouse collider.
        if (Input.GetButtonDown("Info") || Input.GetButtonDown("Submit") || Input.GetButtonDown("Bbtn") || Input.GetButtonDown("Cancel") || Input.GetButtonDown("Abtn"))
            totalGame.noShowInfo();
        if (Input.GetMouseButtonDown(0)){
            cursor_current = cursor_clicked;
            hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector2.zero);
            if (hit2D.collider != null){
                // Named colliders pick the argument passed to changeLang, or close the panel.
                switch(hit2D.collider.name){
                    case "jpMouse"    : totalGame.changeLang(1);
                        break;
                    case "cnMouse"    : totalGame.changeLang(0);
                        break;
                    case "enMouse"    : totalGame.changeLang(2);
                        break;
                    case "closeMouse" : totalGame.noShowInfo();
                        break;
                }
            }
        }
        keysinShow();
    }    
    private void keysinAnim(){
        // Any listed press advances the animation once per press, because only down events are
        // checked.
        if (Input.GetMouseButtonDown(0) || Input.GetButtonDown("Info") || Input.GetButtonDown("Submit") || Input.GetButtonDown("Bbtn") || Input.GetButtonDown("Cancel") || Input.GetButtonDown("Abtn")){
            totalGame.goNextAnime();             
        }         
        keysinShow();
    }
    /// <summary>
    /// Same press and release handling as checkActionKeys, but with no hover or axis tracking, so a
    /// left click confirms wherever it lands. This mode never touches totalGame.
    /// </summary>
    private void keysinLogo(){
        if (Input.GetButtonDown("Submit") || Input.GetButtonDown("Bbtn")){
            confirmKey = true;cursor_current = cursor_clicked;
        }
        if (Input.GetButtonUp("Submit") || Input.GetButtonUp("Bbtn")){
            confirmKey = false;onceConfirmed = false;cursor_current = cursor_normal;
        }
        if (Input.GetButtonDown("Cancel") || Input.GetButtonDown("Abtn")){
            cancelKey = true;cursor_current = cursor_clicked;
        }
        if (Input.GetButtonUp("Cancel") || Input.GetButtonUp("Abtn")){
            cancelKey = false;onceCanceled = false;cursor_current = cursor_normal;
        }
        if (Input.GetMouseButtonDown(0)){
            confirmKey = true;cursor_current = cursor_clicked;
        }
        if (Input.GetMouseButtonUp(0)){
            cursor_current = cursor_normal;
            confirmKey = false; onceConfirmed = false;
        }
        if (Input.GetMouseButtonDown(1) && !onceCanceled){
            cursor_current = cursor_clicked;
            cancelKey = true; confirmKey = false;onceConfirmed = false;
        }
        if (Input.GetMouseButtonUp(1)){
            cursor_current = cursor_normal;
            cancelKey = false;onceCanceled = false;
        }
    }
}
