// Stand-in for the Unity engine, written here: input, camera, scene loading, PlayerPrefs kept in
// a file, and Application.OpenURL (no browser here: it prints and keeps the address).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The host sets the mouse before a Step; Down and Up hold for the frame the state changed.</summary>
    public static class Input
    {
        internal static bool held;
        internal static bool down;
        internal static bool up;
        internal static Vector3 position;

        public static Vector3 mousePosition => position;

        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        public static bool GetMouseButton(int button) => button == 0 && held;

        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    /// <summary>An orthographic camera over a 540x960 pixel screen.</summary>
    public class Camera : Behaviour
    {
        private const float ScreenWidth = 540f;
        private const float ScreenHeight = 960f;

        /// <summary>Half the view's height in world units.</summary>
        public float orthographicSize = 8f;

        public static Camera main
        {
            get
            {
                foreach (var gameObject in Driver.objects)
                    if (gameObject.tag == "MainCamera" && gameObject.activeInHierarchy && gameObject.GetComponent<Camera>() != null)
                        return gameObject.GetComponent<Camera>();
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var unitsPerPixel = orthographicSize * 2f / ScreenHeight;
            var center = transform.position;
            return new Vector3(center.x + (position.x - ScreenWidth / 2f) * unitsPerPixel,
                center.y + (position.y - ScreenHeight / 2f) * unitsPerPixel, center.z + position.z);
        }
    }

    /// <summary>Values live in a plain text file, one key=value a line: Save writes it, the first read loads it.</summary>
    public static class PlayerPrefs
    {
        private static string _path;
        private static Dictionary<string, int> _values;

        private static Dictionary<string, int> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, int>();
                if (_path != null && File.Exists(_path))
                {
                    foreach (var line in File.ReadAllLines(_path))
                    {
                        var parts = line.Split('=');
                        if (parts.Length == 2 && int.TryParse(parts[1], out var value)) _values[parts[0]] = value;
                    }
                }
                return _values;
            }
        }

        internal static void Reset(string path)
        {
            _path = path;
            _values = null;
        }

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static void Save()
        {
            if (_path == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            File.WriteAllLines(_path, Values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public static class Application
    {
        /// <summary>The address OpenURL was given last.</summary>
        public static string OpenedUrl { get; internal set; }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            OpenedUrl = url;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The load happens at the next Step; an unknown name throws.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Driver.LoadScene(sceneName);
    }
}
