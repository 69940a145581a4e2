using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.VFX;

/// <summary>
/// The host: does what Unity's player does for the game. It registers the scenes, loads scene 0,
/// and reads one command a line, passing the user's clicks and input in and running the frames.
/// </summary>
public static class Program
{
    public static bool Quit { get; private set; }

    public static void Main(string[] args)
    {
        Boot(args.Contains("android"));
        string line;
        while (!Quit && (line = Console.ReadLine()) != null)
        {
            Execute(line, Console.Out);
        }
    }

    /// <summary>Registers the scenes in build order and loads scene 0.</summary>
    public static void Boot(bool android)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Quit = false;
        Application.quitting += () => Quit = true;
        SceneManager.AddScene("MainScene", () => Scenes.MainScene(android));
        SceneManager.AddScene("MainMenuScene", Scenes.MainMenuScene);
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>Carries out one command; every input is followed by one frame.</summary>
    public static void Execute(string line, TextWriter output)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        try
        {
            switch (words[0])
            {
                case "click":
                    Click(Find(words[1]), words[2], words.Skip(3).ToArray());
                    break;
                case "set":
                    Set(Find(words[1]), float.Parse(words[2]));
                    break;
                case "type":
                    var field = Find(words[1]).GetComponent<TMP_InputField>() ?? throw new ArgumentException(words[1] + " is no input field");
                    string.Join(" ", words.Skip(2)).ToList().ForEach(field.Append);
                    break;
                case "input":
                    var input = UnityEngine.Object.FindObjectOfType<PlayerInput>() ?? throw new ArgumentException("no player input");
                    input.Perform(words[1], words.Length > 3 ? new Vector2(float.Parse(words[2]), float.Parse(words[3])) : (object)float.Parse(words[2]));
                    break;
                case "gui":
                    GUILayout._clicked = string.Join(" ", words.Skip(1));
                    Engine.Frame();
                    if (GUILayout._clicked != null)
                    {
                        GUILayout._clicked = null;
                        output.WriteLine("no button " + string.Join(" ", words.Skip(1)));
                    }
                    return;
                case "wait":
                    Engine.Run(float.Parse(words[1]));
                    return;
                case "load":
                    SceneManager.LoadScene(int.Parse(words[1]));
                    break;
                case "show":
                    Show(output);
                    return;
                default:
                    output.WriteLine("unknown command " + words[0] + ": click, set, type, input, gui, wait, load or show");
                    return;
            }
            Engine.Frame();
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is TargetInvocationException)
        {
            output.WriteLine(e is IndexOutOfRangeException ? "missing arguments to " + words[0] : (e.InnerException ?? e).Message);
        }
    }

    static GameObject Find(string name)
    {
        return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy) ?? throw new ArgumentException("no active object named " + name);
    }

    static void Click(GameObject target, string method, string[] args)
    {
        foreach (var component in target.GetComponents<Component>())
        {
            foreach (var candidate in component.GetType().GetMethods().Where(m => m.Name == method))
            {
                var parameters = candidate.GetParameters();
                if (args.Length <= parameters.Length && parameters.Count(p => !p.IsOptional) <= args.Length)
                {
                    candidate.Invoke(component, parameters.Select((p, i) => i < args.Length ? Convert.ChangeType(args[i], p.ParameterType) : p.DefaultValue).ToArray());
                    return;
                }
            }
        }
        throw new ArgumentException(target.name + " has no " + method + " taking " + args.Length + " arguments");
    }

    static void Set(GameObject target, float value)
    {
        if (target.GetComponent<Slider>() is Slider slider)
        {
            slider.value = value;
        }
        else if (target.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
        {
            dropdown.value = (int)value;
        }
        else
        {
            throw new ArgumentException(target.name + " is no slider or dropdown");
        }
    }

    /// <summary>What the screen would show: each active object with what it draws or plays.</summary>
    static void Show(TextWriter output)
    {
        foreach (var gameObject in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var line = new StringBuilder(gameObject.name + " " + gameObject.transform.position);
            foreach (var component in gameObject.GetComponents<Component>())
            {
                line.Append(component switch
                {
                    Health health => " HP " + health.HP + "/" + health.MaxHP,
                    AudioSource audio when audio.isPlaying => " playing " + audio.clip.name + " volume " + audio.volume,
                    VisualEffect effect => " vfx " + string.Join(" ", effect._values.Select(v => v.Key + "=" + v.Value)) + (effect._lastEvent == null ? "" : " event " + effect._lastEvent),
                    TextMeshProUGUI text => " text \"" + text.text.Replace("\n", " ") + "\"",
                    TMP_InputField field => " text \"" + field.text + "\"",
                    Slider slider => " value " + slider.value,
                    TMP_Dropdown dropdown => " value " + dropdown.value,
                    Camera camera => " size " + camera.orthographicSize.ToString("F2"),
                    _ => ""
                });
            }
            output.WriteLine(line);
        }
    }
}
