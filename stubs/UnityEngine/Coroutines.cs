// Stand-in for Unity's coroutine and Invoke machinery: yield instructions and their scheduler in the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> wait;
        internal bool endOfFrame, done;
        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    // Polled like a nested IEnumerator: MoveNext is keepWaiting.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    internal static class Coroutines
    {
        internal static List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!mb.Alive || !mb.gameObject.Running)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, root = routine, methodName = name };
            co.stack.Push(routine);
            all.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (var co in all) if (ReferenceEquals(co.owner, mb) && match(co)) co.done = true;
        }

        // endOfFrame false: after Update (null, WaitForSeconds...); true: after OnGUI (WaitForEndOfFrame).
        internal static void Tick(bool endOfFrame)
        {
            foreach (var co in all.ToArray())
            {
                if (co.done) continue;
                if (!co.owner.Alive || !co.owner.gameObject.Running) { co.done = true; continue; }
                if (co.endOfFrame != endOfFrame) continue;
                co.endOfFrame = false;
                Step(co);
            }
            all.RemoveAll(c => c.done);
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.wait != null) { if (!co.wait()) return; co.wait = null; }
                var e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var y = e.Current;
                if (y is WaitForEndOfFrame) { co.endOfFrame = true; return; }
                if (y is WaitForSeconds)
                {
                    float t = Time.time + ((WaitForSeconds)y).seconds;
                    co.wait = () => Time.time >= t;
                    return;
                }
                // Here any number of coroutines may wait on the same Coroutine, while Unity logs
                // an error when a second coroutine waits on one that another is already waiting
                // on.
                if (y is Coroutine) { var c = (Coroutine)y; co.wait = () => c.done; continue; }
                if (y is AsyncOperation) { var a = (AsyncOperation)y; co.wait = () => a.isDone; continue; }
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                int f = Time.frameCount;
                co.wait = () => Time.frameCount > f;
                return;
            }
        }
    }

    internal static class Invokes
    {
        class Entry { public MonoBehaviour owner; public string name; public float at, rate; public bool dead; }
        static List<Entry> all = new List<Entry>();

        internal static void Add(MonoBehaviour mb, string name, float time, float rate)
        {
            all.Add(new Entry { owner = mb, name = name, at = Time.time + time, rate = rate });
        }
        internal static void Cancel(MonoBehaviour mb, string name)
        {
            foreach (var e in all) if (ReferenceEquals(e.owner, mb) && (name == null || e.name == name)) e.dead = true;
        }
        internal static bool Has(MonoBehaviour mb, string name)
        {
            return all.Exists(e => !e.dead && ReferenceEquals(e.owner, mb) && (name == null || e.name == name));
        }
        internal static void Clear() { all.Clear(); }

        // Invokes go on while the object is inactive; they end with it.
        internal static void Tick()
        {
            foreach (var e in all.ToArray())
            {
                if (e.dead) continue;
                if (!e.owner.Alive) { e.dead = true; continue; }
                if (Time.time < e.at) continue;
                var m = Engine.FindMethod(e.owner.GetType(), e.name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
                if (e.rate > 0 && m != null) e.at += e.rate; else e.dead = true;
                if (m != null) Engine.Invoke(e.owner, m, null);
            }
            all.RemoveAll(e => e.dead);
        }
    }
}
