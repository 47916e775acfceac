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
		public int diamond = 10;
		public int physical = 30;
		public int bestScore;
		public int victories;
		public int defeats;
		public int draws;
		public int score;
		public int questions;
		public int answerSeconds;
		public readonly Dictionary<string, int> props = new Dictionary<string, int> { { "Tomato", 1 }, { "Mirror", 1 }, { "Sandglass", 1 } };
		public readonly Dictionary<string, Role> roles = new Dictionary<string, Role> { { "WangMuTou", new Role () } };
		public readonly Dictionary<string, int> typeExperience = new Dictionary<string, int> ();
		public readonly List<JsonObject> mails = new List<JsonObject> ();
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
			JsonObject rewards = new JsonObject ();
			rewards.Add ("Coin", 500);
			rewards.Add ("Tomato", 2);
			AddMail (p, "欢迎", "欢迎加入答题对战，送你一份见面礼！", rewards);
			byId[p.id] = p;
			return p;
		}

		public void AddMail (Player p, string title, string context, JsonObject rewards) {
			JsonObject mail = new JsonObject ();
			mail.Add ("mailId", nextMail++);
			mail.Add ("photo", "Icon_Mail");
			mail.Add ("title", title);
			mail.Add ("context", context);
			mail.Add ("rewards", rewards);
			mail.Add ("sender", "系统");
			mail.Add ("isRecive", 0);
			mail.Add ("time", System.DateTime.Now.ToString ("yyyy-MM-dd HH:mm"));
			p.mails.Add (mail);
		}
	}
}
