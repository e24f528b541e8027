/*
 * Loads scenes by name, by build index or asynchronously. After each load it clears all DOTween
 * tweens and invokes an optional callback. The synchronous loads start a MonoLizer coroutine that
 * checks each frame until the active scene matches the requested name or index. The asynchronous
 * path broadcasts load progress as a float GameEvent every frame until the operation is done.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SceneNames
{
    //市场场景名称
    public const string GameScene = "Scene_02";
}

public class SceneLoader : Singleton<SceneLoader>
{
    public void LoadSceneByName(string sceneName, UnityAction callback = null)
    {
        SceneManager.LoadScene(sceneName);
        // LoadScene completes in a later frame, so the callback waits for the active scene to
        // change instead of firing now.
        MonoLizer.Instance.StartRoutine(WaitForSceneReady(sceneName, callback));
    }
    private IEnumerator WaitForSceneReady(string sceneName, UnityAction callback)
    {
        // As for the index-based load: tweens are cleared and the caller called back once the
        // scene of that name is active.
        while (SceneManager.GetActiveScene().name != sceneName)
        {
            yield return null;
        }
        DOTween.Clear(); //销毁所有DOTween

        callback?.Invoke();
    }

    public void LoadSceneByIndex(int sceneIndex, UnityAction callback = null)
    {
        SceneManager.LoadScene(sceneIndex);
        MonoLizer.Instance.StartRoutine(WaitForSceneReady(sceneIndex, callback));
    }
    private IEnumerator WaitForSceneReady(int sceneIndex, UnityAction callback)
    {
        while (SceneManager.GetActiveScene().buildIndex != sceneIndex)
        {
            yield return null;
        }
        DOTween.Clear(); //销毁所有DOTween

        callback?.Invoke();
    }

    //增加异步加载场景
    public void LoadSceneAsync(string sceneName, UnityAction callback = null)
    {
        MonoLizer.Instance.StartRoutine(LoadSceneRoutine(sceneName, callback));
    }
    private IEnumerator LoadSceneRoutine(string sceneName, UnityAction callback)
    {
        AsyncOperation io = SceneManager.LoadSceneAsync(sceneName);
        while (!io.isDone)
        {
            // Progress is sent only while the operation is unfinished, so the value reported once
            // isDone turns true is never broadcast.
            EventBus.Broadcast<float>(GameEvent.ProgressUpdated, io.progress);
            yield return null;
        }

        yield return io;
        DOTween.Clear(); //销毁所有DOTween

        callback?.Invoke();
    }

    /// <summary>
    /// 返回主菜单
    /// </summary>
    public void LoadFirstScene()
    {
        // Loads build index 0 with no callback.
        Singleton<SceneLoader>.Instance.LoadSceneByIndex(0);
    }
}
