/*
 * Shows and hides the matchmaking search panel and holds the cancel action for the current search.
 * Open stores the callback and replays the Appear state. CancelEvent runs that callback, when one
 * was given, and stops the search sound that PlayerStandby starts.
 */
using UnityEngine;

/// <summary>
/// 主界面匹配查找管理器
/// </summary>
public class Lobby_FindManager : MonoBehaviour
{
    public static Lobby_FindManager Instance;

    #region 匹配查找动画
    [SerializeField]
    private Animator findAnimator;
    #endregion
    #region 匹配查找内容
    [SerializeField]
    private GameObject findContext;
    #endregion

    private System.Action cancelCallback;

    private void Awake()
    {
        Instance = this;
    }

    public void Open(System.Action cancelCallback)
    {
        this.cancelCallback = cancelCallback;

        findContext.SetActive(true);
        // Layer 0 at normalized time 0, so reopening always restarts the appear animation from its
        // beginning.
        findAnimator.Play("Appear", 0, 0);
    }

    /// <summary>
    /// 匹配备战中
    /// </summary>
    private void PlayerStandby()
    {
        SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Lobby_SeachPlayer);
    }

    public void Close()
    {
        findContext.SetActive(false);
    }

    private void CancelEvent()
    {
        if (cancelCallback != null)
        {
            cancelCallback();
        }

        SingletonManager<AudioManager>.Instance.Stop(AudioContextManager.Lobby_SeachPlayer);
    }

    private void OnDestroy()
    {
        Instance = null;
    }
}
