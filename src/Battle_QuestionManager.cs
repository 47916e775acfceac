/*
 * Singleton that shows the question number and text, and can turn the question text upside down
 * and restore it. Awake stores the text's starting scale and position, and both Flip and Recovery
 * work from those values.
 */
using UnityEngine;

/// <summary>
/// 对战题目管理脚本
/// </summary>
public class Battle_QuestionManager : MonoBehaviour
{
	/// <summary>
	/// 实例化
	/// </summary>
	public static Battle_QuestionManager Instance;

	/// <summary>
	/// 题目序号文本
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textQuestionIndex;

	/// <summary>
	/// 题目文本
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textQuestion;

	/// <summary>
	/// 初始比例
	/// </summary>
	private Vector3 textQuestionInitialScale;

	/// <summary>
	/// 初始位置
	/// </summary>
	private Vector3 textQuestionInitialPosition;

	private void Awake()
	{
		Instance = this;

		textQuestionInitialScale = textQuestion.transform.localScale;
		textQuestionInitialPosition = textQuestion.transform.localPosition;
	}

	/// <summary>
	/// 设置题目
	/// </summary>
	/// <param name="questionContext">题目数据</param>
	public void SetQuestion( int questionIndex , string questionContext , int questionCount )
	{
		// A count of -1 means no known total, so the number is always shown. Otherwise an index at
		// or past the count, such as 10 of 10, is labelled as the last question.
		if( questionCount != -1 && questionIndex >= questionCount ) 
		{
			if( textQuestionIndex != null ) 
			{
				textQuestionIndex.SetText( "最后一题" );
			}
		}
		else
		{
			if( textQuestionIndex != null ) 
			{
				textQuestionIndex.SetText( "第" + questionIndex + "题" );
			}
		}
		textQuestion.SetText( questionContext );
	}

	public void Flip() 
	{
		// Negating the y scale mirrors the text vertically. Its y is then set to fontSize ×
		// lineSpacing × |lines − 4|, so four lines sit at y 0 and two lines shift by two line
		// heights.
		textQuestion.transform.localScale = new Vector3( textQuestionInitialScale.x , - textQuestionInitialScale.y , textQuestionInitialScale.z );
		float offsetHeight = textQuestion.textProperty.fontSize * textQuestion.textProperty.lineSpacing * Mathf.Abs( textQuestion.GetLineCount() - 4 );
		textQuestion.transform.localPosition = new Vector3( textQuestionInitialPosition.x , offsetHeight , textQuestionInitialPosition.z );
	}

	public void Recovery()
	{
		textQuestion.transform.localScale = textQuestionInitialScale;
		textQuestion.transform.localPosition = textQuestionInitialPosition;
	}

	private void OnDestroy() 
	{
		Instance = null;
	}
}
