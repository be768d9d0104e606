// Not a Unity class: the host's side of the engine stand-in (the Player and the tests). It runs the
// frames Unity would run and holds the scene, timers and coroutines.
//
// Host API:
//   Step()           one frame (1/60 s unscaled): Start for new scripts, FixedUpdate, Update, due
//                    Invokes and timed Destroys, coroutines, LateUpdate, then the frame's Destroys.
//   Run(seconds)     as many frames as fit in the unscaled seconds (Run(1) is 60 frames).
//   Press(key)       the key is down (GetKeyDown, GetKey) in the next frame, and up in the one after.
//   Click(go)        a tap: OnPointerClick on the IPointerClickHandlers of go (or, if it has none,
//                    of its nearest parent that has one), as Unity's event system does.
//   Fill(component)  fills the component's null serialized fields (see Resources.Fill).
//   Reset()          destroys every scene object at once; forgets Destroy timers, Invokes,
//                    coroutines, input, the prefs in memory and PrefsFile (the file stays); Time
//                    starts again at frame 0 with timeScale 1. Loaded assets stay loaded.
//   PrefsFile        where PlayerPrefs persist as JSON. Assigning a path whose file exists loads it
//                    (replacing the prefs in memory); every SetInt/SetString then writes the whole
//                    file at once, so there is nothing left to save at exit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // Float steps of 1/60 s may fall a hair short of a due time: that counts as due.
        const double Epsilon = 1e-5;

        internal static readonly List<Transform> roots = new List<Transform>();
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<(Object obj, double due)> timedDestroys = new List<(Object, double)>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static string PrefsFile
        {
            get => PlayerPrefs.file;
            set => PlayerPrefs.Attach(value);
        }

        // Every live scene GameObject, active or not, in hierarchy order (no assets).
        internal static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                List<GameObject> result = new List<GameObject>();
                foreach (Transform root in roots)
                    Collect(root, result);
                return result;
            }
        }

        // Every live GameObject, assets (placeholder prefabs) included.
        internal static IEnumerable<GameObject> AllObjects => all.Where(g => !g.destroyed).ToList();

        static void Collect(Transform t, List<GameObject> result)
        {
            result.Add(t.gameObject);
            foreach (Transform child in t.children)
                Collect(child, result);
        }

        public static void Step()
        {
            Time.BeginFrame();
            Input.NextFrame();
            List<Component> components = SceneObjects.SelectMany(go => go.components).ToList();
            foreach (Component c in components)
            {
                if (Ready(c) && !c.started)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }
            SendAll(components, "FixedUpdate");
            SendAll(components, "Update");
            RunInvokes();
            RunRoutines();
            SendAll(components, "LateUpdate");
            EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds * 60 - 1e-3); i > 0; i--)
                Step();
        }

        public static void Press(KeyCode key) => Input.pending.Add(key);

        public static void Click(GameObject go)
        {
            if (!go || !go.activeInHierarchy)
            {
                Debug.LogWarning("Click: '" + (go ? go.name : "null") + "' is not an active object");
                return;
            }
            PointerEventData data = new PointerEventData { position = go.transform.position };
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<IPointerClickHandler> handlers = t.gameObject.components
                    .Where(c => c is IPointerClickHandler && (!(c is Behaviour b) || b.enabledValue)).Cast<IPointerClickHandler>().ToList();
                foreach (IPointerClickHandler h in handlers)
                    Try(() => h.OnPointerClick(data));
                if (handlers.Count > 0)
                    return;
            }
        }

        public static void Fill(Component component) => Resources.Fill(component, 1);

        public static void Reset()
        {
            for (int guard = 0; roots.Count > 0 && guard < 100; guard++)
            {
                foreach (Transform root in roots.ToArray())
                    DestroyNow(root.gameObject);
            }
            roots.Clear();
            all.RemoveAll(g => g.destroyed);
            toDestroy.Clear();
            timedDestroys.Clear();
            routines.Clear();
            invokes.Clear();
            Input.Clear();
            PlayerPrefs.Forget();
            Time.Reset();
        }

        internal static void Register(GameObject go)
        {
            all.Add(go);
            if (!go.isAssetRoot)
                roots.Add(go.transform);
        }

        // --- life cycle ---

        static bool Ready(Component c)
            => !c.destroyed && c.awoken && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabledValue);

        static void SendAll(List<Component> components, string message)
        {
            foreach (Component c in components)
            {
                if (c.started && Ready(c))
                    Send(c, message);
            }
        }

        // Fires OnEnable/OnDisable (and a first Awake) on the objects under go whose
        // activeInHierarchy changed since last seen; deactivation stops their coroutines.
        internal static void RefreshActive(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (go.destroyed || now == go.wasActive)
                return;
            go.wasActive = now;
            if (!now)
                StopRoutines(co => co.owner.go == go);
            foreach (Component c in go.components.ToArray())
            {
                if (now)
                    Activate(c);
                else
                    Deactivate(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                RefreshActive(child.gameObject);
        }

        // Awake the first time the component's object is active, then OnEnable if it is enabled.
        internal static void Activate(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy)
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (!c.enabledCalled && !c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabledValue))
            {
                c.enabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Deactivate(Component c)
        {
            if (!c.enabledCalled)
                return;
            c.enabledCalled = false;
            Send(c, "OnDisable");
        }

        // Calls the most-derived parameterless method of that name, private or public.
        internal static void Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m != null)
                Try(() => m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null));
        }

        // Runs script code: an exception is logged as Unity's console does, and the engine goes on.
        static bool Try(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
            return methods[(type, name)] = found;
        }

        internal static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        // The stand-in's own bases, whose fields are the engine's bookkeeping.
        internal static bool IsEngineBase(Type t)
            => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        // Unity's rule: public or [SerializeField], and not static, const, readonly or [NonSerialized].
        internal static bool IsSerialized(FieldInfo f)
            => !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        // --- Destroy ---

        internal static void DestroyLater(Object obj, float t)
        {
            if (Object.IsNull(obj))
                return;
            if (t <= 0)
                toDestroy.Add(obj);
            else
                timedDestroys.Add((obj, Time.scaledTime + t));
        }

        static void EndFrame()
        {
            foreach ((Object obj, double due) timed in timedDestroys.Where(p => p.due <= Time.scaledTime + Epsilon).ToList())
            {
                timedDestroys.Remove(timed);
                toDestroy.Add(timed.obj);
            }
            for (int i = 0; i < toDestroy.Count; i++)
                DestroyNow(toDestroy[i]);
            toDestroy.Clear();
            all.RemoveAll(g => g.destroyed);
            invokes.RemoveAll(i => i.target.destroyed);
        }

        // OnDisable, then OnDestroy (for what was awake), then the object counts as null.
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                go.dying = true;
                RefreshActive(go);
                Kill(go);
                go.transform.Detach();
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            }
            else if (obj is Component c)
            {
                Deactivate(c);
                StopRoutines(co => co.owner == c);
                if (c.awoken)
                    Send(c, "OnDestroy");
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Kill(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken)
                    Send(c, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray())
                Kill(child.gameObject);
        }

        // --- Invoke: runs on inactive objects and disabled scripts too, as in Unity ---

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            if (FindMethod(target.GetType(), method) == null)
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
            else
                invokes.Add((target, method, Time.scaledTime + time));
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
            => invokes.RemoveAll(i => ReferenceEquals(i.target, target) && i.method == method);

        // A timed Destroy is one of Unity's delayed calls too: due ones run with the Invokes, by due
        // time (the Destroy first at the same time), and take effect at once.
        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.due <= Time.scaledTime + Epsilon).OrderBy(i => i.due).ToList())
            {
                DestroyDue(i.due);
                if (invokes.Remove(i) && !i.target.destroyed)
                    Send(i.target, i.method);
            }
            DestroyDue(Time.scaledTime);
        }

        static void DestroyDue(double time)
        {
            foreach ((Object obj, double due) timed in timedDestroys.Where(p => p.due <= time + Epsilon).OrderBy(p => p.due).ToList())
            {
                timedDestroys.Remove(timed);
                DestroyNow(timed.obj);
            }
        }

        // --- coroutines ---

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            Advance(co);
            if (!co.done)
                routines.Add(co);
            return co;
        }

        // Runs to the next yield and notes what it waits for (from the next frame on).
        static void Advance(Coroutine co)
        {
            bool more = false;
            co.done = !Try(() => more = co.routine.MoveNext()) || !more;
            if (co.done)
                return;
            co.wait = co.routine.Current;
            co.resumeFrame = Time.frameCount + 1;
            if (co.wait is WaitForSeconds seconds)
                co.until = Time.scaledTime + seconds.seconds;
        }

        static bool IsDue(Coroutine co)
        {
            if (Time.frameCount < co.resumeFrame)
                return false;
            if (co.wait is WaitForSeconds)
                return co.until <= Time.scaledTime + Epsilon;
            if (co.wait is CustomYieldInstruction custom)
                return !custom.keepWaiting;
            if (co.wait is AsyncOperation operation)
                return operation.isDone;
            return true;
        }

        static void RunRoutines()
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                    co.done = true;
                bool due = false;
                if (!co.done && !Try(() => due = IsDue(co)))
                    co.done = true;
                if (due && !co.done)
                    Advance(co);
            }
            routines.RemoveAll(co => co.done);
        }

        static void StopRoutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in routines.Where(co => match(co)))
                co.done = true;
        }
    }
}
