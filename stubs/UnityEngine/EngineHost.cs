// Engine stand-in: the host-facing side of it, not an engine API. The host and the tests register
// scene builders and assets here, load a scene, run frames, press keys, touch and size the screen.
// One scene is held at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public static class EngineHost {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static string pendingScene;
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static List<MonoBehaviour> awakeLater;
        private static int frame;

        public static int screenWidth = 800, screenHeight = 480;
        public static string persistentDataPath = ".";
        public static bool quit;
        public static string sceneName { get; private set; }
        public static Action<string> sceneLoaded;

        /// <summary>
        /// The scene's game objects, in the order they were made.
        /// </summary>
        public static GameObject[] objects { get { return scene.ToArray(); } }

        public static void AddScene(string name, Action build) {
            builders[name] = build;
        }

        /// <summary>
        /// Registers an asset for Resources.Load; a game object leaves the scene with its children.
        /// </summary>
        public static void AddAsset(string path, Object asset) {
            assets[path] = asset;
            if (asset is GameObject) {
                Unload((GameObject)asset);
            }
        }

        private static void Unload(GameObject go) {
            go.inScene = false;
            scene.Remove(go);
            foreach (Transform child in go.transform.children) {
                Unload(child.gameObject);
            }
        }

        /// <summary>
        /// Replaces the scene at once; Awake runs once the whole scene is built.
        /// </summary>
        public static void LoadScene(string name) {
            foreach (GameObject go in scene.ToArray()) {
                Object.DestroyImmediate(go);
            }
            routines.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            awakeLater = new List<MonoBehaviour>();
            builders[name]();
            List<MonoBehaviour> scripts = awakeLater;
            awakeLater = null;
            sceneName = name;
            if (sceneLoaded != null) {
                sceneLoaded(name);
            }
            foreach (MonoBehaviour script in scripts) {
                Awake(script);
            }
        }

        public static void Run(float seconds) {
            for (int i = 0; i < Math.Round(seconds * 60) && !quit; i++) {
                Frame();
            }
        }

        /// <summary>
        /// One frame of 1/60 s: Start where due, FixedUpdate, Update, coroutines, then the end of
        /// the frame's destruction and scene change.
        /// </summary>
        public static void Frame() {
            frame++;
            Time.deltaTime = 1f / 60;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in scene.ToArray()) {
                foreach (Component component in go.components.ToArray()) {
                    if (component is MonoBehaviour) {
                        scripts.Add((MonoBehaviour)component);
                    }
                }
            }
            foreach (MonoBehaviour script in scripts) {
                if (Live(script) && !script.started) {
                    script.started = true;
                    Call(script, "Start", null);
                }
            }
            foreach (string message in new[] { "FixedUpdate", "Update" }) {
                foreach (MonoBehaviour script in scripts) {
                    if (Live(script)) {
                        Call(script, message, null);
                    }
                }
            }
            foreach (Routine routine in routines.ToArray()) {
                if (!Live(routine.owner) || (frame >= routine.resumeFrame && Time.time >= routine.resumeAt && !Step(routine))) {
                    routines.Remove(routine);
                }
            }
            Input.down.Clear();
            Input.up.Clear();
            if (Input.touchCount > 0 && Input.touchList[0].phase == TouchPhase.Ended) {
                Input.touchList = new Touch[0];
            } else if (Input.touchCount > 0) {
                Input.touchList[0].phase = TouchPhase.Stationary;
            }
            foreach (Object obj in destroyQueue.ToArray()) {
                Object.DestroyImmediate(obj);
            }
            destroyQueue.Clear();
            if (pendingScene != null) {
                LoadScene(pendingScene);
            }
        }

        public static void Press(KeyCode key) {
            Input.down.Add(key);
        }

        public static void Release(KeyCode key) {
            Input.up.Add(key);
        }

        /// <summary>
        /// Begins the touch, or moves it where one is down.
        /// </summary>
        public static void Touch(float x, float y) {
            TouchPhase phase = Input.touchCount > 0 ? TouchPhase.Moved : TouchPhase.Began;
            Input.touchList = new Touch[] { new Touch { position = new Vector2(x, y), phase = phase } };
        }

        public static void Untouch() {
            if (Input.touchCount > 0) {
                Input.touchList[0].phase = TouchPhase.Ended;
            }
        }

        private static bool Live(MonoBehaviour script) {
            return !script.destroyed && script.enabled && script.gameObject.inScene;
        }

        internal static void Awake(MonoBehaviour script) {
            if (awakeLater != null) {
                awakeLater.Add(script);
            } else if (script.gameObject.inScene) {
                Call(script, "Awake", null);
            }
        }

        /// <summary>
        /// Calls the script's method of that name, the most derived one, private or not; an
        /// exception is logged and the frame goes on, as in the engine.
        /// </summary>
        internal static void Call(MonoBehaviour script, string methodName, object value) {
            string key = script.GetType().FullName + "." + methodName;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method)) {
                for (Type type = script.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType) {
                    foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (m.Name == methodName && m.GetParameters().Length <= 1) {
                            method = m;
                        }
                    }
                }
                methods[key] = method;
            }
            if (method != null) {
                try {
                    method.Invoke(script, method.GetParameters().Length == 0 ? null : new object[] { value });
                } catch (TargetInvocationException e) {
                    Report(e.InnerException);
                }
            }
        }

        private static void Report(Exception e) {
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + e.StackTrace.Split('\n')[0].Trim());
        }

        private class Routine {
            internal MonoBehaviour owner;
            internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            internal int resumeFrame;
            internal float resumeAt;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
            Routine routine = new Routine();
            routine.owner = owner;
            routine.stack.Push(body);
            if (Step(routine)) {
                routines.Add(routine);
            }
        }

        /// <summary>
        /// Runs the routine to its next wait: null waits a frame, WaitForSeconds its time, a WWW
        /// its download, a nested IEnumerator its own end. False once the routine has ended.
        /// </summary>
        private static bool Step(Routine routine) {
            try {
                while (routine.stack.Count > 0) {
                    IEnumerator top = routine.stack.Peek();
                    if (!top.MoveNext()) {
                        routine.stack.Pop();
                        continue;
                    }
                    if (top.Current is IEnumerator) {
                        routine.stack.Push((IEnumerator)top.Current);
                        continue;
                    }
                    if (top.Current is WWW) {
                        ((WWW)top.Current).Finish();
                    }
                    WaitForSeconds wait = top.Current as WaitForSeconds;
                    routine.resumeFrame = frame + 1;
                    routine.resumeAt = wait != null ? Time.time + wait.seconds : 0;
                    return true;
                }
            } catch (Exception e) {
                Report(e);
            }
            return false;
        }
    }
}
