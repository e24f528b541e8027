/*
 * Animation state with no Animator and the base class's empty hooks.
 */
using UnityEngine;

public class IdleState : AnimState
{
    public IdleState()
    {
    }
}
