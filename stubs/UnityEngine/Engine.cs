// Stand-in for Unity: the engine's own frame loop, which the host starts. Each frame: input,
// Start/Update, coroutines, tweens, Invoke timers, awaited continuations, LateUpdate, then the
// frame's destroys and a pending scene load.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<Object> destroyQueue = new HashSet<Object>();
        private static readonly List<(float at, Action action)> _timers = new List<(float, Action)>();
        private static readonly MainThreadContext _context = new MainThreadContext();
        private static bool _quit;

        /// <summary>Seconds between frames; 60 frames a second, as a plain display would give.</summary>
        public static float FrameTime = 1f / 60f;

        public static bool IsRunning => !_quit;

        /// <summary>Everything the scripts see is dropped: objects, timers, coroutines, settings, time.</summary>
        public static void Reset()
        {
            roots.Clear(); coroutines.Clear(); destroyQueue.Clear(); _timers.Clear();
            ScriptableObject.all.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            PlayerPrefs.values.Clear();
            Input.Clear();
            SceneManager.pending = null;
            _quit = false;
            Time.Restart();
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        internal static void Quit() => _quit = true;

        internal static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<Transform>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t.destroyed) continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        internal static void Schedule(float delay, Action action) => _timers.Add((Time.time + delay, action));

        internal static void Awake(Component c)
        {
            if (Loading || !(c is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        /// <summary>Scene building and cloning hold Awake back until the whole tree is in place.</summary>
        internal static bool Loading;

        internal static void AwakeTree(GameObject go)
        {
            if (Loading || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToList()) Awake(c);
            foreach (var child in go.transform.children.ToList()) AwakeTree(child.gameObject);
        }

        internal static void AwakeAll()
        {
            foreach (var t in roots.ToList()) AwakeTree(t.gameObject);
        }

        private static object Call(MonoBehaviour mb, string method)
        {
            var m = mb.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, null);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static List<MonoBehaviour> LiveBehaviours() =>
            AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>()
                .Where(b => b.enabled && b.awoken && !b.destroyed).ToList();

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            SynchronizationContext.SetSynchronizationContext(_context);
            Time.BeginFrame();
            foreach (var b in LiveBehaviours())
            {
                if (b.started || !b) continue;
                b.started = true;
                if (Call(b, "Start") is System.Collections.IEnumerator routine) b.StartCoroutine(routine);
            }
            foreach (var b in LiveBehaviours()) if (b.started && b.enabled && b) Call(b, "Update");
            foreach (var co in coroutines.ToList()) Guard(co.Step);
            coroutines.RemoveAll(c => c.done);
            DG.Tweening.DOTween.Step();
            var due = _timers.Where(t => t.at <= Time.time).ToList();
            _timers.RemoveAll(t => t.at <= Time.time);
            foreach (var t in due) Guard(t.action);
            _context.Pump();
            foreach (var b in LiveBehaviours()) if (b.started && b.enabled && b) Call(b, "LateUpdate");
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            Input.EndFrame();
            if (SceneManager.pending != null) SceneManager.LoadNow();
        }

        private static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                else roots.Remove(go.transform);
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            else if (o is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        /// <summary>Runs frames for the given seconds of real time.</summary>
        public static void RunFor(float seconds)
        {
            var end = Time.realtimeSinceStartup + seconds;
            while (!_quit && Time.realtimeSinceStartup < end) Frame();
        }

        /// <summary>Runs frames until the condition holds or the seconds run out; tells which.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            var end = Time.realtimeSinceStartup + seconds;
            while (!_quit && Time.realtimeSinceStartup < end)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        private static void Frame()
        {
            var start = Time.realtimeSinceStartup;
            Step();
            var left = FrameTime - (Time.realtimeSinceStartup - start);
            if (left > 0) Thread.Sleep(TimeSpan.FromSeconds(left));
        }

        /// <summary>
        /// The device loop: reads one input command a line (see Input.Command) while frames run,
        /// until Application.Quit, `quit` or the end of the input.
        /// </summary>
        public static void Run(TextReader commands)
        {
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = commands.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();
            float waitUntil = 0;
            while (!_quit)
            {
                if (Time.realtimeSinceStartup >= waitUntil && lines.TryTake(out var line))
                {
                    var wait = Input.Command(line, Console.Out);
                    waitUntil = Time.realtimeSinceStartup + wait;
                }
                else if (lines.IsCompleted && Time.realtimeSinceStartup >= waitUntil) break;
                Frame();
            }
        }

        /// <summary>Continuations of `await` posted here run inside the frame loop, as on Unity's main thread.</summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback, object)> _queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => _queue.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state) => d(state);

            public void Pump()
            {
                int n = _queue.Count;
                while (n-- > 0 && _queue.TryDequeue(out var work)) Guard(() => work.Item1(work.Item2));
            }
        }
    }
}
