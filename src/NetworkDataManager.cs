/*
 * Refreshes the local player's cached data from the server when the scene starts. Start registers
 * the instance and calls Initial, which fires five independent requests for roles, question types,
 * props, talk and mail. Each reply is handled in its own callback, so the replies can complete in
 * any order. Replies update objects held by the local data managers in place, and the mail reply
 * sets the mail message prompt from whether anything is unread.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Joker.Network;
using Joker.JokerJson;

/// <summary>
/// 网络数据管理器
/// </summary>
public class NetworkDataManager : MonoBehaviour
{
    /// <summary>
    /// 实例对象
    /// </summary>
    public static NetworkDataManager Instance;

    private void Start()
    {
        // Instance is set in Start rather than Awake, so it is still unset while other components
        // run their Awake.
        Instance = this;               
        Initial();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Initial()
    {
        InitialRoleInfos();
        InitialQuestionTypes();
        InitialProps();
        InitialTalk();
        InitialMail();
    }

    /// <summary>
    /// 初始化角色信息
    /// </summary>
    private void InitialRoleInfos()
    {
        // The local role list is fetched before sending, and the callback edits these same objects
        // in place.
        List<RoleInfoBean> tLocalRoleInfos = LocalData_RoleInfoManager.GetRoleInfos();

        JsonObject jsonData = new JsonObject();
        jsonData.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());

        JokerNetwork.Send("logic.playerHandler.getPlayerRoleInfo", jsonData, (JsonObject jsonObject) =>
        {
            DebugManager.Log("角色信息数据：" + jsonObject.ToString());
            if (JokerNetwork.CheckDataLegitimacy(jsonObject))
            {
                JsonObject jsonRoleInfos = (JsonObject)jsonObject["roleInfo"];
                foreach (RoleInfoBean tRoleInfo in tLocalRoleInfos)
                {
                    // Only roles present in the reply are filled in and marked unlocked; the rest
                    // keep whatever state they had.
                    if (jsonRoleInfos.ContainsKey(tRoleInfo.roleId))
                    {
                        JsonObject jsonRoleInfo = (JsonObject)jsonRoleInfos[tRoleInfo.roleId];

                        tRoleInfo.currentLevel = Convert.ToInt32(jsonRoleInfo["currentLevel"]);
                        tRoleInfo.maxLevel = Convert.ToInt32(jsonObject["maxLevel"]);
                        tRoleInfo.currentExperience = Convert.ToInt32(jsonRoleInfo["currentExp"]);
                        tRoleInfo.maxExperience = Convert.ToInt32(jsonRoleInfo["maxExp"]);
                        tRoleInfo.currentClothe = (string)jsonRoleInfo["curClothe"];
                        JsonArray jsonClothes = (JsonArray)jsonRoleInfo["clothes"];
                        // The list is refilled from the reply, so calling Initial again adds no
                        // duplicates.
                        tRoleInfo.unlockPlayerClothes.Clear();
                        for (int i = 0; i < jsonClothes.Count; i++)
                        {
                            // Each clothes entry is stored as its ToString text.
                            tRoleInfo.unlockPlayerClothes.Add(jsonClothes[i].ToString());
                        }
                        tRoleInfo.isUnlock = true;
                    }
                }
            }
        });
    }

    /// <summary>
    /// 初始化题库信息
    /// </summary>
    private void InitialQuestionTypes()
    {
        List<QuestionTypeBean> tQuestionTypes = LocalData_QuestionTypeManager.GetQuestionTypes();
        foreach (QuestionTypeBean tQuestionType in tQuestionTypes)
        {
            // Every local question type is reset to level -1 and zero experience before the
            // request goes out.
            tQuestionType.currentLevel = -1;
            tQuestionType.maxLevel = 0;
            tQuestionType.currentExperience = 0;
            tQuestionType.maxExperience = 0;
        }

        NetworkData_QuestionTypeManager.GetQuestionTypes(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), (List<QuestionTypeBean> questionTypes) =>
        {
            
        });        
    }

    /// <summary>
    /// 初始化道具信息
    /// </summary>
    private void InitialProps()
    {
        List<LocalData_PropBean> tLocalProps = LocalData_PropManager.GetProps();

        JsonObject jsonData = new JsonObject();
        jsonData.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());

        JokerNetwork.Send("logic.playerHandler.getItem", jsonData, (JsonObject jsonObject) =>
        {
            DebugManager.Log("道具数据：" + jsonObject.ToString());
            if (JokerNetwork.CheckDataLegitimacy(jsonObject))
            {
                JsonObject jsonProps = (JsonObject)jsonObject["props"];
                for (int i = 0; i < tLocalProps.Count; i++)
                {
                    // Props missing from the reply keep their previous count.
                    if (jsonProps.ContainsKey(tLocalProps[i].propId))
                    {
                        tLocalProps[i].propCount = Convert.ToInt32(jsonProps[tLocalProps[i].propId]);
                    }
                }
            }
        });
    }

    /// <summary>
    /// 初始话言论信息
    /// </summary>
    private void InitialTalk()
    {
        // null is passed as the callback.
        NetworkData_TalkManager.GetTalk(null);
    }

    /// <summary>
    /// 初始邮件信息
    /// </summary>
    private void InitialMail()
    {
        // The flag starts false, so an empty mail list clears the prompt; any single unread item
        // sets it, and read items after it can't unset it.
        bool tIsUnreadMail = false;
        NetworkData_MailManager.GetMailByNormal(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId(), (NetworkData_MailNormalBean mailBean) =>
        {
            foreach (NetworkData_MailNormalItemBean tMail in mailBean.itemBeans)
            {
                if (tMail.isRead == false)
                {
                    tIsUnreadMail = true;
                }
            }
            SingletonManager<MessagePromptManager>.Instance.UpdateState(eMessagePromptType.Mail, tIsUnreadMail);
        });
    }
}
