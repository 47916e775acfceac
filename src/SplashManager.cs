using UnityEngine;
using System.Collections;

/// <summary>
/// Splash screen that waits 1.5 seconds, then loads the login scene with activation held briefly.
/// </summary>
public class SplashManager : MonoBehaviour {
	private AsyncOperation asyncOperation;
	private int progressValue;
	private float delayTime = 0.5f;

	private void Awake() {
        // A value of -1 tells Unity never to let the screen sleep.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

	void Start() {
		GameSceneManager.nextScene = "Scene_Login";
		Invoke("Event_LoadScene", 1.5f);
	}
    
    /// <summary>
    /// StartCoroutine runs LoadScene up to its first yield, so asyncOperation is already set when
    /// this check runs. Activation is then re-enabled after delayTime.
    /// </summary>
    void Event_LoadScene() {		
        StartCoroutine("LoadScene");
        if (asyncOperation != null) {
            asyncOperation.allowSceneActivation = false;
        }
        StartCoroutine("LoadingDelay");
	}

	IEnumerator LoadScene() {
		asyncOperation = Application.LoadLevelAsync(GameSceneManager.nextScene);
		yield return asyncOperation;
	}

	IEnumerator LoadingDelay() {
		yield return new WaitForSeconds(delayTime);
		if (asyncOperation != null) {
			asyncOperation.allowSceneActivation = true;
		}
	}
    
    void Update() {
        if (asyncOperation != null) {
            progressValue = (int)(asyncOperation.progress * 100);
        }
    }
}
