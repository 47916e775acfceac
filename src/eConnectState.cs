/// <summary>
/// 连接状态
/// </summary>
public enum eConnectState
{
    None,
    /// <summary>
    /// Three stages (main server, config, game server), each with start, success and failure
    /// members.
    /// </summary>
    StartConnectMainServer,
    ConnectMainServerSuccess,
    ConnectMainServerFailure,
    StartGetConfig,
    GetConfigSuccess,
    GetConfigFailure,
    StartConnectGameServer,
    ConnectGameServerSuccess,
    ConnectGameServerFailure
}
