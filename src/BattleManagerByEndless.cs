/*
 * Runs an endless quiz round. Initial resets the score, plays the role's entrance and the
 * countdown, and requests a batch of questions; when the countdown ends, GetQuestion shows the
 * first one. Three pages in endlessContexts rotate: MoveContext scrolls them down one page, Update
 * moves the page that falls off back to the top, and the move's finish callback reopens answering.
 * Answer scores the choice or counts a wrong answer. Until wrongCount reaches maxWrongCount it
 * schedules the next question, and when the batch runs out it requests another. The final wrong
 * answer sends the result to the server and opens the result screen.
 */
using UnityEngine;
using Joker.Network;
using Joker.JokerJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class BattleManagerByEndless : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so other components reach the live manager through
	/// it.
	/// </summary>
	public static BattleManagerByEndless Instance = null;

	/// <summary>
	/// One payload reused by both requests; each sender clears it first, so building one request
	/// discards the other's fields.
	/// </summary>
	JsonObject sendData = new JsonObject();

	// 题目集合
	List<Battle_QuestionBean>       questionContexts;
	// 题号
	int                             questionIndex;

	/// <summary>
	/// Position of the shown question inside questionContexts; -1 means none of the current batch
	/// is shown yet, so GetQuestion's increment lands on 0. Unlike questionIndex, it restarts with
	/// every batch.
	/// </summary>
	int currentIndex;

	// 题目显示下标
	int contextIndex;

	// 当前场景节点
	[SerializeField]
	GameObject                      currentContext;
	// 上一个场景节点
	[SerializeField]
	GameObject                      previouContext;
	// 下一个场景节点
	[SerializeField]
	GameObject                      nextContext;

	// 场景节点集合
	[SerializeField]
	Battle_EndlessContext[]         endlessContexts;

	/// <summary>
	/// AnswerWrong indexes iconWrongs with wrongCount - 1, so iconWrongs needs at least this many
	/// entries.
	/// </summary>
	int                             maxWrongCount = 3;                            // 最大错题数

	// 倒计时文本
	[SerializeField]
	tk2dDynamicText[]               textTimes;
	/// <summary>
	/// Both timer arrays are indexed by contextIndex, one entry per page in endlessContexts order.
	/// </summary>
	[SerializeField]
	tk2dUIProgressBar[]             textTimeProgresss;

	// 分数文本
	[SerializeField]
	tk2dDynamicText                 textScore;

	// 题号文本
	[SerializeField]
	tk2dDynamicText                 textQuestionIndex;

	// 题目管理集合
	[SerializeField]
	Battle_QuestionManager[]        questionManagers;
	// 选项管理集合
	[SerializeField]
	Battle_AnswerManager[]          answerManagers;

	// 倒计时动画
	[SerializeField]
	AnimationProperty               countdownAnimation;

	// 角色动画
	[SerializeField]
	AnimationProperty               roleAnimation;

	// 题目动画集合
	[SerializeField]
	AnimationController[]           questionAnimators;

	// 角色信息
	[SerializeField]
	Battle_RoleInfo                 roleInfo;

	// 错误图标集合
	[SerializeField]
	GameObject[] iconWrongs;

	/// <summary>
	/// Initial does not reset it; it starts at zero with the component.
	/// </summary>
	int wrongCount;                                 // 当前错题数

	// 场景节点移动距离
	float                           moveDisplacement = 990;
	// 场景移动速度
	float                           contextMoveSpeed = 1000;

	// 当前题目总时间
	float                           totalTime;
	// 当前题目剩余时间
	float                           surplusTime;

	/// <summary>
	/// Battle lets UpdateTime and UpdateEndTime count down; Answer sets Finish, freezing both
	/// timers until StartAnswer sets Battle again.
	/// </summary>
	eBattleState battleState;

	/// <summary>
	/// Once true, further answers to the same question are ignored and the per-second warning sound
	/// stays silent.
	/// </summary>
	bool answerSwitch;                              // 选项是否被选择开关
	/// <summary>
	/// While true, UpdateContextMove checks each frame whether a page has fallen far enough to be
	/// recycled.
	/// </summary>
	bool contextMoveSwitch;                         //  题目移动开关

	// 当前场景下标
	int currentWallLayer = -503;
	// 上一个场景下标
	int previouWallLayer = -504;
	// 下一个场景下标
	int nextWallLayer = -502;

	/// <summary>
	/// Both totals are sent with the result and shown on the result screen.
	/// </summary>
	int answerCorrectCount;                         // 正确题目数量
	int getScore;

	/// <summary>
	/// Overall time limit from BattleManager; zero or less turns it off, hiding the end timer and
	/// showing the plain nickname panel.
	/// </summary>
	float totalEndTime;
	float surplusEndTime;

	#region===========无尽马拉松额外的功能==========
	[SerializeField]
	GameObject nicknameParent;
	[SerializeField]
	tk2dDynamicText textNickname;
	[SerializeField]
	GameObject nicknameByMatchParent;
	[SerializeField]
	tk2dDynamicText textNicknameByMatch;
	[SerializeField]
	GameObject endTimeParent;
	[SerializeField]
	tk2dDynamicText textEndTime;
	[SerializeField]
	tk2dUIProgressBar endTimeProgress;
	[SerializeField]
	tk2dBaseSprite endTimeProgressSprite;
	[SerializeField]
	Animation endTimeWarnningAnimation;
	#endregion


	// 根据宽度推断出题目字数
	int questionCharCount;
	// 警告时间
	int lastWarningTime = -1;



	void Awake(){
		Instance = this;
	}


	public void Initial(){
		// The overall limit must be read before the panels are chosen below.
		totalEndTime = BattleManager.Instance.GetEndlessEndTime();
		surplusEndTime = totalEndTime;

		nicknameParent.SetActive(surplusEndTime<=0);
		nicknameByMatchParent.SetActive(surplusEndTime>0);
		endTimeParent.SetActive(surplusEndTime>0);
		if(surplusEndTime<=0){
			textNickname.SetText(PlayerInfoManager.GetOurPlayerInfo().GetPlayerNickname());
		}
		else{
			textNicknameByMatch.SetText(PlayerInfoManager.GetOurPlayerInfo().GetPlayerNickname());
		}

		BattleManager.Instance.Initial();

		battleState = eBattleState.Battle;
		// Only fills the list; nothing is shown until the countdown animation finishes.
		GetQuestions(false);
		questionIndex = 0;
		currentIndex = -1;

		answerCorrectCount = 0;
		getScore = 0;

		RoleAppear();

		CountdownByCountdown();

		answerSwitch = false;
	}

	// 初始化场景首页
	#region============场景控制==========
	public void InitialContext(){
		// Page 0 sits at y 0, page 1 one page above at +990 as next, page 2 one page below at -990
		// as previous and hidden.
		contextIndex = 0;

		currentContext = endlessContexts[contextIndex].GetContext();
		previouContext = endlessContexts[2].GetContext();
		nextContext = endlessContexts[1].GetContext();

		currentContext.transform.localPosition      = new Vector2(0, 0);
		previouContext.transform.localPosition      = new Vector2(0, -moveDisplacement);
		nextContext.transform.localPosition         = new Vector2(0, moveDisplacement);

		currentContext.SetActive(true);
		previouContext.SetActive(false);
		nextContext.SetActive(true);

		UpdateContextLayer();
	}

	// 开始移动页面
	void MoveContext(){
		RoleJump();

		// The lobby background scrolls twice the page distance at the same speed.
		Lobby_EndlessManager.Instance.MoveDown(new Vector3(0, -moveDisplacement * 2, 0), contextMoveSpeed);
		// Each page heads one page lower: current to -990, previous to -1980, next to 0. Only the
		// current page's move reports back, by the method name "MoveContextFinish".
		currentContext.GetComponent<ObjectMove>().BeginMove(currentContext.transform.position,	new Vector3(0, -moveDisplacement, 0),		    contextMoveSpeed, gameObject, "MoveContextFinish");
		previouContext.GetComponent<ObjectMove>().BeginMove(previouContext.transform.position,	new Vector3(0, -moveDisplacement * 2, 0),       contextMoveSpeed, gameObject, string.Empty);
		nextContext.GetComponent<ObjectMove>().BeginMove(nextContext.transform.position, 		Vector3.zero,					                contextMoveSpeed, gameObject, string.Empty);

		// Roles rotate: with contextIndex 0 before the move, page 1 becomes current, page 0
		// previous and page 2 next. Page 2 is the one still moving down to -1980.
		contextIndex++;

		int lastIndex = 0;
		int nextIndex = 0;
		if(contextIndex > 2) contextIndex = 0;
		if(contextIndex == 0){
			lastIndex = 2;
			nextIndex = 1;
		}
		else if(contextIndex == 1){
			lastIndex = 0;
			nextIndex = 2;
		}
		else if(contextIndex == 2){
			lastIndex = 1;
			nextIndex = 0;
		}

		// The references switch at once, while the moves started on the old roles keep running.
		currentContext = endlessContexts[contextIndex].GetContext();
		previouContext = endlessContexts[lastIndex].GetContext();
		nextContext = endlessContexts[nextIndex].GetContext();

		currentContext.SetActive(true);
		previouContext.SetActive(true);
		nextContext.SetActive(true);

		contextMoveSwitch = true;
	}

	// 更新页面移动
	void UpdateContextMove(){
		if(contextMoveSwitch){
			// Threshold is -(990 + 495) = -1485. When the new next page, sliding toward -1980,
			// passes it, it is placed one page above the current page and sent to +990.
			if(nextContext.transform.localPosition.y < -(moveDisplacement + moveDisplacement/2)){
				nextContext.transform.localPosition = new Vector2(0, currentContext.transform.localPosition.y + moveDisplacement);
				nextContext.GetComponent<ObjectMove>().BeginMove(nextContext.transform.position, new Vector3(0, moveDisplacement, 0), contextMoveSpeed, gameObject, string.Empty);

				UpdateContextLayer();
			}
		}
	}

	// 更新页面图层
	void UpdateContextLayer(){
		// Also sets contextMoveSwitch, so InitialContext enables the recycling check from the
		// start.
		contextMoveSwitch = true;

		if(currentContext != null)  currentContext.GetComponent<Battle_EndlessContext>().SetWallLayer(currentWallLayer);
		// The previous page gets -502 and the next page -504, around the current page's -503.
		if(previouContext != null)  previouContext.GetComponent<Battle_EndlessContext>().SetWallLayer(nextWallLayer);
		if(nextContext != null)     nextContext.GetComponent<Battle_EndlessContext>().SetWallLayer(previouWallLayer);
	}

	// 页面移动完成
	void MoveContextFinish(){
		// Reached by name from the BeginMove call in MoveContext, so this method name must match
		// that string.
		contextMoveSwitch = false;
		StartAnswer();
	}
	#endregion


	// 设置玩家信息
	public void SetPlayerInfo(){
		roleInfo.SetRoleId(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId());
		roleInfo.SetName(PlayerInfoManager.GetOurPlayerInfo().GetPlayerNickname());
		roleInfo.SetTitle(PlayerInfoManager.GetOurPlayerInfo().GetPlayerTitle());
		roleInfo.SetSpine(PlayerInfoManager.GetOurPlayerInfo().GetPlayerRole(),
			PlayerInfoManager.GetOurPlayerInfo().GetPlayerClothe(),
			eRoleCamp.Our, 
			BattleManager.Instance.GetMatchType());
		// The shown score starts at zero; Answer adds to it.
		roleInfo.SetScore(0);
	}

	// 获取题目
	void GetQuestions(bool invokeQuestionSwitch){
		if(questionContexts == null){
			questionContexts = new List<Battle_QuestionBean>();
		}

		// Reset and cleared before sending, so GetQuestion sees an empty list until the response
		// arrives.
		currentIndex = -1;

		questionContexts.Clear();
		sendData.Clear();
		sendData.Add("playerId", PlayerInfoManager.GetOurPlayerInfo().GetPlayerId());
		JokerNetwork.Send("logic.matchHandler.getYDDDQuestion", sendData, (JsonObject jsonObject) => {
			JsonArray list = jsonObject["info"] as JsonArray;
			for(int i = 0 ; i < list.Count; i ++){
				Battle_QuestionBean bean = new Battle_QuestionBean();
				JsonObject obj = list[i] as JsonObject;
				bean.questionContext = obj["question"] as string;
				JsonArray array = obj["answer"] as JsonArray;
				bean.answerContexts = new string[array.Count];
				for(int j = 0; j < bean.answerContexts.Length; j ++){
					// Each answer is stored as text; its position is what rightIdx refers to.
					bean.answerContexts[j] = array[j].ToString();
				}

				questionCharCount = bean.questionContext.Length;
				// The time allowed per question is derived from its text length.
				bean.countdownTime = ToolManager.GetCountdown(questionCharCount);

				bean.correctAnswerIndex = Convert.ToInt32(obj["rightIdx"]);
				questionContexts.Add(bean);
			}
			
			// After a mid-round refill, the next question is shown with a page scroll, starting
			// again at index 0.
			if(invokeQuestionSwitch)    GetQuestion(false);
		});
	}

	// 获取题目
	void GetQuestion(){
		GetQuestion(true);
	}

	// 获取题目
	void GetQuestion(bool animationSwitch){
		// With a batch of 10, currentIndex 9 gives 10 < 10, which is false, so a new batch is
		// requested instead.
		if(currentIndex + 1 < questionContexts.Count){
			// Only later questions scroll, so contextIndex already points at the new current page
			// before its managers are filled. The first question appears in place.
			if(!animationSwitch){
				MoveContext();
			}
			currentIndex ++;
			Battle_QuestionBean bean = questionContexts[currentIndex];
			// Shown number comes from questionIndex, which keeps counting across batches.
			textQuestionIndex.SetText("第"+ (questionIndex + 1) +"题");
			questionManagers[contextIndex].SetQuestion(questionIndex + 1, bean.questionContext, BattleManager.Instance.GetQuestionCount());
			answerManagers[contextIndex].SetAnswers(bean.answerContexts);
			if(animationSwitch){
				questionAnimators[contextIndex].Play("Appear", QuestionAnimationStateCallback, QuestionAnimationEventCallback);
			}
			else{
				questionAnimators[contextIndex].Play("AppearByAlreadyExist", QuestionAnimationStateCallback, QuestionAnimationEventCallback);
			}

			totalTime 		= bean.countdownTime;
			surplusTime 	= bean.countdownTime;
			// Restarts the warning sequence for the new question.
			lastWarningTime = -1;
			SetTime(surplusTime);

			questionIndex ++;
		}
		else{
			GetQuestions(true);
		}
	}

	// 开始接受输入
	void StartAnswer(){
		// Reopens every page's answer buttons and resumes the timers after the scroll ends.
		answerSwitch = false;
		foreach(Battle_AnswerManager manager in answerManagers){
			manager.SetClickState(true);
		}
		battleState = eBattleState.Battle;

	}

	// 回答问题
	public void Answer(int answerIndex){
		// The first call per question wins; a timeout arrives as index -1.
		if(!answerSwitch){
			answerSwitch = true;
			answerManagers[contextIndex].SetClickState(false);
			int correctAnswerIndex  = questionContexts[currentIndex].correctAnswerIndex;
			int sendValue = 0;
			if(answerIndex == correctAnswerIndex) //玩家正确
			{
				// 计算分值，根据剩余时间和题目长度
				sendValue = GetScore(surplusTime, false);
				roleInfo.PlayAnimation(eRoleAnimation.Correct, false);

				// 播放回答正确音效
				SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Correct);

				answerCorrectCount++;
				getScore += sendValue;

				// Camera shake strength and length come from ValueManager.
				CameraManager.Instance.ShakePosition(ValueManager.answerCorrectShakeRange, ValueManager.answerCorrectShakeTime);
			}
			else if(answerIndex == -1)//玩家超时
			{
				sendValue = 0;
				roleInfo.PlayAnimation(eRoleAnimation.Wrong, false);
				// May raise wrongCount to the maximum and start the result flow.
				AnswerWrong();

				// 播放回答错误音效
				SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Wrong);
			}
			else//玩家错误
			{
				sendValue = 0;
				roleInfo.PlayAnimation(eRoleAnimation.Wrong, false);
				AnswerWrong();

				// 播放回答错误音效
				SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Wrong);
			}

			answerManagers[contextIndex].DesplayResult(answerIndex, eRoleCamp.Our, answerIndex == correctAnswerIndex);
			answerManagers[contextIndex].AddScore(answerIndex, sendValue);
			roleInfo.AddScore(sendValue);

			// The correct option is revealed whatever was chosen.
			answerManagers[contextIndex].DesplayCorrectAnswer(correctAnswerIndex);
		}

		battleState = eBattleState.Finish;

		// When the last allowed mistake has been made, no next question is scheduled and the
		// result flow takes over.
		if(wrongCount < maxWrongCount){
			CountdownManager.Instance.StartCountdown(1.5f, delegate {
				GetQuestion(false);
			});
		}
	}

	// 回答/超时 了错误题目，需要增加错误次数
	void AnswerWrong(){
		// The guard keeps wrongCount - 1 within iconWrongs, giving indexes 0 to maxWrongCount - 1.
		if(wrongCount < maxWrongCount){
			wrongCount ++; //记录玩家答错数目，当达到最大值的时候触发游戏失败
			iconWrongs[wrongCount - 1].SetActive(true);
			iconWrongs[wrongCount - 1].GetComponent<Animation>().Play("Wrong");

			// 错误题目达到最大数目，游戏结束
			if(wrongCount >= maxWrongCount){
				roleInfo.PlayAnimation(eRoleAnimation.Failure, false);

				sendData.Clear();
				sendData.Add("playerId", PlayerInfoManager.GetOurPlayerInfo().GetPlayerId());
				sendData.Add("right", answerCorrectCount);
				sendData.Add("score", getScore);
				sendData.Add("spine", PlayerInfoManager.GetOurPlayerInfo().GetPlayerRole());
				sendData.Add("clothe", PlayerInfoManager.GetOurPlayerInfo().GetPlayerClothe());
				JokerNetwork.Send("logic.matchHandler.sendYDDDResult", sendData, (JsonObject obj) => {
					
					DebugManager.Log("一答到底结算："+ obj.ToString());

					// Keeps the best score locally when this round beats it.
					if(getScore > LocalDataManager.GetEndlessBestScore()){
						LocalDataManager.SetEndlessBestScore(getScore);
					}

					Hashtable ht = new Hashtable();
					ht.Add("matchType", BattleManager.Instance.GetMatchType());
					ht.Add("score", getScore);
					ht.Add("right", answerCorrectCount);
					// Counts every question shown that was not right, timeouts included: 12 shown
					// with 9 right gives 3.
					ht.Add("wrong", questionIndex - answerCorrectCount);

					int exp = Convert.ToInt32(obj["exp"]);

					// 奖励物品
					if (obj.ContainsKey("rewards")){
						List<LocalData_ArticleBean> rewardArticles = new List<LocalData_ArticleBean>();
						JsonObject rewardObj = (JsonObject)obj["rewards"];
						foreach (string key in rewardObj.Keys)
						{
							// 奖励数量
							LocalData_ArticleBean article = LocalData_ArticleManager.GetArticle(key);
							// Each reward key names an article whose count comes from the
							// response.
							article.articleCount = Convert.ToInt32(rewardObj[key]);
							rewardArticles.Add(article);
						}

						ht.Add("rewardArticles", rewardArticles);
					}

					// 角色基本信息
					ht.Add("battleResult", 3);
					ht.Add("roleId", PlayerInfoManager.GetOurPlayerInfo().GetPlayerRole());
					ht.Add("roleLevel",  1);
					// The server's exp goes under roleGetExperience, while exp is passed as zero.
					ht.Add("exp", 0);
					ht.Add("roleGetExperience", exp);

					ht.Add("isJumpScene", true);



					Battle_ResultManager.Instance.Initial(ht);
				});
			}
		}
	}

	/// <summary>
	/// 回答问题错误
	/// </summary>
	public void AnswerWrongEvent(){
		// Plays Wrong and then returns the role to Standby.
		roleAnimation.Play("Wrong", false, ()=>{
			roleAnimation.Play("Standby", false, null);
		});
	}

	// 得到得分
	int GetScore(float surplusTime, bool doubleSwitch){
		// The parameter hides the field of the same name. The score is derived from the time left
		// and the question's text length.
		return ToolManager.GetScore(surplusTime, questionContexts[currentIndex].questionContext.Length, doubleSwitch);
	}

	/// <summary>
	/// Both timers count down before the page recycling check.
	/// </summary>
	void Update(){
		UpdateTime();
		UpdateEndTime();
		UpdateContextMove();
	}

	// 更新时间
	void UpdateTime(){
		if(battleState == eBattleState.Battle && surplusTime > 0){
			surplusTime -= Time.deltaTime;
			SetTime(surplusTime);

			// 警告
			if(surplusTime >= 0 && surplusTime < 4f){
				if(lastWarningTime == -1){
					lastWarningTime = 3;
				}
				else{
					if((int)surplusTime != lastWarningTime){
						lastWarningTime = (int)surplusTime;
						if(!answerSwitch)   Battle_WarningTime.Instance.Play();
					}
				}
			}

			// Running out of time is treated as answering -1.
			if(surplusTime <= 0){
				surplusTime = 0;
				Answer(-1);

				// 播放答题超时音效
				SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Timeout);
			}
		}
	}

	// 设置时间
	void SetTime(float timeValue){
		int baseValue = (int)timeValue;
		// Pads to three digits: 7.6 shows "007" and 12 shows "012". From 1000 up, zeroCount is
		// negative and nothing is added.
		int zeroCount = 3 - baseValue.ToString().Length;

		string value = string.Empty;
		for(int i = 0; i < zeroCount; i ++){
			value += "0";
		}
		value += baseValue;

		textTimes[contextIndex].SetText(value);
		// Uses the surplusTime field rather than the parameter for the bar.
		textTimeProgresss[contextIndex].Value = surplusTime / (totalTime * 1f);
	}

	#region============无尽马拉松新功能=========
	// 更新时间
	void UpdateEndTime(){
		// Runs only while a question is open and an overall limit was set.
		if(battleState == eBattleState.Battle && surplusEndTime > 0 && totalEndTime > 0){
			surplusEndTime -= Time.deltaTime;
			SetEndTime(surplusEndTime);

			if(surplusEndTime <= 0){
				surplusEndTime = 0;
				// 总时间用完，本题作为最后一次错误，游戏结束
				while(wrongCount < maxWrongCount - 1)    AnswerWrong();
				Answer(-1);

				// 播放答题超时音效
				SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Timeout);
			}

			// Turns the bar red during the last tenth: with a 300 s limit, below 30 s.
			if(surplusEndTime > 0 && surplusEndTime < totalEndTime / 10f){
				if(!endTimeWarnningAnimation.gameObject.activeSelf){
					endTimeWarnningAnimation.gameObject.SetActive(true);
					endTimeProgressSprite.color = Color.red;
				}
			}
			else if(surplusEndTime <= 0){
				endTimeWarnningAnimation.gameObject.SetActive(false);
			}
			else{
				if(endTimeWarnningAnimation.gameObject.activeSelf){
					endTimeWarnningAnimation.gameObject.SetActive(false);
					endTimeProgressSprite.color = Color.cyan;
				}
			}
		}
	}

	// 设置时间
	void SetEndTime(float timeValue){
		int baseValue = (int)timeValue;
		// Despite the names, mimute holds seconds and second holds minutes: 125 gives mimute 5 and
		// second 2, shown as "02:05".
		int mimute = baseValue % 60;
		int second = baseValue / 60 % 60;

		string mimuteValue = mimute.ToString();
		if(mimute < 10)     mimuteValue = "0" + mimuteValue;
		string secondValue = second.ToString();
		if(second < 10)     secondValue = "0" + secondValue;

		textEndTime.SetText(secondValue+ ":" + mimuteValue);
		endTimeProgress.Value = surplusEndTime / (totalEndTime*1f);
	}
	#endregion

	#region============界面初始化动画==========
	// 角色出场
	void RoleAppear(){
		// Entrance animation, then Standby.
		roleAnimation.Play("In", false, RoleStandby);
	}

	// 角色出场动画播放结束
	void RoleStandby(){
		roleAnimation.Play("Standby", false, null);
	}

	// 角色跳跃
	void RoleJump(){
		roleAnimation.Play("Jump", false, () => RoleStandby());
	}

	// 倒计时
	void CountdownByCountdown(){
		countdownAnimation.gameObject.SetActive(true);
		// When the countdown ends, it is hidden and the first question is shown.
		countdownAnimation.Play("Countdown", false, CountdownByFinish);
	}

	// 倒计时
	void CountdownByFinish(){
		countdownAnimation.gameObject.SetActive(false);
		// Zero delay; this calls the parameterless GetQuestion, so the first question appears
		// without scrolling.
		CountdownManager.Instance.StartCountdown(0, GetQuestion);
	}

	#region===========题目动画处理===========
	// 题目出场动画播放结束
	void QuestionAnimationByAppearFinish(){
	}

	void PlayQuestionAnimationByDisppear(){
		questionAnimators[contextIndex].Play("Disappear", QuestionAnimationStateCallback, QuestionAnimationEventCallback);
	}

	// 题目消失动画播放结束
	void QuestionAnimationByDisppearFinish(){
	}

	// 总动画State回调
	void QuestionAnimationStateCallback(AnimationStateProperty stateProperty){
		// Only Appear and Disappear are matched, so the completion of AppearByAlreadyExist
		// triggers nothing here.
		if(stateProperty.animationName.Equals("Appear")){
			if(stateProperty.animationState == AnimationController.AnimationState.Complete){
				QuestionAnimationByAppearFinish();
			}
		}
		else if(stateProperty.animationName.Equals("Disappear")){
			if(stateProperty.animationState == AnimationController.AnimationState.Complete){
				QuestionAnimationByDisppearFinish();
			}
		}
	}

	// 总动画Event回调
	void QuestionAnimationEventCallback(AnimationEventProperty eventProperty){

	}
	#endregion
	#endregion

	#region============弹框回调事件=========
	void PauseEvent(){
		// Pauses while the exit prompt is open. Confirming fails the level and loads the lobby;
		// cancelling resumes.
		BattleManager.Instance.SetPauseSwitch(true);

		SingletonManager<PromptBoxManager>.Instance.Open(
			PromptIdManager.ExitMatch, 
			(ePromptBoxOperationType promptBoxOperationType)  => {
				if(promptBoxOperationType == ePromptBoxOperationType.Confirm){
					BattleManager.Instance.FailLevel();
					SceneManager.LoadScene("Scene_Lobby");
				}
				else{
					BattleManager.Instance.SetPauseSwitch(false);
				}
			}
		);
	}
	#endregion

	// 移除网络事件
	void RemoveNetworkEvent(){
		// Drops the callbacks registered by GetQuestions and AnswerWrong.
		JokerNetwork.RemoveSendCallback("logic.matchHandler.sendYDDDResult");
		JokerNetwork.RemoveSendCallback("logic.matchHandler.getYDDDQuestion");
	}

	void OnDestroy(){
		RemoveNetworkEvent();
		Instance = null;
	}
}
