using UnityEngine;

/// <summary>
/// 对战道具特效
/// </summary>
public class Battle_PropProperty : MonoBehaviour
{
	/// <summary>
	/// 动画控制器
	/// </summary>
	[SerializeField]
	private SpineAnimationController animationController;

	/// <summary>
	/// 时间文本
	/// </summary>
	[SerializeField]
	private tk2dTextMesh textTime;

	/// <summary>
	/// 时间动画
	/// </summary>
	[SerializeField]
	private Animator timeAnimator;
	
	/// <summary>
	/// 时间根节点
	/// </summary>
	[SerializeField]
	private GameObject timeParent;

	/// <summary>
	/// 播放动画
	/// </summary>
	public void PlayAnimation( string animationName ) 
	{
		//设置时间节点
		if( timeParent != null ) 
		{
			// Hides any time popup left over from an earlier ReduceTime before the new animation
			// plays.
			timeParent.SetActive( false );
		}

		animationController.Play( animationName );
	}

	/// <summary>
	/// 减少时间
	/// </summary>
	public void ReduceTime( int timeValue )
	{
		timeParent.SetActive( true );
		// Shows the time as a negative, e.g. 5 becomes "-5"; replaying from time 0 restarts the
		// popup on repeated calls.
		textTime.text = "-" + timeValue;
		timeAnimator.Play( "AddScore" , 0 , 0 );
	}

	/// <summary>
	/// 时间动画完成
	/// </summary>
	private void AnimationByAddScoreFinish() 
	{
		//设置时间节点
		timeParent.SetActive( false );
	}
}
