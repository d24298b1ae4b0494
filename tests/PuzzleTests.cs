/*
 * Plays the example's Puzzle scene by tapping and dragging its widgets, then checks the board,
 * header, rules, list pages and saved progress. It does so through labels, sprite colours, active
 * flags and Preferences. The constructor wipes PlayerPrefs and reloads the scene, so every test
 * opens on problem 1 with its rule panel up. Helpers find nodes and candidate buttons by their
 * cloned names in child order. Start runs the example as a separate process to check that progress
 * survives a restart.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using SumTimes.App;
using Xunit;

public class PuzzleTests
{
    public PuzzleTests()
    {
        PlayerPrefs.DeleteAll();
        Scene.Load();
    }

    private static GameObject[] Nodes() { return Scene.Children("PuzzlePanel", "Node(Clone)"); }

    /// <summary>
    /// Problem 1's candidates 1, 2, 3 and 4, its clue 2 hidden.
    /// </summary>
    private static GameObject Candidate(int number)
    {
        // The hidden clue's button is still a child, so the index stays number - 1 for every
        // candidate.
        return Scene.Children("PuzzlePanel", "SelectNumberButton(Clone)")[number - 1];
    }

    private static string ProblemNumber() { return Scene.Find("Header", "ProblemNumber").GetComponent<UILabel>().text; }

    /// <summary>
    /// Returns the node label texts in child order, with an empty string for an empty node.
    /// </summary>
    private static string[] Board() { return Nodes().Select(n => Scene.Label(n).text).ToArray(); }

    /// <summary>
    /// Problem 1's solution: 2 (the clue), 4, 3, 1.
    /// </summary>
    private static void SolveProblemOne()
    {
        var nodes = Nodes();
        // Each pair is a candidate number and the node index to place it on. Node 0 holds the clue
        // and is left alone.
        foreach (var (number, node) in new[] { (4, 1), (3, 2), (1, 3) })
        {
            Scene.Tap(Candidate(number));
            Scene.Tap(nodes[node]);
        }
    }

    [Fact]
    public void OpensTheCurrentProblemWithCluesHintsAndCandidates()
    {
        Assert.Equal("No.1", ProblemNumber());
        Assert.Equal(new[] { "2", "", "", "" }, Board());
        // The clue is drawn black and an empty node red.
        Assert.Equal(Color.black, Scene.Label(Nodes()[0]).color);
        Assert.Equal(Color.red, Scene.Label(Nodes()[1]).color);
        // Sorting makes the check independent of which edge direction each hint lies on.
        Assert.Equal(new[] { "x4", "+2" }, Scene.Children("PuzzlePanel", "VerticalEdge(Clone)").Concat(Scene.Children("PuzzlePanel", "HorizontalEdge(Clone)"))
            .Select(e => Scene.Label(e).text).OrderByDescending(t => t));
        Assert.Equal(new[] { true, false, true, true }, Enumerable.Range(1, 4).Select(n => Candidate(n).activeInHierarchy));
    }

    [Fact]
    public void RulesShowUntilAProblemIsSolvedAndOpenAndClose()
    {
        var rules = Scene.Find("RulePanel");
        Assert.True(rules.activeSelf);
        Scene.Tap(Scene.Find("RulePanel", "Close"));
        Assert.False(rules.activeSelf);
        Scene.Tap(Scene.Find("Header", "Rules"));
        Assert.True(rules.activeSelf);
        Scene.Tap(Scene.Find("RulePanel", "Close"));
        SolveProblemOne();
        Scene.Tap(Scene.Find("Header", "Reload"));
        // Once a problem is solved, a reload no longer opens the rules.
        Assert.False(rules.activeSelf);
    }

    [Fact]
    public void TapPlacesTheChosenNumberAndTapsClearIt()
    {
        Scene.Tap(Candidate(4));
        Assert.Equal(Color.green, Candidate(4).transform.FindChild("Background").GetComponent<UISprite>().color);
        // Placing a number hides its candidate. Tapping the filled node clears it and shows the
        // candidate again.
        Scene.Tap(Nodes()[1]);
        Assert.Equal(new[] { "2", "4", "", "" }, Board());
        Assert.False(Candidate(4).activeInHierarchy);
        Scene.Tap(Nodes()[1]);
        Assert.Equal(new[] { "2", "", "", "" }, Board());
        Assert.True(Candidate(4).activeInHierarchy);
        // Tapping the clue node with a chosen number leaves the clue as it is.
        Scene.Tap(Candidate(3));
        Scene.Tap(Nodes()[0]);
        Assert.Equal(new[] { "2", "", "", "" }, Board());
    }

    [Fact]
    public void DragPlacesANumberOnlyNearANode()
    {
        var node = Nodes()[2].transform.position;
        var slot = Candidate(3).transform.position;
        // At 200 units to the right the drop is too far: the board is unchanged and the button
        // returns to its slot. An offset of (30, -30) places the 3 on node 2.
        Program.Drag(Candidate(3), node.x + 200, node.y);
        Assert.Equal(new[] { "2", "", "", "" }, Board());
        Assert.Equal(slot, Candidate(3).transform.position);
        Program.Drag(Candidate(3), node.x + 30, node.y - 30);
        Assert.Equal(new[] { "2", "", "3", "" }, Board());
        // Clearing the node returns the dragged button to its original slot.
        Scene.Tap(Nodes()[2]);
        Assert.Equal(slot, Candidate(3).transform.position);
    }

    [Fact]
    public void SolvingPlaysTheSoundShowsCompletedAndCountsOnce()
    {
        Assert.False(Scene.Find("Header", "Completed").activeSelf);
        SolveProblemOne();
        Assert.True(Scene.Find("Header", "Completed").activeSelf);
        Assert.True(Scene.Find("PuzzlePanel").GetComponent<AudioSource>().isPlaying);
        Assert.True(Preferences.IsCompleted(1));
        // Tapping the clue after completion must not record the problem a second time.
        Scene.Tap(Nodes()[0]);
        Assert.Equal(1, Preferences.NumCompleted);
    }

    [Fact]
    public void NextGoesOnUntilTheLastAndReloadStartsAgain()
    {
        Scene.Tap(Candidate(4));
        Scene.Tap(Nodes()[1]);
        Scene.Tap(Scene.Find("Header", "Reload"));
        Assert.Equal(new[] { "2", "", "", "" }, Board());
        Scene.Tap(Scene.Find("Header", "Next"));
        Assert.Equal("No.2", ProblemNumber());
        // Setting the preference directly changes where Next starts. At 16, Next stays there and
        // shows problem 16's nine nodes.
        Preferences.CurrentProblemId = 16;
        Scene.Tap(Scene.Find("Header", "Next"));
        Assert.Equal("No.16", ProblemNumber());
        Assert.Equal(9, Nodes().Length);
    }

    private static GameObject[] ProblemButtons() { return Scene.Children("ListPanel", "ProblemButton(Clone)"); }

    private static string[] ShownIds()
    {
        // Only active buttons count, since a page with fewer than 15 problems hides the rest.
        return ProblemButtons().Where(b => b.activeSelf).Select(b => Scene.Label(b).text).ToArray();
    }

    [Fact]
    public void ListShowsTheCurrentPageWithSolvedAndCurrentProblemsAndGoesBack()
    {
        // Problem 1 is current and 2 is solved, so the first three buttons are red, green and
        // white.
        Preferences.Complete(2);
        Scene.Tap(Scene.Find("Header", "List"));
        Assert.False(Scene.Find("Header").activeSelf);
        Assert.False(Scene.Find("PuzzlePanel").activeSelf);
        Assert.Equal(Enumerable.Range(1, 15).Select(i => i.ToString()), ShownIds());
        var colors = ProblemButtons().Select(b => b.transform.FindChild("Background").GetComponent<UISprite>().color).ToArray();
        Assert.Equal(new[] { Color.red, Color.green, Color.white }, colors.Take(3));
        Scene.Tap(Scene.Find("ListPanel", "Back"));
        Assert.False(Scene.Find("ListPanel").activeSelf);
        Assert.True(Scene.Find("PuzzlePanel").activeSelf);
    }

    [Fact]
    public void PagingStaysWithinTheProblems()
    {
        // With 16 current, the list opens on its second page. Next on that page and the second
        // Prev change nothing.
        Preferences.CurrentProblemId = 16;
        Scene.Tap(Scene.Find("Header", "List"));
        Assert.Equal(new[] { "16" }, ShownIds());
        Scene.Tap(Scene.Find("ListPanel", "Next"));
        Assert.Equal(new[] { "16" }, ShownIds());
        Scene.Tap(Scene.Find("ListPanel", "Prev"));
        Scene.Tap(Scene.Find("ListPanel", "Prev"));
        Assert.Equal(15, ShownIds().Length);
        Scene.Tap(Scene.Find("ListPanel", "Next"));
        Assert.Equal(new[] { "16" }, ShownIds());
    }

    [Fact]
    public void PickingAProblemLoadsItInANewScene()
    {
        Scene.Tap(Scene.Find("Header", "List"));
        Scene.Tap(ProblemButtons()[4]);
        Assert.Equal(5, Preferences.CurrentProblemId);
        Assert.Equal("No.5", ProblemNumber());
        Assert.False(Scene.Find("ListPanel").activeSelf);
    }

    [Fact]
    public void MoreGamesOpensTheStorePage()
    {
        Scene.Tap(Scene.Find("Header", "List"));
        Scene.Tap(Scene.Find("ListPanel", "More games"));
        // Application.openedURL records the URL that was opened.
        Assert.StartsWith("https://play.google.com/store/apps/developer", Application.openedURL);
    }

    [Fact]
    public void ProgressLastsToTheNextStart()
    {
        // The first run takes input and ends on problem 2. The second run, with no input, still
        // reports No.2, so the state outlives the first process.
        Assert.Contains("\"No.2\"", Start("tap 3"));
        Assert.Contains("\"No.2\"", Start(""));
    }

    /// <summary>
    /// Starts the example, as the README does, with this input.
    /// </summary>
    private static string Start(string input)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Example.dll"))
            { RedirectStandardInput = true, RedirectStandardOutput = true };
        using (var process = Process.Start(info))
        {
            process.StandardInput.WriteLine(input);
            // Closing stdin lets the example see the end of its input.
            process.StandardInput.Close();
            // Output is read to the end before waiting, so a full pipe cannot block the child
            // process.
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // Only the text from the last "----" onward is returned. Without that marker,
            // LastIndexOf gives -1 and Substring throws.
            return output.Substring(output.LastIndexOf("----"));
        }
    }
}
