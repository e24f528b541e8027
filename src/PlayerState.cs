using UnityEngine;

/// <summary>
/// 玩家状态
/// </summary>
public enum PlayerState
{
    /// <summary>
    /// Max follows the last real state, so it equals the state count.
    /// </summary>
    PlayerIdle,
    Max
}
