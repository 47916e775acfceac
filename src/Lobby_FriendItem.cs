/*
 * Defines friend status codes, a serializable friend data shape, and the component that draws one
 * friend row. Initial fills the row from a network friend record, alternates the background
 * styling by index and picks a status icon. The row's private handlers open the friend's profile,
 * send a stamina gift, or start a challenge through the lobby. The give button stays hidden once
 * the record shows a gift was sent, and a successful gift updates both the record and the button.
 */
using UnityEngine;
using System.Collections;
using System;
using Joker.Network;
using Joker.JokerJson;

/// <summary>
/// 好友状态
/// </summary>
public class FriendState
{
    /// <summary>
    /// 好友状态：离线
    /// </summary>
    public const int Offline = 0;
    /// <summary>
    /// 好友状态：在线
    /// </summary>
    public const int Online = 1;
    /// <summary>
    /// 好友状态：答题中
    /// </summary>
    public const int Answering = 2;
}

/// <summary>
/// 好友数据
/// </summary>
[Serializable]
public class Lobby_FriendBean
{
    /// <summary>
    /// 玩家ID
    /// </summary>
    public string playerId;
    /// <summary>
    /// 玩家昵称
    /// </summary>
    public string playerNickname;
    /// <summary>
    /// 玩家头像
    /// </summary>
    public string playerPhoto;
    /// <summary>
    /// 玩家称号
    /// </summary>
    public string playerTitle;
    /// <summary>
    /// 玩家状态
    /// </summary>
    public int playerState;
    /// <summary>
    /// 是否赠送过体力
    /// </summary>
    public bool isGivePhysical;
}

public class Lobby_FriendItem : MonoBehaviour
{
    #region 参数区
    //========参数区========//
    [SerializeField]
    private tk2dBaseSprite playerPhoto;
    [SerializeField]
    private tk2dBaseSprite playerState;
    [SerializeField]
    private tk2dDynamicText textNickname;
    [SerializeField]
    private tk2dDynamicText textTitle;
    [SerializeField]
    private GameObject buttonGivePhysical;
    [SerializeField]
    private GameObject buttonChallenge;
    [SerializeField]
    private tk2dBaseSprite itemBackground;

    //-------------变量-------------//
    //索引
    private int itemIndex;

    //-------------数据-------------//
    //数据
    private NetworkData_FriendItemBean friendBean;

    //-------------传输-------------//
    //数据
    private Hashtable dataTable = new Hashtable();
    #endregion

    #region 方法区
    //========自定义========//

    #region 初始
    //========初始========//
    /// <summary>
    /// 初始
    /// </summary>
    public void Initial(int itemIndex, NetworkData_FriendItemBean friendBean)
    {
        //缓存索引
        this.itemIndex = itemIndex;
        //缓存数据
        this.friendBean = friendBean;

        //设置玩家头像
        playerPhoto.SetSprite(friendBean.playerPhoto);
        //设置玩家信息
        textNickname.SetText(friendBean.playerNickname);
        textTitle.SetText(friendBean.playerTitle);

        // Even rows use a white, unmirrored background. Odd rows use alpha 180/255, about 0.71,
        // and a horizontally mirrored background, so neighboring rows look different.
        if (itemIndex % 2 == 0)
        {
            itemBackground.color = Color.white;
            itemBackground.transform.localScale = Vector2.one;
        }
        else
        {
            itemBackground.color = new Color(1, 1, 1, 180 / 255f);
            itemBackground.transform.localScale = new Vector2(-1, 1);
        }

        // A state that matches none of the three codes leaves the status sprite as it was.
        if (friendBean.playerState == FriendState.Online)
        {
            playerState.SetSprite("Icon_Online");
        }
        else if (friendBean.playerState == FriendState.Answering)
        {
            playerState.SetSprite("Icon_Answering");
        }
        else if (friendBean.playerState == FriendState.Offline)
        {
            playerState.SetSprite("Icon_Offline");
        }

        // The give button is shown only while the record says no gift has been sent.
        buttonGivePhysical.SetActive(!friendBean.isGivePhysical);
    }
    #endregion

    #region 打开玩家详情
    //========打开玩家详情========//
    /// <summary>
    /// 打开玩家详情
    /// </summary>
    private void OpenPlayerInfo()
    {
        // The lookup passes both the friend's id and the player's own id. The friend panel is
        // closed before the profile panel opens.
        NetworkData_PlayerInfoManager.GetPlayerInfo(friendBean.playerId, PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), (playerInfoBean) =>
            {
                LobbyManager.Instance.CloseFriend();
                LobbyManager.Instance.OpenPlayerInfo(playerInfoBean, false, true);
            });
    }
    #endregion

    #region 赠送按钮事件
    //========赠送按钮事件========//
    /// <summary>
    /// 赠送
    /// </summary>
    private void GivePhysical()
    {
        LoadingManager.Instance.Open();

        NetworkData_FriendManager.GivePhysical(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), friendBean.playerId,
            (stateCode) =>
            {
                LoadingManager.Instance.Close();

                // On 200, the record and button are updated so the gift cannot be sent again from
                // this row. Any other code shows the network timeout prompt and leaves the button
                // visible.
                if (stateCode == 200)
                {
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PhysicalGiveSuccess);
                    friendBean.isGivePhysical = true;
                    buttonGivePhysical.SetActive(false);
                }
                else
                {
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NetworkTimeout);
                }
            });
    }
    #endregion

    #region 挑战按钮事件
    //========挑战按钮事件========//
    /// <summary>
    /// 挑战事件
    /// </summary>
    private void ChallengeEvent()
    {
        // Passes the friend's id to the question type selection.
        LobbyManager.Instance.OpenSelectQuestionType(friendBean.playerId, false, true);
    }
    #endregion
    #endregion
}
