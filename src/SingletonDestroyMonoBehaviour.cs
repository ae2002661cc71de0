/*
 * Scene-bound singleton component base: ins returns the cached instance, else one found in the
 * scene, else a new GameObject named after T that carries a new component. Destroying it or
 * quitting the application clears the cache.
 */
using UnityEngine;
/// <summary>
/// Scene에 종속된 SingletonMonobehaviour
/// </summary>
public class SingletonDestroyMonoBehaviour<T> : MonoBehaviour where T : class
{
    protected static T m_Instance;

    public static T ins
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(T)) as T;
            }
            
            if (m_Instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                m_Instance = go.AddComponent(typeof(T)) as T;
            }
            
            return m_Instance;
        }
        set { m_Instance = value; }
    }

    protected virtual void Awake()
    {
        initial();
    }

    protected virtual void OnApplicationQuit()
    {
        m_Instance = null;
    }

    protected virtual void OnDestroy()
    {
        StopAllCoroutines();
        // Clearing the cache lets the next ins read find or create a fresh instance after a scene
        // change.
        m_Instance = null;
    }

    protected virtual void initial()
    {

    }
}
