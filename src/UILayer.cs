using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 6层UI层
/// 底层UI（Scene）			场景UI
/// 触屏层（Touch）			触屏类UI
/// 战斗层（Fight）			游戏主界面UI
/// 剧情UI层（Normal）		剧情页面UI
/// 弹框UI层（Popup）		弹框页面UI
/// 消息UI层（Message）		所有消息弹框UI
/// </summary>
public enum UILayer
{
    /// <summary>
    /// 底层UI（Scene）	场景UI
    /// </summary>
    Scene = 0,
    /// <summary>
    /// 触屏层（Touch）	触屏类UI
    /// </summary>
    Touch = 1,
    /// <summary>
    /// 战斗层（Fight）	游戏主界面UI
    /// </summary>
    Fight = 2,
    /// <summary>
    /// 剧情UI层（Normal）	剧情页面UI
    /// </summary>
    Normal = 3,
    /// <summary>
    /// 弹框UI层（Popup）	弹框页面UI
    /// </summary>
    Popup = 4,
    /// <summary>
    /// 消息UI层（Message）	所有消息弹框UI
    /// </summary>
    Message = 5
}
