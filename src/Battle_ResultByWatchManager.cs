/*
 * Fills the spectator result panel for both sides from a Hashtable: five string entries per side
 * (nickname, accuracy, average, fastest and total time), plus an int battleResult that picks the
 * result sprites. Its return handler clears the video manager when one exists, then hands control
 * back to Battle_ResultManager.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 战斗结果-观战
/// </summary>
public class Battle_ResultByWatchManager : MonoBehaviour
{
	/// <summary>
	/// 我方
	/// </summary>
	[SerializeField]
	private tk2dSpriteIntegrationNativeAnimation[] battleResultByOur;
	
	/// <summary>
	/// 我方昵称
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textNicknameByOur;

	/// <summary>
	/// 我方正确率
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textCorrectProbabilityByOur;
	
	/// <summary>
	/// 我方平均用时
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textAverageTimeByOur;
	
	/// <summary>
	/// 我方最快用时
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textShortestTimeByOur;
	
	/// <summary>
	/// 我方总用时
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textTotalTimeByOur;

	/// <summary>
	/// 敌方
	/// </summary>
	[SerializeField]
	private tk2dSpriteIntegrationNativeAnimation[] battleResultByEnemy;
	
	/// <summary>
	/// 敌方昵称
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textNicknameByEnemy;
	
	/// <summary>
	/// 敌方正确率
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textCorrectProbabilityByEnemy;
	
	/// <summary>
	/// 敌方平均用时
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textAverageTimeByEnemy;
	
	/// <summary>
	/// 敌方最快用时
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textShortestTimeByEnemy;
	
	/// <summary>
	/// 敌方总用时
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textTotalTimeByEnemy;

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="dataTable">数据源</param>
	public void Initial( System.Collections.Hashtable dataTable ) 
	{
		//设置昵称
		textNicknameByOur.SetText( ( string ) dataTable[ "nicknameByOur"] );
		//设置正确率
		textCorrectProbabilityByOur.SetText( ( string ) dataTable[ "correctProbabilityByOur" ] );
		//设置平均用时
		textAverageTimeByOur.SetText( ( string ) dataTable[ "averageTimeByOur"] );
		//设置最快用时
		textShortestTimeByOur.SetText( ( string ) dataTable[ "shortestTimeByOur"] );
		//设置总用时
		textTotalTimeByOur.SetText( ( string ) dataTable[ "totalTimeByOur"] );
		
		//设置昵称
		textNicknameByEnemy.SetText( (string) dataTable [ "nicknameByEnemy" ] );
		//设置正确率
		textCorrectProbabilityByEnemy.SetText( ( string ) dataTable [ "correctProbabilityByEnemy" ] );
		//设置平均用时
		textAverageTimeByEnemy.SetText( ( string ) dataTable [ "averageTimeByEnemy" ] );
		//设置最快用时
		textShortestTimeByEnemy.SetText( ( string ) dataTable [ "shortestTimeByEnemy" ] );
		//设置总用时
		textTotalTimeByEnemy.SetText( ( string ) dataTable [ "totalTimeByEnemy" ] );

		// battleResult must be stored as a boxed int; a missing key gives null and the unboxing
		// cast throws. A value of 1 shows victory art for our side and failure art for the enemy,
		// 0 the reverse, and 2 tie art for both; any other value leaves the sprites untouched.
		int battleResult = ( int ) dataTable [ "battleResult" ];
		if( battleResult == 1 ) 
		{
			//设置结果
			battleResultByOur[0].SetSprite( "Text_Victory_1" );
			// Each side's result is drawn with two sprites, so both arrays need at least two
			// entries.
			battleResultByOur[1].SetSprite( "Text_Victory_2" );
			battleResultByEnemy[0].SetSprite( "Text_Failure_1" );
			battleResultByEnemy[1].SetSprite( "Text_Failure_2" );
		}
		else if( battleResult == 0 ) 
		{
			//设置结果
			battleResultByOur[0].SetSprite( "Text_Failure_1" );
			battleResultByOur[1].SetSprite( "Text_Failure_2" );
			battleResultByEnemy[0].SetSprite( "Text_Victory_1" );
			battleResultByEnemy[1].SetSprite( "Text_Victory_2" );
		}
		else if( battleResult == 2 ) 
		{
			//设置结果
			battleResultByOur[0].SetSprite( "Text_Tied_1" );
			// A tie shows the same pair of tie sprites on both sides.
			battleResultByOur[1].SetSprite( "Text_Tied_2" );
			battleResultByEnemy[0].SetSprite( "Text_Tied_1" );
			battleResultByEnemy[1].SetSprite( "Text_Tied_2" );
		}
	}
	
	/// <summary>
	/// 回到大厅
	/// </summary>
	private void ReturnEvent() 
	{
		//销毁视频
		if( VideoManager.Instance != null ) 
		{
			// Runs only when a video manager instance exists, so the panel can still return
			// without one.
			VideoManager.Instance.Clear(); 
		}

		// Battle_ResultManager shows this panel for matchType 4, so its ReturnEvent hides it and
		// skips the reward panel.
		Battle_ResultManager.Instance.ReturnEvent();
	}
}
