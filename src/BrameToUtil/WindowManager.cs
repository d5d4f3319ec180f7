/*
 * Builds, on demand, one Canvas with a CanvasScaler at the design resolution, and under it one
 * child window per depth. The windows are ordered as siblings so that a larger depth is drawn
 * later, on top. If the canvas has been destroyed, the next GetWindow forgets the old windows and
 * builds a new canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BrameToUtil
{
    /// <summary>
    /// The UI canvas and its windows: one layer per depth, a deeper one drawn above.
    /// </summary>
    public static class WindowManager
    {
        private static Canvas mCanvas;
        private static Vector2 mDesignResolution = new Vector2(1080, 1920);
        private static Dictionary<int, GameObject> mWindows = new Dictionary<int, GameObject>();

        public static void SetDesignResolution(Vector2 resolution)
        {
            mDesignResolution = resolution;
            if (mCanvas)
            {
                mCanvas.GetComponent<CanvasScaler>().referenceResolution = resolution;
            }
        }

        public static GameObject GetWindow(int depth)
        {
            if (!mCanvas)
            {
                mWindows.Clear();
                mCanvas = new GameObject("Canvas").AddComponent<Canvas>();
                mCanvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = mDesignResolution;
            }
            if (!mWindows.TryGetValue(depth, out GameObject window) || !window)
            {
                window = new GameObject("Window" + depth);
                window.transform.SetParent(mCanvas.transform, false);
                mWindows[depth] = window;
                // Windows are kept in the order of their depth.
                foreach (int d in new SortedSet<int>(mWindows.Keys))
                {
                    // Appending each window again in ascending depth order leaves them sorted. For
                    // example, creating depth 20 and then depth 10 still ends with 10 before 20.
                    mWindows[d].transform.SetAsLastSibling();
                }
            }
            return window;
        }
    }
}
