// Stand-in for Unity's runtime services and plain components (Time, Random, Debug, Screen,
// Application, PlayerPrefs, JsonUtility, Resources, the yield instructions, audio, renderers,
// Canvas, CanvasGroup, the Android bridge, UnityEngine.Events): only the members the scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Random
    {
        // GAME_RANDOM_SEED makes a run repeatable; unset, every run differs, as in Unity.
        static readonly System.Random random = int.TryParse(Environment.GetEnvironmentVariable("GAME_RANDOM_SEED"), out var seed)
            ? new System.Random(seed) : new System.Random();

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * (float)random.NextDouble();

        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output with an Error: prefix, where Unity sends the message to its
        /// own log; the rule tests look for that prefix.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>
    /// Fixed at 1080 by 1920 in this stub, whereas Unity reports the real display's size.
    /// </summary>
    public static class Screen
    {
        // A phone's portrait screen.
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Application
    {
        /// <summary>The folder named by GAME_DATA_PATH, else one under the user's home; made on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "bounce-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only raises a flag on Engine and returns; Unity's Application.Quit closes the player
        /// itself.
        /// </summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    /// <summary>
    /// Reads and rewrites the whole JSON file on every get and set, so each change is on disk at
    /// once; Unity keeps the values in memory and writes them on Save or when quitting.
    /// </summary>
    public static class PlayerPrefs
    {
        class Prefs
        {
            public Dictionary<string, string> strings = new Dictionary<string, string>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Prefs Load() => System.IO.File.Exists(File)
            ? JsonSerializer.Deserialize<Prefs>(System.IO.File.ReadAllText(File), options) : new Prefs();

        static void Save(Prefs prefs) => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs, options));

        public static string GetString(string key, string defaultValue) =>
            Load().strings.TryGetValue(key, out var v) ? v : defaultValue;

        public static float GetFloat(string key, float defaultValue) =>
            Load().floats.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            var prefs = Load();
            prefs.strings[key] = value;
            Save(prefs);
        }

        public static void SetFloat(string key, float value)
        {
            var prefs = Load();
            prefs.floats[key] = value;
            Save(prefs);
        }
    }

    public static class JsonUtility
    {
        // Public fields only, as Unity's serializer; lists are replaced, not appended to.
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) =>
            string.IsNullOrWhiteSpace(json) ? default : JsonSerializer.Deserialize<T>(json, options);
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/NAME.* shipped beside the built program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            var file = Directory.Exists(folder)
                ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == path) : null;
            if (file == null) return null;
            return new TextAsset { name = path, text = System.IO.File.ReadAllText(file) } as T;
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float seconds;
        double until = -1;

        public WaitForSecondsRealtime(float time) { seconds = time; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Engine.realTime + seconds;
                return Engine.realTime < until - 1e-6;
            }
        }
    }

    public class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    /// <summary>The speaker's stand-in: Play prints a line naming the source and its volume.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying then stays true until Stop, since no clip ends here; in Unity it turns false
        /// when playback finishes.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("Sound: " + name + " (volume " + volume.ToString("0.##", CultureInfo.InvariantCulture) + ")");
        }

        public void Stop() => isPlaying = false;
    }

    /// <summary>A blank, named placeholder image.</summary>
    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    /// <summary>A blank, named placeholder sprite.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
        Material own;
        public Material material => own ??= new Material();
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
        Vector3[] points = new Vector3[0];

        public void SetPositions(Vector3[] positions) => points = positions.Take(positionCount).ToArray();
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    /// <summary>Android's Java side isn't here: a call prints its method and arguments.</summary>
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) =>
            Console.WriteLine("Java: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }

    public class UnityEvent<T0, T1>
    {
        readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (var l in listeners.ToArray()) l(arg0, arg1); }
    }
}
