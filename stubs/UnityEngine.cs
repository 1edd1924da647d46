// Stand-in for the Unity engine: only what the menu scene's scripts call, and what the example and tests need to
// drive it. AddComponent calls Awake; Engine.Step is one frame: each component's Start once, then the coroutines
// that are due (WaitForSeconds in real time, `yield return null` = next frame). PlayerPrefs live in memory and Save
// writes them to a file beside the program, read back at the next start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Component
    {
        public GameObject gameObject;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(routine);
        }
    }

    public sealed class GameObject
    {
        private readonly List<Component> components = new List<Component>();

        public bool activeSelf = true;

        public void SetActive(bool value)
        {
            // Only sets the flag; Unity would also send OnEnable or OnDisable, and deactivating
            // the object stops its behaviours' coroutines.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
                Engine.Call(behaviour, "Awake");
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>The engine's frame loop, which the start calls once a frame.</summary>
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<(IEnumerator routine, DateTime due)> waiting = new List<(IEnumerator, DateTime)>();

        public static void Step()
        {
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started).ToList())
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            var due = waiting.Where(w => w.due <= DateTime.Now).ToList();
            waiting.RemoveAll(due.Contains);
            foreach (var w in due)
            {
                Resume(w.routine);
            }
        }

        /// <summary>Unloads the scene: every component and coroutine is gone, nobody is signed in.</summary>
        public static void Reset()
        {
            behaviours.Clear();
            waiting.Clear();
            Application.quitting = false;
            Social.Active = new Local();
        }

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // Any yield other than WaitForSeconds, a nested IEnumerator included, only waits
                // for the next Step here, whereas Unity runs a yielded enumerator as a nested
                // coroutine and waits for it to finish.
                double seconds = routine.Current is WaitForSeconds wait ? wait.seconds : 0;
                waiting.Add((routine, DateTime.Now.AddSeconds(seconds)));
            }
        }

        internal static void Call(MonoBehaviour behaviour, string message)
        {
            // The method's return value is dropped, so a Start written as an IEnumerator never
            // runs its body here, while Unity starts it as a coroutine.
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Console.WriteLine("ERROR: " + message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }
    }

    public static class PlayerPrefs
    {
        private static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static readonly Dictionary<string, string> values = File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue)
        {
            // Ints and strings share one text store, so GetInt on a non-numeric string throws and
            // GetString on an int gives its digits; Unity keeps the types apart and returns the
            // default.
            return values.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value.ToString();
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        public static void Save()
        {
            File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static string identifier = "";

        /// <summary>Set by Quit; the start's loop ends on it.</summary>
        public static bool quitting;

        /// <summary>When set, answers in place of the machine's network interfaces (for tests).</summary>
        public static NetworkReachability? reachability;

        public static NetworkReachability internetReachability
        {
            get
            {
                return reachability ?? (NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
            }
        }

        public static void Quit()
        {
            // Only raises the flag the start's loop reads; Unity's player shuts itself down.
            quitting = true;
        }
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }

    /// <summary>The platform before any other is activated: its user is not signed in and can't sign in.</summary>
    internal sealed class Local : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser
        {
            get { return this; }
        }

        public bool authenticated
        {
            get { return false; }
        }

        public string userName
        {
            get { return ""; }
        }

        public void Authenticate(Action<bool> callback)
        {
            // Always fails here, whereas Unity's default local platform signs its local user in
            // and answers success.
            callback(false);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback(false);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Not signed in: no achievements to show");
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }
}
