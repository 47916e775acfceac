namespace Joker.Network
{
    /// <summary>
    /// 检查数据合法性验证码状态
    /// </summary>
    public enum eCheckDataLegitimacyCodeState
    {
        /// <summary>
        /// 任意
        /// </summary>
        Any = 0
        ,
        /// <summary>
        /// 成功
        /// </summary>
        Success = 1        
    }
}
