// Stand-in for Unity's engine services: Time, Screen, Input, Application, SystemInfo (DEVICE_MEMORY), Debug,
// PlayerPrefs (a JSON file named by PLAYERPREFS_FILE), JsonUtility and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float timeScale = 1;
        public static float time => (float)now;
        public static float deltaTime => Engine.FrameTime * timeScale;
        public static float unscaledDeltaTime => Engine.FrameTime;
    }

    public struct Resolution
    {
        public int width, height;
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 and writable here. In Unity, width and height are read-only and
        /// report the real screen or window, and currentResolution reports the display mode rather
        /// than these two fields.
        /// </summary>
        public static int width = 1280, height = 720;
        public static ScreenOrientation orientation = ScreenOrientation.AutoRotation;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode { Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public static class Input
    {
        internal static Touch[] frameTouches = new Touch[0];
        internal static KeyCode[] frameKeys = new KeyCode[0];

        public static Touch[] touches => frameTouches;
        public static bool GetKeyDown(KeyCode key) => frameKeys.Contains(key);
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate = -1;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Comes from the DEVICE_MEMORY setting, falling back to 2048, and is read once when the
        /// class is first used. Unity instead reports the device's actual memory in megabytes.
        /// </summary>
        public static int systemMemorySize = Engine.Setting("DEVICE_MEMORY", 2048);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class PlayerPrefs
    {
        private static string path;
        private static Dictionary<string, object> values;

        /// <summary>Read again whenever PLAYERPREFS_FILE names another file.</summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                var file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (string.IsNullOrEmpty(file)) file = "playerprefs.json";
                if (file != path)
                {
                    path = file;
                    values = new Dictionary<string, object>();
                    if (File.Exists(file))
                        foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                            values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
                }
                return values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Every set rewrites the whole JSON file at once. Unity keeps changes in memory until
            // PlayerPrefs.Save or a normal quit.
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            Values.Clear();
            File.WriteAllText(path, "{}");
        }
    }

    public static class JsonUtility
    {
        /// <summary>Fills the public fields named in the JSON, creating ScriptableObjects and arrays.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            Fill(objectToOverwrite, JsonDocument.Parse(json).RootElement);

        private static void Fill(object target, JsonElement json)
        {
            foreach (var p in json.EnumerateObject())
            {
                var field = target.GetType().GetField(p.Name);
                if (field != null) field.SetValue(target, Read(p.Value, field.FieldType, field.GetValue(target)));
            }
        }

        private static object Read(JsonElement json, Type type, object existing)
        {
            if (type == typeof(string)) return json.GetString();
            if (type == typeof(int)) return json.GetInt32();
            if (type == typeof(float)) return json.GetSingle();
            if (type == typeof(bool)) return json.GetBoolean();
            if (type.IsEnum) return Enum.ToObject(type, json.GetInt32());
            if (type.IsArray)
            {
                var items = json.EnumerateArray().Select(e => Read(e, type.GetElementType(), null)).ToArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            var value = existing ?? (typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type));
            Fill(value, json);
            return value;
        }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.registry.OfType<T>().Where(o => !o.destroyed).ToArray();
    }
}
