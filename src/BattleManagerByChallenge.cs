/*
 * Runs a two-player quiz match in which questions come from the server one at a time, are answered
 * by a click or by a timeout, and are scored from server push messages. Awake prepares both role
 * panels and clears network handlers left registered from before. CountdownByResult, given as the
 * countdown animation's callback, requests the first question and subscribes to answer results,
 * talk and item messages. Each round loops: the response fills the question and answers, the
 * finished Appear animation unlocks answering, Answer sends one choice, the round result shows the
 * correct answer, and 1.5 seconds later the finished Disappear animation requests the next
 * question. questionContexts and answerIndexs grow in step, one entry per question, and are handed
 * to the result screen when the server reports the end; Update drives the per-question timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Joker.JokerJson;
using Joker.Network;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 挑战战斗管理器
/// </summary>
public class BattleManagerByChallenge : MonoBehaviour
{
    /// <summary>
    /// 自身
    /// </summary>
    public static BattleManagerByChallenge Instance;

    /// <summary>
    /// 战斗动画机器
    /// </summary>
    [SerializeField]
    private Animator battleAnimator;

    /// <summary>
    /// 倒计时动画属性
    /// </summary>
    [SerializeField]
    private AnimationProperty countdownAnimation;

    /// <summary>
    /// 问题动画控制器
    /// </summary>
    [SerializeField]
    private AnimationController questionAnimator;

    /// <summary>
    /// 剩余时间文本
    /// </summary>
    [SerializeField]
    private tk2dDynamicText textTime;

    /// <summary>
    /// 挑战角色信息
    /// </summary>
    [SerializeField]
    private Battle_RoleInfo ourRoleInfo;

    /// <summary>
    /// 挑战角色信息
    /// </summary>
    [SerializeField]
    private Battle_RoleInfo enemyRoleInfo;

    /// <summary>
    /// 挑战问题管理器
    /// </summary>
    [SerializeField]
    private Battle_QuestionManager questionManager;

    /// <summary>
    /// 挑战答案管理器
    /// </summary>
    [SerializeField]
    private Battle_AnswerManager answerManager;

    /// <summary>
    /// 道具动画
    /// </summary>
    [SerializeField]
    private Animation propAnimation;

    /// <summary>
    /// 总时间
    /// </summary>
    private float totalTime;

    /// <summary>
    /// 剩余时间
    /// </summary>
    private float surplusTime;

    /// <summary>
    /// 战斗状态
    /// </summary>
    private eBattleState battleState;

    /// <summary>
    /// 问题内容队列
    /// </summary>
    private List<Battle_QuestionBean> questionContexts;

    /// <summary>
    /// 答案索引
    /// </summary>
    private List<int> answerIndexs;

    void Awake()
    {
        // Initial publishes Instance and sets battleState to Battle, which UpdateTime checks
        // before it counts down anything.
        Initial();
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    private JsonObject sendData = new JsonObject();

    /// <summary>
    /// 答案开关
    /// </summary>
    private bool answerSwitch = true;

    /// <summary>
    /// 最后警示时间
    /// </summary>
    private int lastWarningTime = -1;

    /// <summary>
    /// 挑战初始化
    /// </summary>
    private void Initial()
    {
        //初始化自身
        Instance = this;

        //战斗管理器初始化
        BattleManager.Instance.Initial();

        //设置战斗状态
        battleState = eBattleState.Battle;

        //我方角色信息初始化
        ourRoleInfo.Initial();

        //对方角色信息初始化
        enemyRoleInfo.Initial();

        //我方角色是播放待机动画
        ourRoleInfo.PlayAnimation(eRoleAnimation.Standby, true);

        //对方角色是播放待机动画
        enemyRoleInfo.PlayAnimation(eRoleAnimation.Standby, true);

        //移除网络事件
        RemoveNetworkEvent();

        //设置玩家信息
        SetPlayerInfo();
    }

    /// <summary>
    /// 设置玩家信息
    /// </summary>
    private void SetPlayerInfo()
    {
        //设置我方角色的Id
        ourRoleInfo.SetRoleId(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId());

        //设置我方角色的昵称
        ourRoleInfo.SetName(PlayerInfoManager.GetOurPlayerInfo().GetPlayerNickname());

        //设置我方角色的称号
        ourRoleInfo.SetTitle(PlayerInfoManager.GetOurPlayerInfo().GetPlayerTitle());

        //设置我方角色的Spine数据
        ourRoleInfo.SetSpine(PlayerInfoManager.GetOurPlayerInfo().GetPlayerRole(), PlayerInfoManager.GetOurPlayerInfo().GetPlayerClothe(), eRoleCamp.Our, BattleManager.Instance.GetMatchType());

        //设置我方角色的分数
        ourRoleInfo.SetScore(0);

        //设置对方角色Id
        enemyRoleInfo.SetRoleId(PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerId());

        //设置对方角色昵称
        enemyRoleInfo.SetName(PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerNickname());

        //设置对方角色称号
        enemyRoleInfo.SetTitle(PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerTitle());

        //设置对方角色Spine数据
        enemyRoleInfo.SetSpine(PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerRole(), PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerClothe(), eRoleCamp.Enemy, BattleManager.Instance.GetMatchType());

        //设置对方角色的分数
        enemyRoleInfo.SetScore(0);
    }

    /// <summary>
    /// 获取问题
    /// </summary>
    private void GetQuestion()
    {
        // Called for the first question from CountdownByResult and for each later one when the
        // Disappear animation completes. sendData is a single field reused by every request here,
        // so it is cleared before being refilled.
        DebugManager.Log("获取问题");

        //初始化发送数据
        sendData.Clear();

        //我方玩家Id
        sendData.Add("playerId", PlayerInfoManager.GetOurPlayerInfo().GetPlayerId());

        //比赛Id
        sendData.Add("matchId", Battle_MatchInfo.GetMatchId());

        //发送获取问题
        JokerNetwork.Send("logic.matchHandler.getQuestion", sendData, (jsonObject) =>
        {
            //判断数据是否过期，出现过期时间重连
            if (JokerNetwork.CheckTimeout(jsonObject))
            {
                //断开连接，重新连接
                JokerNetwork.Disconnect();

                // A timed-out reply drops the connection and returns before any question state
                // changes, so this reply shows no new question.
                DebugManager.LogError("获取问题超时，重新获取问题");
                return;
            }

            //关闭加载界面
            LoadingManager.Instance.Close();

            DebugManager.Log(jsonObject.ToString());

            // Only code 200 is parsed; any other code closes the loading screen but leaves the
            // previous question, timer and answer lock as they were.
            int code = Convert.ToInt32(jsonObject["code"]);
            if (code == 200)
            {
                // correctAnswerIndex starts at -1 and is filled in only when the state 1 round
                // result arrives for this question.
                JsonObject jsonData = (JsonObject)jsonObject["info"];

                //问题数据
                Battle_QuestionBean questionBean = new Battle_QuestionBean();

                //问题回合数
                int round = Convert.ToInt32(jsonData["round"]);

                //问题
                questionBean.questionContext = (string)jsonData["question"];

                //===============答案===============
                JsonArray answerJsonArray = (JsonArray)jsonData["answer"];
                // The array is sized to the server's list, so three choices give indices 0 to 2,
                // which are the indices Answer later sends.
                questionBean.answerContexts = new string[answerJsonArray.Count];
                for (int i = 0; i < answerJsonArray.Count; i++)
                {
                    questionBean.answerContexts[i] = answerJsonArray[i].ToString();
                }
                //===============答案===============

                //倒计时时间
                questionBean.countdownTime = Convert.ToInt32(jsonData["countDown"]) * 1f;

                //初始化为-1
                questionBean.correctAnswerIndex = -1;

                //问题解析
                questionBean.questionAnnotation = (string)jsonData["anlysis"];

                //===============问题与答案逻辑===============

                //新增问题内容
                AddQuestion(questionBean);

                //===============问题与答案逻辑===============

                //设置问题
                questionManager.SetQuestion(round, questionBean.questionContext, BattleManager.Instance.GetQuestionCount());

                //设置所有答案
                answerManager.SetAnswers(questionBean.answerContexts);

                //播放问题出现动画
                questionAnimator.Play("Appear", QuestionAnimationStateCallback, QuestionAnimationEventCallback);

                //设置倒计时时间
                totalTime = questionBean.countdownTime;
                // Resetting surplusTime restarts UpdateTime's countdown, e.g. a countDown of 15
                // shows "015". lastWarningTime goes back to -1 so the warning sequence rearms.
                // Answering stays locked until the Appear animation completes.
                surplusTime = totalTime;

                //最后警示时间
                lastWarningTime = -1;

                //设置剩余时间
                SetTime(surplusTime);

                //问题管理器恢复初始状态
                questionManager.Recovery();

                //问题管理器恢复初始状态
                answerManager.Recovery();
            }
        });
    }

    /// <summary>
    /// 回答
    /// </summary>
    public void Answer(int answerIndex)
    {
        // answerSwitch works in reverse: false means answering is open. It starts true, becomes
        // false only when the Appear animation completes, and is set true again here, so each
        // question accepts one answer, from a click or from the timeout's -1; later calls do
        // nothing.
        if (answerSwitch == false)
        {
            // The choice goes into the last slot of answerIndexs, paired with the newest question,
            // and is sent with the remaining seconds as countDown, e.g. 6.4 when clicked with 6.4
            // seconds left.
            DebugManager.Log("选择了答案:" + answerIndex);

            //答案开关
            answerSwitch = true;

            //回答的答案无法操作
            answerManager.SetClickState(false);

            //===============答案逻辑===============

            //新增答案
            AddAnswer(answerIndex);

            //===============答案逻辑===============

            //初始化发送数据
            sendData.Clear();

            //比赛Id
            sendData.Add("matchId", Battle_MatchInfo.GetMatchId());

            //玩家Id
            sendData.Add("playerId", PlayerInfoManager.GetOurPlayerInfo().GetPlayerId());

            //选择:0ABCD ,-1超时
            sendData.Add("select", answerIndex);

            //剩余时间
            sendData.Add("countDown", surplusTime);

            //发送答案
            JokerNetwork.Send("logic.matchHandler.answer", sendData, (jsonObject) =>
            {
                // The reply is only logged; scoring arrives separately through the onPlayerAnswer
                // push handled by AnswerResult.
                DebugManager.Log("发送答案结果:" + jsonObject.ToString());
            });
        }
    }

    /// <summary>
    /// 答题结果
    /// </summary>
    /// <param name="jsonObject"></param>
    private void AnswerResult(JsonObject jsonObject)
    {
        // Registered for onPlayerAnswer in CountdownByResult. state picks the message kind: 0 is
        // one player's answer result, 1 is the round result, 2 is the match end; other values are
        // ignored.
        DebugManager.Log("回答结果:" + jsonObject.ToString());

        int state = Convert.ToInt32(jsonObject["state"]);
        // State 0 is acted on only when playerId is ours; the opponent's answer is shown from the
        // state 1 round result instead.
        if (state == 0)
        {
            //玩家ID
            string playerId = (string)jsonObject["playerId"];

            // user2answer is the index we chose, or -1 after a timeout, and marks which answer
            // shows the result and the score.
            int user2answer = Convert.ToInt32(jsonObject["select"]);
            // A score above zero counts as correct: it selects the result shown on the chosen
            // answer, the Correct or Wrong animation and sound, and whether the camera shakes.
            int score = Convert.ToInt32(jsonObject["score"]);

            //我方玩家回答
            if (playerId.Equals(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId()))
            {
                //展示结果
                answerManager.DesplayResult(user2answer, eRoleCamp.Our, score > 0);

                //设置分数
                answerManager.AddScore(user2answer, score);

                //添加角色分数
                ourRoleInfo.AddScore(score);

                //回答正确
                if (score > 0)
                {
                    //角色动画
                    ourRoleInfo.PlayAnimation(eRoleAnimation.Correct, false);

                    //播放答题完成声音
                    SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Correct);

                    //屏幕震动
                    CameraManager.Instance.ShakePosition(ValueManager.answerCorrectShakeRange, ValueManager.answerCorrectShakeTime);
                }

                //回答错误
                else
                {
                    //角色动画
                    ourRoleInfo.PlayAnimation(eRoleAnimation.Wrong, false);

                    //播放答题完成声音
                    SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Wrong);
                }

                DebugManager.Log("我方回答结果");
            }
        }
        else if (state == 1)
        {
            //是否是最后一个问题
            int isLast = Convert.ToInt32(jsonObject["isLast"]);

            //正确答案
            int correctAnswerIndex = Convert.ToInt32(jsonObject["rightIdx"]);

            //设置问题对应的正确答案
            SetQuestionCorrectAnswer(correctAnswerIndex);

            //用户结果
            JsonObject user2resultsJsonObject = (JsonObject)jsonObject["info"];
            // Our entry is skipped because state 0 already showed our result and added our score;
            // only other players' entries update the enemy panel.
            foreach (string key in user2resultsJsonObject.Keys)
            {
                //我方玩家回答，不需要处理，因为第一个事件UserAnswer已经进行处理
                if (key.Equals(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId()))
                {
                }

                //对方回答
                else
                {
                    var userJsonData = (JsonObject)user2resultsJsonObject[key];

                    //玩家ID
                    string oherPlayerId = key;

                    //玩家选择的答案索引
                    int answerIndex = Convert.ToInt32(userJsonData["select"]);

                    //分数
                    int score = Convert.ToInt32(userJsonData["score"]);

                    //展示箭头答案箭头
                    answerManager.DesplayArrow(answerIndex, score > 0, eRoleCamp.Enemy);

                    //展示答案背景
                    answerManager.DesplayBackground(answerIndex, score > 0);

                    //添加角色分数
                    enemyRoleInfo.AddScore(score);

                    //角色动画
                    eRoleAnimation roleAnimation;
                    // A select of -1 means the opponent timed out; that case, like a zero score,
                    // plays the Wrong animation.
                    if (answerIndex != -1)
                    {
                        //回答正确
                        if (score > 0)
                        {
                            roleAnimation = eRoleAnimation.Correct;
                        }

                        //回答错误
                        else
                        {
                            roleAnimation = eRoleAnimation.Wrong;
                        }
                    }
                    else
                    {
                        roleAnimation = eRoleAnimation.Wrong;
                    }
                    enemyRoleInfo.PlayAnimation(roleAnimation, false);
                }
            }

            //不是最后一个答案
            if (isLast == 0)
            {
                // This timer runs only when isLast is 0; completion of the Disappear animation it
                // starts calls GetQuestion, so it drives the move to the next round. On the last
                // question no timer starts and the flow waits for the state 2 message.
                CountdownManager.Instance.StartCountdown(1.5f, () =>
                {
                    //播放问题消失动画
                    PlayQuestionAnimationByDisppear();
                });
            }

            //展示正确答案
            answerManager.DesplayCorrectAnswer(correctAnswerIndex);
        }
        else if (state == 2)
        {
            // Setting battleState to Finish stops UpdateTime, so the timer freezes and no timeout
            // answer is sent after the match ends.
            DebugManager.LogError("战斗结束：" + jsonObject);

            //清空对话队列
            Battle_TalkManager.Instance.Reset();

            //设置战斗状态
            battleState = eBattleState.Finish;

            // When the message carries isHaveResult, no result is built and a prompt opens whose
            // callback loads the lobby. Otherwise winnerId selects battleResult: 1 for our id, 0
            // for the enemy's, 2 for "-1"; any other id keeps 0 and plays no end animation.
            if (!jsonObject.ContainsKey("isHaveResult"))
            {
                //玩家ID
                string winnerId = (string)jsonObject["winnerId"];

                //正确次数
                int correctCount = 0;

                //错误次数
                int wrongCount = 0;

                //战斗结果
                int battleResult = 0;

                //玩家分数
                int score = ourRoleInfo.GetScore();

                //玩家胜利
                if (winnerId.Equals(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId()))
                {
                    //战斗结果
                    battleResult = 1;

                    //设置我方动作
                    ourRoleInfo.PlayAnimation(eRoleAnimation.Victory, false);

                    //设置对方动作
                    enemyRoleInfo.PlayAnimation(eRoleAnimation.Failure, false);
                }

                //对方玩家胜利
                else if (winnerId.Equals(PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerId()))
                {
                    //战斗结果
                    battleResult = 0;

                    //设置我方动作
                    ourRoleInfo.PlayAnimation(eRoleAnimation.Failure, false);

                    //设置对方动作
                    enemyRoleInfo.PlayAnimation(eRoleAnimation.Victory, false);
                }

                //平局
                else if (winnerId.Equals("-1"))
                {
                    //战斗结果
                    battleResult = 2;

                    //设置我方动作
                    ourRoleInfo.PlayAnimation(eRoleAnimation.Failure, false);

                    //设置对方动作
                    enemyRoleInfo.PlayAnimation(eRoleAnimation.Failure, false);
                }

                //玩家数据
                var playersData = (JsonObject)jsonObject["info"];
                // The result screen is built only from the info entry keyed by our id; other
                // entries are skipped, and without our entry no result screen opens.
                foreach (string playerId in playersData.Keys)
                {
                    //我方玩家
                    if (playerId.Equals(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId()))
                    {
                        // right, wrong, isFriend, exp and huatiExp come from this entry, while
                        // score was read earlier from our role panel and includes every state 0
                        // score already added.
                        JsonObject playerData = (JsonObject)playersData[playerId];

                        //正确
                        correctCount = Convert.ToInt32(playerData["right"]);

                        //错误
                        wrongCount = Convert.ToInt32(playerData["wrong"]);

                        //是否好友对战
                        bool isFriend = Convert.ToInt32(playerData["isFriend"]) == 1;

                        //角色增加经验值
                        int addRoleExperience = Convert.ToInt32(playerData["exp"]);
                        //主题增加经验值
                        int addQuestionTypeExperience = Convert.ToInt32(playerData["huatiExp"]);

                        // The result screen opens 1.5 seconds later, after the victory or failure
                        // animations have started; the captured values, including the
                        // questionContexts and answerIndexs lists, go into the Hashtable passed to
                        // Battle_ResultManager.Initial.
                        CountdownManager.Instance.StartCountdown(1.5f, () =>
                        {
                            Hashtable data = new Hashtable();

                            //奖励道具
                            if (playerData.ContainsKey("rewards"))
                            {
                                // rewards maps item ids to counts; each id is looked up and its
                                // articleCount set from the count, e.g. a value of 3 gives
                                // articleCount 3. Without rewards, data has no rewardArticles key.
                                List<LocalData_ArticleBean> articleBeans = new List<LocalData_ArticleBean>();
                                JsonObject articlesJsonData = (JsonObject)playerData["rewards"];
                                foreach (string articleId in articlesJsonData.Keys)
                                {
                                    //获取道具
                                    LocalData_ArticleBean articleBean = LocalData_ArticleManager.GetArticle(articleId);

                                    //获得的道具数量
                                    articleBean.articleCount = Convert.ToInt32(articlesJsonData[articleId]);

                                    //加入奖励道具中
                                    articleBeans.Add(articleBean);
                                }
                                data.Add("rewardArticles", articleBeans);
                            }
                            //比赛类型
                            data.Add("matchType", BattleManager.Instance.GetMatchType());

                            //分数
                            data.Add("score", score);

                            //正确次数
                            data.Add("right", correctCount);

                            //错误次数
                            data.Add("wrong", wrongCount);

                            //战斗结果
                            data.Add("battleResult", battleResult);

                            //问题队列
                            data.Add("questionContexts", questionContexts);

                            //答案队列
                            data.Add("answerIndexs", answerIndexs);

                            //对方玩家昵称
                            data.Add("enemyNickname", PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerNickname());

                            //是否好友对战
                            data.Add("isFriend", isFriend);

                            //角色ID
                            data.Add("roleId", PlayerInfoManager.GetOurPlayerInfo().GetPlayerRole());

                            //主题ID
                            data.Add("questionTypeId", "1");

                            //角色的经验等级
                            data.Add("roleLevel", 1);

                            //角色经验
                            data.Add("exp", 0);

                            //角色获取经验
                            data.Add("roleGetExperience", addRoleExperience);

                            //主题的经验等级
                            data.Add("questionTypeLevel", 1);

                            //主题经验
                            data.Add("huatiExp", 0);

                            //主题角色获取经验
                            data.Add("questionTypeGetExperience", addQuestionTypeExperience);

                            //对方玩家Id
                            data.Add("enemyPlayerId", PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerId());

                            //是否跳转场景
                            data.Add("isJumpScene", true);

                            //初始化战斗结果
                            Battle_ResultManager.Instance.Initial(data);
                        });
                    }
                }
            }
            else
            {
                //屏蔽用户信息
                SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.WaitMatchResult, ReturnLobby);
            }

            //停止播放音乐
            SingletonManager<AudioManager>.Instance.Stop(DynamicDataManager.battleBackgroundMusic);
        }
    }

    /// <summary>
    /// 返回大厅
    /// </summary>
    private void ReturnLobby()
    {
        //加载大厅场景
        SceneManager.LoadScene("Scene_Lobby");
    }

    /// <summary>
    /// Only advances the question timer; between questions and after the end UpdateTime's guards
    /// stop it from doing anything.
    /// </summary>
    void Update()
    {
        UpdateTime();
    }

    /// <summary>
    /// 更新时间
    /// </summary>
    private void UpdateTime()
    {
        // surplusTime starts at 0, so nothing counts down until GetQuestion sets a countdown.
        if (battleState == eBattleState.Battle)
        {
            if (surplusTime > 0)
            {
                surplusTime -= Time.deltaTime;
                SetTime(surplusTime);

                //播放时间警示动画
                if (surplusTime >= 0 && surplusTime < 4)
                {
                    // In the last four seconds the warning fires each time the whole-second part
                    // changes. The first frame below 4 only sets lastWarningTime to 3, so with
                    // surplusTime falling through 3.98, 2.99, 1.99, 0.99 the warning plays at 2, 1
                    // and 0, and only while answering is still open.
                    if (lastWarningTime == -1)
                    {
                        lastWarningTime = 3;
                    }
                    else if ((int)surplusTime != lastWarningTime)
                    {
                        lastWarningTime = (int)surplusTime;

                        //是否可以做答
                        if (answerSwitch == false)
                        {
                            //播放时间警示动画
                            Battle_WarningTime.Instance.Play();
                        }
                    }
                }

                //时间结束
                if (surplusTime <= 0)
                {
                    // Clamping to 0 makes the outer surplusTime > 0 check fail on later frames, so
                    // the timeout runs once per question. Answer(-1) is ignored if a click already
                    // closed answering, but the timeout sound still plays.
                    surplusTime = 0;

                    //超时,回答选择为-1
                    Answer(-1);

                    //答案选择声音
                    SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Timeout);
                }
            }
        }
    }

    /// <summary>
    /// 设置时间
    /// </summary>
    /// <param name="timeValue"></param>
    private void SetTime(float timeValue)
    {
        // Pads the whole seconds to three digits: 7.6 truncates to 7, "7" has length 1, so two
        // zeros give "007"; 45.2 shows "045". Three or more digits get no zeros because zeroCount
        // is zero or negative and the loop does not run.
        int totalTime = (int)timeValue;
        int zeroCount = 3 - (totalTime.ToString().Length);
        string allZeroString = string.Empty;
        for (int i = 0; i < zeroCount; i++)
        {
            allZeroString += "0";
        }
        allZeroString += totalTime;
        textTime.SetText(allZeroString);
    }

    /// <summary>
    /// Pauses the battle and asks for confirmation. Operation type 0 confirms: the level is failed,
    /// exitMatch is sent with our id, the lobby loads and handlers are removed; any other choice
    /// unpauses.
    /// </summary>
    private void PauseEvent()
    {
        BattleManager.Instance.SetPauseSwitch(true);

        //弹出二次确认框
        SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.ExitMatch, (ePromptBoxOperationType promptBoxOperationType) =>
        {
            //确认按钮
            if (promptBoxOperationType == 0)
            {
                //挑战失败
                BattleManager.Instance.FailLevel();

                JsonObject jsonObject = new JsonObject();
                jsonObject.Add("playerId", PlayerInfoManager.GetOurPlayerInfo().GetPlayerId());
                JokerNetwork.Send("logic.matchHandler.exitMatch", jsonObject);

                //场景加载大厅
                SceneManager.LoadScene("Scene_Lobby");

                //移除多人匹配网络事件
                RemoveNetworkEvent();
            }
            else
            {
                BattleManager.Instance.SetPauseSwitch(false);
            }
        });
    }

    /// <summary>
    /// 移除网络事件
    /// </summary>
    private void RemoveNetworkEvent()
    {
        // Running this in Initial drops handlers left registered by an earlier battle, and
        // OnDestroy runs it again so these callbacks no longer reach this component.
        JokerNetwork.RemoveReceive("onUseItem");
        JokerNetwork.RemoveReceive("onPlayerAnswer");
        JokerNetwork.RemoveSendCallback("logic.matchHandler.getQuestion");
        JokerNetwork.RemoveSendCallback("logic.matchHandler.answer");
        JokerNetwork.RemoveSendCallback("logic.matchHandler.exitMatch");

        //移除对话监听
        NetworkData_TalkManager.RemoveReceiveTalk();
    }

    /// <summary>
    /// 初始化动画
    /// </summary>
    private void InitialAnimation()
    {
        // Turns the score display state on for both panels; CountdownByAppear turns it off and
        // zeroes both scores before the countdown plays.
        ourRoleInfo.SetScoreState(true);
        enemyRoleInfo.SetScoreState(true);
    }

    /// <summary>
    /// 问题出现动画完成
    /// </summary>
    private void QuestionAnimationByAppearFinish()
    {
        //答案可以点击
        answerManager.SetClickState(true);

        //解除答题状态，可以做题
        answerSwitch = false;
    }

    /// <summary>
    /// 问题消失动画
    /// </summary>
    private void PlayQuestionAnimationByDisppear()
    {
        // Appear and Disappear share one state callback that branches on the name, so this name
        // must match the "Disappear" check in QuestionAnimationStateCallback.
        questionAnimator.Play("Disappear", QuestionAnimationStateCallback, QuestionAnimationEventCallback);
    }

    /// <summary>
    /// 问题消失动画消失完成
    /// </summary>
    private void QuestionAnimationByDisppearFinish()
    {
        //获取问题
        GetQuestion();
    }

    /// <summary>
    /// 问题动画状态回调
    /// </summary>
    /// <param name="stateProperty"></param>
    private void QuestionAnimationStateCallback(AnimationStateProperty stateProperty)
    {
        // Only Complete states act: a finished Appear opens answering and a finished Disappear
        // fetches the next question; other states and names are ignored.
        if (stateProperty.animationName.Equals("Appear"))
        {
            if (stateProperty.animationState == AnimationController.AnimationState.Complete)
            {
                QuestionAnimationByAppearFinish();
            }
        }
        else if (stateProperty.animationName.Equals("Disappear"))
        {
            if (stateProperty.animationState == AnimationController.AnimationState.Complete)
            {
                QuestionAnimationByDisppearFinish();
            }
        }
    }

    /// <summary>
    /// 问题动画事件回调
    /// </summary>
    /// <param name="eventProperty"></param>
    private void QuestionAnimationEventCallback(AnimationEventProperty eventProperty)
    {

    }

    /// <summary>
    /// 倒计时动画出现方法
    /// </summary>
    private void CountdownByAppear()
    {
        //分数重置
        ourRoleInfo.SetScoreState(false);
        enemyRoleInfo.SetScoreState(false);

        //角色分数
        ourRoleInfo.SetScore(0);
        enemyRoleInfo.SetScore(0);

        //播放倒计时出现动画
        countdownAnimation.gameObject.SetActive(true);
        countdownAnimation.Play("Appear", false, null);
    }

    /// <summary>
    /// 倒计时倒计时方法
    /// </summary>
    private void CountdownByCountdown()
    {
        // CountdownByResult is passed as this animation's callback, and it is what starts the
        // question loop and the network subscriptions.
        countdownAnimation.Play("Countdown", false, CountdownByResult);
    }

    /// <summary>
    /// 倒计时倒计时结果方法
    /// </summary>
    private void CountdownByResult()
    {
        //播放结果动画后，获取问题
        CountdownManager.Instance.StartCountdown(0, GetQuestion);

        //监听网络收到的信息
        JokerNetwork.Receive("onPlayerAnswer", AnswerResult);

        //监听对话
        NetworkData_TalkManager.ReceiveTalk(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId(), ReceiveTalk);

        //初始化道具
        InitialProp();
    }

    /// <summary>
    /// 接收到对话
    /// </summary>
    /// <param name="playerId">玩家Id</param>
    /// <param name="talkId">对话Id</param>
    private void ReceiveTalk(string playerId, string talkId)
    {
        // Messages with an empty player or talk id are dropped, and our own talk is skipped so
        // only the opponent's line is shown here.
        if (!string.IsNullOrEmpty(playerId) && !string.IsNullOrEmpty(talkId))
        {
            DebugManager.Log("玩家Id：" + playerId + " 对话Id：" + talkId);

            //判断是否是对方玩家，自身玩家的对话已在个人处理过
            if (!playerId.Equals(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId()))
            {
                //显示对话
                Battle_TalkManager.Instance.InvokeTalk(talkId, false);
            }
        }
    }

    /// <summary>
    /// 问题与答案集合
    /// </summary>
    #region

    /// <summary>
    /// 新增问题内容
    /// </summary>
    /// <param name="questionBean"></param>
    private void AddQuestion(Battle_QuestionBean questionBean)
    {
        // Both lists are created on first use and grow together: each question adds its bean and a
        // -1 placeholder, so answerIndexs[i] belongs to question i and stays -1 until Answer
        // records a choice.
        if (questionContexts == null)
        {
            questionContexts = new List<Battle_QuestionBean>();
        }
        questionContexts.Add(questionBean);

        if (answerIndexs == null)
        {
            answerIndexs = new List<int>();
        }
        answerIndexs.Add(-1);
    }

    /// <summary>
    /// 设置问题题目对应的正确答案
    /// </summary>
    /// <param name="correctAnswerIndex"></param>
    private void SetQuestionCorrectAnswer(int correctAnswerIndex)
    {
        // Writes onto the newest question, the one a state 1 message refers to; it needs at least
        // one question already added.
        questionContexts[questionContexts.Count - 1].correctAnswerIndex = correctAnswerIndex;
    }

    /// <summary>
    /// 新增答案
    /// </summary>
    /// <param name="answerIndex"></param>
    private void AddAnswer(int answerIndex)
    {
        // Also needs at least one question added; overwrites the newest slot with the choice for
        // the current question.
        answerIndexs[answerIndexs.Count - 1] = answerIndex;
    }

    #endregion

    /// <summary>
    /// 道具集合
    /// </summary>
    #region

    /// <summary>
    /// 道具集合
    /// </summary>
    private List<Battle_PropProperty> propPropertys = new List<Battle_PropProperty>();

    /// <summary>
    /// 初始化道具
    /// </summary>
    private void InitialProp()
    {
        //只有挑战模式和好友切磋使用道具功能
        if (BattleManager.Instance.GetMatchType() == eMatchType.Challenge || BattleManager.Instance.GetMatchType() == eMatchType.Friend)
        {
            //监听网络收到的信息
            JokerNetwork.Receive("onUseItem", (propData) =>
            {
                //使用道具的玩家Id
                if (JokerNetwork.CheckDataLegitimacy(propData))
                {
                    // Only payloads passing CheckDataLegitimacy are shown, and DesplayProp acts
                    // only when the item was used by the opponent.
                    DesplayProp((string)propData["playerId"], (string)propData["itemId"]);
                }
            });

            //道具栏
            propAnimation.Play("Appear");

            //添加道具组件
            Battle_PropManager.Instance.Initial(LocalData_PropManager.GetProps());
        }
    }

    /// <summary>
    /// 使用道具
    /// </summary>
    /// <param name="propId">使用道具Id</param>
    public void UseProp(string propId)
    {
        // The reply is only logged; effects in this component are shown only for the opponent's
        // items received through onUseItem.
        sendData.Clear();
        sendData.Add("playerId", PlayerInfoManager.GetOurPlayerInfo().GetPlayerId());
        sendData.Add("itemId", propId);
        JokerNetwork.Send("logic.matchHandler.useItem", sendData, (jsonObject) =>
        {
            DebugManager.Log("使用道具：" + jsonObject.ToString());
        });
    }

    /// <summary>
    /// 显示道具
    /// </summary>
    /// <param name="playerId">玩家Id</param>
    /// <param name="propId">道具Id</param>
    private void DesplayProp(string playerId, string propId)
    {
        //如果是对方使用道具
        if (!playerId.Equals(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId()))
        {
            //获取道具
            Battle_PropProperty propProperty = GetProp(propId);
            // The item plays its Play animation at once, then an effect starts 1.5 seconds later:
            // Tomato plays Disappear, Mirror flips the question and answer panels, Sandglass cuts
            // the timer.
            propProperty.PlayAnimation("Play");

            //番茄
            if (propId.Equals("Tomato"))
            {
                var tomatoPropProperty = propProperty;
                CountdownManager.Instance.StartCountdown(1.5f, () =>
                {
                    tomatoPropProperty.PlayAnimation("Disappear");
                });
            }
            //镜子
            else if (propId.Equals("Mirror"))
            {
                CountdownManager.Instance.StartCountdown(1.5f, () =>
                {
                    //左右翻转
                    questionManager.Flip();
                    answerManager.Flip();
                });
            }
            //沙漏
            else if (propId.Equals("Sandglass"))
            {
                CountdownManager.Instance.StartCountdown(1.5f, () =>
                {
                    //减少时间
                    int reduceTime = 5;
                    // The timer is cut only when more than 5 seconds remain: 12 becomes 7, while 3
                    // stays 3. The prop's own ReduceTime receives 5 in every case.
                    propProperty.ReduceTime(reduceTime);

                    //取剩余值为0以上的值进行判断
                    if (surplusTime > 0)
                    {
                        //剩余时间大于减少时间才能继续减少
                        if (surplusTime > reduceTime)
                        {
                            surplusTime -= reduceTime;
                        }

                        //减少时间不足浮余时间，只能执行最后警告
                        if (surplusTime <= 0)
                        {
                            //最后时间
                            surplusTime = 0.1f;
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// 获取道具
    /// </summary>
    /// <param name="propId"></param>
    /// <returns></returns>
    private Battle_PropProperty GetProp(string propId)
    {
        // Props are cached by GameObject name; the first use of an id creates and stores one, and
        // later uses reuse that instance.
        foreach (Battle_PropProperty propProperty in propPropertys)
        {
            if (propProperty.name.Equals(propId))
            {
                return propProperty;
            }
        }
        return CreateProp(propId);
    }

    /// <summary>
    /// 创建道具
    /// </summary>
    /// <param name="propId"></param>
    /// <returns></returns>
    private Battle_PropProperty CreateProp(string propId)
    {
        // The prefab path is built from the item id, and the instance is renamed to the id so
        // GetProp's name match finds it next time.
        GameObject itemObject = Instantiate(Resources.Load("Prefab/Battle/Spine/Prop/" + propId, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
        itemObject.name = propId;
        Battle_PropProperty propProperty = itemObject.GetComponent<Battle_PropProperty>();
        propPropertys.Add(propProperty);
        return propProperty;
    }

    #endregion

    /// <summary>
    /// Removes the network handlers and clears Instance so the static no longer refers to this
    /// destroyed component.
    /// </summary>
    void OnDestroy()
    {
        //移除多人匹配网络事件
        RemoveNetworkEvent();

        //设置自身为空
        Instance = null;
    }
}
