/*
 * Generic base that gives each subclass one shared instance, reached through I.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour
    where T : Singleton<T>
{
    private static T m_Instance = null;

    public static T I
    {
        get { return Singleton<T>.GetInstance(); }
    }

    protected abstract void Initialize();

    public static T GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
        }

        return m_Instance;
    }

    /// <summary>
    /// A second copy destroys its own GameObject; the first runs Initialize, survives scene loads
    /// and registers itself.
    /// </summary>
    void Awake()
    {
        if (m_Instance != null && m_Instance != this)
        {
            Object.Destroy(gameObject);
            return;
        }

        Initialize();

        DontDestroyOnLoad(gameObject);

        m_Instance = (T)this;
    }
}
