using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Collections.Generic;

namespace Joker.JokerJson
{
    /// <summary>
    /// 表示Json对象
    /// </summary>
    [GeneratedCode("JokerJson", "1.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JsonObject : Dictionary<string, object>
    {
        /// <summary>
        /// 初始化JsonObject的新实例。
        /// </summary>
        public JsonObject()
        {
        }
        /// <summary>
        /// 将JsonObject实例序列化为Json文本
        /// </summary>
        public override string ToString()
        {
            return JokerJson.SerializeObject(this) ?? string.Empty;
        }
    }
}
