using UnityEngine;

/// <summary>
/// 剧情分支类型
/// </summary>
public enum PlotCommand
{
    /// <summary>
    /// 显示文字
    /// </summary>
    ShowText,
    /// <summary>
    /// 显示图片
    /// </summary>
    ShowImage,
    /// <summary>
    /// 更换图片
    /// </summary>
    ReplaceImage,
    /// <summary>
    /// 获取到物品
    /// </summary>
    GotItem,
    /// <summary>
    /// 使用物品
    /// </summary>
    UseItem,
    /// <summary>
    /// 移动图片
    /// </summary>
    MoveBy,
    /// <summary>
    /// 旋转图片
    /// </summary>
    Rotate,
    /// <summary>
    /// 缩放图片
    /// </summary>
    Scale,
    /// <summary>
    /// 设置下一个剧情状态
    /// </summary>
    SetNextState,
    /// <summary>
    /// 跳转到指定的剧情数据
    /// </summary>
    GotoPlot,
    /// <summary>
    /// 执行动画
    /// </summary>
    DoAnimation,
    /// <summary>
    /// 等待一段时间，或者等待用户交互
    /// </summary>
    Wait
}
