using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the scene as the host does and plays it with typed commands.</summary>
public class Player
{
    public readonly GameScene s;
    public Total_gameControl control => s.control;
    public Total_keysCheck.ObjTypes mode => s.keys.currentObjType;

    public Player()
    {
        string saves = Path.Combine(Path.GetTempPath(), "ufo-tests");
        if (Directory.Exists(saves)) Directory.Delete(saves, true);
        s = GameScene.Build(Path.Combine(AppContext.BaseDirectory, "data"), saves);
        PlayerLoop.RunFrame();
    }

    public Player Do(params string[] commands)
    {
        foreach (string c in commands) Assert.True(s.Command(c), c);
        return this;
    }

    public Player Wake() => Do("confirm", "wait 4");

    public obj_activeMenu Find(string name) => PlayerLoop.objects.First(o => o.name == name).GetComponent<obj_activeMenu>();

    /// <summary>Holds left or right until the object's alert plays, then lets go.</summary>
    public Player WalkTo(string name)
    {
        obj_activeMenu target = Find(name);
        for (int i = 0; i < 600 && !(s.alien.isOnActiveObj && s.alien.activeObj == target); i++)
        {
            Input.SetAxis("Horizontal", target.transform.position.x > s.alien.transform.position.x ? 1 : -1);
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
            while (s.menu.currentSelect != o) Do("up");
            Do("confirm");
        }
        return this;
    }

    /// <summary>The main lift: each floor's menu lists the other two floors, higher first.</summary>
    public Player Ride(int from, int to) => Pick("lift" + from, Array.IndexOf(new[] { 3, 2, 1 }.Where(f => f != from).ToArray(), to)).Do("wait 3");

    public string Screen => s.Screen();
}
