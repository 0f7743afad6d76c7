/*
 * Checks the scoring, quest and game-over rules by setting and reading BaseMechanick fields
 * between steps of the Play helpers, in hard or normal mode as each rule needs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests : Play
{
    [Fact]
    public void PairsScorePointsPlusLevelTimesTheComboUpToTheLevelThreshold()
    {
        StartPlaying(hard: true);
        var names = StoneNames.ToList();
        // A hard pair is worth 3 points: the first scores (3 + level 1) × combo 1 = 4, the second
        // (3 + 1) × 2 = 8, 12 in all, leaving comb at 3.
        Match(names[0]);
        Assert.Equal(4, Game.score);
        Match(names[1]);
        Assert.Equal(12, Game.score);
        Assert.Equal(3, Game.comb);

        // The next frame applies level 2 and sets the next threshold 25 above the score, 37.
        Engine.Step(Frame);
        Assert.Equal(2, Game.level);
        Assert.Equal(12 + 25, Game.levelscore);
        Assert.Equal(0, Game.basescore);

        // After names[2] then names[3], a mismatch, comb is 1 and the score stays 12. Matching
        // names[3] then adds (3 + level 2) × 1 = 5, and allscore counts 3 for each of the three
        // pairs.
        Click(Stones.First(s => s.name == names[2]));
        Click(Stones.First(s => s.name == names[3]));
        Assert.Equal(1, Game.comb);
        Assert.Equal(12, Game.score);
        Match(names[3]);
        Assert.Equal(12 + (3 + 2) * 1, Game.score);
        Assert.Equal(3 * 3, Game.allscore);
    }

    [Fact]
    public void QuestRewardCountsOnlyWhileNoNewQuestIsPending()
    {
        StartPlaying();
        var names = StoneNames.ToList();
        // Substring(6) drops the stone_ prefix, so quest becomes names[0]'s number. With qtim set
        // to 3, that pair scores only the plain 2 and quest is not set to -1.
        Game.quest = int.Parse(names[0].Substring(6));
        Game.qtim = 3;
        Match(names[0]);
        Assert.Equal(2, Game.score);
        Assert.NotEqual(-1, Game.quest);
    }

    [Fact]
    public void RunningOutOfMovesOrTimeEndsTheGame()
    {
        StartPlaying();
        var stones = Stones.Where(s => s.name.StartsWith("stone_")).OrderBy(s => s.name).ToList();
        // Sorted by name, the two stones of each name sit side by side. The indices i % 2 * 2 + i
        // / 2 % 2 * 4 then run 0, 2, 4, 6, 0, and so on: stones of four different names, never a
        // pair. Each pick spends a move until onsteps reaches 0.
        for (int i = 0; Game.onsteps > 0; i++) Click(stones[i % 2 * 2 + i / 2 % 2 * 4]);
        Engine.Step(Frame);
        Assert.True(Game.gameover);

        StartPlaying();
        // A second game, left with one second on the clock, ends within the 2.1 s wait and shows
        // 00:00.
        Game.mintime = 0;
        Game.sectime = 1;
        Wait(2.1);
        Assert.True(Game.gameover);
        Assert.Equal("TIME 00:00", Text("Time"));
    }
}
