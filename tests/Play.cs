using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scenes that example/ builds through the stand-in's frames and input, as a player would,
/// with save files in a temporary folder and the static fields reset.
/// </summary>
public abstract class Play : IDisposable
{
    protected const float Frame = 0.05f;
    protected readonly string data = Directory.CreateTempSubdirectory().FullName;

    protected Play()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        BaseMenuUI.callmenu = false;
        StaticBase.difficulty = 0;
        StaticBase.diffswith = false;
        Engine.Quitting = false;
        Scenes.Register();
    }

    public void Dispose() => Directory.Delete(data, true);

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step(Frame);
        Engine.Step(Frame);
        AudioSource.played.Clear();
    }

    protected static void Wait(double seconds)
    {
        for (double t = 0; t < seconds - 1e-6; t += Frame) Engine.Step(Frame);
    }

    protected static void Press(string name) => Assert.Null(Engine.Press(name, Frame));

    /// <summary>A click, the frame after it that resolves the selection, and one that shows it.</summary>
    protected static void Click(GameObject target)
    {
        Engine.Click(target.transform.position.x, target.transform.position.y, Frame);
        Wait(2 * Frame);
    }

    protected static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    protected static BaseMechanick Game => GameObject.Find("Main Camera").GetComponent<BaseMechanick>();
    protected static bool Shown(GameObject g) => g.GetComponent<MeshRenderer>().enabled;
    protected static List<string> Played => AudioSource.played.Select(p => p.clip).ToList();

    protected static List<GameObject> Stones
    {
        get
        {
            var stones = GameObject.Find("Stones").transform;
            return Enumerable.Range(0, stones.childCount).Select(i => stones.GetChild(i).gameObject).ToList();
        }
    }

    /// <summary>Starts a game from the start screen and waits for GO.</summary>
    protected static void StartPlaying(bool hard = false)
    {
        Load("GameScene");
        if (hard) Press("Difficulty");
        Press("Play");
        Wait(6.2);
    }

    /// <summary>Clicks both stones of a name, the selected one first.</summary>
    protected static void Match(string name)
    {
        foreach (var stone in Stones.Where(s => s.name == name).OrderBy(s => s == Game.selectA ? 0 : 1).ToList()) Click(stone);
    }

    /// <summary>Drops the named bonus where the chest drops its own.</summary>
    protected static GameObject Drop(string name)
    {
        var chest = Game.GetComponent<StartGame>().diffSpawn[0].GetComponent<BaseSpawn>().bonusActive;
        return UnityEngine.Object.Instantiate(chest.GetComponent<ChestBones>().itemSpawn.First(b => b.name == name), new Vector3(12, 0, 0), Quaternion.identity);
    }

    protected static IEnumerable<string> StoneNames => Stones.Select(s => s.name).Where(n => n.StartsWith("stone_")).Distinct().ToList();
}
