using UnityEngine;

/// <summary>
/// A plain singleton, created on first use.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T sInstance;

    public static T Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new T();
            }
            return sInstance;
        }
    }
}

/// <summary>
/// A singleton component: the one placed in the scene, or one made on an object of its own.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T sInstance;

    public static T Instance
    {
        get
        {
            if (!sInstance)
            {
                sInstance = FindObjectOfType<T>();
            }
            if (!sInstance)
            {
                sInstance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return sInstance;
        }
    }
}
