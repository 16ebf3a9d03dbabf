/*
 * Gives each component type T one lazily found or created instance. Instance first searches the
 * scene. If nothing is found, it builds a new GameObject named after the type, adds T to it and
 * keeps it across scene loads.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    // _instance referenziert ein Objekt vom Type T
    protected static T _instance;

    private static readonly bool _dontDestroyOnLoad = true;
    protected static object _lock = new object();

    public static T Instance { get { return Creator(_dontDestroyOnLoad); } }
    private static T Creator(bool persistent)
    {
        lock (_lock)
        {
            // Unity's == treats a destroyed object as null, so a destroyed instance is looked up
            // again. Static fields belong to each closed type, so each T has its own instance and
            // lock.
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
                if (_instance == null)
                {
                    var singletonObject = new GameObject();
                    singletonObject.name = "__" + typeof(T).ToString();

                    _instance = singletonObject.AddComponent<T>();
                    if (persistent)
                     {
                        DontDestroyOnLoad(_instance.transform.gameObject);
                    }
                }
            }
        }
        return _instance;
    }
}
