using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the scene as the host does and plays it with typed commands.</summary>
public class Player
{
    public readonly GameScene scene;
    public Total_gameControl control => scene.control;
    public Total_keysCheck.ObjTypes mode => scene.keys.currentObjType;

    public Player()
    {
        string saves = Path.Combine(Path.GetTempPath(), "ufo-tests");
        if (Directory.Exists(saves)) Directory.Delete(saves, true);
        scene = GameScene.Build(Path.Combine(AppContext.BaseDirectory, "data"), saves);
        PlayerLoop.RunFrame();
    }

    public Player Do(params string[] commands)
    {
        foreach (string c in commands) Assert.True(scene.Command(c), c);
        return this;
    }

    public Player Wake() => Do("confirm", "wait 6");

    public obj_activeMenu Find(string name) => PlayerLoop.objects.First(o => o.name == name).GetComponent<obj_activeMenu>();

    /// <summary>Holds left or right until the object's alert plays, then lets go.</summary>
    public Player WalkTo(string name)
    {
        obj_activeMenu target = Find(name);
        for (int i = 0; i < 600 && !(scene.alien.isOnActiveObj && scene.alien.activeObj == target); i++)
        {
            Input.SetAxis("Horizontal", target.transform.position.x > scene.alien.transform.position.x ? 1 : -1);
            PlayerLoop.RunFrame();
        }
        Input.SetAxis("Horizontal", 0);
        PlayerLoop.RunFrame();
        Assert.True(target.isAlertShowed, "alert of " + name);
        return this;
    }

    /// <summary>Opens the object's menu and picks the option at index with up presses.</summary>
    public Player Pick(string name, params int[] options)
    {
        WalkTo(name).Do("confirm");
        foreach (int o in options)
        {
            while (scene.menu.currentSelect != o) Do("up");
            Do("confirm");
        }
        return this;
    }

    /// <summary>The main lift: each floor's menu lists the other two floors, higher first.</summary>
    public Player Ride(int from, int to) => Pick("lift" + from, Array.IndexOf(new[] { 3, 2, 1 }.Where(f => f != from).ToArray(), to)).Do("wait 3");

    public Girl Girl(int id) => control.allGirls.First(g => g.id == id);

    /// <summary>From floor 3: the catch list, next until girl id, catch, then the movie to its end.</summary>
    public Player Catch(int id)
    {
        Pick("controlPanel", 0);
        for (int k = 1; k < id; k++) Do("confirm");
        return Do("click menu02", "wait 3", "confirm", "confirm", "confirm", "confirm", "confirm", "wait 2");
    }

    /// <summary>Sends the captive to a tool with the girl menu option and steps her through it.</summary>
    public Player Tool(int id, int option, string tool) =>
        Pick("cell" + id + "menu", option).Do("wait 5").Pick(tool + "girl", 1).Do("wait 3").Pick(tool + "girl", 1).Do("wait 4");

    /// <summary>Opens a talk and reads it to its end.</summary>
    public Player Talk(string name, params int[] options)
    {
        Pick(name, options);
        while (mode == Total_keysCheck.ObjTypes.Talk) Do("confirm");
        return Do("wait 1");
    }

    /// <summary>On floor 2, brings captive id to progress 5: reform, repair, three talks.</summary>
    public Player Devoted(int id)
    {
        Tool(id, 0, "tool2").Tool(id, 4, "tool1");
        for (int t = 0; t < 3; t++) Talk("cell" + id + "menu", 6);
        return this;
    }

    public string Screen => scene.Screen();
}
