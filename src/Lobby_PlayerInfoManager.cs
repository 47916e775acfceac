/*
 * Fills a player profile panel from one NetworkData_PlayerInfoBean and handles that panel's
 * buttons. Initial must run first: it stores the bean and derives win, tie and loss rates and
 * per-question averages from raw totals. It pushes these into text fields, progress bars and
 * Lobby_PlayerInfoPieChart, and fills fixed slot arrays for question types. DeleteFriendEvent
 * later reads the stored bean for the player's id. The animationSwitch flag selects both the
 * analytics event and whether the open animation plays, while returnUpButtonSwitch only shows or
 * hides the return-up button.
 */
using UnityEngine;

/// <summary>
/// 功能：玩家信息功能
/// </summary>
public class Lobby_PlayerInfoManager : MonoBehaviour
{
    [SerializeField]
    private Animation contextAnimation;             // 内容动画组件

    [SerializeField]
    private tk2dDynamicText textNickname;           // 玩家昵称

    [SerializeField]
    private Lobby_PlayerInfoPieChart pieChart;      // 饼状图

    [SerializeField]
    private tk2dDynamicText textVictoryProbability; // 胜利概率
    /// <summary>
    /// Receives the raw 0 to 1 rate, while the text field above gets the same rate times 100 with
    /// two decimals.
    /// </summary>
    [SerializeField]
    private tk2dUIProgressBar textVictoryProbabilityProgress;

    [SerializeField]
    private tk2dDynamicText textTiedProbability;    // 持平概率
    [SerializeField]
    private tk2dUIProgressBar textTiedProbabilityProgress;

    [SerializeField]
    private tk2dDynamicText textFailureProbability; // 失败概率
    [SerializeField]
    private tk2dUIProgressBar textFailureProbabilityProgress;

    [SerializeField]
    private tk2dDynamicText textBattleTotleCount;   // 对战总计

    [SerializeField]
    private tk2dDynamicText textChallengeAverageScore;  // 挑战赛的平均分

    [SerializeField]
    private tk2dDynamicText textEndlessBestScore;   // 无尽模式的最佳成绩

    [SerializeField]
    private tk2dDynamicText textAverageAnswerTime;  // 每题的平均答题时间

    [SerializeField]
    private tk2dDynamicText[] textBestSkilfulQuestionTypeNames;     // 擅长的答题类型名

    [SerializeField]
    private tk2dDynamicText[] textBestSkilfulQuestionTypeLevels;    // 擅长的答题类型等级

    [SerializeField]
    private tk2dDynamicText[] textLatelyBattleQuestionTypeNames;    // 最近战斗过的答题类型名

    [SerializeField]
    private tk2dDynamicText[] textLatelyBattleQuestionTypeLevels;   // 最近战斗过的答题类型等级

    [SerializeField]
    private GameObject buttonDeleteFriend;          // 删除好友按钮

    [SerializeField]
    private GameObject buttonReturnUp;              // 返回上一层按钮

    
    /// <summary>
    /// Kept from Initial so that DeleteFriendEvent can send this player's id after the panel is
    /// shown; it is null until Initial has run.
    /// </summary>
    private NetworkData_PlayerInfoBean playerInfoBean;  // 玩家信息




    
    /// <summary>
    /// 初始化
    /// </summary>
    public void Initial(NetworkData_PlayerInfoBean playerInfoBean, bool animationSwitch, bool returnUpButtonSwitch)
    {
        // 进行界面打开数据统计
        if (animationSwitch)
        {
            // True sends OpenSelfInfoInterface and, at the end of Initial, also plays the open
            // animation; false sends OpenFriendInfoInterface and plays none.
            AnalyticsManager.Instance.InvokeEvent(AnalyticsEventManager.OpenSelfInfoInterface);
        }
        else
        {
            AnalyticsManager.Instance.InvokeEvent(AnalyticsEventManager.OpenFriendInfoInterface);
        }
        
        // 保存信息        
        this.playerInfoBean = playerInfoBean;

        // 提取对象属性
        string playerId = playerInfoBean.playerId;                                  // 玩家帐号
        string playerNickname = playerInfoBean.playerNickname;                      // 玩家昵称
        // The tag stays empty, so the nickname line is the nickname followed by a single space.
        string playerTag = string.Empty;                                            // 玩家标签
        int battleFailureCount = playerInfoBean.battleFailureCount;                 // 对战失败总次数
        int battleTiedCount = playerInfoBean.battleTiedCount;                       // 对战持平总次数
        int battleVictoryCount = playerInfoBean.battleVictoryCount;                 // 对战胜利总次数
        int answerTotalTime = playerInfoBean.answerTotalTime;                       // 答题总时间
        int totalScore = playerInfoBean.totalScore;                                 // 挑战赛总分
        int totalQuestion = playerInfoBean.totalQuestion;                           // 挑战赛总答题数
        int endlessBestScore = playerInfoBean.endlessBestScore;                     // 无尽模式最佳成绩

        // 计算一些其他信息
        int battleTotalCount = battleFailureCount + battleTiedCount + battleVictoryCount;    // 对战总次数
        // The three rates start at 0 and change below only for a count above zero, so a category
        // with no battles keeps 0 without any division.
        float victoryProbability = 0.0f;                                                     // 胜利概率
        float tiedProbability = 0.0f;                                                        // 持平概率
        float failureProbability = 0.0f;                                                     // 失败概率

        // 计算胜利、持平和失败的概率
        if (battleTotalCount > 0)
        {
            if (battleVictoryCount > 0)
            {
                // Multiplying by 1.0f forces float division, whereas integer 3 / 4 would give 0.
                // Example: 3 wins, 1 tie and 0 losses give a total of 4, so victory is 0.75, tied
                // 0.25 and failure 0, shown as 75.00%, 25.00% and 0.00%.
                victoryProbability = battleVictoryCount / (battleTotalCount * 1.0f);
            }

            if (battleTiedCount > 0)
            {
                tiedProbability = battleTiedCount / (battleTotalCount * 1.0f);
            }

            if (battleFailureCount > 0)
            {
                failureProbability = battleFailureCount / (battleTotalCount * 1.0f);
            }
        }
        else
        {
            // With no battles played, every rate is 0.
            victoryProbability = 0.0f;
            tiedProbability = 0.0f;
            failureProbability = 0.0f;
        }

        // 显示昵称
        textNickname.SetText(playerNickname + " " + playerTag);

        // 进行饼图绘制
        pieChart.Initial(victoryProbability, tiedProbability, failureProbability);

        // 显示胜利概率
        textVictoryProbability.SetText((victoryProbability * 100).ToString("F2") + "%");
        textVictoryProbabilityProgress.Value = victoryProbability;

        // 显示持平概率
        textTiedProbability.SetText((tiedProbability * 100).ToString("F2") + "%");
        textTiedProbabilityProgress.Value = tiedProbability;

        // 显示失败概率
        textFailureProbability.SetText((failureProbability * 100).ToString("F2") + "%");
        textFailureProbabilityProgress.Value = failureProbability;

        // 显示对战总计
        textBattleTotleCount.SetText(battleTotalCount.ToString());

        // 显示挑战赛的平均分
        if (totalScore != 0)
        {
            // The int cast truncates the average rather than rounding it: a total score of 250
            // over 3 questions is 83.33, shown as 83. A zero total score skips the division and
            // shows 0.
            textChallengeAverageScore.SetText(((int)(totalScore / (totalQuestion * 1.0f))).ToString());
        }
        else
        {
            textChallengeAverageScore.SetText("0");
        }

        // 显示无尽模式的最佳成绩
        textEndlessBestScore.SetText(endlessBestScore.ToString());

        // 显示每题的平均答题时间
        if (answerTotalTime != 0)
        {
            // Divides by the same question count as the challenge average and formats to two
            // decimals with a 's suffix: 125 over 50 questions gives 2.50's.
            textAverageAnswerTime.SetText((answerTotalTime / (totalQuestion * 1.0f)).ToString("F2") + "\'s");
        }
        else
        {
            textAverageAnswerTime.SetText("0\'s");
        }

        // 显示最好的3道答题类型
        int bestSkilfulQuestionTypeIndex = 0;
        // Entries fill the name and level slots in the order the collection yields its keys; once
        // every slot is filled, later keys are passed over without ending the loop.
        foreach (string key in playerInfoBean.bestSkilfulQuestionTypes.Keys)
        {
            if (bestSkilfulQuestionTypeIndex < textBestSkilfulQuestionTypeNames.Length)
            {
                textBestSkilfulQuestionTypeNames[bestSkilfulQuestionTypeIndex].SetText(key);
                // The level array uses the name array's counter and bound, so it needs at least as
                // many elements as the name array.
                textBestSkilfulQuestionTypeLevels[bestSkilfulQuestionTypeIndex].SetText(playerInfoBean.bestSkilfulQuestionTypes[key].ToString());
                bestSkilfulQuestionTypeIndex++;
            }
        }

        // Slots left after the entries run out get placeholder text and a level of 0, so no value
        // from an earlier call stays visible; with no entries, every slot gets them.
        for (int index = bestSkilfulQuestionTypeIndex; index < textBestSkilfulQuestionTypeNames.Length; index++)
        {
            textBestSkilfulQuestionTypeNames[index].SetText("暂无");
            textBestSkilfulQuestionTypeLevels[index].SetText("0级");
        }

        // 显示最近的3道答题类型
        int latelyBattleQuestionTypeIndex = 0;
        // Same slot filling as for the best question types, applied to the recent-battle arrays,
        // with the same length requirement on the level array.
        foreach (string key in playerInfoBean.latelyBattleQuestionTypes.Keys)
        {
            if (latelyBattleQuestionTypeIndex < textLatelyBattleQuestionTypeNames.Length)
            {
                textLatelyBattleQuestionTypeNames[latelyBattleQuestionTypeIndex].SetText(key);
                textLatelyBattleQuestionTypeLevels[latelyBattleQuestionTypeIndex].SetText(playerInfoBean.latelyBattleQuestionTypes[key].ToString());
                latelyBattleQuestionTypeIndex++;
            }
        }

        for (int index = latelyBattleQuestionTypeIndex; index < textLatelyBattleQuestionTypeNames.Length; index++)
        {
            textLatelyBattleQuestionTypeNames[index].SetText("暂无");
            textLatelyBattleQuestionTypeLevels[index].SetText("0级");
        }

        // 显示删除好友按钮
        buttonDeleteFriend.SetActive(playerInfoBean.isFriend);

        // 显示返回按钮
        buttonReturnUp.SetActive(returnUpButtonSwitch);

        // 播放打开动画
        if (animationSwitch)
        {
            // Plays only when animationSwitch is true, so the friend-info path opens without the
            // UI_Open clip.
            contextAnimation.Play("UI_Open");
        }
    }

    #region 按钮事件

    /// <summary>
    /// 删除好友事件
    /// </summary>
    private void DeleteFriendEvent()
    {
        // The loading overlay opens before the request and closes inside the callback, ahead of
        // the status check, so it closes on success and failure alike.
        LoadingManager.Instance.Open();
        // Only a deletion the server accepts hides the button and shows the success prompt.
        NetworkData_FriendManager.DeleteFriend(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), playerInfoBean.playerId, delegate(int stateCode)
        {
            LoadingManager.Instance.Close();
            if (stateCode == 200)
            {
                // The button is hidden only on status 200, so after a failure it stays available.
                buttonDeleteFriend.SetActive(false);
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.DeleteSuccess);
            }
            else
            {
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.DeleteFailure);
            }
        });
    }

    /// <summary>
    /// 返回上一层事件
    /// </summary>
    private void ReturnUpEvent()
    {
        // Closes this panel and then returns to the friend screen through LobbyManager;
        // ReturnEvent below only does the close.
        LobbyManager.Instance.ClosePlayerInfo();
        LobbyManager.Instance.ReturnFriend();
    }

    /// <summary>
    /// 返回事件
    /// </summary>
    private void ReturnEvent()
    {
        LobbyManager.Instance.ClosePlayerInfo();
    }
    #endregion

}
