/*
 * Shows the end-of-battle result from a Hashtable, then an optional reward panel, then optionally
 * returns to the lobby. Initial stores the table, hides everything and activates one lazily loaded
 * panel chosen by matchType or battleResult; it then initialises that panel and plays its sound
 * and appear animation. Each result panel's ReturnEvent calls back into ReturnEvent here, which
 * hides the result panels and either opens the reward panel or calls ReturnEventByReward directly.
 * ReturnEventByReward closes everything and, when "isJumpScene" is true, passes the level and
 * loads Scene_Lobby. All of these steps read the one stored table.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// 战斗结果管理
/// </summary>
public class Battle_ResultManager : MonoBehaviour
{
	/// <summary>
	/// 实例化
	/// </summary>
	public static Battle_ResultManager Instance;

	/// <summary>
	/// 结果遮罩
	/// </summary>
	[SerializeField]
	private GameObject resultMask;

	/// <summary>
	/// 失败根节点
	/// </summary>
	private GameObject failureObject;

	/// <summary>
	/// 胜利根节点
	/// </summary>
	private GameObject victoryObject;

	/// <summary>
	/// 平局根节点
	/// </summary>
	private GameObject tiedObject;
	
	/// <summary>
	/// 观战根节点
	/// </summary>
	private GameObject watchObject;
	
	/// <summary>
	/// 完成根节点
	/// </summary>
	private GameObject finishObject;

	/// <summary>
	/// 奖励根节点
	/// </summary>
	private GameObject rewardObject;
	
	/// <summary>
	/// 最佳成绩根节点
	/// </summary>
	private GameObject bestObject;

	/// <summary>
	/// 数据源
	/// </summary>
	private System.Collections.Hashtable dataTable;

	private void Awake()
	{
		// Result panels reach this manager through Instance to return; OnDestroy clears it.
		Instance = this;
	}

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="dataTable">数据源</param>
	public void Initial( System.Collections.Hashtable dataTable )
	{
		// Stored first because the private Initial reads "matchType" from this field. The entries
		// "score", "right", "wrong" and "battleResult" must be boxed ints, or the casts below
		// throw.
		this.dataTable = dataTable;

		//初始化战斗结果数据
		Initial( ( int ) dataTable["score"] , ( int ) dataTable["right"]  , ( int ) dataTable["wrong"] , ( int ) dataTable["battleResult"] );

		//判断比赛类型
		if( BattleManager.Instance.GetMatchType() == eMatchType.Playback ) 
		{
		}
		else if( BattleManager.Instance.GetMatchType() == eMatchType.Endless )
		{
			//获取课程管理
			if( CourseManager.Instance != null ) 
			{
				// Only endless matches open a course afterwards; playback and every other match
				// type do nothing more here.
				CourseManager.Instance.Open( CourseIdManager.Course_6 );
			}
		}
	}

	/// <summary>
	/// 初始化战斗结果数据
	/// </summary>
	/// <param name="totalScore">总分</param>
	/// <param name="correctCount">正确个数</param>
	/// <param name="wrongCount">错误个数</param>
	/// <param name="battleResult">战斗结果</param>
	private void Initial(int totalScore , int correctCount , int wrongCount , int battleResult )
	{
		// Reset hides panels left from an earlier call. A matchType of 4 takes precedence over
		// battleResult and shows the spectator panel. Otherwise 1 is victory, 0 failure, 2 tie
		// (which reuses the failure component and sound), 3 finish, and any other value shows no
		// panel.
		Reset();

		//判断是否观战
		if( dataTable.ContainsKey( "matchType" ) && ( int ) dataTable[ "matchType" ] == 4 ) 
		{
			//播放胜利音效
			SingletonManager<AudioManager>.Instance.Play( AudioContextManager.Battle_Victory );
			
			//设置观战根节点
			GetWatchObject().SetActive( true );

			//初始化观战根节点
			GetWatchObject().GetComponent<Battle_ResultByWatchManager>().Initial( dataTable );
			
			//播放动画
			GetWatchObject().GetComponent<Animation>().Play( "Appear" );
		}
		//判断是否胜利
		else if( battleResult == 1 )
		{
			//播放胜利音效
			SingletonManager<AudioManager>.Instance.Play( AudioContextManager.Battle_Victory );

			//设置胜利根节点
			GetVictoryObject().SetActive( true );
			
			//初始化胜利根节点
			GetVictoryObject().GetComponent<Battle_ResultByVictoryManager>().Initial( totalScore , correctCount  , wrongCount );
			
			//播放动画
			GetVictoryObject().GetComponent<Animator>().Play( "Battle_Result_Appear" , 0 , 0 );
		}
		//判断是否失败
		else if( battleResult == 0 ) 
		{
			//播放失败音效
			SingletonManager<AudioManager>.Instance.Play( AudioContextManager.Battle_Failure );

			//设置失败根节点
			GetFailureObject().SetActive( true );
			
			//初始化失败根节点
			GetFailureObject().GetComponent<Battle_ResultByFailureManager>().Initial( totalScore , correctCount  , wrongCount );
			
			//播放动画
			GetFailureObject().GetComponent<Animator>().Play( "Battle_Result_Appear" , 0 , 0 );
		}
		//判断是否平局
		else if( battleResult == 2 ) 
		{
			//播放失败音效
			SingletonManager<AudioManager>.Instance.Play( AudioContextManager.Battle_Failure );

			//设置平局根节点
			GetTiedObject().SetActive( true );
			
			//初始化平局根节点
			GetTiedObject().GetComponent<Battle_ResultByFailureManager>().Initial( totalScore , correctCount  , wrongCount );
			
			//播放动画
			GetTiedObject().GetComponent<Animator>().Play( "Battle_Result_Appear" , 0 , 0 );
		}
		//判断是否完成
		else if( battleResult == 3 ) 
		{
			//播放失败音效
			SingletonManager<AudioManager>.Instance.Play( AudioContextManager.Battle_Failure );

			//设置完成根节点
			GetFinishObject().SetActive( true );
			
			//初始化完成根节点
			GetFinishObject().GetComponent<Battle_ResultByFinishManager>().Initial( totalScore , correctCount  , wrongCount );
			
			//播放动画
			GetFinishObject().GetComponent<Animator>().Play( "Battle_Result_Finish_Appear" , 0 , 0 );
		}
	}

	/// <summary>
	/// 打开奖励
	/// </summary>
	public void OpenReward( System.Collections.Hashtable dataTable )
	{
		// This overload replaces the stored table, so ReturnEventByReward later reads
		// "isJumpScene" from the reward table.
		this.dataTable = dataTable;
		//设置奖励根节点
		GetRewardObject().SetActive( true );

		//初始化奖励根节点
		GetRewardObject().GetComponent<Battle_ResultByRewardManager>().Initial( dataTable );
		
		//播放动画
		GetRewardObject().GetComponent<Animation>().Play( "UI_Open" );
	}

	/// <summary>
	/// 打开奖励
	/// </summary>
	private void OpenReward()
	{
		//设置奖励根节点
		GetRewardObject().SetActive( true );
		
		//初始化奖励根节点
		GetRewardObject().GetComponent<Battle_ResultByRewardManager>().Initial( dataTable );
		
		//播放动画
		GetRewardObject().GetComponent<Animation>().Play( "UI_Open" );
	}

	/// <summary>
	/// 关闭奖励
	/// </summary>
	private void CloseReward()
	{
		//设置奖励根节点
		GetRewardObject().SetActive( false );
	}

	/// <summary>
	/// Creates the panel from its prefab on first use and caches it. Later calls reuse it while the
	/// object still exists, and Unity's null check makes a destroyed panel load again.
	/// </summary>
	private GameObject GetFailureObject()
	{
		if( failureObject == null ) 
		{
			//初始化失败根节点
			failureObject = ResourcesManager.Instance.GetObject( "Prefab/Battle/Result/FailureManager" );
			// SetParent keeps the world position by default, so scale and local position are reset
			// afterwards to place the panel at this object's origin at unit size.
			failureObject.transform.SetParent( transform );
			failureObject.transform.localScale = Vector3.one;
			failureObject.transform.localPosition = Vector3.zero;
		}
		
		return failureObject;
	}

	/// <summary>
	/// Same lazy load-and-cache pattern, for the victory prefab.
	/// </summary>
	private GameObject GetVictoryObject() 
	{
		if( victoryObject == null )
		{
			//初始化胜利根节点
			victoryObject = ResourcesManager.Instance.GetObject( "Prefab/Battle/Result/VictoryManager" );
			victoryObject.transform.SetParent( transform );
			victoryObject.transform.localScale = Vector3.one;
			victoryObject.transform.localPosition = Vector3.zero;
		}

		return victoryObject;
	}
	
	/// <summary>
	/// Same pattern, for the tie prefab.
	/// </summary>
	private GameObject GetTiedObject()
	{
		if( tiedObject == null ) 
		{
			//初始化平局根节点
			tiedObject = ResourcesManager.Instance.GetObject( "Prefab/Battle/Result/TiedManager" );
			tiedObject.transform.SetParent( transform );
			tiedObject.transform.localScale = Vector3.one;
			tiedObject.transform.localPosition = Vector3.zero;
		}
		
		return tiedObject;
	}
	
	/// <summary>
	/// Same pattern, for the spectator prefab.
	/// </summary>
	private GameObject GetWatchObject() 
	{
		if( watchObject == null )
		{
			//初始化观战根节点
			watchObject = ResourcesManager.Instance.GetObject( "Prefab/Battle/Result/WatchManager" );
			watchObject.transform.SetParent( transform );
			watchObject.transform.localScale = Vector3.one;
			watchObject.transform.localPosition = Vector3.zero;
		}
		
		return watchObject;
	}

	/// <summary>
	/// Same pattern, for the finish prefab.
	/// </summary>
	private GameObject GetFinishObject() 
	{
		if( finishObject == null )
		{
			//初始化完成根节点
			finishObject = ResourcesManager.Instance.GetObject( "Prefab/Battle/Result/FinishManager" );
			finishObject.transform.SetParent( transform );
			finishObject.transform.localScale = Vector3.one;
			finishObject.transform.localPosition = Vector3.zero;
		}
		
		return finishObject;
	}

	/// <summary>
	/// Same pattern, for the best-result prefab.
	/// </summary>
	private GameObject GetBestObject() 
	{
		if( bestObject == null )
		{
			//初始化最佳成绩根节点
			bestObject = ResourcesManager.Instance.GetObject( "Prefab/Battle/Result/BestResult" );
			bestObject.transform.SetParent( transform );
			bestObject.transform.localScale = Vector3.one;
			bestObject.transform.localPosition = Vector3.zero;
		}
		
		return bestObject;
	}

	/// <summary>
	/// 获取奖励对象
	/// </summary>
	/// <returns>奖励对象</returns>
	private GameObject GetRewardObject() 
	{
		// Same pattern, for the reward prefab. Both OpenReward overloads and CloseReward go
		// through it, so closing before any opening still loads the prefab.
		if( rewardObject == null )
		{
			//初始化奖励根节点
			rewardObject = ResourcesManager.Instance.GetObject( "Prefab/Battle/Result/RewardManager" );
			rewardObject.transform.SetParent( transform );
			rewardObject.transform.localScale = Vector3.one;
			rewardObject.transform.localPosition = Vector3.zero;
		}

		return rewardObject;
	}

	/// <summary>
	/// Each result panel's return handler calls this. It hides whichever result panel is active,
	/// the spectator panel included, then branches on "matchType" from the stored table.
	/// </summary>
	public void ReturnEvent()
	{
		//关闭界面
		if( failureObject != null && failureObject.activeSelf )
		{
			failureObject.SetActive( false );
		}
		//关闭界面
		if( victoryObject != null && victoryObject.activeSelf )
		{
			victoryObject.SetActive( false );
		}
		//关闭界面
		if( tiedObject != null && tiedObject.activeSelf )
		{
			tiedObject.SetActive( false );
		}
		//关闭界面
		if( watchObject != null && watchObject.activeSelf )
		{
			watchObject.SetActive( false );
		}
		//关闭界面
		if( finishObject != null && finishObject.activeSelf )
		{
			finishObject.SetActive( false );
		}
	
		// Every type except 2 and 4 goes through the reward panel; those two finish immediately.
		// A table without a "matchType" key finishes immediately too, as the reward panel reads it.
		if( dataTable.ContainsKey( "matchType" ) && ( int ) dataTable [ "matchType" ] != 2 && ( int ) dataTable [ "matchType" ] != 4 ) 
		{
			// The private overload reuses the table stored by Initial or by the last public
			// OpenReward call.
			OpenReward();
		}
		else
		{
			// Types 2 and 4, and a table without a type, skip the reward panel.
			ReturnEventByReward();
		}
	}

	/// <summary>
	/// Hides the reward and result panels but not the spectator panel, which ReturnEvent hides
	/// before calling here. The level is passed and the lobby loaded only when "isJumpScene" holds
	/// a boxed true.
	/// </summary>
	public void ReturnEventByReward() 
	{
		//关闭界面
		CloseReward();

		//关闭界面
		if( failureObject != null && failureObject.activeSelf )
		{
			failureObject.SetActive( false );
		}
		//关闭界面
		if( victoryObject != null && victoryObject.activeSelf )
		{
			victoryObject.SetActive( false );
		}
		//关闭界面
		if( tiedObject != null && tiedObject.activeSelf )
		{
			tiedObject.SetActive( false );
		}
		//关闭界面
		if( finishObject != null && finishObject.activeSelf )
		{
			finishObject.SetActive( false );
		}

		//功能是否跳转
		if( dataTable.ContainsKey( "isJumpScene" ) && ( bool ) dataTable [ "isJumpScene" ] ) 
		{
			//过关
			BattleManager.Instance.PassLevel();
			// Without an "isJumpScene" key the current scene stays loaded with all panels hidden.
			SceneManager.LoadScene( "Scene_Lobby" );
		}
	}

	/// <summary>
	/// Hides the mask and every panel already created, reward included; panels never requested are
	/// left uncreated.
	/// </summary>
	public void Reset() 
	{
		if( resultMask != null ) 
		{
			resultMask.SetActive( false );
		}
		
		if( failureObject != null ) 
		{
			failureObject.SetActive( false );
		}
		
		if( victoryObject != null ) 
		{
			victoryObject.SetActive( false );
		}
		
		if( tiedObject != null ) 
		{
			tiedObject.SetActive( false );
		}
		
		if( watchObject != null ) 
		{
			watchObject.SetActive( false );
		}
		
		if( finishObject != null ) 
		{
			finishObject.SetActive( false );
		}
		
		if( rewardObject != null ) 
		{
			rewardObject.SetActive( false );
		}
	}

	private void OnDestroy() 
	{
		// Clears the static reference so later lookups see null instead of a destroyed manager.
		Instance = null;
	}
}
