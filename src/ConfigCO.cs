using UnityEngine;

/// <summary>
/// 配置集合
/// </summary>
[System.Serializable]
public class ConfigCO : ScriptableObject
{
    //数据数组
    public ConfigCOData[] dataArray;
}
