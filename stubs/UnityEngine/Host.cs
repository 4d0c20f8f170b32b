// Stand-in for what the Unity player does around the scripts: the console player and the tests drive the engine through this (engine not rebuilt here)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        // If set, every Debug.Log line goes here too.
        public static Action<string> LogHook;

        // Destroys everything, forgets scenes and prefabs, time 0, input cleared, PlayerPrefs re-read from the data folder.
        public static void Reset()
        {
            Runtime.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            Resources.Reset();
            // Unity seeds Random differently on each start, but here every reset seeds 0, so runs
            // repeat.
            Random.InitState(0);
        }

        // Build index = registration order; `build` makes the scene's root objects (their Awake waits until it returns).
        public static void RegisterScene(string name, Action build)
        {
            if (!Runtime.scenes.ContainsKey(name)) Runtime.sceneOrder.Add(name);
            Runtime.scenes[name] = build;
        }

        // Built on the first Resources.Load(name): `build` gets the prefab's root (never alive) and adds what it holds.
        public static void RegisterPrefab(string name, Action<GameObject> build) => Runtime.prefabs[name] = build;
        public static bool IsPrefab(string name) => Runtime.prefabs.ContainsKey(name);

        // An object whose contents the scene file would hold: children and components the code asks of it are made blank.
        public static GameObject MarkBlank(GameObject go) { go.blank = true; return go; }

        // A single load, now (the first scene).
        public static void LoadScene(string name) => Runtime.OnMain(() => Runtime.LoadNow(name, false));

        // Runs `action` as the scripts' main thread does: task continuations it starts run before this returns.
        public static void Run(Action action) => Runtime.OnMain(action);

        public static void Frame() => Runtime.Frame();
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Runtime.Frame(); }
        public static void Wait(float seconds) => RunFrames((int)Math.Ceiling(seconds * 60.0 - 1e-6));

        // Input for the coming frames: one event is applied per frame, in order.
        public static void MouseDown(Vector3 screenPos) => Input.Queue(() => { Input.mouse = screenPos; Input.Press(0); });
        public static void MouseMove(Vector3 screenPos) => Input.Queue(() => Input.mouse = screenPos);
        public static void MouseUp(Vector3 screenPos) => Input.Queue(() => { Input.mouse = screenPos; Input.Release(0); });
        public static void KeyPress(KeyCode key)
        {
            Input.Queue(() => Input.PressKey(key));
            Input.Queue(() => Input.ReleaseKey(key));
        }

        public static IEnumerable<GameObject> Roots => Runtime.Roots;
        // Kept by DontDestroyOnLoad (it or its root): it stands in no scene that is loaded.
        public static bool IsKept(GameObject go) => go.transform.root.gameObject.ddol;
        // An Animator parameter as the code set it; null when never set.
        public static object AnimatorParameter(Animator animator, string name) => animator.Parameter(name);
        public static string SceneName => Runtime.sceneName;
        public static bool QuitRequested => Runtime.quitRequested;
        public static void Seed(int seed) => Random.InitState(seed);
        // The app going to the background (true) or coming back (false): OnApplicationPause to every live script,
        // with OnApplicationFocus around it as a device sends them (focus lost before the pause, regained after).
        public static void ApplicationPause(bool paused)
        {
            if (paused) Runtime.SendToAll("OnApplicationFocus", false);
            Runtime.SendToAll("OnApplicationPause", paused);
            if (!paused) Runtime.SendToAll("OnApplicationFocus", true);
        }

        // Re-reads PlayerPrefs from the data folder (FANTASY_JOURNEY_DATA).
        public static void ResetPrefs() => PlayerPrefs.Reload();
    }
}
