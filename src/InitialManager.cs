/*
 * On Awake, optionally turns the PVP and PVE course switches back on. It then clears local data
 * when forced or on first launch, and initializes it once.
 */
using UnityEngine;

public class InitialManager : MonoBehaviour {

	[SerializeField]
	private bool clearCourseData;

	[SerializeField]
	private bool clearSwitch;

	private void Awake () {
		if (clearCourseData) {
			LocalDataManager.SetCourseSwitch (eCourseType.PVP, true);
			LocalDataManager.SetCourseSwitch (eCourseType.PVE, true);
		}
		if (clearSwitch || !LocalDataManager.GetInitialSwitch ()) {
			LocalDataManager.Clear ();
		}
		// The flag is read again after Clear, so initialization follows whatever state Clear
		// leaves behind.
		if (!LocalDataManager.GetInitialSwitch ()) {
			LocalDataManager.SetInitialSwitch (true);
			LocalDataManager.Initial ();
		}
	}

}
