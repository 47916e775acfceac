/*
 * Holds the settings of the current match in a single shared instance: match type, question type
 * id, pause flag, endless end time and question count. Answer and UseProp send player input to the
 * per-mode battle manager that matches the stored match type. SetMatchType, PassLevel and
 * FailLevel report the match to AnalyticsManager under the match type's enum name.
 */
using UnityEngine;

public class BattleManager
{
	private eMatchType matchType;

	private string questionTypeId;

	private bool pauseSwitch;

    private int endlessEndTime;

    private int questionCount;


	public eMatchType GetMatchType()
	{
		return matchType;
	}

	/// <summary>
	/// Besides storing the type, this reports a level join and fires an event named "Join" plus the
	/// enum name, for example "JoinPracticeCount" for Practice, so each call is counted as one
	/// match entry.
	/// </summary>
	public void SetMatchType(eMatchType matchType)
	{
		this.matchType = matchType;

		AnalyticsManager.Instance.JoinLevel(matchType.ToString());
		AnalyticsManager.Instance.InvokeEvent("Join" + matchType.ToString() + "Count");
	}

	public string GetQuestionTypeId()
	{
		return questionTypeId;
	}

	public void SetQuestionTypeId(string questionTypeId)
	{
		this.questionTypeId = questionTypeId;
	}

	public bool GetPauseSwitch()
	{
		return pauseSwitch;
	}

	public void SetPauseSwitch(bool pauseSwitch)
	{
		this.pauseSwitch = pauseSwitch;
	}

    public int GetEndlessEndTime()
    {
        return endlessEndTime;
    }

    public void SetEndlessEndTime(int endlessEndTime)
    {
        this.endlessEndTime = endlessEndTime;
    }

    public int GetQuestionCount()
    {
        return questionCount;
    }

    public void SetQuestionCount(int questionCount)
    {
        this.questionCount = questionCount;
    }

	/// <summary>
	/// BattleManagerByPractice calls this in Awake, so a pause left over from an earlier match does
	/// not freeze the new match's clock.
	/// </summary>
	public void Initial()
	{
		SetPauseSwitch(false);
	}

	/// <summary>
	/// Challenge and Friend share the challenge manager. Match types without a case, such as Watch,
	/// drop the answer. The chosen manager's static Instance is dereferenced, so that scene object
	/// must be loaded.
	/// </summary>
	public void Answer(int answerIndex)
	{
		switch (matchType)
		{
		case eMatchType.Challenge:
			BattleManagerByChallenge.Instance.Answer(answerIndex);
			break;
		case eMatchType.Friend:
			BattleManagerByChallenge.Instance.Answer(answerIndex);
			break;
		case eMatchType.Endless:
			BattleManagerByEndless.Instance.Answer(answerIndex);
			break;
		case eMatchType.Practice:
			BattleManagerByPractice.Instance.Answer(answerIndex);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Only Challenge and Friend matches handle props. Every other match type ignores the call.
	/// </summary>
	public void UseProp(string propId)
	{
		switch (matchType)
		{
		case eMatchType.Challenge:
		case eMatchType.Friend:
			BattleManagerByChallenge.Instance.UseProp(propId);
			break;
		case eMatchType.Endless:
			break;
		case eMatchType.Practice:
			break;
		default:
			break;
		}
	}

	public void PassLevel()
	{
		AnalyticsManager.Instance.PassLevel(matchType.ToString());
	}

	public void FailLevel()
	{
		AnalyticsManager.Instance.FailLevel(matchType.ToString());
	}

	/// <summary>
	/// Created on first access and then kept in a static field, so match settings persist across
	/// scene loads.
	/// </summary>
	private static BattleManager _instance;
	public static BattleManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BattleManager();
			}
			return _instance;
		}
	}
}
