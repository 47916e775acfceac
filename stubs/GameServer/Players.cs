// Stand-in for the game server: the players it knows, kept in memory while it runs.
using System.Collections.Generic;
using Joker.JokerJson;

namespace GameServer
{
	public class Role
	{
		public int level = 1;
		public int experience;
		public string clothe = "1";
		public List<string> clothes = new List<string> { "1" };
	}

	public class Player
	{
		public string id;
		public string phone;
		public string code;
		public string nickName;
		public string institution;
		public string province;
		public string city;
		public string district;
		public readonly HashSet<string> physicalGivenTo = new HashSet<string> ();
		public string spine = "WangMuTou";
		public int coin = 1000;
		public int diamond = 50;
		public int physical = 30;
		/// <summary>When the stamina point now recovering began to recover.</summary>
		public System.DateTime physicalSince = System.DateTime.Now;
		public int bestScore;
		public int victories;
		public int defeats;
		public int draws;
		public int score;
		public int questions;
		public int answers;
		public int rightAnswers;
		public int answerSeconds;
		public readonly Dictionary<string, int> props = new Dictionary<string, int> { { "Tomato", 1 }, { "Mirror", 1 }, { "Sandglass", 1 } };
		public readonly Dictionary<string, Role> roles = new Dictionary<string, Role> { { "WangMuTou", new Role () } };
		public readonly Dictionary<string, int> typeExperience = new Dictionary<string, int> ();
		public readonly List<JsonObject> mails = new List<JsonObject> ();
		public readonly List<JsonObject> challengeMails = new List<JsonObject> ();
		public readonly List<JsonObject> resultMails = new List<JsonObject> ();
		public readonly Dictionary<string, JsonObject> resultDetails = new Dictionary<string, JsonObject> ();
		public readonly List<string> friends = new List<string> ();
		public int questionsSent;
	}

	public class Players
	{
		public readonly Dictionary<string, Player> byId = new Dictionary<string, Player> ();
		public readonly Dictionary<string, string> codes = new Dictionary<string, string> ();
		int nextId = 10000;
		int nextMail = 1;

		public Player ByPhone (string phone) {
			foreach (Player p in byId.Values) {
				if (p.phone == phone) return p;
			}
			return null;
		}

		public Player ByNickName (string nickName) {
			foreach (Player p in byId.Values) {
				if (p.nickName == nickName) return p;
			}
			return null;
		}

		public Player Create (string phone, string code, string nickName, JsonObject address) {
			Player p = new Player { id = (nextId++).ToString (), phone = phone, code = code, nickName = nickName };
			p.province = address.ContainsKey ("province") ? (string)address["province"] : string.Empty;
			p.city = address.ContainsKey ("city") ? (string)address["city"] : string.Empty;
			p.district = address.ContainsKey ("district") ? (string)address["district"] : string.Empty;
			p.institution = address.ContainsKey ("institution") ? (string)address["institution"] : string.Empty;
			AddMail (p, "欢迎", "欢迎加入答题对战，送你一份见面礼！", Routes.Object ("Coin", 500, "Tomato", 2));
			byId[p.id] = p;
			return p;
		}

		static string Now () { return System.DateTime.Now.ToString ("yyyy-MM-dd HH:mm"); }

		/// <summary>A challenge from a friend who was not here, to be played later.</summary>
		public void AddChallengeMail (Player to, Player from, string questionTypeId) {
			to.typeExperience.TryGetValue (questionTypeId, out int exp);
			to.challengeMails.Add (Routes.Object ("mailId", nextMail++, "photo", from.spine, "title", "新的挑战", "context", from.nickName + "向你发起了挑战！",
				"friendId", from.id, "nickName", from.nickName, "questionTypeId", questionTypeId, "questionTypeLevel", exp / 100 + 1, "questionTypeMaxLevel", 10,
				"currentExp", exp % 100, "maxExp", 100, "sender", from.nickName, "time", Now ()));
		}

		public JsonObject TakeChallengeMail (Player p, string mailId) {
			JsonObject mail = p.challengeMails.Find (m => System.Convert.ToString (m["mailId"]) == mailId);
			if (mail != null) p.challengeMails.Remove (mail);
			return mail;
		}

		/// <summary>A finished match: the player's record, experience, rewards and match-history mail.</summary>
		public void Record (Player p, Match m, Seat seat, int result, int exp, JsonObject rewards, bool isFriend) {
			if (result == 1) p.victories++; else if (result == 0) p.defeats++; else p.draws++;
			p.score += seat.score;
			p.questions += m.questions.Count;
			p.answers += seat.selects.Count;
			p.rightAnswers += seat.right;
			p.answerSeconds += (int)System.Math.Round (seat.answerSeconds);
			p.typeExperience.TryGetValue (m.questionTypeId, out int typeExp);
			p.typeExperience[m.questionTypeId] = typeExp + exp;
			if (p.roles.TryGetValue (seat.spine, out Role role)) {
				role.experience += exp;
				// A level takes level * 100 experience (the maxExp that the role info sends); the rest carries over.
				while (role.level < Routes.MaxLevel && role.experience >= role.level * 100) {
					role.experience -= role.level * 100;
					role.level++;
				}
			}
			foreach (KeyValuePair<string, object> reward in rewards) Routes.Credit (p, reward.Key, System.Convert.ToInt32 (reward.Value));
			Seat other = m.seats.Find (o => o != seat);
			int mailId = nextMail++;
			p.resultMails.Add (Routes.Object ("mailId", mailId, "photo", other.spine, "title", "对战记录", "context", "与" + other.nickName + "的对战",
				"challengerId", other.playerId, "challengerNickname", other.nickName, "matchResult", result, "questionTypeId", m.questionTypeId,
				"questionTypeLevel", (typeExp + exp) / 100 + 1, "questionTypeMaxLevel", 10, "currentExp", (typeExp + exp) % 100, "maxExp", 100,
				"isFriend", isFriend ? 1 : 0, "sender", "系统", "time", Now (), "isRobot", other.IsRobot ? 1 : 0));
			JsonArray questions = new JsonArray ();
			for (int i = 0; i < m.questions.Count; i++) {
				questions.Add (Routes.Object ("question", m.questions[i].text, "rightAnswer", m.questions[i].answers[m.questions[i].right],
					"select", i < seat.selects.Count ? seat.selects[i] : -1, "anlysis", m.questions[i].analysis));
			}
			p.resultDetails[mailId.ToString ()] = Routes.Object ("exp", exp, "huatiExp", exp, "matchResult", result, "rewards", rewards, "questionContexts", questions);
		}

		public void AddMail (Player p, string title, string context, JsonObject rewards) {
			p.mails.Add (Routes.Object ("mailId", nextMail++, "photo", "Icon_Mail", "title", title, "context", context, "rewards", rewards,
				"sender", "系统", "isRecive", 0, "time", Now ()));
		}
	}
}
