/*
 * Drives one answer button: its option text, its background sprite, an arrow for each side (left
 * for ours, right for the enemy), correct and wrong icons, and a floating score. When AnswerEvent
 * is called, it passes the button's index through Battle_AnswerManager and BattleManager to the
 * active mode manager. Reset returns the button to its normal look and re-enables clicking when
 * the manager loads a new question's options.
 */
using UnityEngine;

public class Battle_AnswerInfo : MonoBehaviour
{
	/// <summary>
	/// Set in the inspector. It must match this button's position in Battle_AnswerManager's array,
	/// because results are drawn on the button at that array position.
	/// </summary>
	[SerializeField]
	private int answerIndex;

	[SerializeField]
	private tk2dDynamicText textAnswer;

	[SerializeField]
	private tk2dBaseSprite answerBackground;

	[SerializeField]
	private GameObject arrowLeft;

	[SerializeField]
	private GameObject arrowRight;	

	[SerializeField]
	private GameObject iconCorrect;

	[SerializeField]
	private GameObject iconWrong;

	[SerializeField]
	private BoxCollider boxCollider;

	[SerializeField]
	private tk2dTextMesh textScore;

	public void SetAnswer(string answerContext)
	{
		textAnswer.SetText(answerContext);
	}

	private void AnswerEvent()
	{
		Battle_AnswerManager.Instance.AnswerEvent(answerIndex);
	}

	/// <summary>
	/// Sets the background for the result. Only the icon matching the result is changed, and only
	/// when desplayIcon is true; the other icon keeps its state.
	/// </summary>
	public void AnswerResult(bool resultSwitch, bool desplayIcon)
	{
		if (resultSwitch)
		{
			SetBackground("Answer_Background_Correct");
			iconCorrect.SetActive(desplayIcon);
		}
		else
		{
			SetBackground("Answer_Background_Wrong");
			iconWrong.SetActive(desplayIcon);
		}
	}

	public void DesplayCorrectAnswer()
	{
		SetBackground("Answer_Background_Correct");
	}

	/// <summary>
	/// Shows the given side's arrow in the result's colour, then sets the matching icon and
	/// background.
	/// </summary>
	public void DesplayResult(eRoleCamp roleCamp, bool resultSwitch)
	{
		DesplayArrow(resultSwitch, roleCamp);
		if (resultSwitch)
		{
			DesplayResult(eAnswerState.Correct);
		}
		else
		{
			DesplayResult(eAnswerState.Wrong);
		}
	}

	/// <summary>
	/// Normal clears both icons and both arrows, restores the normal background and re-enables
	/// clicking.
	/// </summary>
	private void DesplayResult(eAnswerState answerState)
	{
		if (answerState == eAnswerState.Normal)
		{
			iconCorrect.SetActive(false);
			iconWrong.SetActive(false);
			SetArrowState(false, eRoleCamp.Our);
			SetArrowState(false, eRoleCamp.Enemy);
			SetBackground("Answer_Background_Normal");
			SetClickState(true);
		}
		else if (answerState == eAnswerState.Correct)
		{
			iconCorrect.SetActive(true);
			iconWrong.SetActive(false);
			SetBackground("Answer_Background_Correct");
		}
		else if (answerState == eAnswerState.Wrong)
		{
			iconCorrect.SetActive(false);
			iconWrong.SetActive(true);
			SetBackground("Answer_Background_Wrong");
		}
	}

	private void SetArrowState(bool stateSwitch, eRoleCamp roleCamp)
	{
		if (roleCamp == eRoleCamp.Our)
		{
			arrowLeft.SetActive(stateSwitch);
		}
		else
		{
			arrowRight.SetActive(stateSwitch);
		}
	}

	public void DesplayArrow(bool resultSwitch, eRoleCamp roleCamp)
	{
		string tName = "Answer_Arrow_Wrong";
		if (resultSwitch)
		{
			tName = "Answer_Arrow_Correct";
		}
		if (roleCamp == eRoleCamp.Our)
		{
			arrowLeft.SetActive(true);
			arrowLeft.GetComponent<tk2dSpriteIntegrationNativeAnimation>().SetSprite(tName, true);
		}
		else
		{
			arrowRight.SetActive(true);
			arrowRight.GetComponent<tk2dSpriteIntegrationNativeAnimation>().SetSprite(tName, true);
		}
	}

	public void DesplayBackground(bool resultSwitch)
	{
		string tName = "Answer_Background_Wrong";
		if (resultSwitch)
		{
			tName = "Answer_Background_Correct";
		}
		SetBackground(tName);
	}

	private void SetBackground(string backgroundName)
	{
		answerBackground.GetComponent<tk2dSpriteIntegrationNativeAnimation>().SetSprite(backgroundName, true);
	}

	/// <summary>
	/// In Watch matches the collider stays disabled whatever is requested, so answers cannot be
	/// clicked.
	/// </summary>
	public void SetClickState(bool stateSwitch)
	{
		if (BattleManager.Instance.GetMatchType() != eMatchType.Watch)
		{
			boxCollider.enabled = stateSwitch;
		}
		else
		{
			boxCollider.enabled = false;
		}
	}

	/// <summary>
	/// Only a positive score is shown. The popup's parent is activated, and
	/// AddScoreAnimationStateCallback hides it again when the "AddScore" clip completes.
	/// </summary>
	public void AddScore(int scoreValue)
	{
		if (scoreValue > 0)
		{
			textScore.transform.parent.gameObject.SetActive(true);
			textScore.transform.parent.gameObject.GetComponent<AnimationController>().Play("AddScore", AddScoreAnimationStateCallback, AddScoreAnimationEventCallback);
			textScore.text = scoreValue.ToString();
		}
	}

	private void AddScoreAnimationStateCallback(AnimationStateProperty stateProperty)
	{
		if (stateProperty.animationState == AnimationController.AnimationState.Complete)
		{
			textScore.transform.parent.gameObject.SetActive(false);
		}
	}

	private void AddScoreAnimationEventCallback(AnimationEventProperty eventProperty)
	{

	}

	/// <summary>
	/// Mirrors the answer text vertically by setting its y scale to -1. Recovery restores the unit
	/// scale.
	/// </summary>
	public void Flip()
	{
		textAnswer.transform.localScale = new Vector3(1, -1, 1);
	}

	public void Recovery()
	{
		textAnswer.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Besides restoring the normal state, this also hides any score popup left from the previous
	/// question.
	/// </summary>
	public void Reset()
	{
		DesplayResult(eAnswerState.Normal);
		textScore.transform.parent.gameObject.SetActive(false);
	}
}
