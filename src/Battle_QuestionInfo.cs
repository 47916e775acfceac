/*
 * Writes question text into an optional text field; with no field assigned the call does nothing.
 */
using UnityEngine;

/// <summary>
/// 对战题目信息脚本
/// </summary>
public class Battle_QuestionInfo : MonoBehaviour
{
	/// <summary>
	/// 题目文本
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textQuestion;

	public void SetQuestion( string questionContext )
	{
		if( textQuestion != null )
		{
			textQuestion.SetText( questionContext );
		}
	}
}
