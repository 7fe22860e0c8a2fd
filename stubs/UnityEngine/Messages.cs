// Stand-in for SendMessage / BroadcastMessage (by reflection, private methods too) and for coroutines
// (null waits a frame, WaitForSeconds waits game time, WaitForEndOfFrame resumes at the end of the
// frame, a WWW resumes once loaded).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Candidates(Type type, string name)
        {
            if (!cache.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null; t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
                cache[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        static bool Deliver(GameObject go, string name, object value, bool hasValue)
        {
            bool found = false;
            foreach (Component c in go.components.ToList())
            {
                MethodInfo[] ms = Candidates(c.GetType(), name);
                MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (hasValue ? 1 : 0)) ?? ms.FirstOrDefault();
                if (m == null || c.destroyed) continue;
                found = true;
                ParameterInfo[] ps = m.GetParameters();
                // When no value is sent, a method that takes one parameter still runs here,
                // getting the type's default or null; Unity instead logs an error that the
                // function requires a parameter.
                object arg = hasValue ? value : ps.Length == 1 && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null;
                Engine.Invoke(m, c, ps.Length == 0 ? null : new[] { arg });
            }
            return found;
        }

        internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (!Deliver(go, name, value, hasValue) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void Broadcast(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool found = false;
            foreach (GameObject g in go.Subtree(false).ToList())
                found |= Deliver(g, name, value, hasValue);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + name + " has no receiver!");
        }
    }

    public class YieldInstruction { }
    public class Coroutine : YieldInstruction { internal bool done; }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    static class Coroutines
    {
        class Routine
        {
            internal MonoBehaviour owner;
            internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
            internal Coroutine handle = new Coroutine();
            internal double resumeAt;
            internal int afterFrame;
            internal bool endOfFrame;
            internal Coroutine waitFor;
        }

        static readonly List<Routine> all = new List<Routine>();

        internal static void Reset() => all.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator e)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(e);
            all.Add(r);
            Step(r);
            return r.handle;
        }

        static void Finish(Routine r)
        {
            r.handle.done = true;
            all.Remove(r);
        }

        static void Step(Routine r)
        {
            while (true)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(r); return; }
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0) { Finish(r); return; }
                    continue;
                }
                r.afterFrame = Engine.frame;
                r.resumeAt = 0;
                r.waitFor = null;
                switch (top.Current)
                {
                    case IEnumerator nested: r.stack.Push(nested); continue;
                    case WaitForSeconds w: r.resumeAt = Time.now + w.seconds; return;
                    case WaitForEndOfFrame _: r.endOfFrame = true; return;
                    case Coroutine c: r.waitFor = c; return;
                    default: return;
                }
            }
        }

        internal static void Run(bool endOfFrame)
        {
            foreach (Routine r in all.ToList())
            {
                if (r.handle.done || !all.Contains(r)) continue;
                if (r.owner.destroyed) { Finish(r); continue; }
                if (endOfFrame ? r.endOfFrame
                    : !r.endOfFrame && Engine.frame > r.afterFrame && Time.now >= r.resumeAt - 1e-9 && (r.waitFor == null || r.waitFor.done))
                {
                    r.endOfFrame = false;
                    Step(r);
                }
            }
        }

        internal static void StopAll(GameObject g)
        {
            foreach (Routine r in all.Where(r => r.owner.gameObject == g).ToList()) Finish(r);
        }
    }
}
