/*
 * Owns the array of answer buttons and maps answer indices to them. Button clicks go through
 * AnswerEvent to BattleManager. Most display methods skip negative indices, so -1 (no answer)
 * draws nothing; DesplayCorrectAnswer has no such check.
 */
using UnityEngine;

public class Battle_AnswerManager : MonoBehaviour
{
	public static Battle_AnswerManager Instance;

	[SerializeField]
	private Battle_AnswerInfo[] answerPropertys;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Shows and resets one button per option and hides the rest. For example, 3 options with 4
	/// buttons hides the 4th.
	/// </summary>
	public void SetAnswers(string[] answerContexts)
	{
		for (int i = 0; i < answerPropertys.Length; i ++)
		{
			if (i < answerContexts.Length)
			{
				answerPropertys[i].gameObject.SetActive(true);
				answerPropertys[i].SetAnswer(answerContexts[i]);
				answerPropertys[i].Reset();
			}
			else
			{
				answerPropertys[i].gameObject.SetActive(false);
			}
		}
	}

	public void AnswerEvent(int answerIndex)
	{
		BattleManager.Instance.Answer(answerIndex);
	}

	public void DesplayCorrectAnswer(int answerIndex)
	{
		answerPropertys[answerIndex].DesplayCorrectAnswer();
	}

	public void DesplayResult(int answerIndex, eRoleCamp roleCamp, bool resultSwitch)
	{
		if (answerIndex >= 0)
		{
			answerPropertys[answerIndex].DesplayResult(roleCamp, resultSwitch);
		}
	}

	public void DesplayArrow(int answerIndex, bool resultSwitch, eRoleCamp roleCamp)
	{
		if (answerIndex >= 0)
		{
			answerPropertys[answerIndex].DesplayArrow(resultSwitch, roleCamp);
		}
	}

	public void DesplayBackground(int answerIndex, bool resultSwitch)
	{
		if (answerIndex >= 0)
		{
			answerPropertys[answerIndex].DesplayBackground(resultSwitch);
		}
	}

	/// <summary>
	/// The popup and its sound play only when there is an answer and a positive score.
	/// </summary>
	public void AddScore(int answerIndex, int scoreValue)
	{
		if (answerIndex >= 0 && scoreValue > 0)
		{
			answerPropertys[answerIndex].AddScore(scoreValue);
			SingletonManager<AudioManager>.Instance.Play(AudioContextManager.Battle_AddScore);
		}
	}

	/// <summary>
	/// Applies the state to every button, including hidden ones.
	/// </summary>
	public void SetClickState(bool stateSwitch)
	{
		for (int i = 0; i < answerPropertys.Length; i ++)
		{
			answerPropertys[i].SetClickState(stateSwitch);
		}
	}

	public void Flip()
	{
		for (int i = 0; i < answerPropertys.Length; i++)
		{
			answerPropertys[i].Flip();
		}
	}

	public void Recovery()
	{
		for (int i = 0; i < answerPropertys.Length; i++)
		{
			answerPropertys[i].Recovery();
		}
	}

	void OnDestroy()
	{
		Instance = null;
	}
}
