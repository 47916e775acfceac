namespace Joker.Network
{
    /// <summary>
    /// 网络操作码协议
    /// </summary>
    public class JokerNetworkOperationCode
    {
        #region 连接请求

        /// <summary>
        /// 获取配置
        /// </summary>
        public const string GetConfig = "gate.gateHandler.queryEntry";

        #endregion

        #region 系统类

        /// <summary>
        /// 获取客户端最新版本
        /// </summary>
        public const string GetAppNewestVersion = "connector.entryHandler.getAppNewestVersion";
        #endregion

        #region 登陆注册类

        /// <summary>
        /// 注册
        /// </summary>
        public const string Register = "logic.playerHandler.createPlayer";
        /// <summary>
        /// 登陆
        /// </summary>
        public const string Login = "connector.entryHandler.login";
        /// <summary>
        /// 获取玩家信息
        /// </summary>
        public const string GetPlayerInfo = "connector.entryHandler.getPlayerInfo";

        #endregion

        #region 战斗类

        /// <summary>
        /// 加入战斗
        /// </summary>
        public const string JoinBattle = "logic.matchHandler.join";
        /// <summary>
        /// 战斗开始
        /// </summary>
        public const string BattleStart = "onMatchBegin";
        /// <summary>
        /// 获取问题
        /// </summary>
        public const string GetQuestion = "logic.matchHandler.getQuestion";
        /// <summary>
        /// 回答
        /// </summary>
        public const string Answer = "logic.matchHandler.answer";
        /// <summary>
        /// 回答结果
        /// </summary>
        public const string AnswerResult = "onPlayerAnswer";
        /// <summary>
        /// 战斗结果
        /// </summary>
        public const string BattleResult = "connector.entryHandler.battleresult";

        #endregion

        #region 无尽答题

        /// <summary>
        /// 开始
        /// </summary>
        public const string EndlessByJoinBattle = "logic.matchHandler.startYDDD";
        /// <summary>
        /// 开始答题
        /// </summary>
        public const string EndlessByGetQuestions = "logic.matchHandler.getYDDDQuestion";
        /// <summary>
        /// 发送答题结果
        /// </summary>
        public const string EndlessBySendResult = "logic.matchHandler.sendYDDDResult";

        #endregion

        #region 好友类

        /// <summary>
        /// 获取好友合集
        /// </summary>
        public const string GetFriends = "logic.playerHandler.getFriendList";
        /// <summary>
        /// 赠送体力
        /// </summary>
        public const string GivePhysical = "logic.playerHandler.sendTili";
        /// <summary>
        /// 添加好友
        /// </summary>
        public const string AddFriend = "logic.playerHandler.addFriend";
        /// <summary>
        /// 删除好友
        /// </summary>
        public const string DeleteFriend = "logic.playerHandler.delFriend";
        /// <summary>
        /// 获取玩家PK所需信息（战力）
        /// </summary>
        public const string GetFriendInfo = "logic.playerHandler.getPlayerFightInfo";

        #endregion

        #region 机构排名

        /// <summary>
        /// 获取机构列表
        /// </summary>
        public const string GetRegionInfo = "connector.entryHandler.getRegisterInfo";

        #endregion

        #region 排名类

        /// <summary>
        /// 获取个人排名
        /// </summary>
        public const string GetPersonalRank = "rank.rankHandler.getYdddRank";
        /// <summary>
        /// 获取公司排名
        /// </summary>
        public const string GetCompanyRank = "rank.rankHandler.getInstitutionRank";

        #endregion

        #region 题库

        /// <summary>
        /// 获取成员提出的问题
        /// </summary>
        public const string GetProposeQuestion = "logic.playerHandler.GetQACount";
        /// <summary>
        /// 添加问题
        /// </summary>
        public const string SubmitProposeQuestion = "logic.playerHandler.sendQA";

        #endregion

        #region 公告类

        /// <summary>
        /// 获取服务端通知
        /// </summary>
        public const string GetServerNotice = "rank.rankHandler.GetNotice2";
        /// <summary>
        /// 获取游戏公告
        /// </summary>
        public const string GetGameNotice = "rank.rankHandler.GetNotice";

        #endregion

        #region
        /// <summary>
        /// 用户主动退出战斗
        /// </summary>
        public const string CancelChallenge = "logic.matchHandler.cancelMatch";
        /// <summary>
        /// 对战退出game
        /// </summary>
        public const string ExitBattle = "logic.matchHandler.exitMatch";
        #endregion

        #region 邮件类

        /// <summary>
        /// 发送注册验证码
        /// </summary>
        public const string SendVerificationCodeByRegister = "logic.playerHandler.GetVerifyCode";
        /// <summary>
        /// 发送登陆验证码
        /// </summary>
        public const string SendVerificationCodeByLogin = "logic.playerHandler.GetVerifyCodeLogin";
        /// <summary>
        /// 获取常规类的邮件
        /// </summary>
        public const string GetMailByNormal = "logic.playerHandler.getMails";
        /// <summary>
        /// 获取历史PK结果
        /// </summary>
        public const string GetMailByChallengeHistory = "logic.playerHandler.getMailsMatchResult";
        /// <summary>
        /// 获取新的未处理PK邀请
        /// </summary>
        public const string GetMailByNewChallenge = "logic.playerHandler.getMailsChallengeOffline";
        /// <summary>
        /// 接受邮件
        /// </summary>
        public const string MailByReceive = "logic.playerHandler.receiveMail";
        /// <summary>
        /// 邮件添加好友
        /// </summary>
        public const string MailByAddFriend = "logic.playerHandler.addFriend";
        /// <summary>
        /// 邮件拒绝挑战
        /// </summary>
        public const string MailByRefuseChallenge = "logic.matchHandler.cancelChallengeOffLine";
        /// <summary>
        /// 邮件接受挑战
        /// </summary>
        public const string MailByAgreeChallenge = "logic.matchHandler.startChallengeOffLine";
        /// <summary>
        /// 邮件PK结果
        /// </summary>
        public const string MailByPKResult = "logic.playerHandler.getMatchResultInfo";
        /// <summary>
        /// 邮件挑战请求
        /// </summary>
        public const string MailByChallenge = "logic.matchHandler.challengeFriend";
        /// <summary>
        /// 接受新挑战
        /// </summary>
        public const string ReceiveNewChallenge = "onChallengeFriend";
        /// <summary>
        /// 挑战者取消
        /// </summary>
        public const string ReceiveCancelNewChallenge = "onCancelChallengeFriend";
        /// <summary>
        /// 新挑战请求
        /// </summary>
        public const string NewChallenge = "logic.matchHandler.answerChallenge";

        #endregion

        #region 道具类

        /// <summary>
        /// 获取道具合集
        /// </summary>
        public const string GetProps = "logic.playerHandler.getItem";
        /// <summary>
        /// 购买道具
        /// </summary>
        public const string BuyProp = "logic.playerHandler.buyItem";
        /// <summary>
        /// 使用道具
        /// </summary>
        public const string UseProp = "logic.matchHandler.useItem";
        /// <summary>
        /// 接受道具的作用
        /// </summary>
        public const string ReceiveUseProp = "onUseItem";

        #endregion

        #region 角色类

        #region 关卡类

        /// <summary>
        /// 获取题库类型经验
        /// </summary>
        public const string GetQuestionTypeExperiences = "logic.playerHandler.getPlayerHuatiExp";
        /// <summary>
        /// 获取问题类型
        /// </summary>
        public const string GetQuestionTypes = "logic.playerHandler.getPlayerHuatiExpNew";
        #endregion

        #region 角色
        /// <summary>
        /// 获取角色信息
        /// </summary>
        public const string GetRoleInfos = "logic.playerHandler.getPlayerRoleInfo";
        /// <summary>
        /// 切换服饰
        /// </summary>
        public const string RoleChangeClothe = "logic.playerHandler.EquipClothe";
        /// <summary>
        /// 购买服饰
        /// </summary>
        public const string BuyClothe = "logic.playerHandler.buyClothe";
        #endregion

        #region 登出
        /// <summary>
        /// 登出
        /// </summary>
        public const string Logout = "connector.entryHandler.exit";
        #endregion

        #endregion

        #region 商店类

        #region 角色
        /// <summary>
        /// 购买角色
        /// </summary>
        public const string BuyRole = "logic.playerHandler.buyRole";
        /// <summary>
        /// 使用角色
        /// </summary>
        public const string UseRole = "logic.playerHandler.useRole";
        #endregion

        #region 货币
        /// <summary>
        /// 获取货币信息
        /// </summary>
        public const string GetCurrencys = "logic.playerHandler.GetPlayerCurrency";
        /// <summary>
        /// 购买货币
        /// </summary>
        public const string BuyCurrency = "logic.playerHandler.GetPlayerCurrency";
        #endregion

        #endregion

        /// <summary>
        /// 获取对话列表
        /// </summary>
        public const string GetTalks = "logic.playerHandler.GetTalkConfig";
        /// <summary>
        /// 发送对话
        /// </summary>
        public const string SendTalk = "logic.matchHandler.talk";
        /// <summary>
        /// 接受对话
        /// </summary>
        public const string ReceiveTalk = "onTalk";

        #region 赛事

        /// <summary>
        /// 获取赛事列表
        /// </summary>
        public const string GetMatchs = "logic.matchHandler.getCompetitionList";
        /// <summary>
        /// 加入比赛
        /// </summary>
        public const string JoinMatch = "logic.matchHandler.playerCompetitionJoin";
        /// <summary>
        /// 观看比赛
        /// </summary>
        public const string WatchMatch = "logic.matchHandler.observeCompetitionJoin";
        /// <summary>
        /// 观看赛事时接收问题和答案
        /// </summary>
        public const string WatchReceiveQuestionAndAnswer = "pushQuestion";
        /// <summary>
        /// 赛事玩家加入
        /// </summary>
        public const string ReceiveMatchPlayerJoin = "onSyncInfo";

        #endregion

        #region 微信商店

        /// <summary>
        /// 获取钻石列表
        /// </summary>
        public const string GetDiamondStore = "getDiamondStore";
        /// <summary>
        /// 获取金币列表
        /// </summary>
        public const string GetCoinStore = "getCoinStore";
        /// <summary>
        /// 获取体力列表
        /// </summary>
        public const string GetPhysicalStore = "getPhysicalStore";
        /// <summary>
        /// 购买钻石
        /// </summary>
        public const string BuyDiamond = "buyDiamond";
        /// <summary>
        /// 购买金币
        /// </summary>
        public const string BuyCoin = "buyCoin";
        /// <summary>
        /// 购买体力
        /// </summary>
        public const string BuyPhysical = "buyPhysical";
        #endregion
    }
}
