/*
 * A lazy MonoBehaviour singleton: Instance returns a scene object of type T if one exists.
 * Otherwise it creates a GameObject holding T, kept across scene loads when isGlobal is set.
 * Static fields are separate for each T.
 */
using System;
using UnityEngine;

/// <summary>
/// monobehavior 的单例
/// 支持可以全局独立或场景独立
/// </summary>

public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour {
    private static T _instance = null;
    protected static bool isGlobal = true;
    protected bool isInit = false;

    public static T Instance {
        get {
            // After OnApplicationQuit, Instance returns null, so late callers do not create a new
            // object during shutdown.
            if (ApplicationIsQuitting) {
                return null;
            }
            if (_instance == null) { 
                _instance = GameObject.FindObjectOfType(typeof(T)) as T;
                // When several T exist in the scene, the first one found is stored and returned.
                if (UnityEngine.Object.FindObjectsOfType(typeof(T)).Length > 1) {
                    return _instance;
                }
                if (_instance == null) {
                    GameObject go = new GameObject();
                    // AddComponent runs Awake, and so Init, before Instance returns.
                    _instance = go.AddComponent<T>();
                    go.name = "(singleton) " + typeof(T);
                    if (isGlobal && Application.isPlaying) {
                        DontDestroyOnLoad(go);
                    }
                }
            }
            return _instance;
        }
    }

    protected static bool ApplicationIsQuitting { get; private set; }

    public virtual void Init() {

    }

    protected virtual void Awake() {
        Init();
    }

    public void OnApplicationQuit() {
        ApplicationIsQuitting = true;
    }
}
