/*
 * Serializable plain holder of one question's fields; its array and strings stay null until
 * assigned or deserialized.
 */
using UnityEngine;

[System.Serializable]
public class QuestionBean {

	public string questionType;
	
	public string questionContext;
	
	public string[] answerContexts;
	
	public int countdownTime;
	
	public int correctAnswerIndex;
	
	public string questionAnnotation;

	public int questionLevel;
	
}
