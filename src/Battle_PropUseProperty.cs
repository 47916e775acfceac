/*
 * Plays a one-shot Spine effect chosen by camp, then resets the controller and hides its own
 * object once that clip ends.
 */
using UnityEngine;

/// <summary>
/// 对战使用道具特效
/// </summary>
public class Battle_PropUseProperty : MonoBehaviour
{
	/// <summary>
	/// 动画控制器
	/// </summary>
	[SerializeField]
	private SpineAnimationController animationController;

	/// <summary>
	/// 动画名称
	/// </summary>
	private string animationName;

	/// <summary>
	/// 播放
	/// </summary>
	public void Play( eRoleCamp roleCamp )
	{
		// Only eRoleCamp.Our plays "Play"; every other camp plays "Play2".
		if( roleCamp == eRoleCamp.Our )
		{
			animationName = "Play";
		}
		else
		{
			animationName = "Play2";
		}
		// The clip name is kept in a field so AnimationFinish can ignore end callbacks from any
		// other clip.
		animationController.Play( animationName , AnimationFinish , null );
	}

	/// <summary>
	/// 动画完成监听
	/// </summary>
	private void AnimationFinish( SpineAnimationStateProperty stateCallback )
	{
		if( stateCallback.animationName.Equals( animationName ) && stateCallback.animationState == SpineAnimationController.AnimationState.End )
		{
			animationController.ResetAnimationPropertys();
			gameObject.SetActive( false );
		}
	}
}
