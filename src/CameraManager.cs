using UnityEngine;

/// <summary>
/// 摄像头管理器
/// </summary>
public class CameraManager : MonoBehaviour
{
    /// <summary>
    /// 实例对象
    /// </summary>
    public static CameraManager Instance;
    /// <summary>
    /// 默认位置
    /// </summary>
    private Vector3 defaultPosition;
    /// <summary>
    /// 游戏摄像头
    /// </summary>
    [SerializeField]
    private tk2dCamera gameCamera;
    /// <summary>
    /// UI摄像头管理器
    /// </summary>
    [SerializeField]
    private tk2dUIManager uiManager;  

    private void Awake()
    {
        Instance = this;
        // The camera's position at Awake is the rest point that every shake starts from.
        defaultPosition = gameCamera.transform.position;
    }

    /// <summary>
    /// 震动位置
    /// </summary>
    /// <param name="shakePosition">震动位置</param>
    /// <param name="shakeTime">震动时间</param>
    public void ShakePosition(Vector3 shakePosition, float shakeTime)
    {
        // A running shake's iTween sits on the camera object, where ShakePosition adds it.
        if (gameCamera.GetComponent<iTween>() != null)
        {
            Destroy(gameCamera.GetComponent<iTween>());
        }

        // The camera is snapped back to rest before a new shake, so overlapping shakes do not move
        // it away from where it started.
        gameCamera.transform.position = defaultPosition;
        iTween.ShakePosition(gameCamera.gameObject, shakePosition, shakeTime);
    }

    /// <summary>
    /// 停止
    /// </summary>
    public void Stop()
    {
        iTween.Stop(gameCamera.gameObject);
    }

    /// <summary>
    /// 暂停
    /// </summary>
    public void Pause()
    {
        iTween.Pause(gameCamera.gameObject);
    }

    /// <summary>
    /// 恢复
    /// </summary>
    public void Resume()
    {
        iTween.Resume(gameCamera.gameObject);
    }

    /// <summary>
    /// 获取鼠标点击位置
    /// </summary>
    /// <returns>位置</returns>
    public Vector3 GetMousePosition()
    {
         // Input.mousePosition is in screen space, turned into a world point.
         return gameCamera.ScreenCamera.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// 设置活跃状态
    /// </summary>
    /// <param name="activeSwitch">活跃开关</param>
    public void SetActive(bool activeSwitch)
    {
        gameCamera.gameObject.SetActive(activeSwitch);
        uiManager.gameObject.SetActive(activeSwitch);
    }

    /// <summary>
    /// 获取摄像头
    /// </summary>
    /// <returns>摄像头</returns>
    public Camera GetCamera()
    {
        return gameCamera.GetComponent<Camera>();
    }

    /// <summary>
    /// 获取UI管理器
    /// </summary>
    /// <returns>UI管理器</returns>
    public tk2dUIManager GetUIManager()
    {
        return uiManager;
    }
}
