/*
 * Drives start-up in the login scene: it loads asset bundles or skips that step, connects to the
 * server, and loads Scene_Lobby in the background with activation held back. Once Initial is
 * called, it checks the app version, shows the server notice, and then either logs in with the
 * phone number and code saved locally or shows the login and register buttons. A successful login
 * fetches player info and then role info. Only after both replies are applied does JoinScene let
 * the lobby scene activate. Failures return to the buttons or open a prompt box, and
 * PlayerLoginManager reuses GetPlayerInfo and CloseLogin after a manual login.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Joker.JokerJson;
using Joker.Network;
using UnityEngine;

/// <summary>
/// 登录管理
/// </summary>
public class LoginManager : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Start rather than Awake, and cleared in OnDestroy.
    /// </summary>
    public static LoginManager Instance;

    [SerializeField]
    private tk2dDynamicText textLogin;

    /// <summary>
    /// When off, bundle loading is skipped and the client connects at once.
    /// </summary>
    [SerializeField]
    private bool assetBundlesUpdateSwitch = true;

    [SerializeField]
    private GameObject buttonLogin;

    [SerializeField]
    private GameObject buttonRegister;

    [SerializeField]
    private GameObject loadingContext;

    [SerializeField]
    private tk2dUIProgress loadingProgress;

    [SerializeField]
    private tk2dDynamicText textLoadingProgress;

    [SerializeField]
    private tk2dDynamicText textLoadingPrompt;

    /// <summary>
    /// True while Update should poll bundle progress. It is cleared when loading finishes, so the
    /// connection is opened only once.
    /// </summary>
    private bool loadResourcesSwitch;

    /// <summary>
    /// Set by a login reply or by the public GetPlayerInfo overload, then sent with the player info
    /// request.
    /// </summary>
    private string playerId;

    /// <summary>
    /// The lobby scene load started in StartLoadScene; JoinScene lets it activate.
    /// </summary>
    private AsyncOperation asyncOperation;

    /// <summary>
    /// Lazily created register and login panels, parented under this object and reused.
    /// </summary>
    private GameObject uiRegister;

    private GameObject uiLogin;

    void Start()
    {
        Instance = this;

        // The progress panel is visible only while bundles are being loaded.
        loadingContext.SetActive(assetBundlesUpdateSwitch);

        if (assetBundlesUpdateSwitch)
        {
            // 开始加载资源
            loadResourcesSwitch = true;
            AssetBundleManager.Instance.LoadAssetBundles();
        }
        else
        {
            UpdateLoadingProgress(1);
            // With no bundles to load, the bar is shown full and the connection opens immediately;
            // otherwise Update does this once loading completes.
            NetworkManager.Instance.Connect(true);
        }

        // Starts loading the lobby scene alongside bundle loading and login.
        StartLoadScene();

        // Resets Battle_ResultManager and CourseManager state when they exist.
        if (Battle_ResultManager.Instance != null)
        {
            Battle_ResultManager.Instance.Reset();
        }

        if (CourseManager.Instance != null)
        {
            CourseManager.Instance.Reset();
        }
    }

    /// <summary>
    /// Public entry point to the chain of version check, notice and login.
    /// </summary>
    public void Initial()
    {
        CheckUpdate();
    }

    private void CheckUpdate()
    {
        NetworkData_VersionManager.GetNewestVersion(Application.version, (versionBean) =>
        {
            DebugManager.Log("当前App版本:" + Application.version + " 最新版App版本:" + versionBean.appVersion);
            // Any difference in the version text counts as out of date; for example, 1.2 and 1.2.0
            // differ. The prompt offers only download or quit.
            if (!versionBean.appVersion.Equals(Application.version))
            {
                // 提示更新
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.GameUpdate, (operationType) =>
                {
                    // Confirm opens the download address and then quits, Cancel quits, and any
                    // other operation type does nothing here.
                    if (operationType == ePromptBoxOperationType.Confirm)
                    {
                        Application.OpenURL(versionBean.appDownloadAddress);
                        Application.Quit();
                    }
                    else if (operationType == ePromptBoxOperationType.Cancel)
                    {
                        Application.Quit();
                    }
                });
            }
            else
            {
                // 打开公告
                OpenServerNotice();
            }
        });

    }

    private void Update()
    {
        if (loadResourcesSwitch)
        {
            // Polled every frame while loadResourcesSwitch is set.
            UpdateLoadingProgress(AssetBundleManager.Instance.GetLoadAssetProgress());

            // 判断资源是否已经加载完毕
            if (AssetBundleManager.Instance.GetLoadedSwitch())
            {
                loadResourcesSwitch = false;
                UpdateLoadingProgress(1);
                NetworkManager.Instance.Connect(true);
            }
        }
    }

    private void UpdateLoadingProgress(float progressValue)
    {
        loadingProgress.SetValue(progressValue);
        // Shows the fraction as a percentage; for example, 0.5 becomes 50%.
        textLoadingProgress.SetText("下载进度：" + (progressValue * 100) + "%");
    }

    private void UpdateLoadingPrompt(string promptContext)
    {
        textLoadingPrompt.SetText(promptContext);
    }

    private void OpenServerNotice()
    {
        SetPrompt("正在获取公告数据，请稍后...");

        NetworkData_NoticeManager.GetServerNotice(noticeContext =>
        {
            // A null or empty notice skips straight to login; otherwise login waits for the
            // callback passed to OpenNotice.
            if (!string.IsNullOrEmpty(noticeContext))
            {
                PublicManager.Instance.OpenNotice(noticeContext, () =>
                {
                    LoginEvent();
                });
            }
            else
            {
                DebugManager.Log("公告数据为空！");
                LoginEvent();
            }
        });
    }

    private void LoginEvent()
    {
        // Waits 0.1 s through CountdownManager before deciding how to proceed.
        CountdownManager.Instance.StartCountdown(0.1f, () =>
        {
            // A saved phone number means an earlier manual login succeeded, so the stored number
            // and code are sent again. Without it, the login and register buttons are shown.
            if (CheckLoginCondition())
            {
                LoadingManager.Instance.Open();

                textLogin.gameObject.SetActive(true);

                SetPrompt("正在登录游戏，请稍后...");

                // A further 0.3 s delay follows after the loading overlay and prompt appear.
                CountdownManager.Instance.StartCountdown(0.3f, () =>
                {
                    DebugManager.Log("开始登录：" + LocalDataManager.GetPhoneNumber());

                    JsonObject tSendData = new JsonObject();
                    tSendData.Add("phoneNumber", LocalDataManager.GetPhoneNumber());
                    tSendData.Add("verifyCode", LocalDataManager.GetVerificationCode());

                    JokerNetwork.Send("connector.entryHandler.login", tSendData, (jsonObject) =>
                    {
                        LoginResult(jsonObject);
                    });
                });
            }
            else
            {
                OpenMain();
            }
        });
    }

    /// <summary>
    /// 自动注册
    /// </summary>
    private void AutoRegister()
    {
        // Sends an empty request; on success the reply supplies both the phone number and the
        // player id.
        JsonObject tSendData = new JsonObject();

        JokerNetwork.Send("logic.playerHandler.createPlayer", tSendData, (jsonObject) =>
        {
            DebugManager.LogError("自动注册结果：" + jsonObject.ToString());

            LoadingManager.Instance.Close();

            // An invalid reply shows the register timeout prompt; a valid reply with any code
            // other than Success shows the register failure prompt.
            if (JokerNetwork.CheckDataLegitimacy(jsonObject))
            {
                int tCode = Convert.ToInt32(jsonObject["code"]);

                switch (tCode)
                {
                    case LoginCode.Success:
                         // Local data is reset before the new phone number is stored.
                         LocalDataManager.Initial();
                        LocalDataManager.SetPhoneNumber((string)jsonObject["phoneNumber"]);

                        string tPlayerId = Convert.ToString(jsonObject["playerId"]);
                        Instance.GetPlayerInfo(tPlayerId);
                        break;
                    default:
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.RegisterFailure);
                        break;
                }
            }
            else
            {
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.RegisterTimeOut);
            }
        });
    }

    /// <summary>
    /// 检查是否已经注册
    /// </summary>
    /// <returns></returns>
    private bool CheckLoginCondition()
    {
        // Counts as registered when local data holds a non-empty phone number.
        return !string.IsNullOrEmpty(LocalDataManager.GetPhoneNumber());
    }

    private void LoginResult(JsonObject jsonObject)
    {
        DebugManager.Log("登录完毕:" + jsonObject.ToString());

        // Only Success continues to player info; every other code, and any invalid reply, falls
        // back to the login and register buttons.
        if (JokerNetwork.CheckDataLegitimacy(jsonObject))
        {
            int tCode = Convert.ToInt32(jsonObject["code"]);
            switch (tCode)
            {
                case LoginCode.Success:
                    playerId = Convert.ToString(jsonObject["playerId"]);
                    // Reports the join to analytics before the player data is fetched.
                    AnalyticsManager.Instance.PlayerJoin(playerId);
                    GetPlayerInfo();
                    break;
                case LoginCode.AccountNotExist:
                    OpenMain();
                    break;
                case LoginCode.VerificationCodeError:
                    OpenMain();
                    break;
                default:
                    OpenMain();
                    break;
            }
        }
        else
        {
            OpenMain();
            return;
        }
    }

    /// <summary>
    /// Shows the login and register buttons and hides the loading UI and status text; this is the
    /// fallback for most failed steps.
    /// </summary>
    private void OpenMain()
    {
        DebugManager.Log("打开主界面");

        buttonLogin.SetActive(true);
        buttonRegister.SetActive(true);
        loadingContext.SetActive(false);
        textLogin.gameObject.SetActive(false);
        LoadingManager.Instance.Close();
    }

    /// <summary>
    /// Hides the buttons and the loading panel but keeps textLogin visible for status prompts.
    /// </summary>
    private void CloseMain()
    {
        buttonLogin.SetActive(false);
        buttonRegister.SetActive(false);
        loadingContext.SetActive(false);
    }

    private void OpenRegister()
    {
        // Created once from the resource path and kept; later calls only reactivate it.
        if (uiRegister == null)
        {
            uiRegister = ResourcesManager.Instance.GetObject("Prefab/Login/Register/RegisterManager");
            uiRegister.transform.SetParent(this.transform);
            uiRegister.transform.localScale = Vector3.one;
            uiRegister.transform.localPosition = Vector3.zero;
        }
        uiRegister.SetActive(true);
    }

    /// <summary>
    /// Only hides the panel, which stays available for the next OpenRegister.
    /// </summary>
    public void CloseRegister()
    {
        if (uiRegister != null)
        {
            uiRegister.SetActive(false);
        }
    }

    private void OpenLogin()
    {
        if (uiLogin == null)
        {
            uiLogin = ResourcesManager.Instance.GetObject("Prefab/Login/Login/LoginManager");
            uiLogin.transform.SetParent(this.transform);
            uiLogin.transform.localScale = Vector3.one;
            uiLogin.transform.localPosition = Vector3.zero;
        }
        uiLogin.SetActive(true);
    }

    public void CloseLogin()
    {
        if (uiLogin != null)
        {
            uiLogin.SetActive(false);
        }
    }

    /// <summary>
    /// Public entry point after a manual login or registration: it records the id, then runs the
    /// same request that automatic login uses.
    /// </summary>
    public void GetPlayerInfo(string playerId)
    {
        DebugManager.Log("获取玩家信息");

        this.playerId = playerId;

        GetPlayerInfo();
    }

    private void GetPlayerInfo()
    {
        DebugManager.Log("获取玩家信息");
        SetPrompt("正在获取玩家信息，请稍后...");

        JsonObject tSendData = new JsonObject();
        tSendData.Add("playerId", playerId);

        JokerNetwork.Send("connector.entryHandler.getPlayerInfo", tSendData, (jsonObject) =>
        {
            DebugManager.Log("玩家信息：" + jsonObject.ToString());

            // Main buttons are hidden before validation and shown again when the request fails.
            CloseMain();

            if (JokerNetwork.CheckDataLegitimacy(jsonObject))
            {
                if (JokerNetwork.CheckDataLegitimacy(jsonObject))
                {
                    // Each field below is applied only if its key is present, so missing keys keep
                    // the values already held by PlayerInfoManager.
                    if (jsonObject.ContainsKey("playerInfo"))
                    {
                        PlayerInfoManager.GetSelfPlayerInfo().SetPlayerId(playerId);
                        JsonObject tTempData = (JsonObject)jsonObject["playerInfo"];
                        string nickName = string.Empty, title = string.Empty, spine = string.Empty;

                        if (tTempData.ContainsKey("nickName"))
                        {
                            string tNickName = (string)tTempData["nickName"];
                            PlayerInfoManager.GetSelfPlayerInfo().SetPlayerNickname(tNickName);
                        }
                        if (tTempData.ContainsKey("title"))
                        {
                            string tTitle = (string)tTempData["title"];
                            PlayerInfoManager.GetSelfPlayerInfo().SetPlayerTitle(tTitle);
                        }
                        if (tTempData.ContainsKey("spine"))
                        {
                            PlayerInfoManager.GetSelfPlayerInfo().SetPlayerRole((string)tTempData["spine"]);
                        }
                        if (tTempData.ContainsKey("victoryProbability"))
                        {
                            string tVictoryProbability = (string)tTempData["victoryProbability"];
                            // The probabilities come as strings with a dot as the decimal point;
                            // float.Parse throws on bad text.
                            PlayerInfoManager.GetSelfPlayerInfo().SetVictoryProbability(float.Parse(tVictoryProbability, System.Globalization.CultureInfo.InvariantCulture));
                        }
                        if (tTempData.ContainsKey("correctProbability"))
                        {
                            string tCorrectProbability = (string)tTempData["correctProbability"];
                            PlayerInfoManager.GetSelfPlayerInfo().SetCorrectProbability(float.Parse(tCorrectProbability, System.Globalization.CultureInfo.InvariantCulture));
                        }
                        if (tTempData.ContainsKey("averageAnswerTime"))
                        {
                            string tAverageAnswerTime = (string)tTempData["averageAnswerTime"];
                            PlayerInfoManager.GetSelfPlayerInfo().SetAverageAnswerTime(float.Parse(tAverageAnswerTime, System.Globalization.CultureInfo.InvariantCulture));
                        }

                        // The ydddBestScore value is saved through
                        // LocalDataManager.SetEndlessBestScore.
                        if (tTempData.ContainsKey("ydddBestScore"))
                        {
                            int tBestScore = Convert.ToInt32(tTempData["ydddBestScore"]);
                            LocalDataManager.SetEndlessBestScore(tBestScore);
                        }
                        
                        // Role info is requested only after player info is applied, because that
                        // request sends the stored player id.
                        GetRoleInfo();
                    }
                    else
                    {
                        // A valid reply that has no playerInfo is handled like a timeout.
                        OpenMain();
                        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NetworkTimeout);
                    }
                }
                else
                {
                    OpenMain();
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NetworkTimeout);
                }
            }
            else
            {
                OpenMain();
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NetworkTimeout);
            }
        });
    }

    private void GetPlayerInfoResult(JsonObject jsonObject)
    {
    }

    private void GetRoleInfo()
    {
        SetPrompt("正在分析玩家数据，请稍后...");

        // The local role list is read before the request; the reply then updates those same
        // objects in place.
        List<RoleInfoBean> tLocalRoleInfos = LocalData_RoleInfoManager.GetRoleInfos();

        JsonObject tSendData = new JsonObject();
        tSendData.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());

        JokerNetwork.Send("logic.playerHandler.getPlayerRoleInfo", tSendData, (jsonObject) =>
        {
            DebugManager.Log("角色信息数据：" + jsonObject.ToString());
            if (JokerNetwork.CheckDataLegitimacy(jsonObject))
            {
                JsonObject tRoleInfo = (JsonObject)jsonObject["roleInfo"];

                foreach (RoleInfoBean tTempRoleInfo in tLocalRoleInfos)
                {
                    // Roles present in the reply are updated and marked unlocked; roles missing
                    // from it keep their current values and unlock state.
                    if (tRoleInfo.ContainsKey(tTempRoleInfo.roleId))
                    {
                        JsonObject tTempData = (JsonObject)tRoleInfo[tTempRoleInfo.roleId];
                        tTempRoleInfo.currentLevel = Convert.ToInt32(tTempData["currentLevel"]);
                        tTempRoleInfo.maxLevel = Convert.ToInt32(jsonObject["maxLevel"]);
                        tTempRoleInfo.currentExperience = Convert.ToInt32(tTempData["currentExp"]);
                        tTempRoleInfo.maxExperience = Convert.ToInt32(tTempData["maxExp"]);
                        tTempRoleInfo.currentClothe = (string)tTempData["curClothe"];
  
                        JsonArray tClothes = (JsonArray)tTempData["clothes"];

                        // The list is refilled from the reply, so a repeated fetch adds no duplicates.
                        tTempRoleInfo.unlockPlayerClothes.Clear();
                        for (int i = 0; i < tClothes.Count; i++)
                        {
                            tTempRoleInfo.unlockPlayerClothes.Add(tClothes[i].ToString());
                        }

                        tTempRoleInfo.isUnlock = true;
                    }
                }

                // The player's outfit comes from the currentClothe of the role recorded in player
                // info, so this step follows the loop above.
                PlayerInfoManager.GetSelfPlayerInfo().SetPlayerClothe(LocalData_RoleInfoManager.GetRoleInfo(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole()).currentClothe);

                // 切换场景
                JoinScene();

            }
            else
            {
                // On failure only the loading overlay closes and the timeout prompt appears; the
                // lobby scene stays held.
                LoadingManager.Instance.Close();
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NetworkTimeout);
            }
        });
    }

    private void StartLoadScene()
    {
        // The target scene is stored in GameSceneManager.nextScene, where LoadScene reads it.
        GameSceneManager.nextScene = "Scene_Lobby";

        // StartCoroutine runs LoadScene up to its first yield before returning. This means
        // asyncOperation is already assigned when checked below, so activation is held from the
        // start.
        StartCoroutine("LoadScene");

        if (asyncOperation != null)
        {
            asyncOperation.allowSceneActivation = false;
        }
    }

    /// <summary>
    /// 异步加载场景
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadScene()
    {
        // LoadLevelAsync begins the load, and the coroutine then waits on the operation.
        asyncOperation = Application.LoadLevelAsync(GameSceneManager.nextScene);
        yield return asyncOperation;
    }

    /// <summary>
    /// 开始切换场景
    /// </summary>
    private void JoinScene()
    {
        // Allowing activation lets the preloaded lobby scene replace this one once loading
        // completes.
        if (asyncOperation != null)
        {
            asyncOperation.allowSceneActivation = true;
        }
        LoadingManager.Instance.Close();
    }

    private void SetPrompt(string promptContext)
    {
        // All status messages share the textLogin label.
        textLogin.SetText(promptContext);
    }

    private void OnDestroy()
    {
        // Clears the static handle when this object is destroyed.
        Instance = null;
    }
}
