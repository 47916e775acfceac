using System;
using System.IO;
using GameServer;
using Joker.JokerJson;
using Joker.Network;

namespace Game.Tests
{
    /// <summary>A world whose client is connected to an in-process server stand-in on loopback.</summary>
    public abstract class ServerWorld : World
    {
        protected readonly Server server;

        protected ServerWorld(int httpPort = 0)
        {
            server = new Server(0, httpPort);
            server.Start();
            JokerNetwork.ResetConfig();
            JokerNetwork.SetServer("127.0.0.1", server.Port);
        }

        protected void Connect()
        {
            bool connected = false;
            JokerNetwork.Connect(ok => connected = ok);
            RunUntil(() => connected);
        }

        protected static JsonObject Body(params object[] pairs)
        {
            JsonObject body = new JsonObject();
            for (int i = 0; i + 1 < pairs.Length; i += 2) body.Add((string)pairs[i], pairs[i + 1]);
            return body;
        }

        /// <summary>Sends a request through JokerNetwork and runs frames until its reply.</summary>
        protected static JsonObject Request(string route, JsonObject body)
        {
            JsonObject reply = null;
            JokerNetwork.Send(route, body, r => reply = r);
            RunUntil(() => reply != null);
            return reply;
        }

        protected static int Code(JsonObject reply) { return Convert.ToInt32(reply["code"]); }

        /// <summary>Asks for a code for the phone and reads it from the server's console, as the SMS would.</summary>
        protected static string VerificationCode(string route, string phone)
        {
            return PrintedCode(phone, () => Request(route, Body("phoneNumber", phone)));
        }

        /// <summary>The code that the server prints for the phone while ask runs.</summary>
        protected static string PrintedCode(string phone, Action ask)
        {
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try { ask(); }
            finally { Console.SetOut(console); }
            string line = Array.Find(printed.ToString().Split('\n'), l => l.StartsWith("verification code for " + phone));
            return line?.Substring(line.LastIndexOf(' ') + 1).Trim();
        }

        /// <summary>Registers a new player with the printed code and returns its id.</summary>
        protected string Register(string phone, string nickName)
        {
            string code = VerificationCode("logic.playerHandler.GetVerifyCode", phone);
            JsonObject reply = Request("logic.playerHandler.createPlayer", Body("province", "江苏省", "city", "南京市", "district", "玄武区",
                "institution", "第一中学", "nickName", nickName, "phoneNumber", phone, "verifyCode", code));
            return Convert.ToString(reply["playerId"]);
        }

        public override void Dispose()
        {
            JokerNetwork.Disconnect();
            server.Stop();
            base.Dispose();
        }
    }
}
