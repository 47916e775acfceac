using Joker.JokerJson;
using Joker.Log;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Joker.Network
{
    /// <summary>
    /// Owns one socket connection, the protocol on top of it, and request ids. After Dispose,
    /// disposed stays true until the next Initial, so a socket is not cleaned up a second time.
    /// </summary>
    public class JokerNetworkPeer : IDisposable
    {
        #region 属性字段

        /// <summary>
        /// 网络状态
        /// </summary>
        private eNetworkState networkState;
        /// <summary>
        /// 当前请求Id
        /// </summary>
        private uint requestId = 1;
        /// <summary>
        /// 接收事件管理
        /// </summary>
        private JokerNetworkEvent eventManager;
        /// <summary>
        /// 用于连接超时检查后启用连接的线程阻止
        /// </summary>
        private ManualResetEvent timeoutEvent = new ManualResetEvent(false);
        /// <summary>
        /// 连接超时时间
        /// </summary>
        private int timeOut = 8000;
        /// <summary>
        /// Socket
        /// </summary>
        private Socket pomeloSocket;
        /// <summary>
        /// 发送数据协议
        /// </summary>
        private JokerNetworkProtocol protocol;
        /// <summary>
        /// 是否释放资源
        /// </summary>
        private bool disposed;

        /// <summary>
        /// 发送空数据
        /// </summary>
        private JsonObject sendEmptyMessage = new JsonObject();

        #endregion

        #region 构造方法

        /// <summary>
        /// 发起连接
        /// </summary>
        /// <param name="serverAddress"></param>
        /// <param name="serverPort"></param>
        /// <param name="callBack"></param>
        public void Initial(string serverAddress, int serverPort, ProtocolType protocolType, int timeOut, Action callBack = null)
        {
            // This value becomes the connect wait in milliseconds, replacing the default of 8000.
            this.timeOut = timeOut;
            // The event must be unsignalled before connecting, otherwise a signal left from an
            // earlier attempt would end the wait at once.
            timeoutEvent.Reset();
            // A peer connected again after Dispose owns a new socket, which a later Dispose releases.
            disposed = false;

            // The event manager survives reconnects of the same peer; Dispose only empties it.
            if (eventManager == null)
                eventManager = new JokerNetworkEvent();

            // Start connect
            NetworkChanged(eNetworkState.Connecting);

            // Only an IPv4 address is accepted, because the socket is created as InterNetwork.
            IPAddress tIPAddress = null;

            try
            {
                var hostAddress = Dns.GetHostAddresses(serverAddress);
                foreach (var address in hostAddress)
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        tIPAddress = address;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // A DNS failure is reported as the Error state and returns quietly. A name that
                // resolves only to non-IPv4 addresses throws on the next line instead.
                NetworkChanged(eNetworkState.Error);
                return;
            }

            if (tIPAddress == null) throw new Exception("无法解析主机 : " + serverAddress);

            // The socket is reused if one exists. Dispose sets it to null after closing, so a new
            // one is created next time.
            if (pomeloSocket == null) pomeloSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, protocolType);

            var endPoint = new IPEndPoint(tIPAddress, serverPort);

            // The callback runs on a thread-pool thread, so NetworkChanged and callBack can run
            // off the main thread.
            pomeloSocket.BeginConnect(endPoint, new AsyncCallback((result) =>
            {
                try
                {
                    #region Connect

                    // EndConnect throws SocketException on failure. The protocol exists only after
                    // this succeeds, so Connect() before this point would hit a null protocol.
                    pomeloSocket.EndConnect(result);
                    protocol = new JokerNetworkProtocol(this, pomeloSocket);

                    NetworkChanged(eNetworkState.Connected);

                    #region 在连接成功后执行回调

                    if (callBack != null) callBack();

                    #endregion

                    #endregion
                }
                catch (SocketException)
                {
                    // If the timeout already fired, that state is kept instead of being
                    // overwritten with Error.
                    if (networkState != eNetworkState.TimeOut) NetworkChanged(eNetworkState.Error);
                    Dispose();
                }
                finally
                {
                    // This signals on success and failure alike, which releases the wait in
                    // Initial.
                    timeoutEvent.Set();
                }
            }), pomeloSocket);

            #region IsTimeout

            // On web player and WebGL builds the calling thread is not blocked and no timeout
            // check is made.
            if (Application.platform != RuntimePlatform.OSXWebPlayer
                && Application.platform != RuntimePlatform.WebGLPlayer
                && Application.platform != RuntimePlatform.WindowsWebPlayer)
            {
                // This blocks the calling thread for up to timeOut milliseconds, or until the
                // connect callback has signalled; a connect still pending then is a timeout.
                timeoutEvent.WaitOne(this.timeOut, false);
                if (networkState != eNetworkState.Connected && networkState != eNetworkState.Error)
                {
                    // Timeout error. 
                    NetworkChanged(eNetworkState.TimeOut);
                    Dispose();
                }
            }

            #endregion
        }

        #region 事件状态更改

        /// <summary>
        /// 网络状态改变事件
        /// </summary>
        public event Action<eNetworkState> NetworkStateChangedEvent;
        /// <summary>
        /// 状态更改
        /// </summary>
        /// <param name="state"></param>
        private void NetworkChanged(eNetworkState state)
        {
                // This can run on either the socket thread or the caller's thread. There is no
                // locking.
                networkState = state;
                if (NetworkStateChangedEvent != null) NetworkStateChangedEvent(state);
        }

        #endregion

        #endregion

        #region 构造方法

        /// <summary>
        /// Hello
        /// </summary>
        public void Connect()
        {
            Connect(null, null);
        }
        /// <summary>
        /// Hello with UserInfo
        /// </summary>
        /// <param name="user"></param>
        public void Connect(JsonObject user)
        {
            Connect(user, null);
        }
        /// <summary>
        /// Hello with handshakeCallBack
        /// </summary>
        /// <param name="handshakeCallback"></param>
        public void Connect(Action<JsonObject> handshakeCallback)
        {
            Connect(null, handshakeCallback);
        }
        /// <summary>
        /// Initial.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="handshakeCallback"></param>
        public bool Connect(JsonObject user, Action<JsonObject> handshakeCallback)
        {
            try
            {
                // protocol is null until EndConnect succeeds. The NullReferenceException that
                // causes is caught here and reported as false.
                protocol.Start(user, handshakeCallback);
                return true;
            }
            catch (Exception e)
            {
                JokerNetworkDebug.LogError(e.ToString());
                return false;
            }
        }

        #endregion

        #region 数据控制

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="operationCode"></param>
        /// <param name="callBack"></param>
        public uint Send(string operationCode, Action<JsonObject> callBack)
        {
            return Send(operationCode, sendEmptyMessage, callBack);
        }
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="operationCode"></param>
        /// <param name="message"></param>
        /// <param name="callBack"></param>
        public uint Send(string operationCode, JsonObject message, Action<JsonObject> callBack)
        {
            // The slot is registered before the bytes go out, so a fast reply always finds its
            // callback.
            eventManager.AddSendCallBack(requestId, operationCode, message, callBack);
            protocol.Send(operationCode, requestId, message);
            requestId++;
            // The id returned is the next one to be used, not the id of the message just sent.
            return requestId;
        }
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="operationCode"></param>
        /// <param name="message"></param>
        /// <param name="callBack"></param>
        /// <param name="requestCount"></param>
        public uint Send(string operationCode, JsonObject message, Action<JsonObject> callBack, int requestCount)
        {
            eventManager.AddSendCallBack(requestId, operationCode, message, callBack, requestCount);
            protocol.Send(operationCode, requestId, message);
            requestId++;
            return requestId;
        }
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="operationCode"></param>
        /// <param name="message"></param>
        /// <param name="callBack"></param>
        /// <param name="surplusRequestCount"></param>
        /// <param name="totalRequestCount"></param>
        public uint Send(string operationCode, JsonObject message, Action<JsonObject> callBack, int surplusRequestCount, int totalRequestCount)
        {
            eventManager.AddSendCallBack(requestId, operationCode, message, callBack, surplusRequestCount, totalRequestCount);
            protocol.Send(operationCode, requestId, message);
            requestId++;
            return requestId;
        }
        /// <summary>
        /// 移除发送回调
        /// </summary>
        /// <param name="operationCode"></param>
        public void RemoveSendCallback(string operationCode)
        {
            eventManager.RemoveSendCallback(operationCode);
        }

        /// <summary>
        /// 推送消息
        /// </summary>
        /// <param name="operationCode"></param>
        /// <param name="message"></param>
        public void Notify(string operationCode, JsonObject message)
        {
            protocol.Send(operationCode, message);
        }
        /// <summary>
        /// 接收消息
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="callBack"></param>
        public void Receive(string eventName, Action<JsonObject> callBack)
        {
            eventManager.AddReceiveEvent(eventName, callBack);
        }
        /// <summary>
        /// 移除接收事件
        /// </summary>
        /// <param name="eventName"></param>
        public void RemoveReceive(string eventName)
        {
            eventManager.RemoveReceiveEvent(eventName);
        }

        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="message"></param>
        internal void ProcessMessage(JokerNetworkMessage message)
        {
            // Replies and pushes that arrive in any state other than Connected are dropped.
            if (networkState == eNetworkState.Connected)
            {
                if (message.type == JokerNetworkMessageType.Response)
                {
                    eventManager.InvokeSendCallBack(message.id, message.operationCode, message.data);
                }
                else if (message.type == JokerNetworkMessageType.Push)
                {
                    eventManager.InvokeReceiveEvent(message.operationCode, message.data);
                }
            }
        }

        #endregion

        #region 断开连接

        /// <summary>
        /// 断开连接
        /// </summary>
        public void Disconnect()
        {
            // Resources are released before Disconnected is raised, so listeners see a closed
            // peer.
            Dispose();

            NetworkChanged(eNetworkState.Disconnected);
        }

        #endregion

        #region 资源释放

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// 释放資源
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // The protocol is closed first so that it stops using the socket before the
                    // socket is shut down.
                    if (protocol != null) protocol.Close();
                    if (eventManager != null) eventManager.Dispose();

                    try
                    {
                        // If the socket is unconnected, this throws. The exception is only logged,
                        // and the socket is still closed.
                        pomeloSocket.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception e)
                    {
                        JokerNetworkDebug.Log(e.ToString());
                    }
                    finally
                    {
                        if (pomeloSocket != null) pomeloSocket.Close();
                        pomeloSocket = null;
                    }

                    disposed = true;
                }
            }
        }

        #endregion
    }
}
