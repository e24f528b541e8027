using System.Collections;
using UnityEngine;

/// <summary>
/// Destroys the object after the longest of its child particle lifetimes, its Animation clip and
/// its current Animator state.
/// </summary>
public class DestroyByTime : MonoBehaviour
{
    [Header("销毁延迟时间,经过此时间后物体销毁")]
    public float delayTime = 1f;

    private void Start()
    {
        ParticleSystem[] componentsInChildren = GetComponentsInChildren<ParticleSystem>();
        // With particles present, the inspector delay is discarded, e.g. lifetimes 0.5 and 2 give
        // 2.
        if (componentsInChildren != null && componentsInChildren.Length != 0)
        {
            delayTime = 0f;
            ParticleSystem[] array = componentsInChildren;
            foreach (ParticleSystem particleSystem in array)
            {
                float constantMax = particleSystem.main.startLifetime.constantMax;
                if (delayTime < constantMax)
                {
                    delayTime = constantMax;
                }
            }
        }

        Animation component = GetComponent<Animation>();
        if ((bool)component)
        {
            AnimationClip animationClip = component.clip;
            if (!animationClip)
            {
                animationClip = component.GetClip(base.gameObject.name);
            }

            // An Animation component with no clip adds nothing to the delay.
            if ((bool)animationClip && delayTime < animationClip.length)
            {
                delayTime = animationClip.length;
            }
        }

        Animator component2 = GetComponent<Animator>();
        if ((bool)component2)
        {
            // Reads layer 0 at Start, so a later state change does not extend the delay.
            float length = component2.GetCurrentAnimatorStateInfo(0).length;
            if (delayTime < length)
            {
                delayTime = length;
            }
        }

        Object.Destroy(base.gameObject, delayTime);
    }

    private void OnDestroy()
    {
        ProgressData.SetChangedObj(GetComponentInParent<ProjBasePanelCtrl>().name,
            gameObject.name, StateCodes.Destroyed);
    }

    private IEnumerator DelayDestroy()
    {
        ParticleSystem[] componentsInChildren = GetComponentsInChildren<ParticleSystem>();
        if (componentsInChildren != null)
        {
            WaitForSeconds wait2 = new WaitForSeconds(0.05f);
            ParticleSystem[] array = componentsInChildren;
            foreach (ParticleSystem particleSystem in array)
            {
                while ((bool)particleSystem && particleSystem.isPlaying)
                {
                    yield return wait2;
                }
            }
        }

        Object.Destroy(base.gameObject);
    }
}
