/*
 * Fills one personal leaderboard row from a NetworkData_RankPersonalItemBean: a rank badge or rank
 * number, the nickname, a location line and the best score.
 */
using UnityEngine;
using Joker;
using Joker.Network;
using Joker.JokerJson;

public class Lobby_RankPersonalItem : MonoBehaviour
{
    [SerializeField]
    private tk2dBaseSprite iconIndex;
    [SerializeField]
    private tk2dDynamicText textIndex;
    [SerializeField]
    private tk2dDynamicText textNickname;
    [SerializeField]
    private tk2dDynamicText textCompany;
    [SerializeField]
    private tk2dDynamicText textBestScore;

    public void Initial(NetworkData_RankPersonalItemBean rankPersonalBean)
    {
        // Ranks below 4 use a badge sprite named after the rank and hide the number text, e.g. 2
        // selects Icon_Rank_2; other ranks show the number instead.
        if (rankPersonalBean.rankIndex < 4)
        {
            iconIndex.gameObject.SetActive(true);
            textIndex.gameObject.SetActive(false);
            iconIndex.SetSprite("Icon_Rank_" + rankPersonalBean.rankIndex);
        }
        else
        {
            iconIndex.gameObject.SetActive(false);
            textIndex.gameObject.SetActive(true);
            textIndex.SetText(rankPersonalBean.rankIndex.ToString());
        }

        textNickname.SetText(rankPersonalBean.playerNickname);
        // The four address parts are joined with no separator into one line.
        textCompany.SetText(rankPersonalBean.addressByProvince + rankPersonalBean.addressByCity + rankPersonalBean.addressByRegion + rankPersonalBean.addressByCompany);
        textBestScore.SetText(rankPersonalBean.bestScore.ToString());
    }
}
