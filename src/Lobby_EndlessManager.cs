/*
 * Shows the endless mode's rules and best score and starts an endless match on request.
 * ChallengeEvent sends a start request for the player and shows a loading box only if no reply
 * arrives within 0.5 seconds. On a reply it stores the match countdown and calls JoinBattle; on a
 * timeout it shows a prompt. JoinBattle loads or reuses the battle prefab, slides it in from above
 * while the lobby panels slide down, and sets the match data and music. MoveFinish starts the
 * battle when the tween ends, and MoveDown is a separate exit path that closes the endless and
 * main panels once its move finishes.
 */
using UnityEngine;
using System.Collections;
using Joker.JokerJson;
using Joker.Network;

public class Lobby_EndlessManager : MonoBehaviour
{
    #region 约定区
	//========约定区(字典变量、委托、枚举放在此处)========//
    
    #endregion

    #region 参数区
	//========参数区========//
    //-------------实例-------------//
    public static Lobby_EndlessManager Instance;

    [SerializeField]
    private tk2dDynamicText textRule;
    [SerializeField]
    private tk2dDynamicText textBestScore;

    /// <summary>
    /// The battle object is kept after the first load, so later challenges reuse it.
    /// </summary>
    private GameObject uiBattle;

    //玩法规则文本
    private string ruleContext = "[000000ff]1.每局比赛总时长为[1d37d8ff]15分钟[000000ff]，在大会期间参赛\n者[1d37d8ff]可多次挑战来刷新自己的最好成绩[000000ff]。\n2.每局比赛参赛者拥有3次机会，答错一题或\n当前题目倒计时结束时未作答则扣除1次机会，机\n会扣完或此局总时间结束则此局比赛结束。\n3.大赛以[1d37d8ff]最好成绩[000000ff]计入排行榜。主持人揭晓排\n行榜时，[1d37d8ff]前10名的参赛者会获得奖品[000000ff]哦！";
    //发送数据
    private JsonObject sendData = new JsonObject();
    #endregion

    #region Unity周期
	//========Unity周期========//
    //========启动========//
    /// <summary>
    /// 此方法启动
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }
    #endregion

    #region 方法区
	//========自定义========//

    #region 初始化
    //========初始化========//
    /// <summary>
    /// 此方法初始化
    /// </summary>
    public void Initial()
    {
        textRule.SetText(ruleContext);
        textBestScore.SetText(LocalDataManager.GetEndlessBestScore().ToString());

        // The course is opened half a second later, and only when a course manager exists.
        CountdownManager.Instance.StartCountdown(0.5f, () =>
            {
                if (CourseManager.Instance != null)
                {
                    CourseManager.Instance.Open(CourseIdManager.Course_4);
                }
            });
    }
    #endregion

    #region 挑战按钮事件
    //========挑战按钮事件========//
    /// <summary>
    /// 此方法挑战按钮事件
    /// </summary>
    public void ChallengeEvent()
    {
        // Both callbacks capture this flag. The reply sets it, so the delayed check opens the
        // loading box only for replies slower than 0.5 seconds.
        bool isGetData = false;
        CountdownManager.Instance.StartCountdown(0.5f, () =>
            {
                if (isGetData == false)
                {
                    LoadingManager.Instance.Open(true);
                }
            });

        //发送玩法数据
        sendData.Clear();
        sendData.Add("playerId", PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
        JokerNetwork.Send("logic.matchHandler.startYDDD", sendData, (jsonObject) =>
            {
                isGetData = true;
                LoadingManager.Instance.Close();

                // When CheckTimeout is true, the pending callback for this route is removed and no
                // battle starts.
                if (!JokerNetwork.CheckTimeout(jsonObject))
                {
                    if (jsonObject.ContainsKey("countDown"))
                    {
                        // countDown is optional; without it, the end time is left as it was.
                        BattleManager.Instance.SetEndlessEndTime(System.Convert.ToInt32(jsonObject["countDown"]));
                    }

                    JoinBattle();
                }
                else
                {
                    JokerNetwork.RemoveSendCallback("logic.matchHandler.startYDDD");
                    SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NetworkTimeout);
                }
            });

        //设置本人信息到对手信息
        PlayerInfoManager.GetOurPlayerInfo().SetPlayerId(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId());
        // The player's own profile is copied field by field into the own-side battle info right
        // after the request is sent.
        PlayerInfoManager.GetOurPlayerInfo().SetPlayerNickname(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerNickname());
        PlayerInfoManager.GetOurPlayerInfo().SetPlayerTitle(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerTitle());
        PlayerInfoManager.GetOurPlayerInfo().SetPlayerRole(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerRole());
        PlayerInfoManager.GetOurPlayerInfo().SetPlayerClothe(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerClothe());
        PlayerInfoManager.GetOurPlayerInfo().SetPlayerLevel(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerLevel());
        PlayerInfoManager.GetOurPlayerInfo().SetVictoryProbability(PlayerInfoManager.GetSelfPlayerInfo().GetVictoryProbability());
        PlayerInfoManager.GetOurPlayerInfo().SetCorrectProbability(PlayerInfoManager.GetSelfPlayerInfo().GetCorrectProbability());
        PlayerInfoManager.GetOurPlayerInfo().SetAverageAnswerTime(PlayerInfoManager.GetSelfPlayerInfo().GetAverageAnswerTime());
    }
    #endregion

    #region 加入玩法
    //========加入玩法========//
    /// <summary>
    /// 加入玩法
    /// </summary>
    private void JoinBattle()
    {
        #region 加载玩法预制
        // The prefab is loaded once; a later challenge reuses and repositions the same object.
        if (uiBattle == null)
        {
            uiBattle = ResourcesManager.Instance.GetObject("Prefab/Battle/Endless/Battle");
        }

        uiBattle.transform.SetParent(this.transform.parent);
        uiBattle.transform.localScale = Vector3.one;
        // It starts 1080 units above, so the tween can move it down to the origin.
        uiBattle.transform.localPosition = new Vector3(0, 1080, 0);
        #endregion

        Lobby_BannerManager.Instance.Out();


        #region UI缓动
        Hashtable arguments = new Hashtable();
        arguments.Add("position", Vector3.zero);
        arguments.Add("isLocal", true);
        arguments.Add("time", 1.5f);
        // Only this tween has a completion callback: iTween calls MoveFinish on this object after
        // the 1.5-second move.
        arguments.Add("oncomplete", "MoveFinish");
        arguments.Add("oncompletetarget", gameObject);
        arguments.Add("easeType", iTween.EaseType.easeOutBack);
        iTween.MoveTo(uiBattle, arguments);


        arguments.Clear();
        // The lobby panel, the left background and the main panel all move to the same offset
        // below, reusing the cleared argument table.
        arguments.Add("position", new Vector3(0, -1080, 0));
        arguments.Add("isLocal", true);
        arguments.Add("time", 1.5f);
        arguments.Add("easeType", iTween.EaseType.easeOutBack);
        iTween.MoveTo(this.gameObject, arguments);


        arguments.Clear();
        arguments.Add("position", new Vector3(0, -1080, 0));
        arguments.Add("isLocal", true);
        arguments.Add("time", 1.5f);
        arguments.Add("easeType", iTween.EaseType.easeOutBack);
        iTween.MoveTo(LobbyManager.Instance.GetLeftBackground(), arguments);


        arguments.Clear();
        arguments.Add("position", new Vector3(0, -1080, 0));
        arguments.Add("isLocal", true);
        arguments.Add("time", 1.5f);
        arguments.Add("easeType", iTween.EaseType.easeOutBack);
        iTween.MoveTo(LobbyManager.Instance.GetMain(), arguments);
        #endregion


        #region 设置玩法数据
        //设置玩法类型
        BattleManager.Instance.SetMatchType(eMatchType.Endless);
        //设置题目数量
        BattleManager.Instance.SetQuestionCount(-1);

        //设置双方的玩家信息
        BattleManagerByEndless.Instance.SetPlayerInfo();

        //播放玩法背景音乐
        SingletonManager<AudioManager>.Instance.Stop(DynamicDataManager.lobbyBackgroundMusic);
        // UnityEngine.Random.Range with integers excludes the upper bound, so the track name ends
        // in 1 or 2.
        DynamicDataManager.battleBackgroundMusic = "Battle_Background_" + Random.Range(1, 3);
        SingletonManager<AudioManager>.Instance.Play(DynamicDataManager.battleBackgroundMusic);

        //设置双方的个数
        BattleManagerByEndless.Instance.InitialContext();
        #endregion
    }

    #region 缓动完成
    /// <summary>
    /// 缓动完成
    /// </summary>
    private void MoveFinish()
    {
        // Battle logic starts only after the slide-in has finished.
        BattleManagerByEndless.Instance.Initial();
    }
    #endregion
    #endregion

    #region 下移
    //========下移========//
    /// <summary>
    /// 此方法下移
    /// </summary>
    public void MoveDown(Vector3 targetPosition, float moveSpeed)
    {
        // The mover component is added on first use and reused afterwards.
        if (gameObject.GetComponent<ObjectMove>() == null)
        {
            gameObject.AddComponent<ObjectMove>();
        }

        // ObjectMove calls MoveDownFinish on this object when the move ends.
        GetComponent<ObjectMove>().BeginMove(transform.position, targetPosition, moveSpeed, gameObject, "MoveDownFinish");
    }
    /// <summary>
    /// 此方法下移回调
    /// </summary>
    private void MoveDownFinish()
    {
        LobbyManager.Instance.CloseEndless();
        LobbyManager.Instance.CloseMain();
    }
    #endregion
    #endregion
}
