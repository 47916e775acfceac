using UnityEngine;
using System.Collections.Generic;

// 进度条
public class Battle_ResultByRewardProgress : MonoBehaviour {
	
	// 经验进度条
	[SerializeField]
	private tk2dUIProgressBar experienceProgress;

	/// <summary>
	/// While this is on, UpdateExperience keeps moving the bar.
	/// </summary>
	private bool experienceAnimationSwitch;
	/// <summary>
	/// This counts the full bar wraps, meaning level-ups, still to play before the bar heads for
	/// experienceTarget.
	/// </summary>
	private int experienceAnimationCount;

	/// <summary>
	/// This is the fraction of the final level's bar where the animation stops.
	/// </summary>
	private float experienceTarget;

	// 增量
	private float experienceIncrement = 0.01f;
	// 时间
	private float experienceIncrementTime = 0.005f;

	[SerializeField]
	private tk2dDynamicText textExperience;

	/// <summary>
	/// 根据角色 初始化
	/// </summary>
	/// <param name="roleId">Role identifier.</param>
	/// <param name="currentLevel">Current level.</param>
	/// <param name="currentExperience">Current experience.</param>
	/// <param name="addExperience">Add experience.</param>
	public void InitialByRole(string roleId, int currentLevel, int currentExperience, int addExperience) {
		List<ExperienceBean> experiences = LocalData_RoleExperienceManager.GetRoleExperience (roleId);
		Initial (currentLevel, currentExperience, addExperience, experiences);
	}

	/// <summary>
	/// 根据题型 初始化
	/// </summary>
	/// <param name="questionTypeId">Question type identifier.</param>
	/// <param name="currentLevel">Current level.</param>
	/// <param name="currentExperience">Current experience.</param>
	/// <param name="addExperience">Add experience.</param>
	public void InitialByQuestionType(string questionTypeId, int currentLevel, int currentExperience, int addExperience) {
		List<ExperienceBean> experiences = LocalData_QuestionTypeExperienceManager.GetQuestionTypeExperience (questionTypeId);
		Initial (currentLevel, currentExperience, addExperience, experiences);
	}

	private void Initial(int currentLevel, int currentExperience, int addExperience, List<ExperienceBean> experiences) {

		// Any earlier animation is stopped so that two repeating invokes never drive the bar at
		// once.
		CancelInvoke ("UpdateExperience");
		experienceAnimationCount = 0;

		textExperience.SetText ("+" + addExperience);

		float currentValue = 0f;
		int addExperienceMax = currentExperience + addExperience;

		bool isInitial = true;

		float experienceCompletion = 0;

		for (int i = 0; i < experiences.Count; i++) {
			if (experiences [i].level == currentLevel) {
				// This is the starting fill of the bar. For example, 30 experience out of a level
				// cost of 120 starts the bar at 0.25.
				currentValue = currentExperience / (experiences [i].experienceValue * 1f);
			}
			if (isInitial) {
				// The current and added experience is taken away level by level from the current
				// level upward. If 150 is added to 0 with costs of 100 then 200, there is one wrap
				// and the bar stops at 50/200 = 0.25. The levels must be listed in ascending order.
				if (experiences [i].level >= currentLevel && addExperienceMax - experiences [i].experienceValue >= 0) {
					addExperienceMax -= experiences [i].experienceValue;
					experienceAnimationCount++;
				} else {
					isInitial = false;
					experienceCompletion = addExperienceMax / (experiences [i].experienceValue * 1f);
				}
			}
		}

		experienceProgress.Value = currentValue;
		experienceTarget = experienceCompletion;
		experienceAnimationSwitch = true;

		// The bar moves 0.01 every 0.005 s, so a full bar takes about half a second.
		InvokeRepeating ("UpdateExperience", experienceIncrementTime, experienceIncrementTime);
	}

	private void UpdateExperience() {
		if (experienceAnimationSwitch) {

			experienceProgress.Value += experienceIncrement;

			if (experienceAnimationCount > 0) {
				// The wrap only happens when the value compares exactly equal to 1, which relies
				// on the progress bar clamping its value at 1.
				if (experienceProgress.Value == 1) {
					experienceProgress.Value = 0;
					experienceAnimationCount--;
				}
			} else {
				if (experienceProgress.Value >= experienceTarget) {
					experienceAnimationSwitch = false;
				}
			}

		}
	}

	public GameObject GetContext() {
		return this.gameObject;
	}

}
