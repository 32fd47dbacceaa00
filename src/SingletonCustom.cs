/*
 * Two generic singleton bases. On first access, Singleton<T> finds an existing T in the scene, or
 * creates a GameObject named after the type and adds T to it, and caches the result.
 * SingletonCustom<T> only exposes the component registered in its Awake, so its Instance is null
 * until such an object has woken and then holds the last one to wake.
 */
using UnityEngine;
using UnityEngine.UI;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance {
        get {
            // Unity objects compare equal to null once destroyed, so a destroyed instance triggers
            // a new lookup.
            if (instance == null) {
                var found = FindObjectOfType (typeof(T));
                if (found == null) {
                    instance = new GameObject (typeof(T).ToString ()).AddComponent<T> ();
                } else {
                    instance = found as T;
                }
            
                if (instance == null) {
                    Debug.LogError ("An instance of " + typeof (T) + " is not found !!!");
                }
            }
            return instance;
        }
    }
}

public class SingletonCustom<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance {
        get {
            return instance;
        }
    }

    private void Awake ()
    {
        instance = GetComponent<T> ();   
    }
}
