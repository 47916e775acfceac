using System;
using Joker.JokerJson;
using Joker.Log;

namespace Joker.Network
{
    /// <summary>
    /// One reusable slot for a pending request. isRun true means the slot is finished or retired
    /// and free to reuse.
    /// </summary>
    public class JokerNetworkSendCallbackProperty
    {
        /// <summary>
        /// 发送数据
        /// </summary>
        public JsonObject sendMessage;
        /// <summary>
        /// 回调
        /// </summary>
        public Action<JsonObject> callBack;
        /// <summary>
        /// 消息Id，与服务器通讯用
        /// </summary>
        public uint requestId;
        /// <summary>
        /// 操作代码
        /// </summary>
        public string operationCode;
        /// <summary>
        /// 超时时间(单位:秒)
        /// </summary>
        public float timeOut;
        /// <summary>
        /// 是否运行中
        /// </summary>
        public bool isRun;

        /// <summary>
        /// 总请求次数
        /// </summary>
        private int totalRequestCount;
        /// <summary>
        /// 可请求的剩余次数
        /// </summary>
        private int surplusRequestCount;

        /// <summary>
        /// 按默认的连接次数初始化
        /// </summary>
        /// <param name="requestId"></param>
        /// <param name="operationCode"></param>
        /// <param name="sendMessage"></param>
        /// <param name="callBack"></param>
        public void Initial(uint requestId, string operationCode, JsonObject sendMessage, Action<JsonObject> callBack)
        {
            Initial(requestId, operationCode, sendMessage, callBack, JokerNetwork.GetConfig().sendTimeoutCount, JokerNetwork.GetConfig().sendTimeoutCount);
        }
        /// <summary>
        /// 设置连接次数初始化
        /// </summary>
        /// <param name="requestId"></param>
        /// <param name="operationCode"></param>
        /// <param name="sendMessage"></param>
        /// <param name="callBack"></param>
        public void Initial(uint requestId, string operationCode, JsonObject sendMessage, Action<JsonObject> callBack, int requestCount)
        {
            Initial(requestId, operationCode, sendMessage, callBack, requestCount, requestCount);
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="requestId"></param>
        /// <param name="operationCode"></param>
        /// <param name="sendMessage"></param>
        /// <param name="callBack"></param>
        public void Initial(uint requestId, string operationCode, JsonObject sendMessage, Action<JsonObject> callBack, int surplusRequestCount, int totalRequestCount)
        {
            // The slot is overwritten for each new request. A timer from an earlier use checks
            // its request id and does nothing.
            this.requestId = requestId;
            this.operationCode = operationCode;
            this.sendMessage = sendMessage;
            this.callBack = callBack;
            this.isRun = false;
            // This timeout is in seconds, unlike the connect timeout in milliseconds.
            this.timeOut = JokerNetwork.GetConfig().sendTimeout;
            this.surplusRequestCount = surplusRequestCount;
            this.totalRequestCount = totalRequestCount;

            #region 开始超时

            // Every Initial starts a new timer for this request id.
            StartTimeout();

            #endregion
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        private void StartTimeout()
        {
            #region 开启计时器

            uint timeoutRequestId = requestId;
            JokerNetworkCountdown.Instance.StartCountdown(timeOut, () => { if (requestId == timeoutRequestId) EndTimeout(); });

            #endregion
        }
        /// <summary>
        /// 超时
        /// </summary>
        private void EndTimeout()
        {
            // A timer on a slot that was already answered or removed does nothing.
            if (isRun == false)
            {
                // The count goes down before it is checked. With 3 tries: the first timeout leaves
                // 2 and resends, the second leaves 1 and resends, the third leaves 0 and reports
                // -100.
                surplusRequestCount--;

                if (surplusRequestCount > 0)
                {
                    // This retires the slot before resending, so AddSendCallBack can take it for
                    // the retry with its new request id.
                    this.isRun = true;

                    #region 发送网络连接超时

                    JokerNetworkDebug.Log("发送消息超时：(操作代码：" + operationCode + " 剩余请求次数：" + surplusRequestCount + ")");

                    #endregion

                    // If the peer is null, this resend is dropped and the callback never fires.
                    JokerNetwork.Send(operationCode, sendMessage, callBack, surplusRequestCount, totalRequestCount);
                }
                else
                {
                    #region 发送发送超时提示信息

                    JokerNetworkDebug.Log("发送消息超时！");

                    var tObject = new JsonObject();
                    // -100 is the timeout code that CheckTimeout and CheckDataLegitimacy look for.
                    tObject.Add("code", -100);

                    InvokeCallback(tObject);

                    #endregion
                }
            }
        }

        /// <summary>
        /// 执行回调
        /// </summary>
        /// <param name="jsonObject"></param>
        public void InvokeCallback(JsonObject jsonObject)
        {
            // The slot is reset before the callback runs, so the callback can send on the same
            // code and reuse this slot without being called twice.
            if (!isRun)
            {
                Reset();

                if (callBack != null) callBack(jsonObject);
            }
        }

        #region Remove

        /// <summary>
        /// 移除
        /// </summary>
        public void Remove()
        {
            Reset();
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="requestId"></param>
        public void Remove(uint requestId)
        {
            if (this.requestId == requestId) Reset();
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="operationCode"></param>
        /// <param name="callBack"></param>
        public void Remove(string operationCode, Action<JsonObject> callBack)
        {
            if (this.operationCode.Equals(operationCode) && this.callBack == callBack) Reset();
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="requestId"></param>
        /// <param name="operationCode"></param>
        /// <param name="callBack"></param>
        public void Remove(uint requestId, string operationCode, Action<JsonObject> callBack)
        {
            if (this.requestId == requestId && this.operationCode.Equals(operationCode) && this.callBack == callBack) Reset();
        }

        #endregion

        /// <summary>
        /// 重置属性
        /// </summary>
        private void Reset()
        {
            // Retiring a slot sets surplusRequestCount to 0, which stops any later retries.
            isRun = true;
            surplusRequestCount = 0;
        }
    }
}
