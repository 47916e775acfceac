/*
 * Drives the settings panel. When enabled, it loads the saved music and sound volumes into two
 * scrollbars. After that, every frame it writes the scrollbar values back to local storage and to
 * the audio manager. It also shows the player id, exits the game, and handles logout, which needs
 * the user's confirmation and a server reply before local data is cleared and the login scene
 * loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Joker;
using Joker.Network;
using Joker.JokerJson;

public class Lobby_SettingManager : MonoBehaviour
{
    [SerializeField]
    private Animation contextAnimation;
    [SerializeField]
    private tk2dDynamicText textPlayerId;
    [SerializeField]
    private tk2dUIScrollbar scrollbarMusic;
    [SerializeField]
    private tk2dUIScrollbar scrollbarAudio;

    /// <summary>
    /// Only plays the opening animation; the values are filled in OnEnable.
    /// </summary>
    public void Initial()
    {
        contextAnimation.Play("UI_Open");
    }

    private void OnEnable()
    {
        scrollbarMusic.Value = LocalDataManager.GetMusicVolume();
        scrollbarAudio.Value = LocalDataManager.GetAudioVolume();
        textPlayerId.SetText("玩家Id:" + PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
    }

    /// <summary>
    /// Runs every frame while the panel is enabled, saving and applying both volumes whether or not
    /// they changed, so dragging a scrollbar takes effect at once.
    /// </summary>
    void LateUpdate()
    {
        LocalDataManager.SetMusicVolume(scrollbarMusic.Value);
        SingletonManager<AudioManager>.Instance.SetVolume(AudioDefine.eAudioType.Music, scrollbarMusic.Value);

        LocalDataManager.SetAudioVolume(scrollbarAudio.Value);
        SingletonManager<AudioManager>.Instance.SetVolume(AudioDefine.eAudioType.Audio, scrollbarAudio.Value);
    }

    private void ButtonEvent_Logout()
    {
        // Logout goes ahead only on Confirm; the loading screen covers the wait for the server's
        // reply.
        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.IsLogoutAccount, (ePromptBoxOperationType operationType) =>
        {
            if (operationType == ePromptBoxOperationType.Confirm)
            {
                LoadingManager.Instance.Open();
                JsonObject jsonObject = new JsonObject();
                jsonObject.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
                JokerNetwork.Send("connector.entryHandler.exit", jsonObject, (JsonObject resultJsonObject) =>
                {
                    // Closed before the result check, so the loading screen goes away on success
                    // and on failure.
                    LoadingManager.Instance.Close();
                    if (JokerNetwork.CheckDataLegitimacy(resultJsonObject))
                    {
                        AnalyticsManager.Instance.InvokeEvent(AnalyticsEventManager.LogoutAccount);
                        // Local data, network config and scene are reset only after the server's
                        // reply passes CheckDataLegitimacy.
                        LocalDataManager.Clear(true);
                        JokerNetwork.ResetConfig();
                        SceneManager.LoadScene("Scene_Login");
                    }
                    else
                    {
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.LogoutFailure);
                    }
                });
            }
        });
    }

    private void ButtonEvent_ExitGame()
    {
        // The analytics event is sent before Application.Quit, which has no effect in the Unity
        // editor.
        AnalyticsManager.Instance.InvokeEvent(AnalyticsEventManager.ExitGame);
        Application.Quit();
    }

    private void CloseEvent()
    {
        LobbyManager.Instance.CloseSetting();
    }
}
