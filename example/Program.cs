/*
 * Runs the game from standard input. A background thread queues typed lines, and whenever no
 * command is waiting the main loop steps one frame of Frame seconds, so game time stays paced to
 * the wall clock through Step. Each recognised command turns into input for one frame or a run of
 * frames, and then Screen prints the active scene. The loop ends on quit, at end of input or when
 * Engine.Quitting is set, and OnApplicationQuit is then broadcast.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Does Unity's part: loads the first scene, runs frames at the pace of the wall clock, turns typed
/// commands into the mouse and the window, and prints what the screen shows after each command.
/// </summary>
public static class Program
{
    /// <summary>
    /// Game seconds per frame; every command and every idle pass of the loop advances time by whole
    /// multiples of it.
    /// </summary>
    const float Frame = 0.02f;
    static readonly Stopwatch clock = Stopwatch.StartNew();
    /// <summary>
    /// Game time stepped so far, in seconds; Step compares it with clock so frames never run ahead
    /// of the wall clock.
    /// </summary>
    static double stepped;

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("MenuScene");
        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            // Reading on a background thread keeps the main loop from blocking on input; end of
            // input queues quit, which ends the loop just like a typed quit.
            for (string line; (line = Console.ReadLine()) != null;) commands.Add(line);
            commands.Add("quit");
        }) { IsBackground = true }.Start();

        // LoadScene only marks MenuScene as pending; this first frame ends by building it and
        // sending Awake and OnEnable, so the first screen already shows the menu, while Start
        // waits for the next frame.
        Step(() => Engine.Step(Frame));
        Console.WriteLine(Screen());
        while (!Engine.Quitting)
        {
            // With no command waiting, the game keeps running one paced frame per pass.
            if (!commands.TryTake(out var line)) { Step(() => Engine.Step(Frame)); continue; }
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            float x = 0, y = 0;
            // Invariant culture, so 1.5 parses the same whatever the machine's locale.
            bool Number(int i, out float value) => float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            // A click with a missing or non-numeric coordinate falls through to the error branch.
            // A refused press prints its reason and still steps one frame, so time moves as for an
            // accepted press. wait steps whole frames until stepped reaches the target: wait 0.05
            // runs 3 frames (0.06 s), and wait 0 runs none but still prints the screen. pause and
            // resume run no frame.
            if (words[0] == "click" && words.Length == 3 && Number(1, out x) && Number(2, out y))
                Step(() => Engine.Click(x, y, Frame));
            else if (words[0] == "press" && words.Length == 2)
                Step(() => { var refused = Engine.Press(words[1], Frame); if (refused != null) { Console.WriteLine("refused: " + refused); Engine.Step(Frame); } });
            else if (words[0] == "wait" && words.Length == 2 && Number(1, out var seconds) && seconds >= 0)
                for (var end = stepped + seconds; stepped < end - 1e-9 && !Engine.Quitting;) Step(() => Engine.Step(Frame));
            else if (words.Length == 1 && (words[0] == "pause" || words[0] == "resume"))
                Engine.Broadcast("OnApplicationPause", words[0] == "pause");
            else if (words.Length == 1 && words[0] == "quit")
                break;
            else
            {
                // A rejected line runs no frame and prints no screen.
                Console.WriteLine("unknown or malformed command: " + line);
                continue;
            }
            // Printed after every accepted command, including pause and resume.
            Console.WriteLine(Screen());
        }
        // Reached on quit, at end of input or after Application.Quit; the broadcast goes to the
        // behaviours of whatever scene is still loaded.
        Engine.Broadcast("OnApplicationQuit");
        Console.WriteLine("The game has quit.");
    }

    /// <summary>One frame, once the wall clock has caught up with the game's time.</summary>
    static void Step(Action frame)
    {
        // Positive when game time is ahead of the wall clock. When frames fall behind, no sleep
        // happens and they run back to back until they catch up.
        var ahead = stepped - clock.Elapsed.TotalSeconds;
        if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
        frame();
        stepped += Frame;
    }

    /// <summary>
    /// True when the object or any ancestor has a CanvasGroup at alpha 0, which is how Scenes hides
    /// a menu.
    /// </summary>
    static bool Hidden(Transform t)
    {
        for (; t != null; t = t.parent)
            if (t.GetComponent<CanvasGroup>() is CanvasGroup g && g.alpha == 0) return true;
        return false;
    }

    /// <summary>What the screen shows now, and the sounds played since the last time.</summary>
    public static string Screen()
    {
        // Engine.Objects yields only active objects. Hidden ones are dropped from labels, images
        // and buttons, but a mesh under a hidden group still appears under Shown.
        var shown = Engine.Objects().ToList();
        var ui = shown.Where(g => !Hidden(g.transform)).ToList();
        var lines = new System.Collections.Generic.List<string> { $"== {SceneManager.GetActiveScene().name}, {Time.time:0.00} s" };
        foreach (var g in ui)
        {
            if (g.GetComponent<Text>() is Text t && t.enabled) lines.Add($"{g.name}: {t.text.Replace("\n", " / ")}");
            if (g.GetComponent<Image>() is Image i && i.enabled) lines.Add($"{g.name}: image {i.sprite?.name ?? "-"}, fill {i.fillAmount:0.00}");
        }
        lines.Add("Buttons: " + string.Join(", ", ui.Where(g => g.GetComponent<Button>() != null).Select(g => g.name)));
        lines.Add("Shown: " + string.Join(", ", shown.Where(g => g.GetComponent<MeshRenderer>() is MeshRenderer r && r.enabled)
            .Select(g => FormattableString.Invariant($"{g.name} ({g.transform.position.x:0.#}, {g.transform.position.y:0.#})"))));
        var camera = Camera.main;
        if (camera != null)
        {
            // An effect is named only while its component is enabled; with neither enabled, the
            // line ends in none.
            var effects = new Behaviour[] { camera.GetComponent<Antialiasing>(), camera.GetComponent<BloomOptimized>() };
            lines.Add($"Sky: {RenderSettings.skybox.GetColor("_Tint")}; effects: "
                + string.Join(", ", effects.Where(e => e != null && e.enabled).Select(e => e.GetType().Name).DefaultIfEmpty("none")));
        }
        // Clearing the shared list makes each screen report only the sounds played since the
        // previous print.
        lines.Add("Sounds: " + string.Join(", ", AudioSource.played.Select(p => $"{p.clip} ({p.volume:0.##})")));
        AudioSource.played.Clear();
        return string.Join(Environment.NewLine, lines);
    }
}
