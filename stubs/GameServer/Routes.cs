// Stand-in for the game server: the routes it answers, computed from the request and the
// server's in-memory state.
using System.Collections.Generic;
using System.Linq;
using Joker.JokerJson;

namespace GameServer
{
	public static class Routes
	{
		static JsonObject Reply (int code, params object[] pairs) {
			JsonObject reply = new JsonObject ();
			reply.Add ("code", code);
			for (int i = 0; i + 1 < pairs.Length; i += 2) {
				reply[(string)pairs[i]] = pairs[i + 1];
			}
			return reply;
		}

		public static void Register (Server server) {
			// The gate answers its own address: the client then reconnects there.
			server.Route ("gate.gateHandler.queryEntry", (s, body) => Reply (200, "host", "127.0.0.1", "port", server.Port));

			// A talk goes to everyone in the talker's match (the talker alone outside a match).
			server.Route ("logic.matchHandler.talk", (s, body) => {
				JsonObject talk = new JsonObject ();
				talk.Add ("playerId", body["playerId"]);
				talk.Add ("talkId", body["talkId"]);
				List<Session> listeners;
				lock (server.sessions) listeners = server.sessions.Where (o => o == s || (s.Match != null && o.Match == s.Match)).ToList ();
				foreach (Session o in listeners) o.Push ("onTalk", talk);
				return Reply (200);
			});
		}
	}
}
