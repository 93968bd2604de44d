/*
 * Runs one Unity game scene from a single MonoBehaviour. Each frame it routes input by the key
 * checker's current mode (Action menu, Talk, Move, Map). After the player leaves the start tub, it
 * keeps the background and shadow on the alien and refreshes the cells whenever the live-girl
 * count changes. Menu choices go through menuActions, which mostly stores the choice in readyAct
 * and switches to Show mode, and the public doAction, uploadToTools and backFromShow read readyAct
 * to finish that step. Talk keys come from getTalkNameIs, built from the current girl's stats and
 * progress, and saves hold the language and girl list written with BinaryFormatter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Cinemachine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class Total_gameControl : MonoBehaviour
{
    /// <summary>
    /// Per-girl counter indexed by girl id (five slots, ids 0 to 4). getTalkNameIs uses it so that
    /// a girl at actProcess 4 whose talk is already read moves to actProcess 5 only on the second
    /// such pass.
    /// </summary>
    int[] finalTalked = new int[5];
    [Header("项目参数")]
    public int currentGameProcessing;
    /// <summary>
    /// The action waiting to be finished by doAction or uploadToTools. standardActionStep shifts
    /// the previous one into lastAct, and backmenu and backfromtalk copy lastAct back.
    /// </summary>
    Actions readyAct;
    Actions lastAct;
    /// <summary>
    /// Stores the language index and pushes it to the menu fonts, the text data and the language
    /// button. delayReNew calls it at startup and renewGame calls it after a load.
    /// </summary>
    public void changeLang(int n)
    {
        lang = n;
        menu.changeFonts(lang);
        textDatas.setLang(lang);
        frontBG.changeLanBtnColor();
    }

    public int lang = 1;

    [Header("摄像机")]
    public CinemachineVirtualCamera cameraIs;
    bool goMap;

    [Header("链接项目")]
    public Transform cameraPosation;
    public obj_spacebg spacebg;
    public ufo_Alien alien;
    public List<Girl> allGirls = null;
    public Girl currentGirl = null;
    public Movie currentMovie;
    public int howManyGirlInCell;
    public int howMnayLiveGirls;

    public Transform shadow;
    public obj_sleepTub startTub;
    public int currentWantCatch = 1;


    public Total_keysCheck keyCheck;
    public GameObject btnmap, btninfo;
    string lastMenuName = "";
    obj_menuUI menu;
    obj_elevator elevator;
    obj_fasterElev fasterElevator;
    obj_operator girloperator;
    obj_screen girlScreen;
    public CinemachineTargetGroup cameraTargets;
    Total_datas textDatas;
    public List<obj_cells> cells;
    public obj_tools tools;
    ToolAc toolAcis;
    public obj_cook cook, bed;

    public obj_frontBG frontBG;
    public int endSpace = 16;
    public bool inTub = true;
    public GameObject delayShows;
    public Text langText;

    [Header("局部音")]
    public AudioSource[] soundInCells;
    public AudioSource[] soundInWins;
    /// <summary>
    /// Looks up the scene components by tag. If any tag is absent, FindGameObjectWithTag returns
    /// null and the chained GetComponent throws. It then resets the counters and the game state,
    /// and leaves the player in Move mode inside the start tub.
    /// </summary>
    private void Awake()
    {
        menu = GameObject.FindGameObjectWithTag("menuTalkUI").GetComponent<obj_menuUI>();
        textDatas = GameObject.FindGameObjectWithTag("datasOn").GetComponent<Total_datas>();
        keyCheck = GameObject.FindGameObjectWithTag("keyChecks").GetComponent<Total_keysCheck>();
        elevator = GameObject.FindGameObjectWithTag("elevator").GetComponent<obj_elevator>();
        fasterElevator = GameObject.FindGameObjectWithTag("faster").GetComponent<obj_fasterElev>();
        girloperator = GameObject.FindGameObjectWithTag("girloperator").GetComponent<obj_operator>();
        girlScreen = GameObject.FindGameObjectWithTag("girlscreen").GetComponent<obj_screen>();
        howManyGirlInCell = 0;
        howMnayLiveGirls = 0;
        toolAcis = textDatas.getActionIs("reform_1");
        allGirls = new List<Girl>();
        currentMovie = textDatas.getMovieIs("m_open");
        // Puts the background at the camera's x and at the tub's y plus the same 2.42 offset that
        // followPlayer uses, so the background does not jump when following starts.
        spacebg.transform.localPosition = new Vector2(cameraPosation.localPosition.x, startTub.startLocation.y + 2.42f);
        currentGameProcessing = 0;
        inTub = true;
        alien.isShowing = false;
        keyCheck.currentObjType = Total_keysCheck.ObjTypes.Move;
        delayShows.SetActive(false);
        audioManager.addSourceInUFO(soundInCells, soundInWins);
    }
    public bool isForAndroid = true;
    // Use this for initialization
    void Start()
    {
        audioManager.playEffect(GameMusic.GameEffect.WarningSound, 6, false);
        audioManager.playMainBGM(true);
        spacebg.changeBG(endSpace);
        alien.canMove = false;
        keyCheck.standardDelay = 0.6f;
        // The language is applied only after the one-second wait in delayReNew, not during Start
        // itself.
        StartCoroutine(delayReNew());
    }
    IEnumerator delayReNew()
    {
        yield return new WaitForSeconds(1f);
        changeLang(lang);
    }

    // Update is called once per frame
    void Update()
    {
        // The modes are tested with separate ifs, not else-if. A handler that changes
        // keyCheck.currentObjType can therefore let a later branch run in the same frame. Show and
        // Anim have no branch, so menu and talk input are ignored while either is set.
        if (keyCheck.currentObjType == Total_keysCheck.ObjTypes.Action)
        {
            checkMenuStatus();
        }
        if (keyCheck.currentObjType == Total_keysCheck.ObjTypes.Talk)
        {
            checkTalkStatus();
        }
        if (keyCheck.currentObjType == Total_keysCheck.ObjTypes.Move)
        {
            followClickMouse();
        }
        if (keyCheck.currentObjType == Total_keysCheck.ObjTypes.Map)
        {
            showMapStatus();
        }
        if (!inTub)
        {
            if (alien.isShowing)
            {
                followPlayer();
            }

            // addNewGirlInCell raises howMnayLiveGirls, and the mismatch makes this block place
            // the girls and sync the counter on the next frame. After removeGirlInCell the two
            // numbers may already match: with 2 girls and one removed, both become 1, so no
            // refresh happens here.
            if (howMnayLiveGirls != howManyGirlInCell)
            {
                showGirlsInCell();
                howManyGirlInCell = howMnayLiveGirls;
            }
        }
        else
        {
            // The tub is polled every frame until playerHasIn clears inTub.
            startTub.checkIfPlayIn();
        }
    }
    /// <summary>
    /// Places the alien and its shadow at the tub start, frames camera target 0 and sets progress
    /// to 1. If saved data is loaded, renewGame(false) restores the girls without the pass screen.
    /// Movement stays off until delayActiveFirstMenu's three-second wait ends.
    /// </summary>
    public void playerHasIn()
    {
        alien.transform.localPosition = startTub.startLocation;
        shadow.transform.localPosition = startTub.startLocation;
        inTub = false;
        alien.isShowing = true;
        currentGameProcessing = 1;
        changeCameraTargets(0);

        keyCheck.currentObjType = Total_keysCheck.ObjTypes.Move;
        if (textDatas.isloaded)
        {
            renewGame(false);
        }
        StartCoroutine(delayActiveFirstMenu());
    }
    IEnumerator delayActiveFirstMenu()
    {
        yield return new WaitForSeconds(3f);
        delayShows.SetActive(true);
        alien.canMove = true;
    }

    /// <summary>
    /// Zeroes every target weight and gives only the chosen member weight 1, so the group camera
    /// frames that one object. target must index m_Targets. Callers pass 0, 11 and readyAct.step
    /// (for example 7, 8 or 9), and an index outside the array throws.
    /// </summary>
    public void changeCameraTargets(int target)
    {
        for (int i = 0; i < cameraTargets.m_Targets.Length; i++)
        {
            cameraTargets.m_Targets[i].weight = 0;
        }
        cameraTargets.m_Targets[target].weight = 1;
    }
    /// <summary>
    /// Changes the zoom by 0.5 per frame, so it depends on frame rate. While goMap is set, it grows
    /// toward 30: from 6 that takes 48 frames. Once noShowMap clears goMap, it shrinks back to 6.
    /// Only when the size is no longer above 6 are the buttons restored and Move mode set again.
    /// </summary>
    void showMapStatus()
    {
        if (goMap && cameraIs.m_Lens.OrthographicSize < 30)
        {
            cameraIs.m_Lens.OrthographicSize += 0.5f;
        }
        if (!goMap)
        {
            if (cameraIs.m_Lens.OrthographicSize > 6)
            {
                cameraIs.m_Lens.OrthographicSize -= 0.5f;
            }
            else
            {
                btninfo.SetActive(true);
                btnmap.SetActive(true);
                keyCheck.currentObjType = Total_keysCheck.ObjTypes.Move;
            }
        }
    }
    void followPlayer()
    {
        // The background keeps the camera's x and follows the alien's y plus 2.42. The shadow's y
        // snaps to the alien, but its x moves 17% of the gap toward alien x minus 1 each frame.
        // Example: shadow at 0 and alien at 5 gives a target of 4, so the shadow moves to 0.68.
        Vector2 vec = new Vector2(cameraPosation.localPosition.x, alien.transform.localPosition.y + 2.42f);
        Vector2 shadows = new Vector2(shadow.localPosition.x + (alien.transform.localPosition.x - 1 - shadow.localPosition.x) * 0.17f,
             alien.transform.localPosition.y);
        spacebg.transform.localPosition = vec;
        shadow.localPosition = shadows;
    }
    void followClickMouse()
    {
        // Keeps the key checker's object 0.7 to the right of the main camera while in Move mode.
        // moveAwayClickMouse parks it far off at (2000, 2000).
        keyCheck.gameObject.transform.localPosition = new Vector2(Camera.main.transform.localPosition.x + 0.7f,
            Camera.main.transform.localPosition.y);
    }
    public void moveAwayClickMouse()
    {
        keyCheck.gameObject.transform.localPosition = new Vector2(2000, 2000);
    }

    /// <summary>
    /// Only points the camera at target 11 and sets goMap. The zoom itself happens in
    /// showMapStatus, and only while the mode is Map.
    /// </summary>
    public void goShowMap()
    {
        changeCameraTargets(11);
        btninfo.SetActive(false); btnmap.SetActive(false);
        goMap = true;
    }
    public void noShowMap()
    {
        changeCameraTargets(0);
        goMap = false;
    }
    public void goShowInfo()
    {
        frontBG.SetMenuOnScreen();
    }
    public void noShowInfo()
    {
        frontBG.SetMenuOutScreen();
    }

    public void goShowAnime()
    {
        frontBG.SetMovieOnScreen(currentMovie);
    }
    public void noShowAnime()
    {
        frontBG.SetMovieOutScreen();
    }
    public void goNextAnime()
    {
        frontBG.nextMoveStep();
    }
    public void goPassAnime(float t = 2)
    {
        frontBG.SetPassScreen(t);
    }

    /// <summary>
    /// Puts back into their cells only the girls that are aboard, have an id above 0, are not busy
    /// in an action and are alive. The cell is chosen by the girl's id, so cells needs an entry at
    /// each such id.
    /// </summary>
    void showGirlsInCell()
    {
        foreach (Girl g in allGirls)
        {
            if (g.inUFO && g.id > 0 && !g.inAction && g.live)
            {
                Debug.Log("2 total game 人物进入cell : " + g.id + " | status : " + g.status);
                cells[g.id].setGirlInCell(g);
            }

        }
    }

    /// <summary>
    /// lastMenuName keeps the name before any suffix, and backmenu and backfromtalk reopen it.
    /// window3flook gets the current space number added. endgirlinspace also replaces currentGirl
    /// with the girl at the outer window. Girl 3 gets the space number, giving for example
    /// "endgirlinspace_3_1", while other girls get "_0", giving for example "endgirlinspace_2_0".
    /// </summary>
    public void getMenuDetails(string nameis, Total_keysCheck.ObjTypes activeType, Vector2 hasLocation)
    {
        lastMenuName = nameis;
        switch (activeType)
        {
            case Total_keysCheck.ObjTypes.Talk:
                if (nameis == "window3flook")
                {
                    nameis = nameis + "_" + spacebg.currentSpace;
                }
                if (nameis == "endgirlinspace")
                {
                    currentGirl = tools.outWindowObj.girlInSpace;
                    if (currentGirl.id == 3)
                    {
                        nameis = nameis + "_" + currentGirl.id + "_" + spacebg.currentSpace;
                    }
                    else
                    {
                        nameis = nameis + "_" + currentGirl.id + "_0";
                    }
                }
                menu.setTalkInfo(textDatas.getTalkIs(nameis), hasLocation);
                break;
            case Total_keysCheck.ObjTypes.Action:
                menu.setMenuInfo(textDatas.getMenuIs(nameis), hasLocation, true);
                break;
        }
    }

    /// <summary>
    /// Positive keys step the selection forward and negative keys step it back, and the value
    /// wraps. With totalSelection 3, -1 becomes 2 and 3 becomes 0. A button under the mouse then
    /// overrides the key choice before the highlight is redrawn.
    /// </summary>
    void checkMenuStatus()
    {
        if (keyCheck.verticalKey > 0 || keyCheck.horizontalKey > 0)
        {
            menu.currentSelect++;
        }
        if (keyCheck.verticalKey < 0 || keyCheck.horizontalKey < 0)
        {
            menu.currentSelect--;
        }
        if (menu.currentSelect < 0) menu.currentSelect = menu.totalSelection - 1;
        if (menu.currentSelect > menu.totalSelection - 1) menu.currentSelect = 0;

        if (keyCheck.currentSelectBtn != null)
        {
            menu.mouseSelectChange(keyCheck.currentSelectBtn);
        }
        menu.showSelectChange();

        if (keyCheck.onceConfirmKey())
        {
            menuActions(menu.getAction());
            keyCheck.onceConfirmed = false;
        }

        // Cancel closes the operator panel and the girl screen only for a showinfo menu, then
        // resets the menu and replaces currentGirl.
        if (keyCheck.cancelKey)
        {
            if (menu.currentMenu.type == "showinfo")
            {
                closeScreenOpr();
            }
            completeActionAndTalk();
        }
    }
    /// <summary>
    /// Any advance key or confirm moves to the next talk page, and there is no way back, so the
    /// only clamp is at 0. Cancel marks the talk unread. Passing the last page marks it read and
    /// records it in the text data. Either way the talk's own action then runs. getTalkNameIs later
    /// reads this alreay flag.
    /// </summary>
    void checkTalkStatus()
    {
        if (keyCheck.verticalKey > 0 || keyCheck.horizontalKey > 0 || keyCheck.onceConfirmKey())
        {
            keyCheck.onceConfirmed = false;
            menu.currentSelect++;
        }
        if (menu.currentSelect < 0) menu.currentSelect = 0;

        if (keyCheck.cancelKey)//取消
        {
            audioManager.audioReplay();
            menu.currentTalk.alreay = false;
            talkActions(menu.currentTalk.act);
        }
        else if (menu.currentSelect > menu.totalSelection - 1)//已经说过，取消
        {
            audioManager.audioReplay();
            menu.currentTalk.alreay = true;
            textDatas.setAlreadyTalk(menu.currentTalk.talk);
            talkActions(menu.currentTalk.act);
        }
        else
        {
            menu.showPicsTalkChange();
        }
    }
    /// <summary>
    /// Runs the action attached to a finished talk. backfromtalk goes through menuActions to reopen
    /// the last menu. nextActionTalk resets the menu, enters Show mode and plays the next cook or
    /// bed animation step only when the alien's active object is of that kind. backfromshow sets
    /// the alien 2 units below its active object.
    /// </summary>
    void talkActions(Actions act)
    {

        switch (act.actName)
        {
            case "none":
                completeActionAndTalk();
                break;
            case "play":
                alien.doClickActionWith();
                break;
            case "backfromtalk":
                lastAct = act;
                menuActions(act);
                break;
            case "nextActionTalk":
                lastAct = act;
                menu.lastSelect = 9999;
                menu.setClear();
                keyCheck.currentObjType = Total_keysCheck.ObjTypes.Show;
                if (act.option == "cook" && alien.activeObj.isForCook)
                    cook.showNextAnim(act.step);
                if (act.option == "bed" && alien.activeObj.isForBed)
                    bed.showNextAnim(act.step);

                alien.showOff();
                break;
            case "backfromshow":
                alien.setPositionOn(new Vector2(alien.activeObj.transform.localPosition.x,
                   alien.activeObj.transform.localPosition.y - 2));
                completeActionAndTalk();
                break;
            default:
                completeActionAndTalk();
                break;
        }
    }

    //输出standard的步骤，进入show阶段，阿多仕开始抓住人物的过程
    void standardActionStep(Actions act, bool doClick = true)
    {
        // Show mode stops Update from handling menus or talks until a later step sets another
        // mode. lastAct takes the old readyAct before the new action is stored. Passing doClick
        // false, as showtalk does, skips the alien's click action.
        keyCheck.currentObjType = Total_keysCheck.ObjTypes.Show;
        lastAct = readyAct;
        readyAct = act;
        if (doClick)
        {
            alien.doClickActionWith();
        }
    }

    //获取对话的的文本名字
    string getTalkNameIs(Actions act)
    {
        // Builds the talk key. statusis starts as "1" for a girl without limbs and "0" otherwise.
        // In a repair or ruin step on tool 5 or 6, "3" is added when health is 0 or below and "4"
        // when crazy is 0 or below. Example: no limbs, health 0, crazy 2 gives "13", so the key is
        // the step's talk name plus "_13".
        string nameis = act.option;
        string statusis = "0";
        if (currentGirl.noLimbs)
        {
            statusis = "1";
        }
        // A girl with id 0 skips all girl-specific naming, so act.option is returned unchanged
        // unless it is showprocess.
        if (currentGirl.id != 0)
        {
            // Applies when the girl is inside the tool now selected. The key then comes from the
            // tool's talk list at its current step, but only if the action name contains an
            // underscore. Tool 7 always ends its key in "_0".
            if (currentGirl.inAction && currentGirl.toolId == tools.toolid)//只需要提差多少进度+
            {
                string[] parts = tools.currentAc.actionName.Split('_');
                if (parts.Length > 1)
                {
                    if (currentGirl.toolId == 5 || currentGirl.toolId == 6)//器材
                    {
                        if (parts[0] == "repair" || parts[0] == "ruin")
                        {
                            if (currentGirl.health <= 0) statusis = statusis + "3";
                            if (currentGirl.crazy <= 0) statusis = statusis + "4";
                        }
                        nameis = tools.currentAc.talkList[tools.currentStep] + "_" + statusis;
                    }
                    else if (currentGirl.toolId == 7)//出窗
                    {
                        nameis = tools.currentAc.talkList[tools.currentStep] + "_0";
                    }
                }

            }
            else if (nameis == "f1girl_")//只需要在这里写对话就行了
            {
                // Example: girl 2 at actProcess 3 with status "0" gives "f1girl_2_3_0".
                nameis = nameis + currentGirl.id + "_" + currentGirl.actProcess + "_" + statusis;
                // At actProcess 4, once that talk has been read and the girl still has limbs, the
                // first pass only raises finalTalked and keeps the step-4 key. The next pass moves
                // her to 5 and returns the step-5 key. For girl 3 that pass also advances the
                // space and shows background currentSpace + 16.
                if (currentGirl.actProcess == 4 && textDatas.getTalkIs(nameis).alreay && !currentGirl.noLimbs)
                {
                    if (finalTalked[currentGirl.id] >= 1)
                    {
                        currentGirl.actProcess = 5;
                        nameis = "f1girl_" + currentGirl.id + "_" + currentGirl.actProcess + "_" + statusis;
                        if (currentGirl.id == 3)
                        {
                            if (finalTalked[3] == 1)
                            {
                                spacebg.currentSpace++;
                                spacebg.changeBG(spacebg.currentSpace + 16);
                            }
                        }
                        return nameis;
                    }
                    else
                    {
                        finalTalked[currentGirl.id]++;
                    }
                }
                else
                {
                    // This branch changes stats every time a key is built. Health at or below 0
                    // returns the dying key, or the over key if she is dead. Happy 9 or more adds
                    // 2 health and 1 crazy, capped at 9, and below actProcess 5 forces her back to
                    // the step-4 key. Example: health 8 and crazy 9 both end at 9.
                    if (currentGirl.health <= 0)
                    {
                        nameis = "f1goingtodie_" + currentGirl.id + "_" + statusis;
                        if (!currentGirl.live)
                        {
                            nameis = "f1goingisover_" + currentGirl.id + "_" + statusis;
                        }
                        return nameis;
                    }
                    if (currentGirl.happy >= 9)
                    {
                        currentGirl.health += 2;
                        currentGirl.crazy += 1;
                        if (currentGirl.health > 9) currentGirl.health = 9;
                        if (currentGirl.crazy >= 9) currentGirl.crazy = 9;

                        if (currentGirl.actProcess < 5)
                        {
                            currentGirl.actProcess = 4;
                            nameis = "f1girl_" + currentGirl.id + "_" + currentGirl.actProcess + "_" + statusis;
                            return nameis;
                        }
                    }
                    // From actProcess 5 on, each talk adds 2 health and 2 crazy, capped at 9, and
                    // a girl without limbs always gets her fixed step-4 key. The crazy check below
                    // runs last and replaces any key chosen here.
                    if (currentGirl.actProcess >= 5)
                    {
                        currentGirl.health += 2;
                        currentGirl.crazy += 2;
                        if (currentGirl.health >= 9) currentGirl.health = 9;
                        if (currentGirl.crazy >= 9) currentGirl.crazy = 9;

                        if (currentGirl.noLimbs)
                        {
                            nameis = "f1girl_" + currentGirl.id + "_4_1";
                        }
                    }
                    if (currentGirl.crazy <= 1)
                    {
                        nameis = "f1goingtosuicide_" + currentGirl.id + "_" + statusis;
                    }
                }
            }
        }

        // Recomputes currentGameProcessing before adding it to the key. Example: with two girls at
        // actProcess 4 or above, the key becomes "showprocess_4".
        if (nameis == "showprocess")
        {
            checkLiveGirls();
            nameis = nameis + "_" + currentGameProcessing;
        }
        return nameis;
    }

    //menu主要的动作
    void menuActions(Actions act)
    {
        audioManager.playClick(0);
        if (lastAct == null) lastAct = act;
        if (readyAct == null) readyAct = act;

        switch (act.actName)
        {
            case "dataonread":
                standardActionStep(act);
                break;
            case "dataonsave":
                standardActionStep(act, true);
                break;
            case "endgame":
                completeActionAndTalk();
                Application.Quit();
                break;
            case "closemenu":
                completeActionAndTalk();
                break;
            case "mainelevator":
                standardActionStep(act);
                elevator.whereToGo(act.option);
                break;
            case "fastelevator":
                standardActionStep(act);
                fasterElevator.setTargets(act.option, alien.activeObj.clickObj);
                break;
            case "showother":
                standardActionStep(act);
                menu.setClear();
                // After standardActionStep, readyAct is this same action, so its option names the
                // menu that opens after the short delay.
                StartCoroutine(showMenuLater(readyAct.option));
                break;
            case "showstatus":
                standardActionStep(act);
                menu.setClear();
                StartCoroutine(showStatusLater());
                break;
            case "showtalk":
                // When the active object is a tool, the current girl is bound to that tool before
                // her key is built. An empty key or "none" skips the talk and turns the alien to
                // face front.
                audioManager.audioPause();
                if (alien.activeObj.isForTools)
                {
                    tools = alien.activeObj.tool;
                    currentGirl.toolId = tools.toolid;
                    currentGirl.actionName = tools.actionName;
                }
                standardActionStep(act, false);
                menu.setClear();
                string nextis = getTalkNameIs(act);
                if (nextis != "" && nextis != "none")
                {
                    StartCoroutine(showTalkLater(nextis, act));
                }
                else
                {
                    alien.showTurnToFront(false);
                }
                break;
            //从room休息区移动过来，设置捕捉list
            case "showcatchlist":
                // Starts the catch list at girl 1. doAction then loads the girl named by
                // readyAct.step into the info menu and the screen.
                act.step = 1;
                currentWantCatch = 1;
                menu.setClear();
                girloperator.openIt();
                standardActionStep(act);
                Debug.Log("total game 换到捕捉列表, act:" + act.actName + "|option:" + act.option + "|stop:" + act.step);
                break;
            case "nextgirl":
                // Cycles the shown girl 1→2→3→1 from the menu's current girl, and cycles
                // currentWantCatch over the same range on its own. Both start at 1 through
                // showcatchlist, so they advance together. Example: menu girl 3 gives step 1.
                int ids = menu.currentGirl.id;
                currentWantCatch++;
                if (currentWantCatch > 3)
                {
                    currentWantCatch = 1;
                }
                ids++;
                if (ids >= 4)
                {
                    ids = 1;
                }
                act.step = ids;
                standardActionStep(act);
                menu.setClear();
                break;
            case "gotocatch":
                // Adds the girl only if she is not already aboard and is alive. addNewGirlInCell
                // sets inUFO, so the same girl cannot be added twice this way. readyAct is set
                // directly, without shifting lastAct.
                Girl girl = textDatas.getGirlIs(currentWantCatch);
                if (!girl.inUFO && girl.live)
                {
                    addNewGirlInCell(currentWantCatch);
                }

                keyCheck.currentObjType = Total_keysCheck.ObjTypes.Show;


                readyAct = act;
                alien.doClickActionWith();

                closeScreenOpr();
                menu.setClear();
                break;
            case "nextstep":
                // Binds the menu's girl to the active object's tool. Only a girl already in an
                // action advances; otherwise nothing else changes and the mode stays as it is.
                currentGirl = menu.currentGirl;
                tools = alien.activeObj.tool;
                currentGirl.toolId = tools.toolid;
                currentGirl.actionName = tools.actionName;
                if (currentGirl.inAction)
                {
                    standardActionStep(act);
                    menu.setClear();
                }
                break;
            case "backmenu":
                // Restores the previous action and reopens lastMenuName after the delay. The
                // operator panel and the screen close only for a showinfo menu.
                keyCheck.currentObjType = Total_keysCheck.ObjTypes.Show;
                readyAct = lastAct;
                if (menu.currentMenu.type == "showinfo")
                {
                    closeScreenOpr();
                }
                menu.setClear();
                StartCoroutine(showMenuLater(lastMenuName));
                break;
            case "backfromtalk":
                keyCheck.currentObjType = Total_keysCheck.ObjTypes.Show;
                readyAct = lastAct;
                menu.setClear();
                StartCoroutine(showMenuLater(lastMenuName));
                break;
            case "gotools":
                // Steps 5 and 6 pick the tool by tag, and any other step keeps the current tools.
                // If that tool already holds a busy girl, a "canttools" talk is shown instead.
                // Otherwise the menu's girl becomes busy with toolId set to the step, and doAction
                // then takes her out of her cell.
                if (act.step == 5)//准备化妆上色
                {
                    tools = GameObject.FindGameObjectWithTag("tool1").GetComponent<obj_tools>();
                }
                else if (act.step == 6)//准备整形
                {
                    tools = GameObject.FindGameObjectWithTag("tool2").GetComponent<obj_tools>();
                }
                if (tools.girlInTool.inAction)
                {
                    lastAct = readyAct;
                    readyAct = act;
                    StartCoroutine(showTalkLater("canttools", act));
                }
                else
                {
                    menu.setClear();
                    standardActionStep(act);
                    currentGirl = menu.currentGirl;
                    currentGirl.inAction = true;
                    currentGirl.toolId = act.step;
                    currentGirl.actionName = act.option;
                }
                break;
            case "endgirl":
                // readyAct is this action after standardActionStep, so setting its step here sets
                // the later camera target and tool branch. Girl 1 gets 9 and girl 2 gets 8. Girls
                // 3 and 4 get 7 and the tool3 window. Girl 3 also raises endSpace to at least 17,
                // while girl 4 shows background 16.
                standardActionStep(act);
                menu.setClear();
                currentGirl = menu.currentGirl;
                currentGirl.inAction = true;
                currentGirl.actionName = readyAct.option;
                switch (currentGirl.id)
                {
                    case 1:
                        readyAct.step = 9;//卧室
                        currentGirl.toolId = 9;
                        break;
                    case 2:
                        readyAct.step = 8;//餐厅
                        currentGirl.toolId = 8;
                        break;
                    case 3:
                        readyAct.step = 7;//外窗1
                        currentGirl.toolId = 7;
                        tools = GameObject.FindGameObjectWithTag("tool3").GetComponent<obj_tools>();
                        if (endSpace <= 16) endSpace = 17;
                        spacebg.changeBG(endSpace);
                        break;
                    case 4:
                        readyAct.step = 7;//外窗2
                        currentGirl.toolId = 7;
                        tools = GameObject.FindGameObjectWithTag("tool3").GetComponent<obj_tools>();
                        spacebg.changeBG(16);
                        break;
                    default:
                        break;
                }
                break;
            case "showendlist":
                break;
        }
    }
    /// <summary>
    /// Waits 0.3 s by default, during which the mode is still Show, then switches to Action and
    /// opens the named menu at the active object. The two coroutines below follow the same pattern,
    /// and showTalkLater stores the action before it waits.
    /// </summary>
    IEnumerator showMenuLater(string nextis, float delay = 0.3f)
    {
        yield return new WaitForSeconds(delay);
        keyCheck.currentObjType = Total_keysCheck.ObjTypes.Action;
        menu.setMenuInfo(textDatas.getMenuIs(nextis), alien.activeObj.hasLocation, true);
    }
    IEnumerator showStatusLater(float delay = 0.3f)
    {
        yield return new WaitForSeconds(delay);
        keyCheck.currentObjType = Total_keysCheck.ObjTypes.Action;
        menu.setStatusInfo(textDatas.getMenuIs("status"), currentGirl, alien.activeObj.hasLocation);
    }
    IEnumerator showTalkLater(string talking, Actions act, float delay = 0.3f)
    {
        readyAct = act;
        yield return new WaitForSeconds(delay);
        keyCheck.currentObjType = Total_keysCheck.ObjTypes.Talk;
        menu.setTalkInfo(textDatas.getTalkIs(talking), alien.activeObj.hasLocation);
    }

    //从room移动到其他区域
    public void doAction()
    {
        switch (readyAct.actName)
        {
            case "mainelevator":
                elevator.intoElevator();
                break;
            case "fastelevator":
                fasterElevator.intoElevator();
                break;
            case "passAction":
                fasterElevator.intoElevator();
                break;
            case "dataonread":
                readDatas(readyAct.step);
                completeActionAndTalk();
                break;
            case "dataonsave":
                saveDatas(readyAct.step);
                completeActionAndTalk();
                break;
            case "gotocatch":
                Debug.Log("total game 开始抓捕, act:" + readyAct.actName + " 待过场动画,当前选择girlid : " + menu.currentGirl.id + " 开始播放");
                currentGirl = menu.currentGirl;
                keyCheck.currentObjType = Total_keysCheck.ObjTypes.Anim;
                currentMovie = textDatas.getMovieIs("catch_" + menu.currentGirl.id);
                goShowAnime();
                completeActionAndTalk(false);
                break;
            case "nextgirl":
                currentGirl = textDatas.getGirlIs(readyAct.step);
                menu.setGirlInfo(textDatas.getMenuIs("girlinfo"), currentGirl, alien.activeObj.hasLocation);
                girlScreen.showIt(currentGirl);
                keyCheck.currentObjType = Total_keysCheck.ObjTypes.Action;
                break;
            case "showcatchlist":
                currentGirl = textDatas.getGirlIs(readyAct.step);
                Debug.Log(" total game 列表 " + readyAct.step + "|" + currentGirl.id);
                menu.setGirlInfo(textDatas.getMenuIs("girlinfo"), currentGirl, alien.activeObj.hasLocation);
                girlScreen.showIt(currentGirl);
                keyCheck.currentObjType = Total_keysCheck.ObjTypes.Action;
                break;
            case "nextstep":
                tools.nextStep();
                break;
            case "gotools":
                cells[currentGirl.cellId].takeOutCell();
                break;
            case "endgirl":
                cells[currentGirl.cellId].takeOutCell();
                break;
            default:
                keyCheck.currentObjType = Total_keysCheck.ObjTypes.Action;
                break;
        }
    }
    /// <summary>
    /// Ids of 0 or below are ignored. The girl is filed in the cell at her own id, marked aboard
    /// and alive at actProcess 1, and the live count rises so Update refreshes the cells.
    /// </summary>
    public void addNewGirlInCell(int id)
    {
        if (id > 0)
        {
            Girl needInCell = textDatas.getGirlIs(id);
            cells[needInCell.id].girlInCell = needInCell;
            needInCell.cellId = needInCell.id;
            needInCell.inUFO = true;
            needInCell.live = true;
            needInCell.actProcess = 1;
            allGirls.Add(needInCell);
            howMnayLiveGirls++;
        }
    }
    /// <summary>
    /// Only the first girl with that id is marked dead. An id that is not found changes nothing.
    /// </summary>
    public void removeGirlInCell(int id)
    {
        foreach (Girl g in allGirls)
        {
            if (g.id == id)
            {
                g.live = false;
                howManyGirlInCell--;
                howMnayLiveGirls = checkLiveGirls();
                return;
            }
        }
    }
    /// <summary>
    /// Counts the girls at actProcess 4 or above and the girls still alive. An empty list sets
    /// progress 1. Otherwise progress is 2, or 3, 4 or 5 when one, two or three or more girls reach
    /// step 4. Example: three girls with two at step 4 give progress 4. Returns the live count.
    /// </summary>
    int checkLiveGirls()
    {
        int diedex = 0;
        int livedex = 0;
        foreach (Girl g in allGirls)
        {
            if (g.actProcess >= 4)
            {
                diedex++;
            }
            if (g.live)
            {
                livedex++;
            }
        }
        if (allGirls.Count == 0)
        {
            currentGameProcessing = 1;
        }
        else
        {
            currentGameProcessing = 2;

            if (diedex == 1)
            {
                currentGameProcessing = 3;
            }

            if (diedex == 2)
            {
                currentGameProcessing = 4;
            }

            if (diedex >= 3)
            {
                currentGameProcessing = 5;
            }
        }
        Debug.Log(" total game 检测到目前live数量是 " + livedex);
        return livedex;
    }

    /// <summary>
    /// lastSelect 9999 is the same reset value nextActionTalk uses. Passing newg false keeps
    /// currentGirl, which gotocatch needs for its movie.
    /// </summary>
    public void completeActionAndTalk(bool newg = true)
    {
        menu.lastSelect = 9999;
        alien.activeObj.showNoActions();
        alien.showTurnToFront(false);
        if (newg) currentGirl = new Girl();
    }
    public void completeFaster()
    {
        alien.activeObj.showNoActions();
        alien.showTurnToFront(true);
    }

    void closeScreenOpr()
    {
        girloperator.endIt();
        girlScreen.endIt();
    }

    /// <summary>
    /// Step 8 goes to the cook, step 9 to the bed, and anything else to the current tool. For a
    /// tool, the action is looked up as option plus girl id: option "x" with girl 2 gives "x2". The
    /// camera then follows target readyAct.step.
    /// </summary>
    public void uploadToTools()
    {
        if (readyAct.step == 8)
        {
            cook.setGirlInTools(currentGirl);
        }
        else if (readyAct.step == 9)
        {
            bed.setGirlInTools(currentGirl);
        }
        else
        {
            toolAcis = textDatas.getActionIs(readyAct.option + currentGirl.id);
            tools.setGirlInTools(currentGirl, readyAct, toolAcis);
        }
        changeCameraTargets(readyAct.step);
    }

    /// <summary>
    /// Sets the alien 2 units below its active object, as backfromshow does. It also restores the
    /// shadow, returns the camera to target 0 and resets the action.
    /// </summary>
    public void backFromShow()
    {
        alien.setPositionOn(new Vector2(alien.activeObj.transform.localPosition.x,
           alien.activeObj.transform.localPosition.y - 2));
        alien.showshadow();
        changeCameraTargets(0);
        completeActionAndTalk();
    }

    /// <summary>
    /// Writes the language and the current allGirls list to slot file "sv&lt;step&gt;.txt". On
    /// Android the file goes in /sdcard, otherwise in Application.dataPath. FileMode.Create and
    /// File.Create both overwrite an existing slot.
    /// </summary>
    public void saveDatas(int step)
    {
        FileStream fs;
        if (isForAndroid)
        {
            textDatas.savedInfo = new Save();
            textDatas.savedInfo.lang = lang;
            textDatas.savedInfo.allGirls = allGirls;

            fs = new FileStream("/sdcard/sv" + step + ".txt", FileMode.Create);
            BinaryFormatter serializer = new BinaryFormatter();
            serializer.Serialize(fs, textDatas.savedInfo);
            new StreamWriter(fs).Close();
        }
        else
        {
            textDatas.savedInfo = new Save();
            textDatas.savedInfo.lang = lang;
            textDatas.savedInfo.allGirls = allGirls;
            string destination = Application.dataPath + "/sv" + step + ".txt";

            BinaryFormatter binaryFormatter = new BinaryFormatter();
            FileStream file = File.Create(destination);
            binaryFormatter.Serialize(file, textDatas.savedInfo);
            file.Close();
        }
    }

    /// <summary>
    /// Reads the same path that saveDatas writes. A found file fills only the list and the language
    /// of the existing savedInfo, with SaveBinder controlling type resolution. A missing slot is
    /// first written from the current game. Either way renewGame then rebuilds the scene from
    /// savedInfo.
    /// </summary>
    public void readDatas(int step)
    {
        string destination = Application.dataPath + "/sv" + step + ".txt";
        if (isForAndroid) destination = "/sdcard/sv" + step + ".txt";
        if (File.Exists(destination))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new SaveBinder();
            Save save;
            using (FileStream file = File.Open(destination, FileMode.Open))
            {
                // A damaged or older save, or one naming a type that a save doesn't hold, loads
                // nothing, and the load action ends as usual.
                try { save = (Save)binaryFormatter.Deserialize(file); }
                catch (SerializationException) { return; }
            }
            textDatas.savedInfo.allGirls = save.allGirls;
            textDatas.savedInfo.lang = save.lang;
        }
        else
        {
            if (isForAndroid)
            {
                textDatas.savedInfo = new Save();
                textDatas.savedInfo.lang = lang;
                textDatas.savedInfo.allGirls = allGirls;

                FileStream fs = new FileStream("/sdcard/sv" + step + ".txt", FileMode.Create);
                BinaryFormatter serializer = new BinaryFormatter();
                serializer.Serialize(fs, textDatas.savedInfo);
                new StreamWriter(fs).Close();
            }
            else
            {
                textDatas.savedInfo = new Save();
                textDatas.savedInfo.lang = lang;
                textDatas.savedInfo.allGirls = allGirls;
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                FileStream file = File.Create(destination);
                binaryFormatter.Serialize(file, textDatas.savedInfo);
                file.Close();
            }

        }
        renewGame();
    }

    /// <summary>
    /// Applies the saved language and empties every remaining cell with a blank Girl. It then takes
    /// the saved list and clears each girl's action and tool, so no girl stays attached to a tool.
    /// The pass screen shows only when showit is set, and the live count and cells are rebuilt
    /// last.
    /// </summary>
    void renewGame(bool showit = true)
    {
        changeLang(textDatas.savedInfo.lang);
        foreach (obj_cells c in cells)
        {
            if (c)
                c.setGirlInCell(new Girl());
        }
        allGirls = textDatas.savedInfo.allGirls;
        foreach (Girl g in allGirls)
        {
            g.inAction = false;
            g.toolId = 0;
        }
        if (showit)
            frontBG.SetPassScreen(2f);
        howMnayLiveGirls = checkLiveGirls();
        showGirlsInCell();

    }

}
