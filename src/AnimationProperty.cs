using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 播放同一物体上Animation的片段，reverseSwitch为true时倒放，片段结束后执行回调
/// </summary>
[RequireComponent(typeof(Animation))]
public class AnimationProperty : MonoBehaviour {

	private Animation propertyAnimation;

	/// <summary>
	/// 播放动画
	/// </summary>
	/// <param name="clipName">片段名称</param>
	/// <param name="reverseSwitch">是否倒放</param>
	/// <param name="callBack">结束回调（可为空）</param>
	public void Play (string clipName, bool reverseSwitch, Action callBack) {
		if (propertyAnimation == null) {
			propertyAnimation = GetComponent<Animation> ();
		}
		AnimationState state = propertyAnimation [clipName];
		state.speed = reverseSwitch ? -1f : 1f;
		state.time = reverseSwitch ? state.length : 0f;
		propertyAnimation.Play (clipName);
		StartCoroutine (WaitForEnd (state.length, callBack));
	}

	private IEnumerator WaitForEnd (float length, Action callBack) {
		yield return new WaitForSeconds (length);
		if (callBack != null) {
			callBack ();
		}
	}
}
