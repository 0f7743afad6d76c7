/*
 * Registers code builders for the menu and game scenes with SceneManager, which runs one when a
 * load takes effect at the end of a frame. While a builder runs, SetActive triggers no activation,
 * so every object is made and every field is wired before any Awake. Once the build ends, active
 * roots are activated. The game builder makes the camera and its behaviours, UI groups and menu
 * buttons, map sections, stone and bonus prefabs, a chest and two spawners, then fills the fields
 * of BaseMechanick, StartGame and LevelControl. Every object and component goes through Make and
 * Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds the game's two scenes in code, as Unity would load them from scene files (shared/scenes.md).
/// Art is a blank placeholder: a sprite, clip or mesh is a named object with nothing in it.
/// </summary>
public static class Scenes
{
    /// <summary>The bonus names that HelpMenu knows.</summary>
    public static readonly string[] Bonuses =
    {
        "bonus_1", "bonus_1A", "bonus_1B", "bonus_2", "bonus_2A", "bonus_3", "bonus_3A", "bonus_4", "bonus_4A",
        "bonus_4B", "bonus_5", "bonus_6", "bonus_7", "bonus_7A", "bonus_7B", "bonus_8", "bonus_8A",
    };

    /// <summary>
    /// Turned into AudioClips in this order, so each sound's position here is its index in
    /// mechanick.sound.
    /// </summary>
    static readonly string[] Sounds =
    {
        "stone", "minute", "tick", "game over", "pair", "spare", "level or quest done", "ready", "go", "reveal",
        "hide", "bonus", "bonus taken", "new quest",
    };

    public static void Register()
    {
        // Only stores the builders; nothing is built until a LoadScene takes effect.
        SceneManager.Register("MenuScene", BuildMenu);
        SceneManager.Register("GameScene", BuildGame);
    }

    /// <summary>
    /// The parent is set before the position, so x and y are world coordinates. A prefab never
    /// joins the scene roots. SetActive(false) is the only call here that changes anything, since a
    /// new object starts active.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true, bool prefab = false)
    {
        var g = new GameObject(name, prefab);
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.position = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// set runs right after AddComponent, and because activation waits for the end of the build,
    /// fields are in place before the component's Awake.
    /// </summary>
    static T Add<T>(GameObject g, Action<T> set = null) where T : Component, new()
    {
        var c = g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    static GameObject Camera()
    {
        // The MainCamera tag lets Camera.main find it. At z -10, every ray from ScreenPointToRay
        // starts in front of the models at z 0, which Physics.Raycast requires.
        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        Add<Camera>(camera);
        // A separate root; its Awake sets EventSystem.current when the scene is activated.
        Add<EventSystem>(Make("EventSystem"));
        return camera;
    }

    static Text Label(string name, GameObject parent, string text = "") => Add<Text>(Make(name, parent), t => t.text = text);

    /// <summary>
    /// A hidden group at alpha 0 makes Program.Hidden drop the whole subtree from the screen, and
    /// with interactable and blocksRaycasts off, Engine.Press refuses every button under it.
    /// </summary>
    static CanvasGroup Group(GameObject g, bool shown) => Add<CanvasGroup>(g, c =>
    {
        c.alpha = shown ? 1 : 0;
        c.interactable = c.blocksRaycasts = shown;
    });

    /// <summary>
    /// A UI button whose BaseMenuUI carries the given setButton code; set can fill more fields
    /// before activation.
    /// </summary>
    static GameObject MenuButton(string name, GameObject parent, int setButton, Action<BaseMenuUI> set = null, bool active = true)
    {
        var g = Make(name, parent, active: active);
        Add<Button>(g);
        Add<BaseMenuUI>(g, b => { b.setButton = setButton; set?.Invoke(b); });
        return g;
    }

    /// <summary>
    /// The image starts on the first sprite, and BaseButton gets the same Sprite objects; at least
    /// one sprite name is needed, or s[0] throws.
    /// </summary>
    static void Toggle(string name, GameObject parent, int setButton, GameObject mapcontrol, params string[] sprites)
    {
        var g = Make(name, parent);
        var s = sprites.Select(n => new Sprite(n)).ToArray();
        Add<Image>(g, i => i.sprite = s[0]);
        Add<Button>(g);
        Add<BaseButton>(g, b => { b.setButton = setButton; b.mapcontrol = mapcontrol; b.sprites = s; });
    }

    static void BuildMenu()
    {
        // The menu scene's only behaviour sits on its camera.
        Add<BaseLoadScene>(Camera());
        var start = Make("Start");
        Add<Button>(start);
        Label("StartLabel", start, "Start");
    }

    static void BuildGame()
    {
        var camera = Camera();
        var source = Add<AudioSource>(camera);
        var mechanick = Add<BaseMechanick>(camera);
        var startGame = Add<StartGame>(camera);
        var levelControl = Add<LevelControl>(camera);
        Add<Antialiasing>(camera);
        Add<BloomOptimized>(camera);

        // GameUI, Menu and MainMenu start inactive and are the objects handed to startGame.start
        // below.
        var gameUI = Make("GameUI", active: false);
        Group(gameUI, true);
        // A null parent makes Menu a scene root.
        var menu = MenuButton("Menu", null, 0, active: false);
        var mainMenu = Make("MainMenu", active: false);
        // Even once active, MainMenu stays hidden, and its buttons are refused, until its group
        // changes.
        Group(mainMenu, false);
        MenuButton("NewGame", mainMenu, 1);
        MenuButton("Quit", mainMenu, 2);
        MenuButton("Restart", mainMenu, 4);

        var startMenu = Make("StartMenu");
        var startUI = Make("StartUI");
        Label("Title", startUI, "Memory stones");
        var logObject = Make("LogObject");
        Add<Text>(logObject);
        Add<BaseTime>(logObject);

        var helpMenu = Make("HelpMenu");
        Group(helpMenu, false);
        var helpText = Label("HelpText", helpMenu);
        MenuButton("HelpExit", helpMenu, 7);
        // Inactive, so the 17 bonus models under it are neither shown nor hit. Six go in each row,
        // 2 units apart: bonus_8A, index 16, sits at (8, 4).
        var helpObjects = Make("HelpObjects", active: false);
        Add<HelpMenu>(helpObjects, h => h.textHelp = helpText);
        for (int i = 0; i < Bonuses.Length; i++) Model(Make(Bonuses[i], helpObjects, 2 * (i % 6), 2 * (i / 6)));

        MenuButton("Play", startMenu, 3);
        // The button's label starts empty.
        Label("DifficultyLabel", MenuButton("Difficulty", startMenu, 5));
        MenuButton("Help", startMenu, 6, b => b.helpObject = helpObjects);

        var map = Make("Map");
        // Three sections under Map, in the order later handed to levelControl.mapcontrol.
        var sections = new[] { "Map1", "Map2", "Map3" }.Select(n => Make(n, map)).ToArray();
        Platform(sections[0], 1, p => { p.YY = true; p.LRM = true; });
        Platform(sections[1], 2, p => { p.XX = true; p.AXZ = true; });
        Platform(sections[2], 3, p => { p.ZZ = true; p.AXY = true; p.UPM = true; });
        Toggle("Sound", mainMenu, 0, null, "sound_on", "sound_off");
        // Only the map toggle gets a mapcontrol object; the other two get null.
        Toggle("MapToggle", mainMenu, 1, map, "map_on", "map_off");
        Toggle("Effects", mainMenu, 2, null, "fx_both", "fx_none", "fx_antialiasing", "fx_bloom");

        // An empty root whose name is the one given to both spawners' nameObject.
        Make("Stones");
        // Effects are prefabs, so they stay outside the scene until instantiated.
        GameObject Effect(string name) => Make(name, prefab: true);
        var partHide = Effect("PartHide");
        var bonusEffect = Effect("BonusEffect");
        // Nine stone prefabs, stone_0 to stone_8, all sharing the one PartHide prefab.
        var stones = Enumerable.Range(0, 9).Select(i => Stone(i, partHide)).ToArray();
        // One prefab per bonus name, in Bonuses order, so bonuses[0] is bonus_1 and bonuses[10] is
        // bonus_5.
        var bonuses = Bonuses.Select(n => Bonus(n, bonusEffect)).ToArray();

        // Starts inactive at x 12. Each time it is activated, AnimationEvents sends
        // SetAnimationSpawn 1 s later and SetAnimationDestroy 2 s later.
        var chest = Make("Chest", x: 12, active: false);
        Add<MeshRenderer>(chest);
        Add<ChestBones>(chest, c => { c.effect = Effect("ChestEffect"); c.itemSpawn = bonuses; });
        Add<AnimationEvents>(chest, a =>
        {
            a.events.Add((1, nameof(ChestBones.SetAnimationSpawn)));
            a.events.Add((2, nameof(ChestBones.SetAnimationDestroy)));
        });
        // Normal uses the first five stones twice plus bonus_1 (11 items, Point1 to Point10); hard
        // uses all nine twice plus bonus_5 (19 items, Point1 to Point18).
        var spawnNormal = Spawner("SpawnNormal", chest, stones.Take(5), bonuses[0]);
        var spawnHard = Spawner("SpawnHard", chest, stones, bonuses[10]);

        source.volume = 1;
        // A disabled behaviour still gets Awake at activation, but Start and Update are skipped
        // until it is enabled.
        mechanick.enabled = false;
        mechanick.source = source;
        mechanick.sound = Sounds.Select(n => new AudioClip(n)).ToArray();
        mechanick.partdestr = Effect("PartDestroy");
        Text UI(string name) => Label(name, gameUI);
        mechanick.texscore = UI("Score");
        mechanick.texbest = UI("Best");
        mechanick.texearly = UI("Early");
        mechanick.texall = UI("All");
        mechanick.texlvl = UI("Level");
        mechanick.texgo = UI("Go");
        mechanick.texnext = UI("Next");
        mechanick.textime = UI("Time");
        mechanick.texquest = UI("Quest");
        mechanick.texmess = UI("Message");
        // The two bars start full and empty; the Image stub clamps any fill to between 0 and 1.
        mechanick.line = Add<Image>(Make("Line", gameUI), i => i.fillAmount = 1);
        mechanick.lexp = Add<Image>(Make("Exp", gameUI), i => i.fillAmount = 0);
        mechanick.comb = 1;
        mechanick.quest = -1;
        mechanick.qscr = 5;
        mechanick.qdtim = 10;
        mechanick.opdef = 5;
        mechanick.helpmessdef = 3;
        mechanick.levelscore = 12;
        mechanick.level = 1;
        mechanick.speedtimer = 1;
        mechanick.mintime = 1;
        mechanick.sectime = 20;
        mechanick.secgo = 5;
        mechanick.secover = 4;
        mechanick.stepwait = 0.08f;
        mechanick.maxsteps = 10;

        startGame.baseMechanick = mechanick;
        startGame.start = new[] { gameUI, mainMenu, menu };
        startGame.diffSpawn = new[] { spawnNormal, spawnHard };
        startGame.complete = new[] { startMenu, startUI };
        // Map1, Map2 and Map3, in order.
        levelControl.mapcontrol = sections;
    }

    /// <summary>
    /// A MeshRenderer makes the object appear under Shown on the screen, and a BoxCollider of size
    /// 1 lets a click within 0.5 units of its position hit it.
    /// </summary>
    static void Model(GameObject g)
    {
        Add<MeshRenderer>(g);
        Add<BoxCollider>(g);
    }

    static void Platform(GameObject section, int number, Action<MainPlatforms> set)
    {
        // The section sits at the origin, so the platform stands at world (-6, -4).
        var platform = Make("Platform" + number, section, -6, -4);
        Add<MeshRenderer>(platform);
        Add<MainPlatforms>(platform, p => { p.speed = 30; set(p); });
    }

    /// <summary>A stone prefab: the shell shown, its cover "stone" hidden.</summary>
    static GameObject Stone(int number, GameObject partHide)
    {
        // BaseName is given the name before any copy exists, so an instantiated stone_3(Clone)
        // still carries stone_3. The child cover has a disabled renderer and no collider, so
        // clicks hit only the shell.
        var stone = Make("stone_" + number, prefab: true);
        stone.tag = "Stone";
        Model(stone);
        Add<Swither>(stone, s => { s.sec = 3; s.parthide = partHide; });
        Add<BaseName>(stone, b => b.nameObject = stone.name);
        Add<MeshRenderer>(Make("stone", stone), r => r.enabled = false);
        return stone;
    }

    static GameObject Bonus(string name, GameObject effect)
    {
        var bonus = Make(name, prefab: true);
        bonus.tag = "Bonus";
        Model(bonus);
        // nameObject keeps the name without the (Clone) suffix that Instantiate adds.
        Add<RenameClone>(bonus, r => { r.nameObject = name; r.effect = effect; r.timeDestroy = 5; });
        return bonus;
    }

    /// <summary>Each stone twice and one bonus; the spawner and its points stand on a grid 2 units apart.</summary>
    static GameObject Spawner(string name, GameObject chest, IEnumerable<GameObject> stones, GameObject bonus)
    {
        // Points are made from index 1 upward, so the spawner itself fills the grid's (0, 0) slot:
        // Point1 is at (2, 0), Point5 at (0, 2).
        var items = stones.Concat(stones).Append(bonus).ToArray();
        var spawner = Make(name, active: false);
        for (int i = 1; i < items.Length; i++) Make("Point" + i, spawner, 2 * (i % 5), 2 * (i / 5));
        Add<BaseSpawn>(spawner, s => { s.nameObject = "Stones"; s.bonusActive = chest; s.item = items; });
        return spawner;
    }
}
