/*
 * Plays the "Warning" Spine animation through a static instance, first activating its object if
 * needed; the instance is cleared on destroy.
 */
using UnityEngine;

public class Battle_WarningTime : MonoBehaviour {
	
	public static Battle_WarningTime Instance;

	[SerializeField]
	private SpineAnimationController spineAnimationEvent;

	void Awake () {
		Instance = this;
	}

	public void Play() {
		if (!spineAnimationEvent.gameObject.activeSelf) {
			spineAnimationEvent.gameObject.SetActive (true);
		}

		spineAnimationEvent.Play ("Warning");
	}

	void OnDestroy () {
		Instance = null;
	}

}
