/*
 * Blocks input while an effect object plays, then cleans up after it. Start first works out how
 * long the object runs from its particle systems, Animation clip and Animator state. It then
 * disables the buttons on the enclosing ProjBasePanelCtrl and on the navigation panel. Depending
 * on the two flags, it schedules the removal of the whole object, or just its Animation, Animator
 * and AudioSource, after that delay. Every scheduled removal also records the object as destroyed
 * in ProgressData and turns the buttons back on.
 */
using System.Collections;
/*动画物体控制器*/
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class AnimObjCtrl : MonoBehaviour
{
    /// <summary>
    /// This is a starting value only; DetectLifeTime may replace or raise it in Start, before any
    /// delay is scheduled.
    /// </summary>
    [Header("销毁延迟时间")]public float delayTime = 1f;

    [Header("是否只播放一次,播放完成后是否销毁组件")]
    public bool isPlayOnce = false;

    [Header("播放完成后是否销毁该对象")]
    public bool DestroyOnComplete = false;

    void Start()
    {
        // Must run before the scheduling calls below, because they all read delayTime.
        DetectLifeTime();
        // Both flags may be set at once; the object and its components are then each scheduled,
        // and the buttons are re-enabled once per scheduled destruction.
        if (DestroyOnComplete) DelayToDestroy(gameObject,delayTime);
        if (isPlayOnce) PlayOnce();
        // With neither flag set nothing is removed, but the buttons still come back after the delay.
        if (!DestroyOnComplete && !isPlayOnce)
        {
            var ctrl = GetComponentInParent<ProjBasePanelCtrl>();
            CoroutineUtil.InvokeAfterDelay(delayTime, () => RemoveBlockLayer(ctrl), null, null);
        }
        // Disabling only after the re-enable is scheduled is harmless, because every re-enable
        // waits delayTime.
        AddBlockLayer();
    }

    void PlayOnce()
    {
        // Removes only the playback components and leaves the GameObject in place; each component
        // found gets its own delayed destruction and its own re-enable callback.
        var animation = GetComponent<Animation>();
        if (animation) DelayToDestroy(animation,delayTime);
        var animator = GetComponent<Animator>();
        if (animator) DelayToDestroy(animator,delayTime);
        var audioSource = GetComponent<AudioSource>();
        if (audioSource)DelayToDestroy(audioSource,delayTime);
    }

    void AddBlockLayer()
    {

        var panelCtrl = GetComponentInParent<ProjBasePanelCtrl>();

        panelCtrl.DisableButtons();
        var navCtrl  = Singleton<PanelManager>.Instance.GetPanel<NavPanelCtrl>(UILayer.Message);
        navCtrl.DisableButtons();
        
    }

    void RemoveBlockLayer(ProjBasePanelCtrl ctrl) {

        ctrl.EnableButtons();
        var navCtrl = Singleton<PanelManager>.Instance.GetPanel<NavPanelCtrl>(UILayer.Message);
        navCtrl.EnableButtons();

    }

    /*从子物体获取粒子系统，动画，动画控制器，检查播放时长*/
    void DetectLifeTime()
    {
        var systems = GetComponentsInChildren<ParticleSystem>();
        // delayTime is reset to zero only when particle systems exist; it then becomes the longest
        // startLifetime.constantMax among them.
        if (systems != null && systems.Length > 0)
        {
            delayTime = 0;
            foreach (var item in systems)
            {
                var lifetime = item.main.startLifetime.constantMax;
                if (delayTime < lifetime)
                    delayTime = lifetime;

            }
        }


        var animation = GetComponent<Animation>();
        if (animation)
        {
            var clip = animation.clip;
            // Falls back to a clip named after the GameObject.
            if (!clip) clip = animation.GetClip(gameObject.name);
            // If there is an Animation but neither lookup finds a clip, the method returns here,
            // so the Animator check and the padding below are skipped.
            if (!clip) return;
            if (delayTime < clip.length)
                delayTime = clip.length;

        }


        var animator = GetComponent<Animator>();
        if (animator)
        {
            // This is the length of whatever state is current on layer 0 at Start.
            var clipTime = animator.GetCurrentAnimatorStateInfo(0).length;
            if (delayTime < clipTime) delayTime = clipTime;

        }

        // Example: particles with lifetimes 1.5 and 2.0, a 1.2 s clip and no Animator give 2.0,
        // padded to 2.1 seconds.
        delayTime += 0.1f;
    }


    void DelayToDestroy(Object obj,float delayTime)
    {
        // The names are read now, while the objects still exist; objName is this GameObject's name
        // even when obj is one of its components.
        var objName = name;
        var ctrl = GetComponentInParent<ProjBasePanelCtrl>();
        var panelName =  ctrl.name;

        Destroy(obj,delayTime);


        CoroutineUtil.InvokeAfterDelay(delayTime,()=> {

            // Records the state under the panel name and object name, then re-enables the buttons.
            ProgressData.SetChangedObj(panelName, objName, StateCodes.Destroyed);
            RemoveBlockLayer(ctrl);

        }, null, null);
    }

    IEnumerator DestroyOnFinishParticle()
    {
        var particles = GetComponentsInChildren<ParticleSystem>();
        if (particles == null) yield break;
        WaitForSeconds wSec = new WaitForSeconds(0.05f);
    

        foreach (var item in particles)
        {
            while (item && item.isPlaying)
            {
                yield return wSec;
            }
        }

        Destroy(gameObject);
    }


}

/// <summary>
/// Serialized entry for TriggerBox.hidings: go is destroyed when isDetroy is true and only
/// deactivated otherwise.
/// </summary>
[System.Serializable]
public class HiddingGO
{
    public GameObject go;
    public bool isDetroy;
}
