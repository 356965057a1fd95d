/*
 * Lazy generic singleton: instance returns the cached component, else finds one in the scene, else
 * creates a persistent GameObject named "_" plus the type name to host a new one.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(T)) as T;
                if (!_instance)
                {
                    var obj = new GameObject("_" + typeof(T).Name);
                    DontDestroyOnLoad(obj);
                    _instance = obj.AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    void OnApplicationQuit()
    {
        _instance = null;
    }
}
