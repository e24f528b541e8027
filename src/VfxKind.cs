using UnityEngine;
using DG.Tweening;

/// <summary>
/// 特效类型
/// </summary>
public enum VfxKind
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
