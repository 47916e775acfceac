/*
 * Runs the staged login connection and reacts to network failures. Connect opens the loading
 * screen, and after delayTime ConnectMainServer connects to the entry server. On success,
 * GetConfig asks for the game server host and port, and GetConfigCallback points JokerNetwork at
 * that address and disconnects. ConnectGameServer then connects there, and ConnectNetworkFinish
 * starts login and closes loading. Each stage is recorded in connectState, which
 * NetworkStateChanged reads to choose the prompt for an error, timeout or disconnect;
 * PromptBoxCallback then retries, returns to the login scene or quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Joker.Network;
using Joker.JokerJson;
using Joker.Log;
using System;

/// <summary>
/// 网络管理器
/// </summary>
public class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// 实例对象
    /// </summary>
    public static NetworkManager Instance;
    /// <summary>
    /// 当前连接状态
    /// </summary>
    private eConnectState connectState;
    /// <summary>
    /// 延迟时间
    /// </summary>
    private float delayTime = 0.5f;
    
    private void Start()
    {
        // The first instance survives scene loads; a later copy destroys its own object.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        JokerNetwork.ResetConfig();
      
        // Only web player builds fetch a socket policy from the server address, and the result is
        // written to the error log.
        if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            //WebPlayer下socket需要做的一些配置,请检查用户目录下是否有 crossdomain.xml 文件
            bool isAvailable = Security.PrefetchSocketPolicy(JokerNetwork.GetServer().serverAddress, 843, 3000);           
            Debug.LogError("WebPlayer连接策略结果：" +isAvailable);
        }
    }

    /// <summary>
    /// 连接网络服务器
    /// </summary>
    public void Connect()
    {
        // This overload always shows loading; Connect(false) skips it, and both wait delayTime
        // (0.5 s) before connecting.
        LoadingManager.Instance.Open();
        CountdownManager.Instance.StartCountdown(delayTime, ConnectMainServer);
    }

    /// <summary>
    ///  连接网络服务器
    /// </summary>
    /// <param name="loadingSwitch">是否开启Loading界面</param>
    public void Connect(bool loadingSwitch)
    {
        if (loadingSwitch == true)
        {
            LoadingManager.Instance.Open();
        }
        CountdownManager.Instance.StartCountdown(delayTime, ConnectMainServer);
    }    

    /// <summary>
    /// 连接入口服务器
    /// </summary>
    private void ConnectMainServer()
    {
        DebugManager.Log("开始连接入口服务器！");
        JokerNetwork.ResetConfig();
        connectState = eConnectState.StartConnectMainServer;
        JokerNetwork.AddNetworkStateChangedCallback(NetworkStateChanged);        
        JokerNetwork.Connect((bool connectSwitch) => 
        {
            DebugManager.Log("连接入口服务器结果:" + connectSwitch);
            // A failed connect keeps the failure state, whose state changes open the prompts.
            if (!connectSwitch)
            {
                connectState = eConnectState.ConnectMainServerFailure;
                return;
            }
            connectState = eConnectState.ConnectMainServerSuccess;
            // GetConfig runs delayTime later, while connectState reads ConnectMainServerSuccess, a
            // stage whose network failures open no prompt.
            CountdownManager.Instance.StartCountdown(delayTime, GetConfig);
            DebugManager.Log("连接入口服务器成功！");
        });
    }

    /// <summary>
    /// 获取配置信息
    /// </summary>
    private void GetConfig()
    {
        connectState = eConnectState.StartGetConfig;
        DebugManager.Log("获取配置信息");
        JsonObject jsonData = new JsonObject();
        // A new random uid is generated for every request, so repeated calls never reuse one.
        jsonData.Add("uid", Guid.NewGuid().ToString());
        jsonData.Add("version", "1.0.2");
        JokerNetwork.Send("gate.gateHandler.queryEntry", jsonData, GetConfigCallback);
    }

    /// <summary>
    /// 获取配置信息回调
    /// </summary>
    /// <param name="jsonObject">数据对象</param>
    private void GetConfigCallback(JsonObject jsonObject)
    {
        if (JokerNetwork.CheckDataLegitimacy(jsonObject))
        {
            connectState = eConnectState.GetConfigSuccess;
            DebugManager.Log("配置信息:" + jsonObject.ToString());
            string tIp = Convert.ToString(jsonObject["host"]);
            int tPort = Convert.ToInt32(jsonObject["port"]);
            // Host and port from the reply become the target of the next Connect; the entry
            // connection is dropped while connectState reads GetConfigSuccess, a stage that opens
            // no prompt.
            JokerNetwork.SetServer(tIp, tPort);
            JokerNetwork.Disconnect();
            CountdownManager.Instance.StartCountdown(delayTime, ConnectGameServer);
        }
        else 
        {
            connectState = eConnectState.GetConfigFailure;
            // A reply that fails CheckDataLegitimacy opens the connect-failure prompt at once
            // instead of waiting for a network event.
            SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.NetworkConnectFailure, PromptBoxCallback);
        }
    }

    /// <summary>
    /// 连接游戏服务器
    /// </summary>
    private void ConnectGameServer()
    {
        connectState = eConnectState.StartConnectGameServer;
        DebugManager.Log("开始连接游戏服务器");
        JokerNetwork.Connect((bool connectSwitch) => 
        {
            // As with the entry server, a failed connect only records the failure; any prompt
            // comes from NetworkStateChanged.
            if (!connectSwitch)
            {
                connectState = eConnectState.ConnectGameServerFailure;
                return;
            }
            connectState = eConnectState.ConnectGameServerSuccess;
            DebugManager.Log("连接游戏服务器成功");                      
            ConnectNetworkFinish();
        });
    }    

    /// <summary>
    /// 检查是否重连
    /// </summary>
    /// <param name="promptId">提示框Id</param>
    /// <param name="callBack">回调方法</param>
    /// <param name="logMessage">日志信息</param>
    private void ReConnectCheck(string promptId, Action<ePromptBoxOperationType> callBack, string logMessage)
    {
        // Opens the prompt with the given callback and writes the message to JokerNetworkDebug's
        // error log.
        SingletonManager<PromptBoxManager>.Instance.Open(promptId, callBack);
        JokerNetworkDebug.LogError(logMessage);
    }

    /// <summary>
    /// 连接成功完成
    /// </summary>
    private void ConnectNetworkFinish()
    {
        // A zero countdown hands the login start to CountdownManager instead of running it inside
        // the network callback.
        CountdownManager.Instance.StartCountdown(0, () =>
        {
            DebugManager.Log("连接网络完毕,开始登录！");
            // LoginManager may be absent; loading closes either way.
            if (LoginManager.Instance != null)
            {
                LoginManager.Instance.Initial();
            }
            LoadingManager.Instance.Close();
        });
    }   

    /// <summary>
    /// 提示框响应
    /// </summary> 
    /// <param name="operationType">操作类型</param>
    private void PromptBoxCallback(ePromptBoxOperationType operationType)
    {
        if (operationType == ePromptBoxOperationType.Confirm)
        {
            // On the login scene, Confirm retries the whole chain with loading shown; on any other
            // scene, it loads Scene_Login instead of reconnecting.
            if (GameSceneManager.IsScene("Scene_Login"))
            {
                DebugManager.Log("重新连接！");
                Connect();
            }
            else
            {
                DebugManager.Log("跳转到登录场景！");
                UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Login");
            }
        }
        else if (operationType == ePromptBoxOperationType.Cancel)
        {
            // Cancel quits; any other operation type does nothing.
            Application.Quit();
        }
    }

    /// <summary>
    /// 处理网络回调
    /// </summary> 
    /// <param name="networkState">网络状态</param>
    private void NetworkStateChanged(eNetworkState networkState)
    {
        // Only error, timeout and disconnect states are handled; any other state change is
        // ignored.
        if (networkState == eNetworkState.Error || networkState == eNetworkState.TimeOut || networkState == eNetworkState.Disconnected)
        {
            switch (connectState)
            {
                // In each prompting stage, errors and timeouts open prompt "2" and disconnects
                // open prompt "3"; only the log text differs between stages.
                case eConnectState.StartConnectMainServer:
                    if (networkState == eNetworkState.Error)
                    {
                        ReConnectCheck("2", PromptBoxCallback, "连接入口服务器出错！");
                    }
                    else if (networkState == eNetworkState.TimeOut)
                    {
                        ReConnectCheck("2", PromptBoxCallback, "连接入口服务器超时！");
                    }
                    else if (networkState == eNetworkState.Disconnected)
                    {
                        ReConnectCheck("3",  PromptBoxCallback, "网络连接断开！");
                    }
                    break;
                // A failure right after the entry connection succeeds opens no prompt.
                case eConnectState.ConnectMainServerSuccess:                    
                    break;
                case eConnectState.ConnectMainServerFailure:
                    if (networkState == eNetworkState.Error)
                    {
                        ReConnectCheck("2", PromptBoxCallback, "入口服务器出错！");
                    }
                    else if (networkState == eNetworkState.TimeOut)
                    {
                        ReConnectCheck("2", PromptBoxCallback, "入口服务器超时！");
                    }
                    else if (networkState == eNetworkState.Disconnected)
                    {
                        ReConnectCheck("3", PromptBoxCallback, "网络连接断开！");
                    }
                    break;
                case eConnectState.StartGetConfig:
                    if (networkState == eNetworkState.Error)
                    {
                        ReConnectCheck("2", PromptBoxCallback, "获取配置信息出错！");
                    }
                    else if (networkState == eNetworkState.TimeOut)
                    {
                        ReConnectCheck("2", PromptBoxCallback, "获取配置信息超时！");
                    }
                    else if (networkState == eNetworkState.Disconnected)
                    {
                        ReConnectCheck("3", PromptBoxCallback, "网络连接断开！");
                    }
                    break;
                // A state change in this stage, such as one from the Disconnect called in
                // GetConfigCallback, opens no prompt.
                case eConnectState.GetConfigSuccess:                   
                    break;
                case eConnectState.GetConfigFailure:
                    if (networkState == eNetworkState.Error)
                    {
                        ReConnectCheck("2", PromptBoxCallback, "获取配置信息错误！");
                    }
                    else if (networkState == eNetworkState.TimeOut)
                    {
                        ReConnectCheck("2", PromptBoxCallback, "获取配置信息超时！");
                    }
                    else if (networkState == eNetworkState.Disconnected)
                    {
                        ReConnectCheck("3", PromptBoxCallback, "网络连接断开！");
                    }
                    break;
                case eConnectState.StartConnectGameServer:                   
                    if (networkState == eNetworkState.Error)
                    {
                        ReConnectCheck("2", PromptBoxCallback, "连接游戏服务器错误！");
                    }
                    else if (networkState == eNetworkState.TimeOut)
                    {
                        ReConnectCheck("2", PromptBoxCallback, "连接游戏服务器超时！");
                    }
                    else if (networkState == eNetworkState.Disconnected)
                    {
                        ReConnectCheck("3", PromptBoxCallback, "网络连接断开！");
                    }
                    break;
                // Unlike the earlier success stages, a connected game server still prompts, so a
                // later drop offers a reconnect.
                case eConnectState.ConnectGameServerSuccess:
                    if (networkState == eNetworkState.Error)
                    {
                        ReConnectCheck("2", PromptBoxCallback, "连接游戏服务器错误！");
                    }
                    else if (networkState == eNetworkState.TimeOut)
                    {
                        ReConnectCheck("2", PromptBoxCallback, "连接游戏服务器超时！");
                    }
                    else if (networkState == eNetworkState.Disconnected)
                    {
                        ReConnectCheck("3", PromptBoxCallback, "网络连接断开！");
                    }
                    break;
                case eConnectState.ConnectGameServerFailure:
                    if (networkState == eNetworkState.Error)
                    {
                        ReConnectCheck("2", PromptBoxCallback, "连接游戏服务器错误！");
                    }
                    else if (networkState == eNetworkState.TimeOut)
                    {
                        ReConnectCheck("2", PromptBoxCallback, "连接游戏服务器超时！");
                    }
                    else if (networkState == eNetworkState.Disconnected)
                    {
                        ReConnectCheck("3", PromptBoxCallback, "网络连接断开！");
                    }
                    break;                        
            }
            // With connectState at None no case matches, so further events open no prompt until
            // ConnectMainServer sets a stage again; loading is closed for every handled state.
            connectState = eConnectState.None;
            LoadingManager.Instance.Close();
        }
    }
}
