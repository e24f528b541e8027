/*
 * Init sets the inherited isInit flag once, and later calls return at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SystemInitializer : Singleton<SystemInitializer>
{
    public override void Init()
    {
        if (isInit) 
            return;

        isInit = true;
    }
}
