/*
 * Plays the named clip through the shared audio manager.
 */
using UnityEngine;

public class Battle_Countdown : MonoBehaviour
{
	private void PlayAudio(string audioName)
	{
		SingletonManager<AudioManager>.Instance.Play(audioName);
	}
}
