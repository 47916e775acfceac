// Stand-in for the game server: not the real server, a plain program that lets the client's code
// run end to end. It speaks the client's wire protocol (JokerNetworkProtocol's packages and
// messages) on 127.0.0.1 and answers each route it knows from the request and a small in-memory
// state; a route it does not know gets no answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Joker.JokerJson;
using Joker.Network;

namespace GameServer
{
	public class Server
	{
		public const int HeartbeatSeconds = 3;

		readonly TcpListener listener;
		readonly Dictionary<string, Func<Session, JsonObject, JsonObject>> routes = new Dictionary<string, Func<Session, JsonObject, JsonObject>> ();

		readonly int httpPort;
		HttpListener http;

		/// <summary>A server on port; with an httpPort it also serves the asset update over HTTP there.</summary>
		public Server (int port, int httpPort = 0) {
			listener = new TcpListener (IPAddress.Loopback, port);
			this.httpPort = httpPort;
			matches = new Matches (this);
			Routes.Register (this);
		}

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		public readonly List<Session> sessions = new List<Session> ();

		public readonly Players players = new Players ();

		public readonly Matches matches;

		public bool IsOnline (string playerId) {
			lock (sessions) return sessions.Any (s => s.PlayerId == playerId);
		}

		public void Route (string route, Func<Session, JsonObject, JsonObject> handler) { routes[route] = handler; }

		public void Start () {
			listener.Start ();
			if (httpPort > 0) {
				http = new HttpListener ();
				http.Prefixes.Add ("http://127.0.0.1:" + httpPort + "/");
				http.Start ();
				new Thread (ServeHttp) { IsBackground = true }.Start ();
			}
			new Thread (() => {
				try {
					while (true) {
						Session session = new Session (this, listener.AcceptTcpClient ());
						lock (sessions) sessions.Add (session);
						new Thread (session.Run) { IsBackground = true }.Start ();
					}
				} catch (SocketException) {
				} catch (ObjectDisposedException) {
				}
			}) { IsBackground = true }.Start ();
		}

		/// <summary>The update manifest (a newer version than the shipped one) and the bundles it lists.</summary>
		void ServeHttp () {
			try {
				while (true) {
					HttpListenerContext context = http.GetContext ();
					string path = context.Request.Url.AbsolutePath;
					byte[] body = null;
					if (path == "/UpdateAssetBundles") {
						JsonObject bundle = Routes.Object ("assetName", "Notice", "assetVersion", UpdateVersion, "basePath", string.Empty,
							"downloadPath", "http://127.0.0.1:" + httpPort + "/bundles/Notice");
						JsonObject manifest = Routes.Object ("UpdateAddress", "http://127.0.0.1:" + httpPort + "/UpdateAssetBundles", "Version", UpdateVersion,
							"assetBundles", new JsonArray { bundle });
						body = Encoding.UTF8.GetBytes (manifest.ToString ());
					} else if (path.StartsWith ("/bundles/")) {
						body = Encoding.UTF8.GetBytes ("bundle " + path.Substring (9) + " version " + UpdateVersion);
					}
					Console.WriteLine ("http " + path + (body == null ? " 404" : " 200"));
					context.Response.StatusCode = body == null ? 404 : 200;
					if (body != null) context.Response.OutputStream.Write (body, 0, body.Length);
					context.Response.Close ();
				}
			} catch (HttpListenerException) {
			} catch (ObjectDisposedException) {
			}
		}

		public const string UpdateVersion = "2";

		public void Stop () {
			listener.Stop ();
			http?.Close ();
			lock (sessions) {
				foreach (Session s in sessions.ToArray ()) s.Close ();
			}
		}

		internal JsonObject Handle (Session session, string route, JsonObject body) {
			Func<Session, JsonObject, JsonObject> handler;
			if (!routes.TryGetValue (route, out handler)) {
				Console.WriteLine ("no route " + route);
				return null;
			}
			lock (this) return handler (session, body);
		}
	}

	/// <summary>One client's connection: handshake, heartbeats, requests and pushes.</summary>
	public class Session
	{
		readonly Server server;
		readonly TcpClient client;
		readonly NetworkStream stream;

		public string PlayerId;
		public Match Match;

		public Session (Server server, TcpClient client) {
			this.server = server;
			this.client = client;
			stream = client.GetStream ();
		}

		public void Run () {
			try {
				byte[] head = new byte[4];
				while (Read (head)) {
					byte[] body = new byte[(head[1] << 16) | (head[2] << 8) | head[3]];
					if (!Read (body)) break;
					switch ((PackageType)head[0]) {
						case PackageType.HandShake:
							JsonObject reply = Routes.Reply (200, "sys", Routes.Object ("heartbeat", Server.HeartbeatSeconds));
							Write (PackageType.HandShake, Encoding.UTF8.GetBytes (reply.ToString ()));
							break;
						case PackageType.HeartBeat:
							Write (PackageType.HeartBeat, new byte[0]);
							break;
						case PackageType.Data:
							JokerNetworkMessage message = JokerNetworkProtocol.Decode (body);
							JsonObject answer = server.Handle (this, message.operationCode, message.data);
							if (answer != null && message.type == JokerNetworkMessageType.Request) {
								Write (PackageType.Data, JokerNetworkProtocol.Encode (JokerNetworkMessageType.Response, message.id, null, answer));
							}
							break;
					}
				}
			} catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException) {
			}
			Close ();
		}

		bool Read (byte[] buffer) {
			int read = 0;
			while (read < buffer.Length) {
				int count = stream.Read (buffer, read, buffer.Length - read);
				if (count <= 0) return false;
				read += count;
			}
			return true;
		}

		void Write (PackageType type, byte[] body) {
			byte[] package = JokerNetworkProtocol.Package (type, body);
			lock (stream) stream.Write (package, 0, package.Length);
		}

		/// <summary>Sends a push to this client.</summary>
		public void Push (string route, JsonObject data) {
			try {
				Write (PackageType.Data, JokerNetworkProtocol.Encode (JokerNetworkMessageType.Push, 0, route, data));
			} catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException) {
			}
		}

		public void Close () {
			lock (server.sessions) server.sessions.Remove (this);
			lock (server) server.matches.Leave (this);
			client.Close ();
		}
	}
}
