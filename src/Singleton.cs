using UnityEngine;

/// <summary>
/// A scene's one instance of T. Instance finds it lazily, so it works before the instance's Awake
/// and for subclasses that hide Awake; it never creates one.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{

    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
        else if (instance != this)
        {
            Debug.LogWarning("second " + typeof(T).Name + " ignored");
        }
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
