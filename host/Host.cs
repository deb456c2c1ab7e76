// The host: runs the scenes frame by frame at a fixed step of 1/60 s, takes the typed commands of
// the README and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    public const float Step = 1f / 60f;

    /// A new launch: everything goes, and the first scene is built.
    public static void Launch()
    {
        // Register fills SceneManager.scenes with the "empty", "game" and "gameSingle" builders,
        // so it has to run before the first load names one of them.
        Scenes.Register();
        Engine.Load("empty", true);
    }

    static void Frame(bool down = false, bool held = false, bool up = false, KeyCode key = KeyCode.None)
    {
        // Every input flag is written each frame, so a press, release or key set for one frame is
        // cleared by the next call with default arguments.
        Input.mouseDown = down;
        Input.mouseHeld = held;
        Input.mouseUp = up;
        Input.keyDown = key;
        Time.deltaTime = Time.unscaledDeltaTime = Step;
        Engine.Frame();
    }

    static void Wait(float seconds, bool held = false)
    {
        // The count is rounded, not truncated: 0.01 s gives Round(0.6) = 1 frame, while 0.005 s
        // gives Round(0.3) = 0 frames and no time passes.
        for (int i = 0; i < Math.Round(seconds / Step); i++)
            Frame(held: held);
    }

    /// A button does its work only while it is shown; then two frames pass, so that a scene it
    /// loads has started.
    static void Press(string button, Action click)
    {
        if (GameObject.Find(button) != null)
            click();
        // These two frames run even when the button is missing, so a refused command still
        // advances the game by two steps.
        Frame();
        Frame();
    }

    static PanelUnits Panel => MenuManager.instance.panelUnits.GetComponent<PanelUnits>();

    /// The panel takes clicks unless it has slid out of the screen.
    static void Pick(int item)
    {
        // Scenes.Game starts the panel at y 240, so picks are ignored until it has moved below
        // that; for an index past the end ElementAtOrDefault gives null and the ?. skips the
        // click.
        if (Panel.rectTransform.anchoredPosition.y < 240)
            Object.FindObjectsOfType<PanelUnitItem>().ElementAtOrDefault(item)?.OnClick();
    }

    static void Mouse(string x, string y) => Input.mousePosition = new Vector3(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture), 0);

    /// Runs one typed command and returns the screen after it.
    public static string Do(string line)
    {
        // A blank line leaves no words, so words[0] throws IndexOutOfRangeException and Do answers
        // "Bad command".
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                // The button name is built before parsing: "group x" looks for "groupx", finds
                // nothing, so int.Parse never runs and the screen is still returned.
                case "group": Press("group" + words[1], () => Panel.SelectUnitGroup(int.Parse(words[1]))); break;
                case "pick": Press("items", () => Pick(int.Parse(words[1]))); break;
                case "drop": Mouse(words[1], words[2]); Frame(up: true); break;
                case "undo": Press("undo", () => UnitManager.instance.DeleteUnit()); break;
                case "start": Press("start", () => GameData.instance.StartBattleTimer()); break;
                case "side": Press("changeSide", () => UnitManager.instance.ChangeSide()); break;
                case "right": Press("right", () => UnitManager.instance.SetSideRight()); break;
                case "save": Press("save", () => UnitManager.instance.WriteNewLevel()); break;
                case "buy": Press("buy", () => MenuManager.instance.BuyUnit()); break;
                case "reward": Press("reward", () => Ads.instance.ShowReward(int.Parse(words[1]))); break;
                case "online": Press("online", () => MenuManager.instance.SetOnline(true)); break;
                case "offline": Press("offline", () => MenuManager.instance.SetOnline(false)); break;
                case "next": Press("next", () => MenuManager.instance.Continue()); break;
                // Enum.Parse matches the upper-cased word to a KeyCode name, e.g. "key a" gives
                // KeyCode.A; the second, empty frame clears it, so the key is down for one frame.
                case "key": Frame(key: Enum.Parse<KeyCode>(words[1].ToUpperInvariant())); Frame(); break;
                case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "drag":
                    Mouse(words[1], words[2]);
                    // A drag presses at the first point, moves straight to the second, holds for
                    // the given seconds and releases: "drag 400 300 500 300 1" runs 1 + 60 + 1
                    // frames.
                    Frame(down: true, held: true);
                    Mouse(words[3], words[4]);
                    Wait(float.Parse(words[5], CultureInfo.InvariantCulture), true);
                    Frame(up: true);
                    break;
                default: return "Unknown command: " + line + "\n";
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            return "Bad command: " + line + "\n";
        }
        return Screen();
    }

    /// Every active text and picture, the camera and the unit panel, then each unit.
    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach (var ui in Object.FindObjectsOfType<Behaviour>())
        {
            // Each object is written by the first branch its type matches; an Image with no sprite
            // prints "[]", and one whose red channel is below 1 is marked grey.
            if (ui is Text text)
                screen.AppendLine(text.gameObject.name + ": " + text.text.Replace("\n", " "));
            else if (ui is Image image)
                screen.AppendLine(image.gameObject.name + ": [" + image.sprite?.name + (image.color.r < 1 ? ", grey]" : "]"));
            else if (ui is CameraController)
                screen.AppendLine("camera: " + ui.transform.position);
            else if (ui is PanelUnits panel)
                screen.AppendLine("unit panel y: " + panel.rectTransform.anchoredPosition.y.ToString("0"));
        }
        // Units flagged isTemp are left out; each line gives the unit's own position and, apart
        // from it, that of its rigidbody, which Scenes.UnitPrefab places 1 unit above the unit.
        foreach (var unit in Object.FindObjectsOfType<UnitController>().Where(u => !u.isTemp))
            screen.AppendLine("unit " + unit.unitId + " " + (unit.IsEnemy() ? "enemy" : "player") + " health " + unit.health + " at " + unit.transform.position + " body at " + unit.rigidbody.transform.position);
        return screen.ToString();
    }
}
