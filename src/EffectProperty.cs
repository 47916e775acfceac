/*
 * Plays a named animation on this object's legacy Animation and, when present, on its
 * SpineAnimationController. On each enable it fills missing references from the same GameObject.
 * It then either plays once (loop mode) or starts a self-rescheduling Invoke chain that replays
 * the clip after a random pause between minTime and maxTime; with 3 and 5 the clip replays every 3
 * to 5 seconds. OnDisable cancels the pending call, so re-enabling starts a fresh chain rather
 * than a second one.
 */
using UnityEngine;

public class EffectProperty : MonoBehaviour {

	[SerializeField]
	private Animation currentAnimation;

	[SerializeField]
	private SpineAnimationController animationController;

	[SerializeField]
	private bool initialPlaySwitch;

	[SerializeField]
	private string animationName = "Standby";
	[SerializeField]
	private bool loopSwitch;

	[SerializeField]
	private float minTime = 3;

	[SerializeField]
	private float maxTime = 5;

	private void OnEnable () {
		Initial ();
	}

	private void Initial () {
		if (currentAnimation == null && GetComponent<Animation>() != null) {
			currentAnimation = GetComponent<Animation>();
		}
		if (animationController == null && GetComponent<SpineAnimationController>() != null) {
			animationController = GetComponent<SpineAnimationController>();
		}
		
		if (loopSwitch) {
			currentAnimation.Play(animationName);
		}
		else {
			if (initialPlaySwitch) {
				UpdateAnimation ();
			}
			else {
				Invoke ("UpdateAnimation", Random.Range (minTime, maxTime));
			}
		}
	}

	private void UpdateAnimation () {
		if (currentAnimation != null) {
			currentAnimation.Play (animationName);
		}
		if (animationController != null) {
			animationController.Play (animationName);
		}
		Invoke ("UpdateAnimation", Random.Range (minTime, maxTime));
	}

	private void OnDisable () {
		CancelInvoke ("UpdateAnimation");
	}

}
