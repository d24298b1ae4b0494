using System.Linq;
using UnityEngine;

/// <summary>
/// The example's scene "Puzzle", loaded and tapped as the example does it.
/// </summary>
static class Scene
{
    public static void Load()
    {
        Program.LoadPuzzle();
    }

    /// <summary>
    /// A scene object by name, or its child.
    /// </summary>
    public static GameObject Find(string name, string child = null)
    {
        var found = PlayerLoop.objects.First(o => o.name == name);
        return child == null ? found : found.transform.FindChild(child).gameObject;
    }

    public static GameObject[] Children(string parent, string name)
    {
        return Find(parent).transform.Cast<Transform>().Select(t => t.gameObject).Where(o => o.name == name).ToArray();
    }

    public static UILabel Label(GameObject gameObject)
    {
        return gameObject.transform.FindChild("Label").GetComponent<UILabel>();
    }

    public static void Tap(object target)
    {
        Program.Tap(target);
        PlayerLoop.RunFrame();
    }
}
