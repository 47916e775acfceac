/*
 * Parses a nested JSON reply with JokerJson and reads values back through JokerJsonAnalytical and
 * the object indexers. It checks that serialising and reparsing gives the same text again, and
 * that a truncated object or an array with a missing comma throws SerializationException.
 */
using System.Runtime.Serialization;
using Joker.JokerJson;
using Xunit;

namespace Game.Tests
{
    public class JsonTests
    {
        /// <summary>
        /// The reply covers escaped quotes, a number held as a string, an exponent, a boolean, a
        /// null and an empty object.
        /// </summary>
        const string Reply = "{\"code\":200,\"list\":[{\"name\":\"小明 \\\"二号\\\"\",\"score\":12,\"rate\":\"0.5\",\"big\":1.25e2,\"ok\":true,\"none\":null}],\"empty\":{}}";

        [Fact]
        public void NestedReplyParsesReadsBackAndRoundTrips()
        {
            JsonObject reply = (JsonObject)JokerJson.DeserializeObject(Reply);

            JsonArray list = JokerJsonAnalytical.GetJsonArray(reply, "list");
            JsonObject item = JokerJsonAnalytical.GetJsonObject(list, 0);
            Assert.Equal(200, JokerJsonAnalytical.GetInt(reply, "code"));
            Assert.Equal("小明 \"二号\"", JokerJsonAnalytical.GetString(item, "name"));
            Assert.Equal(12, JokerJsonAnalytical.GetInt(item, "score"));
            Assert.Equal(0.5f, JokerJsonAnalytical.GetFloat(item, "rate"));
            Assert.Equal(125f, JokerJsonAnalytical.GetFloat(item, "big"));
            // The raw value of 1.25e2 is the double 125.0, while GetFloat returns it as 125f.
            Assert.Equal(125.0, item["big"]);
            Assert.Equal(true, item["ok"]);
            Assert.Null(item["none"]);
            Assert.Equal("{}", reply["empty"].ToString());

            string text = reply.ToString();
            JsonObject again = (JsonObject)JokerJson.DeserializeObject(text);
            // Two serialisations are compared rather than the input literal, so the literal's own
            // spacing does not matter.
            Assert.Equal(text, again.ToString());
            Assert.Equal("小明 \"二号\"", ((JsonObject)((JsonArray)again["list"])[0])["name"]);
        }

        [Fact]
        public void MalformedTextThrowsSerializationException()
        {
            Assert.Throws<SerializationException>(() => JokerJson.DeserializeObject("{\"code\":200,"));
            Assert.Throws<SerializationException>(() => JokerJson.DeserializeObject("[1 2]"));
        }
    }
}
