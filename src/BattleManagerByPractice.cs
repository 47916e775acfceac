/*
 * Runs a practice match against a simulated opponent. Awake loads the questions, works out the
 * enemy's answer for every question in advance and fills both role panels. The first question
 * starts when the countdown animation's "Countdown" clip finishes. From then on each question runs
 * as a cycle: GetQuestion shows the question and resets the clock, the "Appear" clip's completion
 * opens answering, and Update ticks the clock and fires the enemy's answer after a delay.
 * AnswerResult scores the question once both sides have answered, then the "Disappear" clip's
 * completion loads the next question. After the last question it decides win, loss or draw and
 * hands the results to Battle_ResultManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleManagerByPractice : MonoBehaviour
{
	public static BattleManagerByPractice Instance;

	/// <summary>
	/// The number of questions requested and loaded. ReadQuestion indexes the returned list up to
	/// this count, so QuestionManager must supply at least this many.
	/// </summary>
	private int questionCount = 10;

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

	/// <summary>
	/// The current question's full countdown. surplusTime is the time left and counts down in
	/// UpdateTime.
	/// </summary>
	private float totalTime;

	private float surplusTime;

	private eBattleState battleState;

	private List<Battle_QuestionBean> questionContexts;

	private int questionIndex;

	private int ourAnswerIndex;

	private int enemyAnswerIndex;

	/// <summary>
	/// The time left at the moment each side answered. GetScore uses it so that faster answers
	/// score higher.
	/// </summary>
	private float ourSurplusTime;

	private float enemySurplusTime;

	/// <summary>
	/// True means that side is locked for the current question. Both start true, so input before
	/// the first "Appear" clip completes is ignored.
	/// </summary>
	private bool ourAnswerSwitch = true;

	private bool enemyAnswerSwitch = true;

	private int ourCorrectCount;

	private int enemyCorrectCount;

	/// <summary>
	/// Seconds until the simulated enemy answers. A value of zero or less means no enemy answer is
	/// pending.
	/// </summary>
	private float enemyAnswerTime;

	private float enemyCorrectProbability;

	/// <summary>
	/// The enemy's correct-answer probability is clamped to this range, from 0.25 to 1.
	/// </summary>
	private float enemyMinCorrectProbability = 0.25f;

	private float enemyMaxCorrectProbability = 1;

	private int enemyAverageAnswerTime;

	private int questionCharCount;

	private List<int> tAnswerIndexs = new List<int>();

	/// <summary>
	/// The enemy's answer for each question, filled once by CalculationEnemyAnswer.
	/// </summary>
	private List<int> enemyAnswers = new List<int>();

	/// <summary>
	/// Our answer for each question. ReadQuestion seeds every entry with -1, and a timeout stores
	/// -1.
	/// </summary>
	private List<int> answerIndexs = new List<int>();

	/// <summary>
	/// A value of -1 means the countdown warning has not started for the current question.
	/// </summary>
	private int lastWarningTime = -1;

	void Awake()
	{
		Initial();
	}

	private void Initial()
	{
		// Instance is set first because BattleManager.Answer reaches this object through it.
		Instance = this;

		BattleManager.Instance.Initial();

		battleState = eBattleState.Battle;
		questionIndex = 0;
		// The enemy profile is read before ReadQuestion, whose CalculationEnemyAnswer uses it.
		enemyCorrectProbability = PlayerInfoManager.GetEnemyPlayerInfo().GetCorrectProbability();
		ReadQuestion();
		enemyAverageAnswerTime = (int)PlayerInfoManager.GetEnemyPlayerInfo().GetAverageAnswerTime();

		ourRoleInfo.Initial();
		enemyRoleInfo.Initial();
		ourRoleInfo.PlayAnimation(eRoleAnimation.Standby, true);
		enemyRoleInfo.PlayAnimation(eRoleAnimation.Standby, true);

		InitialFinish();
	}

	private void InitialFinish()
	{
		SetPlayerInfo();
	}

	private void ReadQuestion()
	{
		if (questionContexts == null)
		{
			questionContexts = new List<Battle_QuestionBean>();
		}
		// The loop below indexes this list with i, so it assumes at least questionCount entries.
		// answerIndexs gets one -1 entry per question, so AddAnswer can assign to it by index.
		List<QuestionBean> tQuestionBeans = QuestionManager.Instance.GetQuestions(BattleManager.Instance.GetQuestionTypeId(), questionCount);
		for (int i = 0; i < questionCount; i++)
		{
			questionContexts.Add(ChangeQuestionBean(tQuestionBeans[i]));
			answerIndexs.Add(-1);
		}
		
		CalculationEnemyAnswer();
	}

	/// <summary>
	/// Builds a battle copy of the question with its own answer array, so the battle list does not
	/// share that array with the source bean.
	/// </summary>
	private Battle_QuestionBean ChangeQuestionBean(QuestionBean questionBean)
	{
		Battle_QuestionBean tBattleQuestionBean = new Battle_QuestionBean();
		tBattleQuestionBean.questionContext = questionBean.questionContext;
		tBattleQuestionBean.answerContexts = new string[questionBean.answerContexts.Length];
		for (int i = 0; i < questionBean.answerContexts.Length; i++)
		{
			tBattleQuestionBean.answerContexts[i] = questionBean.answerContexts[i];
		}
		tBattleQuestionBean.countdownTime = questionBean.countdownTime;
		tBattleQuestionBean.correctAnswerIndex = questionBean.correctAnswerIndex;
		tBattleQuestionBean.questionAnnotation = questionBean.questionAnnotation;
		return tBattleQuestionBean;
	}

	private void SetPlayerInfo()
	{
		ourRoleInfo.SetRoleId(PlayerInfoManager.GetOurPlayerInfo().GetPlayerId());
		ourRoleInfo.SetName(PlayerInfoManager.GetOurPlayerInfo().GetPlayerNickname());
		ourRoleInfo.SetTitle(PlayerInfoManager.GetOurPlayerInfo().GetPlayerTitle());
		ourRoleInfo.SetSpine(PlayerInfoManager.GetOurPlayerInfo().GetPlayerRole(), PlayerInfoManager.GetOurPlayerInfo().GetPlayerClothe(), eRoleCamp.Our, BattleManager.Instance.GetMatchType());
		ourRoleInfo.SetScore(0);

		enemyRoleInfo.SetRoleId(PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerId());
		enemyRoleInfo.SetName(PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerNickname());
		enemyRoleInfo.SetTitle(PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerTitle());
		enemyRoleInfo.SetSpine(PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerRole(), PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerClothe(), eRoleCamp.Enemy, BattleManager.Instance.GetMatchType());
		enemyRoleInfo.SetScore(0);
	}

	/// <summary>
	/// Resets the per-question state. The enemy's delay is its average answer time, or half the
	/// countdown when the average is zero or less (a 20 s countdown gives 10 s). The shown total
	/// comes from BattleManager's question count, not from the local questionCount.
	/// </summary>
	private void GetQuestion()
	{
		DebugManager.Log("获取问题");
		Battle_QuestionBean tQuestionBean = questionContexts[questionIndex];
		questionManager.SetQuestion(questionIndex + 1, tQuestionBean.questionContext, BattleManager.Instance.GetQuestionCount());
		answerManager.SetAnswers(tQuestionBean.answerContexts);
		//播放题目动画
		questionAnimator.Play("Appear", QuestionAnimationStateCallback, QuestionAnimationEventCallback);
		totalTime = tQuestionBean.countdownTime;
		surplusTime = totalTime;
		enemyAnswerTime = enemyAverageAnswerTime;
		questionCharCount = tQuestionBean.questionContext.Length;
		if (enemyAnswerTime <= 0)
		{
			enemyAnswerTime = (int)(questionContexts[questionIndex].countdownTime / 2);
		}
		DebugManager.Log("敌方回答问题的时间：" + enemyAnswerTime);
		lastWarningTime = -1;
		SetTime(surplusTime);
	}

	/// <summary>
	/// Sets the shared pause flag. UpdateTime checks it to freeze both the clock and the enemy
	/// timer while the prompt is open.
	/// </summary>
	private void PauseEvent()
	{
		BattleManager.Instance.SetPauseSwitch(true);
		// Confirm abandons the round and returns to the lobby; any other choice resumes the clock.
		SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.ExitMatch, delegate (ePromptBoxOperationType promptBoxOperationType)
		{
			if (promptBoxOperationType == ePromptBoxOperationType.Confirm)
			{
				BattleManager.Instance.FailLevel();
				SceneManager.LoadScene("Scene_Lobby");
			}
			else
			{
				BattleManager.Instance.SetPauseSwitch(false);
			}
		});
		BattleManager.Instance.SetPauseSwitch(true);
	}

	/// <summary>
	/// Accepts only the first answer while answering is open. It records the choice and the time
	/// left, locks the buttons and shows our result at once. If the enemy is still pending, its
	/// delay is cut to a random 0.5 to 1.5 s so the opponent answers soon after us.
	/// </summary>
	public void Answer(int answerIndex)
	{
		if (!ourAnswerSwitch)
		{
			DebugManager.Log("我选择了答案:" + answerIndex);
			ourAnswerIndex = answerIndex;
			ourSurplusTime = surplusTime;
			ourAnswerSwitch = true;
			answerManager.SetClickState(false);
			AddAnswer(answerIndex);
			AnswerResult(true);

			if (enemyAnswerTime > 0)
			{
				enemyAnswerTime = Random.Range(0.5f, 1.5f);
			}
		}
	}

	/// <summary>
	/// Stores the enemy's choice and time left, then runs the result step. Once this side is
	/// locked, later calls for the same question, such as the timeout's -1, are ignored.
	/// </summary>
	public void EnemyAnswer(int answerIndex)
	{
		if (!enemyAnswerSwitch)
		{
			DebugManager.Log("敌方选择了答案:" + answerIndex);
			enemyAnswerIndex = answerIndex;
			enemySurplusTime = surplusTime;
			enemyAnswerSwitch = true;
			AnswerResult(false);
		}
	}

	/// <summary>
	/// Clamps the probability, then sets the target correct count to floor(question count ×
	/// probability). For example, 10 questions at 0.63 gives 6. Each question first gets a random
	/// wrong option, or 0 when there is no wrong option. Randomly drawn distinct questions are then
	/// switched to their correct answer.
	/// </summary>
	private void CalculationEnemyAnswer()
	{
		enemyAnswers.Clear();
		if (enemyCorrectProbability < enemyMinCorrectProbability)
		{
			enemyCorrectProbability = enemyMinCorrectProbability;
		}
		else if (enemyCorrectProbability > enemyMaxCorrectProbability)
		{
			enemyCorrectProbability = enemyMaxCorrectProbability;
		}
		int tEnemyCorrectCount = (int)(questionContexts.Count * enemyCorrectProbability);

		for (int i = 0; i < questionContexts.Count; i++)
		{
			tAnswerIndexs.Clear();
			for (int j = 0; j < questionContexts[i].answerContexts.Length; j++)
			{
				if (j != questionContexts[i].correctAnswerIndex)
				{
					tAnswerIndexs.Add(j);
				}
			}
			if (tAnswerIndexs.Count > 0)
			{
				enemyAnswers.Add(tAnswerIndexs[Random.Range(0, tAnswerIndexs.Count)]);
			}
			else
			{
				enemyAnswers.Add(0);
			}
		}

		// The nested loops allow at most Count² draws (100 for 10 questions) and reject
		// duplicates, so the enemy can end up with fewer correct answers than the target.
		List<int> tQuestionIndexs = new List<int>();
		for (int i = 0; i < questionContexts.Count; i++)
		{
			for (int j = 0; j < questionContexts.Count; j++)
			{
				if (tQuestionIndexs.Count < tEnemyCorrectCount)
				{
					int tRandomNumber = Random.Range(0, questionContexts.Count);
					if (!tQuestionIndexs.Contains(tRandomNumber))
					{
						tQuestionIndexs.Add(tRandomNumber);
					}
				}
			}
		}

		for (int i = 0; i < tQuestionIndexs.Count; i++)
		{
			int tRandomNumber = tQuestionIndexs[i];
			enemyAnswers[tRandomNumber] = questionContexts[tRandomNumber].correctAnswerIndex;
		}
	}

	/// <summary>
	/// Makes the same field-by-field copy as ChangeQuestionBean, but from an existing
	/// Battle_QuestionBean.
	/// </summary>
	private Battle_QuestionBean CloneQuestion(Battle_QuestionBean questionBean)
	{
		Battle_QuestionBean tBattleQuestionBean = new Battle_QuestionBean();
		tBattleQuestionBean.questionContext = questionBean.questionContext;
		tBattleQuestionBean.answerContexts = new string[questionBean.answerContexts.Length];
		for (int i = 0; i < questionBean.answerContexts.Length; i++)
		{
			tBattleQuestionBean.answerContexts[i] = questionBean.answerContexts[i];
		}
		tBattleQuestionBean.countdownTime = questionBean.countdownTime;
		tBattleQuestionBean.correctAnswerIndex = questionBean.correctAnswerIndex;
		tBattleQuestionBean.questionAnnotation = questionBean.questionAnnotation;
		return tBattleQuestionBean;
	}

	private int GetEnemyAnswer()
	{
		return enemyAnswers[questionIndex];
	}

	/// <summary>
	/// Called once per side. Our answer shows our result whenever it comes, and when both have
	/// answered the question is scored, counted and advanced.
	/// </summary>
	private void AnswerResult(bool ourAnswer)
	{
		int tRightAnswerIndex = questionContexts[questionIndex].correctAnswerIndex;
		int tScoreValue = 0;
		// The last question, for example the 10th of 10, sets the double flag that is passed to
		// the score calculation.
		bool tDoubleSwitch = false;
		if (questionIndex + 1 == questionContexts.Count)
		{
			tDoubleSwitch = true;
		}
		if (ourAnswer)
		{
			DebugManager.LogError("显示我方回答结果:" + ourAnswerIndex);
			if (ourAnswerIndex == tRightAnswerIndex)
			{
				tScoreValue = GetScore(ourSurplusTime, tDoubleSwitch);
				ourRoleInfo.PlayAnimation(eRoleAnimation.Correct, false);
				SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Correct);
				CameraManager.Instance.ShakePosition(ValueManager.answerCorrectShakeRange, ValueManager.answerCorrectShakeTime);
			}
			else
			{
				tScoreValue = 0;
				ourRoleInfo.PlayAnimation(eRoleAnimation.Wrong, false);
				SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Wrong);
			}
			answerManager.DesplayResult(ourAnswerIndex, eRoleCamp.Our, ourAnswerIndex == tRightAnswerIndex);
			answerManager.AddScore(ourAnswerIndex, tScoreValue);
			ourRoleInfo.AddScore(tScoreValue);
		}
		// The enemy has answered but we have not: only a log line is written, so the enemy's pick
		// stays hidden until we answer or time runs out.
		if (!ourAnswerSwitch && enemyAnswerSwitch)
		{
			DebugManager.LogError("显示敌方回答结果:" + enemyAnswerIndex);
		}
		else if(ourAnswerSwitch && enemyAnswerSwitch)
		{
			DebugManager.LogError("显示一道题的结果");
			if (questionContexts[questionIndex].correctAnswerIndex == ourAnswerIndex)
			{
				ourCorrectCount += 1;
			}
			if (questionContexts[questionIndex].correctAnswerIndex == enemyAnswerIndex)
			{
				enemyCorrectCount += 1;
			}

			eRoleAnimation tEnemyRoleAnimation;
			// An enemy index of -1 means the enemy timed out. It plays the Wrong animation and
			// gets no score.
			if (enemyAnswerIndex != -1)
			{
				if (enemyAnswerIndex == tRightAnswerIndex)
				{
					tScoreValue = GetScore(enemySurplusTime, tDoubleSwitch);
					tEnemyRoleAnimation = eRoleAnimation.Correct;
				}
				else
				{
					tScoreValue = 0;
					tEnemyRoleAnimation = eRoleAnimation.Wrong;
				}
			}
			else
			{
				tEnemyRoleAnimation = eRoleAnimation.Wrong;
			}
			enemyRoleInfo.PlayAnimation(tEnemyRoleAnimation, false);
			answerManager.DesplayArrow(enemyAnswerIndex, enemyAnswerIndex == tRightAnswerIndex, eRoleCamp.Enemy);
			answerManager.DesplayBackground(enemyAnswerIndex, enemyAnswerIndex == tRightAnswerIndex);
			enemyRoleInfo.AddScore(tScoreValue);

			answerManager.DesplayCorrectAnswer(tRightAnswerIndex);

			// Advances the index. The next question follows after a 1.5 s delay and the
			// "Disappear" clip, whose completion calls GetQuestion.
			questionIndex += 1;
			if (questionIndex < questionContexts.Count)
			{
				CountdownManager.Instance.StartCountdown(1.5f, delegate {
					PlayQuestionAnimationByDisppear();
				});
			}
			else if (questionIndex >= questionContexts.Count)
			{
				DebugManager.LogError("显示结算");
				// The Finish state stops UpdateTime, so the clock and the enemy timer stop once
				// the last question is scored.
				battleState = eBattleState.Finish;
				CountdownManager.Instance.StartCountdown(1.5f, delegate {
					// Result codes are 1 for a win, 0 for a loss and 2 for a draw. A draw plays
					// Failure for both sides.
					int tBattleResult = 0;
					if (ourRoleInfo.GetScore() > enemyRoleInfo.GetScore())
					{
						tBattleResult = 1;
						ourRoleInfo.PlayAnimation(eRoleAnimation.Victory, false);
						enemyRoleInfo.PlayAnimation(eRoleAnimation.Failure, false);
					}
					else if (ourRoleInfo.GetScore() < enemyRoleInfo.GetScore())
					{
						tBattleResult = 0;
						ourRoleInfo.PlayAnimation(eRoleAnimation.Failure, false);
						enemyRoleInfo.PlayAnimation(eRoleAnimation.Victory, false);
					}
					else
					{
						tBattleResult = 2;
						ourRoleInfo.PlayAnimation(eRoleAnimation.Failure, false);
						enemyRoleInfo.PlayAnimation(eRoleAnimation.Failure, false);
					}

					// "wrong" counts every question not answered correctly, timeouts included. For
					// example, 7 right out of 10 gives 3 wrong.
					Hashtable hashtable = new Hashtable() {
						{ "matchType", BattleManager.Instance.GetMatchType() },
						{ "score", ourRoleInfo.GetScore() },
						{ "right", ourCorrectCount },
						{ "wrong", questionContexts.Count - ourCorrectCount },
						{ "battleResult", tBattleResult },
						{ "questionContexts", questionContexts },
						{ "answerIndexs", answerIndexs },
						{ "enemyNickname", PlayerInfoManager.GetEnemyPlayerInfo().GetPlayerNickname() },
						{ "isFriend", false },
						{ "isJumpScene", true } };

					Battle_ResultManager.Instance.Initial(hashtable);
				});
				SingletonManager<AudioManager>.Instance.Stop(DynamicDataManager.battleBackgroundMusic);
			}
		}
	}

	void Update()
	{
		UpdateTime();
	}

	/// <summary>
	/// Runs only in the Battle state, with time left and while not paused. Below 4 s, the first
	/// frame only sets lastWarningTime to 3, and after that a warning plays on each change of whole
	/// second. For example, 3.9 sets 3 silently, then the warning plays at 2.x, 1.x and 0.x.
	/// </summary>
	private void UpdateTime()
	{
		if (battleState == eBattleState.Battle && surplusTime > 0 && !BattleManager.Instance.GetPauseSwitch())
		{
			surplusTime -= Time.deltaTime;
			SetTime(surplusTime);
			if (surplusTime >= 0 && surplusTime < 4)
			{
				if (lastWarningTime == -1)
				{
					lastWarningTime = 3;
				}
				else if ((int)surplusTime != lastWarningTime)
				{
					lastWarningTime = (int)surplusTime;
					Battle_WarningTime.Instance.Play();
				}
			}
			// On timeout, -1 is submitted for both sides, ours first. A side that has already
			// answered ignores its call.
			if (surplusTime <= 0)
			{
				surplusTime = 0;
				Answer(-1);
				EnemyAnswer(-1);
				SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_Timeout);
			}
			// The enemy timer runs only while the clock runs, so a pause also delays the enemy's
			// answer.
			if (enemyAnswerTime > 0)
			{
				enemyAnswerTime -= Time.deltaTime;
				if (enemyAnswerTime <= 0)
				{
					EnemyAnswer(GetEnemyAnswer());
				}
			}
		}
	}

	/// <summary>
	/// Shows the whole seconds padded with zeros to three digits, for example 7.8 gives "007" and
	/// 15 gives "015". Values with three or more digits get no padding.
	/// </summary>
	private void SetTime(float timeValue)
	{
		int tInt = (int)timeValue;
		int tCount = 3 - tInt.ToString().Length;
		string tPrefix = string.Empty;
		for (int i = 0; i < tCount; i++)
		{
			tPrefix += '0';
		}
		tPrefix += tInt;
		textTime.SetText(tPrefix);
	}

	private int GetScore(float surplusTime, bool doubleSwitch)
	{
		// The score depends on the question text's length, stored in questionCharCount.
		return ToolManager.GetScore(surplusTime, questionCharCount, doubleSwitch);
	}

	private void InitialAnimation()
	{
		ourRoleInfo.SetScoreState(true);
		enemyRoleInfo.SetScoreState(true);
	}

	private void QuestionAnimationByAppearFinish()
	{
		answerManager.SetClickState(true);
		ourAnswerSwitch = false;
		enemyAnswerSwitch = false;
	}

	private void PlayQuestionAnimationByDisppear()
	{
		questionAnimator.Play("Disappear", QuestionAnimationStateCallback, QuestionAnimationEventCallback);
	}

	private void QuestionAnimationByDisppearFinish()
	{
		GetQuestion();
	}

	/// <summary>
	/// Reacts only to a Complete state, choosing the step by clip name. All other states are
	/// ignored.
	/// </summary>
	private void QuestionAnimationStateCallback(AnimationStateProperty stateProperty)
	{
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

	private void QuestionAnimationEventCallback(AnimationEventProperty eventProperty)
	{

	}

	/// <summary>
	/// Hides the score displays and zeroes both scores, then shows the countdown object and plays
	/// its "Appear" clip without a callback.
	/// </summary>
	private void CountdownByAppear()
	{
		ourRoleInfo.SetScoreState(false);
		enemyRoleInfo.SetScoreState(false);
		ourRoleInfo.SetScore(0);
		enemyRoleInfo.SetScore(0);
		countdownAnimation.gameObject.SetActive(true);
		countdownAnimation.Play("Appear", false, null);
	}

	/// <summary>
	/// When the "Countdown" clip ends, CountdownByResult starts the first question with no delay.
	/// </summary>
	private void CountdownByCountdown()
	{
		countdownAnimation.Play("Countdown", false, CountdownByResult);
	}

	private void CountdownByResult()
	{
		CountdownManager.Instance.StartCountdown(0, GetQuestion);
	}

	/// <summary>
	/// Depends on ReadQuestion having seeded answerIndexs with one entry per question.
	/// </summary>
	private void AddAnswer(int answerIndex)
	{
		answerIndexs[questionIndex] = answerIndex;
	}

	/// <summary>
	/// Clears the static reference so that BattleManager routing does not reach a destroyed
	/// manager.
	/// </summary>
	void OnDestroy()
	{
		Instance = null;
	}
}
