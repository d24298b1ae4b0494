// The host: does Unity's part on the stand-in engine. It loads the scene "Puzzle", runs a frame and
// prints the screen, then reads one command a line from standard input, runs a frame after each and
// prints the screen again:
//   tap N        taps the object numbered N on the screen
//   drag N X Y   presses object N with the pointer there, moves the pointer to X Y over a frame and
//                releases it
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
    private static readonly Dictionary<Color, string> colorNames = new Dictionary<Color, string> {
        { Color.red, "red" }, { Color.green, "green" }, { Color.white, "white" }, { Color.black, "black" } };

    /// <summary>
    /// Gives the stand-in the loader of "Puzzle", loads it and runs its first frame.
    /// </summary>
    public static void LoadPuzzle()
    {
        Application.levels["Puzzle"] = PuzzleScene.Load;
        Application.LoadLevel("Puzzle");
        PlayerLoop.RunFrame();
    }

    public static void Main()
    {
        LoadPuzzle();
        var targets = PrintScreen();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int n = 0;
            float x = 0, y = 0;
            bool known = words.Length > 1 && int.TryParse(words[1], out n) && 0 < n && n <= targets.Count;
            if (known && words[0] == "tap" && words.Length == 2)
            {
                Tap(targets[n - 1]);
            }
            else if (known && words[0] == "drag" && words.Length == 4 && targets[n - 1] is GameObject
                && float.TryParse(words[2], out x) && float.TryParse(words[3], out y))
            {
                Drag((GameObject)targets[n - 1], x, y);
            }
            else
            {
                Console.WriteLine("No such object on the screen, or not a command: " + line);
                continue;
            }
            PlayerLoop.RunFrame();
            targets = PrintScreen();
        }
    }

    /// <summary>
    /// An object: OnPress(true), OnPress(false), then OnClick; an OnGUI button (its index):
    /// GUILayout.Button answers true for it in the next frame.
    /// </summary>
    public static void Tap(object target)
    {
        var gameObject = target as GameObject;
        if (gameObject == null)
        {
            GUILayout.tapped = (int)target;
            return;
        }
        gameObject.SendMessage("OnPress", true);
        gameObject.SendMessage("OnPress", false);
        gameObject.SendMessage("OnClick");
    }

    public static void Drag(GameObject target, float x, float y)
    {
        Input.mousePosition = target.transform.position;
        target.SendMessage("OnPress", true);
        Input.mousePosition = new Vector3(x, y, 0);
        PlayerLoop.RunFrame();
        target.SendMessage("OnPress", false);
    }

    /// <summary>
    /// Prints each active label with its position and colour (and its object's Background colour),
    /// and numbers what takes taps: each active UIButtonMessage's object, then each OnGUI button.
    /// Returns those targets in that order.
    /// </summary>
    public static List<object> PrintScreen()
    {
        var targets = new List<object>();
        Console.WriteLine("----");
        foreach (var gameObject in PlayerLoop.objects.ToArray())
        {
            if (!gameObject.activeInHierarchy)
            {
                continue;
            }
            if (gameObject.GetComponent<UIButtonMessage>() != null)
            {
                targets.Add(gameObject);
            }
            var label = gameObject.GetComponent<UILabel>();
            if (label == null)
            {
                continue;
            }
            var owner = gameObject.transform.parent;
            int number = owner == null ? -1 : targets.IndexOf(owner.gameObject);
            var background = owner == null ? null : owner.FindChild("Background");
            Console.WriteLine("{0,5} \"{1}\" at ({2}, {3}) {4}{5}", number < 0 ? "" : "[" + (number + 1) + "]", label.text,
                label.transform.position.x, label.transform.position.y, colorNames[label.color],
                background == null ? "" : " on " + colorNames[background.GetComponent<UISprite>().color]);
        }
        for (int i = 0; i < GUILayout.buttons.Count; i++)
        {
            targets.Add(i);
            Console.WriteLine("{0,5} GUI button \"{1}\"", "[" + targets.Count + "]", GUILayout.buttons[i]);
        }
        return targets;
    }
}
