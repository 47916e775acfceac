using UnityEngine;

/// <summary>
/// 战斗结果-胜利
/// </summary>
public class Battle_ResultByVictoryManager : MonoBehaviour
{
	/// <summary>
	/// 分数文本
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textScore;

	/// <summary>
	/// 正确个数文本
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textCorrect;

	/// <summary>
	/// 错误个数文本
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textWrong;

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="totalScore">总分</param>
	/// <param name="correctCount">正确个数</param>
	/// <param name="wrongCount">错误个数</param>
	public void Initial( int totalScore , int correctCount , int wrongCount ) 
	{
		//设置分数
		textScore.SetText( totalScore.ToString () );
		//设置正确个数
		textCorrect.SetText( correctCount.ToString () );
		//设置错误个数
		textWrong.SetText( wrongCount.ToString () );
	}

	/// <summary>
	/// 回到大厅
	/// </summary>
	private void ReturnEvent() 
	{
		// The result manager closes every panel, not just this one, before it opens rewards or
		// exits.
		Battle_ResultManager.Instance.ReturnEvent();
	}
}
