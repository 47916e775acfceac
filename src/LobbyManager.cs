/*
 * Runs the lobby scene: it shows and hides the lobby panels and handles friend challenges that
 * arrive over JokerNetwork. Panels set in the Inspector are only toggled. The others are loaded
 * from a prefab through ResourcesManager the first time they open, then kept in their field and
 * reused. Panels that slide in play a "Left" or "Right" clip on lobbyAnimation, and clickMask
 * stays active until the clip's completion callback runs. A pushed "onChallengeFriend" fills
 * newChallengeBean and plays an animator. Accepting registers "onMatchBegin" and sends
 * "answerChallenge" with select 1, and that push loads the battle scene; refusing or cancelling
 * sends select 0 and clears the bean.
 */
using Joker.JokerJson;
using Joker.Network;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LobbyManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake and set back to null in OnDestroy, so it is only non-null while the lobby
    /// object exists.
    /// </summary>
    public static LobbyManager Instance;

    /// <summary>
    /// Plays the slide clips named in currentAnimation. Opening methods pass false as the second
    /// argument, and ReturnEvent passes true for the same clip.
    /// </summary>
    [SerializeField] AnimationProperty lobbyAnimation;
    /// <summary>
    /// leftParent holds the prop store panel and rightParent holds the dressing room. Popups such
    /// as mail, rank or friends are parented to this object's own transform.
    /// </summary>
    [SerializeField] Transform leftParent;
    [SerializeField] Transform centerParent;
    [SerializeField] Transform rightParent;
    /// <summary>
    /// Each side background is switched on by the panel that slides in on that side. The left and
    /// right masks are set per panel; for example, the prop store turns leftMask on and the endless
    /// panel turns it off.
    /// </summary>
    [SerializeField] GameObject leftBackground;
    [SerializeField] GameObject centerBackground;
    [SerializeField] GameObject rightBackground;
    [SerializeField] GameObject leftMask;
    [SerializeField] GameObject centerMask;
    [SerializeField] GameObject rightMask;
    /// <summary>
    /// Active from the start of every slide animation in this class until that animation's
    /// completion callback switches it off again.
    /// </summary>
    [SerializeField] GameObject clickMask;
    [SerializeField] GameObject uiMain;//主界面
    [SerializeField] GameObject uiMatchPrompt;

    /// <summary>
    /// Panels without SerializeField stay null until their Open method first loads the prefab.
    /// After that the same instance is only shown and hidden, so its state carries over between
    /// openings.
    /// </summary>
    GameObject uiSetting;//设置界面
    GameObject uiMail;//邮件界面

    /// <summary>
    /// Assigned in the Inspector and only toggled here. OpenChallenge and OpenPractice also call
    /// Lobby_ChallengeManager.Initial, with the Normal or Practice type.
    /// </summary>
    [SerializeField] GameObject uiChallenge;//课程挑战界面（需要预加载）
    [SerializeField] GameObject uiEndless;//无尽模式界面（需要预加载）
    [SerializeField] GameObject uiPractice;//练习界面（需要预加载）
    GameObject uiFriend;//好友界面
    GameObject uiPlayerInfo;//玩家信息界面
    GameObject uiProposeQuestion;//提议问题界面
    GameObject uiRank;//排行榜界面
    GameObject uiNotice;//游戏公告

    GameObject uiPropStore;//道具商店界面（需要预加载）
    GameObject uiSelectQuestionType;//挑战问题类型选择界面

    /// <summary>
    /// The incoming challenge that is still pending. It is filled by the "onChallengeFriend"
    /// handler and cleared by CancelChallengeCallback. Whether it is null decides if the prompt
    /// opens, if Confirm goes ahead, and if a refusal is sent.
    /// </summary>
    Lobby_NewChallengeBean newChallengeBean;
    /// <summary>
    /// Plays "NewChallenge" when a challenge arrives and "Disappear" when it is cleared or
    /// answered; its game object is activated on first use.
    /// </summary>
    [SerializeField] Animator newChallengeAnimator;

    GameObject uiTask;//任务界面
    GameObject uiDressingRoom;//换装界面
    GameObject uiMatch;//比赛界面
    GameObject uiDiamondStore;//钻石商店界面

    /// <summary>
    /// Name of the clip the most recent slide-in panel played, so ReturnEvent can replay that same
    /// clip. "Left" is used for challenge, practice and the dressing room; "Right" for endless and
    /// the prop store.
    /// </summary>
    private string currentAnimation;
    private string leftAnimationName = "Left";
    private string rightAnimationName = "Right";

    public GameObject GetLeftBackground()
    {

        return leftBackground;

    }

    public GameObject GetCenterBackground()
    {

        return centerBackground;

    }

    public GameObject GetRightBackground()
    {

        return rightBackground;

    }

    /**
    *
    * 得到主界面引用
    * 
    **/
    public GameObject GetMain()
    {

        return uiMain;

    }

    #region 初始化
    /// <summary>
    /// The singleton is set before anything else so that callbacks scheduled below can reach it.
    /// The network handlers are registered here and removed in OnDestroy.
    /// </summary>
    private void Awake()
    {

        Instance = this;

        DelayOpenNotice();

        uiMatchPrompt.SetActive(true);

        RegisterNetworkEvent();

        //只要进入大厅必须清空所有状态数据，以免下次战斗出错
        if (Battle_ResultManager.Instance != null)
        {
            // Battle state can outlive the battle scene, so it is reset whenever the lobby loads,
            // provided the result manager still exists.
            Battle_ResultManager.Instance.Reset();
        }

    }
    #endregion

    #region 打开课程挑战界面
    private void OpenChallenge()
    {

        // Hides the other slide-in panels first, so only one of them is visible when the animation
        // starts.
        CloseAll();
        rightBackground.SetActive(true);
        uiChallenge.SetActive(true);
        Lobby_ChallengeManager.Instance.Initial(eChallengeType.Normal);

        clickMask.SetActive(true);
        currentAnimation = leftAnimationName;
        // The lambda clears clickMask only after the clip ends, so the panel can't be clicked
        // again in the middle of the slide.
        lobbyAnimation.Play(currentAnimation, false, () => { clickMask.SetActive(false); });
        SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Lobby_ButtonStart);

    }
    #endregion

    #region 关闭课程挑战界面
    private void CloseChallenge()
    {
        uiChallenge.SetActive(false);
        // Also drops any pending "onMatchBegin" handler, so a match start that arrives later is no
        // longer acted on here.
        JokerNetwork.RemoveReceive("onMatchBegin");
    }
    #endregion

    #region 打开无尽模式界面
    private void OpenEndless()
    {

        CloseAll();
        leftBackground.SetActive(true);
        leftMask.SetActive(false);
        uiEndless.SetActive(true);
        // Unlike the prop store, which also uses the left side, this panel leaves leftMask hidden.
        Lobby_EndlessManager.Instance.Initial();

        clickMask.SetActive(true);
        currentAnimation = rightAnimationName;
        lobbyAnimation.Play(currentAnimation, false, () => { clickMask.SetActive(false); });
        SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Lobby_ButtonStart);

    }
    #endregion

    #region 关闭无尽模式界面
    public void CloseEndless()
    {

        uiEndless.SetActive(false);

    }
    #endregion

    #region 打开练习界面
    private void OpenPractice()
    {

        CloseAll();
        uiPractice.SetActive(true);
        Lobby_ChallengeManager.Instance.Initial(eChallengeType.Practice);

        clickMask.SetActive(true);
        currentAnimation = leftAnimationName;
        lobbyAnimation.Play(currentAnimation, false, () => { clickMask.SetActive(false); });
        SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Lobby_ButtonStart);

    }
    #endregion

    #region 关闭练习界面
    private void ClosePractice()
    {

        uiPractice.SetActive(false);

    }
    #endregion

    #region 打开好友界面
    /// <summary>
    /// Loads the friend panel on first use and calls Lobby_FriendManager.Initial every time, so its
    /// contents are rebuilt on each open.
    /// </summary>
    public void OpenFriend()
    {

        if (uiFriend == null)
        {

            //加载预设
            uiFriend = ResourcesManager.Instance.GetObject("Prefab/Lobby/Friend/FriendManager");
            //设置父节点
            uiFriend.transform.SetParent(transform);
            // Unit scale and zero local position keep the prefab at its authored size, centred on
            // the parent it was just attached to.
            uiFriend.transform.localScale = Vector3.one;
            uiFriend.transform.localPosition = Vector3.zero;

        }

        //打开好友界面
        if (uiFriend != null)
        {

            uiFriend.SetActive(true);
            uiFriend.GetComponent<Lobby_FriendManager>().Initial();

        }

    }
    #endregion

    #region 重新打开好友界面
    /// <summary>
    /// Same loading as OpenFriend but without Initial, so the panel comes back as it was left, for
    /// example after the question-type panel closed it.
    /// </summary>
    public void ReturnFriend()
    {

        if (uiFriend == null)
        {

            //加载预设
            uiFriend = ResourcesManager.Instance.GetObject("Prefab/Lobby/Friend/FriendManager");
            //设置父节点
            uiFriend.transform.SetParent(transform);
            uiFriend.transform.localScale = Vector3.one;
            uiFriend.transform.localPosition = Vector3.zero;

        }

        //打开好友界面
        if (uiFriend != null)
        {

            uiFriend.SetActive(true);

        }

    }
    #endregion

    #region 关闭好友界面
    public void CloseFriend()
    {

        if (uiFriend != null)
        {

            uiFriend.SetActive(false);

        }

    }
    #endregion

    #region 打开玩家信息页
    /// <summary>
    /// Shows the player info panel without initialising it, so it keeps whatever player data it
    /// last displayed.
    /// </summary>
    public void OpenPlayerInfo()
    {

        if (uiPlayerInfo == null)
        {

            //加载预设
            uiPlayerInfo = ResourcesManager.Instance.GetObject("Prefab/Lobby/PlayerInfo/PlayerInfoManager");
            //设置父节点
            uiPlayerInfo.transform.SetParent(transform);
            uiPlayerInfo.transform.localScale = Vector3.one;
            uiPlayerInfo.transform.localPosition = Vector3.zero;

        }

        if (uiPlayerInfo != null)
        {

            uiPlayerInfo.SetActive(true);

        }

    }
    #endregion

    #region 打开玩家信息页（带玩家信息参数以及额外动画参数）
    /// <summary>
    /// Shorthand for the three-argument overload with both the animation flag and the return-button
    /// flag set to false.
    /// </summary>
    public void OpenPlayerInfo(NetworkData_PlayerInfoBean playerInfoBean)
    {

        OpenPlayerInfo(playerInfoBean, false, false);

    }
    public void OpenPlayerInfo(NetworkData_PlayerInfoBean playerInfoBean, bool animationSwitch, bool returnUpButtonSwitch)
    {

        if (uiPlayerInfo == null)
        {

            //加载预设
            uiPlayerInfo = ResourcesManager.Instance.GetObject("Prefab/Lobby/PlayerInfo/PlayerInfoManager");
            //设置父节点
            uiPlayerInfo.transform.SetParent(transform);
            uiPlayerInfo.transform.localScale = Vector3.one;
            uiPlayerInfo.transform.localPosition = Vector3.zero;

        }

        if (uiPlayerInfo != null)
        {

            uiPlayerInfo.SetActive(true);
            // The bean and both flags are passed to Lobby_PlayerInfoManager, which builds the page
            // for that player.
            uiPlayerInfo.GetComponent<Lobby_PlayerInfoManager>().Initial(playerInfoBean, animationSwitch, returnUpButtonSwitch);

        }

    }
    #endregion

    #region 打开自己的玩家信息页
    private void OpenSelfPlayerInfo()
    {

        // The loading overlay stays open until the network callback closes it. Nothing here closes
        // it if no reply comes.
        LoadingManager.Instance.Open();

        // The local player's id is passed as both arguments, so the request asks for one's own
        // profile.
        NetworkData_PlayerInfoManager.GetPlayerInfo(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(),
            (NetworkData_PlayerInfoBean playerInfoBean) =>
            {
                LoadingManager.Instance.Close();
                // Opens with animationSwitch true and no return-up button, unlike the plain
                // one-argument overload.
                OpenPlayerInfo(playerInfoBean, true, false);
            });

    }
    #endregion

    #region 关闭玩家信息页
    public void ClosePlayerInfo()
    {

        if (uiPlayerInfo != null)
        {

            uiPlayerInfo.SetActive(false);

        }

    }
    #endregion

    #region 关闭所有界面
    /**
    *
    * 关闭所有界面
    * 
    **/
    private void CloseAll()
    {
        // Hides the endless, practice, prop store and dressing room panels. Challenge, friend,
        // mail, rank and the other popups keep their state.
        CloseEndless();
        ClosePractice();
        ClosePropStore();
        CloseDressingRoom();
    }
    #endregion

    #region 取消挑战
    private void CancelChallengeEvent()
    {

        // Closes the matchmaking overlay that Lobby_FindManager shows.
        Lobby_FindManager.Instance.Close();

    }
    #endregion

    #region 点击返回
    private void ReturnEvent()
    {

        clickMask.SetActive(true);
        // Replays the last slide clip with the flag set to true, blocking clicks again until the
        // clip ends.
        lobbyAnimation.Play(currentAnimation, true, () => { clickMask.SetActive(false); });

    }
    #endregion

    #region 动画结束
    private void AninationFinish()
    {
        clickMask.SetActive(false);
    }
    #endregion

    #region 打开设置界面
    public void OpenSetting()
    {

        // Settings and mail always show their panel after loading it, without a second null check.
        if (uiSetting == null)
        {

            //加载预设
            uiSetting = ResourcesManager.Instance.GetObject("Prefab/Lobby/Setting/SettingManager");
            //设置父节点
            uiSetting.transform.SetParent(transform);
            uiSetting.transform.localScale = Vector3.one;
            uiSetting.transform.localPosition = Vector3.zero;

        }
        uiSetting.SetActive(true);

    }
    #endregion

    #region 关闭设置界面
    public void CloseSetting()
    {

        uiSetting.SetActive(false);

    }
    #endregion

    #region 打开邮件界面
    public void OpenMail()
    {

        if (uiMail == null)
        {

            //加载预设
            uiMail = ResourcesManager.Instance.GetObject("Prefab/Lobby/Mail/MailManager");
            //设置父节点
            uiMail.transform.SetParent(transform);
            uiMail.transform.localScale = Vector3.one;
            uiMail.transform.localPosition = Vector3.zero;

        }
        uiMail.SetActive(true);

    }
    #endregion

    #region 关闭邮件界面
    public void CloseMail()
    {

        if (uiMail != null)
        {

            uiMail.SetActive(false);

        }

    }
    #endregion

    #region 打开任务界面
    public void OpenTask()
    {

        // Shows the PromptIdManager.ZanWeiKaiFang prompt instead of loading a task panel, so
        // uiTask is not assigned by this method.
        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.ZanWeiKaiFang);

    }
    #endregion

    #region 关闭任务界面
    public void CloseTask()
    {

        if (uiTask != null)
        {

            uiTask.SetActive(false);

        }

    }
    #endregion

    #region 打开布置界面
    public void OpenRole()
    {

        // Shows the same prompt box as OpenTask, through OpenPromptBox.
        OpenPromptBox();

    }
    #endregion

    #region 关闭布置界面
    public void CloseRole()
    {

    }
    #endregion

    #region 打开换装界面
    public void OpenDressingRoom()
    {

        // CloseAll also hides the dressing room, which is shown again just below. So the net
        // effect is to hide the other slide-in panels.
        CloseAll();

        rightBackground.SetActive(true);
        rightMask.SetActive(true);
        if (uiDressingRoom == null)
        {

            uiDressingRoom = ResourcesManager.Instance.GetObject("Prefab/Lobby/DressingRoom/DressingRoomManager");
            // Parented under rightParent rather than this transform, so it moves with the
            // right-hand side during the "Left" slide.
            uiDressingRoom.transform.SetParent(rightParent);
            uiDressingRoom.transform.localScale = Vector3.one;
            uiDressingRoom.transform.localPosition = Vector3.zero;

        }
        uiDressingRoom.SetActive(true);

        clickMask.SetActive(true);
        currentAnimation = leftAnimationName;
        lobbyAnimation.Play(currentAnimation, false, () => { clickMask.SetActive(false); });
        SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Lobby_ButtonStart);

    }
    #endregion

    #region 关闭换装界面
    public void CloseDressingRoom()
    {

        if (uiDressingRoom != null)
        {

            uiDressingRoom.SetActive(false);

        }

    }
    #endregion

    #region 打开提示框图片界面
    private void OpenPromptBox()
    {
        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.ZanWeiKaiFang);
    }
    #endregion

    #region 打开主界面
    public void OpenMain()
    {

        uiMain.SetActive(true);

    }
    #endregion

    #region 关闭主界面
    public void CloseMain()
    {

        uiMain.SetActive(false);

    }
    #endregion

    #region 打开提议问题界面
    private void OpenProposeQuestion()
    {

        if (uiProposeQuestion == null)
        {

            //加载预设
            uiProposeQuestion = ResourcesManager.Instance.GetObject("Prefab/Lobby/ProposeQuestion/ProposeQuestionManager");
            //设置父节点
            uiProposeQuestion.transform.SetParent(transform);
            uiProposeQuestion.transform.localScale = Vector3.one;
            uiProposeQuestion.transform.localPosition = Vector3.zero;

        }
        uiProposeQuestion.SetActive(true);

    }
    #endregion

    #region 关闭提问问题界面
    public void CloseProposeQuestion()
    {

        if (uiProposeQuestion != null)
        {

            uiProposeQuestion.SetActive(false);

        }

    }
    #endregion

    #region 打开排行榜界面
    public void OpenRank()
    {
        if (uiRank == null)
        {

            //加载预设
            uiRank = ResourcesManager.Instance.GetObject("Prefab/Lobby/Rank/RankManager");
            //设置父节点
            uiRank.transform.SetParent(transform);
            uiRank.transform.localScale = Vector3.one;
            uiRank.transform.localPosition = Vector3.zero;

        }
        uiRank.SetActive(true);

    }
    #endregion

    #region 关闭排行榜界面
    public void CloseRank()
    {

        if (uiRank != null)
        {

            uiRank.SetActive(false);

        }

    }
    #endregion

    #region 延迟打开游戏公告:如果玩家从未战斗过，公告在任务后打开
    /**
    *
    * 公告展示功能：新玩家只展示任务，不展示公告；普通玩家展示公告
    * 
    **/
    private void DelayOpenNotice()
    {

        // Players who have not yet had the PVE course switch set see the notice; others get the
        // course flow instead.
        if (!LocalDataManager.GetCourseSwitch(eCourseType.PVE))
        {

            // The notice switch in PublicManager is set to true before scheduling. While it stays
            // true, coming back to the lobby does not schedule the notice again.
            if (!PublicManager.Instance.GetNoticeSwitch())
            {

                PublicManager.Instance.SetNoticeSwitch(true);
                CountdownManager.Instance.StartCountdown(0.5f, OpenNotice);

            }

        }
        else
        {

            // After 0.3 seconds, at most one course opens: Course_1 if it is not finished,
            // otherwise Course_7 if that is not finished. If both are finished, nothing opens.
            CountdownManager.Instance.StartCountdown(0.3f, () =>
            {

                if (CourseManager.Instance != null)
                {

                    //首次见面
                    if (CourseManager.Instance.GetCourseProperty(CourseIdManager.Course_1).invokeFinishSwitch == false)
                    {

                        CourseManager.Instance.Open(CourseIdManager.Course_1);

                    }
                    else if (CourseManager.Instance.GetCourseProperty(CourseIdManager.Course_7).invokeFinishSwitch == false)
                    {

                        //PVE完成问题
                        CourseManager.Instance.Open(CourseIdManager.Course_7);

                    }

                }

            });

        }

    }
    #endregion

    #region 打开游戏公告
    private void OpenNotice()
    {

        // Fetches the notice text asynchronously. A null or empty text only writes a log line and
        // shows nothing.
        NetworkData_NoticeManager.GetGameNotice((string noticeContext) =>
        {

            if (!string.IsNullOrEmpty(noticeContext))
            {

                PublicManager.Instance.OpenNotice(noticeContext);

            }
            else
            {

                DebugManager.Log("公告数据为空！");

            }

        });

    }
    #endregion

    #region 关闭游戏公告
    public void CloseNotice()
    {

        PublicManager.Instance.CloseNotice();

    }
    #endregion

    #region 打开道具商店看界面
    public void OpenPropStore()
    {

        CloseAll();

        leftBackground.SetActive(true);
        leftMask.SetActive(true);

        if (uiPropStore == null)
        {

            uiPropStore = ResourcesManager.Instance.GetObject("Prefab/Lobby/PropStore/PropStoreManager");
            uiPropStore.transform.SetParent(leftParent);
            uiPropStore.transform.localScale = Vector3.one;
            uiPropStore.transform.localPosition = Vector3.zero;

        }
        uiPropStore.SetActive(true);

        clickMask.SetActive(true);
        currentAnimation = rightAnimationName;
        lobbyAnimation.Play(currentAnimation, false, () => { clickMask.SetActive(false); });
        SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Lobby_ButtonStart);

    }
    #endregion

    #region 关闭道具商店界面
    public void ClosePropStore()
    {

        if (uiPropStore != null)
        {

            uiPropStore.SetActive(false);

        }

    }
    #endregion

    #region 打开选择挑战问题类型界面
    public void OpenSelectQuestionType(string friendId, bool animationSwitch, bool returnUpButtonSwitch)
    {

        // The friend panel is hidden first. ReturnFriend can bring it back without rebuilding it.
        CloseFriend();

        if (uiSelectQuestionType == null)
        {

            uiSelectQuestionType = ResourcesManager.Instance.GetObject("Prefab/Lobby/SelectQuestionType/SelectQuestionTypeManager");
            uiSelectQuestionType.transform.SetParent(transform);
            uiSelectQuestionType.transform.localScale = Vector3.one;
            uiSelectQuestionType.transform.localPosition = Vector3.zero;

        }
        if (uiSelectQuestionType != null)
        {

            uiSelectQuestionType.SetActive(true);
            // The friend id and flags are passed on every open, so the reused panel is set up for
            // whichever friend was chosen.
            uiSelectQuestionType.GetComponent<Lobby_SelectQuestionTypeManager>().Initial(friendId, animationSwitch, returnUpButtonSwitch);

        }

    }
    #endregion

    #region 关闭选择挑战问题类型界面
    public void CloseSelectQuestionType()
    {

        if (uiSelectQuestionType != null)
        {

            uiSelectQuestionType.SetActive(false);

        }

    }
    #endregion

    #region 打开比赛界面
    public void OpenMatch()
    {

        if (uiMatch == null)
        {

            // The match panel opens without CloseAll and without a slide animation, so it appears
            // on top of the current view.
            uiMatch = ResourcesManager.Instance.GetObject("Prefab/Lobby/Match/MatchManager");
            uiMatch.transform.SetParent(transform);
            uiMatch.transform.localScale = Vector3.one;
            uiMatch.transform.localPosition = Vector3.zero;

        }
        uiMatch.SetActive(true);

    }
    #endregion

    #region 关闭比赛界面
    public void CloseMatch()
    {

        if (uiMatch != null)
        {

            uiMatch.SetActive(false);

        }

    }
    #endregion

    #region 接收新的挑战
    private void ReceiveNewChallenge()
    {

        // Only payloads that pass CheckDataLegitimacy are handled. A second challenge that arrives
        // before the first is answered overwrites the same bean, so only the latest challenger can
        // be answered.
        JokerNetwork.Receive("onChallengeFriend", (JsonObject jsonObject) =>
        {

            if (JokerNetwork.CheckDataLegitimacy(jsonObject))
            {

                DebugManager.Log("有新的挑战");

                if (newChallengeBean == null)
                {

                    newChallengeBean = new Lobby_NewChallengeBean();

                }

                // The fields "playerId", "nickName" and "questionTypeId" are cast straight to
                // string; the other challenge methods read them back from the bean.
                newChallengeBean.playerId = (string)jsonObject["playerId"];
                newChallengeBean.playerNickname = (string)jsonObject["nickName"];
                newChallengeBean.questionTypeId = (string)jsonObject["questionTypeId"];
                if (newChallengeAnimator.gameObject.activeSelf == false)
                {
                    newChallengeAnimator.gameObject.SetActive(true);
                }

                // Restarts the clip from normalized time 0 on layer 0, so each new challenge
                // replays it from the beginning.
                newChallengeAnimator.Play("NewChallenge", 0, 0);

            }

        });

    }
    #endregion

    #region 接收对方取消挑战
    private void ReceiveCancelNewChallenge()
    {

        // When the challenger withdraws, the bean is cleared. A Confirm pressed after that shows
        // EnemyCancelChallenge instead of starting a match.
        JokerNetwork.Receive("onCancelChallengeFriend", (JsonObject jsonObject) =>
        {

            if (JokerNetwork.CheckDataLegitimacy(jsonObject))
            {

                DebugManager.Log("对方取消了新的挑战");

                CancelChallengeCallback();

            }

        });

    }
    #endregion

    #region 打开新的挑战提示
    private void OpenNewChallenge()
    {
        // Does nothing when no challenge is pending. The prompt's answer comes back through
        // callbackByHaveParameter as an ePromptBoxOperationType.
        if (newChallengeBean != null)
        {
            PromptBoxProperty promptBoxProperty = new PromptBoxProperty();
            promptBoxProperty.promptContext =
                "[FF6501FF]" + newChallengeBean.playerNickname + "[706248FF]向您发起挑战，是否应战？";
            promptBoxProperty.promptBoxType = ePromptBoxType.Ask.ToString();
            promptBoxProperty.callbackByNoParameter = null;
            promptBoxProperty.callbackByHaveParameter = NewChallengeCallback;
            SingletonManager<PromptBoxManager>.Instance.Open(promptBoxProperty);
        }
    }
    #endregion

    #region 新的挑战按钮回调
    private void NewChallengeCallback(ePromptBoxOperationType operationType)
    {

        // Only Confirm and Cancel are handled; any other operation type leaves the bean and the
        // listeners as they are.
        if (operationType == ePromptBoxOperationType.Confirm)
        {

            if (newChallengeBean != null)
            {

                NewChallengeEvent();

            }
            else
            {
                //缺少挑战者ID信息
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.EnemyCancelChallenge);

            }

        }
        else if (operationType == ePromptBoxOperationType.Cancel)
        {
            //如果不接受挑战，新的挑战消息通道关闭
            JokerNetwork.RemoveReceive("onMatchBegin");

            // select 0 tells the server the challenge is refused; NewChallengeEvent sends the same
            // message with select 1 to accept it.
            JsonObject sendData = new JsonObject();
            sendData.Clear();
            sendData.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
            sendData.Add("spine", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole());
            sendData.Add("clothe", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerClothe());
            // The challenger's id is read before CancelChallengeCallback below clears the bean;
            // swapping these two steps would leave newChallengeBean null here.
            sendData.Add("friendId", newChallengeBean.playerId);
            sendData.Add("questionTypeId", newChallengeBean.questionTypeId);
            sendData.Add("select", 0);
            JokerNetwork.Send("logic.matchHandler.answerChallenge",
                sendData,
                (JsonObject jsonObject) => { });

            CancelChallengeCallback();

        }

    }
    #endregion

    #region 取消挑战回调函数
    /// <summary>
    /// Shared cleanup after a refusal, a withdrawal by the challenger, or a failed accept. It
    /// empties the bean, plays the "Disappear" clip and stops listening for a match start.
    /// </summary>
    private void CancelChallengeCallback()
    {

        newChallengeBean = null;
        newChallengeAnimator.Play("Disappear", 0, 0);
        JokerNetwork.RemoveReceive("onMatchBegin");

    }
    #endregion

    #region 新的挑战事件
    /// <summary>
    /// The find overlay opens at once with CancelNewChallenge as its cancel action. Registering the
    /// listener and sending the accept both wait 0.5 seconds.
    /// </summary>
    private void NewChallengeEvent()
    {

        Lobby_FindManager.Instance.Open(CancelNewChallenge);
        JsonObject sendData = new JsonObject();
        CountdownManager.Instance.StartCountdown(0.5f, () =>
        {
            DebugManager.Log("开始挑战");
            // Removing the handler before adding it leaves exactly one "onMatchBegin" handler,
            // even if an earlier accept left one behind.
            JokerNetwork.RemoveReceive("onMatchBegin");
            // Reads newChallengeBean.questionTypeId when the push arrives, so the bean must still
            // be set at that point. Every battle setting is stored before LoadScene switches
            // scenes.
            JokerNetwork.Receive("onMatchBegin", (JsonObject matchResultData) =>
            {
                DebugManager.Log("匹配玩家结果：" + matchResultData);
                // "matchId" and "questionNum" are converted with Convert.ToInt32, so the push must
                // carry values that convert to int.
                DebugManager.Log("比赛Id：" + Convert.ToInt32(matchResultData["matchId"]));

                //保存题库类型
                BattleManager.Instance.SetQuestionTypeId(newChallengeBean.questionTypeId);

                //保存一下matchId，用于给后台发送结果
                Battle_MatchInfo.SetMatchId(Convert.ToInt32(matchResultData["matchId"]));

                //储存玩家信息
                ToolManager.AnalysisPlayerInfos(matchResultData);

                BattleManager.Instance.SetMatchType(eMatchType.Friend);

                //保存问题的数量
                BattleManager.Instance.SetQuestionCount(Convert.ToInt32(matchResultData["questionNum"]));

                //开始战斗
                SceneManager.LoadScene("Scene_Battle");

            });

            sendData.Clear();
            sendData.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
            sendData.Add("spine", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole());
            sendData.Add("clothe", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerClothe());
            sendData.Add("friendId", newChallengeBean.playerId);
            sendData.Add("questionTypeId", newChallengeBean.questionTypeId);
            sendData.Add("select", 1);
            // The reply only reports success or failure. On timeout, or when CheckMatchData
            // rejects the reply, the overlay is closed and the challenge cleared; on success, the
            // scene change waits for the "onMatchBegin" push.
            JokerNetwork.Send("logic.matchHandler.answerChallenge",
                sendData,
                (JsonObject jsonObject) =>
                {
                    //检查是否超时
                    if (!JokerNetwork.CheckTimeout(jsonObject))
                    {
                        //可能会返回失败，如果为失败禁止跳转场景
                        DebugManager.Log("开始挑战：" + jsonObject);
                        if (!ToolManager.CheckMatchData(jsonObject))
                        {

                            CloseNewChallenge();
                            CancelChallengeCallback();

                        }

                    }
                    else
                    {

                        CloseNewChallenge();
                        CancelChallengeCallback();

                    }

                });

            // Plays right after the request is sent, without waiting for the server's reply.
            newChallengeAnimator.Play("Disappear", 0, 0);
            DebugManager.Log("开始挑战,PlayerId：" + PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());

        });

    }
    #endregion

    #region 关闭新挑战界面
    /// <summary>
    /// Undoes the waiting state after a failed accept: it drops the match-start listener, removes
    /// the send callback registered under "logic.matchHandler.startChallengeOffLine", and closes
    /// the find overlay.
    /// </summary>
    private void CloseNewChallenge()
    {
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.RemoveSendCallback("logic.matchHandler.startChallengeOffLine");
        Lobby_FindManager.Instance.Close();
    }
    #endregion

    #region 取消新挑战
    /// <summary>
    /// Runs when the player cancels from the find overlay. The pending "answerChallenge" callback
    /// is removed first, so a late reply to the accept cannot close or clear anything afterwards.
    /// </summary>
    private void CancelNewChallenge()
    {
        JokerNetwork.RemoveReceive("onMatchBegin");
        JokerNetwork.RemoveSendCallback("logic.matchHandler.answerChallenge");

        // A challenger who has cancelled already (the bean is cleared) needs no answer.
        if (newChallengeBean != null)
        {
            JsonObject sendData = new JsonObject();
            sendData.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
            sendData.Add("friendId", newChallengeBean.playerId);
            sendData.Add("select", 0);
            // This refusal carries only the two ids and the select flag, and is sent without a
            // reply callback.
            JokerNetwork.Send("logic.matchHandler.answerChallenge", sendData);
        }

        Lobby_FindManager.Instance.Close();
    }
    #endregion

    #region 注册网络事件
    /// <summary>
    /// Registers the two push handlers. Each has a matching RemoveReceive in RemoveNetworkEvent,
    /// which OnDestroy calls.
    /// </summary>
    private void RegisterNetworkEvent()
    {

        //接收新的挑战
        ReceiveNewChallenge();

        //接收对方取消挑战
        ReceiveCancelNewChallenge();

    }
    #endregion

    #region 移除网络事件
    private void RemoveNetworkEvent()
    {

        //移除接收新的挑战消息
        JokerNetwork.RemoveReceive("onChallengeFriend");

        //移除接收对方取消挑战消息
        JokerNetwork.RemoveReceive("onCancelChallengeFriend");

    }
    #endregion

    #region 打开钻石商店界面
    public void OpenDiamondStore(List<NetworkData_StoreItemBean> diamondStoreItemDatas)
    {

        if (uiDiamondStore == null)
        {

            uiDiamondStore = ResourcesManager.Instance.GetObject("Prefab/Lobby/DiamondStore/DiamondStoreManager");
            uiDiamondStore.transform.SetParent(transform);
            uiDiamondStore.transform.localScale = Vector3.one;
            uiDiamondStore.transform.localPosition = Vector3.zero;

        }
        uiDiamondStore.SetActive(true);
        // The item list goes to Lobby_DiamondStoreManager.Open on every call, so the reused panel
        // shows the data passed this time.
        uiDiamondStore.GetComponent<Lobby_DiamondStoreManager>().Open(diamondStoreItemDatas);

    }
    #endregion

    #region 关闭钻石商店界面
    public void CloseDiamondStore()
    {

        if (uiDiamondStore != null)
        {

            uiDiamondStore.SetActive(false);

        }

    }
    #endregion

    private void OnDestroy()
    {

        // Removes both push handlers, so challenge messages that arrive after the lobby is gone no
        // longer run against this destroyed object.
        RemoveNetworkEvent();

        Instance = null;

    }

}
