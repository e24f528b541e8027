/*
 * Creates the persistent GameEngine object only once, but initialises PanelManager on every Init
 * call.
 */
using UnityEngine;
using System;

public class EngineBootstrapper : Singleton<EngineBootstrapper>
{
    private GameObject engineObject;

    public override void Init()
    {
        if (engineObject == null)
        {
            engineObject = new GameObject("GameEngine");
            UnityEngine.Object.DontDestroyOnLoad(engineObject);
            engineObject.AddComponent<GameEngine>();
        }

        Singleton<PanelManager>.Instance.Init();
    }
}
