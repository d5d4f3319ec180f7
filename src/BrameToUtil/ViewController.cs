using System.Collections.Generic;
using UnityEngine;

namespace BrameToUtil
{
    /// <summary>
    /// Opens views from Prefabs/View/ on the normal or the popup layer and closes them by path.
    /// </summary>
    public static class ViewController
    {
        private const int NORMAL_LAYER = 10;
        private const int POPUP_LAYER = 20;

        private static Dictionary<string, GameObject> mOpenViews = new Dictionary<string, GameObject>();

        public static void InitController()
        {
            mOpenViews.Clear();
            WindowManager.GetWindow(NORMAL_LAYER);
            WindowManager.GetWindow(POPUP_LAYER);
        }

        public static GameObject ShowNormalView(string path)
        {
            return ShowView(path, NORMAL_LAYER);
        }

        public static GameObject ShowPopUpView(string path)
        {
            return ShowView(path, POPUP_LAYER);
        }

        /// <summary>
        /// A popup already open is opened afresh, so that it shows what was set for it; any other
        /// view already open is brought to the top of its layer rather than opened twice.
        /// </summary>
        private static GameObject ShowView(string path, int layer)
        {
            if (layer == POPUP_LAYER)
            {
                CloseView(path);
            }
            if (!mOpenViews.TryGetValue(path, out GameObject view))
            {
                GameObject prefab = Resources.Load<GameObject>("Prefabs/View/" + path);
                view = Object.Instantiate(prefab, WindowManager.GetWindow(layer).transform);
                view.name = prefab.name;
                mOpenViews[path] = view;
            }
            // The last opened view lies on top of its layer.
            view.transform.SetAsLastSibling();
            return view;
        }

        /// <summary>
        /// Unregisters the view at once, so showing the same path again opens a fresh one, and
        /// destroys it at the end of the frame.
        /// </summary>
        public static void CloseView(string path, System.Action onClosed = null)
        {
            if (!mOpenViews.TryGetValue(path, out GameObject view))
            {
                return;
            }
            mOpenViews.Remove(path);
            Object.Destroy(view);
            onClosed?.Invoke();
        }
    }
}
