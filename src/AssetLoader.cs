using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Paths are relative to a Resources folder and leave out the file extension.
/// </summary>
public class AssetLoader : Singleton<AssetLoader>
{
    /// <summary>
    /// 克隆一个独立的游戏对象
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public GameObject Spawn(string path)
    {
        // If no GameObject exists at path, Load returns null and Instantiate throws.
        return UnityEngine.Object.Instantiate(Load<GameObject>(path));
    }

    public GameObject LoadPrefab(string path)
    {
        GameObject prefab = Load<GameObject>(path);
        return prefab ? UnityEngine.Object.Instantiate(prefab) : null;
    }

    /// <summary>
    /// 异步创建一个独立游戏对象
    /// </summary>
    /// <param name="path"></param>
    /// <param name="callback"></param>
    public void LoadAsync(string path, UnityEngine.Events.UnityAction<GameObject> callback)
    {
        // T is inferred as GameObject from the callback, so the loaded asset is cloned before it
        // is handed over.
        StartLoadCoroutine(path, callback);
    }

    /// <summary>
    /// 回收游戏对象
    /// </summary>
    /// <param name="go"></param>
    public void Despawn(GameObject go)
    {
        // Destroys the object outright, so despawned objects are never reused.
        UnityEngine.Object.Destroy(go);
    }

    /// <summary>
    /// 加载一个资源
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <returns></returns>
    public T Load<T>(string path) where T : UnityEngine.Object
    {
        return Resources.Load<T>(path);
    }

    /// <summary>
    /// 加载一组资源
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <returns></returns>
    public T[] LoadAll<T>(string path) where T : UnityEngine.Object
    {
        return Resources.LoadAll<T>(path);
    }

    /// <summary>
    /// 异步加载一个资源
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <param name="callback"></param>
    public void StartLoadCoroutine<T>(string path, UnityEngine.Events.UnityAction<T> callback = null) where T : UnityEngine.Object
    {
        MonoLizer.Instance.StartRoutine(LoadRoutine(path, callback));
    }

    private IEnumerator LoadRoutine<T>(string path, UnityEngine.Events.UnityAction<T> callback = null) where T : UnityEngine.Object
    {
        ResourceRequest rq = Resources.LoadAsync<T>(path);
        yield return rq;

        // When nothing is found at path, the callback is never invoked.
        if (rq.asset)
        {
            // GameObject assets are cloned first, so receivers get a scene instance rather than
            // the prefab.
            if (rq.asset is GameObject)
            {
                callback?.Invoke(UnityEngine.Object.Instantiate(rq.asset) as T);
            }
            else
            {
                callback?.Invoke(rq.asset as T);
            }
        }
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    /// <param name="t"></param>
    public void Unload(UnityEngine.Object t)
    {
        // UnloadAsset takes single assets only, not GameObjects or Components.
        Resources.UnloadAsset(t);
    }

    /// <summary>
    /// 自动释放已用资源
    /// </summary>
    public void UnloadUnused()
    {
        // Runs asynchronously and frees only assets that nothing references any more.
        Resources.UnloadUnusedAssets();
    }
}
