/*
 * Shows up to two webcam feeds in the bottom corners through OnGUI, each with a fixed texture
 * drawn at the same corner. Open starts a coroutine that asks for webcam permission and then picks
 * devices: indices 1 and 2 when there are three or more, otherwise 0 and 1. Close stops the feeds
 * and hides them, and Clear also drops the static textures so the next Open builds new ones.
 */
using UnityEngine;


public class VideoManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; callers null-check it before use.
    /// </summary>
    public static VideoManager Instance;

    /// <summary>
    /// 左侧识别图片
    /// </summary>
    [SerializeField]
    private Texture2D textureByA;
    /// <summary>
    /// Static, so the feed reference is shared by all instances and outlives this object until
    /// Clear runs.
    /// </summary>
    private static WebCamTexture cameraTextureByA;

    /// <summary>
    /// 右侧识别图片
    /// </summary>
    [SerializeField]
    private Texture2D textureByB;
    private static WebCamTexture cameraTextureByB;

    private string cameraNameByA = "";
    private string cameraNameByB = "";

    /// <summary>
    /// OnGUI draws a side only while its flag is true; the flag is set right after Play and cleared
    /// by Close.
    /// </summary>
    private bool isPlayByA = false;
    private bool isPlayByB = false;

    /// <summary>
    /// 左侧摄像头宽度
    /// </summary>
    [SerializeField]
    private int cameraWidthByLeft = 105;

    /// <summary>
    /// 左侧摄像头高度
    /// </summary>
    [SerializeField]
    private int cameraHeightByLeft = 100;

    /// <summary>
    /// 左侧摄像头横坐标偏移值
    /// </summary>
    [SerializeField]
    private int cameraOffsetByLeftX = 12;

    /// <summary>
    /// 左侧摄像头纵坐标偏移值
    /// </summary>
    [SerializeField]
    private int cameraOffsetByLeftY = 0;

    /// <summary>
    /// 右侧摄像头宽度
    /// </summary>
    [SerializeField]
    private int cameraWidthByRight = 105;

    /// <summary>
    /// 右侧摄像头高度
    /// </summary>
    [SerializeField]
    private int cameraHeightByRight = 100;

    /// <summary>
    /// 右侧摄像头横坐标偏移值
    /// </summary>
    [SerializeField]
    private int cameraOffsetByRightX = 12;

    /// <summary>
    /// 右侧摄像头纵坐标偏移值
    /// </summary>
    [SerializeField]
    private int cameraOffsetByRightY = 0;

    /// <summary>
    /// 输出图片宽度
    /// </summary>
    [SerializeField]
    private int textureWidth = 120;

    /// <summary>
    /// 输出图片高度
    /// </summary>
    [SerializeField]
    private int textureHeight = 100;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Waits for the permission request to finish. If permission is denied, no flag is set and
    /// nothing is drawn. Width, height and 15 fps are requests that the device may not match
    /// exactly.
    /// </summary>
    System.Collections.IEnumerator UpdateDesplay()
    {
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);

        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            WebCamDevice[] devices = WebCamTexture.devices;

            // 当检测到三个摄像头时，识别2号3号摄像头
            if (devices.Length >= 3)
            {
                if (devices.Length > 1)
                {
                    cameraNameByA = devices[1].name;

                    // Each Open creates a new texture and replaces the static reference.
                    cameraTextureByA = new WebCamTexture(cameraNameByA, cameraWidthByLeft, cameraHeightByLeft, 15);
                    cameraTextureByA.Play();
                    isPlayByA = true;
                }

                if (devices.Length > 2)
                {
                    cameraNameByB = devices[2].name;

                    cameraTextureByB = new WebCamTexture(cameraNameByB, cameraWidthByRight, cameraHeightByRight, 15);
                    cameraTextureByB.Play();
                    isPlayByB = true;
                }
            }
            else // 当检测到未三个摄像头时，识别1号2号摄像头
            {
                if (devices.Length > 0)
                {
                    cameraNameByA = devices[0].name;

                    cameraTextureByA = new WebCamTexture(cameraNameByA, cameraWidthByLeft, cameraHeightByLeft, 15);
                    cameraTextureByA.Play();
                    isPlayByA = true;
                }

                if (devices.Length > 1)
                {
                    cameraNameByB = devices[1].name;

                    cameraTextureByB = new WebCamTexture(cameraNameByB, cameraWidthByRight, cameraHeightByRight, 15);
                    cameraTextureByB.Play();
                    isPlayByB = true;
                }
            }
        }
    }

    private void OnGUI()
    {
        if (isPlayByA)
        {
            // Bottom-aligned: on a 720-pixel-high screen, the left feed starts at y 620, shifted
            // right by cameraOffsetByLeftX, and the 120 by 100 overlay sits at (0, 620).
            GUI.DrawTexture(new Rect(0 + cameraOffsetByLeftX, Screen.height - cameraHeightByLeft, cameraWidthByLeft, cameraHeightByLeft), cameraTextureByA, ScaleMode.ScaleToFit);
            GUI.DrawTexture(new Rect(0, Screen.height - textureHeight, textureWidth, textureHeight), textureByA, ScaleMode.ScaleToFit);
        }

        if (isPlayByB)
        {
            // On a 1280-pixel-wide screen, the right feed starts at x 1280 minus 105 plus 12,
            // which is 1187, and its overlay starts at x 1160.
            GUI.DrawTexture(new Rect(Screen.width - cameraWidthByRight + cameraOffsetByRightX, Screen.height - cameraHeightByRight, cameraWidthByRight, cameraHeightByRight), cameraTextureByB, ScaleMode.ScaleToFit);
            GUI.DrawTexture(new Rect(Screen.width - textureWidth, Screen.height - textureHeight, textureWidth, textureHeight), textureByB, ScaleMode.ScaleToFit);
        }
    }

    /// <summary>
    /// 清理
    /// </summary>
    public void Clear()
    {
        // The camera textures are static; clearing lets the next Open create them anew.
        Close();
        cameraTextureByA = null;
        cameraTextureByB = null;
    }

    /// <summary>
    /// 打开
    /// </summary>
    public void Open()
    {
        StartCoroutine(UpdateDesplay());
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        // Null checks let Close run before any Open, as it does from OnDestroy.
        if (cameraTextureByA != null)
        {
            cameraTextureByA.Stop();
        }
        if (cameraTextureByB != null)
        {
            cameraTextureByB.Stop();
        }
        isPlayByA = false;
        isPlayByB = false;
    }

    /// <summary>
    /// Stops both feeds before the static reference to this object is cleared.
    /// </summary>
    private void OnDestroy()
    {
        Close();

        Instance = null;
    }
}
