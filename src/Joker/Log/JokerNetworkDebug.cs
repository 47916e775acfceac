using UnityEngine;

namespace Joker.Log
{
    /// <summary>
    /// 网络日志
    /// </summary>
    public static class JokerNetworkDebug
    {
        /// <summary>
        /// 输出日志
        /// </summary>
        public static void Log(string message)
        {
            Debug.Log(message);
        }
        /// <summary>
        /// 输出错误日志
        /// </summary>
        public static void LogError(string message)
        {
            Debug.LogError(message);
        }
    }
}
