/*
 * Exercises the puzzle model and the stored progress without the scene. It covers Game's hint
 * check, its placement and completion rules on problem 1, the problem catalogue's ids, sizes and
 * candidate sets, and Preferences' current-problem moves and completion count. Game tests build a
 * fresh Game through Load. Preferences tests wipe PlayerPrefs in the constructor, which xUnit runs
 * anew for each test.
 */
using System.Linq;
using UnityEngine;
using SumTimes.App;
using SumTimes.Puzzle.Model;
using SumTimes.Storage;
using Xunit;

// The stand-ins keep static state: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Returns a Game with the catalogue problem already loaded, so its clues sit on the board
    /// before any SetNumber call.
    /// </summary>
    private static Game Load(int id)
    {
        var game = new Game();
        game.LoadProblem(Problem.Get(id));
        return game;
    }

    [Fact]
    public void IsLinkSatisfiedReadsEachKindOfHint()
    {
        // No problem is loaded, so IsLinkSatisfied is checked on two node values and a hint alone.
        // A positive hint is met by that difference in either order (3 holds for 2 and 5, not for
        // 2 and 4). A negative hint is met by that ratio (-3 holds for 2 and 6, not for 3 and 6).
        // Hint 0 accepts any pair, and an empty node (0) fails.
        var game = new Game();
        Assert.True(game.IsLinkSatisfied(2, 5, 3));
        Assert.True(game.IsLinkSatisfied(5, 2, 3));
        Assert.False(game.IsLinkSatisfied(2, 4, 3));
        Assert.True(game.IsLinkSatisfied(2, 6, -3));
        Assert.True(game.IsLinkSatisfied(6, 2, -3));
        Assert.False(game.IsLinkSatisfied(3, 6, -3));
        Assert.True(game.IsLinkSatisfied(1, 9, 0));
        Assert.False(game.IsLinkSatisfied(0, 3, 3));
        Assert.False(game.IsLinkSatisfied(4, 0, 0));
    }

    [Fact]
    public void IsCompletedOnlyWhenEveryNumberIsPlacedOnceAndEveryHintHolds()
    {
        var game = Load(1);
        Assert.False(game.IsCompleted());
        // The nodes used are (0,0), (0,2), (2,0) and (2,2), with the clue 2 at (0,0). Swapping 1
        // and 3 below turns a full but wrong board into 2, 4, 3, 1.
        game.SetNumber(0, 2, 4);
        game.SetNumber(2, 0, 1);
        game.SetNumber(2, 2, 3);
        Assert.False(game.IsCompleted());
        game.SetNumber(2, 0, 3);
        game.SetNumber(2, 2, 1);
        Assert.True(game.IsCompleted());
    }

    [Fact]
    public void SetNumberPlacesAndClearsWhenPlacedTwiceButNeverOverwritesAClue()
    {
        var game = Load(1);
        game.SetNumber(0, 2, 4);
        Assert.Equal(4, game.GetNumber(0, 2));
        Assert.True(game.IsUsed(4));
        game.SetNumber(0, 2, 4);
        Assert.Equal(0, game.GetNumber(0, 2));
        // (0,0) holds the clue 2, so this call leaves it unchanged.
        game.SetNumber(0, 0, 3);
        Assert.Equal(2, game.GetNumber(0, 0));
    }
}

public class ProblemTests
{
    [Fact]
    public void ProblemsRunFromOneToSixteenWithTheirSizesAndCandidates()
    {
        Assert.Equal(1, Problem.MinProblemId);
        Assert.Equal(16, Problem.MaxProblemId);
        Assert.Equal(7, Problem.Get(7).id);
        var small = Problem.Get(1);
        Assert.Equal(new[] { 3, 3 }, new[] { small.MaxRow, small.MaxColumn });
        Assert.Equal(new[] { 1, 2, 3, 4 }, small.CandidateNumbers);
        var large = Problem.Get(16);
        Assert.Equal(new[] { 5, 5 }, new[] { large.MaxRow, large.MaxColumn });
        Assert.Equal(Enumerable.Range(1, 9), large.CandidateNumbers);
    }
}

public class PreferencesTests
{
    public PreferencesTests()
    {
        PlayerPrefs.DeleteAll();
    }

    [Fact]
    public void CurrentProblemStartsAtOneAndMovesWithinTheList()
    {
        Assert.Equal(1, Preferences.CurrentProblemId);
        Assert.Equal(1, Preferences.PrevProblemId);
        Assert.Equal(2, Preferences.NextProblemId);
        Preferences.CurrentProblemId = 8;
        Assert.Equal(7, Preferences.PrevProblemId);
        Assert.Equal(9, Preferences.NextProblemId);
        // At 16, NextProblemId stays 16, just as PrevProblemId stays 1 on the first problem.
        Preferences.CurrentProblemId = 16;
        Assert.Equal(15, Preferences.PrevProblemId);
        Assert.Equal(16, Preferences.NextProblemId);
    }

    [Fact]
    public void CompleteCountsEachProblemOnce()
    {
        Assert.False(Preferences.IsCompleted(3));
        Preferences.Complete(3);
        Preferences.Complete(3);
        Assert.True(Preferences.IsCompleted(3));
        Assert.Equal(1, Preferences.NumCompleted);
    }
}
