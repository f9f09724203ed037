// The engine stand-in's player loop: it sends MonoBehaviour messages, steps coroutines and
// processes Destroy, one frame at a time with a real deltaTime, as Unity does. An exception in
// one callback is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public string methodName;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Coroutine handle;
            public int advancedFrame = -1;
        }

        private class Pending
        {
            public Object target;
            public float due;
        }

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Pending> destroyQueue = new List<Pending>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static double lastFrame;

        internal static bool quitRequested;

        /// <summary>Runs frames with a real deltaTime until Application.Quit is called.</summary>
        public static void Run()
        {
            Run(int.MaxValue);
        }

        public static void Run(int maxFrames)
        {
            for (int i = 0; i < maxFrames && !quitRequested; i++)
            {
                double now = clock.Elapsed.TotalSeconds;
                // deltaTime is the real time since the last frame, with no upper limit; Unity
                // clamps it to Time.maximumDeltaTime. After a stall, one frame can make many
                // WaitForSeconds and delayed Destroy calls due at once.
                Frame((float)(now - lastFrame));
                System.Threading.Thread.Sleep(15);
            }
        }

        /// <summary>One frame: Start of new behaviours, Update, coroutines, end of frame, Destroy.</summary>
        public static void Frame(float deltaTime)
        {
            lastFrame = clock.Elapsed.TotalSeconds;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;

            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    IEnumerator start = Send(b, "Start") as IEnumerator;
                    if (start != null)
                    {
                        StartCoroutine(b, start, "Start");
                    }
                }
            }

            // Only Start and Update are sent each frame; unlike Unity there is no FixedUpdate,
            // LateUpdate or OnGUI.
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    Send(b, "Update");
                }
            }

            StepRoutines(false);
            StepRoutines(true);

            foreach (Pending p in destroyQueue.ToArray())
            {
                if (p.due <= Time.time)
                {
                    destroyQueue.Remove(p);
                    if (p.target)
                    {
                        p.target.DestroyNow();
                    }
                }
            }
        }

        /// <summary>Unloads the whole scene, kept objects too, and forgets every pending routine and Destroy, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.All)
            {
                go.DestroyNow();
            }
            behaviours.Clear();
            routines.Clear();
            destroyQueue.Clear();
            quitRequested = false;
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroyQueue.Add(new Pending { target = target, due = Time.time + delay });
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null)
            {
                return;
            }
            behaviours.Add(b);
            if (c.gameObject.activeInHierarchy)
            {
                Awaken(b);
            }
        }

        private static void Awaken(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                Send(b, "OnEnable");
            }
        }

        internal static void ComponentDestroyed(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null)
            {
                return;
            }
            if (b.isActiveAndEnabled)
            {
                Send(b, "OnDisable");
            }
            if (b.awoken)
            {
                Send(b, "OnDestroy");
            }
            StopCoroutines(b, null);
            behaviours.Remove(b);
        }

        internal static void HierarchyActivationChanged(GameObject go, bool active)
        {
            foreach (Component c in go.OwnComponents)
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.destroyed)
                {
                    continue;
                }
                if (active)
                {
                    Awaken(b);
                }
                else
                {
                    if (b.enabled)
                    {
                        Send(b, "OnDisable");
                    }
                    StopCoroutines(b, null);
                }
            }
            foreach (Transform child in go.transform.Children)
            {
                if (child.gameObject.activeSelf)
                {
                    HierarchyActivationChanged(child.gameObject, active);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour b, bool enabled)
        {
            if (enabled)
            {
                Awaken(b);
            }
            else
            {
                Send(b, "OnDisable");
            }
        }

        /// <summary>Sends a message to every live behaviour, as Unity does for OnApplicationPause and OnApplicationQuit.</summary>
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.awoken)
                {
                    Send(b, message, args);
                }
            }
        }

        private static MethodInfo Find(Type type, string name, int arity)
        {
            string key = type.FullName + "." + name + "/" + arity;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == arity)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        private static object Send(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), name, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return null;
        }

        /// <summary>Calls a method by name with no argument or with the one value given, as SendMessage and StartCoroutine(string) do.</summary>
        internal static object Call(MonoBehaviour b, string name, object value)
        {
            return value == null && Find(b.GetType(), name, 0) != null ? Send(b, name) : Send(b, name, value);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Routine r = new Routine { owner = owner, methodName = methodName, handle = new Coroutine() };
            r.stack.Push(routine);
            routines.Add(r);
            // Unity runs a coroutine up to its first yield at once.
            Advance(r);
            return r.handle;
        }

        private static void StepRoutines(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r))
                {
                    continue;
                }
                if (r.owner.destroyed)
                {
                    Finish(r);
                    continue;
                }
                // Only WaitForEndOfFrame, WaitForSeconds, Coroutine and WWW make a routine wait.
                // Any other yielded value, an AssetBundleRequest included, resumes it on the next
                // frame, whereas Unity waits for an async request to complete.
                object current = r.stack.Peek().Current;
                if ((current is WaitForEndOfFrame) != endOfFrame || (!endOfFrame && r.advancedFrame == Time.frameCount))
                {
                    continue;
                }
                if (current is WaitForSeconds && ((WaitForSeconds)current).due > Time.time)
                {
                    continue;
                }
                if (current is Coroutine && !((Coroutine)current).done)
                {
                    continue;
                }
                if (current is WWW && !((WWW)current).isDone)
                {
                    continue;
                }
                Advance(r);
            }
        }

        private static void Advance(Routine r)
        {
            r.advancedFrame = Time.frameCount;
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0)
                    {
                        break;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is WaitForSeconds)
                {
                    ((WaitForSeconds)current).due = Time.time + ((WaitForSeconds)current).seconds;
                }
                if (current is IEnumerator)
                {
                    r.stack.Push((IEnumerator)current);
                    continue;
                }
                return;
            }
            Finish(r);
        }

        private static void Finish(Routine r)
        {
            r.handle.done = true;
            routines.Remove(r);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner == (object)owner && (methodName == null || r.methodName == methodName))
                {
                    Finish(r);
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float due;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
