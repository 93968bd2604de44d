// The host's part of Unity, which is not rebuilt: this builds the scene that the game's scripts
// expect (objects, tags, components, field links, positions, animation clips with their events,
// placeholder art and sound), runs typed commands as input and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

public class GameScene
{
    /// <summary>
    /// Handles on the built scripts, filled in by the constructor; Screen reads alien for its
    /// position and keys for the current mode.
    /// </summary>
    public Total_gameControl control;
    public Total_datas datas;
    public Total_keysCheck keys;
    public obj_menuUI menu;
    public ufo_Alien alien;
    public obj_spacebg spacebg;
    public obj_cook cook, bed;
    public obj_tools tool1, tool2, tool3;
    public obj_outWindow outWindow;

    /// <summary>
    /// Short aliases for the two menu types passed to ActiveMenu below.
    /// </summary>
    const Total_keysCheck.ObjTypes ActionMenu = Total_keysCheck.ObjTypes.Action;
    const Total_keysCheck.ObjTypes TalkMenu = Total_keysCheck.ObjTypes.Talk;
    /// <summary>Floors 3, 2 and 1 stand at these heights; the alien walks 2 below a floor.</summary>
    const float F3 = 0, F2 = -15, F1 = -30, LiftX = -8, FastX = 23;

    /// <summary>Stat events of each tool step after the put-in, by action option.</summary>
    static readonly Dictionary<string, (string fn, int p)[]> stepStats = new Dictionary<string, (string, int)[]>
    {
        // Keys are action-name prefixes up to and including the first underscore, as ToolClip cuts
        // them; each pair is a function name and the whole-number argument its event carries.
        // Prefixes missing here, such as reform_ and window_, give their later steps no stat
        // events.
        ["repair_"] = new[] { ("healthChange", 2), ("happyChange", 3) },
        ["ruin_"] = new[] { ("healthChange", -3), ("happyChange", -3), ("crazyChange", -3) },
        ["cutlimb_"] = new[] { ("healthChange", -2), ("happyChange", -2), ("crazyChange", -2) },
        ["limbs_"] = new[] { ("healthChange", 1) },
    };
    /// <summary>
    /// Which action prefixes each tool id offers; the tool factory keeps only the actions.json
    /// entries whose actionName starts with one of them, so tool 6 gets the reform_, cutlimb_ and
    /// limbs_ clips. Any id other than 5, 6 or 7 throws KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<int, string[]> toolOptions = new Dictionary<int, string[]>
    {
        [5] = new[] { "repair_", "ruin_" },
        [6] = new[] { "reform_", "cutlimb_", "limbs_" },
        [7] = new[] { "window_" },
    };

    /// <summary>
    /// Resets the loop before any object exists, makes the save folder, points Application.dataPath
    /// at it, and parks the mouse at (960, 1075), the same rest point Command returns to after each
    /// click.
    /// </summary>
    public static GameScene Build(string dataDir, string saveDir)
    {
        PlayerLoop.Reset();
        Directory.CreateDirectory(saveDir);
        Application.dataPath = saveDir;
        Input.mousePosition = new Vector3(960, 1075, 0);
        return new GameScene(dataDir);
    }

    /// <summary>
    /// Builds every object in one pass. Lookups by tag elsewhere, such as alien, totalControl and
    /// menuTalkUI in obj_activeMenu.Awake and music in audioManager, depend on the tags given to
    /// Make here, so renaming a tag breaks them.
    /// </summary>
    GameScene(string dataDir)
    {
        // Reads a whole data file from dataDir into a TextAsset; a missing file throws from
        // File.ReadAllText and stops the build.
        Func<string, TextAsset> file = n => new TextAsset(File.ReadAllText(Path.Combine(dataDir, n)));

        GameObject datasOn = Make("datas", "datasOn", 0, 0);
        datas = datasOn.AddComponent<Total_datas>();
        datas.menusJson = file("menus.json");
        datas.talksJson_cn = file("talks_cn.json");
        datas.talksJson_jp = file("talks_jp.json");
        datas.talksJson_en = file("talks_en.json");
        datas.girlsJson = file("girls.json");
        datas.actsJson = file("actions.json");
        datas.moviesJson = file("movies.json");

        GameObject musicObj = Make("music", "music", 0, 0);
        GameMusic music = musicObj.AddComponent<GameMusic>();
        // Each call adds one more AudioSource to the music object; the cell and window sources
        // handed to Total_gameControl at the end come from here too.
        Func<AudioSource> source = () => musicObj.AddComponent<AudioSource>();
        music.mainBGM = source(); music.startShow = source(); music.clickSource = source();
        music.stepSource = source(); music.screamSource = source();
        music.effectSources = new[] { source(), source(), source() };
        music.mainClip = new AudioClip("mainBGM");
        // Makes 24 named clips per list, effect0 to effect23 and so on, so audioManager can index
        // each list from 0 to 23; winClips is read at n - 17, which covers window numbers 17 to
        // 40.
        Func<string, List<AudioClip>> clips = n => Enumerable.Range(0, 24).Select(i => new AudioClip(n + i)).ToList();
        music.effectClips = clips("effect"); music.clickClips = clips("click"); music.stepClips = clips("step");
        music.screamClips = clips("scream"); music.showClips = clips("show"); music.cellClips = clips("cell");
        music.winClips = clips("win");

        // Screen-side mouse areas: Total_gameControl keeps them on the camera in Move mode.
        GameObject keyObj = Make("keyChecks", "keyChecks", 0.7f, 0);
        keys = keyObj.AddComponent<Total_keysCheck>();
        keys.isForLogo = false;
        // One 1-by-1 texture serves as all four cursors.
        keys.cursor_normal = keys.cursor_clicked = keys.cursor_goLeft = keys.cursor_goRight = new Texture2D(1, 1);
        // Child positions are relative to keyObj at x 0.7, so the three areas cover x -10.65 to
        // -2.05, -2 to 2 and 2.05 to 10.65, and y -6 to 4; within the camera's 12-unit-high view
        // this leaves the row at y 5 free for the info and map buttons.
        Box(Make("leftMouse", null, -7.05f, -1, keyObj.transform), 8.6f, 10);
        Box(Make("clickMouse", null, -0.7f, -1, keyObj.transform), 4, 10);
        Box(Make("rightMouse", null, 5.65f, -1, keyObj.transform), 8.6f, 10);

        GameObject canvasObj = Make("canvas", null, 0, 0);
        // UI objects are placed at 1000 and beyond, far from the floors and the 12-unit view, so
        // Screen does not list them while they stay there.
        GameObject menuObj = Make("menuTalkUI", "menuTalkUI", 1000, 1000);
        menuObj.AddComponent<RectTransform>();
        menu = menuObj.AddComponent<obj_menuUI>();
        menu.isForLogo = false;
        menu.canvas = canvasObj.AddComponent<Canvas>();
        menu.pointMark = Make("pointMark", null, 1000, 1000).transform;
        menu.talkPic = Make("talkPic", null, 1500, 1500);
        // One clip per picture the talk panel can show, each one second with no events.
        Anim(menu.talkPic, new[] { "talkingShow", "pcitem", "girl1", "girl2", "girl3", "girl4", "alien" }.Select(n => Clip(n, 1)).ToArray());
        menu.cnFont = new Font("cnFont");
        // jpFont is also the font in use at start.
        menu.jpFont = menu.useFont = new Font("jpFont");
        menu.talkBG = Make("talkBG", null, 2000, 2000).AddComponent<Image>();
        GameObject face = Make("facePic", null, 900, 900);
        Anim(face, Clip("facepic", 1));
        menu.facePic = face.AddComponent<obj_menuFace>();
        Func<string, obj_slider> slider = n =>
        {
            GameObject s = Make(n, null, 2000, 2000);
            Anim(s, Clip("slider", 1));
            return s.AddComponent<obj_slider>();
        };
        menu.slider01 = slider("slider01"); menu.slider02 = slider("slider02"); menu.slider03 = slider("slider03");

        GameObject camObj = Make("MainCamera", "MainCamera", 0, F3);
        // z -10 puts the camera in front of the sprites at z 0, and orthographic size 6 gives a
        // view 12 units high, matching the virtual camera's lens below.
        camObj.transform.localPosition = new Vector3(0, F3, -10);
        camObj.AddComponent<Camera>().orthographicSize = 6;
        GameObject delayShows = Make("delayShows", null, 0, 0, camObj.transform);
        // Local z 10 cancels the camera's -10, so the info and map buttons lie at z 0 with the
        // rest of the scene and move with the camera.
        delayShows.transform.localPosition = new Vector3(0, 0, 10);
        GameObject btninfo = Make("infoMouse", null, -9.5f, 5, delayShows.transform);
        GameObject btnmap = Make("mapMouse", null, -7.5f, 5, delayShows.transform);
        Box(btninfo, 1.6f, 1.6f); Box(btnmap, 1.6f, 1.6f);

        GameObject tub = Make("sleepTub", null, 2.05f, F3 + 0.01f);
        // Clip turns normalized event times into seconds: this 3-second clip fires anim_ighLoop at
        // 0.45 s and anim_stopHere at 3 s.
        Anim(tub, Clip("sleepTub_open", 3, (0.15f, "anim_ighLoop", 0), (1, "anim_stopHere", 0)));
        obj_sleepTub sleepTub = tub.AddComponent<obj_sleepTub>();

        GameObject shadow = Make("shadow", "shadow", 5000, 5000);
        // The alien stands 2 below the floor line, here at y -2 on floor 3.
        GameObject alienObj = Make("alien", "alien", 0, F3 - 2);
        alienObj.AddComponent<Rigidbody2D>();
        // Unlike most boxes this one is solid, so the solid walls at the ship's ends stop the
        // alien's body.
        Box(alienObj, 1, 2).isTrigger = false;
        alienObj.AddComponent<SpriteRenderer>();
        // The 0.5-second action clip fires its click sound at 0.15 s and clickDone at 0.3 s.
        Anim(alienObj,
            Clip("standing", 1, (0.02f, "anim_backNormal", 0), (1, "anim_standLoop", 0)),
            Clip("walking", 1, (1, "anim_walkLoop", 0)),
            Clip("lip", 1, (0.3f, "anim_playLick", 0), (1, "anim_toStanding", 0)),
            Clip("action", 0.5f, (0.3f, "anim_playClickSound", 0), (0.6f, "clickDone", 0)),
            Clip("back", 1, (0.9f, "anim_backLoop", 0), (1, "anim_toStanding", 0)),
            Clip("turn", 0.3f, (1, "anim_backLoop", 0)));
        alien = alienObj.AddComponent<ufo_Alien>();

        // Placed at x -6 on floor 3, the same x as the three lift menus.
        GameObject elevator = Make("elevator", "elevator", LiftX + 2, F3);
        Anim(elevator, Clip("obj_elevatorAct", 4, (0.03f, "click_old_toBig", 0), (0.1f, "alienIn", 0),
            (0.2f, "click_old_toSmall", 0), (0.25f, "showInend", 0), (0.3f, "click_new_toBig", 0),
            (0.45f, "alienOut", 0), (0.5f, "click_new_toSmall", 0), (0.55f, "showOutend", 0)));
        elevator.AddComponent<obj_elevator>();
        GameObject faster = Make("faster", "faster", 5000, 5000);
        // to_onTop gets 0.12 or 0.5 as its float argument; in both cases the int argument
        // truncates to 0.
        Anim(faster, Clip("obj_faster", 4, (0.02f, "to_stat", 0), (0.15f, "to_onTop", 0.12f), (0.2f, "to_onTop", 0.12f),
            (0.4f, "to_end", 0), (0.45f, "to_stat", 0), (0.5f, "to_onTop", 0.5f), (0.57f, "to_onTop", 0.5f), (0.7f, "to_end", 0)));
        faster.AddComponent<obj_fasterElev>();
        GameObject op = Make("girloperator", "girloperator", 5, F3 + 1);
        Anim(op, Clip("operator", 2, (0.1f, "openLoop", 0)));
        op.AddComponent<obj_operator>();
        GameObject screen = Make("girlscreen", "girlscreen", 6, F3 + 1);
        Anim(screen, Clip("screen", 2));
        screen.AddComponent<obj_screen>();
        GameObject space = Make("spacebg", null, 0, 0);
        Anim(space, Clip("spacebg", 10));
        spacebg = space.AddComponent<obj_spacebg>();

        // The help, cutscene and pass overlay, with its language and close buttons along the top of the
        // help panel, above the mouse areas that stay on the camera.
        GameObject front = Make("frontBG", null, 2000, 2000);
        front.AddComponent<RectTransform>();
        // The scale of 0.01 lets children use UI-sized numbers: titleText at (-800, 450) lands 8
        // left and 4.5 up from the panel, and a 250-by-100 button box covers 2.5 by 1 world units.
        front.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        obj_frontBG frontBG = front.AddComponent<obj_frontBG>();
        frontBG.cameraTrans = camObj.transform;
        GameObject colorObj = Make("colorbg", null, 0, 0, front.transform);
        Anim(colorObj, Clip("frontBG", 2, (0.15f, "stopAnim", 0), (1, "completedShow", 0)),
            Clip("passBG", 2, (0.05f, "stopAnim", 0), (1, "completedShow", 0)));
        frontBG.colorbg = colorObj.AddComponent<obj_frontBG_bg>();
        frontBG.colorbg.uperObj = frontBG;
        GameObject infoObj = Make("infobg", null, 0, 0, front.transform);
        Anim(infoObj, Clip("frontBG", 2, (0.1f, "showText", 0), (0.15f, "stopAnim", 0), (0.25f, "noTexts", 0), (1, "completedShow", 0)));
        frontBG.infobg = infoObj.AddComponent<obj_frontBG_info>();
        frontBG.infobg.uperObj = frontBG;
        frontBG.infobg.menuUI = menu;
        frontBG.tital_Text = Make("titleText", null, -800, 450, infoObj.transform).AddComponent<Text>();
        frontBG.infor_Text = Make("infoText", null, -800, 350, infoObj.transform).AddComponent<Text>();
        frontBG.lung_Text = Make("langText", null, -800, -300, infoObj.transform).AddComponent<Text>();
        frontBG.closPic_Img = Make("closePic", null, 900, 500, infoObj.transform).AddComponent<Image>();
        string[] langButtons = { "enMouse", "jpMouse", "cnMouse" };
        // The buttons sit at x -400, -100 and 200, that is -4, -1 and 2 world units from the panel
        // centre, in the order en, jp, cn.
        for (int i = 0; i < 3; i++)
            Box(Make(langButtons[i], null, -400 + 300 * i, 500, infoObj.transform), 250, 100);
        Box(Make("closeMouse", null, 900, 500, infoObj.transform), 150, 150);
        GameObject movieObj = Make("moviePlay", null, 0, 0, front.transform);
        // Clip 0 is the plain standard show; each movie in movies.json follows as its own
        // 10-second clip built by MovieClip.
        var movieClips = new List<AnimationClip> { Clip("standard", 2, (0.15f, "stopAnim", 0), (1, "completedShow", 0)) };
        foreach (Movie mv in JsonUtility.FromJson<AllMovies>(datas.moviesJson.text).movies)
            movieClips.Add(MovieClip(mv));
        Anim(movieObj, movieClips.ToArray());
        frontBG.moviePlay = movieObj.AddComponent<obj_moviePlay>();
        frontBG.moviePlay.uperObj = frontBG;

        Func<string, float, float, obj_clickit> light = (n, x, y) =>
        {
            // Only the floor lights get a tag, equal to their name; the two fast-lift lights stay
            // untagged.
            GameObject l = Make(n, n.StartsWith("click_f") ? n : null, x, y);
            Anim(l, Clip("clickit", 1));
            return l.AddComponent<obj_clickit>();
        };
        obj_clickit f3 = light("click_f3", LiftX, F3), f2 = light("click_f2", LiftX, F2), f1 = light("click_f1", LiftX, F1);
        obj_clickit fast2 = light("fastLight2", FastX, F2), fast1 = light("fastLight1", FastX, F1);

        // Slot 0 is left null so a cell id from 1 to 3 indexes its cell directly.
        var cells = new List<obj_cells> { null };
        for (int id = 1; id <= 3; id++)
        {
            // Cells 1 to 3 stand at x 0, 4 and 8 on floor 2's walking line, y -17, each with an
            // action menu tagged none above it on the floor line.
            GameObject cellObj = Make("cell" + id, "cells", 4 * (id - 1), F2 - 2);
            Box(cellObj, 3, 2);
            Anim(cellObj, Clip("incell", 1), Clip("takeout", 1, (1, "takeOutEnd", 0)));
            obj_cells cell = cellObj.AddComponent<obj_cells>();
            cell.girlMenu = ActiveMenu("cell" + id + "menu", "girlmenu", ActionMenu, 4 * (id - 1), F2, "none");
            // This back link is where obj_activeMenu.showActions reads girlInCell from.
            cell.girlMenu.cell = cell;
            cells.Add(cell);
        }

        GameObject outWindowObj = Make("outWindow", null, 23, F3);
        outWindowObj.AddComponent<SpriteRenderer>();
        Anim(outWindowObj, Clip("spacestandard", 1), Clip("space_3", 6, (1, "stopPlay", 0)));
        outWindow = outWindowObj.AddComponent<obj_outWindow>();
        // outWindow drives the same Animator as the space background made above.
        outWindow.spaceBG = space.GetComponent<Animator>();
        outWindow.talkMenu = ActiveMenu("outWindowMenu", "endgirlinspace", TalkMenu, 23, F3, "none");
        GameObject waterObj = Make("outWater", null, 23, F3 + 4);
        Anim(waterObj, Clip("outWater", 2, (0.1f, "playOutSound", 0), (0.8f, "lookback", 0), (0.9f, "animStop", 0)));
        obj_outWater outWater = waterObj.AddComponent<obj_outWater>();

        // Read once and shared by all three tools; each tool filters it through toolOptions.
        List<ToolAc> acts = JsonUtility.FromJson<AllActs>(datas.actsJson.text).toolactions;
        Func<string, int, float, float, obj_tools> tool = (tag, toolid, x, y) =>
        {
            GameObject t = Make(tag, tag, x, y - 2);
            var toolClips = new List<AnimationClip> { Clip("standard", 1) };
            toolClips.AddRange(acts.Where(a => toolOptions[toolid].Any(o => a.actionName.StartsWith(o))).Select(ToolClip));
            Anim(t, toolClips.ToArray());
            obj_tools tl = t.AddComponent<obj_tools>();
            tl.toolid = toolid;
            // Tools 5, 6 and 7 get sound ids 1, 2 and 3.
            tl.toolSoundid = toolid - 4;
            tl.outWindowObj = outWindow;
            tl.outWaterObj = outWater;
            tl.toolOpMenu = ActiveMenu(tag + "menu", tag + "look", TalkMenu, x, y);
            tl.girlOpMenu = ActiveMenu(tag + "girl", "toolgirlmenu", ActionMenu, x + 3, y, "none");
            tl.girlOpMenu.isForTools = true;
            tl.girlOpMenu.tool = tl;
            return tl;
        };
        tool1 = tool("tool1", 5, 12, F2);
        tool2 = tool("tool2", 6, 18, F2);
        tool3 = tool("tool3", 7, 16, F3);

        // The kitchen and the bed: an_list holds the start of put-in, talk loop and ending.
        Func<string, float, obj_cook> station = (action, x) =>
        {
            GameObject c = Make(action, null, x, F1 - 2);
            // In this 5-second clip afterPutInLookBack fires at 0.1 s, an_loopTo at 1.25 s with
            // 0.03, goToNextTalk at 2.5 s with 1, an_loopTo at 2.75 s with 0.33 and completeTools
            // at 4.5 s; the loop targets sit just after the an_list starts 0 and 0.3.
            Anim(c, Clip("complete", 1), Clip(action, 5, (0.02f, "afterPutInLookBack", 0), (0.25f, "an_loopTo", 0.03f),
                (0.5f, "goToNextTalk", 1), (0.55f, "an_loopTo", 0.33f), (0.9f, "completeTools", 0)));
            obj_cook ck = c.AddComponent<obj_cook>();
            ck.currentAction = action;
            ck.an_list = new[] { 0f, 0.3f, 0.6f };
            // The cook and bed use sound ids 5 and 6, after the tools' 1 to 3.
            ck.toolSoundid = action == "cook" ? 5 : 6;
            ck.actMenu = ActiveMenu(action + "menu", action + "menu", ActionMenu, x, F1);
            // Both targets are children 0.3 right of the station, while target11 has no parent and
            // sits at world x + 2 on the floor line.
            ck.taget8 = Make(action + "target8", null, 0.3f, 0, c.transform).transform;
            ck.taget10 = Make(action + "target10", null, 0.3f, 0, c.transform).transform;
            ck.target11 = Make(action + "target11", null, x + 2, F1).transform;
            return ck;
        };
        cook = station("cook", 0);
        // Only the cook gets an eat menu, at x 3 on floor 1.
        cook.actMenu.isForCook = true;
        cook.eatMenu = ActiveMenu("eatMenu", "eatenlook", TalkMenu, 3, F1);
        bed = station("bed", 7);
        bed.actMenu.isForBed = true;

        ActiveMenu("controlPanel", "topmenu", ActionMenu, 5, F3);
        ActiveMenu("window", "window3flook", TalkMenu, 10, F3);
        // Each lift menu sits at x -6 on its floor and links the light at x -8 that
        // actionWithClickPanel brightens; the fast menus below sit at x 25.
        ActiveMenu("lift3", "liftmenu3", ActionMenu, LiftX + 2, F3).clickObj = f3;
        ActiveMenu("lift2", "liftmenu2", ActionMenu, LiftX + 2, F2).clickObj = f2;
        ActiveMenu("lift1", "liftmenu1", ActionMenu, LiftX + 2, F1).clickObj = f1;
        ActiveMenu("fast2", "fastmenu2", ActionMenu, FastX + 2, F2).clickObj = fast2;
        ActiveMenu("fast1", "fastmenu1", ActionMenu, FastX + 2, F1).clickObj = fast1;
        // The ship's ends: solid walls over the three floors, left of the main lift and right of the fast lift.
        Box(Make("wallLeft", null, LiftX - 1.5f, F2 - 2), 1, 34).isTrigger = false;
        // The left wall is at x -9.5 and this one at x 27.5; both are centred at -17 and 34 high,
        // so they span y -34 to 0 and cover the walking lines at -2, -17 and -32.
        Box(Make("wallRight", null, FastX + 4.5f, F2 - 2), 1, 34).isTrigger = false;

        // Camera targets: 0 alien, 1 tub, 2 fast lift, 3 and 4 the floors it reaches, 5 to 7 the
        // tools, 8 kitchen, 9 bed, 10 window, 11 the whole ship, 12 the water.
        Transform[] targets = { alienObj.transform, tub.transform, faster.transform, Make("fastTop", null, FastX + 2, F2 - 2).transform,
            Make("fastBottom", null, FastX + 2, F1 - 2).transform, tool1.transform, tool2.transform, tool3.transform,
            cook.transform, bed.transform, outWindowObj.transform, Make("ship", null, 8, F2).transform, waterObj.transform };
        // Only target 1, the tub, starts with weight 1, so the group first centres on the tub;
        // every target has radius 1.
        CinemachineTargetGroup group = Make("targetGroup", null, 0, 0).AddComponent<CinemachineTargetGroup>();
        group.m_Targets = targets.Select((t, i) => new CinemachineTargetGroup.Target { target = t, weight = i == 1 ? 1 : 0, radius = 1 }).ToArray();
        CinemachineVirtualCamera vcam = Make("virtualCamera", null, 0, 0).AddComponent<CinemachineVirtualCamera>();
        // The virtual camera follows the group's position and keeps the real camera's size of 6.
        vcam.Follow = group.transform;
        vcam.m_Lens.OrthographicSize = 6;

        // Made last, after every object its fields point to.
        GameObject total = Make("totalControl", "totalControl", 0, 0);
        control = total.AddComponent<Total_gameControl>();
        control.isForAndroid = false;
        control.cameraIs = vcam;
        control.cameraPosation = camObj.transform;
        control.cameraTargets = group;
        control.spacebg = spacebg;
        control.alien = alien;
        control.shadow = shadow.transform;
        control.startTub = sleepTub;
        control.keyCheck = keys;
        control.btninfo = btninfo;
        control.btnmap = btnmap;
        control.delayShows = delayShows;
        control.cells = cells;
        // Only tool1 is handed in as tools.
        control.tools = tool1;
        control.cook = cook;
        control.bed = bed;
        control.frontBG = frontBG;
        control.langText = frontBG.lung_Text;
        // Eight cell sources and two window sources, all on the music object; playWinBGM plays the
        // same clip on both window sources.
        control.soundInCells = Enumerable.Range(0, 8).Select(i => source()).ToArray();
        control.soundInWins = new[] { source(), source() };
    }

    /// <summary>
    /// The parent is set before the position, so x and y are local to the parent when there is one
    /// and world otherwise; a null tag leaves the default.
    /// </summary>
    static GameObject Make(string name, string tag, float x, float y, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (tag != null) go.tag = tag;
        if (parent != null) go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.transform.localScale = new Vector3(1, 1, 1);
        return go;
    }

    /// <summary>
    /// Boxes start as triggers; callers that need a solid body set isTrigger back to false.
    /// </summary>
    static BoxCollider2D Box(GameObject go, float w, float h)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = true;
        return box;
    }

    /// <summary>A usable object on a floor: its trigger reaches down to the alien 2 below the floor.</summary>
    static obj_activeMenu ActiveMenu(string objName, string menuName, Total_keysCheck.ObjTypes type, float x, float floorY, string tag = "menu_obj")
    {
        GameObject go = Make(objName, tag, x, floorY);
        // The 2-by-4 box shifted down 2 spans floorY - 4 to floorY, centred on the walking line:
        // lift2 on floor 2 at -15 covers -19 to -15, with the alien at -17.
        Box(go, 2, 4).offset = new Vector2(0, -2);
        Anim(go, Clip("alert", 1));
        obj_activeMenu m = go.AddComponent<obj_activeMenu>();
        m.menuName = menuName;
        m.menuType = type;
        // Where the menu opens, on the walking line under the object.
        m.hasLocation = new Vector2(x, floorY - 2);
        return m;
    }

    static Animator Anim(GameObject go, params AnimationClip[] clips)
    {
        Animator animator = go.AddComponent<Animator>();
        foreach (AnimationClip c in clips) animator.AddClip(c);
        return animator;
    }

    /// <summary>A clip of length seconds; each event is (normalized time, function, parameter).</summary>
    static AnimationClip Clip(string name, float length, params (float at, string fn, float arg)[] events)
    {
        AnimationClip clip = new AnimationClip { name = name, length = length };
        foreach (var e in events)
            clip.AddEvent(new AnimationEvent { time = e.at * length, functionName = e.fn, floatParameter = e.arg, intParameter = (int)e.arg });
        return clip;
    }

    /// <summary>A cutscene: each step loops from its start time until the next step begins.</summary>
    static AnimationClip MovieClip(Movie mv)
    {
        // The first event fires just after the first step's start: onStartShow for the m_open
        // movie, au_startCatch for any other. An empty stpes list throws here.
        var events = new List<(float, string, float)> { (mv.stpes[0] + 0.01f, mv.name == "m_open" ? "onStartShow" : "au_startCatch", 0) };
        for (int k = 0; k < mv.stpes.Count; k++)
            events.Add(((k + 1 < mv.stpes.Count ? mv.stpes[k + 1] : 1) - 0.02f, "an_loopTo", mv.stpes[k]));
        return Clip(mv.name, 10, events.ToArray());
    }

    /// <summary>
    /// A tool procedure: step 0 puts the captive in and loops, the middle steps change her stats
    /// and loop, the last changes them and completes. The second half repeats it for a captive
    /// without limbs.
    /// </summary>
    static AnimationClip ToolClip(ToolAc ac)
    {
        // The option is the name up to and including its first underscore, so a name starting
        // repair_ yields repair_; a name with no underscore gives an empty option, which adds no
        // stats and ends with completeTools.
        string option = ac.actionName.Substring(0, ac.actionName.IndexOf('_') + 1);
        List<float> s = ac.anmiStep;
        var events = new List<(float, string, float)>();
        // Two passes, the second shifted by half the clip for the copy without limbs, so step
        // times must stay below 0.5.
        for (float half = 0; half < 1; half += 0.5f)
        {
            for (int k = 0; k < s.Count; k++)
            {
                // With repair_ and anmiStep {0, 0.2}, the first pass gives afterPutInLookBack at
                // 0.02, a loop at 0.19 back to 0.03, health +2 and happy +3 at 0.22 and
                // completeTools at 0.48; the second pass repeats this at 0.52, 0.69 back to 0.53,
                // 0.72 and 0.98.
                float start = s[k] + half;
                if (k == 0) events.Add((start + 0.02f, "afterPutInLookBack", 0));
                else if (stepStats.ContainsKey(option)) events.AddRange(stepStats[option].Select(c => (start + 0.02f, c.fn, (float)c.p)));
                // Looping to 0.03 past the step start lands after the step's own events at 0.02,
                // so they do not fire again on each loop; window_ actions end with outToSpace
                // instead of completeTools.
                if (k + 1 < s.Count) events.Add((s[k + 1] + half - 0.01f, "an_loopTo", start + 0.03f));
                else events.Add((half + 0.48f, option == "window_" ? "outToSpace" : "completeTools", 0));
            }
        }
        return Clip(ac.actionName, 10, events.ToArray());
    }

    /// <summary>
    /// Time run after a button, key or click so that moves and animations settle before the screen
    /// is printed.
    /// </summary>
    const float Settle = 0.7f;

    /// <summary>Runs one typed command; false when it is not a command.</summary>
    public bool Command(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line counts as a command and does nothing.
        if (words.Length == 0) return true;
        // The last word is read as seconds when the line has more than one word, otherwise 0.02:
        // left 1.5 holds for 1.5 s, while click tool1menu falls back to 0.02 because the name does
        // not parse.
        float seconds = words.Length > 1 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s) ? s : 0.02f;
        switch (words[0])
        {
            case "left":
            case "right":
                // The axis is held for the given time, then one more frame runs with it released
                // so scripts see it back at zero.
                Input.SetAxis("Horizontal", words[0] == "left" ? -1 : 1);
                PlayerLoop.Run(seconds);
                Input.SetAxis("Horizontal", 0);
                PlayerLoop.RunFrame();
                return true;
            case "up":
            case "down":
                // Up and down are held for a single frame only, then released and given Settle.
                Input.SetAxis("Vertical", words[0] == "up" ? 1 : -1);
                PlayerLoop.RunFrame();
                Input.SetAxis("Vertical", 0);
                PlayerLoop.Run(Settle);
                return true;
            case "confirm": Press("Submit"); return true;
            case "cancel": Press("Cancel"); return true;
            case "map": Press("Map"); return true;
            case "info": Press("Info"); return true;
            case "wait": PlayerLoop.Run(seconds); return true;
            case "hover":
            case "click":
            case "rclick":
                // rclick skips the lookup and presses at the current mouse position, which is the
                // rest point after any click unless a hover moved it first.
                if (words[0] != "rclick")
                {
                    // The last active object with that name and a BoxCollider2D is used; no match,
                    // or no name, makes the line not a command.
                    BoxCollider2D box = PlayerLoop.objects.Where(o => o.name == (words.Length > 1 ? words[1] : "") && o.activeInHierarchy)
                        .Select(o => o.GetComponent<BoxCollider2D>()).LastOrDefault(b => b != null);
                    if (box == null) return false;
                    Vector3 scale = box.transform.lossyScale;
                    // The mouse goes to the collider centre: the offset is scaled by the object's
                    // world scale, then turned into screen pixels through the main camera.
                    Input.mousePosition = Camera.main.WorldToScreenPoint((Vector3)box.transform.position + new Vector3(box.offset.x * scale.x, box.offset.y * scale.y, 0));
                    if (words[0] == "hover")
                    {
                        PlayerLoop.Run(Settle);
                        return true;
                    }
                }
                int button = words[0] == "click" ? 0 : 1;
                Input.SetMouseButton(button, true);
                PlayerLoop.Run(seconds);
                Input.SetMouseButton(button, false);
                // Back to the rest point Build uses, away from the named object.
                Input.mousePosition = new Vector3(960, 1075, 0);
                PlayerLoop.Run(Settle);
                return true;
        }
        return false;
    }

    /// <summary>
    /// Held for one frame, then released and settled.
    /// </summary>
    static void Press(string button)
    {
        Input.SetButton(button, true);
        PlayerLoop.RunFrame();
        Input.SetButton(button, false);
        PlayerLoop.Run(Settle);
    }

    /// <summary>What the camera shows: key mode, the alien, texts and animations in view (held ones past their first frame).</summary>
    public string Screen()
    {
        Camera cam = Camera.main;
        var sb = new StringBuilder();
        Vector3 a = alien.transform.position;
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "mode {0}  alien ({1:0.00}, {2:0.00})", keys.currentObjType, a.x, a.y));
        // An object is listed when it is active and its position is in the camera's view; objects
        // placed at 1000 and beyond are left out.
        var shown = PlayerLoop.objects.Where(o => o.activeInHierarchy && cam.InView(o.transform.position)).ToList();
        // Buttons are the objects whose names end in Mouse, such as leftMouse or closeMouse.
        sb.AppendLine("  buttons " + string.Join(" ", shown.Where(o => o.name.EndsWith("Mouse")).Select(o => o.name)));
        foreach (GameObject o in shown)
        {
            Text t = o.GetComponent<Text>();
            if (t != null && !string.IsNullOrEmpty(t.text))
                sb.AppendLine("  text " + o.name + " [" + t.color + "] " + t.text.Replace("\r", "").Replace("\n", " / "));
            Animator an = o.GetComponent<Animator>();
            // An animator is listed while it plays, or while held past its first frame; a menu
            // alert held at frame 0 by showNoAlert is left out, while the playing alert from
            // showAlert is shown.
            if (an != null && an.stateName != null && (an.speed != 0 || an.normalizedTime > 0))
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "  anim {0} {1} {2:0.00}{3}", o.name, an.stateName, an.normalizedTime, an.speed == 0 ? " held" : ""));
        }
        return sb.ToString();
    }
}
