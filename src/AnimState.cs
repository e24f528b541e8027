/*
 * Holds per-state animation hooks and a singleton machine with one array slot per PlayerState
 * value. Register stores a state under its Key. ChangeState calls OnExit on the current state and
 * then OnEnter on the new one. Tick forwards to OnTick of the active state, and a currentState of
 * -1 means no state has been entered yet.
 */
using UnityEngine;

public class AnimState
{
    //状态
    public PlayerState Key;
    //动画组件
    protected Animator animator;
    protected bool isReady;

    public virtual void OnEnter()
    {

    }

    public virtual void OnTick()
    {

    }

    public virtual void OnExit()
    {

    }
}

/// <summary>
/// 状态管理器
/// </summary>
public class StateMachine : Singleton<StateMachine>
{
    private AnimState[] states;

    private sbyte currentState = -1;

    public StateMachine()
    {
        // The array length is (int)PlayerState.Max, so any Key at or above Max has no slot.
        states = new AnimState[(int)PlayerState.Max];
    }

    /// <summary>
    /// 初始化状态
    /// </summary>
    /// <param name="state"></param>
    public void Register(AnimState state)
    {
        states[(int)state.Key] = state;
    }

    /// <summary>
    /// 改变状态
    /// </summary>
    /// <param name="state"></param>
    public void ChangeState(sbyte state)
    {
        // Indices past the last slot are ignored, and so is a request for the state already
        // active, so its OnExit and OnEnter do not rerun.
        if (state > states.Length - 1 || state == currentState) return;

        if (currentState != -1)
        {
            states[currentState].OnExit();
        }

        currentState = state;

        states[state].OnEnter();
    }

    /// <summary>
    /// 更新状态
    /// </summary>
    public void Tick()
    {
        if (currentState != -1)
        {
            states[currentState].OnTick();
        }
    }
}
