/// <summary>
/// 音效定义
/// </summary>
public class AudioDefine
{
    /// <summary>
    /// 音效场景
    /// </summary>
    public enum eAudioScene
    {
        Login,
        Lobby,
        Battle,
        /// <summary>
        /// Rows marked Public load in every scene.
        /// </summary>
        Public
    }

    /// <summary>
    /// 音效类型
    /// </summary>
    public enum eAudioType
    {
        /// <summary>
        /// Music plays even at zero volume. Audio is skipped then.
        /// </summary>
        Music, //音乐
        Audio //音效
    }
}
