using Joker.JokerJson;
using Joker.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Joker.Network
{
    /// <summary>
    /// 通讯协议：数据包为1字节类型+3字节大端长度+包体；握手后按心跳间隔发送心跳，
    /// 数据消息为标记字节+请求Id(128进制)+路由+Json包体
    /// </summary>
    public class JokerNetworkProtocol
    {
        #region 属性字段

        /// <summary>
        /// 连接者
        /// </summary>
        private JokerNetworkPeer peer;
        /// <summary>
        /// Socket
        /// </summary>
        private Socket socket;
        /// <summary>
        /// 协议状态
        /// </summary>
        private ProtocolState state = ProtocolState.Start;
        /// <summary>
        /// 握手回调
        /// </summary>
        private Action<JsonObject> handshakeCallback;
        /// <summary>
        /// 请求Id对应的路由，用于响应
        /// </summary>
        private Dictionary<uint, string> routes = new Dictionary<uint, string>();
        /// <summary>
        /// 握手完成前等待发送的消息
        /// </summary>
        private List<byte[]> waitingPackages = new List<byte[]>();
        /// <summary>
        /// 心跳计时器
        /// </summary>
        private Timer heartbeatTimer;
        /// <summary>
        /// 心跳间隔(单位:毫秒)
        /// </summary>
        private int heartbeatInterval;
        /// <summary>
        /// 最后收到数据的时间
        /// </summary>
        private DateTime lastReceiveTime = DateTime.UtcNow;
        /// <summary>
        /// 发送锁
        /// </summary>
        private object sendLock = new object();

        #endregion

        #region 构造方法

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="peer"></param>
        /// <param name="socket"></param>
        public JokerNetworkProtocol(JokerNetworkPeer peer, Socket socket)
        {
            this.peer = peer;
            this.socket = socket;
        }

        #endregion

        #region 握手

        /// <summary>
        /// 开始握手并开始接收数据
        /// </summary>
        /// <param name="user"></param>
        /// <param name="handshakeCallback"></param>
        public void Start(JsonObject user, Action<JsonObject> handshakeCallback)
        {
            this.handshakeCallback = handshakeCallback;
            state = ProtocolState.Handshaking;

            JsonObject sys = new JsonObject();
            sys.Add("type", "joker-socket");
            sys.Add("version", "1.0.0");
            JsonObject handshake = new JsonObject();
            handshake.Add("sys", sys);
            handshake.Add("user", user ?? new JsonObject());

            Thread receiveThread = new Thread(Receive);
            receiveThread.IsBackground = true;
            receiveThread.Start();

            Write(Package(PackageType.HandShake, Encoding.UTF8.GetBytes(handshake.ToString())));
        }

        /// <summary>
        /// 处理握手响应
        /// </summary>
        /// <param name="data"></param>
        private void ProcessHandshake(JsonObject data)
        {
            if (!data.ContainsKey("code") || Convert.ToInt32(data["code"]) != 200)
            {
                JokerNetworkDebug.LogError("握手失败：" + data);
                peer.Disconnect();
                return;
            }

            JsonObject sys = data.ContainsKey("sys") ? data["sys"] as JsonObject : null;
            if (sys != null && sys.ContainsKey("heartbeat"))
            {
                heartbeatInterval = Convert.ToInt32(sys["heartbeat"]) * 1000;
            }

            Write(Package(PackageType.HandShake_Ack, new byte[0]));

            List<byte[]> packages;
            lock (sendLock)
            {
                state = ProtocolState.Working;
                packages = waitingPackages;
                waitingPackages = new List<byte[]>();
            }
            foreach (byte[] package in packages) Write(package);

            if (heartbeatInterval > 0)
            {
                heartbeatTimer = new Timer(Heartbeat, null, heartbeatInterval, heartbeatInterval);
            }

            if (handshakeCallback != null) handshakeCallback(data);
        }

        #endregion

        #region 心跳

        /// <summary>
        /// 发送心跳，服务器超过两个心跳间隔无数据时断开
        /// </summary>
        /// <param name="stateInfo"></param>
        private void Heartbeat(object stateInfo)
        {
            if (state != ProtocolState.Working) return;

            if ((DateTime.UtcNow - lastReceiveTime).TotalMilliseconds > heartbeatInterval * 2)
            {
                JokerNetworkDebug.Log("心跳超时");
                peer.Disconnect();
                return;
            }

            Write(Package(PackageType.HeartBeat, new byte[0]));
        }

        #endregion

        #region 发送

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="route"></param>
        /// <param name="id"></param>
        /// <param name="message"></param>
        public void Send(string route, uint id, JsonObject message)
        {
            lock (sendLock) routes[id] = route;
            SendData(Encode(JokerNetworkMessageType.Request, id, route, message));
        }

        /// <summary>
        /// 发送通知
        /// </summary>
        /// <param name="route"></param>
        /// <param name="message"></param>
        public void Send(string route, JsonObject message)
        {
            SendData(Encode(JokerNetworkMessageType.Notify, 0, route, message));
        }

        /// <summary>
        /// 发送数据包，握手完成前先缓存
        /// </summary>
        /// <param name="body"></param>
        private void SendData(byte[] body)
        {
            byte[] package = Package(PackageType.Data, body);
            lock (sendLock)
            {
                if (state == ProtocolState.Closed) return;
                if (state != ProtocolState.Working)
                {
                    waitingPackages.Add(package);
                    return;
                }
            }
            Write(package);
        }

        /// <summary>
        /// 写入Socket
        /// </summary>
        /// <param name="package"></param>
        private void Write(byte[] package)
        {
            try
            {
                lock (sendLock)
                {
                    if (state == ProtocolState.Closed) return;
                    socket.Send(package);
                }
            }
            catch (Exception e)
            {
                JokerNetworkDebug.Log(e.Message);
                peer.Disconnect();
            }
        }

        #endregion

        #region 编码

        /// <summary>
        /// 数据包：类型+3字节长度+包体
        /// </summary>
        public static byte[] Package(PackageType type, byte[] body)
        {
            byte[] package = new byte[body.Length + 4];
            package[0] = (byte)type;
            package[1] = (byte)(body.Length >> 16);
            package[2] = (byte)(body.Length >> 8);
            package[3] = (byte)body.Length;
            Array.Copy(body, 0, package, 4, body.Length);
            return package;
        }

        /// <summary>
        /// 消息：标记字节(类型左移1位，最低位为路由压缩)+请求Id+路由+Json
        /// </summary>
        public static byte[] Encode(JokerNetworkMessageType type, uint id, string route, JsonObject message)
        {
            MemoryStream stream = new MemoryStream();
            stream.WriteByte((byte)((int)type << 1));
            if (type == JokerNetworkMessageType.Request || type == JokerNetworkMessageType.Response)
            {
                do
                {
                    byte b = (byte)(id & 0x7f);
                    id >>= 7;
                    stream.WriteByte(id > 0 ? (byte)(b | 0x80) : b);
                } while (id > 0);
            }
            if (type != JokerNetworkMessageType.Response)
            {
                byte[] routeBytes = Encoding.UTF8.GetBytes(route);
                stream.WriteByte((byte)routeBytes.Length);
                stream.Write(routeBytes, 0, routeBytes.Length);
            }
            byte[] body = Encoding.UTF8.GetBytes((message ?? new JsonObject()).ToString());
            stream.Write(body, 0, body.Length);
            return stream.ToArray();
        }

        /// <summary>
        /// 解码消息；响应的路由为空，由请求Id查找
        /// </summary>
        public static JokerNetworkMessage Decode(byte[] buffer)
        {
            JokerNetworkMessage message = new JokerNetworkMessage();
            int offset = 0;
            byte flag = buffer[offset++];
            message.type = (JokerNetworkMessageType)((flag >> 1) & 0x07);
            if (message.type == JokerNetworkMessageType.Request || message.type == JokerNetworkMessageType.Response)
            {
                int shift = 0;
                byte b;
                do
                {
                    b = buffer[offset++];
                    message.id |= (uint)(b & 0x7f) << shift;
                    shift += 7;
                } while ((b & 0x80) != 0);
            }
            if (message.type != JokerNetworkMessageType.Response)
            {
                if ((flag & 0x01) == 1)
                {
                    message.operationCode = ((buffer[offset] << 8) | buffer[offset + 1]).ToString();
                    offset += 2;
                }
                else
                {
                    int length = buffer[offset++];
                    message.operationCode = Encoding.UTF8.GetString(buffer, offset, length);
                    offset += length;
                }
            }
            string body = Encoding.UTF8.GetString(buffer, offset, buffer.Length - offset);
            message.data = string.IsNullOrEmpty(body) ? new JsonObject() : (JsonObject)JokerJson.JokerJson.DeserializeObject(body);
            return message;
        }

        #endregion

        #region 接收

        /// <summary>
        /// 接收线程：读包头，再读包体
        /// </summary>
        private void Receive()
        {
            try
            {
                byte[] head = new byte[4];
                while (state != ProtocolState.Closed)
                {
                    if (!ReadFully(head)) break;
                    byte[] body = new byte[(head[1] << 16) | (head[2] << 8) | head[3]];
                    if (!ReadFully(body)) break;
                    lastReceiveTime = DateTime.UtcNow;
                    ProcessPackage((PackageType)head[0], body);
                }
            }
            catch (Exception e)
            {
                if (state != ProtocolState.Closed) JokerNetworkDebug.Log(e.Message);
            }
            if (state != ProtocolState.Closed) peer.Disconnect();
        }

        /// <summary>
        /// 读满缓冲区，连接关闭时返回false
        /// </summary>
        private bool ReadFully(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int count = socket.Receive(buffer, read, buffer.Length - read, SocketFlags.None);
                if (count <= 0) return false;
                read += count;
            }
            return true;
        }

        /// <summary>
        /// 处理数据包
        /// </summary>
        private void ProcessPackage(PackageType type, byte[] body)
        {
            switch (type)
            {
                case PackageType.HandShake:
                    ProcessHandshake((JsonObject)JokerJson.JokerJson.DeserializeObject(Encoding.UTF8.GetString(body)));
                    break;
                case PackageType.Data:
                    JokerNetworkMessage message = Decode(body);
                    if (message.type == JokerNetworkMessageType.Response)
                    {
                        lock (sendLock)
                        {
                            routes.TryGetValue(message.id, out message.operationCode);
                            routes.Remove(message.id);
                        }
                        if (message.operationCode == null) return;
                    }
                    // 交给主线程处理，事件管理器的回调列表只在主线程读写
                    JokerNetworkCountdown.Instance.StartCountdown(0, () => peer.ProcessMessage(message));
                    break;
                case PackageType.Kick:
                    JokerNetworkDebug.Log("被服务器断开连接");
                    peer.Disconnect();
                    break;
            }
        }

        #endregion

        #region 关闭

        /// <summary>
        /// 关闭协议
        /// </summary>
        public void Close()
        {
            lock (sendLock)
            {
                state = ProtocolState.Closed;
            }
            if (heartbeatTimer != null) heartbeatTimer.Dispose();
        }

        #endregion
    }
}
