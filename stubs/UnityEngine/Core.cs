// Stand-in for the Unity engine (written for this project): time, logging, application, resources and attributes.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        /// <summary>
        /// Fixed at 0.02 seconds in this stub, whereas Unity's deltaTime is the measured length of
        /// each frame.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, string text)
        {
            Console.WriteLine(type == LogType.Log ? text : $"[{type}] {text}");
            Application.Log(text, type);
        }
        public static void Log(object message) => Write(LogType.Log, message?.ToString());
        public static void LogError(object message) => Write(LogType.Error, message?.ToString());
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.ToString());
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;
        public static bool isPlaying => true;
        public static bool isEditor => false;

        internal static void Log(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);

        public static void Quit()
        {
            // Only raises quitting and sends OnApplicationQuit; unlike Unity, the process keeps
            // running afterwards.
            quitting?.Invoke();
            foreach (var go in EngineHost.LiveObjects().Where(g => g.activeInHierarchy))
                foreach (var c in go.GetComponents<MonoBehaviour>()) EngineHost.Send(c, "OnApplicationQuit");
        }

        internal static void ResetAll() { logMessageReceived = null; quitting = null; }
    }

    public static class Resources
    {
        /// <summary>Finds Resources/name.* beside the program; the clip holds only its name.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder) || !Directory.EnumerateFiles(folder, Path.GetFileName(path) + ".*").Any()) return null;
            // Only AudioClip requests find anything in this stub, whereas Unity's Resources.Load
            // returns assets of any type.
            if (!typeof(T).IsAssignableFrom(typeof(AudioClip))) return null;
            return (T)(Object)new AudioClip { name = Path.GetFileName(path) };
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1920 by 1080 in this stub, whereas Unity reports the real screen size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class InspectorNameAttribute : PropertyAttribute { public InspectorNameAttribute(string displayName) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
    }

    public enum KeyCode { None, UpArrow, DownArrow, E, Q }
}

namespace UnityEngine.Assertions
{
    /// <summary>The scripts only name the namespace.</summary>
    public static class Assert { }
}
