/*
 * Runs the boot steps against the test server on a free local HTTP port: the asset bundle update,
 * the login's player info fetch, and the data load that unlocks role clothes. The asset tests
 * write an update description with SetUpdateAssetBundles, load through AssetBundleManager, and
 * read the bundle text from the cache file and the loaded object. The login test switches the
 * culture to one with a comma decimal separator and restores it in finally. The last test loads
 * data twice and checks that no clothe is listed twice.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using Joker.JokerJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The boot path: the asset update and what a login loads.</summary>
    public class LoginFlowTests : ServerWorld
    {
        /// <summary>
        /// Picked once for the class and passed to the ServerWorld base, so the update addresses
        /// below can name the same port.
        /// </summary>
        static readonly int HttpPort = FreePort();

        public LoginFlowTests() : base(HttpPort) { }

        static int FreePort()
        {
            // Binding port 0 lets the system choose a free port, which is read before the listener
            // is stopped and handed to the server.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void AssetUpdateDownloadsOnceAndIsReadFromTheCacheNextTime()
        {
            LocalDataManager.SetUpdateAssetBundles(Body("UpdateAddress", "http://127.0.0.1:" + HttpPort + "/UpdateAssetBundles", "Version", "1",
                "assetBundles", new JsonArray()).ToString());
            AssetBundleManager first = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();

            // Two loads run with the server up. The server is then stopped, and a new manager must
            // load the bundle from the cached copy.
            first.LoadAssetBundles();
            RunUntil(first.GetLoadedSwitch);
            first.LoadAssetBundles();
            RunUntil(first.GetLoadedSwitch);
            server.Stop();
            Object.DestroyImmediate(first.gameObject);
            AssetBundleManager next = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
            next.LoadAssetBundles();
            RunUntil(next.GetLoadedSwitch);

            // The downloaded bundle is cached under persistentDataPath by its asset name.
            Assert.Equal("bundle Notice version 2", File.ReadAllText(Path.Combine(Application.persistentDataPath, "Notice")));
            Assert.Equal("bundle Notice version 2", ((TextAsset)next.GetObject("Notice")).text);
        }

        [Fact]
        public void AFailedBundleDownloadIsPassedOverAndTheNextBundleLoads()
        {
            string bundles = "http://127.0.0.1:" + HttpPort + "/";
            // The first entry points at a path the test expects to fail, so the loader must pass
            // over it and still load Notice.
            JsonArray list = new JsonArray { Body("assetName", "Missing", "assetVersion", "2", "basePath", bundles + "missing", "downloadPath", ""),
                Body("assetName", "Notice", "assetVersion", "2", "basePath", bundles + "bundles/Notice", "downloadPath", "") };
            LocalDataManager.SetUpdateAssetBundles(Body("UpdateAddress", bundles + "UpdateAssetBundles", "Version", "2", "assetBundles", list).ToString());
            AssetBundleManager manager = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();

            manager.LoadAssetBundles();
            RunUntil(manager.GetLoadedSwitch);

            Assert.Equal("bundle Notice version 2", ((TextAsset)manager.GetObject("Notice")).text);
        }

        [Fact]
        public void APlayerInfoReplyWithoutAProfileBringsTheButtonsBackAndRatesAreReadInAnyCulture()
        {
            Connect();
            string id = Register("13900000021", "阿文");
            server.players.byId[id].answers = 4;
            server.players.byId[id].rightAnswers = 3;
            new GameObject("LoadingManager").AddComponent<LoadingManager>();
            LoginManager login = new GameObject("LoginManager").AddComponent<LoginManager>();
            GameObject buttonLogin = (GameObject)typeof(LoginManager).GetField("buttonLogin", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(login);
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, so the rate read must not depend on the current
            // culture.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // An unknown id gives a reply without a profile, and the login button must come
                // back.
                login.GetPlayerInfo("nobody");
                RunUntil(() => buttonLogin.activeSelf);
                // Setting the rate to 0 lets the wait below see when the new reply has been
                // applied.
                PlayerInfoManager.GetSelfPlayerInfo().SetCorrectProbability(0);
                login.GetPlayerInfo(id);
                RunUntil(() => PlayerInfoManager.GetSelfPlayerInfo().GetCorrectProbability() > 0);
            }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }

            // Three right answers out of four give 3 / 4 = 0.75.
            Assert.Equal(0.75f, PlayerInfoManager.GetSelfPlayerInfo().GetCorrectProbability());
        }

        [Fact]
        public void RoleClothesAreNotRepeatedAfterASecondLoad()
        {
            Connect();
            PlayerInfoManager.GetSelfPlayerInfo().SetPlayerId(Register("13900000011", "阿乐"));
            RoleInfoBean role = LocalData_RoleInfoManager.GetRoleInfo(ValueManager.defaultRole);
            NetworkDataManager data = new GameObject("NetworkDataManager").AddComponent<NetworkDataManager>();

            for (int load = 0; load < 2; load++)
            {
                // Clearing isUnlock before each load lets the wait see each load finish. After two
                // loads the default clothe must be listed once.
                role.isUnlock = false;
                data.Initial();
                RunUntil(() => role.isUnlock);
            }

            Assert.Equal(new[] { ValueManager.defaultClothe }, role.unlockPlayerClothes);
        }
    }
}
