/*
 * Keeps its object alive across scene loads and forwards the app's pause, resume and quit events
 * to Umeng Analytics session calls.
 */
using UnityEngine;

public class UmengManager : MonoBehaviour
{
    private void Awake()
    {
        //设置为常驻场景
        DontDestroyOnLoad(transform.gameObject);
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume();
        }
    }

    private void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
