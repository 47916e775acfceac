/*
 * Lays out one answer-review entry from the top down (number, question, correct answer,
 * explanation), placing each text below the previous one and sizing the background to fit.
 * GetHeight reports that size to callers.
 */
using UnityEngine;

/// <summary>
/// 战斗结果奖励-解析项
/// </summary>
public class Battle_ResultByRewardAnalysisItem : MonoBehaviour
{
	/// <summary>
	/// 索引
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textIndex;
	
	/// <summary>
	/// 题目
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textQuestion;
	
	/// <summary>
	/// 答案
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textAnswer;
	
	/// <summary>
	/// 解析
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textAnalysis;
	
	/// <summary>
	/// 背景
	/// </summary>
	[SerializeField]
	private tk2dSlicedSprite itemBackground;

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="questionBean">题目数据</param>
	public void Initial( int questionIndex , Battle_QuestionBean questionBean , bool answerCorrectSwitch ) 
	{
		float coordinateY = 0f;
		
		// questionHeight sums a fixed 16 for the number line plus the measured question, answer
		// and explanation heights, and offsetHeight adds the gaps 13 + 35 + 35 = 83. Text heights
		// of 40, 20 and 60 give a background of 16 + 120 + 83 = 219.
		float questionHeight = 0f;
		float offsetHeight = 0f;
		
		// Layout starts at y -16 and moves down by each text's height plus its gap.
		coordinateY = -16f;
		
		//设置索引
		textIndex.SetText( "第" + questionIndex + "题");
		// The number label takes one colour for a correct answer and another for a wrong one.
		if( answerCorrectSwitch ) 
		{
			textIndex.SetColor( new Color ( 39f / 255f , 0.53271025f , 43f / 255f ) );
		} 
		else
		{
			textIndex.SetColor( new Color ( 156f / 255f , 57f / 255f , 57f / 255f ) );
		}

		//设置坐标
		textIndex.transform.localPosition = new Vector2( textIndex.transform.localPosition.x , coordinateY );
		//计算高度
		questionHeight += 32 / 2;
		//计算坐标
		coordinateY -= textIndex.GetHeight() + 13;

		//设置题目
		textQuestion.SetText( questionBean.questionContext );
		//设置坐标
		textQuestion.transform.localPosition = new Vector2( textQuestion.transform.localPosition.x , coordinateY );
		//计算高度
		questionHeight += textQuestion.GetHeight();
		offsetHeight += 13;
		//计算坐标
		coordinateY -= textQuestion.GetHeight() + 35;

		//设置正确答案
		textAnswer.SetText( "正确答案：" + questionBean.answerContexts[questionBean.correctAnswerIndex] );
		//设置坐标
		textAnswer.transform.localPosition = new Vector2( textAnswer.transform.localPosition.x , coordinateY );
		//计算高度
		questionHeight += textAnswer.GetHeight();
		offsetHeight += 35;
		//计算坐标
		coordinateY -= textAnswer.GetHeight() + 35;

		//设置文本解析
		textAnalysis.SetText( questionBean.questionAnnotation );
		//设置坐标
		textAnalysis.transform.localPosition = new Vector2( textAnalysis.transform.localPosition.x , coordinateY );
		//计算高度
		questionHeight += textAnalysis.GetHeight();
		offsetHeight += 35;

		//设置尺寸
		itemBackground.dimensions = new Vector2( itemBackground.dimensions.x , questionHeight + offsetHeight );
	}

	/// <summary>
	/// 获取高度
	/// </summary>
	/// <returns>高度</returns>
	public float GetHeight() 
	{
		// A fixed 100 is added to the background height, so a 219-high background reports 319.
		return itemBackground.dimensions.y + 100f;
	}
}
