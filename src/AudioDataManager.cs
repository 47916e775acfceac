using UnityEngine;

/// <summary>
/// 音频数据管理器
/// </summary>
public class AudioDataManager
{
    /// <summary>
    /// Set in AudioManager.Awake. Decides which table rows load besides Public ones.
    /// </summary>
    public static AudioDefine.eAudioScene audioScene;//音频场景

}
