using UnityEngine;

/// <summary>
/// One instance of T for the whole play session: the one already in the scene, or else one made
/// on a new kept GameObject on first use.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T s_Instance;

    public static T I
    {
        get { return GetInstance(); }
    }

    public static T GetInstance()
    {
        if (s_Instance == null)
        {
            s_Instance = (T)FindObjectOfType(typeof(T));
            if (s_Instance == null)
            {
                GameObject obj = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(obj);
                s_Instance = obj.AddComponent<T>();
            }
        }
        return s_Instance;
    }

    protected virtual void Awake()
    {
        // A second copy (e.g. the scene's own after one was made on first use) removes itself.
        if (s_Instance != null && s_Instance != this)
        {
            Destroy(this);
            return;
        }
        s_Instance = (T)this;
        Initialize();
    }

    protected virtual void Initialize()
    {
    }
}
