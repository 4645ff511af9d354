// Stand-in for Unity: time, screen, input, logging, rendering values and the attributes that the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Set by the host
    public static class Time
    {
        /// <summary>
        /// In this stub deltaTime stays at 0.02 s unless it is assigned, whereas Unity measures it
        /// anew each frame; GameScene.Frames paces real-time runs by it.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    // Set by the host
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum KeyCode
    {
        E,
        R,
        Space,
    }

    // Set by the host: a click or a key is down for one frame, a held button until it is released
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;

        private static readonly HashSet<int> buttonsHeld = new HashSet<int>();
        private static readonly HashSet<int> buttonsDown = new HashSet<int>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetMouseButton(int button) => buttonsHeld.Contains(button) || buttonsDown.Contains(button);
        public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static void Click(int button) => buttonsDown.Add(button);
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        public static void Hold(int button, bool held)
        {
            if (held)
                buttonsHeld.Add(button);
            else
                buttonsHeld.Remove(button);
        }

        internal static void EndFrame()
        {
            buttonsDown.Clear();
            keysDown.Clear();
            mouseScrollDelta = Vector2.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        /// <summary>
        /// This stub prints the line and its duration to the console, whereas Unity draws the line
        /// in the Scene view and writes nothing to the log.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) =>
            Console.WriteLine($"Line {start} - {end} {color} for {duration} s");
    }

    public static class Application
    {
        // Read by the host, which stops
        public static bool QuitRequested { get; private set; }

        public static void Quit() => QuitRequested = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material { get; private set; } = new Material();

        internal override Component Copy()
        {
            var copy = (Renderer)base.Copy();
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public class Animator : Component
    {
        private Dictionary<string, int> integers = new Dictionary<string, int>();

        public int GetInteger(string name) => integers.TryGetValue(name, out int value) ? value : 0;
        public void SetInteger(string name, int value) => integers[name] = value;

        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            copy.integers = new Dictionary<string, int>(integers);
            return copy;
        }
    }
}
