/*
 * Plays the game through chains of scripted steps and then checks what they left behind: the mode,
 * the alien's position, menu selections, talks marked read, the captives' stats and cells, save
 * files and the text on Screen. Every test works on the Player in its own field, calls Wake in all
 * but the first, and reaches places and menus through calls such as WalkTo, Ride, Pick and Talk
 * before asserting. Frames, physics and quitting come from the UnityEngine classes, so results
 * such as the ship's ends stopping the alien or the quit flag can be read back directly.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Mode = Total_keysCheck.ObjTypes;

/// <summary>One test a job, played as a player plays it.</summary>
public class JobTests
{
    /// <summary>
    /// xUnit builds a new JobTests instance for every [Fact], so this initializer runs once per
    /// test and nothing held in the field carries over between tests.
    /// </summary>
    readonly Player p = new Player();

    [Fact]
    public void WakeLeavesTheTubAndGivesControl()
    {
        p.Do("wait 2");
        Assert.False(p.control.delayShows.activeSelf);
        p.Do("confirm", "wait 1");
        Assert.True(p.control.inTub);
        p.Do("wait 5");
        Assert.False(p.control.inTub);
        Assert.Equal((Vector3)p.control.startTub.startLocation, p.scene.alien.transform.localPosition);
        Assert.Equal(Mode.Move, p.mode);
        Assert.True(p.scene.alien.canMove);
        Assert.True(p.control.delayShows.activeSelf);
        // Debug.exceptions collects each exception passed to Debug.LogException, including one
        // thrown while a coroutine is stepped, so an empty list means none was logged.
        Assert.Empty(UnityEngine.Debug.exceptions);
    }

    [Fact]
    public void WalkingMovesAlienCameraBackdropAndShadow()
    {
        p.Wake().Do("right 1", "wait 0.1");
        float x = p.scene.alien.transform.position.x;
        // After the step to the right the alien must be past x = 1; the camera and backdrop follow
        // its x to two decimal places, the precision given as Assert.Equal's third argument.
        Assert.True(x > 1);
        Assert.Equal(x, Camera.main.transform.position.x, 2);
        Assert.Equal(x, p.scene.spacebg.transform.position.x, 2);
        Assert.True(p.control.shadow.position.x > 0);
        p.Do("click leftMouse 1");
        Assert.True(p.scene.alien.transform.position.x < x - 1);
        x = p.scene.alien.transform.position.x;
        p.Do("click rightMouse 1.5");
        Assert.True(p.scene.alien.transform.position.x > x);
    }

    [Fact]
    public void MapZoomsOutAndBack()
    {
        p.Wake().Do("map", "wait 2");
        Assert.Equal(Mode.Map, p.mode);
        Assert.Equal(30, Camera.main.orthographicSize);
        Assert.False(p.control.btnmap.activeSelf);
        p.Do("confirm", "wait 2");
        Assert.Equal(Mode.Move, p.mode);
        Assert.Equal(6, Camera.main.orthographicSize);
        p.Do("click mapMouse", "wait 2");
        Assert.Equal(Mode.Map, p.mode);
    }

    [Fact]
    public void HelpSwitchesLanguageAndCloses()
    {
        p.Wake().Do("info", "wait 1");
        Assert.Equal(Mode.Info, p.mode);
        Assert.Contains("ゲームの操作説明", p.Screen);
        // Choosing English sets datas.lang to 2, turns the help text to English, makes girl 1's
        // name Mika and puts the font named cnFont in use; Japanese brings back jpFont.
        p.Do("click enMouse");
        Assert.Equal(2, p.scene.datas.lang);
        Assert.Contains("Game Instructions", p.Screen);
        Assert.Equal("cnFont", p.scene.menu.useFont.name);
        Assert.Equal("Mika", p.scene.datas.getGirlIs(1).name);
        p.Do("click jpMouse");
        Assert.Equal("jpFont", p.scene.menu.useFont.name);
        p.Do("click closeMouse", "wait 2");
        Assert.Equal(Mode.Move, p.mode);
        p.Do("click infoMouse", "wait 1", "click cnMouse", "cancel", "wait 2");
        Assert.Equal(0, p.control.lang);
        Assert.Equal(Mode.Move, p.mode);
    }

    [Fact]
    public void UsingAnObjectOpensItsMenu()
    {
        p.Wake().Do("confirm");
        Assert.Equal("lip", p.scene.alien.animator.stateName);
        p.Do("wait 1");
        Assert.Equal(Mode.Move, p.mode);
        p.WalkTo("controlPanel").Do("confirm");
        Assert.Equal(Mode.Action, p.mode);
        Assert.Equal("topmenu", p.scene.menu.currentMenu.menu);
        // Selections count from 0: after up the selection is 1, and hovering menu03, the third
        // entry, makes it 2 and marks that entry [red] on screen.
        p.Do("up");
        Assert.Equal(1, p.scene.menu.currentSelect);
        p.Do("hover menu03");
        Assert.Equal(2, p.scene.menu.currentSelect);
        Assert.Contains("menu03 [red]", p.Screen);
        p.Do("click leftMouse");
        Assert.Equal("topmenu", p.scene.menu.currentMenu.menu);
        p.Do("cancel", "wait 1");
        Assert.Equal(Mode.Move, p.mode);
        Assert.DoesNotContain("menu01", p.Screen);
    }

    [Fact]
    public void TalksAdvanceAndOpenRepliesOnTheSecondReading()
    {
        p.Wake().WalkTo("window").Do("confirm");
        Assert.Equal(Mode.Talk, p.mode);
        Talks talk = p.scene.menu.currentTalk;
        Assert.Equal("window3flook_0", talk.talk);
        Assert.Equal(2, p.scene.menu.totalSelection);
        p.Do("confirm");
        Assert.Equal(1, p.scene.menu.currentSelect);
        p.Do("confirm", "wait 1");
        Assert.Equal(Mode.Move, p.mode);
        Assert.True(talk.alreay);
        // Physics2D.Step sends OnTriggerEnter2D only when an overlap begins, not while it lasts;
        // this reading follows a trip to the control panel and back, and with alreay set it starts
        // at entry 2 and shows talkList[2].
        p.WalkTo("controlPanel").WalkTo("window").Do("confirm");
        Assert.Equal(2, p.scene.menu.currentSelect);
        Assert.Contains(talk.talkList[2].text, p.Screen);
        p.Do("cancel", "wait 1");
        Assert.Equal(Mode.Move, p.mode);
    }

    [Fact]
    public void MouseAreasWorkOverTheShipsTriggersAndTheAlien()
    {
        p.Wake().Do("click leftMouse 1");
        Assert.True(p.scene.alien.transform.position.x < -2);
        p.WalkTo("controlPanel").Do("click clickMouse");
        Assert.Equal(Mode.Action, p.mode);
        Assert.Equal("topmenu", p.scene.menu.currentMenu.menu);
    }

    [Fact]
    public void TheShipsEndsStopTheAlienOnEveryFloor()
    {
        p.Wake();
        // On each floor from 3 down to 1, the left and right walks must end inside the ship, x
        // between -9 and -7 on the left and between 25 and 27 on the right; Physics2D.Step takes
        // back any x move that makes two solid boxes overlap and zeroes the x velocity.
        for (int floor = 3; floor >= 1; floor--)
        {
            p.Do("left 5");
            Assert.InRange(p.scene.alien.transform.position.x, -9f, -7f);
            p.Do("right 5");
            Assert.InRange(p.scene.alien.transform.position.x, 25f, 27f);
            if (floor > 1) p.Ride(floor, floor - 1);
        }
        Assert.Equal(-32f, p.scene.alien.transform.position.y, 2);
    }

    [Fact]
    public void TheCaptiveOutsideWaitsWhileTheWindowIsOutOfView()
    {
        p.Wake().Catch(3).WalkTo("tool3menu");
        // The captive is put into space directly and the wait is spent on floor 2; back on floor 3
        // the out-window animator must still be at space_3, and its menu opens her ending talk.
        p.scene.outWindow.setGirlIntoSpace(p.Girl(3));
        p.Ride(3, 2).Do("wait 10").Ride(2, 3).WalkTo("outWindowMenu").Do("confirm");
        Assert.Equal("space_3", p.scene.outWindow.GetComponent<Animator>().stateName);
        Assert.Equal(Mode.Talk, p.mode);
        Assert.StartsWith("endgirlinspace", p.scene.menu.currentTalk.talk);
    }

    [Fact]
    public void MainLiftGoesFromEachFloorToTheOtherTwo()
    {
        p.Wake();
        // Each tuple is (from, to, expected y); y depends only on the destination, -2 for floor 3,
        // -17 for floor 2 and -32 for floor 1, 15 apart, and all six ordered pairs of different
        // floors are ridden.
        foreach (var (from, to, y) in new[] { (3, 2, -17f), (2, 1, -32f), (1, 3, -2f), (3, 1, -32f), (1, 2, -17f), (2, 3, -2f) })
        {
            p.Ride(from, to);
            Assert.Equal(y, p.scene.alien.transform.position.y, 2);
            Assert.Equal(Mode.Move, p.mode);
        }
    }

    [Fact]
    public void FastLiftGoesDownAndUp()
    {
        p.Wake().Ride(3, 2).Pick("fast2", 0).Do("wait 4");
        // The fast lift stops 0.02 below the main lift's heights, -32.02 on floor 1 and -17.02 on
        // floor 2, and two-place precision tells these apart.
        Assert.Equal(-32.02f, p.scene.alien.transform.position.y, 2);
        Assert.Equal(Mode.Move, p.mode);
        p.Pick("fast1", 0).Do("wait 4");
        Assert.Equal(-17.02f, p.scene.alien.transform.position.y, 2);
    }

    [Fact]
    public void CatchPutsTheGirlInHerCell()
    {
        p.Wake().Pick("controlPanel", 0).Do("confirm", "confirm");
        // After the two confirms currentGirl is girl 3, yet girl 1 is the one who ends up in the
        // UFO, in cell 1 at actProcess 1 with a cell menu tagged menu_obj.
        Assert.Equal(3, p.scene.menu.currentGirl.id);
        p.Do("confirm", "click menu02", "wait 3");
        Assert.Equal(Mode.Anim, p.mode);
        Assert.Equal("catch_1", p.control.currentMovie.name);
        p.Do("confirm");
        Assert.Contains("moviePlay catch_1", p.Screen);
        p.Do("confirm", "confirm", "confirm", "confirm", "wait 2");
        Assert.Equal(Mode.Move, p.mode);
        Girl g = p.Girl(1);
        Assert.True(g.inUFO);
        Assert.Equal(1, g.actProcess);
        Assert.Same(g, p.control.cells[1].girlInCell);
        Assert.Equal("menu_obj", p.control.cells[1].girlMenu.tag);
        p.Pick("controlPanel", 0).Do("click menu02", "wait 1");
        Assert.Equal(Mode.Action, p.mode);
        Assert.Single(p.control.allGirls);
    }

    [Fact]
    public void StatusShowsTheCaptivesStats()
    {
        p.Wake().Catch(2).Ride(3, 2).Tool(2, 0, "tool2").Pick("cell2menu", 1);
        Girl g = p.Girl(2);
        Assert.Equal("status", p.scene.menu.currentMenu.menu);
        string screen = p.Screen;
        Assert.Contains(g.name + " 年齢: " + g.age, screen);
        Assert.Contains(p.scene.datas.getStatus(2), screen);
        p.Do("confirm", "wait 1");
        Assert.Equal("girlmenu", p.scene.menu.currentMenu.menu);
    }

    [Fact]
    public void CaptiveTalksFollowHerProgress()
    {
        p.Wake().Catch(1).Catch(3).Ride(3, 2).Tool(1, 0, "tool2");
        p.Talk("cell1menu", 6);
        Assert.True(p.scene.datas.getTalkIs("f1girl_1_2_0").alreay);
        p.Devoted(3);
        Assert.Equal(5, p.Girl(3).actProcess);
        Assert.True(p.scene.datas.getTalkIs("f1girl_3_4_0").alreay);
        Assert.Equal(1, p.scene.spacebg.currentSpace);
    }

    [Fact]
    public void ToolsChangeTheCaptiveAndReturnHer()
    {
        p.Wake().Catch(1).Catch(2).Ride(3, 2).Pick("cell1menu", 0).Do("wait 5");
        // An emptied cell is checked through its girlInCell's fields rather than by null: here its
        // name is null, and at other checks its id is 0.
        Assert.Null(p.control.cells[1].girlInCell.name);
        Assert.Same(p.Girl(1), p.scene.tool2.girlInTool);
        p.Pick("cell2menu", 0);
        Assert.Equal("canttools", p.scene.menu.currentTalk.talk);
        p.Do("confirm", "wait 1", "cancel", "wait 1");
        p.Pick("tool2girl", 1).Do("wait 3").Pick("tool2girl", 1).Do("wait 4");
        Girl g = p.Girl(1);
        Assert.Equal(2, g.actProcess);
        Assert.Same(g, p.control.cells[1].girlInCell);
        // Worked stats for girl 1 by the second argument of Tool: tool2 at 2 gives noLimbs and
        // health 1, at 3 clears noLimbs; tool1 at 4 gives health 7 and happy 6, at 5 actProcess 6,
        // health 1 and happy 0, with her back in cell 1.
        p.Tool(1, 2, "tool2");
        Assert.True(g.noLimbs);
        Assert.Equal(1, g.health);
        p.Tool(1, 3, "tool2");
        Assert.False(g.noLimbs);
        p.Tool(1, 4, "tool1");
        Assert.Equal((7, 6), (g.health, g.happy));
        p.Tool(1, 5, "tool1");
        Assert.Equal((6, 1, 0), (g.actProcess, g.health, g.happy));
        Assert.Same(g, p.control.cells[1].girlInCell);
    }

    [Fact]
    public void EndingsOnBedInKitchenAndOutOfTheWindow()
    {
        p.Wake().Catch(1).Catch(2).Catch(3).Ride(3, 2).Devoted(1).Devoted(2).Devoted(3);
        p.Pick("cell1menu", 7).Pick("cell2menu", 7).Do("wait 5").Ride(2, 1);
        foreach (string station in new[] { "bedmenu", "cookmenu" })
        {
            p.Talk(station, 0).Do("wait 7");
            Assert.Equal(Mode.Talk, p.mode);
            p.Talk(station).Do("wait 3");
        }
        // Girl 1 comes back to cell 1 at actProcess 6, while girl 2 no longer lives and cell 2
        // holds id 0.
        Assert.Equal(6, p.Girl(1).actProcess);
        Assert.Same(p.Girl(1), p.control.cells[1].girlInCell);
        Assert.False(p.Girl(2).live);
        Assert.Equal(0, p.control.cells[2].girlInCell.id);
        p.Talk("eatMenu");
        Assert.True(p.scene.datas.getTalkIs("eatenlook").alreay);
        p.Ride(1, 2).Pick("cell3menu", 7).Do("wait 5");
        Assert.Equal(1, p.scene.spacebg.currentSpace);
        p.Ride(2, 3).Pick("tool3girl", 1).Do("wait 3").Pick("tool3girl", 1).Do("wait 3");
        Assert.Equal("space_3", p.scene.outWindow.GetComponent<Animator>().stateName);
        p.Talk("outWindowMenu");
        Assert.True(p.scene.datas.getTalkIs("endgirlinspace_3_1").alreay);
        p.Do("wait 6");
        Assert.Same(p.Girl(3), p.control.cells[3].girlInCell);
        Assert.Equal(18, p.control.endSpace);
        // After these endings the window gives window3flook_1, where a fresh game gives
        // window3flook_0.
        p.Talk("window");
        Assert.True(p.scene.datas.getTalkIs("window3flook_1").alreay);
        Assert.Empty(UnityEngine.Debug.exceptions);
    }

    [Fact]
    public void SaveAndLoadBringBackCaptivesAndLanguage()
    {
        p.Wake().Do("info", "wait 1", "click enMouse", "cancel", "wait 2");
        // Picks 2,0,k and 2,1,k save to and load from slot k, stored as sv{k+1}.txt under
        // Application.dataPath: the slot-1 save must create sv2.txt, and the bad data below is
        // written to sv1.txt and loaded as slot 0.
        p.Catch(1).Pick("controlPanel", 2, 0, 0).Do("wait 1");
        p.Catch(2).Pick("controlPanel", 2, 0, 1).Do("wait 1");
        Assert.True(File.Exists(Path.Combine(Application.dataPath, "sv2.txt")));
        p.Do("info", "wait 1", "click jpMouse", "cancel", "wait 2");
        // Slot 0 was saved in English with girl 1 alone; after switching to Japanese, loading it
        // first shows passBG on screen, and after the wait lang is 2 again and cell 2 is empty.
        p.Pick("controlPanel", 2, 1, 0).Do("wait 1");
        Assert.Contains("colorbg passBG", p.Screen);
        p.Do("wait 3");
        Assert.Equal(2, p.control.lang);
        Assert.Equal(new[] { 1 }, p.control.allGirls.Select(g => g.id));
        Assert.Equal(0, p.control.cells[2].girlInCell.id);
        p.Pick("controlPanel", 2, 1, 1).Do("wait 4");
        Assert.Equal(new[] { 1, 2 }, p.control.allGirls.Select(g => g.id));
        Assert.Equal("Nana", p.control.cells[2].girlInCell.name);
        // A damaged slot, or one holding another kind of data, loads nothing and can be saved over.
        var other = new MemoryStream();
        // One bad input is three bytes that form no BinaryFormatter stream; the other is a valid
        // stream holding a Talking object rather than save data.
        new BinaryFormatter().Serialize(other, new Talking());
        foreach (byte[] bad in new[] { new byte[] { 1, 2, 3 }, other.ToArray() })
        {
            File.WriteAllBytes(Path.Combine(Application.dataPath, "sv1.txt"), bad);
            p.Pick("controlPanel", 2, 1, 0).Do("wait 1");
            // Each failed load must end in Move mode with allGirls still 1 and 2, and the save to
            // slot 0 that follows must end in Move too.
            Assert.Equal(Mode.Move, p.mode);
            Assert.Equal(new[] { 1, 2 }, p.control.allGirls.Select(g => g.id));
            p.Pick("controlPanel", 2, 0, 0).Do("wait 1");
            Assert.Equal(Mode.Move, p.mode);
        }
        Assert.Empty(UnityEngine.Debug.exceptions);
    }

    [Fact]
    public void ProgressTalkFromTheControlPanel()
    {
        p.Wake().Pick("controlPanel", 1);
        Assert.Equal("showprocess_1", p.scene.menu.currentTalk.talk);
        p.Catch(1).Pick("controlPanel", 1);
        Assert.Equal("showprocess_2", p.scene.menu.currentTalk.talk);
    }

    [Fact]
    public void LookingOutOfTheWindow()
    {
        p.Wake().Talk("window");
        Assert.True(p.scene.datas.getTalkIs("window3flook_0").alreay);
        Assert.Equal(Mode.Move, p.mode);
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        p.Wake().Pick("controlPanel", 2, 2);
        // Application.Quit only sets quitRequested here, so the process keeps running and the test
        // can read the flag.
        Assert.True(Application.quitRequested);
    }
}
