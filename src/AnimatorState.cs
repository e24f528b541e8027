/*
 * Animation state that keeps the Animator passed to its constructor.
 */
using UnityEngine;

public class AnimatorState : AnimState
{
    //和人物控制器关联的动画组件
    public AnimatorState(Animator targetAnimator)
    {
        animator = targetAnimator;
    }   
}
