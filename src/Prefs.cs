/*
 * Holds delegates for an event system: GameAction and ParameterlessAction each store a callback
 * and share ActionBase as a common base type, while SoundPrefs is an empty asset type.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

#region 音效
public class SoundPrefs : ScriptableObject
{
   
}
#endregion

public class ActionBase { }

#region 原创事件系统控制方式一：GameAction管理 (普通版)

public class GameAction<T> : ActionBase
{
    public UnityAction<T> actions;
    /// <summary>
    /// Combining with a null delegate yields the passed action alone.
    /// </summary>
    public GameAction(UnityAction<T> action) { actions = (UnityAction<T>)System.Delegate.Combine(actions, action); }
}

#endregion
#region 原创事件系统控制方式一：GameAction管理 (升级版)
public class ParameterlessAction : ActionBase
{
    public UnityAction Callbacks;
    public ParameterlessAction(UnityAction _action) { Callbacks = (UnityAction)Delegate.Combine(Callbacks, _action); }
}
#endregion
