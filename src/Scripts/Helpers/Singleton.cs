/*
 * Lazily resolves the single scene instance of T. A cached reference is reused; otherwise the
 * scene is searched, and more than one instance throws. If none exists, a new GameObject with T
 * added is created unless AppLifeCycle.IsAppClosed is set, in which case Instance returns null.
 */
using UnityEngine;
using System;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T Instance
    {
        get
        {
            return GetInstance();
        }
    }

    public virtual void OnDestroy()
    {
        // Destroying any active singleton sets IsAppClosed, so afterwards no singleton of any type
        // is auto-created; overrides of this method must call base.
        if (_instance == this)
        {
            AppLifeCycle.IsAppClosed = true;
            _instance = null;
        }
    }

    static T GetInstance()
    {
        if (_instance == null)
        {
            T[] instances = FindObjectsOfType<T>();

            if (instances.Length > 1)
            {
                throw new Exception("Multiple singleton instances: " + typeof(T).Name);
            }
            else if (instances.Length == 1)
            {
                _instance = instances[0];
            }
            else
            {
                if (!AppLifeCycle.IsAppClosed)
                {
                    var singletonGameObject = new GameObject();
                    _instance = singletonGameObject.AddComponent<T>();
                    singletonGameObject.name = "(singleton) " + typeof(T);
                }
            }
        }

        return _instance;
    }
}
