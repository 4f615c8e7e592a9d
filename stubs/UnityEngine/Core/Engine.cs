// Stand-in for the Unity player: the host-side API and the frame loop (headless).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static partial class Engine {
        internal sealed class Invocation {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
        }

        const float Eps = 1e-4f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        internal static bool assetMode;
        internal static string activeScene = "";
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> log = new List<string>();
        static string loadRequest;
        static AsyncOperation loadOp;
        static int seq;

        // host: state the host sets and reads.
        public static bool EchoLog { get; set; } = true;
        public static IReadOnlyList<string> Log => log;
        public static int Frame => Time.frameCount;
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability InternetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        // host: raised once a frame with Time.deltaTime; by Reset. Subscribers are kept.
        public static event Action<float> TweenUpdate;
        public static event Action Resetting;

        static partial void ProcessPhysics();
        static partial void ProcessPointer();

        internal static void AddLog(string line) {
            log.Add(line);
            if (EchoLog) Console.WriteLine(line);
        }

        // host: every GameObject created while build runs is an asset (never simulated).
        public static GameObject BuildAsset(Func<GameObject> build) {
            bool was = assetMode;
            assetMode = true;
            try {
                return build();
            } finally {
                assetMode = was;
            }
        }

        // host
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // host: loads a scene at once (for the first load).
        public static void LoadScene(string name) => DoLoad(name);

        // host
        public static void SetScreen(int width, int height) {
            Screen.width = width;
            Screen.height = height;
        }

        // host
        public static void SetMouse(Vector2 screenPos) => Input.mouse = screenPos;

        // host
        public static void SetMouseButton(int button, bool down) => Input.hostButtons[button] = down;

        // host: the key is down on the next frame and up on the frame after.
        public static void PressKey(KeyCode key) => Input.queued.Add(key);

        // host: the player leaves for another app (false) or comes back (true); every active
        // behaviour gets OnApplicationPause, then OnApplicationFocus, as the player sends them.
        public static void SetFocus(bool focus) {
            foreach (var b in behaviours.ToArray()) {
                if (!b.awoken || b.destroyed || !b.isActiveAndEnabled) continue;
                Messages.Call(b, Messages.FindNamed(b.GetType(), "OnApplicationPause"), new object[] { !focus });
                Messages.Call(b, Messages.FindNamed(b.GetType(), "OnApplicationFocus"), new object[] { focus });
            }
        }

        // host: destroys everything and returns to a fresh start.
        public static void Reset(int seed = 0) {
            foreach (var go in objects.ToArray()) if (go.tr.parentT == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            scenes.Clear();
            loadRequest = null;
            loadOp = null;
            assetMode = false;
            activeScene = "";
            Input.Clear();
            PlayerPrefs.values.Clear();
            Time.frameCount = 0;
            Time.deltaTime = Time.unscaledDeltaTime = Time.time = Time.unscaledTime = 0;
            Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0;
            Time.timeScale = 1;
            SetScreen(1280, 720);
            Platform = RuntimePlatform.LinuxPlayer;
            InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // Random is reseeded from seed here, so runs repeat exactly; Unity picks a random seed
            // at startup unless a script calls Random.InitState. System.Random also gives a
            // different sequence from Unity's for the same seed.
            Random.rng = new System.Random(seed);
            log.Clear();
            Resetting?.Invoke();
        }

        // host: runs one frame.
        public static void Step(float dt = 1f / 30) {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            // Any dt is used as given, however large; Unity caps Time.deltaTime at
            // Time.maximumDeltaTime, which is a third of a second by default.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            // realtimeSinceStartup advances only by the step size here, so it never counts
            // wall-clock time, unlike Unity, where it follows real time regardless of frames.
            Time.realtimeSinceStartup += dt;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Input.BeginFrame();
            RunStarts();
            try { ProcessPhysics(); } catch (Exception e) { Debug.LogException(e); }
            try { ProcessPointer(); } catch (Exception e) { Debug.LogException(e); }
            RunUpdates(false);
            RunCoroutines();
            RunInvokes();
            try { TweenUpdate?.Invoke(Time.deltaTime); } catch (Exception e) { Debug.LogException(e); }
            RunUpdates(true);
            RunDestroys();
            if (loadRequest != null) {
                string name = loadRequest;
                var op = loadOp;
                loadRequest = null;
                loadOp = null;
                DoLoad(name);
                if (op != null) op.isDone = true;
            }
        }

        // host
        public static void Run(float seconds, float dt = 1f / 30) {
            int n = (int)Math.Ceiling(seconds / dt - Eps);
            for (int i = 0; i < n; i++) Step(dt);
        }

        // host: steps until cond holds (checked before each frame); false if maxSeconds pass first.
        public static bool RunUntil(Func<bool> cond, float maxSeconds = 60, float dt = 1f / 30) {
            int n = (int)Math.Ceiling(maxSeconds / dt - Eps);
            for (int i = 0; i < n; i++) {
                if (cond()) return true;
                Step(dt);
            }
            return cond();
        }

        // Components of type T on live scene objects, in hierarchy order.
        internal static List<T> SceneComponents<T>(bool includeInactive = false) {
            var r = new List<T>();
            foreach (var go in objects.ToArray()) if (go.tr.parentT == null) Walk(go, r, includeInactive);
            return r;
        }

        static void Walk<T>(GameObject go, List<T> r, bool includeInactive) {
            if (go.destroyed || (!includeInactive && !go.active)) return;
            foreach (var c in go.components) if (c is T t) r.Add(t);
            foreach (var k in go.tr.children) Walk(k.go, r, includeInactive);
        }

        internal static void Register(GameObject go) {
            go.seq = ++seq;
            objects.Add(go);
            foreach (var c in go.components) if (c is MonoBehaviour mb) RegisterBehaviour(mb);
        }

        internal static void RegisterBehaviour(MonoBehaviour mb) {
            mb.seq = ++seq;
            mb.messages = Messages.For(mb.GetType());
            mb.order = mb.messages.order;
            int i = behaviours.Count;
            while (i > 0 && behaviours[i - 1].order > mb.order) i--;
            behaviours.Insert(i, mb);
        }

        static void Preorder(GameObject go, List<GameObject> list) {
            list.Add(go);
            foreach (var k in go.tr.children) Preorder(k.go, list);
        }

        // Brings every behaviour under root in line with its activation (Awake, OnEnable, OnDisable),
        // in execution order, then hierarchy order.
        internal static void Refresh(GameObject root) {
            if (root.isAsset) return;
            var list = new List<GameObject>();
            Preorder(root, list);
            var mbs = new List<MonoBehaviour>();
            foreach (var go in list) foreach (var c in go.components) if (c is MonoBehaviour mb) mbs.Add(mb);
            foreach (var mb in mbs.OrderBy(b => b.order)) {
                if (mb.destroyed || mb.go.isAsset) continue;
                UpdateState(mb, mb.go.activeInHierarchy);
                if (!mb.go.activeInHierarchy) StopCoroutines(mb);
            }
        }

        internal static void UpdateState(MonoBehaviour mb, bool active) {
            if (active && !mb.awoken) {
                mb.awoken = true;
                Messages.Call(mb, mb.messages.awake);
                if (mb.destroyed) return;
                active = mb.go.activeInHierarchy;
            }
            bool should = active && mb.isEnabled && mb.awoken && !mb.go.destroying;
            if (should && !mb.onEnabled) {
                mb.onEnabled = true;
                Messages.Call(mb, mb.messages.onEnable);
            } else if (!should && mb.onEnabled) {
                mb.onEnabled = false;
                Messages.Call(mb, mb.messages.onDisable);
            }
        }

        static void StopCoroutines(MonoBehaviour mb) {
            foreach (var co in coroutines) if (co.owner == (object)mb) co.Kill();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method) {
            if (routine == null) return null;
            if (mb.go.isAsset || !mb.go.activeInHierarchy || mb.destroyed) {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{mb.go.name}' is inactive!");
                return null;
            }
            var co = new Coroutine(mb, routine, method, null);
            coroutines.Add(co);
            co.Resume();
            return co;
        }

        // A finished coroutine resumes whoever waits on it at once.
        internal static void CoroutineEnded(Coroutine co) {
            foreach (var w in coroutines.ToArray()) {
                if (!w.done && w.wait == co) {
                    w.wait = null;
                    w.Resume();
                }
            }
        }

        static void RunStarts() {
            for (;;) {
                var pending = behaviours.FindAll(b => !b.started && b.awoken && !b.destroyed && b.isEnabled && b.go.activeInHierarchy);
                if (pending.Count == 0) return;
                foreach (var b in pending) {
                    if (b.started || b.destroyed || !b.isEnabled || !b.go.activeInHierarchy) continue;
                    b.started = true;
                    if (Messages.Call(b, b.messages.start) is IEnumerator routine) StartCoroutine(b, routine, "Start");
                }
            }
        }

        static void RunUpdates(bool late) {
            foreach (var b in behaviours.ToArray()) {
                var mi = late ? b.messages.lateUpdate : b.messages.update;
                if (mi != null && b.started && !b.destroyed && b.isEnabled && b.go.activeInHierarchy) Messages.Call(b, mi);
            }
        }

        static void RunCoroutines() {
            foreach (var co in coroutines.ToArray()) {
                if (co.done) continue;
                if (co.owner.destroyed) { co.Kill(); continue; }
                if (co.frame < Time.frameCount && co.Ready()) co.Resume();
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes() {
            var due = invokes.FindAll(i => i.due <= Time.time + Eps);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (var i in due) {
                if (!invokes.Remove(i) || i.owner.destroyed) continue;
                var mi = Messages.FindNamed(i.owner.GetType(), i.method);
                if (mi == null) Debug.LogError($"Trying to Invoke method: {i.owner.GetType().Name}.{i.method} couldn't be called.");
                else Messages.Call(i.owner, mi);
            }
        }

        static void RunDestroys() {
            for (;;) {
                var due = pendingDestroys.FindAll(p => p.due <= Time.time + Eps);
                if (due.Count == 0) return;
                pendingDestroys.RemoveAll(p => p.due <= Time.time + Eps);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        internal static void DestroyNow(Object obj) {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go) DestroyObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c) {
                if (c is MonoBehaviour mb) Teardown(mb);
                c.go.components.Remove(c);
                c.destroyed = true;
                Forget();
            } else obj.destroyed = true;
        }

        static void Teardown(MonoBehaviour mb) {
            if (mb.onEnabled) {
                mb.onEnabled = false;
                Messages.Call(mb, mb.messages.onDisable);
            }
            if (mb.awoken) Messages.Call(mb, mb.messages.onDestroy);
        }

        static void DestroyObject(GameObject root) {
            if (root.destroying) return;
            var list = new List<GameObject>();
            Preorder(root, list);
            foreach (var go in list) go.destroying = true;
            foreach (var go in list) {
                foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) Teardown(mb);
            }
            root.tr.parentT?.children.Remove(root.tr);
            root.tr.parentT = null;
            foreach (var go in list) {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            Forget();
        }

        // Drops destroyed objects from the frame lists.
        static void Forget() {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            foreach (var co in coroutines) if (co.owner.destroyed) co.done = true;
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        internal static void RequestLoad(string name, AsyncOperation op) {
            loadRequest = name;
            loadOp = op;
        }

        static void DoLoad(string name) {
            if (!scenes.TryGetValue(name, out var build)) {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (var go in objects.ToArray()) {
                if (go.tr.parentT == null && !go.dontDestroy) DestroyNow(go);
            }
            pendingDestroys.RemoveAll(p => p.obj.destroyed);
            activeScene = name;
            Time.timeSinceLevelLoad = 0;
            build();
        }
    }
}
