// Stand-in for Unity's player loop and scene loading, driven by the host program (example/):
// scenes built by registered builders, Awake/Start/Update by name, coroutines, one frame's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator routine; public double at; }

        public const double FrameSeconds = 0.1;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static string pendingScene;
        internal static bool loading;
        internal static double now;

        /// <summary>The name of the scene loaded last.</summary>
        public static string Scene { get; private set; }
        /// <summary>Set by Application.Quit: the host ends the run.</summary>
        public static bool Quit { get; internal set; }

        public static void Register(string scene, Action build) => builders[scene] = build;

        /// <summary>Marks an object as a prefab: outside every scene, only Instantiate uses it.</summary>
        public static void MakePrefab(GameObject gameObject) => gameObject.prefab = true;

        /// <summary>The objects of the loaded scene (and those kept across loads), in the order made.</summary>
        public static IEnumerable<GameObject> Live() => objects.Where(g => !g.Root.prefab).ToList();

        /// <summary>Forgets every object, routine, saved preference and the time: a fresh start.</summary>
        public static void Reset()
        {
            foreach (var g in objects) g.destroyed = true;
            objects.Clear();
            pendingDestroy.Clear();
            routines.Clear();
            pendingScene = Scene = null;
            now = 0;
            Quit = false;
            PlayerPrefs.DeleteAll();
        }

        /// <summary>Loads a scene now, as the player does at launch.</summary>
        public static void Load(string scene)
        {
            SceneManagement.SceneManager.LoadScene(scene);
            EndFrame();
        }

        /// <summary>One frame: the time grows, the input is set, ui (a click) runs, then every
        /// Update, the coroutines whose wait is over, and the destroys and scene load asked for.</summary>
        public static void Frame(KeyCode? key = null, Touch? touch = null, Action ui = null)
        {
            now += FrameSeconds;
            Input.key = key;
            Input.touch = touch;
            RunStarts();
            ui?.Invoke();
            foreach (var behaviour in Behaviours())
                if (behaviour.Alive && behaviour.started && behaviour.isActiveAndEnabled) Call(behaviour, "Update");
            foreach (var r in routines.ToList())
                if (routines.Contains(r) && r.at <= now + 1e-6 && r.owner.Alive && r.owner.gameObject.activeInHierarchy)
                    Resume(r.owner, r.routine);
            Input.key = null;
            Input.touch = null;
            EndFrame();
        }

        /// <summary>A click on a button: nothing when it is not interactable or not shown.</summary>
        public static void Click(UI.Button button) =>
            Frame(ui: () => { if (button.interactable && button.IsActive()) button.onClick.Invoke(); });

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            routines.RemoveAll(r => r.routine == routine);
            if (routine.MoveNext())
                routines.Add(new Routine { owner = owner, routine = routine, at = now + ((routine.Current as WaitForSeconds)?.seconds ?? 0) });
        }

        internal static void Awake(MonoBehaviour behaviour) => Call(behaviour, "Awake");

        static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void RunStarts()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (var behaviour in Behaviours().Where(b => !b.started && b.isActiveAndEnabled))
                {
                    behaviour.started = again = true;
                    Call(behaviour, "Start");
                }
            }
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var found = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (found != null) { ((Action)found.CreateDelegate(typeof(Action), behaviour))(); return; }
            }
        }

        static void EndFrame()
        {
            DestroyPending();
            if (pendingScene == null) return;
            string scene = pendingScene;
            pendingScene = null;
            if (!builders.TryGetValue(scene, out var build)) throw new ArgumentException("No scene is registered as '" + scene + "'");
            pendingDestroy.AddRange(objects.Where(g => !g.Root.kept));
            DestroyPending();
            Scene = scene;
            int first = objects.Count;
            loading = true;
            try { build(); } finally { loading = false; }
            foreach (var behaviour in objects.Skip(first).Where(g => !g.Root.prefab).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                Awake(behaviour);
            RunStarts();
            DestroyPending();
        }

        static void DestroyPending()
        {
            foreach (var gameObject in pendingDestroy.ToList()) Remove(gameObject);
            pendingDestroy.Clear();
            routines.RemoveAll(r => !r.owner.Alive);
        }

        static void Remove(GameObject gameObject)
        {
            foreach (var child in gameObject.transform.children.ToList()) Remove(child.gameObject);
            gameObject.transform.SetParent(null);
            gameObject.destroyed = true;
            objects.Remove(gameObject);
        }
    }

    public static class Input
    {
        internal static KeyCode? key;
        internal static Touch? touch;

        public static bool GetKeyDown(KeyCode code) => key == code;
        public static bool GetKeyDown(string keyName) => key.HasValue && string.Equals(key.ToString(), keyName, StringComparison.OrdinalIgnoreCase);
        public static int touchCount => touch.HasValue ? 1 : 0;
        public static Touch GetTouch(int index) => touch.Value;
    }

    public static class Time
    {
        public static float time => (float)Player.now;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) => Player.pendingScene = sceneName;
    }
}
