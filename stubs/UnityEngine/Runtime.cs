// Stand-in for Unity's runtime services (UnityEngine.CoreModule, AudioModule, IMGUIModule): Debug
// to the console, Application.Quit, PlayerPrefs kept in a file, Screen, the orthographic Camera,
// AudioSource and AudioClip, GUILayout.Button and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        /// <summary>
        /// Warnings and errors print like Log in this stub, with no level, unlike Unity, which
        /// marks each as a warning or an error.
        /// </summary>
        public static void LogWarning(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Quit only raises quitting here and the process goes on, unlike a Unity player, which
        /// closes.
        /// </summary>
        public static void Quit() => quitting?.Invoke();

        internal static void Reset() => quitting = null;
    }

    public static class PlayerPrefs
    {
        /// <summary>The folder that holds PlayerPrefs.txt.</summary>
        public static string Folder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BossFight");

        static string FilePath => Path.Combine(Folder, "PlayerPrefs.txt");

        static Dictionary<string, float> Read()
        {
            return File.Exists(FilePath)
                ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture))
                : new Dictionary<string, float>();
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static float GetFloat(string key) => Read().TryGetValue(key, out var value) ? value : 0;

        public static void SetFloat(string key, float value)
        {
            var prefs = Read();
            prefs[key] = value;
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value.ToString("R", CultureInfo.InvariantCulture)));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here, unlike Unity, which reports the real window.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public float orthographicSize { get; set; } = 5;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var eye = transform.position;
            float height = 2 * orthographicSize, width = height * Screen.width / Screen.height;
            return new Vector3(eye.x + (position.x / Screen.width - 0.5f) * width, eye.y + (position.y / Screen.height - 0.5f) * height, eye.z + position.z);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        bool _playing;
        float _startedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying => _playing && clip != null && (loop || Time.unscaledTime - _startedAt < clip.length);

        public void Play()
        {
            _playing = true;
            _startedAt = Time.unscaledTime;
        }

        public void Stop() => _playing = false;
    }

    public static class GUILayout
    {
        /// <summary>The label the host clicked, until a Button with that label takes it.</summary>
        internal static string _clicked;

        /// <summary>
        /// Nothing is drawn here; true comes once, for the label in _clicked, unlike Unity, which
        /// draws a button and reports real clicks.
        /// </summary>
        public static bool Button(string text)
        {
            if (text != _clicked)
            {
                return false;
            }
            _clicked = null;
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8)
        {
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
