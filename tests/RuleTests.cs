/*
 * Checks the game's rules directly on a freshly built scene. Each test gets its own Player, which
 * clears the temp save folder and rebuilds the scene. Tests then reach private methods and fields
 * by reflection to drive talk naming, tool completion, menu colouring, progress counting, lift
 * targets, sliders and data look-ups. Captive makes a living girl with id 1 in the ship, so every
 * case starts from known stats. The tests change shared scene state such as currentGirl, allGirls
 * and the data lists, so the assembly runs them one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on, called on the scene as the host builds it.</summary>
public class RuleTests
{
    /// <summary>
    /// xUnit creates a new class instance for each fact, so every test builds its own scene and
    /// save folder.
    /// </summary>
    readonly Player p = new Player();

    /// <summary>
    /// Finds a method by name whether public or not. An unknown or renamed method makes GetMethod
    /// return null, so the Invoke fails with a NullReferenceException rather than an assertion.
    /// </summary>
    static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);

    /// <summary>
    /// Only non-public instance fields match these flags, so a public field of the same name is not
    /// found.
    /// </summary>
    static object Field(object target, string field) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// The chosen name depends on control.currentGirl, so she is set before the call. The option
    /// defaults to the captive talk prefix.
    /// </summary>
    string TalkName(Girl g, string option = "f1girl_")
    {
        p.control.currentGirl = g;
        return (string)Call(p.control, "getTalkNameIs", new Actions { option = option });
    }

    /// <summary>
    /// The defaults give mid stats, so each case only changes the field it tests.
    /// </summary>
    static Girl Captive(int process, int health = 5, int happy = 3, int crazy = 5, bool noLimbs = false) =>
        new Girl { id = 1, actProcess = process, health = health, happy = happy, crazy = crazy, noLimbs = noLimbs, live = true, inUFO = true };

    [Fact]
    public void TalkNamesFollowProgressHealthLimbsAndMood()
    {
        // As asserted, the name is prefix, id, progress and limbs flag, where the flag is 1 for
        // noLimbs. Health 0 or crazy 1 switches to a dying or suicide talk that keeps only id and
        // limbs.
        Assert.Equal("f1girl_1_2_0", TalkName(Captive(2)));
        Assert.Equal("f1girl_1_3_1", TalkName(Captive(3, noLimbs: true)));
        Assert.Equal("f1goingtodie_1_0", TalkName(Captive(2, health: 0)));
        Assert.Equal("f1goingtosuicide_1_1", TalkName(Captive(2, crazy: 1, noLimbs: true)));
        // A progress-2 girl with high stats gets the progress-4 talk. The choice itself writes
        // actProcess 4 and raises health to 9 while crazy stays at 9.
        Girl happy = Captive(2, health: 8, happy: 9, crazy: 9);
        Assert.Equal("f1girl_1_4_0", TalkName(happy));
        Assert.Equal((4, 9, 9), (happy.actProcess, happy.health, happy.crazy));
        // At progress 5 the name still reads 4, and the call moves health from 8 to 9 and crazy
        // from 2 to 4.
        Girl done = Captive(5, health: 8, crazy: 2, noLimbs: true);
        Assert.Equal("f1girl_1_4_1", TalkName(done));
        Assert.Equal((9, 4), (done.health, done.crazy));
        Assert.Equal("showprocess_1", TalkName(new Girl(), "showprocess"));
    }

    [Fact]
    public void FinalTalkRaisesProgressOnlyAfterTheHappyTalkWasReadTwice()
    {
        // After one marked read, the next call still gives the progress-4 name and keeps
        // actProcess at 4. Only the call after that returns the progress-5 name and sets
        // actProcess to 5.
        Girl g = Captive(4);
        Assert.Equal("f1girl_1_4_0", TalkName(g));
        p.scene.datas.setAlreadyTalk("f1girl_1_4_0");
        Assert.Equal("f1girl_1_4_0", TalkName(g));
        Assert.Equal(4, g.actProcess);
        Assert.Equal("f1girl_1_5_0", TalkName(g));
        Assert.Equal(5, g.actProcess);
    }

    [Fact]
    public void ToolStepTalksAddHealthAndObedienceMarks()
    {
        // While she is in a tool, the name comes from the tool's current action and step rather
        // than her progress. Repair step 1 gives suffix 134 for these stats, and limbs gives
        // suffix 1.
        Girl g = Captive(2, health: 0, crazy: 0, noLimbs: true);
        g.inAction = true;
        g.toolId = 5;
        p.control.tools.currentAc = p.scene.datas.getActionIs("repair_1");
        p.control.tools.currentStep = 1;
        Assert.Equal("repairtalk1_134", TalkName(g));
        p.control.tools.currentAc = p.scene.datas.getActionIs("limbs_1");
        Assert.Equal("limbstalk1_1", TalkName(g));
    }

    [Fact]
    public void CompletingAToolSetsProgressAndLimbs()
    {
        obj_tools tool = p.scene.tool2;
        // Puts a fresh captive in tool2 under the given action name, runs completeTools and
        // returns her for checks.
        Girl Complete(string action, int process, bool noLimbs = false, bool live = true)
        {
            Girl g = Captive(process, noLimbs: noLimbs);
            g.actionName = action;
            g.live = live;
            tool.girlInTool = g;
            Call(tool, "completeTools");
            return g;
        }
        // As asserted, reform takes 4 to 2, cutlimb keeps 2 and returns her to cell 1 without
        // limbs, and limbs restores them. Repair keeps 2, ruin gives 6, and any other action lifts
        // 2 to 3 but leaves 4.
        Assert.Equal(2, Complete("reform_", 4).actProcess);
        Girl cut = Complete("cutlimb_", 2);
        Assert.Equal((2, true), (cut.actProcess, cut.noLimbs));
        Assert.Same(cut, p.control.cells[1].girlInCell);
        Assert.False(Complete("limbs_", 3, noLimbs: true).noLimbs);
        Assert.Equal(2, Complete("repair_", 2).actProcess);
        Assert.Equal(6, Complete("ruin_", 2).actProcess);
        Assert.Equal(3, Complete("other_", 2).actProcess);
        Assert.Equal(4, Complete("other_", 4).actProcess);
        // A dead girl leaves the tool with inAction cleared. Cell 1 then holds a girl with id 0,
        // and the tool's girl menu tag becomes none.
        Girl gone = Complete("ruin_", 2, live: false);
        Assert.False(gone.inAction);
        Assert.Equal(0, p.control.cells[1].girlInCell.id);
        Assert.Equal("none", tool.girlOpMenu.tag);
    }

    [Fact]
    public void ToolClipsUseTheSecondHalfForACaptiveWithoutLimbs()
    {
        obj_tools tool = p.scene.tool1;
        tool.girlInTool = Captive(2, noLimbs: true);
        // For a limbless captive, repair moves clip time 0.2 to 0.7, while reform and cutlimb keep
        // 0.2. With limbs, repair keeps 0.2.
        foreach (var (action, expected) in new[] { ("repair_1", 0.7f), ("reform_1", 0.2f), ("cutlimb_2", 0.2f) })
        {
            tool.currentAction = action;
            Assert.Equal(expected, (float)Call(tool, "whichAnime", 0.2f), 4);
        }
        tool.girlInTool.noLimbs = false;
        tool.currentAction = "repair_1";
        Assert.Equal(0.2f, (float)Call(tool, "whichAnime", 0.2f), 4);
    }

    /// <summary>The colours of the girl menu's slots 0 to 8 for a captive.</summary>
    string[] Slots(Girl g)
    {
        // Rebuilds the girl menu for g at the origin, then reads each slot's text colour as a
        // string.
        p.scene.menu.currentGirl = g;
        p.scene.menu.setMenuInfo(p.scene.datas.getMenuIs("girlmenu"), Vector2.zero);
        return p.scene.menu.menuTextList.Select(t => t.GetComponent<Text>().color.ToString()).ToArray();
    }

    [Fact]
    public void GirlMenuGreysWhatTheCaptiveCannotDo()
    {
        string b = "black", g = "gray";
        Assert.Equal(new[] { b, g, g, g, g, g, g, g, "red" }, Slots(Captive(1)));
        Assert.Equal(new[] { g, b, b, g, b, b, b, g, "red" }, Slots(Captive(2)));
        Assert.Equal(new[] { g, b, g, b, b, b, b, g, "red" }, Slots(Captive(3, noLimbs: true)));
        Assert.Equal(new[] { g, b, g, g, g, g, b, g, "red" }, Slots(Captive(3, crazy: 0)));
        Assert.Equal(new[] { g, b, g, g, g, g, b, g, "red" }, Slots(Captive(4, health: 0)));
        Assert.Equal(new[] { g, b, b, g, b, b, b, b, "red" }, Slots(Captive(5)));
        Girl busy = Captive(5);
        busy.inAction = true;
        // A busy captive greys slots 0 to 7. Choosing grey slot 2 yields the none action, and slot
        // 8 yields closemenu.
        Assert.Equal(new[] { g, g, g, g, g, g, g, g, "red" }, Slots(busy));
        p.scene.menu.currentSelect = 2;
        Assert.Equal("none", p.scene.menu.getAction().actName);
        p.scene.menu.currentSelect = 8;
        Assert.Equal("closemenu", p.scene.menu.getAction().actName);
    }

    [Fact]
    public void GameProgressCountsCaptivesPastProgressFour()
    {
        // Only scene girls are counted at first: none, with progress 1. As girls are added, the
        // count runs 1, 2, 3, 3, leaving out the dead one. Progress still climbs 2, 3, 4, 5, the
        // dead one included.
        Assert.Equal(0, (int)Call(p.control, "checkLiveGirls"));
        Assert.Equal(1, p.control.currentGameProcessing);
        var girls = new List<Girl> { Captive(2), Captive(4), Captive(6), Captive(5) };
        girls[3].live = false;
        for (int n = 1; n <= 4; n++)
        {
            p.control.allGirls = girls.Take(n).ToList();
            Assert.Equal(n == 4 ? 3 : n, (int)Call(p.control, "checkLiveGirls"));
            Assert.Equal(new[] { 2, 3, 4, 5 }[n - 1], p.control.currentGameProcessing);
        }
    }

    [Fact]
    public void LiftReadsStartAndTargetFloorFromTheOption()
    {
        obj_elevator lift = GameObject.FindGameObjectWithTag("elevator").GetComponent<obj_elevator>();
        // The option names start and target floor, and 3_1 sets the last and new click targets to
        // floors 3 and 1. Calling setTargets(0, 2) after it leaves the last target on floor 3.
        lift.whereToGo("3_1");
        Assert.Equal("click_f3", ((obj_clickit)Field(lift, "clickObj_last")).name);
        Assert.Equal("click_f1", ((obj_clickit)Field(lift, "clickObj_new")).name);
        lift.setTargets(0, 2);
        Assert.Equal("click_f3", ((obj_clickit)Field(lift, "clickObj_last")).name);
    }

    [Fact]
    public void StatusSlidersClampToNine()
    {
        obj_slider slider = p.scene.menu.slider01;
        Animator animator = slider.GetComponent<Animator>();
        // As asserted, 12 gives time 0.9, -3 gives 0 and 7 gives 0.7, so values are held between 0
        // and 9.
        foreach (var (value, time) in new[] { (12, 0.9f), (-3, 0f), (7, 0.7f) })
        {
            slider.setPositionOnFace(1, 2, value);
            Assert.Equal(time, animator.normalizedTime, 4);
        }
    }

    [Fact]
    public void LookUpsTakeTheLastMatchAndTheSavedCaptive()
    {
        // The added copy wins because look-ups take the last match, and an unknown talk gives
        // null. The saved captive shadows data id 1 before and after setLang(2), and that call
        // also drops the added menu copy.
        Total_datas datas = p.scene.datas;
        Menus copy = new Menus { menu = "topmenu", content = new List<MenuOptions>() };
        datas.menuslist.Add(copy);
        Assert.Same(copy, datas.getMenuIs("topmenu"));
        Assert.Null(datas.getTalkIs("nosuchtalk"));
        Girl saved = Captive(3);
        datas.savedInfo.allGirls.Add(saved);
        Assert.Same(saved, datas.getGirlIs(1));
        Assert.Equal("ナナ", datas.getGirlIs(2).name);
        datas.setLang(2);
        Assert.Same(saved, datas.getGirlIs(1));
        Assert.DoesNotContain(copy, datas.menuslist);
    }
}
