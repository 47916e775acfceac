/*
 * Runs whole matches on the test server. JokerNetwork is the first client, and SecondClient opens
 * a JokerNetworkPeer as the second, each registered with its own phone number. Handlers for
 * onMatchBegin and onPlayerAnswer are set before joining and collect the pushes. In them, state 0
 * carries one player's answer with playerId and score, state 1 closes a round, and state 2 ends
 * the match with winnerId. Play drives the rounds in lockstep and waits for each round's closing
 * push. Some tests reach into server.players to set stamina or experience before playing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using Joker.JokerJson;
using Joker.Network;
using Xunit;

namespace Game.Tests
{
    /// <summary>Matches and battles on the server stand-in, played by two clients or one and the robot.</summary>
    public class BattleServerTests : ServerWorld
    {
        /// <summary>A second client beside JokerNetwork: a peer of its own.</summary>
        JokerNetworkPeer SecondClient()
        {
            // Connect is called only after Initial's callback has fired, and RunUntil keeps the
            // loop running until then.
            JokerNetworkPeer peer = new JokerNetworkPeer();
            bool connected = false;
            peer.Initial("127.0.0.1", server.Port, ProtocolType.Tcp, 5000, () => connected = true);
            RunUntil(() => connected);
            peer.Connect();
            return peer;
        }

        static JsonObject PeerRequest(JokerNetworkPeer peer, string route, JsonObject body)
        {
            // reply stays null until the peer's callback runs, so the test blocks here until the
            // server has answered this route.
            JsonObject reply = null;
            peer.Send(route, body, r => reply = r);
            RunUntil(() => reply != null);
            return reply;
        }

        /// <summary>Registers a second player on its own client.</summary>
        static string RegisterOn(JokerNetworkPeer peer, string phone, string nickName)
        {
            // PrintedCode gets the phone and the request that asks for a code, and its result is
            // sent as verifyCode. The new playerId is returned as text.
            string code = PrintedCode(phone, () => PeerRequest(peer, "logic.playerHandler.GetVerifyCode", Body("phoneNumber", phone)));
            return Convert.ToString(PeerRequest(peer, "logic.playerHandler.createPlayer", Body("nickName", nickName, "phoneNumber", phone, "verifyCode", code))["playerId"]);
        }

        static JsonObject Join(string playerId)
        {
            // Every join here uses the default role, clothe 1 and question type 2, so two joining
            // players send the same shape.
            return Body("playerId", playerId, "spine", ValueManager.defaultRole, "clothe", "1", "questionTypeId", "2");
        }

        /// <summary>Plays every round: each client asks for the question and answers with its own pick.</summary>
        static List<JsonObject> Play(int questionNum, Func<JsonObject, JsonObject> ask, Action<int> answer, List<JsonObject> pushes)
        {
            for (int round = 1; round <= questionNum; round++)
            {
                // The callers ignore this empty body and build their own request.
                JsonObject question = ask(Body());
                // The question's info.round must equal the loop counter, so rounds must be served
                // in order starting at 1.
                Assert.Equal(round, Convert.ToInt32(((JsonObject)question["info"])["round"]));
                answer(round);
                // Waits until there is one state-1 push per round played, so round 3 waits for the
                // third. If the server sends none or one too many, this wait never ends.
                RunUntil(() => pushes.Count(p => Convert.ToInt32(p["state"]) == 1) == round);
            }
            // Play returns only after the match's state-2 end push has arrived.
            RunUntil(() => pushes.Any(p => Convert.ToInt32(p["state"]) == 2));
            return pushes;
        }

        /// <summary>Joins alone, meets the robot and answers every round with select; the match's begin and its answer pushes.</summary>
        static (JsonObject begin, List<JsonObject> pushes) PlayAgainstTheRobot(string playerId, int select, int countDown)
        {
            JsonObject begin = null;
            List<JsonObject> pushes = new List<JsonObject>();
            // The handlers go on before the join request, so the begin push is caught whenever it
            // arrives.
            JokerNetwork.Receive("onMatchBegin", m => begin = m);
            JokerNetwork.Receive("onPlayerAnswer", pushes.Add);

            Request("logic.matchHandler.join", Join(playerId));
            RunUntil(() => begin != null);
            // questionNum from the begin push sets how many rounds are played, and every round
            // sends the same select and countDown.
            Play(Convert.ToInt32(begin["questionNum"]), _ => Request("logic.matchHandler.getQuestion", Body("playerId", playerId, "matchId", begin["matchId"])),
                round => Request("logic.matchHandler.answer", Body("matchId", begin["matchId"], "playerId", playerId, "select", select, "countDown", countDown)), pushes);
            return (begin, pushes);
        }

        [Fact]
        public void TwoPlayersAreMatchedAndTheHigherScoreWins()
        {
            Connect();
            string a = Register("13700000001", "甲");
            JokerNetworkPeer peer = SecondClient();
            string b = RegisterOn(peer, "13700000002", "乙");
            JsonObject beginA = null, beginB = null;
            List<JsonObject> pushesA = new List<JsonObject>(), pushesB = new List<JsonObject>();
            JokerNetwork.Receive("onMatchBegin", m => beginA = m);
            peer.Receive("onMatchBegin", m => beginB = m);
            JokerNetwork.Receive("onPlayerAnswer", pushesA.Add);
            peer.Receive("onPlayerAnswer", pushesB.Add);

            Request("logic.matchHandler.join", Join(a));
            // b joins after a. The test then waits until both clients have their own begin push.
            PeerRequest(peer, "logic.matchHandler.join", Join(b));
            RunUntil(() => beginA != null && beginB != null);
            object matchId = beginA["matchId"];
            // The peer asks for its question inside answer, after a has asked, so both clients
            // hold the round's question before either one answers.
            Play(Convert.ToInt32(beginA["questionNum"]), _ => Request("logic.matchHandler.getQuestion", Body("playerId", a, "matchId", matchId)), round =>
            {
                PeerRequest(peer, "logic.matchHandler.getQuestion", Body("playerId", b, "matchId", matchId));
                // a picks 0 and b picks 1, with the same countDown of 5.
                Request("logic.matchHandler.answer", Body("matchId", matchId, "playerId", a, "select", 0, "countDown", 5));
                PeerRequest(peer, "logic.matchHandler.answer", Body("matchId", matchId, "playerId", b, "select", 1, "countDown", 5));
            }, pushesA);
            // Play waited only on a's pushes, so this also waits for b's end push.
            RunUntil(() => pushesB.Any(p => Convert.ToInt32(p["state"]) == 2));

            Assert.Equal(beginA["matchId"], beginB["matchId"]);
            // The begin info is keyed by player id and must hold exactly these two players.
            Assert.Equal(new[] { a, b }.OrderBy(x => x), ((JsonObject)beginA["info"]).Keys.OrderBy(x => x));
            // a's state-0 pushes carry both players' answers, so both totals can be summed from
            // a's list. Equal totals make the expected winnerId "-1".
            int scoreA = pushesA.Where(p => Convert.ToInt32(p["state"]) == 0 && (string)p["playerId"] == a).Sum(p => Convert.ToInt32(p["score"]));
            int scoreB = pushesA.Where(p => Convert.ToInt32(p["state"]) == 0 && (string)p["playerId"] == b).Sum(p => Convert.ToInt32(p["score"]));
            string winner = scoreA > scoreB ? a : scoreB > scoreA ? b : "-1";
            JsonObject end = pushesA.Single(p => Convert.ToInt32(p["state"]) == 2);
            Assert.Equal(winner, end["winnerId"]);
            // Both clients must receive the same end push, compared as text.
            Assert.Equal(end.ToString(), pushesB.Single(p => Convert.ToInt32(p["state"]) == 2).ToString());
            JsonObject history = Request("logic.playerHandler.getMailsMatchResult", Body("playerId", a));
            // The finished match must leave exactly one result mail in a's history.
            Assert.Single((JsonArray)history["mails"]);
            peer.Disconnect();
        }

        [Fact]
        public void AloneAPlayerMeetsTheRobotWhichAnswersEveryRound()
        {
            Connect();
            string a = Register("13700000003", "丙");

            (JsonObject begin, List<JsonObject> pushes) = PlayAgainstTheRobot(a, 2, 3);

            // Apart from a, the begin info must hold only the robot, whose id is "1".
            Assert.Equal(new[] { "1" }, ((JsonObject)begin["info"]).Keys.Where(k => k != a));
            // The robot must answer every question, so its state-0 pushes must equal questionNum.
            Assert.Equal(Convert.ToInt32(begin["questionNum"]), pushes.Count(p => Convert.ToInt32(p["state"]) == 0 && (string)p["playerId"] == "1"));
        }

        [Fact]
        public void AMatchTakesStaminaAndTooLittleIsRefused()
        {
            Connect();
            string a = Register("13700000004", "丁");
            // The server's player record is changed directly, leaving stamina at exactly one
            // match's cost.
            GameServer.Player player = server.players.byId[a];
            player.physical = GameServer.Matches.StaminaCost;
            List<int> codes = new List<int>();

            // The first start pays StaminaCost and succeeds with 200. The second finds 0 stamina
            // left and must be refused with 1008.
            NetworkData_ChallengeManager.StartChallengeByRandom(a, ValueManager.defaultRole, "1", "1", (code, data) => codes.Add(code));
            RunUntil(() => codes.Count == 1);
            NetworkData_ChallengeManager.StartChallengeByRandom(a, ValueManager.defaultRole, "1", "1", (code, data) => codes.Add(code));
            RunUntil(() => codes.Count == 2);

            Assert.Equal(new[] { 200, 1008 }, codes);
            Assert.Equal(0, player.physical);
        }

        [Fact]
        public void ExperienceThatReachesTheMaximumRaisesTheRolesLevel()
        {
            Connect();
            string a = Register("13700000005", "戊");
            // With 95 experience already held, the test expects the match's exp to pass 100. The
            // role must then be at level 2 with 95 + exp − 100 left over, so exp 20 would leave
            // 15.
            server.players.byId[a].roles[ValueManager.defaultRole].experience = 95;

            // Answers 0 with 5 left on the clock in every round.
            List<JsonObject> pushes = PlayAgainstTheRobot(a, 0, 5).pushes;
            JsonObject end = pushes.Single(p => Convert.ToInt32(p["state"]) == 2);
            int exp = Convert.ToInt32(((JsonObject)((JsonObject)end["info"])[a])["exp"]);
            JsonObject role = (JsonObject)((JsonObject)Request("logic.playerHandler.getPlayerRoleInfo", Body("playerId", a))["roleInfo"])[ValueManager.defaultRole];

            Assert.Equal(2, Convert.ToInt32(role["currentLevel"]));
            Assert.Equal(95 + exp - 100, Convert.ToInt32(role["currentExp"]));
        }

        [Fact]
        public void ADeclinedChallengeClosesTheChallengersSearchAndACancelledOneReachesTheFriend()
        {
            Connect();
            string a = Register("13700000006", "己");
            JokerNetworkPeer peer = SecondClient();
            string b = RegisterOn(peer, "13700000007", "庚");
            int invitations = 0, cancels = 0;
            peer.Receive("onChallengeFriend", _ => invitations++);
            peer.Receive("onCancelChallengeFriend", _ => cancels++);
            int declined = 0;

            // b declines the first invitation with select 0, and a's callback must then receive
            // code 500.
            NetworkData_ChallengeManager.StartChallengeByFriend(a, ValueManager.defaultRole, "1", b, "1", (code, data) => declined = code);
            RunUntil(() => invitations == 1);
            PeerRequest(peer, "logic.matchHandler.answerChallenge", Body("playerId", b, "friendId", a, "select", 0));
            RunUntil(() => declined != 0);
            NetworkData_ChallengeManager.StartChallengeByFriend(a, ValueManager.defaultRole, "1", b, "1", (code, data) => { });
            RunUntil(() => invitations == 2);
            // a cancels the second invitation, and b must receive onCancelChallengeFriend.
            // Answering that invitation afterwards with select 1 must give 1014.
            Request("logic.matchHandler.cancelMatch", Body("playerId", a));
            RunUntil(() => cancels == 1);

            Assert.Equal(500, declined);
            Assert.Equal(1014, Code(PeerRequest(peer, "logic.matchHandler.answerChallenge", Body("playerId", b, "friendId", a, "select", 1))));
            peer.Disconnect();
        }
    }
}
