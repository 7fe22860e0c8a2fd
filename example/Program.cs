using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The example player: does Unity's part for the game's scripts. It registers the scenes and prefabs,
/// loads "init", runs the frame loop and takes typed input, one command a line, from standard input
/// or from the file named on the command line.
/// </summary>
public static class Player
{
    public static void Main(string[] args)
    {
        Start();
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while (!Host.quitting && (line = input.ReadLine()) != null)
            Run(line);
    }

    /// <summary>Registers scenes and prefabs and opens the first scene.</summary>
    public static void Start()
    {
        Host.AddShader("Standard");
        Prefabs.Make();
        Scenes.Register();
        SceneManager.LoadScene("init");
        Host.Step();
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs one command: wait, send, set, key, hold, release, mouse, click, axis, touch, show or quit.</summary>
    public static void Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        switch (w[0])
        {
            case "wait": Host.Wait(F(w[1])); break;
            case "send": Send(Find(w[1]), w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
            case "set": Set(Find(w[1]), string.Join(" ", w.Skip(2)).Trim('"')); break;
            case "key": Host.Press(Key(w[1])); Host.Step(); Host.Release(Key(w[1])); Host.Step(); break;
            case "hold": Host.Press(Key(w[1])); Host.Step(); break;
            case "release": Host.Release(Key(w[1])); Host.Step(); break;
            case "mouse": Host.Mouse(new Vector3(F(w[1]), F(w[2]))); Host.Step(); break;
            case "click":
                KeyCode b = KeyCode.Mouse0 + (w.Length > 3 ? int.Parse(w[3]) : 0);
                Host.Mouse(new Vector3(F(w[1]), F(w[2])));
                Host.Press(b); Host.Step(); Host.Release(b); Host.Step();
                break;
            case "axis": Host.Axis(string.Join(" ", w.Skip(1).Take(w.Length - 2)), F(w[^1])); Host.Step(); break;
            case "touch":
                TouchPhase phase = w[1] == "down" ? TouchPhase.Began : w[1] == "move" ? TouchPhase.Moved : TouchPhase.Ended;
                Host.Touch(phase, w.Length > 3 ? new Vector2(F(w[2]), F(w[3])) : Vector2.zero);
                Host.Step();
                break;
            case "show": Show(Find(w[1]).transform, ""); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);

    /// <summary>A root object by name, then children by name, inactive ones too; "#N" takes the N-th child, from 0.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        Transform t = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(r => r.parent == null && r.name == parts[0]);
        foreach (string p in parts.Skip(1))
        {
            if (t == null) break;
            t = p.StartsWith("#") ? t.GetChild(int.Parse(p.Substring(1))) : t.Find(p);
        }
        if (t == null) throw new ArgumentException("no object at " + path);
        return t.gameObject;
    }

    static void Send(GameObject target, string method, string arg)
    {
        if (arg == null) { target.SendMessage(method); return; }
        ParameterInfo p = target.GetComponents<Component>()
            .Select(c => c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .FirstOrDefault(m => m != null && m.GetParameters().Length == 1)?.GetParameters()[0];
        if (p == null) throw new ArgumentException("no " + method + "(arg) on " + target.name);
        Type t = p.ParameterType;
        object value =
            arg.StartsWith("@") ? (t == typeof(GameObject) ? Find(arg.Substring(1)) : (object)Find(arg.Substring(1)).GetComponent(t))
            : t == typeof(string) ? arg.Trim('"')
            : Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
        target.SendMessage(method, value);
    }

    /// <summary>Sets a control's value as the player's click or typing would, calling no handler.</summary>
    static void Set(GameObject g, string v)
    {
        if (g.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = bool.Parse(v);
        if (g.GetComponent<Slider>() is Slider slider) slider.value = F(v);
        if (g.GetComponent<Dropdown>() is Dropdown drop) drop.value = int.Parse(v);
        if (g.GetComponent<InputField>() is InputField input) input.text = v;
    }

    /// <summary>Prints the subtree: names, active flags and the values of the UI controls; for other objects their
    /// pose, renderer and playing sound.</summary>
    static void Show(Transform t, string indent)
    {
        GameObject g = t.gameObject;
        string line = indent + g.name + (g.activeSelf ? "" : " (inactive)");
        if (g.GetComponent<Text>() is Text text) line += " Text=\"" + text.text + "\"";
        if (g.GetComponent<InputField>() is InputField input) line += " InputField=\"" + input.text + "\"";
        if (g.GetComponent<Toggle>() is Toggle toggle) line += " Toggle=" + toggle.isOn;
        if (g.GetComponent<Slider>() is Slider slider) line += " Slider=" + slider.value.ToString(CultureInfo.InvariantCulture);
        if (g.GetComponent<Dropdown>() is Dropdown drop) line += " Dropdown=" + drop.value + (drop.options.Count > drop.value && drop.value >= 0 ? " (" + drop.options[drop.value].text + ")" : "");
        if (g.GetComponent<Image>() is Image image) line += " Image" + (image.color != Color.white ? "=" + image.color : "") + (image.sprite != null ? " (sprite)" : "");
        if (!(t is RectTransform))
        {
            line += " position=" + t.position + " rotation=" + t.eulerAngles;
            if (g.GetComponent<Renderer>() is Renderer r)
                line += " renderer=" + (r.enabled ? "on" : "off") + (r.sharedMaterial != null ? " material=" + r.sharedMaterial.name + " " + r.sharedMaterial.color : "");
            if (g.GetComponent<AudioSource>() is AudioSource a && (a.isPlaying || Host.OneShot(a) != null))
                line += " playing=" + (a.isPlaying ? a.clip : Host.OneShot(a)).name;
        }
        Console.WriteLine(line);
        foreach (Transform c in t) Show(c, indent + "  ");
    }
}
