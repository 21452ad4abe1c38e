using UnityEngine;

/// <summary>
/// Base of the scene singletons: the live instance is looked up in the scene, and created there on
/// first use when none exists.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Get()
    {
        if (!isInstantinated)
        {
            _instance = new GameObject(typeof(T).Name).AddComponent<T>();
        }
        return _instance;
    }

    public static T get
    {
        get { return Get(); }
    }

    public static T instance
    {
        get { return Get(); }
    }

    public static T Instance
    {
        get { return Get(); }
    }

    public static bool isInstantinated
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
            }
            return _instance != null;
        }
    }

    public static void Create(string name)
    {
        if (!isInstantinated)
        {
            _instance = new GameObject(string.IsNullOrEmpty(name) ? typeof(T).Name : name).AddComponent<T>();
        }
    }

    public static void Destroy()
    {
        if (_instance != null)
        {
            Object.Destroy(_instance.gameObject);
        }
        _instance = null;
    }
}
