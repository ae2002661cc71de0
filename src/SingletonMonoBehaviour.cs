/*
 * Singleton component base whose Instance finds an existing T in the scene, or else creates a
 * GameObject named after T with that component, and caches the result; nothing here ever clears
 * the cache.
 */
using UnityEngine;
/// <summary>
/// Scene에 셋팅이 반드시 필요함.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : class
{
    protected static T m_Instance;

    public static T Instance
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
    }
}
