// Stand-in for the game server: the routes it answers, computed from the request and the
// server's in-memory state.
using System.Collections.Generic;
using System.Linq;
using Joker.JokerJson;

namespace GameServer
{
	public static class Routes
	{
		internal static JsonObject Reply (int code, params object[] pairs) {
			JsonObject reply = Object ("code", code);
			for (int i = 0; i + 1 < pairs.Length; i += 2) {
				reply[(string)pairs[i]] = pairs[i + 1];
			}
			return reply;
		}

		const string NewestVersion = "1.0.0";
		internal const int MaxLevel = 10;
		const int MaxPhysical = 30;
		const int PhysicalRecoveryTime = 300;
		static readonly System.Random random = new System.Random ();

		static string Text (JsonObject body, string key) {
			return body.ContainsKey (key) && body[key] != null ? System.Convert.ToString (body[key]) : string.Empty;
		}

		/// <summary>An object of key, value pairs.</summary>
		internal static JsonObject Object (params object[] pairs) {
			JsonObject o = new JsonObject ();
			for (int i = 0; i + 1 < pairs.Length; i += 2) {
				o[(string)pairs[i]] = pairs[i + 1];
			}
			return o;
		}

		const int DiamondPrice = 1;
		const int CoinPerDiamondPack = 100;
		const int PhysicalPerPack = 5;
		const int ClothePrice = 50;
		const int RolePrice = 1000;
		static readonly Dictionary<string, int> PropPrices = new Dictionary<string, int> { { "Tomato", 100 }, { "Mirror", 150 }, { "Sandglass", 200 }, { "Shield", 120 } };

		static JsonObject StoreItem (string id, string icon, string name, int count, int price) {
			return Object ("diamondStoreItemId", id, "diamondStoreItemIcon", icon, "diamondStoreItemName", name, "diamondStoreItemCount", count,
				"diamondStoreItemPrice", price.ToString (), "diamondStoreItemMultiple", 1);
		}

		/// <summary>Spends price of the currency and does the purchase, or answers 1019 when short.</summary>
		static JsonObject Spend (Player p, string currency, int price, System.Action purchase) {
			if ((currency == "Coin" ? p.coin : p.diamond) < price) return Reply (1019);
			if (currency == "Coin") p.coin -= price; else p.diamond -= price;
			purchase ();
			return Reply (200);
		}

		/// <summary>Adds a reward: a currency or a prop.</summary>
		internal static void Credit (Player p, string article, int count) {
			switch (article.ToLowerInvariant ()) {
				case "coin": p.coin += count; break;
				case "diamond": p.diamond += count; break;
				case "physical": p.physical += count; break;
				default: p.props[article] = (p.props.TryGetValue (article, out int n) ? n : 0) + count; break;
			}
		}

		/// <summary>Below the maximum, a stamina point comes back every PhysicalRecoveryTime seconds.</summary>
		internal static void Recover (Player p) {
			System.DateTime now = System.DateTime.Now;
			int points = p.physical >= MaxPhysical ? 0 : System.Math.Min ((int)((now - p.physicalSince).TotalSeconds / PhysicalRecoveryTime), MaxPhysical - p.physical);
			p.physical += points;
			p.physicalSince = p.physical >= MaxPhysical ? now : p.physicalSince.AddSeconds (points * PhysicalRecoveryTime);
		}

		internal static JsonArray List<T> (IEnumerable<T> items) {
			JsonArray a = new JsonArray ();
			foreach (T item in items) a.Add (item);
			return a;
		}

		/// <summary>province -> city -> district -> institutions, offered at registration.</summary>
		static JsonObject RegisterInfo () {
			JsonArray institutions = new JsonArray { "第一中学", "第二中学" };
			return Object ("江苏省", Object ("南京市", Object ("玄武区", institutions)), "浙江省", Object ("杭州市", Object ("西湖区", new JsonArray { "实验小学" })));
		}

		static JsonObject PlayerInfo (Player p) {
			int games = p.victories + p.defeats;
			return Object ("nickName", p.nickName, "title", p.institution, "spine", p.spine,
				"victoryProbability", (games == 0 ? 0 : (float)p.victories / games).ToString (System.Globalization.CultureInfo.InvariantCulture),
				"correctProbability", (p.answers == 0 ? 0 : (float)p.rightAnswers / p.answers).ToString (System.Globalization.CultureInfo.InvariantCulture),
				"averageAnswerTime", (p.answers == 0 ? 0 : (float)p.answerSeconds / p.answers).ToString (System.Globalization.CultureInfo.InvariantCulture),
				"ydddBestScore", p.bestScore);
		}

		static JsonObject RoleInfo (Player p) {
			JsonObject roles = new JsonObject ();
			foreach (KeyValuePair<string, Role> r in p.roles) {
				roles.Add (r.Key, Object ("currentLevel", r.Value.level, "currentExp", r.Value.experience, "maxExp", r.Value.level * 100,
					"curClothe", r.Value.clothe, "clothes", List (r.Value.clothes)));
			}
			return roles;
		}

		public static void Register (Server server) {
			Players players = server.players;
			System.Func<Session, Player> self = s => s.PlayerId != null && players.byId.TryGetValue (s.PlayerId, out Player p) ? p : null;
			System.Func<JsonObject, Player> named = body => players.byId.TryGetValue (Text (body, "playerId"), out Player p) ? p : null;

			server.Route ("connector.entryHandler.getAppNewestVersion", (s, body) => Reply (200, "appVersion", NewestVersion, "appDownloadAddress", string.Empty));
			server.Route ("rank.rankHandler.GetNotice2", (s, body) => Reply (200, "notice", "服务器公告：当前共有" + players.byId.Count + "名玩家。"));
			server.Route ("rank.rankHandler.GetNotice", (s, body) => Reply (200, "notice", "游戏公告：每天答题可获得体力奖励。"));

			// The SMS stand-in: a new code for the phone, printed on this console.
			System.Func<JsonObject, bool, JsonObject> verifyCode = (body, forLogin) => {
				string phone = Text (body, "phoneNumber");
				if (forLogin && players.ByPhone (phone) == null) return Reply (1001);
				if (!forLogin && players.ByPhone (phone) != null) return Reply (1006);
				string code = random.Next (100000, 1000000).ToString ();
				players.codes[phone] = code;
				System.Console.WriteLine ("verification code for " + phone + ": " + code);
				return Reply (200);
			};
			server.Route ("logic.playerHandler.GetVerifyCode", (s, body) => verifyCode (body, false));
			server.Route ("logic.playerHandler.GetVerifyCodeLogin", (s, body) => verifyCode (body, true));
			server.Route ("connector.entryHandler.getRegisterInfo", (s, body) => Reply (200, "info", RegisterInfo ()));
			server.Route ("logic.playerHandler.createPlayer", (s, body) => {
				string phone = Text (body, "phoneNumber"), code = Text (body, "verifyCode"), nickName = Text (body, "nickName");
				if (players.ByPhone (phone) != null) return Reply (1006);
				if (nickName.Length == 0 || players.ByNickName (nickName) != null) return Reply (1007);
				if (!players.codes.TryGetValue (phone, out string sent)) return Reply (1011);
				if (sent != code) return Reply (1010);
				Player p = players.Create (phone, code, nickName, body);
				s.PlayerId = p.id;
				return Reply (200, "playerId", p.id, "phoneNumber", phone);
			});
			server.Route ("connector.entryHandler.login", (s, body) => {
				Player p = players.ByPhone (Text (body, "phoneNumber"));
				if (p == null) return Reply (1001);
				string code = Text (body, "verifyCode");
				if (code != p.code && !(players.codes.TryGetValue (p.phone, out string sent) && sent == code)) return Reply (1010);
				p.code = code;
				s.PlayerId = p.id;
				return Reply (200, "playerId", p.id);
			});
			server.Route ("connector.entryHandler.exit", (s, body) => { s.PlayerId = null; return Reply (200); });
			server.Route ("connector.entryHandler.getPlayerInfo", (s, body) => named (body) is Player p ? Reply (200, "playerInfo", PlayerInfo (p)) : Reply (500));
			server.Route ("logic.playerHandler.getPlayerRoleInfo", (s, body) => named (body) is Player p ? Reply (200, "maxLevel", MaxLevel, "roleInfo", RoleInfo (p)) : Reply (500));
			server.Route ("logic.playerHandler.GetPlayerCurrency", (s, body) => {
				if (!(named (body) is Player p)) return Reply (500);
				Recover (p);
				int surplus = p.physical >= MaxPhysical ? PhysicalRecoveryTime
					: (int)System.Math.Ceiling (PhysicalRecoveryTime - (System.DateTime.Now - p.physicalSince).TotalSeconds);
				return Reply (200, "coin", p.coin, "diamond", p.diamond, "physical", p.physical, "maxPhysical", MaxPhysical, "physicalRecoveryTime", PhysicalRecoveryTime,
					"physicalRecoverySurplusTime", surplus, "diamondExchangeCoin", 100, "diamondExchangePhysical", 5);
			});
			server.Route ("logic.playerHandler.getItem", (s, body) => {
				if (!(named (body) is Player p)) return Reply (500);
				JsonObject props = new JsonObject ();
				foreach (KeyValuePair<string, int> item in p.props) props.Add (item.Key, item.Value);
				return Reply (200, "props", props);
			});
			server.Route ("logic.playerHandler.getPlayerHuatiExpNew", (s, body) => {
				if (!(named (body) is Player p)) return Reply (500);
				JsonArray types = new JsonArray ();
				foreach (string[] t in new[] { new[] { "1", "常识", "生活中的常识" }, new[] { "2", "历史地理", "历史与地理知识" }, new[] { "3", "算术", "心算小题" } }) {
					p.typeExperience.TryGetValue (t[0], out int exp);
					types.Add (Object ("questionTypeId", t[0], "questionTypeName", t[1], "questionTypeBrief", t[2], "currentLevel", exp / 100 + 1, "currentExp", exp % 100, "maxExp", 100));
				}
				return Reply (200, "maxLevel", MaxLevel, "huatiExp", types);
			});
			server.Route ("logic.playerHandler.GetTalkConfig", (s, body) => Reply (200, "talkMaxCount", 3, "talkLimitTime", 5,
				"talkContexts", Object ("1", "你好！", "2", "厉害！", "3", "再来一局！")));
			server.Route ("logic.playerHandler.getMails", (s, body) => named (body) is Player p ? Reply (200, "mails", List (p.mails)) : Reply (500));
			server.Route ("logic.playerHandler.receiveMail", (s, body) => {
				if (!(named (body) is Player p)) return Reply (500);
				JsonObject mail = p.mails.FirstOrDefault (m => System.Convert.ToString (m["mailId"]) == Text (body, "mailId"));
				if (mail == null || System.Convert.ToInt32 (mail["isRecive"]) == 1) return Reply (500);
				mail["isRecive"] = 1;
				foreach (KeyValuePair<string, object> reward in (JsonObject)mail["rewards"]) Credit (p, reward.Key, System.Convert.ToInt32 (reward.Value));
				return Reply (200);
			});

			// Stores: coins and stamina are bought with diamonds, props with their price type;
			// diamonds cost real money, which the billing stand-in never receives.
			server.Route ("getDiamondStore", (s, body) => Reply (200, "diamond", List (new[] { StoreItem ("d1", "Icon_Diamond", "60钻石", 60, 6), StoreItem ("d2", "Icon_Diamond", "300钻石", 300, 30) })));
			server.Route ("getCoinStore", (s, body) => Reply (200, "coin", StoreItem ("c1", "Icon_Coin", "金币", CoinPerDiamondPack, DiamondPrice)));
			server.Route ("getPhysicalStore", (s, body) => Reply (200, "physical", StoreItem ("p1", "Icon_Physical", "体力", PhysicalPerPack, DiamondPrice)));
			server.Route ("buyDiamond", (s, body) => Reply (1020));
			server.Route ("buyCoin", (s, body) => named (body) is Player p ? Spend (p, "Diamond", DiamondPrice, () => p.coin += CoinPerDiamondPack) : Reply (500));
			server.Route ("buyPhysical", (s, body) => named (body) is Player p ? Spend (p, "Diamond", DiamondPrice, () => p.physical += PhysicalPerPack) : Reply (500));
			server.Route ("logic.playerHandler.buyItem", (s, body) => {
				if (!(named (body) is Player p)) return Reply (500);
				string item = Text (body, "itemId");
				int count = System.Convert.ToInt32 (body.ContainsKey ("count") ? body["count"] : 1);
				if (!PropPrices.TryGetValue (item, out int price) || count <= 0) return Reply (1018);
				return Spend (p, "Coin", price * count, () => p.props[item] = (p.props.TryGetValue (item, out int n) ? n : 0) + count);
			});
			server.Route ("logic.playerHandler.buyClothe", (s, body) => {
				if (!(named (body) is Player p) || !p.roles.TryGetValue (Text (body, "spine"), out Role role)) return Reply (500);
				if (role.clothes.Contains (Text (body, "clothe"))) return Reply (1018);
				return Spend (p, "Diamond", ClothePrice, () => role.clothes.Add (Text (body, "clothe")));
			});
			server.Route ("logic.playerHandler.EquipClothe", (s, body) => {
				if (!(named (body) is Player p) || !p.roles.TryGetValue (Text (body, "spine"), out Role role) || !role.clothes.Contains (Text (body, "clothe"))) return Reply (500);
				role.clothe = Text (body, "clothe");
				return Reply (200);
			});
			server.Route ("logic.playerHandler.buyRole", (s, body) => {
				if (!(named (body) is Player p) || p.roles.ContainsKey (Text (body, "spine"))) return Reply (500);
				return Spend (p, "Coin", RolePrice, () => p.roles[Text (body, "spine")] = new Role ());
			});
			server.Route ("logic.playerHandler.useRole", (s, body) => {
				if (!(named (body) is Player p) || !p.roles.ContainsKey (Text (body, "spine"))) return Reply (500);
				p.spine = Text (body, "spine");
				return Reply (200);
			});

			// Friends.
			server.Route ("logic.playerHandler.getFriendList", (s, body) => named (body) is Player p
				? Reply (200, "info", List (p.friends.Select (id => players.byId[id]).Select (f => Object ("playerId", f.id, "nickName", f.nickName, "headImg", f.spine,
					"title", f.institution, "state", server.IsOnline (f.id) ? 1 : 0, "isSendTili", p.physicalGivenTo.Contains (f.id) ? 1 : 0))))
				: Reply (500));
			server.Route ("logic.playerHandler.addFriend", (s, body) => {
				if (!(named (body) is Player p)) return Reply (500);
				if (!players.byId.TryGetValue (Text (body, "friendId"), out Player f)) return Reply (1021);
				if (f == p) return Reply (1023);
				if (p.friends.Contains (f.id)) return Reply (1022);
				p.friends.Add (f.id);
				f.friends.Add (p.id);
				return Reply (200);
			});
			server.Route ("logic.playerHandler.delFriend", (s, body) => {
				if (!(named (body) is Player p) || !p.friends.Remove (Text (body, "friendId"))) return Reply (500);
				players.byId[Text (body, "friendId")].friends.Remove (p.id);
				return Reply (200);
			});
			server.Route ("logic.playerHandler.sendTili", (s, body) => {
				if (!(named (body) is Player p) || !players.byId.TryGetValue (Text (body, "friendId"), out Player f) || !p.friends.Contains (f.id)
					|| !p.physicalGivenTo.Add (f.id)) return Reply (500);
				f.physical += 1;
				return Reply (200);
			});
			server.Route ("logic.playerHandler.getPlayerFightInfo", (s, body) => {
				if (!(named (body) is Player p)) return Reply (500);
				JsonArray types = List (p.typeExperience.Select (t => Object ("id", t.Key, "level", t.Value / 100 + 1)));
				return Reply (200, "info", Object ("nickName", p.nickName, "pvpWin", p.victories, "pvpLose", p.defeats, "pvpDraw", p.draws,
					"pvpHuatiNew", types, "huati", types, "pvpAnswerSecond", p.answerSeconds, "pvpScore", p.score, "pvpTotalQuestion", p.questions,
					"ydddBestScore", p.bestScore, "isFriend", named (Object ("playerId", Text (body, "selfId"))) is Player self && self.friends.Contains (p.id) ? 1 : 0));
			});

			// Ranks, from the players this server knows.
			server.Route ("rank.rankHandler.getYdddRank", (s, body) => {
				List<Player> ranked = players.byId.Values.OrderByDescending (o => o.bestScore).ToList ();
				Player p = named (body);
				return Reply (200, "selfRank", p == null ? 0 : ranked.IndexOf (p) + 1, "selfScore", p == null ? 0 : p.bestScore,
					"rank", List (ranked.Select (o => Object ("nickName", o.nickName, "province", o.province, "city", o.city, "district", o.district,
						"institution", o.institution, "score", o.bestScore.ToString ()))));
			});
			server.Route ("rank.rankHandler.getInstitutionRank", (s, body) => {
				var groups = players.byId.Values.GroupBy (o => o.institution).OrderByDescending (g => g.Count ()).ToList ();
				Player p = named (body);
				return Reply (200, "institutionRank", p == null ? 0 : groups.FindIndex (g => g.Key == p.institution) + 1, "institutionCount", p == null ? 0 : players.byId.Values.Count (o => o.institution == p.institution),
					"rank", List (groups.Select (g => Object ("province", g.First ().province, "city", g.First ().city, "district", g.First ().district,
						"institution", g.Key, "count", g.Count ().ToString ()))));
			});

			// Proposed questions: counted, none reviewed.
			server.Route ("logic.playerHandler.GetQACount", (s, body) => named (body) is Player p
				? Reply (200, "applyQACount", p.questionsSent, "verifyQACount", p.questionsSent, "passQACount", 0) : Reply (500));
			server.Route ("logic.playerHandler.sendQA", (s, body) => {
				if (named (body) is Player p) p.questionsSent++;
				return Reply (200);
			});

			server.Route ("logic.playerHandler.getMailsChallengeOffline", (s, body) => named (body) is Player p ? Reply (200, "mails", List (p.challengeMails)) : Reply (500));
			server.Route ("logic.playerHandler.getMailsMatchResult", (s, body) => named (body) is Player p ? Reply (200, "mails", List (p.resultMails)) : Reply (500));
			server.Route ("logic.playerHandler.getMatchResultInfo", (s, body) => named (body) is Player p && p.resultDetails.TryGetValue (Text (body, "mailId"), out JsonObject detail)
				? Reply (200, "detail", detail) : Reply (500));

			// Matches and battles (Matches.cs).
			Matches matches = server.matches;
			System.Func<Session, JsonObject, Match> match = (s, body) => s.Match ?? (body.ContainsKey ("matchId") && matches.byId.TryGetValue (System.Convert.ToInt32 (body["matchId"]), out Match m) ? m : null);
			server.Route ("logic.matchHandler.join", (s, body) => named (body) is Player p ? matches.Join (s, p, body) : Reply (500));
			server.Route ("logic.matchHandler.cancelMatch", (s, body) => named (body) is Player p ? matches.Cancel (p) : Reply (500));
			server.Route ("logic.matchHandler.challengeFriend", (s, body) => named (body) is Player p ? matches.ChallengeFriend (s, p, body) : Reply (500));
			server.Route ("logic.matchHandler.answerChallenge", (s, body) => named (body) is Player p ? matches.AnswerChallenge (s, p, body) : Reply (500));
			server.Route ("logic.matchHandler.startChallengeOffLine", (s, body) => named (body) is Player p ? matches.StartOffline (s, p, body) : Reply (500));
			server.Route ("logic.matchHandler.cancelChallengeOffLine", (s, body) => named (body) is Player p && players.TakeChallengeMail (p, Text (body, "mailId")) != null
				? Reply (200) : Reply (500));
			server.Route ("logic.matchHandler.getQuestion", (s, body) => match (s, body) is Match m ? matches.GetQuestion (m) : Reply (500));
			server.Route ("logic.matchHandler.answer", (s, body) => {
				if (!(match (s, body) is Match m) || !(m.seats.FirstOrDefault (o => o.playerId == Text (body, "playerId")) is Seat seat)) return Reply (500);
				matches.Answer (m, seat, System.Convert.ToInt32 (body["select"]), System.Convert.ToSingle (body["countDown"]));
				return Reply (200);
			});
			server.Route ("logic.matchHandler.useItem", (s, body) => named (body) is Player p ? matches.UseItem (s, p, match (s, body), Text (body, "itemId")) : Reply (500));
			server.Route ("logic.matchHandler.exitMatch", (s, body) => matches.Exit (s, match (s, body)));
			server.Route ("logic.matchHandler.getCompetitionList", (s, body) => matches.List ());
			server.Route ("logic.matchHandler.playerCompetitionJoin", (s, body) => named (body) is Player p ? matches.JoinRoom (s, p, body) : Reply (500));
			server.Route ("logic.matchHandler.observeCompetitionJoin", (s, body) => matches.Watch (s, body));
			server.Route ("logic.matchHandler.startYDDD", (s, body) => named (body) is Player p ? Reply (200, "countDown", 60) : Reply (500));
			server.Route ("logic.matchHandler.getYDDDQuestion", (s, body) => matches.EndlessQuestions ());
			server.Route ("logic.matchHandler.sendYDDDResult", (s, body) => named (body) is Player p ? matches.EndlessResult (p, body) : Reply (500));

			// The gate answers its own address: the client then reconnects there.
			server.Route ("gate.gateHandler.queryEntry", (s, body) => Reply (200, "host", "127.0.0.1", "port", server.Port));

			// A talk goes to everyone in the talker's match (the talker alone outside a match).
			server.Route ("logic.matchHandler.talk", (s, body) => {
				JsonObject talk = Object ("playerId", body["playerId"], "talkId", body["talkId"]);
				List<Session> listeners;
				lock (server.sessions) listeners = server.sessions.Where (o => o == s || (s.Match != null && (o.Match == s.Match || s.Match.watchers.Contains (o)))).ToList ();
				foreach (Session o in listeners) o.Push ("onTalk", talk);
				return Reply (200);
			});
		}
	}
}
