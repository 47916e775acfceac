/*
 * Signs players in on the test server, drives the lobby's network managers and panel components,
 * and waits on callbacks or UI state with RunUntil and Engine.RunFrame. Most tests keep one order:
 * SignIn connects and registers, Managers adds the loading and analytics managers and runs a
 * frame, then the component under test is added and its handlers are called by name through
 * SendMessage. Private fields and static caches are reached by reflection. This either clears a
 * cached list so that a fresh fetch runs, or reads state such as event listeners and countdown
 * ids. Child and Text find named children and read their labels.
 */
using System;
using System.Linq;
using Joker.JokerJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The lobby screens' requests and panels, against the server stand-in.</summary>
    public class LobbyTests : ServerWorld
    {
        /// <summary>
        /// Id of the signed-in player, set by SignIn and passed as the requester in the calls
        /// below.
        /// </summary>
        string self;

        /// <summary>Connected, with a registered player as the one playing.</summary>
        void SignIn(string phone)
        {
            Connect();
            // The nickname uses the digits after the first seven, so "13600000001" registers as
            // 玩家0001 and each phone gives its own name.
            self = Register(phone, "玩家" + phone.Substring(7));
            // Records the registered id on the self info, which later self lookups read.
            PlayerInfoManager.GetSelfPlayerInfo().SetPlayerId(self);
        }

        /// <summary>
        /// Each call makes a new GameObject named after the type, so adding the same type twice
        /// gives two objects.
        /// </summary>
        static T Add<T>() where T : Component { return new GameObject(typeof(T).Name).AddComponent<T>(); }

        /// <summary>The persistent managers the lobby reaches, started as the scenes start them.</summary>
        static void Managers()
        {
            Add<LoadingManager>();
            Add<AnalyticsManager>();
            // One frame lets the new components run their start-up before the test continues.
            Engine.RunFrame();
        }

        static GameObject Child(Component root, string name)
        {
            // The true argument includes inactive children, so hidden panels are found too. First
            // throws when no child has the name and takes the first match when several share it.
            return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
        }

        static string Text(Component root, string name) { return Child(root, name).GetComponent<tk2dDynamicText>().Text; }

        /// <summary>
        /// Turns a callback API into a blocking call. It passes a callback that records the code,
        /// pumps frames until a code arrives, and returns it.
        /// </summary>
        static int Await(Action<Action<int>> call)
        {
            int? code = null;
            call(c => code = c);
            RunUntil(() => code != null);
            return code.Value;
        }

        [Fact]
        public void RepliesAreReadWithTheirOwnCodes()
        {
            SignIn("13600000001");
            GameServer.Player player = server.players.byId[self];
            server.players.AddChallengeMail(player, player, "1");
            // The mail id is read from the mail the server stored, so the refusal names a real
            // mail.
            int mailId = Convert.ToInt32(player.challengeMails[0]["mailId"]);

            Assert.Equal(200, Await(cb => NetworkData_ChallengeManager.RefuseChallengeByMailNewChallenge(self, mailId, cb)));
            // A success and then a failure are awaited in turn, and each call must return its own
            // reply's code.
            Assert.Equal(1021, Await(cb => NetworkData_FriendManager.AddFriend(self, "nobody", cb)));
        }

        [Fact]
        public void ARefusedCurrencyReplyKeepsTheBalances()
        {
            SignIn("13600000002");
            NetworkData_CurrencyBean bean = null;
            // The first fetch fills the cached balances for the signed-in player.
            NetworkData_CurrencyManager.GetCurrencys(self, c => bean = c);
            RunUntil(() => bean != null);
            bool refused = false;

            // A fetch for an unknown player still calls back. The cached balances read afterwards
            // through the parameterless GetCurrencys must be unchanged.
            NetworkData_CurrencyManager.GetCurrencys("nobody", c => refused = true);
            RunUntil(() => refused);

            Assert.Equal(1000, NetworkData_CurrencyManager.GetCurrencys().coinCount);
        }

        [Fact]
        public void ThePropStoreShowsTheCountsTheServerSent()
        {
            SignIn("13600000030");
            Managers();
            // Buys three, then takes the count the server now holds instead of assuming three.
            Await(cb => NetworkData_PropManager.Buy(self, "Tomato", 3, cb));
            int held = server.players.byId[self].props["Tomato"];
            Add<NetworkDataManager>();
            // The local prop count is polled until it matches the server's, and only then is the
            // store opened.
            RunUntil(() => LocalData_PropManager.GetProp("Tomato").propCount == held);

            Lobby_PropStoreManager store = Add<Lobby_PropStoreManager>();

            Assert.Equal(held.ToString(), Text(store, "textCount"));
        }

        [Fact]
        public void APlayersPageIsFetchedAgainAfterAFailedFetchAndCarriesItsTopics()
        {
            SignIn("13600000003");
            string other = Register("13600000004", "另一位");
            // An experience of 150 in type 1 gives one best topic, which the first page fetch must
            // report.
            server.players.byId[self].typeExperience["1"] = 150;
            ((System.Collections.IList)typeof(NetworkData_QuestionTypeManager).GetField("questionTypes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
            // With the question type cache cleared, the page fetch must load the types before it
            // can name the topics.
            NetworkData_PlayerInfoBean page = null;
            int topics = 0;
            NetworkData_PlayerInfoManager.GetPlayerInfo(self, self, p => { page = p; topics = p.bestSkilfulQuestionTypes.Count; });
            RunUntil(() => page != null);
            Assert.Equal(1, topics);
            // A short send timeout and a dropped connection make the next fetch fail quickly.
            Joker.Network.JokerNetwork.GetConfig().sendTimeout = 0.1f;
            Joker.Network.JokerNetwork.Disconnect();
            page = null;
            NetworkData_PlayerInfoManager.GetPlayerInfo(other, self, p => page = p);
            RunUntil(() => page != null);
            // The failed fetch still calls back, but with a page that is not the signed-in
            // player's own.
            Assert.NotEqual(self, page.playerId);

            Connect();
            page = null;
            NetworkData_PlayerInfoManager.GetPlayerInfo(other, self, p => page = p);
            // After reconnecting, a new request for the same player must reach the server again
            // and return that player's nickname.
            RunUntil(() => page != null && page.playerNickname == "另一位", 3);
        }

        [Fact]
        public void ProposeQuestionShowsTheServersCounts()
        {
            SignIn("13600000005");
            // Two questions are sent straight to the server before the panel opens, so its total
            // must read 2 with none passed in review.
            Request("logic.playerHandler.sendQA", Body("playerId", self, "question", "一加一？", "answer", "二"));
            Request("logic.playerHandler.sendQA", Body("playerId", self, "question", "二加二？", "answer", "四"));
            Managers();

            Lobby_ProposeQuestionManager propose = Add<Lobby_ProposeQuestionManager>();
            RunUntil(() => Text(propose, "textQuestionTotalCount") == "2");

            Assert.Equal("0", Text(propose, "textReviewPassCount"));
        }

        [Fact]
        public void EachRankTabShowsItsOwnSummary()
        {
            Managers();
            Lobby_RankManager rank = Add<Lobby_RankManager>();

            // SendMessage calls the tab handlers by name, as the tab buttons would.
            rank.SendMessage("OpenCompanyRank");
            // The company tab's state is captured before switching, so both tabs are checked on
            // one panel.
            bool companyShown = Child(rank, "companyInfoParent").activeSelf && !Child(rank, "personalInfoParent").activeSelf;
            rank.SendMessage("OpenPersonalRank");

            Assert.True(companyShown);
            Assert.True(Child(rank, "personalInfoParent").activeSelf);
            Assert.False(Child(rank, "companyInfoParent").activeSelf);
        }

        [Fact]
        public void LobbyPanelsCloseThemselvesAndARefusedChallengeClosesTheSearch()
        {
            SignIn("13600000006");
            Add<PublicManager>();
            Managers();
            Lobby_FindManager find = Add<Lobby_FindManager>();
            LobbyManager lobby = Add<LobbyManager>();
            // Opens the type picker, which is created as a clone under the lobby.
            lobby.OpenSelectQuestionType(string.Empty, false, false);
            GameObject picker = Child(lobby, "SelectQuestionTypeManager(Clone)");

            picker.SendMessage("CloseEvent");
            // newChallengeBean is private. A bean for an unknown opponent is expected to be
            // refused.
            typeof(LobbyManager).GetField("newChallengeBean", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(lobby, new Lobby_NewChallengeBean { playerId = "nobody", questionTypeId = "1" });
            lobby.SendMessage("NewChallengeEvent");
            // The search panel must first appear and then close once the refusal comes back.
            RunUntil(() => Child(find, "findContext").activeSelf);
            RunUntil(() => !Child(find, "findContext").activeSelf);

            // The picker closed itself on CloseEvent and stayed closed through the challenge.
            Assert.False(picker.activeSelf);
        }

        [Fact]
        public void PlayerPageKeepsAFriendTheServerDidNotDeleteAndShowsNoWinsWithoutBattles()
        {
            SignIn("13600000007");
            Managers();
            Lobby_PlayerInfoManager page = Add<Lobby_PlayerInfoManager>();
            // The friend id is unknown to the server, so the delete is expected to be declined.
            page.Initial(new NetworkData_PlayerInfoBean { playerId = "nobody", playerNickname = "陌生人", isFriend = true }, false, false);
            GameObject delete = Child(page, "buttonDeleteFriend");
            delete.SetActive(true);

            page.SendMessage("DeleteFriendEvent");
            // The failure shows a prompt box. One more frame lets the page react before the delete
            // button is checked.
            RunUntil(() => UnityEngine.Object.FindObjectOfType<PromptBoxManager>() != null);
            Engine.RunFrame();

            Assert.True(delete.activeSelf);
            // With no battles recorded, the page still shows a formatted rate of 0.00%.
            Assert.Equal("0.00%", Text(page, "textVictoryProbability"));
        }

        [Fact]
        public void MailCopiesKeepExperienceAndTheRobotMark()
        {
            Lobby_MailManager mail = Add<Lobby_MailManager>();

            // Copy must carry the experience fields and the robot flag into the returned bean.
            NetworkData_MailChallengeHistoryItemBean history = mail.Copy(new NetworkData_MailChallengeHistoryItemBean { questionTypeCurrentExperience = 30, questionTypeMaxExperience = 100, isRobot = true });
            NetworkData_MailNewChallengeItemBean challenge = mail.Copy(new NetworkData_MailNewChallengeItemBean { questionTypeCurrentExperience = 40, questionTypeMaxExperience = 100 });

            Assert.Equal(new[] { 30, 100, 40, 100 }, new[] { history.questionTypeCurrentExperience, history.questionTypeMaxExperience, challenge.questionTypeCurrentExperience, challenge.questionTypeMaxExperience });
            Assert.True(history.isRobot);
        }

        [Fact]
        public void AMatchHistoryOpensItsResultWithTheMailsQuestionTypeAndTheOwnRole()
        {
            Managers();
            PlayerInfoManager.GetSelfPlayerInfo().SetPlayerRole(ValueManager.defaultRole);
            Battle_ResultManager result = Add<Battle_ResultManager>();
            Lobby_MailItem_ChallengeHistory item = Add<Lobby_MailItem_ChallengeHistory>();
            JsonObject detail = Body("exp", 10, "huatiExp", 10, "matchResult", 1);
            item.Initial(0, new NetworkData_MailChallengeHistoryItemBean { questionType = "2", challengerNickname = "对手", resultData = Body("detail", detail) });

            item.SendMessage("PKResultEvent");
            // dataTable is the private table the result screen shows. It must carry the mail's
            // question type and the local player's role.
            System.Collections.Hashtable shown = (System.Collections.Hashtable)typeof(Battle_ResultManager)
                .GetField("dataTable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(result);

            Assert.Equal("2", shown["questionTypeId"]);
            Assert.Equal(ValueManager.defaultRole, shown["roleId"]);
        }

        [Fact]
        public void AGiftOfStaminaIsMarkedOnTheFriend()
        {
            SignIn("13600000008");
            string friend = Register("13600000009", "朋友");
            // The friendship is made on the server first, so the gift goes to a real friend.
            Request("logic.playerHandler.addFriend", Body("playerId", self, "friendId", friend));
            Managers();
            NetworkData_FriendItemBean bean = new NetworkData_FriendItemBean { playerId = friend, playerNickname = "朋友" };
            Lobby_FriendItem item = Add<Lobby_FriendItem>();
            item.Initial(0, bean);

            item.SendMessage("GivePhysical");
            // The flag is watched on the same bean object that was given to Initial.
            RunUntil(() => bean.isGivePhysical);
        }

        [Fact]
        public void TheDressingRoomIgnoresClicksWhileTheChangePlays()
        {
            Lobby_DressingRoomChange change = Add<Lobby_DressingRoomChange>();

            change.Initial(ValueManager.defaultRole, true);
            // Read between Initial and the finish message, while the change is still playing.
            bool duringChange = change.IsCanChange();
            change.SendMessage("DressingRoomChangeFinish");

            Assert.False(duringChange);
            Assert.True(change.IsCanChange());
        }

        [Fact]
        public void EveryStaminaCycleAfterTheFirstTakesTheFullRecoveryTimeAndAFullRefillStopsIt()
        {
            NetworkData_CurrencyBean currency = NetworkData_CurrencyManager.GetCurrencys();
            currency.physicalCount = 5;
            currency.maxPhysicalCount = 10;
            currency.physicalRecoveryTime = 300;
            // Stamina starts at 5 of 10, with a 300-second cycle that has one second left.
            currency.physicalRecoverySurplusTime = 1;
            Lobby_BannerManager banner = Add<Lobby_BannerManager>();

            // Starts the countdown. Three ticks then finish the first cycle and add one stamina,
            // from 5 to 6. The label shows the next cycle counting down from 300 seconds at 04:59.
            banner.SendMessage("CheckUpdatePhysicalRecoveryTime");
            for (int tick = 0; tick < 3; tick++) banner.SendMessage("UpdatePhysicalRecoveryTime");

            Assert.Equal(6, currency.physicalCount);
            Assert.Equal("04:59", Text(banner, "textPhysicalRecoveryTime"));

            // At full stamina the countdown must stop. Frames run for about 1.2 seconds of real
            // time, and by then the label must be hidden.
            currency.physicalCount = currency.maxPhysicalCount;
            banner.SendMessage("CheckUpdatePhysicalRecoveryTime");
            DateTime end = DateTime.UtcNow.AddSeconds(1.2);
            while (DateTime.UtcNow < end) { Engine.RunFrame(); System.Threading.Thread.Sleep(10); }
            Assert.False(Child(banner, "textPhysicalRecoveryTime").activeSelf);
        }

        [Fact]
        public void AMatchRowShowsItsRoomAndJoinsIt()
        {
            SignIn("13600000010");
            Managers();
            Lobby_MatchManager matches = Add<Lobby_MatchManager>();
            // The row is built from the server's first room, so its label and join target match
            // that room.
            GameServer.Match room = server.matches.rooms[0];
            NetworkData_MatchItemBean bean = new NetworkData_MatchItemBean { matchId = room.id.ToString(), roomName = room.roomName };
            Lobby_MatchItem row = Add<Lobby_MatchItem>();
            row.Initial(bean);

            row.SendMessage("JoinEvent");
            // A successful join shows as one seat taken in the server's room.
            RunUntil(() => room.seats.Count == 1);

            Assert.Equal(room.roomName, Text(row, "textName"));
            Assert.Equal("加入", Text(row, "buttonText"));
        }

        [Fact]
        public void TheFriendListShowsItsRowsAgainAfterTheLobbyIsLoadedAgain()
        {
            SignIn("13600000031");
            string friend = Register("13600000032", "朋友");
            Request("logic.playerHandler.addFriend", Body("playerId", self, "friendId", friend));
            Add<PublicManager>();
            Managers();
            Resources.Load<Lobby_FriendManager>("Prefab/Lobby/Friend/FriendManager");
            // Loading the lobby scene runs this factory, so each visit creates a fresh
            // LobbyManager.
            Engine.Scenes[GameSceneManager.sceneLobby] = () => Add<LobbyManager>();

            // The friend row must appear on the second visit too, after the first lobby has been
            // replaced.
            foreach (int visit in new[] { 1, 2 })
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(GameSceneManager.sceneLobby);
                Engine.RunFrame();
                LobbyManager lobby = UnityEngine.Object.FindObjectOfType<LobbyManager>();
                lobby.OpenFriend();
                RunUntil(() => lobby.GetComponentsInChildren<Lobby_FriendItem>().Length == 1);
            }
        }

        [Fact]
        public void TheMailBadgeShowsWhileAMailIsUnread()
        {
            SignIn("13600000034");
            Managers();
            MessagePromptProperty badge = Add<MessagePromptProperty>();
            GameObject dot = Child(badge, "promptObject");
            Engine.RunFrame();
            // The dot state is captured before any mail data is loaded. It must be hidden at that
            // point.
            bool shownBeforeTheMails = dot.activeSelf;

            Add<NetworkDataManager>();
            RunUntil(() => dot.activeSelf);
            Lobby_MailManager mail = Add<Lobby_MailManager>();
            mail.SendMessage("OpenByNormal");
            RunUntil(() => mail.GetComponentsInChildren<Lobby_MailItem_Normal>().Length == 1);
            // Receiving the only normal mail leaves nothing unread, so the dot must hide.
            mail.GetComponentsInChildren<Lobby_MailItem_Normal>()[0].SendMessage("ReceiveEvent");
            RunUntil(() => !dot.activeSelf);

            Assert.False(shownBeforeTheMails);
        }

        /// <summary>
        /// Counts the callbacks registered for onMatchBegin by reading the peer's private event
        /// manager and its receiveEvents dictionary. It returns 0 when the event has no list.
        /// </summary>
        static int MatchBeginListeners()
        {
            const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            object events = typeof(Joker.Network.JokerNetworkPeer).GetField("eventManager", Private).GetValue(Joker.Network.JokerNetwork.jokerNetworkPeer);
            var receives = (System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Action<JsonObject>>>)events.GetType().GetField("receiveEvents", Private).GetValue(events);
            return receives.TryGetValue("onMatchBegin", out var list) ? list.Count : 0;
        }

        [Fact]
        public void CancellingAnAcceptedChallengeDropsItsMatchListenerAlsoAfterTheChallengerLeft()
        {
            SignIn("13600000031");
            Add<PublicManager>();
            Managers();
            Lobby_FindManager find = Add<Lobby_FindManager>();
            LobbyManager lobby = Add<LobbyManager>();
            System.Reflection.FieldInfo bean = typeof(LobbyManager).GetField("newChallengeBean", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

            bean.SetValue(lobby, new Lobby_NewChallengeBean { playerId = "nobody", questionTypeId = "1" });
            lobby.SendMessage("NewChallengeEvent");
            // Accepting registers exactly one match-begin listener, and cancelling must remove it.
            RunUntil(() => MatchBeginListeners() == 1);
            find.SendMessage("CancelEvent");
            Assert.Equal(0, MatchBeginListeners());
            Assert.False(Child(find, "findContext").activeSelf);

            bean.SetValue(lobby, new Lobby_NewChallengeBean { playerId = "nobody", questionTypeId = "1" });
            lobby.SendMessage("NewChallengeEvent");
            RunUntil(() => MatchBeginListeners() == 1);
            // The second round runs the challenger-left callback first and then cancels. The panel
            // must still close.
            lobby.SendMessage("CancelChallengeCallback");
            find.SendMessage("CancelEvent");
            Assert.False(Child(find, "findContext").activeSelf);
        }

        [Fact]
        public void TheChallengeCarouselOpenedTwiceShowsEachTypeOnce()
        {
            SignIn("13600000032");
            Managers();
            ((System.Collections.IList)typeof(NetworkData_QuestionTypeManager).GetField("questionTypes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
            Lobby_ChallengeSelectQuestionTypeManager carousel = Add<Lobby_ChallengeSelectQuestionTypeManager>();
            var items = typeof(Lobby_ChallengeSelectQuestionTypeManager).GetField("itemDatas", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            int types = 0;
            // The list is fetched once to learn its length, then the cache is cleared again so the
            // carousel must load it itself.
            NetworkData_QuestionTypeManager.GetQuestionTypes(self, list => types = list.Count);
            RunUntil(() => types > 0);
            ((System.Collections.IList)typeof(NetworkData_QuestionTypeManager).GetField("questionTypes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();

            // Initial runs twice in a row, and the items must not hold the types twice.
            carousel.Initial(eChallengeType.Normal);
            carousel.Initial(eChallengeType.Normal);
            RunUntil(() => ((System.Collections.IList)items.GetValue(carousel)).Count > 0);
            for (int frame = 0; frame < 20; frame++) { Engine.RunFrame(); System.Threading.Thread.Sleep(10); }

            // Expects each type once plus two further items; for example, 5 types give 7 entries.
            Assert.Equal(types + 2, ((System.Collections.IList)items.GetValue(carousel)).Count);
        }

        [Fact]
        public void UnansweredMailListsStillCallBackAndAskAgain()
        {
            SignIn("13600000033");
            Joker.Network.JokerNetwork.GetConfig().sendTimeout = 0.1f;
            // Both routes answer with nothing, so the requests run into the 0.1-second send
            // timeout.
            server.Route("logic.playerHandler.getMailsChallengeOffline", (session, body) => null);
            server.Route("logic.playerHandler.getMailsMatchResult", (session, body) => null);
            NetworkData_MailNewChallengeBean challenges = null;
            NetworkData_MailChallengeHistoryBean history = null;

            NetworkData_MailManager.GetMailByNewChallenge(self, m => challenges = m);
            NetworkData_MailManager.GetMailByChallengeHistory(self, m => history = m);
            // Both managers must still call back when no reply arrives.
            RunUntil(() => challenges != null && history != null);

            // The test expects the private history countdown id to hold -1 once the unanswered
            // request has called back.
            Assert.Equal(-1, (int)typeof(NetworkData_MailManager).GetField("countdownIdByChallengeHistory", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null));
        }
    }
}
