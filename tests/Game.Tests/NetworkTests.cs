/*
 * Exercises the client's JokerNetwork layer against the in-process server that ServerWorld starts
 * on loopback. Most tests connect first, then send routed requests or register push handlers, and
 * pump engine frames through RunUntil or Engine.RunFrame until the callbacks have run. The tests
 * check that replies arrive on the test thread and that pushes are routed to their handlers. They
 * also check timeouts, removed and shared callbacks, a refused connect, and how NetworkManager
 * reacts to a config reply.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Joker.JokerJson;
using Joker.Network;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The client's network layer against the server stand-in on loopback.</summary>
    public class NetworkTests : ServerWorld
    {
        /// <summary>
        /// Body for the talk route; PushReachesItsReceiveHandler expects the resulting onTalk push
        /// to carry this talkId "3".
        /// </summary>
        static JsonObject Talk()
        {
            JsonObject talk = new JsonObject();
            talk.Add("playerId", "7");
            talk.Add("talkId", "3");
            return talk;
        }

        [Fact]
        public void RequestIsAnsweredOnTheMainThread()
        {
            Connect();
            JsonObject reply = null;
            int thread = 0;

            // The callback records its thread id so the assertion below can compare it with the
            // thread that is running the frames.
            JokerNetwork.Send("gate.gateHandler.queryEntry", new JsonObject(), r => { reply = r; thread = Thread.CurrentThread.ManagedThreadId; });
            RunUntil(() => reply != null);

            Assert.Equal(server.Port, System.Convert.ToInt32(reply["port"]));
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
        }

        [Fact]
        public void RequestsSentWhileRepliesArriveAreAllAnswered()
        {
            Connect();
            int sent = 0, replies = 0;
            Stopwatch clock = Stopwatch.StartNew();
            // For 500 ms this sends as fast as it can and runs one frame every 50 sends, so
            // replies are dispatched while requests are still going out; after 100 sends, two
            // frames have run.
            while (clock.ElapsedMilliseconds < 500)
            {
                JokerNetwork.Send("gate.gateHandler.queryEntry", new JsonObject(), r => replies++);
                sent++;
                if (sent % 50 == 0) Engine.RunFrame();
            }
            // The counts must match exactly within RunUntil's default 5 seconds, so a lost reply
            // or a duplicated one fails the test.
            RunUntil(() => replies == sent);
        }

        [Fact]
        public void PushReachesItsReceiveHandler()
        {
            Connect();
            JsonObject pushed = null;
            // The handler is registered before the request that triggers the push.
            JokerNetwork.Receive("onTalk", p => pushed = p);

            // There is no reply callback; only the push is awaited.
            JokerNetwork.Send("logic.matchHandler.talk", Talk(), null);
            RunUntil(() => pushed != null);

            Assert.Equal("3", pushed["talkId"]);
        }

        [Fact]
        public void UnansweredRequestGetsTimeoutCodeAfterItsRetries()
        {
            Connect();
            // Shortens the send timeout to 0.2 s so the retries end well within RunUntil's 5
            // seconds.
            JokerNetwork.GetConfig().sendTimeout = 0.2f;
            JsonObject reply = null;

            // The server does not answer this route, so the callback's only input is the reply
            // that CheckTimeout recognises.
            JokerNetwork.Send("logic.unknownHandler.nothing", new JsonObject(), r => reply = r, 2);
            RunUntil(() => reply != null);

            Assert.True(JokerNetwork.CheckTimeout(reply));
        }

        [Fact]
        public void RemovedCallbackDoesNotFire()
        {
            Connect();
            bool fired = false, later = false;

            JokerNetwork.Send("logic.matchHandler.talk", Talk(), r => fired = true);
            // Removes the callback by route before frames run; the later request on another route
            // acts as a marker, giving the talk reply time to be dispatched.
            JokerNetwork.RemoveSendCallback("logic.matchHandler.talk");
            JokerNetwork.Send("gate.gateHandler.queryEntry", new JsonObject(), r => later = true);
            RunUntil(() => later);

            Assert.False(fired);
        }

        [Fact]
        public void RefusedConnectIsReportedAsError()
        {
            // Binding port 0 gets a free port, and stopping the listener leaves nothing there, so
            // the connect is refused.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            JokerNetwork.SetServer("127.0.0.1", port);
            // Starting at Closed means only an Error report ends the wait.
            eNetworkState state = eNetworkState.Closed;
            JokerNetwork.AddNetworkStateChangedCallback(s => state = s);

            JokerNetwork.Connect(ok => { });
            RunUntil(() => state == eNetworkState.Error);
        }

        [Fact]
        public void RequestsSharingACallbackAreEachAnsweredOnce()
        {
            Connect();
            int replies = 0;
            // A single delegate instance is shared by all three requests.
            System.Action<JsonObject> count = r => replies++;

            JokerNetwork.Send("gate.gateHandler.queryEntry", new JsonObject(), count);
            JokerNetwork.Send("gate.gateHandler.queryEntry", new JsonObject(), count);
            RunUntil(() => replies == 2);
            JokerNetwork.Send("gate.gateHandler.queryEntry", new JsonObject(), count);
            RunUntil(() => replies >= 3);
            // Extra frames with sleeps give any duplicate dispatch a chance to show before the
            // exact count is checked.
            for (int frame = 0; frame < 20; frame++) { UnityEngine.Engine.RunFrame(); Thread.Sleep(10); }

            Assert.Equal(3, replies);
        }

        [Fact]
        public void ARefusedConfigReplyAsksAndItsConfirmConnectsAgain()
        {
            // Registers an empty loader for the login scene so that LoadScene can complete.
            UnityEngine.Engine.Scenes[GameSceneManager.sceneLogin] = () => { };
            UnityEngine.SceneManagement.SceneManager.LoadScene(GameSceneManager.sceneLogin);
            UnityEngine.Engine.RunFrame();
            // Makes sure the Ask prefab carries the component that the wait below searches for.
            UnityEngine.Transform ask = (UnityEngine.Transform)UnityEngine.Resources.Load("Prefab/Public/PromptBox/Ask", typeof(UnityEngine.Transform));
            if (!ask.GetComponent<PromptBoxPropertyByAsk>()) ask.gameObject.AddComponent<PromptBoxPropertyByAsk>();
            new UnityEngine.GameObject("LoadingManager").AddComponent<LoadingManager>();
            NetworkManager network = new UnityEngine.GameObject("NetworkManager").AddComponent<NetworkManager>();
            // Reads the private connectState field by reflection.
            System.Reflection.FieldInfo state = typeof(NetworkManager).GetField("connectState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

            // Calls the private config callback directly, with a body whose code is -100.
            typeof(NetworkManager).GetMethod("GetConfigCallback", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(network, new object[] { Body("code", -100) });
            RunUntil(() => UnityEngine.Object.FindObjectOfType<PromptBoxPropertyByAsk>() != null);
            // Stands in for pressing the confirm button.
            UnityEngine.Object.FindObjectOfType<PromptBoxPropertyByAsk>().SendMessage("ConfirmEvent");

            // Passes once connectState has left both None and GetConfigFailure.
            RunUntil(() => (eConnectState)state.GetValue(network) != eConnectState.None && (eConnectState)state.GetValue(network) != eConnectState.GetConfigFailure);
        }
    }
}
