// Stand-in for the Unity engine: assets, log, clock and keys, and the frame step that the host
// (examples/Play) and the tests drive in Unity's place.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space,
        W,
        A,
        S,
        D,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow
    }

    public static class Engine
    {
        /// <summary>
        /// One frame: sets the clock and the keys held, then runs Update on every live behaviour.
        /// </summary>
        public static void Step(float time, params KeyCode[] keysHeld)
        {
            Time.deltaTime = time - Time.time;
            Time.time = time;
            Input.HeldBefore = Input.Held;
            Input.Held = new HashSet<KeyCode>(keysHeld);
            // A behaviour destroyed by an earlier Update in this frame is skipped.
            foreach (var behaviour in Object.Live.ToArray().Where(Object.Live.Contains))
            {
                behaviour.Send("Update");
            }
        }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> Held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> HeldBefore = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Held.Contains(key) && !HeldBefore.Contains(key);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Finds an asset in Resources/ beside the build by its name without extension. A prefab is
    /// its lines, a text asset its text, a texture a blank placeholder, and a ScriptableObject
    /// `Field: value` lines, a value being "x, y" or another asset's name.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        private static Object Load(string path, Type type)
        {
            var file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
            if (file == null) return null;
            if (type == typeof(GameObject)) return new GameObject(path) { PrefabLines = File.ReadAllLines(file) };
            if (type == typeof(TextAsset)) return new TextAsset { name = path, text = File.ReadAllText(file) };
            if (type == typeof(Texture)) return new Texture { name = path };

            var asset = (Object)Activator.CreateInstance(type);
            asset.name = path;
            foreach (var line in File.ReadAllLines(file).Where(line => line.Contains(':')))
            {
                var parts = line.Split(':', 2);
                var field = type.GetField(parts[0].Trim());
                var value = parts[1].Trim();
                var xy = value.Split(',');
                field.SetValue(asset, field.FieldType == typeof(Vector2Int) ? new Vector2Int(int.Parse(xy[0]), int.Parse(xy[1])) : Load(value, field.FieldType));
            }
            return asset;
        }
    }
}
