// The game's scene "Puzzle", built in code as the Unity scene holds it (scene files are not written).
using UnityEngine;
using SumTimes.Puzzle;
using SumTimes.Puzzle.ViewModel;

public static class PuzzleScene
{
    /// <summary>
    /// Builds every object before wiring the cross references at the end. Load runs no Start
    /// itself: behaviours start in the frame the host runs after LoadLevel returns, so every
    /// reference is set by then.
    /// </summary>
    public static void Load()
    {
        var header = new GameObject("Header");
        var puzzle = new GameObject("PuzzlePanel");
        var puzzlePanel = puzzle.AddComponent<PuzzlePanel>();
        puzzle.AddComponent<AudioSource>();
        var rulePanel = new GameObject("RulePanel");
        // Inactive from the start, this panel hides its children as well, because
        // activeInHierarchy checks each parent. None of its buttons is numbered on screen until
        // the panel is shown.
        rulePanel.SetActive(false);
        var list = new GameObject("ListPanel");
        var listPanel = list.AddComponent<ListPanel>();
        // ListPanel sits on this inactive object, so its Start waits for the first frame after the
        // object is active again.
        list.SetActive(false);
        var controller = new GameObject("Controller").AddComponent<Controller>();

        puzzlePanel.problemNumberLabel = Label(header, "ProblemNumber", string.Empty, -150, 330);
        puzzlePanel.completedLabel = Label(header, "Completed", "Completed!", 150, 330);
        // A tap sends the method name through SendMessage to each component of the target that has
        // that method, with the button's GameObject as argument. List goes to the Controller, not
        // to the panel.
        Button(header, "Rules", puzzle, "ShowRulePanel", -150, 280);
        Button(header, "Reload", puzzle, "Reload", -50, 280);
        Button(header, "Next", puzzle, "ShowNextProblem", 50, 280);
        Button(header, "List", controller.gameObject, "ShowListPanel", 150, 280);

        Label(rulePanel, "Text", "Rules: place 1..N in the circles, each once. +d: the two numbers differ by d. xk: one is k times the other.", 0, 100);
        Button(rulePanel, "Close", puzzle, "CloseRulePanel", 0, -100);

        // The paging and More games buttons target the list object itself, so its ListPanel
        // receives them.
        Button(list, "Prev", list, "ShowPrevProblems", -150, -150);
        Button(list, "Next", list, "ShowNextProblems", 150, -150);
        Button(list, "More games", list, "ShowMoreGames", 0, -220);
        Button(list, "Back", controller.gameObject, "CloseListPanel", 0, -290);

        var playGames = new GameObject("PlayGames");
        playGames.AddComponent<GooglePlayGameServiceManager>();
        string[,] playGamesButtons = {
            { "Login", "Login" }, { "Post score", "PostScore" }, { "Leaderboard", "ShowLeaderboard" }, { "Sign out", "SignOut" },
            { "Quick game", "quickGame" }, { "Invite", "inviteFriendGame" }, { "Inbox", "accept_inbox" }, { "Leave", "LeaveGame" } };
        for (int i = 0; i < playGamesButtons.GetLength(0); i++)
        {
            // Places four buttons per row: i % 4 picks the column (120 apart) and i / 4 the row
            // (50 lower). Invite, with i = 5, lands at (-60, -390).
            Button(playGames, playGamesButtons[i, 0], playGames, playGamesButtons[i, 1], -180 + i % 4 * 120, -340 - i / 4 * 50);
        }

        puzzlePanel.rulePanel = rulePanel;
        puzzlePanel.controller = controller;
        controller.puzzlePanel = puzzlePanel;
        controller.rulePanel = rulePanel;
        controller.listPanel = listPanel;
        controller.header = header;
    }

    /// <summary>
    /// A label's position is its parent's position plus (x, y). A button's caption, placed at (0,
    /// 0), therefore sits on its button.
    /// </summary>
    private static UILabel Label(GameObject parent, string name, string text, float x, float y)
    {
        var label = new GameObject(name).AddComponent<UILabel>();
        label.transform.parent = parent.transform;
        label.transform.localPosition = new Vector3(x, y, 0);
        label.text = text;
        return label;
    }

    /// <summary>
    /// A scene button: a UIButtonMessage naming its target and method, and a "Label" with its caption.
    /// </summary>
    private static void Button(GameObject parent, string name, GameObject target, string functionName, float x, float y)
    {
        var button = new GameObject(name);
        button.transform.parent = parent.transform;
        button.transform.localPosition = new Vector3(x, y, 0);
        var message = button.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = functionName;
        // The caption is a child named Label that shows the button's name. PrintScreen finds the
        // button through this label's parent.
        Label(button, "Label", name, 0, 0);
    }
}
