// Stand-in for Unity UI (UnityEngine.UI and UnityEngine.Events): graphics hold their sprite and
// colour and draw nothing; a Button invokes onClick when the player taps it (interactable, active).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Persistent calls (saved with the prefab) first, then the listeners added at run time.</summary>
    [Serializable]
    public class UnityEventBase
    {
        [SerializeField] List<PersistentCall> mPersistentCalls = new List<PersistentCall>();
        [NonSerialized] protected List<Delegate> mListeners = new List<Delegate>();

        internal void AddPersistent(PersistentCall call) => mPersistentCalls.Add(call);
        public void RemoveAllListeners() => mListeners.Clear();

        protected void InvokeAll(object arg)
        {
            foreach (var call in mPersistentCalls.ToArray())
                try { call.Invoke(arg); }
                catch (Exception e) { Debug.LogException(e is System.Reflection.TargetInvocationException t ? t.InnerException : e); }
            foreach (var listener in mListeners.ToArray())
                try { if (listener is UnityAction a) a(); else listener.DynamicInvoke(arg); }
                catch (Exception e) { Debug.LogException(e is System.Reflection.TargetInvocationException t ? t.InnerException : e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => mListeners.Add(call);
        public void Invoke() => InvokeAll(null);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => mListeners.Add(call);
        public void Invoke(T0 arg) => InvokeAll(arg);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        /// <summary>
        /// Does nothing here; Unity's resizes the RectTransform to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Button : MonoBehaviour
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }

    public class ScrollRect : MonoBehaviour
    {
        public Vector2 velocity;
    }

    public class CanvasScaler : MonoBehaviour
    {
        /// <summary>
        /// The default here is 1080 by 1920, where Unity's CanvasScaler defaults to 800 by 600.
        /// </summary>
        public Vector2 referenceResolution = new Vector2(1080, 1920);
    }
}
