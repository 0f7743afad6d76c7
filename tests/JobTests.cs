/*
 * Drives the game scenes as a player would, through the Play helpers: each test loads a scene,
 * presses named buttons, clicks objects at their positions and steps 0.05 s frames. It then checks
 * texts, objects, played clips, fields of the BaseMechanick on the main camera, and the save
 * files. Play's constructor gives every test its own temporary data folder and resets the static
 * menu, difficulty and quit flags before the scene loads. Many expectations rest on figures the
 * game shows here: a board of ten stones, a countdown that the 6.2 s wait in StartPlaying
 * outlasts, a clock starting at 01:20, and a normal first pair worth 2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>One test for each job of shared/jobs.md, in its order.</summary>
public class JobTests : Play
{
    [Fact]
    public void StartLoadsTheGameScene()
    {
        Load("MenuScene");
        Press("Start");
        // Only one frame is stepped after the press, so the switch to GameScene and its Play
        // button must be in place within it.
        Engine.Step(Frame);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Play"));
    }

    [Fact]
    public void PlayStartsTheChosenDifficulty()
    {
        Load("GameScene");
        // Play's constructor sets StaticBase.difficulty to 0, which shows as Normal; a single
        // Difficulty press is expected to turn it to Hard.
        Assert.Equal("Normal", Text("DifficultyLabel"));
        Press("Difficulty");
        Assert.Equal("Hard", Text("DifficultyLabel"));
        Press("Play");
        Assert.Null(GameObject.Find("StartMenu"));
        Assert.NotNull(GameObject.Find("GameUI"));
        Assert.True(Game.enabled);
        // Once play starts, only the spawner of the chosen difficulty is expected to exist.
        Assert.NotNull(GameObject.Find("SpawnHard"));
        Assert.Null(GameObject.Find("SpawnNormal"));
    }

    [Fact]
    public void CountdownEndsInGoAndIgnoresEarlierClicks()
    {
        Load("GameScene");
        Press("Play");
        var texts = new List<string>();
        // 140 frames of 0.05 s cover 7 s, enough for six countdown values, GO! and the cleared
        // text. A value is recorded only when it differs from the last one, so each shown text
        // appears once, in order.
        for (int i = 0; i < 140; i++)
        {
            Engine.Step(Frame);
            if (texts.LastOrDefault() != Text("Go")) texts.Add(Text("Go"));
            // At i == 100 about 5.05 s have passed, still inside the countdown. This click on the
            // single stone shown before the board fills must therefore leave selectA unset.
            if (i == 100) Click(Stones[0]);
        }
        Assert.Equal(new[] { "05", "04", "03", "02", "01", "00" }.Select(n => "Ready! \n" + n).Append("GO!").Append(""), texts);
        Assert.True(Game.selectA == null);
    }

    [Fact]
    public void StonesAreShownCoveredRevealedAndMatched()
    {
        Load("GameScene");
        Press("Play");
        Engine.Step(Frame);
        Assert.Single(Stones);
        // Right after Play one visible stone is on the board. After the 6.2 s wait, ten stones
        // named stone_ are expected, each with its own renderer off while its child named stone
        // still draws.
        Assert.True(Shown(Stones[0]));
        Wait(6.2);
        Assert.Equal(10, Stones.Count(s => s.name.StartsWith("stone_")));
        var first = Stones.First(s => s.name.StartsWith("stone_"));
        Assert.False(Shown(first));
        Assert.True(first.transform.Find("stone").GetComponent<MeshRenderer>().enabled);

        // The first click on a covered stone reveals it and plays the reveal clip; a second click
        // on the same stone makes it selectA.
        Click(first);
        Assert.True(Shown(first));
        Assert.Equal("reveal", Played.Last());
        Click(first);
        Assert.Same(first, Game.selectA);

        var other = Stones.First(s => s.name.StartsWith("stone_") && s.name != first.name);
        // Picking a different stone moves the selection to it, and the first number of the level
        // line reads 9 of 10.
        Click(other);
        Assert.Same(other, Game.selectA);
        Assert.Equal("LVL 1 - 1\n9/10", Text("Level"));

        // Match clicks other first because it is selected, then its twin. The pair leaves the
        // board and scores 2, and the combo is then shown as X2.
        Match(other.name);
        Assert.DoesNotContain(Stones, s => s.name == other.name);
        Assert.Equal("SCORE X2 0000002", Text("Score"));
    }

    [Fact]
    public void EmptyBoardIsRefilledAsANewArea()
    {
        // With more spawn points than items, each item still takes one point, with no error logged.
        var (stderr, errors) = (Console.Error, new StringWriter());
        // Standard error is captured so the extra spawn points can be shown to log nothing.
        Console.SetError(errors);
        Load("GameScene");
        // Eleven children added under the first spawner give it more spawn points than the ten
        // stones it places.
        var spawner = Game.GetComponent<StartGame>().diffSpawn[0].transform;
        for (int i = 0; i < 11; i++)
        {
            var point = new GameObject("Extra" + i);
            // The points lie 2 units apart along y = -6, from x = 0 to x = 20, so no two share a
            // place.
            point.transform.position = new Vector3(2 * i, -6, 0);
            point.transform.parent = spawner;
        }
        Press("Play");
        Wait(6.2);
        Assert.Equal(10, Stones.Count(s => s.name.StartsWith("stone_")));
        var names = StoneNames.ToList();
        Click(Stones.First(s => s.name == names[0]));
        Click(Stones.First(s => s.name == names[1]));
        // Clicking names[0] then names[1] leaves names[1] selected, so its pair is matched first
        // and names[0] last, which empties the board.
        foreach (var name in names.Skip(1).Append(names[0])) Match(name);
        Wait(1);
        // One second after the last pair the board is expected to hold 11 objects, counted as area
        // 2 with the move count back at 10.
        Assert.Equal(11, Stones.Count);
        Assert.Equal(2, Game.area);
        Assert.Equal(10, Game.onsteps);
        // Standard error is restored before the comparison, so the captured text covers only the
        // run above.
        Console.SetError(stderr);
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void LevelUpAddsAMinuteTintsTheSkyAndOpensTheChest()
    {
        StartPlaying();
        // In normal mode three pairs score 2, 4 and 6 as the combo climbs from 1 to 3, 12 in all.
        // The next frame is expected to apply level 2 and raise mintime to 2.
        foreach (var name in StoneNames.Take(3)) Match(name);
        Engine.Step(Frame);
        Assert.Equal(2, Game.level);
        Assert.Equal(2, Game.mintime);
        Assert.Equal(" \nLevel\n2", Text("Next"));
        Assert.NotEqual(Color.red, RenderSettings.skybox.GetColor("_Tint"));
        var chest = GameObject.Find("Chest");
        Assert.NotNull(chest);
        // About a second after the chest appears, a Bonus-tagged object lies at the chest's x. A
        // second later the chest is gone, Map1 is shown and Map2 is not.
        Wait(1.1);
        Assert.Contains(Engine.Objects(), g => g.tag == "Bonus" && g.transform.position.x == chest.transform.position.x);
        Wait(1);
        Assert.Null(GameObject.Find("Chest"));
        Assert.NotNull(GameObject.Find("Map1"));
        Assert.Null(GameObject.Find("Map2"));
    }

    [Fact]
    public void QuestIsDrawnAndRewardedForItsPair()
    {
        StartPlaying();
        // 5.5 s after GO a quest is drawn for one of the stone numbers 0 to 4, with a +6S reward.
        Wait(5.5);
        Assert.InRange(Game.quest, 0, 4);
        Assert.StartsWith("Quest: ", Text("Quest"));
        Assert.EndsWith("+6S", Text("Quest"));
        // The new-quest bonus, taken while a quest is on, draws a quest that its pair then rewards.
        Click(Drop("bonus_7"));
        Wait(2.1);
        Match("stone_" + Game.quest);
        // The quest pair scores 2 at combo 1 and the quest adds 6, giving 8; the quest text is
        // then cleared.
        Assert.Equal(8, Game.score);
        Assert.Equal(" ", Text("Quest"));

        // After a tap restart one quest timer counts, and it holds while the quest is on.
        GameObject.Find("Line").GetComponent<Image>().fillAmount = 0;
        // With the move bar emptied the game ends, and this click on the Stones object is the tap
        // that restarts it.
        Click(GameObject.Find("Stones"));
        // 17.6 s after the tap a quest is on again, and qtim is expected to equal qdtim while it
        // lasts.
        Wait(5.1 + 12.5);
        Assert.InRange(Game.quest, 0, 4);
        Assert.Equal(Game.qdtim, Game.qtim);
    }

    [Fact]
    public void BonusesGiveTheirEffectOrVanish()
    {
        StartPlaying(hard: true);
        // Clearing every pair of the hard board makes a bonus drop 1.1 s later at x = 12, the same
        // place Drop uses.
        foreach (var name in StoneNames) Match(name);
        Wait(1.1);
        Assert.Contains(Engine.Objects(), g => g.tag == "Bonus" && g.transform.position.x == 12);

        // bonus_5 opens every stone and shows a message that is gone within 4.5 s. After 6.5 s
        // more the stones are covered again, the other bonus has vanished and a BonusEffect clone
        // remains.
        Click(Stones.First(s => s.name == "bonus_5"));
        Assert.Equal("All stones are open", Text("Message"));
        Wait(4.5);
        Assert.Equal(" ", Text("Message"));
        Assert.All(Stones, s => Assert.True(Shown(s)));
        Wait(6.5);
        Assert.All(Stones, s => Assert.False(Shown(s)));
        Assert.DoesNotContain(Engine.Objects(), g => g.tag == "Bonus");
        Assert.NotNull(GameObject.Find("BonusEffect(Clone)"));

        // A second bonus_5 taken just before NewGame must not carry over: after the 6 s wait every
        // stone of the new board is covered.
        Click(Drop("bonus_5"));
        Press("Menu");
        Press("NewGame");
        Wait(6);
        Assert.All(Stones.Where(s => s.name.StartsWith("stone_")), s => Assert.False(Shown(s)));
    }

    [Fact]
    public void ClockAndMoveBarEndTheGameAndATapRestartsIt()
    {
        StartPlaying();
        Wait(8);
        // Losing 0.5 to 0.6 of the bar in 8 s means that, at this rate, the bar empties in about
        // 13 to 16 s without a pair.
        Assert.InRange(GameObject.Find("Line").GetComponent<Image>().fillAmount, 0.4f, 0.5f);
        // Skipping the quest stone keeps the score at the plain 2 of one pair, and the match
        // refills the bar.
        Match(StoneNames.First(n => n != "stone_" + Game.quest));
        Assert.True(GameObject.Find("Line").GetComponent<Image>().fillAmount > 0.99f);
        Wait(7);
        // About 21.4 s of frames (6.2 + 8 + 0.2 + 7) have been stepped since Play; the clock reads
        // 00:59 and the minute clip has played.
        Assert.Equal("TIME 00:59", Text("Time"));
        Assert.Contains("minute", Played);

        // Twenty seconds pass after the refill with no pair, longer than the bar lasts, while the
        // clock still has most of a minute. The game over comes from the empty bar, the best score
        // becomes 2 and the board is cleared.
        Wait(13);
        Assert.Equal("GAME OVER\nYOU SCORE X2 0000002", Text("Go"));
        Assert.Equal(2, Game.best);
        Assert.Empty(Stones);

        // Tapping the Stones object after game over restarts the game. 5.1 s later the countdown
        // still shows 05, and the clock, score and quest are reset.
        Click(GameObject.Find("Stones"));
        Wait(5.1);
        Assert.False(Game.gameover);
        Assert.Equal("TIME 01:20", Text("Time"));
        Assert.Equal("Ready! \n05", Text("Go"));
        Assert.Equal("SCORE 0000000", Text("Score"));
        Assert.Equal(" ", Text("Quest"));
    }

    [Fact]
    public void MenuHoldsTheTimersAndStartsAfreshRestartsOrQuits()
    {
        StartPlaying();
        Press("Menu");
        // While the menu is open the clock must stand still for 3 s.
        var time = Text("Time");
        Wait(3);
        Assert.Equal(time, Text("Time"));
        Assert.Equal(1, GameObject.Find("MainMenu").GetComponent<CanvasGroup>().alpha);
        Press("Menu");
        // A second Menu press closes the menu and clears BaseMenuUI.callmenu. Three pairs without
        // the quest stone then score 12 and reach level 2, as in the level-up test.
        Assert.False(BaseMenuUI.callmenu);
        foreach (var name in StoneNames.Where(n => n != "stone_" + Game.quest).Take(3)) Match(name);
        Assert.Equal(2, Game.level);

        Press("Menu");
        Press("NewGame");
        Assert.Equal(0, Game.score);
        Assert.Equal(" ", Text("Next"));
        Assert.Equal("TIME 01:20", Text("Time"));
        // NewGame writes the save; its third int, read back as the All total, is 3 after the three
        // normal pairs above.
        Assert.Equal(3, BitConverter.ToInt32(File.ReadAllBytes(Path.Combine(data, "save.dat")), 8));
        // Each check deletes the save, so the next File.Exists proves a write made by that action
        // alone.
        File.Delete(Path.Combine(data, "save.dat"));

        Press("Menu");
        Press("Restart");
        Engine.Step(Frame);
        Assert.NotNull(GameObject.Find("Play"));
        Assert.True(File.Exists(Path.Combine(data, "save.dat")));
        File.Delete(Path.Combine(data, "save.dat"));

        Press("Play");
        Engine.Step(Frame);
        Press("Menu");
        // Quit is expected to set Engine.Quitting and also write the save.
        Press("Quit");
        Assert.True(Engine.Quitting);
        Assert.True(File.Exists(Path.Combine(data, "save.dat")));
    }

    [Fact]
    public void SettingsMuteHideTheMapAndCycleTheEffects()
    {
        StartPlaying();
        Press("Menu");
        Press("Sound");
        Assert.Equal("sound_off", GameObject.Find("Sound").GetComponent<Image>().sprite.name);
        Press("Menu");
        // Clearing the log here keeps clips played earlier out of the volume check on the tick
        // that follows.
        AudioSource.played.Clear();
        Wait(1);
        Assert.Contains("tick", Played);
        Assert.All(AudioSource.played, p => Assert.Equal(0, p.volume));
        Press("Menu");
        Press("Sound");
        Assert.Equal(1, GameObject.Find("Main Camera").GetComponent<AudioSource>().volume);

        Press("MapToggle");
        Assert.Null(GameObject.Find("Map"));
        Press("MapToggle");
        Assert.NotNull(GameObject.Find("Map"));

        var camera = GameObject.Find("Main Camera");
        var states = new List<string>();
        // Each press is recorded as the Effects sprite name and the Antialiasing and
        // BloomOptimized flags. The expected list walks through all four combinations of the two
        // effects.
        for (int i = 0; i < 4; i++)
        {
            Press("Effects");
            states.Add($"{GameObject.Find("Effects").GetComponent<Image>().sprite.name} {camera.GetComponent<Antialiasing>().enabled} {camera.GetComponent<BloomOptimized>().enabled}");
        }
        Assert.Equal(new[] { "fx_none False False", "fx_antialiasing True False", "fx_bloom False True", "fx_both True True" }, states);
    }

    [Fact]
    public void HelpDescribesTheBonusPointedAt()
    {
        Load("GameScene");
        Press("Help");
        Assert.Null(GameObject.Find("StartMenu"));
        // Clicking a bonus's help item shows its description; HelpExit then brings back the Play
        // button and removes the help objects.
        Click(GameObject.Find("bonus_4A"));
        Assert.Equal("Added 2 minute!", Text("HelpText"));
        Press("HelpExit");
        Engine.Step(Frame);
        Assert.NotNull(GameObject.Find("Play"));
        Assert.Null(GameObject.Find("HelpObjects"));
    }

    [Fact]
    public void ScoresAndDifficultyAreSavedAndLoadedBack()
    {
        StartPlaying(hard: true);
        Match(StoneNames.First(n => n != "stone_" + Game.quest));
        // A pause writes the save after one hard pair that is not the quest stone.
        Engine.Broadcast("OnApplicationPause", true);
        var path = Path.Combine(data, "save.dat");
        // BinaryWriter lays the values out as four little-endian 32-bit ints and then a one-byte
        // bool, the same layout rewritten below.
        Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 3, 0, 0, 0, 1, 0, 0, 0, 1 }, File.ReadAllBytes(path));

        using (var writer = new BinaryWriter(File.Create(path)))
        {
            writer.Write(42);
            writer.Write(7);
            writer.Write(99);
            writer.Write(0);
            writer.Write(false);
        }
        // Unpausing loads the rewritten file: 42, 7 and 99 appear as best, early and All, and
        // difficulty reads 0.
        Engine.Broadcast("OnApplicationPause", false);
        Engine.Step(Frame);
        Assert.Equal("BEST 0000042", Text("Best"));
        Assert.Equal("EARLY 0000007", Text("Early"));
        Assert.Equal("0000099", Text("All"));
        Assert.Equal(0, StaticBase.difficulty);

        StaticBase.difficulty = 1;
        // Loading GameScene after setting difficulty to 1 is still expected to show Normal.
        Load("GameScene");
        Assert.Equal("Normal", Text("DifficultyLabel"));
    }

    [Fact]
    public void CoinsCountWallClockTimeAcrossRuns()
    {
        var path = Path.Combine(data, "time.dat");
        // The file holds a one-byte bool, an int of 2, a DateTime in ToBinary form 31 s in the
        // past, and three zero longs, so the int starts at byte 1.
        using (var writer = new BinaryWriter(File.Create(path)))
        {
            writer.Write(true);
            writer.Write(2);
            writer.Write(DateTime.UtcNow.AddSeconds(-31).ToBinary());
            writer.Write(0L);
            writer.Write(0L);
            writer.Write(0L);
        }
        Load("GameScene");
        Engine.Step(Frame);
        // The stored 2 plus 31 s of wall-clock time are expected to show 3, and quitting writes 3
        // back into the int at byte 1.
        Assert.Equal("You coin  3", Text("LogObject"));
        Engine.Broadcast("OnApplicationQuit");
        Assert.Equal(3, BitConverter.ToInt32(File.ReadAllBytes(path), 1));
    }

    [Fact]
    public void PlatformsTurnAndSway()
    {
        Load("GameScene");
        var platform = GameObject.Find("Platform1").transform;
        var (position, rotation) = (platform.position, platform.rotation);
        Wait(0.5);
        Assert.NotEqual(position.x, platform.position.x);
        // The stub's Quaternion defines no equality operator, so this compares the four floats
        // through ValueType equality, and any change in rotation counts.
        Assert.NotEqual(rotation, platform.rotation);
    }
}
