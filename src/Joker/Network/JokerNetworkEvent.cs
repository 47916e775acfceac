/*
 * Keeps the callbacks waiting for replies and the handlers for server pushes of one peer. Sent
 * requests are grouped by operation code into lists of reusable slots, each running its own
 * timeout; a slot marked isRun counts as finished and may be taken by the next request with that
 * code. The peer calls InvokeSendCallBack for responses and InvokeReceiveEvent for pushes, and
 * both hand the actual call to the countdown singleton after the configured delayTime. Dispose
 * only empties the tables, so the same instance keeps working afterwards.
 */
using Joker.JokerJson;
using System;
using System.Collections.Generic;

namespace Joker.Network
{
    /// <summary>
    /// 网络事件（用于缓存发送事件和接受事件）
    /// </summary>
    public class JokerNetworkEvent : IDisposable
    {
        /// <summary>
        /// 发送回调
        /// </summary>
        private Dictionary<string, List<JokerNetworkSendCallbackProperty>> sendCallBacks;
        /// <summary>
        /// 推送回调
        /// </summary>
        private Dictionary<string, List<Action<JsonObject>>> receiveEvents;

        public JokerNetworkEvent()
        {
            sendCallBacks = new Dictionary<string, List<JokerNetworkSendCallbackProperty>>();
            receiveEvents = new Dictionary<string, List<Action<JsonObject>>>();
        }

        #region AddSendCallback

        /// <summary>
        /// 添加发送消息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="operationCode"></param>
        /// <param name="sendMessage"></param>
        /// <param name="callback"></param>
        public void AddSendCallBack(uint id, string operationCode, JsonObject sendMessage, Action<JsonObject> callBack)
        {
            // Without an explicit count, the configured sendTimeoutCount sets both budgets. With
            // 3, the first two timeouts resend the request and the third delivers {code: -100} to
            // the callback.
            AddSendCallBack(id, operationCode, sendMessage, callBack, JokerNetwork.GetConfig().sendTimeoutCount, JokerNetwork.GetConfig().sendTimeoutCount);
        }
        /// <summary>
        /// 添加发送消息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="operationCode"></param>
        /// <param name="sendMessage"></param>
        /// <param name="callback"></param>
        /// <param name="requestCount"></param>
        public void AddSendCallBack(uint id, string operationCode, JsonObject sendMessage, Action<JsonObject> callBack, int requestCount)
        {
            // One count serves as both the remaining and the total number of attempts.
            AddSendCallBack(id, operationCode, sendMessage, callBack, requestCount, requestCount);
        }
        /// <summary>
        /// 添加发送消息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="operationCode"></param>
        /// <param name="sendMessage"></param>
        /// <param name="callback"></param>
        /// <param name="surplusRequestCount"></param>
        /// <param name="totalRequestCount"></param>
        public void AddSendCallBack(uint id, string operationCode, JsonObject sendMessage, Action<JsonObject> callBack, int surplusRequestCount, int totalRequestCount)
        {
            List<JokerNetworkSendCallbackProperty> tPropertys = null;

            // The first request for an operation code creates its list. Later ones reuse a
            // finished slot if one exists, so a list only grows while several requests with that
            // code are pending at once.
            if (sendCallBacks.TryGetValue(operationCode, out tPropertys))
            {
                var hasCallback = false;

                // A slot that just timed out sets isRun before resending, so the resend can land
                // in that same slot under the new request id.
                foreach (var property in tPropertys)
                {
                    // The first finished slot is reinitialised for this request.
                    if (property.isRun)
                    {
                        hasCallback = true;
                        // Initial clears isRun and starts a fresh timeout for the new id.
                        property.Initial(id, operationCode, sendMessage, callBack, surplusRequestCount, totalRequestCount);
                        break;
                    }
                }

                if (!hasCallback)
                {
                    var property = new JokerNetworkSendCallbackProperty();
                    property.Initial(id, operationCode, sendMessage, callBack, surplusRequestCount, totalRequestCount);
                    tPropertys.Add(property);
                }
            }
            else
            {
                var property = new JokerNetworkSendCallbackProperty();
                property.Initial(id, operationCode, sendMessage, callBack, surplusRequestCount, totalRequestCount);
                tPropertys = new List<JokerNetworkSendCallbackProperty>();
                tPropertys.Add(property);
                sendCallBacks.Add(operationCode, tPropertys);
            }
        }
        /// <summary>
        /// 执行发送消息回调
        /// </summary>
        /// <param name="requestId"></param>
        /// <param name="operationCode"></param>
        /// <param name="data"></param>
        public void InvokeSendCallBack(uint requestId, string operationCode, JsonObject data)
        {
            // A response is ignored when its operation code is unknown or its id matches no
            // pending slot, for example one that arrives after its slot was retried under a new
            // id.
            if (sendCallBacks.ContainsKey(operationCode))
            {
                List<JokerNetworkSendCallbackProperty> tPropertys = sendCallBacks[operationCode];
                foreach (JokerNetworkSendCallbackProperty tProperty in tPropertys)
                {
                    if (tProperty.isRun == false && tProperty.requestId == requestId)
                    {
                        #region Countdown

                        // The callback is deferred by delayTime. When it fires, InvokeCallback
                        // runs the callback only if the slot's isRun is still false, and then
                        // marks the slot finished.
                        JokerNetworkCountdown.Instance.StartCountdown(JokerNetwork.GetConfig().delayTime, delegate
                        {
                            tProperty.InvokeCallback(data);
                            // Only this request's slot is marked done; other requests that share
                            // the same delegate keep theirs.
                            tProperty.Remove(requestId);
                        });

                        #endregion
                    }
                }
            }
        }

        #endregion

        #region RemoveSendCallback

        /// <summary>
        /// 移除发送回调
        /// </summary>
        /// <param name="operationCode"></param>
        public void RemoveSendCallback(string operationCode)
        {
            // Unknown operation codes are ignored. A retired slot also ignores its own pending
            // timer, because EndTimeout only acts while isRun is false.
            if (sendCallBacks.ContainsKey(operationCode))
            {
                List<JokerNetworkSendCallbackProperty> tPropertys = sendCallBacks[operationCode];
                foreach (JokerNetworkSendCallbackProperty tProperty in tPropertys)
                {
                    // Retiring each pending slot keeps its callback from firing.
                    if (tProperty.isRun == false)
                    {
                        tProperty.Remove();
                    }
                }
            }
        }
        /// <summary>
        /// 移除发送回调
        /// </summary>
        /// <param name="operationCode"></param>
        /// <param name="callBack"></param>
        public void RemoveSendCallback(string operationCode, Action<JsonObject> callBack)
        {
            if (sendCallBacks.ContainsKey(operationCode))
            {
                List<JokerNetworkSendCallbackProperty> tPropertys = sendCallBacks[operationCode];
                foreach (JokerNetworkSendCallbackProperty tProperty in tPropertys)
                {
                    // Delegates compare equal when they wrap the same method on the same target,
                    // so only slots registered with that handler are retired.
                    if (tProperty.isRun == false && tProperty.callBack == callBack)
                    {
                        tProperty.Remove();
                    }
                }
            }
        }
        #endregion

        #region AddReceiveEvent

        /// <summary>
        /// 添加推送事件
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="callBack"></param>
        public void AddReceiveEvent(string eventName, Action<JsonObject> callBack)
        {
            List<Action<JsonObject>> tCallBacks = null;

            // A handler added twice is stored twice and runs twice per push.
            if (receiveEvents.TryGetValue(eventName, out tCallBacks))
                tCallBacks.Add(callBack);
            else
            {
                tCallBacks = new List<Action<JsonObject>>();
                tCallBacks.Add(callBack);
                receiveEvents.Add(eventName, tCallBacks);
            }
        }
        /// <summary>
        /// 执行推送事件
        /// </summary>
        /// <param name="operationCode"></param>
        /// <param name="message"></param>
        public void InvokeReceiveEvent(string operationCode, JsonObject message)
        {
            // Pushes with no registered handlers are dropped.
            if (receiveEvents.ContainsKey(operationCode))
            {
                List<Action<JsonObject>> tCallBacks = receiveEvents[operationCode];
                // Each handler gets its own delayed call with the same message object, and
                // removing a handler later does not cancel calls already scheduled.
                foreach (Action<JsonObject> callBack in tCallBacks)
                {
                    #region Countdown

                    JokerNetworkCountdown.Instance.StartCountdown(JokerNetwork.GetConfig().delayTime, delegate
                    {
                        callBack(message);
                    });

                    #endregion
                }
            }
        }

        #endregion

        #region RemoveReceiveEvent

        /// <summary>
        /// 移除推送事件
        /// </summary>
        /// <param name="eventName"></param>
        public void RemoveReceiveEvent(string eventName)
        {
            // The emptied list stays under its key and is reused by the next AddReceiveEvent.
            if (receiveEvents.ContainsKey(eventName)) receiveEvents[eventName].Clear();
        }
        /// <summary>
        /// 移除推送事件
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventCallback"></param>
        public void RemoveReceiveEvent(string eventName, Action<JsonObject> eventCallback)
        {
            // List.Remove takes out only the first matching entry, so a handler added twice needs
            // two calls.
            if (receiveEvents.ContainsKey(eventName)) receiveEvents[eventName].Remove(eventCallback);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            // Only the tables are emptied; timers and delayed calls already handed to the
            // countdown keep their own references to slots and handlers.
            sendCallBacks.Clear();
            receiveEvents.Clear();
        }

        #endregion
    }
}
