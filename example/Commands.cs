// The player's input and the screen, as text: one command a line (see Run). What a player would do with a finger,
// a keyboard and their eyes, fed to the stand-in engine through Host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Commands
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    // Runs one command and returns what it has to say (empty for none):
    //   wait SECONDS | click NAME | down NAME | up NAME | key KEY | hold KEY | release KEY
    //   drag X1 Y1 X2 Y2 SECONDS | show | quit
    // NAME is an object name or the end of its path ("Panel/CloseBtn"; "(Clone)" may be left out), optionally "#N" for
    // the Nth active match (those with a Button first).
    public string Run(string line)
    {
        var a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return "";
        if (Host.HasQuit) return "the game has quit";
        string arg = a.Length > 1 ? string.Join(" ", a.Skip(1)) : null;
        try
        {
            switch (a[0].ToLowerInvariant())
            {
                case "wait": Host.Run(F(a[1])); return "";
                case "click": return Act(arg, Host.Click);
                case "down": return Act(arg, Host.Press);
                case "up": return Act(arg, Host.Release);
                case "key": Host.KeyDown(Key(arg)); Host.Frame(); Host.KeyUp(Key(arg)); Host.Frame(); return "";
                case "hold": Host.KeyDown(Key(arg)); Host.Frame(); return "";
                case "release": Host.KeyUp(Key(arg)); Host.Frame(); return "";
                case "drag": Drag(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4])), F(a[5])); return "";
                case "show": return Show();
                case "quit": Application.Quit(); return "quit";
                default: return "unknown command: " + a[0];
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            return "bad command: " + line.Trim() + " (" + e.Message + ")";
        }
    }

    static float F(string s) => float.Parse(s, Inv);
    static KeyCode Key(string s) => (KeyCode)Enum.Parse(typeof(KeyCode), s, true);

    // Finds the object, acts on it, then lets a frame pass so the game answers.
    string Act(string name, Func<GameObject, string> act)
    {
        var go = Find(name);
        if (go == null) return "no active object named " + name;
        var said = act(go);
        Host.Frame();
        return said;
    }

    // Active objects matching NAME (name or path suffix), those with a Button first; "#N" picks the Nth.
    public static GameObject Find(string name)
    {
        int nth = 1, hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
        else nth = 1;
        var all = UnityEngine.Object.FindObjectsOfType<Transform>()
            .Where(t => t.gameObject.activeInHierarchy && ("/" + Path(t)).Replace("(Clone)", "").EndsWith("/" + name.Replace("(Clone)", "")))
            .Select(t => t.gameObject).ToList();
        var withButton = all.Where(g => g.GetComponent<Button>() != null).ToList();
        var pick = withButton.Count > 0 ? withButton : all;
        return nth >= 1 && nth <= pick.Count ? pick[nth - 1] : null;
    }

    static void Drag(Vector2 from, Vector2 to, float seconds)
    {
        int frames = Math.Max(1, (int)Math.Round(seconds / Host.FrameStep));
        for (int i = 0; i <= frames; i++)
        {
            Host.SetMouse(Vector2.Lerp(from, to, i / (float)frames), true);
            Host.Frame();
        }
        Host.SetMouse(to, false);
        Host.Frame();
    }

    public static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    // The screen as text: scene, texts, buttons (with their image), the player's boat.
    public static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("scene " + SceneManager.GetActiveScene().name + string.Format(Inv, "  time {0:0.00}", Time.time));
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text))
                sb.AppendLine("  text " + Path(t.transform) + ": " + t.text.Replace("\n", "\\n"));
        foreach (var b in UnityEngine.Object.FindObjectsOfType<Selectable>())
            if (b.isActiveAndEnabled && (b is Button || b is Toggle))
                sb.AppendLine("  " + (b is Toggle tg ? (tg.isOn ? "toggle[x] " : "toggle[ ] ") : "button ") + Path(b.transform)
                    + (b.interactable ? "" : " (not interactable)") + (b.image != null && b.image.sprite != null && b.image.sprite.name != b.name ? " [" + b.image.sprite.name + "]" : ""));
        var boat = Dependencies.Get<Game>(false)?.PlayerSailBoat;
        if (boat != null)
        {
            var p = boat.transform.position;
            sb.AppendLine(string.Format(Inv, "  boat {0} at ({1:0.0}, {2:0.0}) heading {3:0} speed {4:0.0}",
                boat.Type, p.x, p.z, boat.transform.eulerAngles.y, boat.Body.velocity.magnitude));
        }
        return sb.ToString().TrimEnd();
    }
}
