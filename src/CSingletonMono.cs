/*
 * Caches one instance of component T in a static field: Instance only searches loaded objects and
 * may return null, while newInstance creates a GameObject named after T when none is found.
 */
using UnityEngine;

public class CSingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if( instance == null )
            {
                instance = (T)FindObjectOfType( typeof( T ) );
            }

            return instance;
        }
    }

    public static T newInstance
    {
        get
        {
            if( instance == null )
            {
                instance = (T)FindObjectOfType( typeof( T ) );
            }

            if( instance == null )
            {
                GameObject goInstance = new GameObject( typeof( T ).Name );
                instance = (T)goInstance.AddComponent( typeof( T ) );
            }

            return instance;
        }
    }
}
