// Stand-in for the game server: the console program. It listens on 127.0.0.1 at the port that
// Resources/JokerNetworkConfig.json names (or the first argument), and the asset update over HTTP
// on the next port, until it is stopped.
using System;
using System.IO;
using System.Threading;
using Joker.JokerJson;

namespace GameServer
{
	public static class Program
	{
		public static void Main (string[] args) {
			int port = args.Length > 0 ? int.Parse (args[0]) : ConfiguredPort ();
			Server server = new Server (port, port + 1);
			server.Start ();
			Console.WriteLine ("game server stand-in on 127.0.0.1:" + server.Port + ", asset update on http://127.0.0.1:" + (port + 1) + "/");
			Thread.Sleep (Timeout.Infinite);
		}

		static int ConfiguredPort () {
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", "JokerNetworkConfig.json");
			JsonObject config = (JsonObject)JokerJson.DeserializeObject (File.ReadAllText (file));
			return Convert.ToInt32 (((JsonObject)config["gameServer"])["serverPort"]);
		}
	}
}
