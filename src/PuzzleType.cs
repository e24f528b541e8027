/// <summary>
/// 谜题类型
/// </summary>
public enum PuzzleType
{
    /// <summary>
    /// Values step from 101; OrderClickASwitchValue follows LineConnect as 203.
    /// </summary>
    None,
    //值组合
    ValueCombination = 101,
    //交换值
    SwapValue,
    //旋转值
    RotateValue,
    //顺序点击
    OrderClick = 201,
    //连线
    LineConnect,
    OrderClickASwitchValue
}
