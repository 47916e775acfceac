/*
 * Estimates the frame rate from real time and maps it to a three-step performance level that other
 * code can query. A lazily created singleton lives on its own persistent GameObject. Each Update
 * counts a frame, refreshes the rate about every half second and reclassifies the level. The level
 * starts Low and stays Low until the first sample, because the rate starts at 0.
 */
using UnityEngine;

public class PerformanceManager : MonoBehaviour
{
    public enum ePerformanceLevel
    {
        Hight = 0,  // 高
        Medium,     // 中
        Low         // 低
    }

    private static PerformanceManager instance = null;
    public static PerformanceManager Instance
    {
        get
        {
            // AddComponent runs Awake right away, and Awake already calls Initial, so the explicit
            // call below relies on the initialSwitch guard to do nothing the second time.
            if (instance == null)
            {
                GameObject go = new GameObject("PerformanceManager");
                instance = go.AddComponent<PerformanceManager>();
                instance.Initial();
            }
            return instance;
        }
    }

    /// <summary>
    /// 初始化标记
    /// </summary>
    private bool initialSwitch = false;

    /// <summary>
    /// 性能等级
    /// </summary>
    [SerializeField]
    private ePerformanceLevel performanceLevel;

    /// <summary>
    /// 帧率间隔
    /// </summary>
    private float updateInterval = 0.5f;
    private float lastInterval;
    private int frameValue = 0;
    private float fpsValue;

    /// <summary>
    /// 获取性能等级
    /// </summary>
    /// <returns></returns>
    public ePerformanceLevel GetPerformanceLevel()
    {
        return performanceLevel;
    }

    void Awake()
    {
        Initial();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Initial()
    {
        if (!initialSwitch)
        {
            instance = this;
            performanceLevel = ePerformanceLevel.Low;
            lastInterval = Time.realtimeSinceStartup;
            frameValue = 0;
            DontDestroyOnLoad(gameObject);
            initialSwitch = true;
        }
    }

    /// <summary>
    /// 检查性能
    /// </summary>
    private void CheckPerformance()
    {
        // Above 50 fps is Hight, 40 to 50 inclusive is Medium, and below 40 is Low, so exactly 50
        // counts as Medium.
        if (fpsValue > 50)
        {
            performanceLevel = ePerformanceLevel.Hight;
        }
        else if (fpsValue <= 50 && fpsValue >= 40)
        {
            performanceLevel = ePerformanceLevel.Medium;
        }
        else
        {
            performanceLevel = ePerformanceLevel.Low;
        }
    }

    /// <summary>
    /// 检查帧率
    /// </summary>
    private void CheckFps()
    {
        frameValue++;
        if (Time.realtimeSinceStartup > lastInterval + updateInterval)
        {
            // Averages over the elapsed window: 30 frames in 0.6 seconds gives 50 fps, which maps
            // to Medium.
            fpsValue = frameValue / (Time.realtimeSinceStartup - lastInterval);
            frameValue = 0;
            lastInterval = Time.realtimeSinceStartup;
        }
    }

    // Update is called once per frame
    void Update()
    {
        CheckFps();
        CheckPerformance();
    }

}
