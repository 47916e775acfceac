/*
 * Switches one ranking row between a personal and a company layout. Each InitialBy method
 * activates its own child object, hides the other, and passes the bean to the
 * Lobby_RankPersonalItem or Lobby_RankCompanyItem component found on the activated child.
 */
using UnityEngine;

/// <summary>
/// 功能：弹出排行栏信息栏
/// </summary>
public class Lobby_RankItem : MonoBehaviour 
{
    [SerializeField]
    private GameObject itemPersonal;            // 个人排行项

    [SerializeField]
    private GameObject itemCompany;             // 公司排行项


    /// <summary>
    /// 根据个人排行初始化
    /// </summary>
    public void InitialByPersonal(int itemIndex, NetworkData_RankPersonalItemBean rankPersonalBean)
    {
        itemPersonal.SetActive(true);
        itemCompany.SetActive(false);
        itemPersonal.GetComponent<Lobby_RankPersonalItem>().Initial(rankPersonalBean);
    }

    /// <summary>
    /// 根据公司排行初始化
    /// </summary>
    public void InitialByCompany(int itemIndex, NetworkData_RankCompanyItemBean rankCompanyBean)
    {
        itemPersonal.SetActive(false);
        itemCompany.SetActive(true);
        itemCompany.GetComponent<Lobby_RankCompanyItem>().Initial(rankCompanyBean);
    }
}
