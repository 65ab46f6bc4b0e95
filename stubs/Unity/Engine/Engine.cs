// Stands in for the Unity engine's player loop: object registry, lifecycle messages found by name, coroutine scheduler, destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;                  // Awake/OnEnable wait (scene being built, or a clone)
        internal static List<GameObject> sceneObjects; // objects made between Host.BeginScene and EndScene

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit;
        }

        static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static Messages MessagesOf(Type type)
        {
            lock (messageCache)
            {
                if (!messageCache.TryGetValue(type, out Messages m))
                    messageCache[type] = m = new Messages
                    {
                        Awake = Message(type, "Awake", 0), OnEnable = Message(type, "OnEnable", 0),
                        Start = Message(type, "Start", 0), Update = Message(type, "Update", 0),
                        LateUpdate = Message(type, "LateUpdate", 0), OnDisable = Message(type, "OnDisable", 0),
                        OnDestroy = Message(type, "OnDestroy", 0), OnApplicationPause = Message(type, "OnApplicationPause", 1),
                        OnApplicationQuit = Message(type, "OnApplicationQuit", 0)
                    };
                return m;
            }
        }

        // The most derived declaration of the method (any visibility); invoking it dispatches virtually, so an
        // override runs once and a base's private method hidden by a subclass's one is not called.
        static MethodInfo Message(Type type, string name, int parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Declared))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters) return m;
            return null;
        }

        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            lock (methodCache)
            {
                if (methodCache.TryGetValue((type, name, withArgument), out MethodInfo found)) return found;
                found = withArgument ? Message(type, name, 1) ?? Message(type, name, 0) : Message(type, name, 0);
                return methodCache[(type, name, withArgument)] = found;
            }
        }

        internal static object Invoke(MethodInfo m, object target, object[] args = null)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        internal static void Register(MonoBehaviour mb)
        {
            mb.messages = MessagesOf(mb.GetType());
            behaviours.Add(mb);
        }

        internal static void AddRoot(GameObject go)
        {
            roots.Add(go);
            sceneObjects?.Add(go);
        }

        internal static IEnumerable<GameObject> AllObjects(bool includeInactive)
        {
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject go in Subtree(root, includeInactive)) yield return go;
        }

        internal static List<GameObject> Subtree(GameObject root, bool includeInactive)
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(root.tr, includeInactive, list);
            return list;
        }

        static void AddSubtree(Transform t, bool includeInactive, List<GameObject> list)
        {
            if (!includeInactive && !t.go.activeSelfFlag) return;
            list.Add(t.go);
            foreach (Transform child in t.children) AddSubtree(child, includeInactive, list);
        }

        // Lifecycle ------------------------------------------------------------------------------------

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive && !loading) Activate(go);
            else if (!now && wasActive) Deactivate(go);
        }

        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in Subtree(root, false))
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb) AwakeAndEnable(mb);
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                if (mb.messages.Awake != null) Invoke(mb.messages.Awake, mb);
            }
            if (mb.enabledFlag && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.onEnabled = true;
                if (mb.messages.OnEnable != null) Invoke(mb.messages.OnEnable, mb);
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            if (mb.messages.OnDisable != null) Invoke(mb.messages.OnDisable, mb);
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (GameObject go in Subtree(root, true))
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        StopCoroutines(mb, co => true);
                        Disable(mb);
                    }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (loading || mb.destroyed || !mb.go.activeInHierarchy || !mb.awoken) return;
            if (mb.enabledFlag) AwakeAndEnable(mb); else Disable(mb);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                List<GameObject> all = Subtree(go, true);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb) EndBehaviour(mb);
                if (go.tr.parentTr != null) go.tr.parentTr.children.Remove(go.tr); else roots.Remove(go);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is MonoBehaviour mb) { Disable(mb); EndBehaviour(mb); }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            StopCoroutines(mb, co => true);
            behaviours.Remove(mb);
            if (mb.awoken && mb.messages.OnDestroy != null) Invoke(mb.messages.OnDestroy, mb);
            mb.destroyed = true;
        }

        internal static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        // The frame's phases for every live behaviour, in the order they were made.
        internal static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || !mb.onEnabled || mb.destroyed) continue;
                mb.started = true;
                if (mb.messages.Start == null) continue;
                object result = Invoke(mb.messages.Start, mb);
                if (result is IEnumerator routine && !mb.destroyed && mb.go.activeInHierarchy) StartCoroutine(mb, routine, null);
            }
        }

        internal static void RunUpdates(bool late)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                MethodInfo m = late ? mb.messages.LateUpdate : mb.messages.Update;
                if (m != null && mb.started && mb.onEnabled && !mb.destroyed) Invoke(m, mb);
            }
        }

        internal static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.messages.OnApplicationPause != null && mb.awoken && !mb.destroyed)
                    Invoke(mb.messages.OnApplicationPause, mb, new object[] { paused });
        }

        // The player's end: OnApplicationQuit to every behaviour, then every object is destroyed (OnDisable, OnDestroy).
        internal static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.messages.OnApplicationQuit != null && mb.awoken && !mb.destroyed) Invoke(mb.messages.OnApplicationQuit, mb);
            foreach (GameObject root in roots.ToArray())
                if (!root.destroyed) DestroyNow(root);
        }

        // Coroutines -----------------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner && !c.done && match(c)) c.stopped = true;
        }

        // Runs the routine up to its next yield that has to wait.
        static void Step(Coroutine c)
        {
            while (true)
            {
                if (c.stopped) return;
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (c.stopped) return;
                if (!more) { Finish(c); return; }
                object y = c.routine.Current;
                c.frame = Time.frameCount;
                c.waitObject = null;
                switch (y)
                {
                    case null: c.wait = Coroutine.Wait.NextFrame; return;
                    case WaitForSeconds w: c.wait = Coroutine.Wait.Seconds; c.until = Time.t + w.seconds; return;
                    case WaitForEndOfFrame _: c.wait = Coroutine.Wait.EndOfFrame; return;
                    case Coroutine other:
                        if (other.done) continue;
                        WaitFor(c, other);
                        return;
                    case CustomYieldInstruction _:
                    case AsyncOperation _:
                        if (!KeepWaiting(y)) continue;
                        c.wait = Coroutine.Wait.Poll; c.waitObject = y;
                        return;
                    case IEnumerator nested:
                        Coroutine sub = new Coroutine { owner = c.owner, routine = nested };
                        coroutines.Add(sub);
                        Step(sub);
                        if (sub.done) continue;
                        WaitFor(c, sub);
                        return;
                    default:
                        // A yielded object of any other type that has a bool keepWaiting or isDone
                        // property is polled here until it is done, whereas Unity polls only its
                        // own yield instructions and resumes after one frame for any other object
                        // it is given.
                        if (WaitProperty(y.GetType()) != null)
                        {
                            if (!KeepWaiting(y)) continue;
                            c.wait = Coroutine.Wait.Poll; c.waitObject = y;
                        }
                        else c.wait = Coroutine.Wait.NextFrame;
                        return;
                }
            }
        }

        static void WaitFor(Coroutine c, Coroutine other)
        {
            c.wait = Coroutine.Wait.Routine;
            (other.waiters ??= new List<Coroutine>()).Add(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            if (c.waiters == null) return;
            foreach (Coroutine waiter in c.waiters)
                if (!waiter.stopped && !waiter.done) Step(waiter);
        }

        static readonly Dictionary<Type, PropertyInfo> waitProperties = new Dictionary<Type, PropertyInfo>();

        // A yielded request object: waits while its keepWaiting is true, or until its isDone is.
        static PropertyInfo WaitProperty(Type type)
        {
            lock (waitProperties)
            {
                if (!waitProperties.TryGetValue(type, out PropertyInfo p))
                {
                    p = type.GetProperty("keepWaiting") ?? type.GetProperty("isDone");
                    if (p != null && p.PropertyType != typeof(bool)) p = null;
                    waitProperties[type] = p;
                }
                return p;
            }
        }

        static bool KeepWaiting(object y)
        {
            if (y is CustomYieldInstruction cy) return cy.keepWaiting;
            if (y is AsyncOperation op) return !op.isDone;
            PropertyInfo p = WaitProperty(y.GetType());
            bool value = (bool)p.GetValue(y);
            return p.Name == "keepWaiting" ? value : !value;
        }

        // endOfFrame false: after Update (null, WaitForSeconds, polled objects); true: WaitForEndOfFrame.
        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.stopped) continue;
                bool resume;
                if (endOfFrame) resume = c.wait == Coroutine.Wait.EndOfFrame;
                else if (c.frame >= Time.frameCount) resume = false;
                else
                {
                    switch (c.wait)
                    {
                        case Coroutine.Wait.NextFrame: resume = true; break;
                        case Coroutine.Wait.Seconds: resume = Time.t >= c.until - 1e-6; break;
                        case Coroutine.Wait.Poll:
                            try { resume = !KeepWaiting(c.waitObject); }
                            catch (Exception e) { Debug.LogException(e); resume = true; }
                            break;
                        default: resume = false; break;
                    }
                }
                if (resume) Step(c);
            }
            coroutines.RemoveAll(c => c.done || c.stopped);
        }

        internal static void Reset()
        {
            loading = false;
            sceneObjects = null;
            foreach (GameObject root in roots.ToArray())
                if (!root.destroyed) DestroyNow(root);
            roots.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
        }
    }
}
