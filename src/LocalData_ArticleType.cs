/// <summary>
/// 物品类型
/// </summary>
public class LocalData_ArticleType
{
    /// <summary>
    /// 测试
    /// </summary>
    public const string Test = "gate.gateHandler.test";
    /// <summary>
    /// 金币
    /// </summary>
    public const string Coin = "Coin";
    /// <summary>
    ///  钻石
    /// </summary>
    public const string Diamond = "Diamond";
    /// <summary>
    /// 体力
    /// </summary>
    public const string Physical = "Physical";
    /// <summary>
    /// 通过蜜果
    /// </summary>
    public const string PropByTomato = "Tomato";
    /// <summary>
    /// 通过镜子
    /// </summary>
    public const string PropByMirror = "Mirror";
    /// <summary>
    /// 通过沙漏
    /// </summary>
    public const string PropBySandglass = "Sandglass";
}
