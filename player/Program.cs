// The engine's part of starting the game, and no more: it builds the scene as the game's scene
// holds it, runs frames at a fixed step, and reads commands from standard input, one a line
// (click PATH, type PATH TEXT, wait SECONDS, show, quit), printing what a person would see.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One frame is 0.05 seconds of game time.
    /// </summary>
    const float Step = 0.05f;
    static Transform uiRoot;

    /// <summary>
    /// Every line but quit, blank and unknown ones included, is followed by one frame step.
    /// </summary>
    public static void Main()
    {
        BuildScene();
        string line;
        while ((line = Console.ReadLine()) != null && Run(line.Trim()))
            PlayerLoop.Step(Step);
        PlayerLoop.Quit();
    }

    /// <summary>Builds the scene as the game's scene holds it and runs its first frame.</summary>
    public static void BuildScene()
    {
        var root = new GameObject("UIRoot") { tag = GlobalVarsSO.Tag_UIRoot };
        uiRoot = root.transform;
        // Find and Show visit layers in this order, so a panel name under an earlier layer hides
        // the same name under a later one.
        foreach (string layer in new[] { "Touch", "Normal", "Popup", "Message" })
            new GameObject(layer).transform.SetParent(uiRoot, false);
        Transform message = uiRoot.Find("Message");
        foreach (GameObject prefab in Resources.LoadAll<GameObject>("Prefabs/UI/Panel"))
            UnityEngine.Object.Instantiate(prefab, message);

        var mainGo = new GameObject("Main");
        // Main is added and its non-public globalVars field is set by reflection while the object
        // is inactive, so Main's activation callbacks see the field already set.
        mainGo.SetActive(false);
        global::Main main = mainGo.AddComponent<global::Main>();
        typeof(global::Main).GetField("globalVars", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(main, Resources.Load<GlobalVarsSO>("GlobalVars"));
        mainGo.SetActive(true);
        new GameObject("SplashAdsMgr").AddComponent<SplashAdsMgr>();
        PlayerLoop.Step(Step);
    }

    static bool Run(string line)
    {
        // This makes at most three parts and drops empty ones: the command, the path and all the
        // rest as text, so 'type Form/Field two words' types 'two words'.
        string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // A blank line gives no parts and so a null command; it and unknown commands still return
        // true.
        switch (parts.FirstOrDefault())
        {
            case "click":
                // Both click and type expect a path; without one, parts[1] is out of range and
                // throws.
                Button button = Find(parts[1])?.GetComponent<Button>();
                // The tap point is fixed, whatever the path.
                Input.Tap(new Vector2(540, 960));
                if (button == null || !button.Tap()) Console.WriteLine("(nothing to tap at " + parts[1] + ")");
                break;
            case "type":
                InputField field = Find(parts[1])?.GetComponent<InputField>();
                if (field == null || !Visible(field.transform)) { Console.WriteLine("(no field at " + parts[1] + ")"); break; }
                // No text after the path empties the field.
                field.text = parts.Length > 2 ? parts[2] : "";
                field.onEndEdit.Invoke(field.text);
                break;
            case "wait":
                // The half-step bound rounds to whole steps and absorbs float drift: 'wait 0.12'
                // steps at t = 0.12 and 0.07, stops at 0.02, and Main's step after Run makes three
                // frames; 'wait 1' gives 20 steps.
                for (float t = float.Parse(parts[1], CultureInfo.InvariantCulture); t > Step / 2; t -= Step)
                    PlayerLoop.Step(Step);
                break;
            case "show":
                Show();
                break;
            case "quit":
                return false;
        }
        return true;
    }

    /// <summary>A panel under any layer by its name, then child names.</summary>
    static Transform Find(string path)
    {
        string[] names = path.Split('/', 2);
        foreach (Transform layer in uiRoot)
            foreach (Transform panel in layer)
                if (panel.name == names[0] && panel.gameObject.activeInHierarchy)
                    return names.Length == 1 ? panel : panel.Find(names[1]);
        return null;
    }

    /// <summary>
    /// This is false when the object is inactive in the hierarchy, or when it or any ancestor has
    /// an enabled CanvasGroup with alpha 0 or less.
    /// </summary>
    static bool Visible(Transform t)
    {
        if (!t.gameObject.activeInHierarchy) return false;
        for (; t != null; t = t.parent)
            if (t.GetComponent<CanvasGroup>() is CanvasGroup g && g.enabled && g.alpha <= 0f) return false;
        return true;
    }

    static void Show()
    {
        foreach (Transform layer in uiRoot)
            foreach (Transform panel in layer)
                if (Visible(panel))
                {
                    Console.WriteLine("[" + panel.name + "]");
                    ShowChildren(panel, "");
                }
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
            Console.WriteLine("sound " + source.clip.name + (source.loop ? " (music)" : "") +
                              (source.volume <= 0f ? " (silent)" : ""));
        Console.WriteLine("--");
    }

    /// <summary>
    /// Children print depth first, with paths relative to the panel: a button Buy holding a text
    /// Label prints 'button Buy' then 'text Buy/Label: …'; a hidden child hides its whole subtree.
    /// </summary>
    static void ShowChildren(Transform parent, string prefix)
    {
        foreach (Transform child in parent)
        {
            if (!Visible(child)) continue;
            string path = prefix + child.name;
            if (child.GetComponent<Button>() is Button b)
                Console.WriteLine("  button " + path + (b.interactable ? "" : " (disabled)"));
            if (child.GetComponent<Text>() is Text text && text.text != "")
                Console.WriteLine("  text " + path + ": " + text.text);
            if (child.GetComponent<Image>() is Image image && image.sprite)
                Console.WriteLine("  image " + path + ": " + image.sprite.name);
            if (child.GetComponent<LineRenderer>() is LineRenderer line && line.positionCount > 0)
                Console.WriteLine("  line " + path + ": " + string.Join(" ", Enumerable.Range(0, line.positionCount).Select(i => line.GetPosition(i))));
            ShowChildren(child, path + "/");
        }
    }
}
