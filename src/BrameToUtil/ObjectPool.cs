using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrameToUtil
{
    /// <summary>
    /// Keeps the objects taken off the board, inactive, under the pool.
    /// </summary>
    public class ObjectPool : MonoSingleton<ObjectPool>
    {
        private HashSet<GameObject> mPooled = new HashSet<GameObject>();

        public void DisposeGameObject(GameObject go)
        {
            if (!go || !mPooled.Add(go))
            {
                return;
            }
            go.SetActive(false);
            go.transform.SetParent(transform);
        }
    }

    /// <summary>
    /// Runs on the main thread, once a frame, the actions that other threads queue.
    /// </summary>
    public class DoOnMainThread : MonoBehaviour
    {
        public static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();

        private void Update()
        {
            while (ExecuteOnMainThread.Count > 0)
            {
                ExecuteOnMainThread.Dequeue().Invoke();
            }
        }
    }
}
