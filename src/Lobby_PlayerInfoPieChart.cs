/*
 * Draws the profile pie chart as three circular progress bars for wins, ties and losses. Each bar
 * gets its rate as value, a serialized colour and a z rotation. The class holds no state of its
 * own; Lobby_PlayerInfoManager.Initial passes the three rates in.
 */
using UnityEngine;

/// <summary>
/// 功能：饼状图
/// </summary>
public class Lobby_PlayerInfoPieChart : MonoBehaviour 
{
    [SerializeField]
    private ProgressBar_Circle progressBarByVictory;    // 胜利进度条

    [SerializeField]
    private ProgressBar_Circle progressBarByTied;      // 持平进度条

    [SerializeField]
    private ProgressBar_Circle progressBarByFailure;   // 失败进度条

    [SerializeField]
    private Color colorByVictory;                       // 胜利的颜色

    [SerializeField]
    private Color colorByTied;                          // 持平的颜色

    [SerializeField]
    private Color colorFailure;                         // 失败的颜色

    /// <summary>
    /// 初始化数据
    /// </summary>
    public void Initial(float victoryProbability, float tiedProbability, float failureProbability)
    {
        progressBarByVictory.SetValue(victoryProbability);
        progressBarByTied.SetValue(tiedProbability);
        progressBarByFailure.SetValue(failureProbability);

        progressBarByVictory.SetColor(colorByVictory);
        progressBarByTied.SetColor(colorByTied);
        progressBarByFailure.SetColor(colorFailure);

        progressBarByVictory.transform.eulerAngles = new Vector3(0, 0, 0);
        // The tied bar is turned by 360 times the share not won: with victory at 0.25 it sits at
        // 270 degrees, while the victory bar stays at 0.
        progressBarByTied.transform.eulerAngles = new Vector3(0, 0, 360 * (1 - victoryProbability));
        // The failure bar's angle depends only on the failure rate, so 0.5 gives 180 degrees.
        progressBarByFailure.transform.eulerAngles = new Vector3(0, 0, 360 * failureProbability);
    }

}
