/*
 * Fills one company row of the ranking list from a NetworkData_RankCompanyItemBean. The row shows
 * a rank icon or rank number, the company name, province, city and region joined with no
 * separator, and the player count.
 */
using UnityEngine;

/// <summary>
/// 功能：企业排行组件
/// </summary>
public class Lobby_RankCompanyItem : MonoBehaviour 
{
    [SerializeField]
    private tk2dBaseSprite iconIndex;       // 名次图标

    [SerializeField]
    private tk2dDynamicText textIndex;      // 非前3名名次文字

    [SerializeField]
    private tk2dDynamicText textCompany;    // 公司名称

    [SerializeField]
    private tk2dDynamicText textRegion;     // 所在省市区

    [SerializeField]
    private tk2dDynamicText playerCount;    // 参与人数


    /// <summary>
    /// 初始化方法
    /// </summary>
    public void Initial(NetworkData_RankCompanyItemBean rankCompanyBean)
    {
        // 名次 - 第一、第二、第三显示图标，名次 - 第四及以上显示文字
        if (rankCompanyBean.rankIndex < 4)
        {
            // Ranks below 4 use a sprite whose name ends in the rank, so rank 2 loads Icon_Rank_2;
            // both objects are toggled on each call, so only one of icon and number shows.
            iconIndex.gameObject.SetActive(true);
            textIndex.gameObject.SetActive(false);
            iconIndex.SetSprite("Icon_Rank_" + rankCompanyBean.rankIndex);
        }
        else
        {
            iconIndex.gameObject.SetActive(false);
            textIndex.gameObject.SetActive(true);
            textIndex.SetText(rankCompanyBean.rankIndex.ToString());
        }

        // 公司名称
        textCompany.SetText(rankCompanyBean.addressByCompany);

        // 省市区
        textRegion.SetText(rankCompanyBean.addressByProvince + rankCompanyBean.addressByCity + rankCompanyBean.addressByRegion);

        // 参与人数
        playerCount.SetText(rankCompanyBean.playerCount.ToString());
    }

}
