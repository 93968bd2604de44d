/*
 * Drives a tool that takes a Girl through the Animator state named by currentAction, jumps the
 * clip to stored normalized times and hands control back to the shared Total_gameControl.
 * setGirlInTools starts the clip. goToNextTalk lets it loop until looptime passes 4, then freezes
 * the animator and opens a Talk menu at a spot computed from the tool position and the taget8,
 * taget10 or target11 anchors. afterPutInLookBack arms readyLookBack, which an_loopTo counts up to
 * finish the action. completeTools writes the girl back into her cell and closes the tool, and the
 * "cook" action branches differently at each of these steps.
 */
using UnityEngine;

public class obj_cook : MonoBehaviour {
    [Header ("相关属性")]
    public float[] an_list;
    public int toolSoundid;
    [Header ("关联物体")]
    public Girl girlInTool;
    public obj_activeMenu actMenu;
    public obj_activeMenu eatMenu;
    public Transform taget8;
    public Transform taget10;
    public Transform target11;
    private Total_gameControl gameControl;
    private Animator animator;
    /// <summary>
    /// Anchor passed to getMenuDetails; Start sets it 0.3 left of the tool, and goToNextTalk
    /// recomputes it before each use.
    /// </summary>
    private Vector2 hasLocation;
    /// <summary>
    /// looptime counts goToNextTalk calls before a talk opens, readyLookBack is 0 when idle and
    /// counts up once armed, and needPassSound with onPassCount throttle girl screams.
    /// </summary>
    private int looptime,readyLookBack,needPassSound,onPassCount;
    /// <summary>
    /// Serves both as the Animator state name that is played and as the mode switch; "cook" enables
    /// the eat menu and ends the girl's life on completion.
    /// </summary>
    public string currentAction = "";
    Transform transformon;
    void Start () {
        transformon = transform;
        // Placeholder so girlInTool holds a Girl before any girl is assigned.
        girlInTool = new Girl ();
        gameControl = GameObject.FindGameObjectWithTag ("totalControl").GetComponent<Total_gameControl> ();
        animator = GetComponent<Animator> ();
        hasLocation = new Vector2 (transformon.localPosition.x - 0.3f, transformon.localPosition.y);
        // Tagged "none" until afterPutInLookBack switches it to "menu_obj"; emptyCell_close resets
        // it.
        actMenu.gameObject.tag = "none";
        // eatMenu is read only in cook branches, so other tools never touch it.
        if (currentAction == "cook") {
            eatMenu.gameObject.tag = "none";
        }
    }
    public void showNextAnim (int n) {
        // Jumps to a stored normalized time and resumes at normal speed, undoing the freeze set in
        // goToNextTalk.
        animator.Play (currentAction, 0, an_list[n]);
        animator.speed = 1;
    }
    public void setGirlInTools (Girl t) {
        girlInTool = t;
        // Marks the girl busy, then restarts the action clip from its beginning.
        girlInTool.inAction = true;
        animator.Play (currentAction, 0, 0);
        animator.speed = 1;
    }
    void afterPutInLookBack () {
        // Arms the countdown in an_loopTo: starting from 1, three more calls (2, 3, 4) push
        // readyLookBack past 3 and end the action.
        readyLookBack = 1;
        actMenu.gameObject.tag = "menu_obj";
    }
    void goToNextTalk (int n) {
        // Starting from 0, calls one to five only count up to 5; the sixth sees 5 > 4, opens the
        // talk and resets, so a talk opens on every sixth call.
        if (looptime > 4) {
            animator.speed = 0;
            // For example, currentAction "cook" with n 3 gives "endgirlcook_3".
            string keyname = "endgirl" + currentAction + "_" + n.ToString ();
            if (currentAction == "cook") {
                // Cook steps 5 and above anchor the talk at taget10 and lower steps at taget8;
                // both add the anchor's local position to the tool's and shift 0.3 left.
                if (n >= 5) {
                    hasLocation = new Vector2 (transformon.localPosition.x + taget10.localPosition.x - 0.3f, transformon.localPosition.y + taget10.localPosition.y);
                } else {
                    hasLocation = new Vector2 (transformon.localPosition.x + taget8.localPosition.x - 0.3f, transformon.localPosition.y + taget8.localPosition.y);
                }
            } else {
                // Other tools use target11's x alone, shifted 2 left, without adding the tool's
                // own x.
                hasLocation = new Vector2 (target11.localPosition.x - 2f, transformon.localPosition.y);
            }
            gameControl.getMenuDetails (keyname, Total_keysCheck.ObjTypes.Talk, hasLocation);
            // Input handling switches to Talk only after the menu has been built.
            gameControl.keyCheck.currentObjType = Total_keysCheck.ObjTypes.Talk;
            looptime = 0;
        } else {
            looptime++;
        }
    }
    void completeTools () {
        // The id is captured first because the cook branch replaces girlInTool before the cell
        // update.
        int onId = girlInTool.id;
        girlInTool.actProcess = 6;
        if (currentAction == "cook") {
            audioManager.playCell (5, 20, false);
            eatMenu.gameObject.tag = "menu_obj";
            // Cook consumes the girl: she is marked not live, and her cell receives an empty Girl
            // instead of her.
            girlInTool.live = false;
            girlInTool = new Girl ();
        } else {
            // Other tools free her and return the same Girl object to her cell.
            girlInTool.inAction = false;
        }
        // The girl's id doubles as the cell index, so it must be within gameControl.cells.
        gameControl.cells[onId].setGirlInCell (girlInTool);
        emptyCell_close ();
        girlInTool = new Girl ();
        gameControl.backFromShow ();
    }
    void emptyCell_close () {
        // Plays "complete" from its start; cook lets it run, while other tools hold it on its
        // first frame.
        animator.Play ("complete", 0, 0f);
        if (currentAction == "cook") {
            animator.speed = 1;
        } else {
            animator.speed = 0;
        }
        actMenu.gameObject.tag = "none";
    }
    void lookat (int n) {
        gameControl.changeCameraTargets (n);
    }
    /// <summary>
    /// Rewinds the action clip to p on every call and advances readyLookBack only while it is
    /// armed; on reaching 4 it returns the camera to target 0, disarms, and reports completion with
    /// completeActionAndTalk.
    /// </summary>
    void an_loopTo (float p) {
        animator.Play (currentAction, 0, p);
        animator.speed = 1;

        if (readyLookBack > 0) {
            readyLookBack++;
            if (readyLookBack > 3) {
                gameControl.changeCameraTargets (0);
                readyLookBack = 0;
                gameControl.completeActionAndTalk (true);
            }
        }
    }
    void playTakeOutSound () {
        audioManager.playEffect (0, 5, false);
        // stopLoopBG makes this same playCell call without the effect.
        audioManager.playCell (toolSoundid, 0, true);
    }
    void stopLoopBG () {
        audioManager.playCell (toolSoundid, 0, true);
    }
    void playToolsLoopSound (int sound) {
        audioManager.playCell (toolSoundid, sound, false);
    }
    void playGirlScreamSound (int sound) {
        // The scream plays once onPassCount has reached needPassSound, then the count restarts.
        // With needPassSound 2, calls one and two are skipped and call three plays; with 0, every
        // call plays.
        if (onPassCount >= needPassSound) {
            audioManager.playGirlScream (sound);
            onPassCount = 0;
        } else {
            onPassCount++;
        }
    }
    void playToolsSound (int sound) {
        audioManager.playEffect (0, sound, false);
    }
    void playGirlSoundPass (int passit) {
        // Sets the skip count for playGirlScreamSound and leaves the current onPassCount as it is.
        needPassSound = passit;
    }
    void anim_playStepSound (int n) {
        audioManager.playfootStep (n);
    }
}
