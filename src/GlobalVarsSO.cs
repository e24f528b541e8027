/*
 * ScriptableObject asset, made from the Create menu, that holds project-wide settings: a portrait
 * reference resolution, a save toggle, background music volume from 0 to 1, and resource path
 * strings for sound effects and background music.
 */
using UnityEngine;

[CreateAssetMenu]
public class GlobalVarsSO : ScriptableObject
{
    /// <summary>
    /// The resolution values are constants, so they are read through the type rather than an asset
    /// instance and are not stored in the asset.
    /// </summary>
    [Header("参考分辨率")]
    public const float RefWidth = 1080;
    public const float RefHeight = 1920;
    //是否开启存档
    [Header("是否开启存档功能")]
    public bool enableSave = false;



    [Header("--------------- 全局属性设置 ----------------")]
    [Header("背景音乐音量"),Range(0,1)]public float Volume_BGM = 0.9f;


    [Header("--------------- 资源加载路径 ----------------")]
    //声效路径
    [Header("声效路径:弹出面板")]
    public string Path_Audio_Popup = "Audio/SE/Popup"; 
                /*声效*/
  [Header("声效路径:关闭弹出面板")]
    public string Path_Audio_Close = "Audio/SE/Close";
    /*声效*/
    [Header("声效路径: 导航按钮")]
    public string Path_Audio_Se_Nav = "Audio/SE/btn_01";

    [Header("背景音乐路径: 起始")]
    public string Path_Audio_Music01 = "Audio/BGM/bgm_01";

    [Header("背景音乐路径: 游戏进行时")]
    public string Path_Audio_Music02 = "Audio/BGM/bgm_02";




    /// <summary>
    /// Tag strings are constants too, read through the type.
    /// </summary>
    public const string Tag_UIRoot = "UIRoot";
    public const string Tag_Player = "Player";
    

}
