using UnityEngine;

/// <summary>
/// Base of a component that has one instance: the scene's one, or a new object made on first use
/// when no scene holds one. It is kept across scene loads; a later copy removes itself.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (!_instance)
            {
                GameObject singletonObject = new GameObject();
                singletonObject.name = typeof(T).Name;
                _instance = singletonObject.AddComponent<T>();
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        if (_instance && _instance != this)
        {
            Destroy(this);
            return;
        }
        _instance = (T)this;
        DontDestroyOnLoad(gameObject);
    }
}
