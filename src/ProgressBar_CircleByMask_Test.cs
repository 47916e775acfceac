using UnityEngine;

/// <summary>
/// Progress bar circle by mask test.
/// </summary>
public class ProgressBar_CircleByMask_Test : MonoBehaviour {
	public ProgressBar_CircleByMask progressBar_CircleByMask;
	public bool invertSwitch = false;
	public float progressValue = 1;

	/// <summary>
	/// Pushes inspector values every frame so they can be changed while playing.
	/// </summary>
	void Update () {
		progressBar_CircleByMask.SetInvert (invertSwitch);
		progressBar_CircleByMask.SetValue (progressValue);
	}
}
