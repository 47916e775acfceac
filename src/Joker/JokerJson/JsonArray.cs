using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Collections.Generic;

namespace Joker.JokerJson
{
    /// <summary>
    /// 表示Json数组
    /// </summary>
    [GeneratedCode("JokerJson", "1.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JsonArray : List<object>
    {
        /// <summary>
        /// 初始化JsonArray的新实例。
        /// </summary>
        public JsonArray()
        {
        }
        /// <summary>
        /// 初始化指定长度的JsonArray实例
        /// </summary>
        /// <param name="capacity">大小</param>
        public JsonArray(int capacity)
            : base(capacity)
        {
        }
        /// <summary>
        /// 将JsonArray实例序列化为Json文本
        /// </summary>
        public override string ToString()
        {
            return JokerJson.SerializeObject(this) ?? string.Empty;
        }
    }
}
