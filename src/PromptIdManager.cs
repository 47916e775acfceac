using UnityEngine;

/// <summary>
/// 提示管理类
/// </summary>
public class PromptIdManager
{
	//暂未开放
	public const string ZanWeiKaiFang = "1";

	//网络连接失败
	public const string NetworkConnectFailure = "2";

	//网络已断开
	public const string NetworkDisconnect = "3";

	//提交反馈问题成功
	public const string SubmitProposeQuestionSuccess = "4";
	//提交反馈问题失败
	public const string SubmitProposeQuestionFailure = "5";

	//验证码发送成功
	public const string VerificationCodeSendSuccess = "6";
	//验证码发送失败
	public const string VerificationCodeSendFailure = "7";

	//帐号已存在！
	public const string AccountAlreadyExist = "8";
	//操作过于频繁！
	public const string OperationFrequencyTooFast = "9";
	//验证码错误！
	public const string VerificationCodeError = "10";
	//注册成功！
	public const string RegisterSuccess = "11";
	//注册失败！
	public const string RegisterFailure = "12";
	//昵称格式错误！
	public const string NicknameError = "13";
	//操作过于频繁！真正的手机号码！
	public const string PhoneNumberError = "14";
	//昵称已经存在！
	public const string NicknameAlreadyExist = "15";
	//请选择省份！
	public const string PleaseSelectProvince = "16";
	//请选择城市！
	public const string PleaseSelectCity = "17";
	//请选择区域！
	public const string PleaseSelectRegion = "18";
	//请选择公司！
	public const string PleaseSelectCompany = "19";

	//帐号不存在！
	public const string AccountNotExist = "20";
	//登陆成功！
	public const string LoginSuccess = "21";
	//登陆失败！
	public const string LoginFailure = "22";
	//网络连接超时！
	public const string NetworkTimeout = "23";

	//您持有的元宝不足！
	public const string PriceShortage = "24";

	//领取成功！
	public const string MailReceiveSuccess = "25";
	//领取失败！
	public const string MailReceiveFailure = "26";
	//数据错误！
	public const string DataError = "27";
	//你们已经成功成为好友！
	public const string SuccessAddFriend = "28";
	//请求已发送！
	public const string RequestSend = "29";
	//通过好友赠送，获得体力！
	public const string PhysicalGiveSuccess = "30";
	//匹配失败！
	public const string MatchFailure = "31";
	//正在连接对战服务器！
	public const string EnemyMatching = "32";
	//体力不足！
	public const string PhysicalNoEnough = "33";
	//其他错误！
	public const string OtherError = "34";
	//不是你的好友！
	public const string NotFriend = "35";
	//等待对方确认结果..
	public const string WaitMatchResult = "36";
	//对方已经取消！
	public const string EnemyCancelChallenge = "37";
	//购买成功！
	public const string BuySuccess = "38";
	//购买失败！
	public const string BuyFailure = "39";
	//使用成功！
	public const string UseSuccess = "40";
	//使用失败！
	public const string UseFailure = "41";
	//未解锁!
	public const string NotUnlock = "42";
	//您的账号目前为游客身份，如注销，将有可能无法找回您之前的游戏数据，请确认是否要注销？
	public const string IsLogoutAccount = "43";
	//注销成功，进入登陆画面！
	public const string LogoutSuccess = "44";
	//注销失败！
	public const string LogoutFailure = "45";

    //是否要购买金币？
    public const string BuyCoin = "46";

    //是否要购买体力？
    public const string BuyPhysical = "47";

    //你们已经是好友啦！
    public const string AlreadyIsFriend = "48";

    //不能添加自己为好友！
    public const string CannotAddSelfFriend = "49";

    //删除好友成功！
    public const string DeleteSuccess = "50";

    //删除好友失败！
    public const string DeleteFailure = "51";

    //退出匹配？
    public const string ExitMatch = "52";

    //您的账号目前为游客身份，是否需要自动注册！
    public const string AccountNotAlreadyExistToAutoRegister = "53";

    //验证码错误，请重新绑定！
    public const string VerificationCodeErrorToAutoRegister = "54";

    //注册失败，请重新绑定！
    public const string RegisterFailureToAutoRegister = "55";

    //注册超时，请重新绑定！
    public const string RegisterTimeOutToAutoRegister = "56";

    //注册超时，是否切换手机号？
    public const string RegisterTimeOut = "57";

	//游戏需要更新到最新版本？
	public const string GameUpdate = "58";
}
