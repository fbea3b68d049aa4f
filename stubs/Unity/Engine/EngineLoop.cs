// Stand-in for the Unity engine's player loop (not a Unity API: the host's handle on the engine).
// Runs the messages as Unity does: Awake and OnEnable when an object becomes active, Start before
// its first Update, Update every frame, coroutines and invokes, OnDisable and OnDestroy, and
// destruction at the end of the frame. An exception in a message is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private class Invoke
        {
            public MonoBehaviour Target;
            public string Method;
            public float Due;
            public float Rate;
        }

        private static readonly HashSet<Behaviour> _awoken = new HashSet<Behaviour>();
        private static readonly HashSet<Behaviour> _started = new HashSet<Behaviour>();
        private static readonly HashSet<Behaviour> _onEnabled = new HashSet<Behaviour>();
        private static readonly List<(Object obj, float due)> _destroyQueue = new List<(Object, float)>();
        private static readonly List<Invoke> _invokes = new List<Invoke>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<Coroutine> _endOfFrame = new List<Coroutine>();

        /// <summary>Actions queued from other threads (network callbacks), run at the start of the next frame.</summary>
        private static readonly List<Action> _mainThread = new List<Action>();

        public static int FrameCount { get; private set; }

        public static void RunOnMainThread(Action action)
        {
            lock (_mainThread) _mainThread.Add(action);
        }

        /// <summary>Runs one frame: Start, Update, coroutines, invokes, LateUpdate, end of frame, destruction.</summary>
        public static void Frame()
        {
            Time.BeginFrame();
            FrameCount++;
            List<Action> queued;
            lock (_mainThread) { queued = _mainThread.ToList(); _mainThread.Clear(); }
            foreach (var a in queued) Safe(a);

            var live = LiveBehaviours();
            foreach (var b in live)
                if (b.isActiveAndEnabled && !b._destroyed && _started.Add(b)) Call(b, "Start");
            foreach (var b in live)
                if (b.isActiveAndEnabled && !b._destroyed && _started.Contains(b)) Call(b, "Update");
            // A coroutine advances only while its behaviour is active and enabled, so disabling a
            // script pauses its coroutines here, while Unity keeps running them until the object
            // is deactivated or the script is destroyed.
            foreach (var b in live.OfType<MonoBehaviour>())
                foreach (var co in b._coroutines.ToList())
                    if (!co.Finished && b.isActiveAndEnabled && !_endOfFrame.Contains(co)) co.Step();
            DG.Tweening.DOTween.Update(Time.deltaTime);
            RunInvokes();
            foreach (var b in live)
                if (b.isActiveAndEnabled && !b._destroyed && _started.Contains(b)) Call(b, "LateUpdate");
            var endOfFrame = _endOfFrame.ToList();
            _endOfFrame.Clear();
            foreach (var co in endOfFrame) if (!co.Finished) co.Step(true);
            ProcessDestroys();
        }

        private static List<Behaviour> LiveBehaviours() =>
            GameObject.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<Behaviour>()).ToList();

        internal static void WaitEndOfFrame(Coroutine co) => _endOfFrame.Add(co);

        private static void RunInvokes()
        {
            foreach (var inv in _invokes.ToList())
            {
                if (inv.Target == null) { _invokes.Remove(inv); continue; }
                if (Time.time < inv.Due || !inv.Target.isActiveAndEnabled) continue;
                if (inv.Rate >= 0) inv.Due = Time.time + Math.Max(inv.Rate, 0.0001f); else _invokes.Remove(inv);
                Call(inv.Target, inv.Method);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate) =>
            _invokes.Add(new Invoke { Target = target, Method = method, Due = Time.time + time, Rate = rate });

        internal static void ComponentAdded(Component comp)
        {
            if (comp is Behaviour b && comp.gameObject.activeInHierarchy) Activate(b);
        }

        internal static void TreeCreated(GameObject root)
        {
            if (root.activeInHierarchy) ActivateTree(root, true);
        }

        internal static void ActivationChanged(GameObject go, bool active) => ActivateTree(go, active);

        internal static void ParentChanged(GameObject go, bool wasActive, bool wasTemplate)
        {
            bool isTemplate = go.IsTemplate;
            bool now = go.activeInHierarchy && !isTemplate;
            bool before = wasActive && !wasTemplate;
            if (now != before) ActivateTree(go, now);
        }

        private static void ActivateTree(GameObject go, bool active)
        {
            var behaviours = new List<Behaviour>();
            Gather(go, behaviours);
            if (active)
            {
                foreach (var b in behaviours) if (!b._destroyed && b.gameObject.activeInHierarchy) Activate(b);
            }
            else
            {
                foreach (var b in behaviours) Deactivate(b);
            }
        }

        private static void Gather(GameObject go, List<Behaviour> into)
        {
            into.AddRange(go.Components.OfType<Behaviour>());
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Gather(child.gameObject, into);
        }

        private static void Activate(Behaviour b)
        {
            if (_awoken.Add(b)) Call(b, "Awake");
            if (b.enabled && !b._destroyed && b.gameObject.activeInHierarchy && _onEnabled.Add(b)) Call(b, "OnEnable");
        }

        private static void Deactivate(Behaviour b)
        {
            if (_onEnabled.Remove(b)) Call(b, "OnDisable");
            if (b is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (enabled) Activate(b);
            else if (_onEnabled.Remove(b)) Call(b, "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float due) => _destroyQueue.Add((obj, due));

        private static void ProcessDestroys()
        {
            var due = _destroyQueue.Where(d => d.due <= Time.time).ToList();
            _destroyQueue.RemoveAll(d => due.Any(x => ReferenceEquals(x.obj, d.obj) && x.due == d.due));
            foreach (var d in due) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            if (obj is GameObject go) DestroyTrees(new[] { go });
            else if (obj is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject, while Unity refuses
                // to destroy a Transform and logs an error instead.
                if (c is Transform) DestroyNow(c.gameObject);
                else DestroyComponent(c);
            }
            else obj._destroyed = true;
        }

        /// <summary>As Unity: OnDisable over the whole trees, then OnDestroy with every component still attached, then removal.</summary>
        private static void DestroyTrees(IEnumerable<GameObject> roots)
        {
            var tree = new List<GameObject>();
            foreach (var root in roots) Collect(root, tree);
            var behaviours = tree.SelectMany(g => g.Components.OfType<Behaviour>()).ToList();
            foreach (var b in behaviours) Deactivate(b);
            foreach (var b in behaviours) if (_awoken.Remove(b)) Call(b, "OnDestroy");
            foreach (var g in tree)
            {
                foreach (var c in g.Components.ToList()) DestroyComponent(c);
                g._destroyed = true;
                GameObject.Forget(g);
            }
            foreach (var root in roots) root.transform.SetParentSilently(null);
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            if (go._destroyed) return;
            into.Add(go);
            foreach (Transform child in go.transform) Collect(child.gameObject, into);
        }

        private static void DestroyComponent(Component c)
        {
            if (c._destroyed) return;
            if (c is Behaviour b)
            {
                Deactivate(b);
                if (_awoken.Remove(b)) Call(b, "OnDestroy");
                _started.Remove(b);
                _invokes.RemoveAll(i => ReferenceEquals(i.Target, b));
            }
            c._destroyed = true;
            if (!(c is Transform)) c.gameObject?.Components.RemoveAll(x => ReferenceEquals(x, c));
        }

        /// <summary>Destroys every scene object (a scene change).</summary>
        public static void UnloadScene()
        {
            DestroyTrees(GameObject.SceneObjects().Where(g => g.transform.parent == null).ToList());
        }

        /// <summary>OnApplicationPause(paused) to every active script, as a phone sends it when the app goes to the background and back.</summary>
        internal static void SendApplicationPause(bool paused)
        {
            foreach (var b in LiveBehaviours().Where(b => b.isActiveAndEnabled))
            {
                MethodInfo m = null;
                for (var t = b.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod("OnApplicationPause", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(bool) }, null);
                try { m?.Invoke(b, new object[] { paused }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        /// <summary>A lost network: closes the connected sockets that the running coroutines work on (their own or their owner's).</summary>
        internal static void CloseSockets()
        {
            var states = LiveBehaviours().OfType<MonoBehaviour>().SelectMany(b => b._coroutines).SelectMany(co => co.Frames).ToList();
            var holders = states.Concat(states.SelectMany(FieldValues)).ToList();
            foreach (var socket in holders.SelectMany(FieldValues).OfType<System.Net.Sockets.Socket>().Distinct().ToList())
                if (socket.Connected) socket.Close();
        }

        private static IEnumerable<object> FieldValues(object obj) => obj == null || obj is string || obj.GetType().IsPrimitive ? Enumerable.Empty<object>() :
            obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(f => f.GetValue(obj)).Where(v => v != null);

        internal static void Send(Component target, string method)
        {
            foreach (var c in target.gameObject.Components.OfType<MonoBehaviour>().ToList())
                if (c.isActiveAndEnabled) Call(c, method);
        }

        private static void Call(Component target, string method)
        {
            var m = Find(target.GetType(), method);
            if (m == null) return;
            try
            {
                var result = m.Invoke(target, null);
                if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo Find(Type type, string method)
        {
            if (_methods.TryGetValue((type, method), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return _methods[(type, method)] = found;
        }

        internal static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private readonly MonoBehaviour _owner;
        private object _waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            Routine = routine;
            _stack.Push(routine);
        }

        internal IEnumerator Routine { get; }

        internal IEnumerable<IEnumerator> Frames => _stack;

        internal bool Finished { get; set; }

        private int _lastFrame = -1;

        internal void Step(bool endOfFrame = false)
        {
            if (Finished) return;
            if (!endOfFrame && (_lastFrame == EngineLoop.FrameCount || !Ready())) return;
            _lastFrame = EngineLoop.FrameCount;
            _waitingOn = null;
            while (_stack.Count > 0)
            {
                var top = _stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (Finished) return;
                if (!more) { _stack.Pop(); continue; }
                var current = top.Current;
                if (current is IEnumerator nested) { _stack.Push(nested); continue; }
                if (current is WaitForEndOfFrame) { EngineLoop.WaitEndOfFrame(this); return; }
                _waitingOn = current is WaitForSeconds w ? (object)(Time.time + w.Seconds) : current;
                return;
            }
            Finish();
        }

        private void Finish()
        {
            Finished = true;
            _owner._coroutines.Remove(this);
        }

        private bool Ready()
        {
            switch (_waitingOn)
            {
                case null: return true;
                case float until: return Time.time >= until;
                case Coroutine other: return other.Finished;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }
}
