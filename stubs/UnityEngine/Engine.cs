// Stand-in for Unity's player loop (UnityEngine): simulated frames of 1/30 s, the MonoBehaviour
// messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), coroutines, end-of-frame
// destruction and the DOTween tick. An exception in any callback is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances the clock by exactly this amount, where Unity's frame time varies
        /// from frame to frame.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        static readonly List<GameObject> sRoots = new List<GameObject>();
        static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> sAwoken = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> sStarted = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> sEnabledCalled = new HashSet<MonoBehaviour>();
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<Object> sPendingDestroy = new List<Object>();
        static readonly List<Action> sLater = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> sMessages = new Dictionary<(Type, string), MethodInfo>();
        internal static double sTime;

        /// <summary>Empties the scene and the clock: a new scene for each start or test.</summary>
        public static void Reset()
        {
            foreach (var go in SceneObjects().ToList())
            {
                go.mDestroyed = true;
                foreach (var c in go.mComponents) c.mDestroyed = true;
            }
            sRoots.Clear(); sBehaviours.Clear(); sAwoken.Clear(); sStarted.Clear(); sEnabledCalled.Clear();
            sCoroutines.Clear(); sPendingDestroy.Clear(); sLater.Clear();
            sTime = 0;
            DG.Tweening.DOTween.KillAll();
            Camera.main = null;
            Input.mousePosition = Vector3.zero;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var root in sRoots.ToList())
                foreach (var go in Subtree(root)) yield return go;
        }
        public static IReadOnlyList<GameObject> Roots => sRoots;

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.mChildren.ToList())
                foreach (var c in Subtree(child.gameObject)) yield return c;
        }

        internal static void AddRoot(GameObject go) { if (!sRoots.Contains(go)) sRoots.Add(go); }
        internal static void RemoveRoot(GameObject go) => sRoots.Remove(go);

        internal static void Invoke(object target, string message)
        {
            var m = FindMessage(target.GetType(), message);
            if (m == null) return;
            try
            {
                var result = m.Invoke(target, null);
                // Any message that returns an IEnumerator is started as a coroutine here, Awake
                // and Update included; Unity allows this for Start but not for Awake or Update.
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            if (sMessages.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            return sMessages[(type, name)] = found;
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.mDestroyPending) return;
            if (sAwoken.Add(mb))
            {
                sBehaviours.Add(mb);
                Invoke(mb, "Awake");
            }
            if (mb.mEnabled && mb.gameObject.activeInHierarchy && sEnabledCalled.Add(mb)) Invoke(mb, "OnEnable");
        }

        static void Sleep(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            if (sEnabledCalled.Remove(mb)) Invoke(mb, "OnDisable");
        }

        /// <summary>Wakes the subtree that became active, or disables the one that went inactive.</summary>
        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (var o in Subtree(go))
            {
                if (o.activeInHierarchy != now) continue;
                foreach (var mb in o.mComponents.OfType<MonoBehaviour>().ToList())
                    if (now) Wake(mb); else Sleep(mb);
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !b.gameObject.activeInHierarchy) return;
            // Disabling only the component stops its coroutines here through Sleep; in Unity a
            // disabled component's coroutines keep running, and only deactivating the GameObject
            // or destroying the component stops them.
            if (b.mEnabled) Wake(mb); else Sleep(mb);
        }

        public static void Destroy(Object obj)
        {
            if (!obj || obj.mDestroyPending) return;
            if (obj is GameObject go)
                foreach (var o in Subtree(go))
                {
                    o.mDestroyPending = true;
                    foreach (var c in o.mComponents) c.mDestroyPending = true;
                }
            else obj.mDestroyPending = true;
            sPendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.mDestroyed) return;
            if (obj is GameObject go)
            {
                var all = Subtree(go).ToList();
                foreach (var o in all)
                    foreach (var mb in o.mComponents.OfType<MonoBehaviour>().ToList()) Sleep(mb);
                foreach (var o in all)
                    foreach (var mb in o.mComponents.OfType<MonoBehaviour>().ToList())
                        if (sAwoken.Contains(mb)) Invoke(mb, "OnDestroy");
                if (go.transform.mParent != null) go.transform.mParent.mChildren.Remove(go.transform);
                RemoveRoot(go);
                foreach (var o in all)
                {
                    o.mDestroyed = true;
                    foreach (var c in o.mComponents) Forget(c);
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Sleep(mb);
                    if (sAwoken.Contains(mb)) Invoke(mb, "OnDestroy");
                }
                c.gameObject.mComponents.Remove(c);
                Forget(c);
            }
            else obj.mDestroyed = true;
        }

        static void Forget(Component c)
        {
            c.mDestroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                sBehaviours.Remove(mb); sAwoken.Remove(mb); sStarted.Remove(mb); sEnabledCalled.Remove(mb);
            }
        }

        /// <summary>Runs the action at the start of the next frame (what a device SDK answers later).</summary>
        public static void Later(Action action) => sLater.Add(action);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { mOwner = owner };
            co.mStack.Push(routine);
            sCoroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.mDone = true;
            sCoroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in sCoroutines.Where(c => c.mOwner == owner).ToList()) StopCoroutine(co);
        }

        static void Step(Coroutine co)
        {
            while (co.mStack.Count > 0)
            {
                var top = co.mStack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (!moved) { co.mStack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: co.mResumeTime = (float)(sTime + w.mSeconds); return;
                    case IEnumerator nested: co.mStack.Push(nested); continue;
                    case Coroutine other: co.mWaitFor = other; return;
                    default: co.mResumeTime = (float)sTime + FrameTime / 2; return;
                }
            }
            StopCoroutine(co);
        }

        /// <summary>One frame: Start, Update, coroutines, tweens, then the destruction of the frame.</summary>
        public static void RunFrame()
        {
            sTime += FrameTime;
            var later = sLater.ToList();
            sLater.Clear();
            foreach (var action in later)
                try { action(); } catch (Exception e) { Debug.LogException(e); }
            // Components made by a Start get theirs in the same pass, before their first Update.
            List<MonoBehaviour> starting;
            while ((starting = sBehaviours.Where(mb => !mb.mDestroyPending && mb.isActiveAndEnabled && !sStarted.Contains(mb)).ToList()).Count > 0)
                foreach (var mb in starting)
                {
                    sStarted.Add(mb);
                    Invoke(mb, "Start");
                }
            foreach (var mb in sBehaviours.ToList())
                if (!mb.mDestroyed && mb.isActiveAndEnabled && sStarted.Contains(mb)) Invoke(mb, "Update");
            foreach (var co in sCoroutines.ToList())
            {
                if (co.mDone || !co.mOwner || !co.mOwner.isActiveAndEnabled) continue;
                if (co.mWaitFor != null && !co.mWaitFor.mDone) continue;
                if (sTime + 1e-4 < co.mResumeTime) continue;
                co.mWaitFor = null;
                Step(co);
            }
            DG.Tweening.DOTween.Tick(FrameTime);
            while (sPendingDestroy.Count > 0)
            {
                var batch = sPendingDestroy.ToList();
                sPendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        public static void RunFor(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) RunFrame();
        }
    }
}
