// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform. Lifecycle, destruction and coroutines run on the
// simulated frames of Engine (Engine.cs); Instantiate deep-copies as Unity does (Prefab.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool mDestroyed;
        internal bool mDestroyPending;
        public virtual string name { get; set; }

        // Unity's overloaded null: a destroyed object compares equal to null and is false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.mDestroyed, bNull = b is null || b.mDestroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.mDestroyed;
        public override bool Equals(object o) => o is Object obj ? this == obj : o is null && this == null;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static T Instantiate<T>(T original) where T : Object => (T)Prefab.Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Prefab.Instantiate(original, parent);
        public static Object Instantiate(Object original) => Prefab.Instantiate(original, null);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.SceneObjects())
                foreach (var c in go.mComponents)
                    if (c is T t && !c.mDestroyPending) return t;
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        // A prefab template: loaded from Resources, never part of the scene.
        internal bool mIsTemplate;
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool template)
        {
            this.name = name;
            mIsTemplate = template;
            // Every object gets a RectTransform here; in Unity a plain GameObject gets a
            // Transform, and only UI objects get a RectTransform.
            transform = new RectTransform();
            transform.mGameObject = this;
            mComponents.Add(transform);
            if (!template) Engine.AddRoot(this);
        }

        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => mActiveSelf && !mIsTemplate && (transform.parent == null ? !mDestroyed : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            bool was = activeInHierarchy;
            mActiveSelf = value;
            Engine.OnActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.mGameObject = this;
            mComponents.Add(c);
            Engine.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => mComponents.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.mDestroyed);
        public T[] GetComponents<T>() => mComponents.Where(c => c is T && !c.mDestroyed).Cast<T>().ToArray();
    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject.transform;
        public override string name { get => mGameObject.name; set => mGameObject.name = value; }
        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public Component GetComponent(Type type) => mGameObject.GetComponent(type);
        public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;
        public bool enabled
        {
            get => mEnabled;
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                Engine.OnEnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => mEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour mOwner;
        internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal float mResumeTime;
        internal Coroutine mWaitFor;
        internal bool mDone;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation;

        public Transform parent { get => mParent; set => SetParent(value); }
        public IEnumerator GetEnumerator() => mChildren.ToList().GetEnumerator();

        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation.eulerAngles = value; }
        /// <summary>
        /// Equal to the local rotation here, whatever the parent; Unity's eulerAngles is the
        /// rotation in world space.
        /// </summary>
        public Vector3 eulerAngles { get => localRotation.eulerAngles; set => localRotation.eulerAngles = value; }

        internal Vector3 lossyScale => mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale);

        public Vector3 position
        {
            get => mParent == null ? localPosition : mParent.TransformPoint(localPosition);
            set => localPosition = mParent == null ? value : mParent.InverseTransformPoint(value);
        }

        /// <summary>
        /// Ignores every rotation: a point is only scaled and offset here, while Unity's
        /// TransformPoint and position also apply the parents' rotations.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var d = p - position;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == mParent) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position, worldScale = lossyScale;
            if (mParent != null) mParent.mChildren.Remove(this);
            else Engine.RemoveRoot(gameObject);
            mParent = newParent;
            if (newParent != null) newParent.mChildren.Add(this);
            else if (!gameObject.mIsTemplate) Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = world;
                var ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : worldScale.x / ps.x, ps.y == 0 ? 0 : worldScale.y / ps.y, ps.z == 0 ? 0 : worldScale.z / ps.z);
            }
            Engine.OnActiveChanged(gameObject, was);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        void SetSiblingIndex(int index)
        {
            // A root object keeps its place here; in Unity the sibling index also orders root
            // objects in the scene.
            if (mParent == null) return;
            mParent.mChildren.Remove(this);
            mParent.mChildren.Insert(Math.Min(Math.Max(index, 0), mParent.mChildren.Count), this);
        }

        /// <summary>"a/b/c" below this transform, inactive children included.</summary>
        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (var part in path.Split('/'))
            {
                cur = cur.mChildren.FirstOrDefault(c => c.gameObject.name == part);
                if (cur == null) return null;
            }
            return cur;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 offsetMin, offsetMax;
        /// <summary>
        /// Centred on the transform, as with a pivot of 0.5, and offsetMin and offsetMax are plain
        /// fields that move nothing; in Unity rect follows the pivot, and the offsets are derived
        /// from anchors and sizeDelta.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
