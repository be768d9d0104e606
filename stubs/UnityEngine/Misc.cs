// Stand-in for Unity's small pieces: Debug (the console), Input, KeyCode, Screen, Application, the
// inspector attributes, ScriptableObject, and the coroutine types (Coroutine, WaitForSeconds,
// CustomYieldInstruction, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // The console is standard output; warnings and errors carry a prefix.
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Format(message));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Format(message));
        public static void LogError(object message) => Console.WriteLine("Error: " + Format(message));

        // How the engine reports an exception thrown by a script: type, message and the script's
        // part of the stack (the engine's reflection frames left out).
        internal static void LogException(Exception e)
        {
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
            string[] engine = { "System.Reflection.", "InvokeStub_", "UnityEngine.EngineLoop.<>", "UnityEngine.EngineLoop.Try(" };
            IEnumerable<string> frames = (e.StackTrace ?? string.Empty).Split('\n').TakeWhile(line => !engine.Any(line.Contains));
            foreach (string line in frames.Where(line => line.Trim().Length > 0))
                Console.WriteLine(line.TrimEnd());
        }

        static string Format(object message) => message == null ? "Null" : message.ToString();
    }

    // Fed by EngineLoop.Press: a key is held in the frame after each press (down in the first of
    // them), and up in the frame after the last.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        internal static void NextFrame()
        {
            up = new HashSet<KeyCode>(held.Except(pending));
            down = new HashSet<KeyCode>(pending.Except(held));
            held = new HashSet<KeyCode>(pending);
            pending.Clear();
        }

        internal static void Clear()
        {
            pending.Clear();
            held.Clear();
            down.Clear();
            up.Clear();
        }
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        C = 99
    }

    // A portrait phone screen.
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Application
    {
        public static bool isPlaying => true;

        // Quit raises quitting; the host decides how to stop (the Player ends its input loop).
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    // AddComponent adds the required component first.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }

    // Loaded by Resources.Load from <path>.json.
    public class ScriptableObject : Object
    {
    }

    // A running coroutine (what StartCoroutine returns); the engine steps it each frame.
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int resumeFrame;
        internal bool done;

        internal Coroutine()
        {
        }
    }

    // Waits scaled seconds.
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // A coroutine yielding one waits while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => keepWaiting;

        void IEnumerator.Reset()
        {
        }
    }

    // A coroutine yielding one waits until isDone.
    public class AsyncOperation
    {
        public virtual bool isDone => true;
    }
}
