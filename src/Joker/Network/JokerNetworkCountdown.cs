using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace Joker.Network
{
    /// <summary>
    /// 网络倒计时：可在Socket线程调用，回调在主线程的Update中延迟执行
    /// </summary>
    public class JokerNetworkCountdown : MonoBehaviour
    {
        #region 属性字段

        /// <summary>
        /// 实例
        /// </summary>
        private static JokerNetworkCountdown instance;
        /// <summary>
        /// 线程安全的时钟
        /// </summary>
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        /// <summary>
        /// 等待执行的回调（到期时间，回调）
        /// </summary>
        private readonly List<KeyValuePair<double, Action>> countdowns = new List<KeyValuePair<double, Action>>();

        #endregion

        /// <summary>
        /// 实例（不存在时创建）
        /// </summary>
        public static JokerNetworkCountdown Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("JokerNetworkCountdown").AddComponent<JokerNetworkCountdown>();
                }
                return instance;
            }
        }

        /// <summary>
        /// 初始化：切换场景时保留
        /// </summary>
        public void Initial()
        {
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// 开始倒计时
        /// </summary>
        /// <param name="seconds">延迟(单位:秒)</param>
        /// <param name="callBack">回调</param>
        public void StartCountdown(float seconds, Action callBack)
        {
            lock (countdowns)
            {
                countdowns.Add(new KeyValuePair<double, Action>(clock.Elapsed.TotalSeconds + seconds, callBack));
            }
        }

        /// <summary>
        /// 执行到期的回调
        /// </summary>
        private void Update()
        {
            List<Action> dueCallBacks = new List<Action>();
            lock (countdowns)
            {
                double now = clock.Elapsed.TotalSeconds;
                countdowns.RemoveAll(item =>
                {
                    if (item.Key > now) return false;
                    dueCallBacks.Add(item.Value);
                    return true;
                });
            }
            foreach (Action callBack in dueCallBacks)
            {
                if (callBack != null) callBack();
            }
        }
    }
}
