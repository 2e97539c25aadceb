// Stand-in for the Unity engine API: input fed by the host, screen, camera, application, saved preferences
// and the log, written from what the game's scripts call. No rendering: the camera only maps points.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static Vector2 pointer, lastPointer, delta;
        static bool held, wasHeld, down, up;
        static GameObject target, pressed;

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; }

        public static void SetPointer(Vector2 screenPosition, bool isHeld, GameObject onObject = null)
        {
            pointer = screenPosition;
            held = isHeld;
            target = onObject;
        }

        /// <summary>
        /// Only button 0 is ever reported here, from the host's held flag; Unity also reports the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? delta.x * 0.1f : axisName == "Mouse Y" ? delta.y * 0.1f : 0;

        internal static void BeginFrame()
        {
            down = held && !wasHeld;
            up = !held && wasHeld;
            delta = pointer - lastPointer;
            mousePosition = pointer;
        }

        internal static void SendMouseEvents()
        {
            if (down)
            {
                pressed = target != null && target.activeInHierarchy ? target : null;
                pressed?.SendMessage("OnMouseDown");
            }
            else if (held && pressed) pressed.SendMessage("OnMouseDrag");
            if (up && pressed)
            {
                pressed.SendMessage("OnMouseUp");
                pressed = null;
            }
        }

        internal static void EndFrame()
        {
            wasHeld = held;
            lastPointer = pointer;
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Only sets a flag for the host; Unity's Quit closes the running player.
        /// </summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        /// <summary>
        /// Maps as an unrotated orthographic camera centred on its own position; Unity uses the
        /// camera's real projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector3 half = Vector3.Scale(rect.lossyScale, rect.sizeDelta) / 2f;
            Vector3 min = Camera.main.WorldToScreenPoint(rect.position - half);
            Vector3 max = Camera.main.WorldToScreenPoint(rect.position + half);
            return screenPoint.x >= min.x && screenPoint.x <= max.x && screenPoint.y >= min.y && screenPoint.y <= max.y;
        }
    }

    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values;

        public static string path
        {
            get => file ??= Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PoolGame", "PlayerPrefs.txt");
            set
            {
                file = value;
                values = null;
            }
        }

        static Dictionary<string, string> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        /// <summary>
        /// Each set rewrites the whole file at once, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or a normal quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Moves its content with the pointer while the pointer is held on it; no inertia or elasticity.
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        private bool dragging;
        private Vector3 last;

        void Update()
        {
            Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (Input.GetMouseButtonDown(0)) dragging = RectTransformUtility.RectangleContainsScreenPoint((RectTransform)transform, Input.mousePosition);
            else if (dragging && Input.GetMouseButton(0)) content.position += new Vector3(world.x - last.x, 0, 0);
            else dragging = false;
            last = world;
        }
    }
}
