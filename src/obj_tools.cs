/*
 * Runs one tool's action on a girl. setGirlInTools loads the step list from a ToolAc, marks the
 * girl in action and, after 0.6 seconds, plays the clip named by her actionName plus id. nextStep
 * moves through those steps, and other methods change clamped stats and play sounds. completeTools
 * ends the action by returning the girl to her cell, and outToSpace ends it by sending her out.
 * Both reset the tool to an empty Girl and the closed standard frame, and checkGirlInTool retags
 * the menus to match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class obj_tools : MonoBehaviour
{
    [Header("关联物体")]
    public Girl girlInTool;
    public obj_outWindow outWindowObj;
    public obj_outWater outWaterObj;
    public ToolAc currentAc;
    Animator animator;
    ufo_Alien alien;
    Total_gameControl total_Game;
    public obj_activeMenu toolOpMenu;
    public obj_activeMenu girlOpMenu;
    [Header("当前属性")]
    public int toolid;
    public int totalSteps;
    public int currentStep;
    public string currentAction = "";
    public string actionName = "";
    public int toolSoundid;
    /// <summary>
    /// Normalized time of the closed frame in the standard clip.
    /// </summary>
    float an_empty = 0;
    List<float> an_stepList = new List<float>() { 0f };
    /// <summary>
    /// 0 when idle; afterPutInLookBack sets it to 1 and an_loopTo counts it up from there.
    /// </summary>
    int readyLookBack;
    List<string> limbActionsList = new List<string>() {"reform", "cutlimb" };
    /// <summary>
    /// needPassSound is how many scream calls are skipped between plays; onPassCount counts the
    /// skips so far.
    /// </summary>
    int needPassSound;
    int onPassCount;
    // Use this for initialization
    void Start()
    {
        total_Game = GameObject.FindGameObjectWithTag("totalControl").GetComponent<Total_gameControl>();
        animator = GetComponent<Animator>();

        animator.speed = 0;

        alien = GameObject.FindGameObjectWithTag("alien").GetComponent<ufo_Alien>();
        // An empty Girl stands in while the tool is free; checkGirlInTool reads inAction from it.
        girlInTool = new Girl();
        checkGirlInTool();
    }
    /// <summary>
    /// Both menus are tagged menu_obj while a girl is in action; otherwise the tool closes and only
    /// the tool menu keeps that tag.
    /// </summary>
    void checkGirlInTool()
    {
        if (girlInTool.inAction)
        {
            toolOpMenu.gameObject.tag = "menu_obj";
            girlOpMenu.gameObject.tag = "menu_obj";
        }
        else
        {
            emptyCell_close();
            toolOpMenu.gameObject.tag = "menu_obj";
            girlOpMenu.gameObject.tag = "none";
        }
    }
    /// <summary>
    /// inAction is set before checkGirlInTool so the girl menu gets tagged; an_stepList is the same
    /// list object as tac.anmiStep, so a change to one shows in the other.
    /// </summary>
    public void setGirlInTools(Girl t, Actions at,ToolAc tac)
    {
        totalSteps = tac.anmiStep.Count;
        an_stepList = tac.anmiStep;
        currentAc = tac;
        currentStep = 0;
        readyLookBack = 0;
        girlInTool = t;
        currentAction = t.actionName + t.id;
        actionName = t.actionName;
        girlInTool.inAction = true;
        checkGirlInTool();
        StartCoroutine(showActionLater());
    }
    IEnumerator<WaitForSeconds> showActionLater(float delay = 0.6f)
    {
        yield return new WaitForSeconds(delay);
        putGirlin();
    }

    /// <summary>
    /// With three steps, the first two calls play steps 1 and 2 and the third clears inAction;
    /// every call reports completion and sets key handling back to Move after 0.5 seconds.
    /// </summary>
    public void nextStep()
    {
        currentStep++;
        if (currentStep < totalSteps)
        {
            animator.Play(currentAction, 0, whichAnime(an_stepList[currentStep]));
            animator.speed = 1;
        }
        else
        {
            girlInTool.inAction = false;
        }
        total_Game.completeActionAndTalk(true);
        StartCoroutine(backMoveLater());
    }
    IEnumerator<WaitForSeconds> backMoveLater()
    {
        yield return new WaitForSeconds(0.5f);
        total_Game.keyCheck.currentObjType = Total_keysCheck.ObjTypes.Move;
    }
    void emptyCell_close()
    {
        animator.speed = 0;
        animator.Play("standard", 0, an_empty);
    }

    void completeTools()
    {
        if (toolSoundid != 7)
        {
            audioManager.playEffect(1, 7, false);
        }

        // reform_ sets actProcess to 2; other actions below 4 set it to 3, except limbs_, repair_
        // and cutlimb_; ruin_ then forces 6 whatever came before.
        if (girlInTool.actionName == "reform_")
        {
            girlInTool.actProcess = 2;
        }
        else if (girlInTool.actProcess < 4 && girlInTool.actionName != "limbs_" && girlInTool.actionName != "repair_" && girlInTool.actionName != "cutlimb_")
        {
            girlInTool.actProcess = 3;
        }
        if (girlInTool.actionName == "cutlimb_")
        {
            girlInTool.noLimbs = true;
        }
        if (girlInTool.actionName == "limbs_")
        {
            girlInTool.noLimbs = false;
        }
        if (girlInTool.actionName == "ruin_")
        {
            girlInTool.actProcess = 6;
        }
        girlInTool.inAction = false;
        // cells is indexed by girl id; a girl who is no longer live leaves an empty Girl in her
        // cell.
        if (girlInTool.live)
        {
            total_Game.cells[girlInTool.id].setGirlInCell(girlInTool);
        }
        else
        {
            total_Game.cells[girlInTool.id].setGirlInCell(new Girl());
        }
        currentAc = null;
        totalSteps = 0;
        emptyCell_close();
        girlOpMenu.gameObject.tag = "none";
        girlInTool = new Girl();
        checkGirlInTool();
    }

    void outToSpace()
    {
        // The girl is handed over before girlInTool is replaced; checkGirlInTool then sees
        // inAction false and closes the tool.
        outWindowObj.setGirlIntoSpace(girlInTool);
        currentAc = null;
        totalSteps = 0;
        girlInTool.inAction = false;
        checkGirlInTool();
        girlOpMenu.gameObject.tag = "none";
        emptyCell_close();
        girlInTool = new Girl();
    }
    void outSpaceWater()
    {
        outWaterObj.StartOut();
        girlInTool.live = false;
        audioManager.playCell(toolSoundid, 0, true);
    }
    /// <summary>
    /// Stats are kept within 0..9, so health 7 plus 5 becomes 9 and 2 minus 4 becomes 0.
    /// </summary>
    void healthChange(int p)
    {
        girlInTool.health += p;
        if (girlInTool.health < 0)
        {
            girlInTool.health = 0;
        }
        if (girlInTool.health > 9)
        {
            girlInTool.health = 9;
        }
    }
    void crazyChange(int p)
    {
        girlInTool.crazy += p;
        if (girlInTool.crazy < 0)
        {
            girlInTool.crazy = 0;
        }
        if (girlInTool.crazy > 9)
        {
            girlInTool.crazy = 9;
        }
    }

    void happyChange(int p)
    {
        girlInTool.happy += p;
        if (girlInTool.happy < 0)
        {
            girlInTool.happy = 0;
        }
        if (girlInTool.happy > 9)
        {
            girlInTool.happy = 9;
        }
    }

    void putGirlin()
    {
        audioManager.playEffect(1, 7, false);
        animator.Play(currentAction, 0, whichAnime(0));
        animator.speed = 1;
    }

    void afterPutInLookBack()
    {
        audioManager.playEffect(1, 8, false);
        readyLookBack = 1;
    }
    void an_loopTo(float p)
    {
        animator.Play(currentAction, 0, p);
        animator.speed = 1;
        // After afterPutInLookBack, the third loop raises the count from 3 to 4, which resets the
        // camera target, reports completion once and returns the count to idle.
        if (readyLookBack > 0)
        {
            readyLookBack++;
            if (readyLookBack > 3)
            {
                total_Game.changeCameraTargets(0);
                readyLookBack = 0;
                total_Game.completeActionAndTalk(true);
            }
        }
    }
    float whichAnime(float p)
    {
        // currentAction is actionName plus id, so reform_3 splits to reform and keeps p; for other
        // actions a girl without limbs adds 0.5, turning 0.2 into 0.7.
        if (limbActionsList.Contains(currentAction.Split('_')[0]))
        {
            return p;
        }
        else
        {
            if (girlInTool.noLimbs)
            {
                return p + 0.5f;
            }
            return p;
        }
    }

    void playTakeOutSound()
    {
        audioManager.playEffect(0, 5, false);
        audioManager.playCell(toolSoundid, 0, true);
    }

    void stopLoopBG()
    {
        audioManager.playCell(toolSoundid, 0, true);
    }

    void playToolsLoopSound(int sound)
    {
        audioManager.playCell(toolSoundid, sound, false);
    }
    void playGirlScreamSound(int sound)
    {
        // With needPassSound 2 the first two calls only count, 0 to 1 to 2, and the third plays
        // and resets, giving one scream per three calls; 0 plays on every call.
        if (onPassCount >= needPassSound)
        {
            audioManager.playGirlScream(sound);
            onPassCount = 0;
        }
        else
        {
            onPassCount += 1;
        }
    }
    void playToolsSound(int sound)
    {
        audioManager.playEffect(0, sound, false);
    }
    void playGirlSoundPass(int passit)
    {
        needPassSound = passit;
    }
}
