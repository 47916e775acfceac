using UnityEngine;

/// <summary>
/// 本地音频实体类
/// </summary>
public class LocalData_AudioBean
{
    /// <summary>
    /// Id
    /// </summary>
    public int audioId;
    /// <summary>
    /// 名称
    /// </summary>
    public string audioName;
    /// <summary>
    /// 类型
    /// </summary>
    public AudioDefine.eAudioType audioType;
    /// <summary>
    /// 使用Load开关
    /// </summary>
    public bool isUseLoad;
    /// <summary>
    /// 循环开关
    /// </summary>
    public bool isLoop;
    /// <summary>
    /// 默认音量
    /// </summary>
    public float defaultVolume;
    /// <summary>
    /// 场景
    /// </summary>
    public string audioScene;
    /// <summary>
    /// 活跃状态
    /// </summary>
    public bool isActive;
    /// <summary>
    /// 说明
    /// </summary>
    public string audioNote;
}
