using UnityEngine;
using DG.Tweening;

/// <summary>
/// 游戏状态类型
/// </summary>
public enum ScoreEvent
{
    /// <summary>
    /// 命中
    /// </summary>
    Hit,
    /// <summary>
    /// 敌机销毁
    /// </summary>
    Destruction_Enemy,
    /// <summary>
    /// 玩家飞机销毁
    /// </summary>
    Destruction_Player,
    /// <summary>
    /// 技能 全屏萌炸
    /// </summary>
    Skill_ScreenBomb
}
