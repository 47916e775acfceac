using UnityEngine;
using System;

/// <summary>
/// 对战角色基本信息脚本
/// </summary>
public class Battle_RoleInfo : MonoBehaviour
{
	/// <summary>
	/// 角色Id
	/// </summary>
	private string roleId;

	/// <summary>
	/// 角色昵称
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textNickname;

	/// <summary>
	/// 角色称号
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textTitle;

	/// <summary>
	/// 当前得分
	/// </summary>
	[SerializeField]
	private tk2dDynamicText textScore;

	/// <summary>
	/// 角色骨骼根节点
	/// </summary>
	[SerializeField]
	private Transform spineParent;

	/// <summary>
	/// 角色桌子
	/// </summary>
	[SerializeField]
	private tk2dSpriteIntegrationNativeAnimation roleTable;

	/// <summary>
	/// 角色实体
	/// </summary>
	private GameObject roleSpine;

	/// <summary>
	/// 角色动画控制器
	/// </summary>
	private SpineAnimationController animationController;

	/// <summary>
	/// 角色当前得分
	/// </summary>
	private int currentScore;

	/// <summary>
	/// 角色得分显示文本
	/// </summary>
	private string tempScore;

	/// <summary>
	/// 角色初始化
	/// </summary>
	public void Initial()
	{
		// Clears the id and the stored score only; the score text and any spawned skeleton stay as
		// they are until SetScore or RemoveSpine is called.
		roleId = string.Empty;
		currentScore = 0;
	}

	/// <summary>
	/// 设置角色Id
	/// </summary>
	/// <param name="roleId">角色Id</param>
	public void SetRoleId(string roleId)
	{
		this.roleId = roleId;
	}

	/// <summary>
	/// 获取角色Id
	/// </summary>
	/// <returns>角色Id</returns>
	public string GetRoleId()
	{
		return roleId;
	}

	/// <summary>
	/// 设置昵称
	/// </summary>
	/// <param name="nameValue">昵称</param>
	public void SetName(string nameValue)
	{
		// A null or empty name leaves the previous nickname on screen rather than blanking it.
		if( textNickname != null && !string.IsNullOrEmpty( nameValue ) ) 
		{
			// Names longer than five characters are cut to five and given "...", so "Abcdefg"
			// shows as "Abcde...".
			if( nameValue.Length > 5 ) 
			{
				nameValue = nameValue.Substring( 0 , 5 ) + "...";
			}

			textNickname.SetText( nameValue );
		}
	}

	/// <summary>
	/// 设置称号
	/// </summary>
	/// <param name="titleValue">称号</param>
	public void SetTitle(string titleValue)
	{
		if( textTitle != null ) 
		{
			textTitle.SetText( titleValue );
		}
	}

	/// <summary>
	/// 设置角色骨骼
	/// </summary>
	/// <param name="spineName">骨骼名称</param>
	/// <param name="roleCamp">角色阵营</param>
	public void SetSpine( string spineName , string spineClothe , eRoleCamp roleCamp , eMatchType matchType ) 
	{
		//判断当前骨骼实体
		if( roleSpine != null ) 
		{
			//销毁当前骨骼实体
			UnityEngine.Object.Destroy( roleSpine );
		}
		//生成骨骼实体
		roleSpine = ResourcesManager.Instance.GetObject( "Prefab/Public/Spine/Role/" + spineName + "/" + spineClothe );
		//初始化骨骼动画控制器
		animationController = roleSpine .GetComponent<SpineAnimationController>();
		//设置骨骼父节点
		roleSpine.transform.parent = spineParent;
		// Scale, position, layer and shadow placement come from per-skeleton data for this match
		// type; the camp mirroring below is applied on top of these values.
		RolePositionBean rolePositionBean = LocalData_RoleInfoManager.GetRolePosition( spineName , matchType );
		//设置骨骼比例
		roleSpine.transform.localScale = rolePositionBean.roleScale;
		//设置骨骼位置
		roleSpine.transform.localPosition = rolePositionBean.rolePosition;
		//设置骨骼层级
		roleSpine.GetComponent<RoleInfo> ().GetSpineIntegrationNativeAnimation().textLayer = rolePositionBean.roleLayer;
		//设置骨骼阴影比例
		roleSpine.GetComponent<RoleInfo> ().GetRoleShdow().transform.localScale = rolePositionBean.shadowScale;
		//设置骨骼阴影位置
		roleSpine.GetComponent<RoleInfo> ().GetRoleShdow().transform.localPosition = rolePositionBean.shadowPosition;
		// Our camp keeps the data values as they are; the other camp negates x of both scale and
		// position, mirroring the character to the opposite side.
		if( roleCamp == eRoleCamp.Our )
		{
			//设置骨骼反向
			roleSpine.transform.localScale = new Vector3( roleSpine.transform.localScale.x , roleSpine.transform.localScale.y , roleSpine.transform.localScale.z );
			//设置骨骼位置
			roleSpine.transform.localPosition = new Vector3( roleSpine.transform.localPosition.x , roleSpine.transform.localPosition.y , roleSpine.transform.localPosition.z );
		}
		else
		{
			//设置骨骼反向
			roleSpine.transform.localScale = new Vector3( -roleSpine.transform.localScale.x , roleSpine.transform.localScale.y , roleSpine.transform.localScale.z );
			//设置骨骼位置
			roleSpine.transform.localPosition = new Vector3( -roleSpine.transform.localPosition.x , roleSpine.transform.localPosition.y , roleSpine.transform.localPosition.z );
		}
	}

	/// <summary>
	/// Assumes a skeleton has already been spawned by SetSpine; roleSpine is null before that and
	/// throws here.
	/// </summary>
	public void SetSpineLayer( int targetLayer ) 
	{
		roleSpine.GetComponent<tk2dSpineIntegrationNativeAnimation>().textLayer = targetLayer;
	}

	/// <summary>
	/// 移除角色骨骼
	/// </summary>
	public void RemoveSpine()
	{
		//判断当前骨骼实体
		if( roleSpine != null ) 
		{
			//销毁当前骨骼实体
			UnityEngine.Object.Destroy( roleSpine );
		}
	}

	/// <summary>
	/// 添加得分
	/// </summary>
	/// <param name="scoreValue">得分值</param>
	public void AddScore( int scoreValue ) 
	{
		//增加得分
		currentScore += scoreValue;

		// Routes through SetScore so the padded display text is rebuilt from the new total.
		SetScore( currentScore );
	}

	/// <summary>
	/// 设置得分
	/// </summary>
	/// <param name="scoreValue">得分时</param>
	public void SetScore( int scoreValue ) 
	{
		currentScore = scoreValue;

		// Pads the score to eight digits; the padding zeros get a translucent color tag and the
		// real digits an opaque one. For 1234: four faint zeros, then 1234.
		int offsetValue = 8 - scoreValue.ToString().Length;
		tempScore = string.Empty;
		// A score of eight or more digits gets no padding, and the loop below does not run for a
		// negative offset.
		if( offsetValue > 0 ) 
		{
			tempScore = tempScore + "[BED06170]";
		}
		for( int i = 0 ; i < offsetValue ; i ++ ) 
		{
			tempScore = tempScore + "0";
		}
		tempScore = tempScore + "[BED061FF]";
		tempScore = tempScore + scoreValue;

		textScore.SetText( tempScore );
	}

	/// <summary>
	/// 设置得分状态
	/// </summary>
	/// <param name="stateSwitch">状态</param>
	public void SetScoreState( bool stateSwitch ) 
	{
		// Resets the alpha animation after toggling it so it starts fresh instead of resuming
		// mid-fade.
		textScore.GetComponent<tk2dDynamicTextIntegrationAnimationByAlpha>().enabled = stateSwitch;
		textScore.GetComponent<tk2dDynamicTextIntegrationAnimationByAlpha>().Reset();
	}

	/// <summary>
	/// 获取得分
	/// </summary>
	/// <returns>得分</returns>
	public int GetScore() 
	{
		return currentScore;
	}

	/// <summary>
	/// 播放动画
	/// </summary>
	/// <param name="roleAnimation">动画枚举</param>
	/// <param name="loopSwitch">动画是否循环</param>
	public void PlayAnimation( eRoleAnimation roleAnimation , bool loopSwitch )
	{
		//判断骨骼动画控制器
		if( animationController != null ) 
		{
			//播放动画
			animationController.Play( roleAnimation.ToString(), loopSwitch, true,AnimationState ,AnimationEvent);
		}
	}

	/// <summary>
	/// 动画状态回调
	/// </summary>
	/// <param name="stateCallback">状态回调</param>
	private void AnimationState( SpineAnimationStateProperty stateCallback )
	{
		// Correct and Wrong are one-shot reactions; on completion the character returns to a
		// looping Standby. Other animations end without a follow-up.
		if( stateCallback.animationState == SpineAnimationController.AnimationState.Complete ) 
		{
			if( stateCallback.animationName.Equals( eRoleAnimation.Correct.ToString() ) ) 
			{
				PlayAnimation( eRoleAnimation.Standby , true );
			}
			else if( stateCallback.animationName.Equals( eRoleAnimation.Wrong.ToString() ) ) 
			{
				PlayAnimation( eRoleAnimation.Standby , true );
			}
		}
	}

	/// <summary>
	/// 动画事件回调
	/// </summary>
	/// <param name="eventCallback">事件回调</param>
	private void AnimationEvent( SpineAnimationEventProperty eventCallback )
	{

	}

	/// <summary>
	/// 答题反馈动画完成
	/// </summary>
	/// <param name="dataTable">数据源</param>
	private void AnimationByResultFinish( System.Collections.Hashtable dataTable ) 
	{
		//判断动画状态
		if( dataTable [ "animatorState" ].Equals( "End" ) ) 
		{
		}
	}

	/// <summary>
	/// 强制更新
	/// </summary>
	public void ForceBuild() 
	{
		// All three text fields must be assigned; unlike SetName and SetTitle, there is no null
		// check here.
		textNickname.ForceUpdate();
		textTitle.ForceUpdate();
		textScore.ForceUpdate();
	}

	/// <summary>
	/// 获取角色动画控制器
	/// </summary>
	/// <returns>角色动画控制器</returns>
	public SpineAnimationController GetAnimationController() 
	{
		return animationController;
	}

	/// <summary>
	/// 设置桌子层级
	/// </summary>
	/// <param name="targetLayer">目标层级</param>
	public void SetRoleTableLayer( int targetLayer )
	{
		if( roleTable != null ) 
		{
			roleTable.SetLayer( targetLayer );
		}
	}
}
