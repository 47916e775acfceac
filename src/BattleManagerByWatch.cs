/*
 * Runs one quiz battle shown to a spectator: Awake resets the shared battle state, fills both role
 * panels from player info and clears leftover network handlers. CountdownByAppear and
 * CountdownByCountdown play the countdown, open the face video and register the handlers for
 * question pushes, answer results and talk. When the countdown ends, InitialProp adds item-use
 * handling in Watch matches. Each question push appends a bean to questionContexts, shows it and
 * restarts the surplusTime clock that Update counts down. Answer messages then score one side
 * (state 0), reveal the right index and reopen the question gate (state 1), or end the battle and
 * build the result table (state 2).
 */
using Joker.JokerJson;
using Joker.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleManagerByWatch : MonoBehaviour
{
    /// <summary>
    /// Assigned in Initial and set back to null in OnDestroy, so it is null whenever no battle
    /// object is alive.
    /// </summary>
    public static BattleManagerByWatch Instance;

    [SerializeField]
    private Animator battleAnimator;

    [SerializeField]
    private AnimationProperty countdownAnimation;    

    [SerializeField]
    private AnimationController questionAnimator;

    [SerializeField]
    private tk2dDynamicText textTime;

    [SerializeField]
    private Battle_RoleInfo ourRoleInfo;

    [SerializeField]
    private Battle_RoleInfo enemyRoleInfo;

    [SerializeField]
    private Battle_QuestionManager questionManager;    

    [SerializeField]
    private Battle_AnswerManager answerManager;

    [SerializeField]
    private Animation propAnimation;

	JsonObject sendData = new JsonObject();

    /// <summary>
    /// Only eBattleState.Battle lets UpdateTime run the clock; the state 2 answer message switches
    /// it to Finish, which freezes the displayed time.
    /// </summary>
    private eBattleState battleState;

    /// <summary>
    /// Countdown of the current question in seconds, as pushed by the server; an answer's time is
    /// totalTime minus surplusTime.
    /// </summary>
    private float totalTime;

    /// <summary>
    /// Seconds left on the current question, decremented each frame in UpdateTime, clamped at 0
    /// there and cut by the Sandglass item.
    /// </summary>
    private float surplusTime;

    /// <summary>
    /// Starts true and becomes false when the question's Appear animation completes; the
    /// last-seconds warning only plays while it is false.
    /// </summary>
    private bool answerSwitch = true;

    /// <summary>
    /// One bean per accepted question push, in arrival order; the last entry is the current
    /// question, and the count is the denominator of the correct-answer percentages.
    /// </summary>
    private List<Battle_QuestionBean> questionContexts = new List<Battle_QuestionBean>();

    /// <summary>
    /// Created on the first AddQuestion and kept the same length as questionContexts, each new slot
    /// holding -1 until an answer is written.
    /// </summary>
    private List<int> answerIndexs;

    /// <summary>
    /// -1 means the last-four-seconds window has not been entered yet for this question; otherwise
    /// it holds the whole second last warned about.
    /// </summary>
    private int lastWarningTime = -1;

    /// <summary>
    /// Gate for question pushes: closed when a push is accepted, reopened only by a state 1 answer
    /// message.
    /// </summary>
    private bool receiveQuestionAndAnswerSwitch = true;

    /// <summary>
    /// Seconds each answer took, one entry per state 0 message for our player, used for the result
    /// totals, average and minimum.
    /// </summary>
    private List<float> ourAnswerTimes = new List<float>();   

    private List<float> enemyAnswerTimes = new List<float>();

    /// <summary>
    /// Instantiated item objects, looked up by GameObject name in GetProp so each item id is
    /// created once.
    /// </summary>
    private List<Battle_PropProperty> propPropertys = new List<Battle_PropProperty>();

    private void Awake()
    {
        // Initialising in Awake assigns Instance before any Start method in the scene runs.
        Initial();
    }

    private void Initial()
    {
        //初始化我们场景
        Instance = this;

        // 初始化设置战斗状态
        BattleManager.Instance.Initial();

        // 设置战斗状态
        battleState = eBattleState.Battle;

        // 初始化角色
        ourRoleInfo.Initial();
        // Both roles are initialised and set to loop Standby before SetPlayerInfo fills in ids,
        // names and skins.
        enemyRoleInfo.Initial();
        ourRoleInfo.PlayAnimation(eRoleAnimation.Standby, true);
        enemyRoleInfo.PlayAnimation(eRoleAnimation.Standby, true);

        // 移除所有网络事件
        RemoveNetworkEvent();

        // 设置玩家数据
        SetPlayerInfo();
    }

    /// <summary>
    /// 设置玩家数据
    /// </summary>
    private void SetPlayerInfo()
    {
        // 设置我们自己的ID
        ourRoleInfo.SetRoleId(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId());

        // 设置我们自己的名字
        ourRoleInfo.SetName(PlayerInfoManager.GetOurPlayerInfo().GetPlayerNickname());

        // 设置我们自己的称号
        ourRoleInfo.SetTitle(PlayerInfoManager.GetOurPlayerInfo().GetPlayerTitle());

        // 设置我们自己的骨骼动画
        ourRoleInfo.SetSpine(PlayerInfoManager.GetOurPlayerInfo().GetPlayerRole(),
           PlayerInfoManager.GetOurPlayerInfo().GetPlayerClothe(), eRoleCamp.Our,
           BattleManager.Instance.GetMatchType());

        // 设置我们自己的积分
        ourRoleInfo.SetScore(0);

        // 设置敌人的ID
        enemyRoleInfo.SetRoleId(PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerId());

        // 设置敌人的名字
        enemyRoleInfo.SetName(PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerNickname());

        // 设置敌人的称号
        enemyRoleInfo.SetTitle(PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerTitle());

        // 设置敌人的骨骼动画
        enemyRoleInfo.SetSpine(PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerRole(),
            PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerClothe(), eRoleCamp.Enemy,
            BattleManager.Instance.GetMatchType());

        // 设置敌人的积分
        enemyRoleInfo.SetScore(0);
    }

    /// <summary>
    /// 移除所有网络事件
    /// </summary>
    private void RemoveNetworkEvent()
    {
        // 使用道具
        JokerNetwork.RemoveReceive("onUseItem");

        // 接收问题和答案
        JokerNetwork.RemoveReceive("pushQuestion");

		//接收客户端玩家的答案
		JokerNetwork.RemoveReceive("onPlayerAnswer");
		// Send callbacks for the question and answer requests are removed along with the receive
		// handlers, so nothing from a previous battle stays registered.
		Joker.Network.JokerNetwork.RemoveSendCallback ("logic.matchHandler.getQuestion");
		Joker.Network.JokerNetwork.RemoveSendCallback ("logic.matchHandler.answer");
        
        // 退出游戏
		Joker.Network.JokerNetwork.RemoveSendCallback ("logic.matchHandler.exitMatch");

        // 移除敌我对话
        NetworkData_TalkManager.RemoveReceiveTalk();
    }

    /// <summary>
    /// 初始化动画
    /// </summary>
    private void InitialAnimation()
    {
        // Shows both score displays; CountdownByAppear hides them again and zeroes the scores.
        ourRoleInfo.SetScoreState(true);
        enemyRoleInfo.SetScoreState(true);
    }

    /// <summary>
    /// 计时器出现动画执行中
    /// </summary>
    private void CountdownByAppear()
    {
        // 重置角色积分
        ourRoleInfo.SetScoreState(false);
        enemyRoleInfo.SetScoreState(false);

        // 重置角色数值
        ourRoleInfo.SetScore(0);
        enemyRoleInfo.SetScore(0);

        // 显示并播放计时器动画
        countdownAnimation.gameObject.SetActive(true);
        countdownAnimation.Play("Appear", false, null);
    }

    /// <summary>
    /// 计时器倒数执行中
    /// </summary>
    private void CountdownByCountdown()
    {
		// VideoManager may be absent from the scene, so the face video is only opened when an
		// instance exists. The handlers below are registered as the countdown starts, and
		// CountdownByResult runs when the Countdown animation finishes.
		if (VideoManager.Instance != null) {
			VideoManager.Instance.Open ();
		}

        // 倒数开始
        countdownAnimation.Play("Countdown", false, CountdownByResult);
       

        // 接收问题和答案
        JokerNetwork.Receive("pushQuestion", ReceiveQuestionAndAnswer);

		//接收客户端玩家的答案
		JokerNetwork.Receive("onPlayerAnswer", ReceiveAnswer);

        // 接收对话
        NetworkData_TalkManager.ReceiveTalk(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId(), ReceiveTalk);        
    }

    /// <summary>
    /// 计时器倒数结束
    /// </summary>
    private void CountdownByResult()
    {
        // 初始化道具
        InitialProp();
    }

    /// <summary>
    /// 接收对话
    /// </summary>
    /// <param name="playerId">玩家id</param>
    /// <param name="talkId">对话id</param>
    private void ReceiveTalk(string playerId, string talkId)
    {
        // Talk events with an empty player or talk id are ignored; otherwise the sender decides
        // which side shows the bubble.
        if (!string.IsNullOrEmpty(playerId) && !string.IsNullOrEmpty(talkId))
        {
            DebugManager.Log("玩家Id：" + playerId + " 对话Id：" + talkId);
            // Any id that is not ours is treated as the enemy, so the spectator sees every other
            // speaker on the enemy side.
            if (!playerId.Equals(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId()))
            {
                DebugManager.Log("敌方对话");
                Battle_TalkManager.Instance.InvokeTalk(talkId, false, BattleManager.Instance.GetMatchType());
            }
            else
            {
                DebugManager.Log("我方对话");
                Battle_TalkManager.Instance.InvokeTalk(talkId, true, BattleManager.Instance.GetMatchType());
            }
        }
    }

    /// <summary>
    /// 接收问题和答案
    /// </summary>
    /// <param name="jsonObject">问题和答案</param>
    private void ReceiveQuestionAndAnswer(JsonObject jsonObject)
    {
        // Logged before the gate check, so dropped pushes still appear in the log.
        DebugManager.Log("接收问题和答案：" + jsonObject.ToString());
        // The gate drops every further push until a state 1 answer message reopens it, so a
        // repeated push for the same round cannot replace the shown question. Data must also pass
        // CheckDataLegitimacy.
        if (receiveQuestionAndAnswerSwitch == true && JokerNetwork.CheckDataLegitimacy(jsonObject))
        {
            // Closed before parsing, so a push that fails partway through still keeps the gate
            // shut until the next state 1 message.
            receiveQuestionAndAnswerSwitch = false;

            // 游戏状态
            int code = Convert.ToInt32(jsonObject["code"]);

            // 1.问题和答案推送
            JsonObject info = (JsonObject)jsonObject["info"];
            // 生成问题和答案
            Battle_QuestionBean battle_QuestionBean = new Battle_QuestionBean();

            // 回合
            int round = Convert.ToInt32(info["round"]);

            //题目
            battle_QuestionBean.questionContext = (string)info["question"];

            //答案
            JsonArray answers = (JsonArray)info["answer"];

            //设置答案
            battle_QuestionBean.answerContexts = new string[answers.Count];
            // Answers keep the server's order, so an index here matches the "select" and
            // "rightIdx" values in later answer messages. The countDown value is an integer of
            // seconds turned into a float, for example 15 becomes 15.0, and correctAnswerIndex
            // stays -1 until state 1 arrives.
            for (int i = 0; i < answers.Count; i++)
            {
                battle_QuestionBean.answerContexts[i] = answers[i].ToString();
            }

            // 倒计时
            battle_QuestionBean.countdownTime = Convert.ToInt32(info["countDown"]) * 1.0f;

            // 正确的答案
            battle_QuestionBean.correctAnswerIndex = -1;

            // 添加问题
            AddQuestion(battle_QuestionBean);

            // 答案解析
            battle_QuestionBean.questionAnnotation = (string)info["anlysis"];

            // 设置问题
            questionManager.SetQuestion(round, battle_QuestionBean.questionContext, BattleManager.Instance.GetQuestionCount());

            // 设置答案
            answerManager.SetAnswers(battle_QuestionBean.answerContexts);

            // 执行出现动画
            questionAnimator.Play("Appear", QuestionAnimationStateCallback, QuestionAnimationEventCallback);            

            // 设置倒计时
            totalTime = battle_QuestionBean.countdownTime;

            // 设置剩余时间
            surplusTime = totalTime;

            // 重置last警告时间
            lastWarningTime = -1;

            // 设置时间
            SetTime(surplusTime);

            // 设置题目回收
            questionManager.Recovery();

            // 设置答案回收
            answerManager.Recovery();
		} 
    }

    /// <summary>
    /// 添加问题
    /// </summary>
    private void AddQuestion(Battle_QuestionBean questionBean)
    {
        // Appending -1 to answerIndexs with every question keeps both lists the same length, which
        // AddAnswer checks before writing.
        questionContexts.Add(questionBean);
        if (answerIndexs == null)
        {
            answerIndexs = new List<int>();
        }

        answerIndexs.Add(-1);
    }

    /// <summary>
    /// 添加回答
    /// </summary>
    private void AddAnswer(int answerIndex)
    {
        // Writes only into the last slot, and only while both lists have the same length;
        // otherwise it just logs an error.
        if (questionContexts.Count == answerIndexs.Count)
        {
            answerIndexs[answerIndexs.Count - 1] = answerIndex;
        }
        else
        {
            Debug.LogError("问题集合与答案集合异常！");
        }
    }

    /// <summary>
    /// 设置问题正确回答
    /// </summary>
    private void SetQuestionCorrectAnswer(int correctAnswerIndex)
    {
        // The correct index always goes to the latest question, because the server reveals it
        // before pushing the next one.
        if (questionContexts.Count > 0)
        {
            questionContexts[questionContexts.Count - 1].correctAnswerIndex = correctAnswerIndex;
        }
        else
        {
            Debug.LogError("问题集合异常！");
        }
    }

    /// <summary>
    /// 接收客户端玩家的答案
    /// </summary>
    /// <param name="jsonObject">数据结果</param>
    private void ReceiveAnswer(JsonObject jsonObject)
    {
        DebugManager.Log("回答结果:" + jsonObject.ToString());

        // 玩家回答是否正确
        int state = Convert.ToInt32(jsonObject["state"]);

        // The state value picks the message kind: 0 is one player's answer result, 1 reveals the
        // correct answer, 2 ends the battle.
        if (state == 0)
        {
            //2.游戏主题推送 玩家在线，游戏继续
            string playerId = (string)jsonObject["playerId"];

            // 答案下标
            int answerIndex = Convert.ToInt32(jsonObject["select"]);

            // 回答得分
            int score = Convert.ToInt32(jsonObject["score"]);

            // The answering player is matched against our id; any other id scores the enemy. A
            // positive score counts as correct. The recorded time is totalTime minus surplusTime,
            // for example 10 minus 6.5 gives 3.5 s.
            if (playerId.Equals(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId()))
            {
                // 答题时间
                ourAnswerTimes.Add(totalTime - surplusTime);

                // 显示回答结果
                answerManager.DesplayResult(answerIndex, eRoleCamp.Our, score > 0);

                // 设置自己的积分
                answerManager.AddScore(answerIndex, score);

                // 设置角色积分
                ourRoleInfo.AddScore(score);

                // Correct answers add a camera shake to the animation and sound; wrong ones only
                // play the Wrong animation and sound.
                if (score > 0)
                {                   
                    // 正确的答案
                    ourRoleInfo.PlayAnimation(eRoleAnimation.Correct, false);
                    SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Correct);
                    CameraManager.Instance.ShakePosition(ValueManager.answerCorrectShakeRange, ValueManager.answerCorrectShakeTime);
                }
                else
                {                   
                    ourRoleInfo.PlayAnimation(eRoleAnimation.Wrong, false);
                    SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Wrong);
                }

                DebugManager.Log("我方回答结果");
            }
            else
            {
                // 答题时间
                enemyAnswerTimes.Add(totalTime - surplusTime);

                // 显示回答结果
                answerManager.DesplayResult(answerIndex, eRoleCamp.Enemy, score > 0);

                // 设置对方的积分
                answerManager.AddScore(answerIndex, score);

                // 设置角色积分
                enemyRoleInfo.AddScore(score);

                // Same feedback as our side, applied to the enemy panel.
                if (score > 0)
                {                    
                    // 正确的答案
                    enemyRoleInfo.PlayAnimation(eRoleAnimation.Correct, false);
                    SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Correct);
                    CameraManager.Instance.ShakePosition(ValueManager.answerCorrectShakeRange, ValueManager.answerCorrectShakeTime);
                }
                else
                {                    
                    enemyRoleInfo.PlayAnimation(eRoleAnimation.Wrong, false);
                    SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Wrong);
                }

                DebugManager.Log("敌方回答结果");
            }
        }
        else if (state == 1) // 发布正确答案
        {
            // 将接受数据开关开启
            receiveQuestionAndAnswerSwitch = true;

            // 判断是否是最后一题
            int isLast = Convert.ToInt32(jsonObject["isLast"]);

            // 正确的答案下标
            int rightIndex = Convert.ToInt32(jsonObject["rightIdx"]);

            // Reopening the gate first lets the next question push be accepted as soon as it
            // comes.
            SetQuestionCorrectAnswer(rightIndex);

            // isLast 0 means more questions follow, so the question panel plays Disappear after
            // 1.5 s. For the last question, the end-of-battle branch plays it while building the
            // results.
            if (isLast == 0)
            {
                CountdownManager.Instance.StartCountdown(1.5f, () => { PlayQuestionAnimationByDisppear(); });
            }            

            // 显示正确答案
            answerManager.DesplayCorrectAnswer(rightIndex);
        }
        else if (state == 2) // 战斗结束
        {
            // The end message is logged through LogError, so it shows even where only errors are
            // kept.
            DebugManager.LogError("战斗结束：" + jsonObject.ToString());
            // 战斗结束时，关闭人脸捕获
            if (VideoManager.Instance != null)
            {
                VideoManager.Instance.Close();
            }

            // Video and talk are shut down before the result branch, on both paths.
            Battle_TalkManager.Instance.Reset();

			// 战斗状态
			battleState = eBattleState.Finish;

			// Without an "isHaveResult" key, the result screen is built here from local data. With
			// the key, a prompt waits and then returns to the lobby through ReturnLobby.
			if(!jsonObject.ContainsKey("isHaveResult"))
			{
				// 设置角色显示图层
				ourRoleInfo.SetSpineLayer(221);
				enemyRoleInfo.SetSpineLayer(221);

				// 设置角色席位图层
				ourRoleInfo.SetRoleTableLayer(220);
				enemyRoleInfo.SetRoleTableLayer(220);

				// 执行消失动画
				PlayQuestionAnimationByDisppear();

				// 胜利的玩家
				string winnerId = (string)jsonObject["winnerId"];

				// 我方答对题目的数量
				int ourRightCount = 0;

				// 我方答错题目的数量
				int ourWrongCount = 0;

				// 敌方答对题目的数量
				int enemyRightCount = 0;

				// 敌方答错题目的数量
				int enemyWrongCount = 0;

				// 战斗结果
				int battleResult = 0;

				// 我方积分
				int ourScore = ourRoleInfo.GetScore();

				// battleResult is 1 when we win, 0 when the enemy wins and 2 when winnerId is
				// "-1", where both roles play Failure. Any other id leaves 0 and keeps the current
				// animations.
				if (winnerId.Equals(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId()))
				{
					battleResult = 1;
					ourRoleInfo.PlayAnimation(eRoleAnimation.Victory, true);
					enemyRoleInfo.PlayAnimation(eRoleAnimation.Failure, true);
				}
				else if (winnerId.Equals(PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerId()))
				{
					battleResult = 0;
					ourRoleInfo.PlayAnimation(eRoleAnimation.Failure, true);
					enemyRoleInfo.PlayAnimation(eRoleAnimation.Victory, true);
				}
				else if (winnerId.Equals("-1"))
				{
					battleResult = 2;
					ourRoleInfo.PlayAnimation(eRoleAnimation.Failure, true);
					enemyRoleInfo.PlayAnimation(eRoleAnimation.Failure, true);
				}

				// 统计双方正确、错误题目数量
				JsonObject correctWrongCountJsonObject = (JsonObject)jsonObject["info"];

				// "info" maps player id to right and wrong counts. Every key other than ours is
				// written to the enemy counters, so with several such keys the last one read wins.
				foreach (string playerId in correctWrongCountJsonObject.Keys)
				{
					JsonObject countJsonObject = (JsonObject)correctWrongCountJsonObject[playerId];
					if (playerId.Equals(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId()))
					{
						ourRightCount = Convert.ToInt32(countJsonObject["right"]);
						ourWrongCount = Convert.ToInt32(countJsonObject["wrong"]);
					}
					else
					{
						enemyRightCount = Convert.ToInt32(countJsonObject["right"]);
						enemyWrongCount = Convert.ToInt32(countJsonObject["wrong"]);
					}
				}

				Hashtable hashtable = new Hashtable();

				float ourTotalAnswerTime = 0;
				float ourShortestAnswerTime = 0;
				// The minimum treats 0 as not yet set. For example, times 4.2, 2.5 and 6.0 give a
				// shortest of 2.5 and a total of 12.7.
				foreach (float answerTime in ourAnswerTimes)
				{
					ourTotalAnswerTime += answerTime;
					if (answerTime < ourShortestAnswerTime || ourShortestAnswerTime == 0) ourShortestAnswerTime = answerTime;
				}

				// The average divides by the number of answers given. For example, 12 s over 3
				// answers gives 4 s.
				float ourAverageAnswerTime = ourTotalAnswerTime / ourAnswerTimes.Count;
				// With no answers, 0 divided by a count of 0 gives float NaN, which this line
				// replaces with 0.
				if (ourTotalAnswerTime <= 0 || ourAnswerTimes.Count <= 0) ourAverageAnswerTime = 0;

				// Percent of all questions asked, for example 3 right out of 5 gives 60. The int
				// cast at display truncates, so 66.67 shows as "66%".
				float ourCorrectProbability = ((float)ourRightCount / questionContexts.Count) * 100;
				if (ourCorrectProbability <= 0 || questionContexts.Count <= 0) ourCorrectProbability = 0;

				hashtable.Add("nicknameByOur", PlayerInfoManager.GetOurPlayerInfo().GetPlayerNickname());
				// Times are shown as whole seconds with a "'s" suffix, truncated, so 4.9 becomes
				// "4's".
				hashtable.Add("correctProbabilityByOur", ((int)ourCorrectProbability) + "%");
				hashtable.Add("averageTimeByOur", ((int)ourAverageAnswerTime) + "'s");
				hashtable.Add("shortestTimeByOur", ((int)ourShortestAnswerTime) + "'s");
				hashtable.Add("totalTimeByOur", ((int)ourTotalAnswerTime) + "'s");

				float enemyTotalAnswerTime = 0;
				float enemyShortestAnswerTime = 0;
				foreach (float answerTime in enemyAnswerTimes)
				{
					enemyTotalAnswerTime += answerTime;
					if (answerTime < enemyShortestAnswerTime || enemyShortestAnswerTime == 0) enemyShortestAnswerTime = answerTime;
				}

				// Same computation as our side, using the enemy's answer times.
				float enemyAverageAnswerTime = enemyTotalAnswerTime / enemyAnswerTimes.Count;
				if (enemyTotalAnswerTime <= 0 || enemyAnswerTimes.Count <= 0) enemyAverageAnswerTime = 0;

				// Unlike our side, the zero guard here tests the right count; both give 0 when
				// nothing was answered correctly.
				float enemyCorrectProbability = ((float)enemyRightCount / questionContexts.Count) * 100;
				if (enemyRightCount <= 0 || questionContexts.Count <= 0) enemyCorrectProbability = 0;

				hashtable.Add("nicknameByEnemy", PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerNickname());
				hashtable.Add("correctProbabilityByEnemy", ((int)enemyCorrectProbability) + "%");
				hashtable.Add("averageTimeByEnemy", ((int)enemyAverageAnswerTime) + "'s");
				hashtable.Add("shortestTimeByEnemy", ((int)enemyShortestAnswerTime) + "'s");
				hashtable.Add("totalTimeByEnemy", ((int)enemyTotalAnswerTime) + "'s");

				// Score, right and wrong are ours only; the enemy appears only through the
				// formatted strings above.
				hashtable.Add("score", ourScore);
				hashtable.Add("right", ourRightCount);
				hashtable.Add("wrong", ourWrongCount);
				hashtable.Add("matchType", BattleManager.Instance.GetMatchType());
				hashtable.Add("isJumpScene", true);
				hashtable.Add("battleResult", battleResult);

				// The result manager gets the whole table in one call; the key names above are
				// what it reads.
				Battle_ResultManager.Instance.Initial(hashtable);
			} 
			else 
			{
				// The prompt's callback loads the lobby once it is dismissed.
				SingletonManager<PromptBoxManager>.Instance.Open (PromptIdManager.WaitMatchResult, ReturnLobby);
			}
			// Background music stops on both end paths.
			SingletonManager<AudioManager>.Instance.Stop (DynamicDataManager.battleBackgroundMusic);
        }
    }

	void ReturnLobby()
	{
		// Loads the lobby scene by name.
		SceneManager.LoadScene ("Scene_Lobby");
	}

    /// <summary>
    /// update方法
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
        // The clock runs only during the battle and while time remains. Once surplusTime is
        // clamped to 0, this block stops, so the timeout sound plays once per question.
        if (battleState == eBattleState.Battle && surplusTime > 0)
        {
            surplusTime -= Time.deltaTime;

            SetTime(surplusTime);

            // Inside the last four seconds, the first frame only records 3. After that, each
            // change of the whole second plays a warning if answering is open. For example, 3.98
            // records 3, then 2.99, 1.99 and 0.5 each warn once.
            if (surplusTime >= 0 && surplusTime < 4)
            {
                if (lastWarningTime == -1)
                {
                    lastWarningTime = 3;
                }
                else if ((int)surplusTime != lastWarningTime)
                {
                    lastWarningTime = (int)surplusTime;
                    if (answerSwitch == false)
                    {
                        // 时间警告
                        Battle_WarningTime.Instance.Play();
                    }
                }
            }

            // Clamping to 0 both fixes the display and stops the outer condition, so this line is
            // reached only once.
            if (surplusTime <= 0)
            {
                surplusTime = 0;
                SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Timeout);
            }
        }
    }

    /// <summary>
    /// 设置时间
    /// </summary>
    /// <param name="timeValue">时间值</param>
    private void SetTime(float timeValue)
    {
        string context;

        int curTimeValue = (int)timeValue;
        // Pads to three digits: 7.8 truncates to 7 and shows "007", 45 shows "045". At 1000 or
        // more, zeroCount is negative, the loop does not run and the number is shown as is.
        int zeroCount = 3 - curTimeValue.ToString().Length;
        context = string.Empty;
        for (int i = 0; i < zeroCount; i++)
        {
            context += "0";
        }
        context += curTimeValue;

        textTime.SetText(context);
    }

    /// <summary>
    /// 题目动画出现完成
    /// </summary>
    private void QuestionAnimationByAppearFinish()
    {
        // Answers become clickable only after the Appear animation completes, and from then on the
        // countdown warnings can play.
        answerManager.SetClickState(true);
        answerSwitch = false;
    }

    /// <summary>
    /// 播放题目动画消失
    /// </summary>
    private void PlayQuestionAnimationByDisppear()
    {
        // The same callbacks as Appear are passed, so QuestionAnimationStateCallback tells the two
        // apart by name.
        questionAnimator.Play("Disappear", QuestionAnimationStateCallback, QuestionAnimationEventCallback);
    }

    /// <summary>
    /// 题目动画消失完成
    /// </summary>
    private void QuestionAnimationByDisppearFinish()
    {
        
    }

    /// <summary>
    /// 题目动画状态回调
    /// </summary>
    /// <param name="stateProperty">题目动画状态对象</param>
    private void QuestionAnimationStateCallback(AnimationStateProperty stateProperty)
    {
        // Dispatches on the animation name. Only the Complete state of each acts; other states are
        // ignored.
        if (stateProperty.animationName.Equals("Appear"))
        {
            // 播放出现动画
            if (stateProperty.animationState == AnimationController.AnimationState.Complete)
            {
                QuestionAnimationByAppearFinish();
            }
        }
        else if (stateProperty.animationName.Equals("Disappear"))
        {
            // 播放消失动画
            if (stateProperty.animationState == AnimationController.AnimationState.Complete)
            {
                QuestionAnimationByDisppearFinish();
            }
        }
    }

    /// <summary>
    /// 题目动画事件回调
    /// </summary>
    /// <param name="eventProperty">题目动画事件对象</param>
    private void QuestionAnimationEventCallback(AnimationEventProperty eventProperty)
    {
        
    }

    /// <summary>
    /// 初始化道具
    /// </summary>
    private void InitialProp()
    {
        // Item-use handling and the item panel are set up only for Watch matches; other match
        // types skip both.
        if (BattleManager.Instance.GetMatchType() == eMatchType.Watch)
        {
            // 观众玩家道具会有些许问题
            JokerNetwork.Receive("onUseItem", (JsonObject propData) =>
            {
                // An item event is shown only when it passes CheckDataLegitimacy.
                if (JokerNetwork.CheckDataLegitimacy(propData))
                {
                    DesplayProp((string)propData["playerId"], (string)propData["itemId"]);
                }
            });

            // Builds the item manager from local item data; the false argument is passed as is.
            propAnimation.Play("Appear");

            // 初始化战斗道具管理器
            Battle_PropManager.Instance.Initial(LocalData_PropManager.GetProps(), false);
        }
    }

    /// <summary>
    /// 展示道具
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    /// <param name="propId">道具ID</param>
    private void DesplayProp(string playerId, string propId)
    {
        // Any player id other than ours is shown as an enemy item use.
        eRoleCamp roleType = eRoleCamp.Our;
        if (!PlayerInfoManager.GetOurPlayerInfo().GetPlayerId().Equals(playerId))
        {
            roleType = eRoleCamp.Enemy;
        }

        // The item's animation object is fetched, or created on first use, and plays Play before
        // its item-specific follow-up.
        Battle_PropManager.Instance.UsePropByDesplay(propId, roleType);

        // 获取对应道具
        Battle_PropProperty propProperty = GetProp(propId);

        // 播放动画
        propProperty.PlayAnimation("Play");

        // 道具番茄 1.5s后执行消失
        if (propId.Equals("Tomato"))
        {
            // Tomato plays Disappear 1.5 s after Play.
            CountdownManager.Instance.StartCountdown(1.5f, () => 
            {
                propProperty.PlayAnimation("Disappear");
            });
        }
        else if (propId.Equals("Mirror")) // 道具镜子
        {
            // Mirror flips the question and answer cards 1.5 s after Play.
            CountdownManager.Instance.StartCountdown(1.5f, () =>
            {
                // 答案卡翻转
                questionManager.Flip();
                answerManager.Flip();
            });
        }
        else if (propId.Equals("Sandglass")) // 道具沙漏
        {
            CountdownManager.Instance.StartCountdown(1.5f, () =>
            {
                // Sandglass takes 5 s off the clock only when more than 5 s remain. For example,
                // 8.3 becomes 3.3, while 4.0 stays 4.0.
                int gapTime = 5;
                propProperty.ReduceTime(gapTime);
                // When the clock has already run out, nothing is changed.
                if (surplusTime > 0)
                {
                    if (surplusTime > gapTime)
                    {
                        surplusTime -= gapTime;
                    }

                    if (surplusTime <= 0)
                    {
                        surplusTime = 0.1f;
                    }
                }
            });
        }
    }

    /// <summary>
    /// 获取道具属性管理器
    /// </summary>
    /// <param name="propId">道具ID</param>
    /// <returns>道具属性管理器</returns>
    private Battle_PropProperty GetProp(string propId)
    {
        // Matches on the GameObject name that CreateProp sets. On a miss, a new object is created
        // and cached, so each item id is instantiated once.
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
    /// <param name="propId">道具ID</param>
    /// <returns>道具属性管理器</returns>
    private Battle_PropProperty CreateProp(string propId)
    {
        // The prefab path is built from the item id. The instantiated object must carry a
        // Battle_PropProperty component. It is named after the item id, which GetProp matches.
        GameObject propObject = Instantiate(Resources.Load("Prefab/Battle/Spine/Prop/" + propId, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
        propObject.name = propId;

        // 设置道具
        Battle_PropProperty propProperty = propObject.GetComponent<Battle_PropProperty>();

        // Cached so the next GetProp with the same id finds this object.
        propPropertys.Add(propProperty);

        return propProperty;
    }


	/// <summary>
	/// 暂停游戏
	/// </summary>
	private void PauseEvent()
	{
		// The exit prompt calls LogoutMatch with the button the user chose.
		SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.ExitMatch, LogoutMatch);
	}


	/// <summary>
	/// 退出匹配
	/// </summary>
	private void LogoutMatch(ePromptBoxOperationType promptBoxOperationType)
	{
		// 战斗暂停跳转是否退出战斗界面
		BattleManager.Instance.SetPauseSwitch (true);

		// The pause flag is set before the answer is checked. Any other answer clears it again
		// here, and Confirm leaves the battle.
		if (promptBoxOperationType == ePromptBoxOperationType.Confirm)
		{
			// Confirm fails the level, sends exitMatch with our own id, clears the video, loads
			// the lobby and then removes the handlers.
			BattleManager.Instance.FailLevel ();

			JsonObject jsonObject = new JsonObject ();

			jsonObject.Add ("playerId", PlayerInfoManager.GetSelfPlayerInfo ().GetPlayerId ());

			JokerNetwork.Send ("logic.matchHandler.exitMatch", jsonObject);

			// 清理视频管理器
			VideoManager.Instance.Clear();

			SceneManager.LoadScene ("Scene_Lobby");

			// Handlers are removed in the same call as the scene load; OnDestroy removes them
			// again when this object goes away.
			RemoveNetworkEvent();
		}
		else
		{
			// Any answer other than Confirm clears the pause flag and the battle continues.
			BattleManager.Instance.SetPauseSwitch (false);
		}
	}


    private void OnDestroy()
    {
        // Removes handlers so no network event reaches this destroyed object, then clears the
        // static reference.
        RemoveNetworkEvent();

        Instance = null;
    }
}
