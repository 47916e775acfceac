/*
 * Starts a scene's background music on Start, chosen by the serialized audioScene. Login and Lobby
 * music begins after a short countdown, Battle music at once, and the Public scene plays nothing.
 */
using UnityEngine;

/// <summary>
/// 场景音频管理器
/// 自动根据场景定义的音效场景，播放器对应的音效场景背景音乐
/// </summary>
public class GameAudioManager : MonoBehaviour
{
    public static GameAudioManager Instance; //单例对象

    /// <summary>
    /// When set, the object survives scene loads.
    /// </summary>
    [SerializeField]
    private bool isDontDestroyOnLoad = false; //是否在切换场景中保留

    public AudioDefine.eAudioScene audioScene = AudioDefine.eAudioScene.Login; //音频场景

    /// <summary>
    /// Seconds before login and lobby music starts.
    /// </summary>
    private float delayPlayTime = 0.5f; //延时播放时长

    private int playAudioCountdownId = 0;//倒计时音频标记

    //播放器初始化
    void Start()
    {
        Initial();
    }

    /// <summary>
    /// 初始化
    /// </summary> 
    private void Initial()
    {
        Instance = this;
        if (isDontDestroyOnLoad)
        {
            DontDestroyOnLoad(this.gameObject);
        }

        switch (audioScene)
        {
            case AudioDefine.eAudioScene.Login:
                InitialByLogin();
                break;
            case AudioDefine.eAudioScene.Lobby:
                InitialByLobby();
                break;
            case AudioDefine.eAudioScene.Battle:
                InitialByBattle();
                break;
        }
    }

    /// <summary>
    /// 初始化(登录场景)
    /// </summary> 
    private void InitialByLogin()
    {
        // The callback clears its own countdown through the id returned here.
        playAudioCountdownId = CountdownManager.Instance.StartCountdown(delayPlayTime, delegate ()
        {
            AudioManager.Instance.Play(AudioContextManager.Login_Background);
            CountdownManager.Instance.ClearById(playAudioCountdownId);
        });
    }
    /// <summary>
    /// 初始化(大厅场景)
    /// </summary> 
    private void InitialByLobby()
    {
        playAudioCountdownId = CountdownManager.Instance.StartCountdown(delayPlayTime, delegate ()
        {
            // Random.Range with ints excludes its upper bound, so this picks 1 or 2, giving
            // Lobby_Background_1 or Lobby_Background_2. The chosen name is kept in
            // DynamicDataManager.
            DynamicDataManager.lobbyBackgroundMusic = AudioDefine.eAudioScene.Lobby.ToString() + "_Background_" + Random.Range(1, 3);
            AudioManager.Instance.Play(DynamicDataManager.lobbyBackgroundMusic);
            CountdownManager.Instance.ClearById(playAudioCountdownId);
        });
    }

    /// <summary>
    /// 初始化(战斗场景)
    /// </summary> 
    private void InitialByBattle()
    {
        DynamicDataManager.battleBackgroundMusic = AudioDefine.eAudioScene.Battle.ToString() + "_Background_" + Random.Range(1, 3);
        // Battle music plays immediately, without the delay.
        AudioManager.Instance.Play(DynamicDataManager.battleBackgroundMusic);
    }

    private void OnDestroy()
    {
        // Clears the static reference so it no longer points at a destroyed object.
        Instance = null;
    }
}
