/*
 * Plain serializable data for one battle question and its options.
 */
using UnityEngine;

[System.Serializable]
public class Battle_QuestionBean
{
	public string questionContext;

	public string[] answerContexts;

	public float countdownTime;

	public int correctAnswerIndex;

	public string questionAnnotation;
}
