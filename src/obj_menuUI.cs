/*
 * Builds and drives an on-canvas menu panel in several layouts. Each public set call destroys the
 * previous option texts and stores the location and data. A private layout helper then sets the
 * size_* fields and creates option Text objects under the canvas, and the set call places and
 * sizes this panel from those fields. Option texts are kept in menuTextList in creation order, and
 * that index is the selection index shared by showSelectChange, mouseSelectChange and getAction.
 * Hidden pieces are parked at far-off local positions instead of being deactivated. Gray or cyan
 * text marks a disabled option. Start must run first, as it creates the reused title and text
 * area.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class obj_menuUI : MonoBehaviour
{
    private Transform transformon;
    /// <summary>
    /// The far-off default keeps the panel out of view until a set call supplies a location.
    /// </summary>
    private Vector2 currentPosition = new Vector2(1000f, 1000f);

    private string[] talkClips = new string[] { "pcitem", "girl1", "girl2", "girl3", "girl4", "alien", "talkingShow" };
    private RectTransform rectTransform;

    [Header("关联物体")]
    public Transform pointMark;
    public GameObject talkPic;
    public Canvas canvas;
    public Font useFont;
    public Font cnFont;
    public Font jpFont;
    public Image talkBG;
    public obj_menuFace facePic;
    public obj_slider slider01;
    public obj_slider slider02;
    public obj_slider slider03;

    [Header("关联参数")]
    public List<GameObject> menuTextList;

    public Menus currentMenu;
    public Talks currentTalk;
    public Girl currentGirl;
    public int currentSelect;
    /// <summary>
    /// 999 is a sentinel for nothing painted yet. It differs from any real index, so the next
    /// showSelectChange or showPicsTalkChange always repaints.
    /// </summary>
    public int lastSelect = 999;
    public int totalSelection;
    public bool isForLogo = true;

    /// <summary>
    /// These fields hold the layout of the current variant and are rewritten by each private layout
    /// helper. size_w and size_h become the panel size, size_offsetX and size_offsetY shift the
    /// panel from the location, and size_th is the vertical step between option rows.
    /// </summary>
    private float size_h = 3.2f;
    private float size_w = 4f;
    private float size_offsetX = 0f;
    private float size_offsetY = 0f;
    private float size_th = 0.8f;
    private int fontSize = 56;
    /// <summary>
    /// Normalized animator time of the talk picture, as returned by getNolimbPic.
    /// </summary>
    private float currentPic;

    private GameObject talkTitle;
    private GameObject talkTextArea;
    private Transform talkPosition;
    private Animator talkAnimator;

    private Total_datas total_Datas;
    private Total_gameControl total_Game;

    private void Start()
    {
        transformon = transform;
        // The lookup is skipped for the logo screen; getStatusText looks the controller up later
        // if it is still null.
        if (!isForLogo)
        {
            total_Game = GameObject.FindGameObjectWithTag("totalControl").GetComponent<Total_gameControl>();
        }

        total_Datas = GameObject.FindGameObjectWithTag("datasOn").GetComponent<Total_datas>();

        talkAnimator = talkPic.GetComponent<Animator>();
        talkPosition = talkPic.GetComponent<Transform>();

        // Speed zero with a fixed normalized time freezes the talk picture on one frame, and the
        // picture is then parked out of view.
        talkAnimator.speed = 0f;
        talkAnimator.Play("talkingShow", 0, 0.2f);

        talkPosition.localPosition = new Vector2(1500f, 1500f);

        transformon.localPosition = currentPosition;
        rectTransform = GetComponent<RectTransform>();
        setNoPointMark();
        // Replaces whatever the inspector assigned, so the list holds only texts this class
        // creates.
        menuTextList = new List<GameObject>();

        talkBG.transform.localPosition = new Vector2(2000f, 2000f);
        // The title and text area are created with removable false, so cleaningMenuText never
        // destroys them. Every layout only moves and refills these two objects.
        talkTitle = CreateText("talkTitl", 1000f, 1000f, "机器人", UnityEngine.Color.black, 300, 85, fontSize, false, false);
        talkTitle.name = "talkTitle";

        talkTextArea = CreateText("talkTextArea", 1000f, 1000f, "机器人测试检测       ,再次检\r\n检测\r\n机器人测试检", UnityEngine.Color.black, 1946, 190, fontSize, false, true);
        talkTextArea.tag = "MenuClickBtnObj";
        talkTextArea.name = "talkTextArea";

        // Overrides the 0.77 line spacing that CreateText applies.
        talkTextArea.GetComponent<Text>().lineSpacing = 0.75f;

        facePic.setShowNoFace();
        slider01.setShowNoFace();
        slider02.setShowNoFace();
        slider03.setShowNoFace();

        // Empty placeholder so currentTalk is not null before the first setTalkInfo.
        currentTalk = new Talks();
    }

    /// <summary>
    /// Chooses a layout from menudata.type. "select3" uses setTopMenu when menu is "topmenu" and
    /// setThree otherwise, and "select9" uses setNine. Any other type clears the panel and returns
    /// before positioning. The count read from menudata.lenth is overwritten by each helper, which
    /// sets 3 or 9. setNine reads currentGirl, which this method does not assign, so it uses
    /// whatever girl is stored at the time.
    /// </summary>
    public void setMenuInfo(Menus menudata, Vector2 location, bool mark = true)
    {
        cleaningMenuText();
        currentPosition = location;
        currentMenu = menudata;

        totalSelection = menudata.lenth;

        currentSelect = 0;
        lastSelect = 999;

        // sizelenth is the width actually given to the panel, separate from size_w. The top menu
        // gets 5 even though setTopMenu leaves size_w at 4.
        float sizelenth = size_w;
        switch (currentMenu.type)
        {
            case "select3":
                if (menudata.menu == "topmenu")
                {
                    setTopMenu();
                    sizelenth = 5f;
                }
                else
                {
                    setThree(mark);
                    size_w = 4f;
                    sizelenth = 4f;
                }
                break;

            case "select9":
                sizelenth = 10f;
                setNine();
                break;

            default:
                setClear();
                return;
        }

        // Center x is location.x plus size_offsetX, and center y is location.y plus half the
        // height plus size_offsetY. For setThree at (0, 0) that gives (0, 1.85). setNine resets
        // size_offsetX to 0 before returning, so the nine-option panel is centered on the location
        // and only its columns are shifted.
        transformon.localPosition = new Vector2(currentPosition.x + size_offsetX, currentPosition.y + size_h / 2 + size_offsetY);
        rectTransform.sizeDelta = new Vector2(sizelenth, size_h);
    }

    public void setTalkInfo(Talks talkdata, Vector2 location)
    {
        // A null talk returns before anything is cleared or moved, leaving the current panel as it
        // was.
        if (talkdata == null)
        {
            return;
        }

        cleaningMenuText();
        currentPosition = location;
        currentTalk = talkdata;

        currentSelect = 0;
        lastSelect = 999;

        // setTalk sets currentSelect to 0. The reply block below runs after it, so the start index
        // chosen there is the one that sticks.
        setTalk();

        if (currentTalk.replyFrom == 0)
        {
            totalSelection = currentTalk.talkList.Count;
        }
        else
        {
            if (currentTalk.alreay)
            {
                currentSelect = currentTalk.replyFrom - 1;
                totalSelection = currentTalk.talkList.Count;
            }
            else
            {
                totalSelection = currentTalk.replyFrom - 1;
            }
        }

        transformon.localPosition = new Vector2(currentPosition.x + size_offsetX, currentPosition.y + size_h / 2 + size_offsetY);
        rectTransform.sizeDelta = new Vector2(size_w, size_h);
        // lastSelect is 999 here, so the starting line is shown at once if the list has that
        // index.
        showPicsTalkChange();
    }

    /// <summary>
    /// Unlike the other set calls, this one does not reset lastSelect; setStatus leaves one
    /// selectable option at index 0.
    /// </summary>
    public void setStatusInfo(Menus menudata, Girl girl, Vector2 location)
    {
        cleaningMenuText();
        currentMenu = menudata;
        currentPosition = location;
        currentGirl = girl;

        setStatus();

        transformon.localPosition = new Vector2(currentPosition.x + size_offsetX, currentPosition.y + size_h / 2 + size_offsetY);
        rectTransform.sizeDelta = new Vector2(size_w, size_h);
    }

    public void setGirlInfo(Menus menudata, Girl girl, Vector2 location)
    {
        cleaningMenuText();
        currentMenu = menudata;
        currentGirl = girl;
        currentPosition = location;
        // setGirls overrides this with 3, so the lenth value only lasts until then.
        totalSelection = menudata.lenth;

        currentSelect = 0;
        lastSelect = 999;

        setGirls();

        transformon.localPosition = new Vector2(currentPosition.x + size_offsetX, currentPosition.y + size_h / 2 + size_offsetY);
        rectTransform.sizeDelta = new Vector2(size_w, size_h);
    }

    /// <summary>
    /// Hides every part by parking it at far-off positions and freezes the talk picture on its last
    /// frame. It also empties the selection and destroys the removable option texts. The title and
    /// text area survive for reuse.
    /// </summary>
    public void setClear()
    {
        transformon.localPosition = new Vector2(1000f, 1000f);
        talkTitle.transform.localPosition = new Vector2(1000f, 1000f);
        talkTextArea.transform.localPosition = new Vector2(1000f, 1000f);
        talkBG.transform.localPosition = new Vector2(2000f, 2000f);

        slider01.setShowNoFace();
        slider02.setShowNoFace();
        slider03.setShowNoFace();
        facePic.setShowNoFace();

        talkAnimator.speed = 0f;
        talkAnimator.Play("talkingShow", 0, 1f);

        talkPosition.localPosition = new Vector2(1500f, 1500f);

        currentSelect = 0;
        totalSelection = 0;
        lastSelect = 999;
        setNoPointMark();
        cleaningMenuText();
    }

    /// <summary>
    /// Stacks three rows downward from the top. The first row's y is location.y + 3.7 - 0.9 + 0.35
    /// = location.y + 3.15, and each following row sits size_th (0.9) below the previous row's
    /// local y. Row 0 starts red as the selected row. No point mark is shown for this layout.
    /// </summary>
    private void setTopMenu()
    {
        size_h = 3.7f;
        size_w = 4f;
        size_offsetX = 0f;
        size_offsetY = 0f;
        size_th = 0.9f;
        float mh = 1.9f;

        GameObject game = CreateText("menu01", currentPosition.x - mh, currentPosition.y + size_h - size_th + 0.35f,
                                currentMenu.content[0].name, UnityEngine.Color.red, 360, 85, fontSize, true, true);

        GameObject game2 = CreateText("menu02", currentPosition.x - mh, game.transform.localPosition.y - size_th,
                          currentMenu.content[1].name, UnityEngine.Color.black, 360, 85, fontSize, true, true);

        CreateText("menu03", currentPosition.x - mh, game2.transform.localPosition.y - size_th,
                          currentMenu.content[2].name, UnityEngine.Color.black, 360, 85, fontSize, true, true);

        currentSelect = 0;
        totalSelection = 3;
        setNoPointMark();
    }

    /// <summary>
    /// Uses the same stack as setTopMenu, with a narrower text box and a smaller left offset. mark
    /// decides whether the point mark is placed at the location or hidden.
    /// </summary>
    private void setThree(bool mark = true)
    {
        size_h = 3.7f;
        size_w = 4f;
        size_offsetX = 0f;
        size_offsetY = 0f;
        size_th = 0.9f;
        float mh = 1.3f;

        GameObject game = CreateText("menu01", currentPosition.x - mh, currentPosition.y + size_h - size_th + 0.35f,
                                currentMenu.content[0].name, UnityEngine.Color.red, 320, 85, fontSize, true, true);

        GameObject game2 = CreateText("menu02", currentPosition.x - mh, game.transform.localPosition.y - size_th,
                          currentMenu.content[1].name, UnityEngine.Color.black, 320, 85, fontSize, true, true);

        CreateText("menu03", currentPosition.x - mh, game2.transform.localPosition.y - size_th,
                          currentMenu.content[2].name, UnityEngine.Color.black, 320, 85, fontSize, true, true);

        currentSelect = 0;
        totalSelection = 3;
        if (mark)
        {
            setPointMarkPosition();
        }
        else
        {
            setNoPointMark();
        }
    }

    /// <summary>
    /// Lays out nine options in three columns of three. Content 0 to 2 go on the left (location.x -
    /// 3 - 1.3), 3 to 5 in the middle, and 6 to 8 on the right. Creation order makes the list index
    /// equal the content index. Each color variable feeds fixed options: 02 feeds content 0, 06
    /// feeds content 1 and 6, 03 feeds content 2, 04 feeds content 3, 01 feeds content 4 and 5, and
    /// 05 feeds content 7. Content 8 is always red and starts selected.
    /// </summary>
    private void setNine()
    {
        size_w = 10f;
        size_h = 3.8f + 0.25f;
        size_offsetX = -3f;
        size_offsetY = 0f;
        size_th = 0.95f;

        // All colors start gray (disabled), and the blocks below enable some of them by actProcess
        // and the girl's stats. An actProcess of 0 or less leaves only content 8 enabled.
        UnityEngine.Color color01 = UnityEngine.Color.gray;
        UnityEngine.Color color02 = UnityEngine.Color.gray;
        UnityEngine.Color color03 = UnityEngine.Color.gray;
        UnityEngine.Color color04 = UnityEngine.Color.gray;
        UnityEngine.Color color05 = UnityEngine.Color.gray;
        UnityEngine.Color color06 = UnityEngine.Color.gray;

        // Stage 1 enables only content 0.
        if (currentGirl.actProcess == 1)
        {
            color02 = UnityEngine.Color.black;
            color01 = UnityEngine.Color.gray;
            color03 = UnityEngine.Color.gray;
            color04 = UnityEngine.Color.gray;
            color05 = UnityEngine.Color.gray;
            color06 = UnityEngine.Color.gray;
        }

        // Stages 2 to 4 enable content 1 and 6. Content 4 and 5, plus either content 3 (with
        // noLimbs) or content 2 (without), need both health and crazy above 0; otherwise they stay
        // gray.
        if (currentGirl.actProcess >= 2 && currentGirl.actProcess < 5)
        {
            color02 = UnityEngine.Color.gray;
            color05 = UnityEngine.Color.gray;
            color06 = UnityEngine.Color.black;

            if (currentGirl.health > 0)
            {
                color01 = UnityEngine.Color.black;
                if (currentGirl.noLimbs)
                {
                    color03 = UnityEngine.Color.gray;
                    color04 = UnityEngine.Color.black;
                }
                else
                {
                    color03 = UnityEngine.Color.black;
                    color04 = UnityEngine.Color.gray;
                }
            }
            else
            {
                color01 = UnityEngine.Color.gray;
                color03 = UnityEngine.Color.gray;
                color04 = UnityEngine.Color.gray;
            }

            if (currentGirl.crazy <= 0)
            {
                color01 = UnityEngine.Color.gray;
                color03 = UnityEngine.Color.gray;
                color04 = UnityEngine.Color.gray;
            }
        }

        // Stage 5 and up enables content 1, 4, 5 and 6. Without noLimbs, content 2 and 7 are also
        // enabled; with noLimbs, content 3 is enabled instead.
        if (currentGirl.actProcess >= 5)
        {
            color02 = UnityEngine.Color.gray;
            color01 = UnityEngine.Color.black;
            color06 = UnityEngine.Color.black;

            if (!currentGirl.noLimbs)
            {
                color05 = UnityEngine.Color.black;
                color03 = UnityEngine.Color.black;
                color04 = UnityEngine.Color.gray;
            }
            else
            {
                color05 = UnityEngine.Color.gray;
                color03 = UnityEngine.Color.gray;
                color04 = UnityEngine.Color.black;
            }
        }

        // A girl who is in action or not alive gets every option except content 8 grayed, whatever
        // her stage.
        if (currentGirl.inAction || !currentGirl.live)
        {
            color01 = UnityEngine.Color.gray;
            color02 = UnityEngine.Color.gray;
            color03 = UnityEngine.Color.gray;
            color04 = UnityEngine.Color.gray;
            color05 = UnityEngine.Color.gray;
            color06 = UnityEngine.Color.gray;
        }

        GameObject game2 = CreateText("menu00", currentPosition.x + size_offsetX - 1.3f, currentPosition.y + size_h - size_th + 0.35f,
                                currentMenu.content[0].name, color02, 320, 85, fontSize, true, true);

        GameObject game5 = CreateText("menu03", currentPosition.x + size_offsetX - 1.3f, game2.transform.localPosition.y - size_th,
                          currentMenu.content[1].name, color06, 320, 85, fontSize, true, true);

        CreateText("menu06", currentPosition.x + size_offsetX - 1.3f, game5.transform.localPosition.y - size_th,
                          currentMenu.content[2].name, color03, 320, 85, fontSize, true, true);

        GameObject game = CreateText("menu01", currentPosition.x - 1.3f, currentPosition.y + size_h - size_th + 0.35f,
                                currentMenu.content[3].name, color04, 320, 85, fontSize, true, true);
        GameObject game3 = CreateText("menu04", currentPosition.x - 1.3f, game.transform.localPosition.y - size_th,
                          currentMenu.content[4].name, color01, 320, 85, fontSize, true, true);
        CreateText("menu07", currentPosition.x - 1.3f, game3.transform.localPosition.y - size_th,
                          currentMenu.content[5].name, color01, 320, 85, fontSize, true, true);

        // Right column mirrors the left column around currentPosition: minus size_offsetX is +3.
        GameObject game7 = CreateText("menu02", currentPosition.x - 1.3f - size_offsetX, currentPosition.y + size_h - size_th + 0.35f,
                          currentMenu.content[6].name, color06, 320, 85, fontSize, true, true);
        GameObject game4 = CreateText("menu05", currentPosition.x - 1.3f - size_offsetX, game7.transform.localPosition.y - size_th,
                          currentMenu.content[7].name, color05, 320, 85, fontSize, true, true);
        CreateText("menu08", currentPosition.x - size_offsetX - 1.3f, game4.transform.localPosition.y - size_th,
                          currentMenu.content[8].name, UnityEngine.Color.red, 320, 85, fontSize, true, true);

        // Selection starts on content 8, the red one. lastSelect stays at 999 from the caller, so
        // the first repaint highlights it.
        currentSelect = 8;
        totalSelection = 9;
        setPointMarkPosition();
        // Reset so that the panel placement in setMenuInfo is not shifted by -3; the columns have
        // already used the offset.
        size_offsetX = 0f;
    }

    /// <summary>
    /// Moves the shared title and text area into a wide dialog box and puts the talk picture above
    /// the location. No option texts are created, so menuTextList stays empty. A size_offsetY of
    /// -5.7 drops the panel well below the location: for location y 0, the panel center is 0 + 1.65
    /// - 5.7 = -4.05.
    /// </summary>
    private void setTalk()
    {
        size_h = 3.3f;
        size_w = 20.5f;
        size_offsetY = -5.7f;
        size_offsetX = 0f;
        size_th = 0;

        currentSelect = 0;

        setNoPointMark();

        talkBG.transform.localPosition = new Vector2(currentPosition.x, currentPosition.y);
        talkTitle.transform.localPosition = new Vector2(currentPosition.x - 9.73f, currentPosition.y - 2.66f);
        // Restores the dialog size, since setStatus and setGirls resize the same text area.
        talkTextArea.GetComponent<RectTransform>().sizeDelta = new Vector2(1946, 190);
        talkTextArea.transform.localPosition = new Vector2(currentPosition.x - 9.73f, currentPosition.y - 3.39f);

        talkPosition.localPosition = new Vector2(currentPosition.x, currentPosition.y + 1.86f);
    }

    /// <summary>
    /// Builds a status card. The face shows the girl's id and the three sliders show health, happy
    /// and crazy. The text area gets the built status text, and a single option (content 0) sits
    /// red on the right.
    /// </summary>
    private void setStatus()
    {
        size_w = 12f;
        size_h = 4.6f;
        size_offsetX = 0f;
        size_offsetY = 0f;
        size_th = 0f;
        currentSelect = 0;
        totalSelection = 1;

        talkTextArea.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 380);
        talkTextArea.GetComponent<Text>().lineSpacing = 0.75f;
        talkTextArea.transform.localPosition = new Vector2(currentPosition.x - 2.35f, currentPosition.y + 4.2f);

        facePic.setPositionOnFace(currentPosition.x - 4.1f, currentPosition.y + 2.33f, currentGirl.id);
        slider01.setPositionOnFace(currentPosition.x - 1.15f, currentPosition.y + 2.86f, currentGirl.health);
        slider02.setPositionOnFace(currentPosition.x - 1.15f, currentPosition.y + 2.24f, currentGirl.happy);
        slider03.setPositionOnFace(currentPosition.x - 1.15f, currentPosition.y + 1.62f, currentGirl.crazy);

        CreateText("menu01", currentPosition.x + 3.22f, currentPosition.y + 1f,
                          currentMenu.content[0].name, UnityEngine.Color.red, 320, 85, fontSize, true, true);

        talkTextArea.GetComponent<Text>().text = getStatusText();
        setPointMarkPosition();
    }

    /// <summary>
    /// Builds a girl card with three options. The panel is shifted left by 3.5, but the option
    /// column moves by only a sixth of that (about 0.58) plus 1.3. The title and text area on the
    /// left show the girl's name and status. Option 1 is grayed for a girl who is not alive or is
    /// inUFO; options 0 and 2 are always enabled.
    /// </summary>
    private void setGirls()
    {
        size_w = 8.6f;
        size_h = 3.2f;
        size_offsetX = -3.5f;
        size_offsetY = 0f;
        size_th = 0.8f;
        currentSelect = 0;
        totalSelection = 3;

        UnityEngine.Color color = UnityEngine.Color.black;
        if (!currentGirl.live || currentGirl.inUFO)
        {
            color = UnityEngine.Color.gray;
        }

        GameObject game = CreateText("menu01", currentPosition.x + size_offsetX / 6f - 1.3f, currentPosition.y + size_h - size_th + 0.35f,
                                currentMenu.content[0].name, UnityEngine.Color.red, 320, 85, fontSize, true, true);

        GameObject game2 = CreateText("menu02", currentPosition.x + size_offsetX / 6f - 1.3f, game.transform.localPosition.y - size_th,
                          currentMenu.content[1].name, color, 320, 85, fontSize, true, true);

        CreateText("menu03", currentPosition.x + size_offsetX / 6f - 1.3f, game2.transform.localPosition.y - size_th,
                          currentMenu.content[2].name, UnityEngine.Color.black, 320, 85, fontSize, true, true);

        talkTitle.transform.localPosition = new Vector2(currentPosition.x - 7.3f, currentPosition.y + 3f);
        talkTextArea.GetComponent<RectTransform>().sizeDelta = new Vector2(560, 210);
        talkTextArea.transform.localPosition = new Vector2(currentPosition.x - 7.3f, currentPosition.y + 2.3f);

        talkTitle.GetComponent<Text>().text = currentGirl.name;
        talkTextArea.GetComponent<Text>().text = currentGirl.status;
        setPointMarkPosition();
    }

    /// <summary>
    /// Repaints only when the selection has moved since the last paint, and plays a click each time
    /// it does. Colors carry the enabled state: a selected disabled row turns cyan and a selected
    /// enabled row turns red, while unselected rows go back to gray or black. Cyan and gray both
    /// count as disabled, so a row's state survives any number of moves. menuTextList must hold at
    /// least totalSelection entries.
    /// </summary>
    public void showSelectChange()
    {
        if (lastSelect != currentSelect)
        {
            audioManager.playClick(0);
            for (int i = 0; i < totalSelection; i++)
            {
                Text optionText = menuTextList[i].GetComponent<Text>();
                if (i == currentSelect)
                {
                    if (optionText.color == UnityEngine.Color.gray)
                    {
                        optionText.color = UnityEngine.Color.cyan;
                    }
                    else
                    {
                        optionText.color = UnityEngine.Color.red;
                    }
                }
                else
                {
                    if (optionText.color == UnityEngine.Color.gray || optionText.color == UnityEngine.Color.cyan)
                    {
                        optionText.color = UnityEngine.Color.gray;
                    }
                    else
                    {
                        optionText.color = UnityEngine.Color.black;
                    }
                }
            }
            lastSelect = currentSelect;
        }
    }

    /// <summary>
    /// Matches the hovered object by name against the option texts. If nothing matches, the
    /// selection stays; with duplicate names, the last match wins. Option names within each layout
    /// here are distinct.
    /// </summary>
    public void mouseSelectChange(GameObject ct)
    {
        for (int i = 0; i < totalSelection; i++)
        {
            if (menuTextList[i].name == ct.name)
            {
                currentSelect = i;
            }
        }
        showSelectChange();
    }

    /// <summary>
    /// Shows talk line currentSelect by jumping the talk picture to a frame and setting the speaker
    /// name and text. The animator speed is left at zero by Start and setClear, so Play only picks
    /// a still frame. An index past the end of the list sets lastSelect back to 999, so a later
    /// call tries again.
    /// </summary>
    public void showPicsTalkChange()
    {
        if (lastSelect != currentSelect)
        {
            if (currentTalk.talkList.Count > currentSelect)
            {
                Talking line = currentTalk.talkList[currentSelect];
                // Frame time is 0.005 per pic step, so pic 40 gives 0.2; getNolimbPic may then add
                // 0.5.
                currentPic = getNolimbPic(0.005f * line.pic);
                // line.id indexes talkClips, so it must be 0 to 6.
                talkAnimator.Play(talkClips[line.id], 0, currentPic);
                talkTitle.GetComponent<Text>().text = line.name;
                // Over 30 bytes the text is shrunk with a rich-text size tag; the stored Talking
                // keeps its plain text.
                string text = line.text;
                if (System.Text.Encoding.Default.GetByteCount(line.text) > 30)
                {
                    text = "<size=41>" + line.text + "</size>";
                }
                talkTextArea.GetComponent<Text>().text = text;
                lastSelect = currentSelect;
            }
            else
            {
                lastSelect = 999;
            }
        }
    }

    /// <summary>
    /// Adds 0.5 to the normalized time when the current girl has noLimbs and her actionName, split
    /// on '_', has at least three parts whose first part is one of the five listed names. For
    /// "repair_a_b" and v 0.2, the result is 0.7. Every other case returns v unchanged. currentGirl
    /// must be set.
    /// </summary>
    private float getNolimbPic(float v)
    {
        float result = v;

        if (currentGirl.noLimbs)
        {
            string[] acts = currentGirl.actionName.Split('_');
            if (acts.Length > 2)
            {
                if (acts[0] == "repair" || acts[0] == "ruin" || acts[0] == "f1goingtodie" || acts[0] == "f1goingisover" || acts[0] == "f1goingtosuicide")
                {
                    result += 0.5f;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the chosen option's action, or a new action named "none" when the selected text is
    /// gray or cyan, so disabled options do nothing. currentSelect indexes both the text list and
    /// the menu content; these stay aligned because every layout creates its options in content
    /// order.
    /// </summary>
    public Actions getAction()
    {
        Text optionText = menuTextList[currentSelect].GetComponent<Text>();
        if (optionText.color == UnityEngine.Color.gray || optionText.color == UnityEngine.Color.cyan)
        {
            return new Actions
            {
                actName = "none"
            };
        }
        return currentMenu.content[currentSelect].act;
    }

    /// <summary>
    /// Puts the mark at the stored location, raised by pn (0.02 by default).
    /// </summary>
    private void setPointMarkPosition(float pn = 0.02f)
    {
        pointMark.localPosition = new Vector2(currentPosition.x, currentPosition.y + pn);
    }

    private void setNoPointMark()
    {
        pointMark.localPosition = new Vector2(1000f, 1000f);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the texts still exist this frame even though
    /// the list is emptied at once. Only removable texts are in the list, so the title and text
    /// area survive.
    /// </summary>
    private void cleaningMenuText()
    {
        foreach (GameObject menuText in menuTextList)
        {
            Destroy(menuText);
        }
        menuTextList.Clear();
    }

    /// <summary>
    /// Creates a Text under the canvas with its pivot at the top-left, so the box's top-left corner
    /// sits at (x, y). The 0.01 scale maps the pixel-style sizes to parent units, so a 320 by 85
    /// box spans 3.2 by 0.85. A clickable text also gets a trigger BoxCollider2D of the same size,
    /// offset by half the width right and half the height down so it covers the box from the
    /// top-left pivot. The collider is tagged MenuClickBtnObj and sits at local z 1.2. Removable
    /// texts join menuTextList and are destroyed on the next clean.
    /// </summary>
    private GameObject CreateText(string name, float x, float y, string text_to_print, UnityEngine.Color text_color,
                                  float sizeW = 320f, float sizeH = 85f, int fontSizeIs = 56, bool removable = true, bool clickable = true)
    {
        GameObject textObject = new GameObject(name);
        textObject.transform.SetParent(canvas.transform);
        RectTransform rect = textObject.AddComponent<RectTransform>();

        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(sizeW, sizeH);
        rect.pivot = new Vector2(0f, 1f);
        textObject.transform.localScale = new Vector2(0.01f, 0.01f);

        var text = textObject.AddComponent<Text>();
        text.name = name;
        text.text = text_to_print;
        text.fontSize = fontSizeIs;
        text.font = useFont;
        text.color = text_color;
        text.lineSpacing = 0.77f;

        if (clickable)
        {
            BoxCollider2D box = textObject.AddComponent<BoxCollider2D>();
            box.name = name;
            box.isTrigger = true;
            box.tag = "MenuClickBtnObj";
            box.size = new Vector2(sizeW, sizeH);
            box.transform.localPosition = new Vector3(box.transform.localPosition.x, box.transform.localPosition.y, 1.2f);
            box.offset = new Vector2(sizeW * 0.5f, sizeH * -0.5f);
        }

        if (removable)
        {
            menuTextList.Add(textObject);
        }

        return textObject;
    }

    /// <summary>
    /// Builds the status card text in the language chosen by total_Game.lang: 0 and 1 each pick
    /// their own labels, and any other value picks the English ones. Each version has a name, age
    /// and job line, then a status line with the stage text that total_Datas returns for
    /// actProcess, then three label rows.
    /// </summary>
    private string getStatusText()
    {
        string act = total_Datas.getStatus(currentGirl.actProcess);
        string res = "";

        if (total_Game == null)
        {
            total_Game = GameObject.FindGameObjectWithTag("totalControl").GetComponent<Total_gameControl>();
        }

        if (total_Game.lang == 0)
        {
            res = res + currentGirl.name + " 年龄: " + currentGirl.age.ToString() + "  职业: " + currentGirl.job + "\r\n";
            res = res + "状态: " + act + " \r\n健康  ================  虚弱\r\n幸福  ================  反抗\r\n服从  ================  疯狂\r\n";
        }
        else if (total_Game.lang == 1)
        {
            res = res + currentGirl.name + " 年齢: " + currentGirl.age.ToString() + "  職業: " + currentGirl.job + "\r\n";
            res = res + "状態: " + act + " \r\n健康  ================  衰弱\r\n幸せ  ================  抵抗\r\n服従  ================  狂気\r\n";
        }
        else
        {
            res = res + currentGirl.name + " age: " + currentGirl.age.ToString() + "  Career: " + currentGirl.job + "\r\n";
            res = res + "Status: " + act + " \r\nHealth  ================  Weak\r\nHappy  ================  Resist\r\nObey  ================  Crazy\r\n";
        }

        return res;
    }

    /// <summary>
    /// 1 picks jpFont and any other value picks cnFont. Only texts created afterwards use the new
    /// font, since CreateText reads useFont; the existing title and text area keep theirs.
    /// </summary>
    public void changeFonts(int n = 1)
    {
        if (n == 1)
        {
            useFont = jpFont;
        }
        else
        {
            useFont = cnFont;
        }
    }
}
