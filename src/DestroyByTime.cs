/*
 * Destroys its GameObject after a delay long enough for its visual effects to finish. Start takes
 * the largest of the child particle systems' maximum start lifetime, the Animation clip length and
 * the current Animator state length on layer 0, then schedules Destroy. When any particle system
 * exists, the inspector delay is dropped rather than used as a floor. On destruction, the object's
 * name is recorded in ProgressData with a Destroyed state, keyed by the name of the enclosing
 * ProjBasePanelCtrl.
 */
using System.Collections;
using UnityEngine;

public class DestroyByTime : MonoBehaviour
{
    [Header("销毁延迟时间,经过此时间后物体销毁")]
    public float delayTime = 1f;

    private void Start()
    {
        ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
        if (systems != null && systems.Length != 0)
        {
            // For example, lifetimes of 0.5 and 1.2 give 1.2 even if delayTime was set to 3 in the
            // inspector.
            delayTime = 0f;
            foreach (ParticleSystem particleSystem in systems)
            {
                // In constant modes, constantMax is the lifetime itself or the upper bound of the
                // random range; system duration and start delay are not added.
                float lifetime = particleSystem.main.startLifetime.constantMax;
                if (delayTime < lifetime)
                {
                    delayTime = lifetime;
                }
            }
        }

        Animation animation = GetComponent<Animation>();
        if (animation)
        {
            AnimationClip animationClip = animation.clip;
            if (!animationClip)
            {
                // This falls back to a clip named like the GameObject when no default clip is set.
                animationClip = animation.GetClip(gameObject.name);
            }

            // An Animation component with no clip adds nothing to the delay.
            if (animationClip && delayTime < animationClip.length)
            {
                delayTime = animationClip.length;
            }
        }

        Animator animator = GetComponent<Animator>();
        if (animator)
        {
            // Only the state active when Start runs is measured; later transitions are not
            // included.
            float length = animator.GetCurrentAnimatorStateInfo(0).length;
            if (delayTime < length)
            {
                delayTime = length;
            }
        }

        Object.Destroy(gameObject, delayTime);
    }

    private void OnDestroy()
    {
        // OnDestroy runs for any destruction of the object, including scene unload, not only the
        // timed Destroy.
        ProgressData.SetChangedObj(GetComponentInParent<ProjBasePanelCtrl>().name,
            gameObject.name, StateCodes.Destroyed);
    }

    private IEnumerator DelayDestroy()
    {
        ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
        if (systems != null)
        {
            WaitForSeconds wait = new WaitForSeconds(0.05f);
            foreach (ParticleSystem particleSystem in systems)
            {
                while (particleSystem && particleSystem.isPlaying)
                {
                    yield return wait;
                }
            }
        }

        Object.Destroy(gameObject);
    }
}
