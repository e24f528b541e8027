/*
 * A lazy singleton for plain classes: the first Instance access constructs T and calls Init, and
 * later accesses return that same object.
 */
using UnityEngine;

/// <summary>
/// 不继承mono 的单例
/// </summary>
public class Singleton<T> where T : Singleton<T>, new() {
    private static T _instance = null;

    public static T Instance {
        get {
            if (_instance == null) {
                _instance = new T();
                _instance.Init();
            }
            return _instance;
        }
    }

    protected bool isInit = false;
    public virtual void Init() {

    }
}
