// Stand-in for the game server: matches (random, friend, mailed challenges, competition rooms),
// their rounds and the pushes the clients wait on, and endless runs. A robot (player id "1")
// fills a random match that finds no opponent and answers on its own timer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Joker.JokerJson;

namespace GameServer
{
	public class Question
	{
		public string type;
		public string text;
		public string analysis;
		public string[] answers;
		public int right;
	}

	public class Seat
	{
		public Player player;
		public string playerId;
		public string nickName;
		public string title;
		public string spine;
		public string clothe;
		public Session session;
		public int score;
		public int right;
		public int wrong;
		public int select = -2;
		public int roundScore;
		public float answerSeconds;
		/// <summary>The seat's player pays StaminaCost when the match begins.</summary>
		public bool paysStamina;
		public readonly List<int> selects = new List<int> ();

		public bool IsRobot { get { return session == null; } }
	}

	public class Match
	{
		public int id;
		public string questionTypeId;
		public readonly List<Seat> seats = new List<Seat> ();
		public readonly List<Question> questions = new List<Question> ();
		public readonly List<Session> watchers = new List<Session> ();
		public int round = 1;
		public int servedRound;
		public bool ended;
		public string roomName;

		public Question Current { get { return questions[round - 1]; } }
	}

	public class Matches
	{
		public const int QuestionNum = 5;
		public const int CountDown = 10;
		public const double RobotAccuracy = 0.7;
		/// <summary>The stamina a match started or accepted through join, challengeFriend or startChallengeOffLine takes.</summary>
		public const int StaminaCost = 5;

		readonly Server server;
		readonly List<Question> questionSet = new List<Question> ();
		readonly System.Random random = new System.Random ();
		readonly List<Seat> waiting = new List<Seat> ();
		readonly Dictionary<string, KeyValuePair<Seat, string>> challenges = new Dictionary<string, KeyValuePair<Seat, string>> ();
		public readonly Dictionary<int, Match> byId = new Dictionary<int, Match> ();
		public readonly List<Match> rooms = new List<Match> ();
		int nextId = 1;

		public Matches (Server server) {
			this.server = server;
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", "File", "Question.json");
			foreach (JsonObject q in (JsonArray)((JsonObject)JokerJson.DeserializeObject (File.ReadAllText (file)))["questions"]) {
				questionSet.Add (new Question { type = (string)q["type"], text = (string)q["question"], analysis = (string)q["annotation"],
					answers = new[] { (string)q["a"], (string)q["b"], (string)q["c"], (string)q["d"] }, right = 0 });
			}
			foreach (string room in new[] { "一号房间", "二号房间" }) {
				rooms.Add (NewMatch (null, room));
			}
		}

		static JsonObject Object (params object[] pairs) { return Routes.Object (pairs); }

		/// <summary>Count different questions of the type (any type when it has none), each with its answers shuffled; right is where the right one went.</summary>
		List<Question> Draw (string type, int count) {
			List<Question> set = questionSet.Where (x => x.type == type).ToList ();
			if (set.Count == 0) set = questionSet;
			return set.OrderBy (_ => random.Next ()).Take (count).Select (q => {
				int[] order = Enumerable.Range (0, 4).OrderBy (i => random.Next ()).ToArray ();
				return new Question { text = q.text, analysis = q.analysis, answers = order.Select (i => q.answers[i]).ToArray (), right = Array.IndexOf (order, 0) };
			}).ToList ();
		}

		Match NewMatch (string questionTypeId, string roomName) {
			Match m = new Match { id = nextId++, questionTypeId = questionTypeId ?? "1", roomName = roomName };
			m.questions.AddRange (Draw (m.questionTypeId, QuestionNum));
			byId[m.id] = m;
			return m;
		}

		/// <summary>A seat that pays for its match, or null when the player has too little stamina.</summary>
		Seat PayingSeat (Session s, Player p, JsonObject body) {
			Routes.Recover (p);
			if (p.physical < StaminaCost) return null;
			Seat seat = SeatOf (s, p, body);
			seat.paysStamina = true;
			return seat;
		}

		public Seat SeatOf (Session s, Player p, JsonObject body) {
			return new Seat { player = p, playerId = p.id, nickName = p.nickName, title = p.institution, session = s,
				spine = body.ContainsKey ("spine") ? (string)body["spine"] : p.spine, clothe = body.ContainsKey ("clothe") ? (string)body["clothe"] : "1" };
		}

		Seat Robot (Player like) {
			return new Seat { playerId = "1", nickName = like != null ? like.nickName : "小机灵", title = like != null ? like.institution : "机器人",
				spine = like != null ? like.spine : "LiXiaoHua", clothe = "1" };
		}

		IEnumerable<Session> Audience (Match m) {
			return m.seats.Where (s => !s.IsRobot).Select (s => s.session).Concat (m.watchers).ToList ();
		}

		JsonObject MatchBegin (Match m) {
			JsonObject info = new JsonObject ();
			foreach (Seat s in m.seats) info[s.playerId] = Object ("playerId", s.playerId, "nickName", s.nickName, "title", s.title, "spine", s.spine, "clothe", s.clothe);
			return Object ("code", 200, "matchId", m.id, "questionNum", m.questions.Count, "info", info);
		}

		/// <summary>Seats the players and tells them, and any watchers, that the match begins.</summary>
		public Match Begin (Match m, params Seat[] seats) {
			m.seats.AddRange (seats);
			foreach (Seat s in seats.Where (o => o.paysStamina)) {
				Routes.Recover (s.player);
				s.player.physical -= StaminaCost;
			}
			foreach (Seat s in seats.Where (o => !o.IsRobot)) s.session.Match = m;
			JsonObject begin = MatchBegin (m);
			foreach (Session s in Audience (m)) s.Push ("onMatchBegin", begin);
			return m;
		}

		#region joining

		public JsonObject Join (Session s, Player p, JsonObject body) {
			Seat seat = PayingSeat (s, p, body);
			if (seat == null) return Routes.Reply (1008);
			string questionType = body.ContainsKey ("questionTypeId") ? Convert.ToString (body["questionTypeId"]) : "1";
			if (body.ContainsKey ("friendId") && server.players.byId.TryGetValue (Convert.ToString (body["friendId"]), out Player friend)) {
				Begin (NewMatch (questionType, null), seat, Robot (friend));
				return Routes.Reply (200);
			}
			waiting.RemoveAll (w => w.playerId == p.id);
			Seat other = waiting.FirstOrDefault ();
			if (other != null) {
				waiting.Remove (other);
				Begin (NewMatch (questionType, null), other, seat);
			} else {
				waiting.Add (seat);
				Timer timer = null;
				timer = new Timer (_ => {
					lock (server) {
						if (waiting.Remove (seat)) Begin (NewMatch (questionType, null), seat, Robot (null));
					}
					timer.Dispose ();
				}, null, 2000, Timeout.Infinite);
			}
			return Routes.Reply (200);
		}

		/// <summary>The sessions the player is connected on.</summary>
		List<Session> Online (string playerId) {
			lock (server.sessions) return server.sessions.Where (o => o.PlayerId == playerId).ToList ();
		}

		/// <summary>The player stops searching: leaves the queue, and a challenge still pending is dropped and its friend told.</summary>
		public JsonObject Cancel (Player p) {
			waiting.RemoveAll (w => w.playerId == p.id);
			foreach (string key in challenges.Keys.Where (k => k.StartsWith (p.id + ">")).ToList ()) {
				challenges.Remove (key);
				foreach (Session o in Online (key.Substring (p.id.Length + 1))) o.Push ("onCancelChallengeFriend", Object ("code", 200, "playerId", p.id));
			}
			return Routes.Reply (200);
		}

		/// <summary>A challenge to a friend: pushed if the friend is here, else mailed and played against a robot in the friend's name.</summary>
		public JsonObject ChallengeFriend (Session s, Player p, JsonObject body) {
			if (!server.players.byId.TryGetValue (Convert.ToString (body["friendId"]), out Player friend)) return Routes.Reply (500);
			string questionType = Convert.ToString (body["questionTypeId"]);
			Seat seat = PayingSeat (s, p, body);
			if (seat == null) return Routes.Reply (1008);
			List<Session> online = Online (friend.id);
			if (online.Count == 0) {
				server.players.AddChallengeMail (friend, p, questionType);
				Begin (NewMatch (questionType, null), seat, Robot (friend));
				return Routes.Reply (200);
			}
			challenges[p.id + ">" + friend.id] = new KeyValuePair<Seat, string> (seat, questionType);
			foreach (Session o in online) o.Push ("onChallengeFriend", Object ("playerId", p.id, "nickName", p.nickName, "questionTypeId", questionType));
			return Routes.Reply (200);
		}

		public JsonObject AnswerChallenge (Session s, Player p, JsonObject body) {
			string key = Convert.ToString (body["friendId"]) + ">" + p.id;
			if (!challenges.TryGetValue (key, out KeyValuePair<Seat, string> challenge)) return Routes.Reply (1014);
			challenges.Remove (key);
			Seat challenger = challenge.Key;
			if (Convert.ToInt32 (body["select"]) == 1) {
				Begin (NewMatch (challenge.Value, null), challenger, SeatOf (s, p, body));
			} else {
				// The challenger's search waits on onMatchBegin, whose 500 closes it with a prompt.
				challenger.session.Push ("onMatchBegin", Object ("code", 500, "playerId", p.id));
			}
			return Routes.Reply (200);
		}

		/// <summary>A mailed challenge accepted: played against a robot in the challenger's name.</summary>
		public JsonObject StartOffline (Session s, Player p, JsonObject body) {
			Seat seat = PayingSeat (s, p, body);
			if (seat == null) return Routes.Reply (1008);
			JsonObject mail = server.players.TakeChallengeMail (p, Convert.ToString (body["mailId"]));
			if (mail == null) return Routes.Reply (1014);
			server.players.byId.TryGetValue ((string)mail["friendId"], out Player challenger);
			Begin (NewMatch ((string)mail["questionTypeId"], null), seat, Robot (challenger));
			return Routes.Reply (200);
		}

		#endregion

		#region rounds

		JsonObject QuestionInfo (Match m) {
			Question q = m.Current;
			return Object ("round", m.round, "question", q.text, "answer", Routes.List (q.answers), "countDown", CountDown, "anlysis", q.analysis);
		}

		public JsonObject GetQuestion (Match m) {
			if (m.servedRound < m.round) {
				m.servedRound = m.round;
				foreach (Session w in m.watchers) w.Push ("pushQuestion", Object ("code", 200, "info", QuestionInfo (m)));
				foreach (Seat robot in m.seats.Where (o => o.IsRobot)) {
					int round = m.round;
					Timer timer = null;
					timer = new Timer (_ => {
						lock (server) {
							if (!m.ended && m.round == round && robot.select == -2) {
								bool right = random.NextDouble () < RobotAccuracy;
								Answer (m, robot, right ? m.Current.right : (m.Current.right + 1 + random.Next (3)) % 4, CountDown - 3);
							}
						}
						timer.Dispose ();
					}, null, 500 + random.Next (1500), Timeout.Infinite);
				}
			}
			return Routes.Reply (200, "info", QuestionInfo (m));
		}

		/// <summary>An answer: its score to all, then the round's result once every seat answered, then the match's end after the last round.</summary>
		public void Answer (Match m, Seat seat, int select, float countDown) {
			if (m.ended || seat.select != -2) return;
			seat.select = select;
			int score = select == m.Current.right ? 10 + (int)Math.Max (0, countDown) : 0;
			seat.score += score;
			seat.roundScore = score;
			seat.selects.Add (select);
			seat.answerSeconds += CountDown - countDown;
			if (score > 0) seat.right++; else seat.wrong++;
			JsonObject answered = Object ("state", 0, "playerId", seat.playerId, "select", select, "score", score);
			foreach (Session s in Audience (m)) s.Push ("onPlayerAnswer", answered);
			if (m.seats.Any (o => o.select == -2)) return;

			bool last = m.round == m.questions.Count;
			JsonObject info = new JsonObject ();
			foreach (Seat o in m.seats) info[o.playerId] = Object ("select", o.select, "score", o.roundScore);
			JsonObject result = Object ("state", 1, "isLast", last ? 1 : 0, "rightIdx", m.Current.right, "info", info);
			foreach (Session s in Audience (m)) s.Push ("onPlayerAnswer", result);
			foreach (Seat o in m.seats) o.select = -2;
			if (last) Finish (m); else m.round++;
		}

		void Finish (Match m) {
			m.ended = true;
			int best = m.seats.Max (o => o.score);
			List<Seat> top = m.seats.Where (o => o.score == best).ToList ();
			string winnerId = top.Count > 1 ? "-1" : top[0].playerId;
			JsonObject info = new JsonObject ();
			foreach (Seat o in m.seats) {
				int result = winnerId == "-1" ? 2 : winnerId == o.playerId ? 1 : 0;
				int exp = result == 1 ? 20 : 10;
				JsonObject rewards = Object ("Coin", result == 1 ? 50 : 20);
				bool isFriend = o.player != null && m.seats.Any (x => x != o && o.player.friends.Contains (x.playerId));
				info[o.playerId] = Object ("right", o.right, "wrong", o.wrong, "isFriend", isFriend ? 1 : 0, "exp", exp, "huatiExp", exp, "rewards", rewards);
				if (o.player != null) server.players.Record (o.player, m, o, result, exp, rewards, isFriend);
			}
			JsonObject end = Object ("state", 2, "winnerId", winnerId, "info", info);
			foreach (Session s in Audience (m)) s.Push ("onPlayerAnswer", end);
			End (m);
		}

		/// <summary>A match ends: its players leave it, and a competition room opens again.</summary>
		void End (Match m) {
			foreach (Seat o in m.seats.Where (x => !x.IsRobot && x.session.Match == m)) o.session.Match = null;
			int room = rooms.IndexOf (m);
			if (room >= 0) rooms[room] = NewMatch (null, m.roomName);
		}

		/// <summary>A client that goes away leaves the queue, its match and the rooms it watched.</summary>
		public void Leave (Session s) {
			waiting.RemoveAll (w => w.session == s);
			foreach (Match room in rooms) room.watchers.Remove (s);
			if (s.Match != null) Exit (s, s.Match);
		}

		public JsonObject Exit (Session s, Match m) {
			if (m != null && !m.ended) {
				m.ended = true;
				foreach (Session o in Audience (m).Where (x => x != s)) o.Push ("onPlayerAnswer", Object ("state", 2, "isHaveResult", 0));
				End (m);
			}
			s.Match = null;
			return Routes.Reply (200);
		}

		public JsonObject UseItem (Session s, Player p, Match m, string itemId) {
			if (m == null || !p.props.TryGetValue (itemId, out int count) || count <= 0) return Routes.Reply (500);
			p.props[itemId] = count - 1;
			foreach (Session o in Audience (m).Where (x => x != s)) o.Push ("onUseItem", Object ("code", 200, "playerId", p.id, "itemId", itemId));
			return Routes.Reply (200);
		}

		#endregion

		#region competitions

		public JsonObject List () {
			return Routes.Reply (200, "matchList", Routes.List (rooms.Select (r => Object ("matchId", r.id.ToString (), "roomName", r.roomName,
				"playerNickName", Routes.List (r.seats.Select (o => o.nickName)))).ToList ()));
		}

		public JsonObject JoinRoom (Session s, Player p, JsonObject body) {
			Match room = rooms.FirstOrDefault (r => r.id.ToString () == Convert.ToString (body["matchId"]));
			if (room == null || room.seats.Count >= 2 || room.seats.Any (o => o.playerId == p.id)) return Routes.Reply (1014);
			Seat seat = SeatOf (s, p, body);
			foreach (Session o in room.watchers.Concat (room.seats.Select (x => x.session))) o.Push ("onSyncInfo", Object ("code", 200, "playerNickName", p.nickName));
			if (room.seats.Count == 1) {
				Begin (room, seat);
			} else {
				room.seats.Add (seat);
				s.Match = room;
			}
			return Routes.Reply (200);
		}

		public JsonObject Watch (Session s, JsonObject body) {
			Match room = rooms.FirstOrDefault (r => r.id.ToString () == Convert.ToString (body["matchId"]));
			if (room == null) return Routes.Reply (1014);
			room.watchers.Add (s);
			if (room.seats.Count == 2) s.Push ("onMatchBegin", MatchBegin (room));
			return Routes.Reply (200);
		}

		#endregion

		#region endless

		public JsonObject EndlessQuestions () {
			return Routes.Reply (200, "info", Routes.List (Draw (null, 10)
				.Select (q => Object ("question", q.text, "answer", Routes.List (q.answers), "rightIdx", q.right, "anlysis", q.analysis)).ToList ()));
		}

		public JsonObject EndlessResult (Player p, JsonObject body) {
			int right = Convert.ToInt32 (body["right"]);
			int score = Convert.ToInt32 (body["score"]);
			p.bestScore = Math.Max (p.bestScore, score);
			JsonObject rewards = Object ("Coin", right * 5);
			Routes.Credit (p, "Coin", right * 5);
			return Routes.Reply (200, "exp", right * 2, "rewards", rewards);
		}

		#endregion
	}
}
