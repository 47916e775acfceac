/*
 * Drives the account, currency, shop and mail routes against the test server in two ways: through
 * Request, which returns the reply, and through the client's NetworkData managers, whose callbacks
 * the test waits on with RunUntil. Every test calls Connect first and registers its own phone
 * number, so no two tests share a player. Refusals are checked by the reply's numeric code, with
 * 200 as success.
 */
using Joker.JokerJson;
using Joker.Network;
using Xunit;

namespace Game.Tests
{
    /// <summary>Accounts and lobby data through the client's requests and the server stand-in.</summary>
    public class AccountTests : ServerWorld
    {
        [Fact]
        public void RegisterLoginReadCurrencyAndBuyAProp()
        {
            Connect();
            // The id Register returns is the one login must hand back later in this test.
            string playerId = Register("13900000001", "阿明");
            // The code fetched for this phone through the login route is what the login request
            // below sends as verifyCode.
            string code = VerificationCode("logic.playerHandler.GetVerifyCodeLogin", "13900000001");

            JsonObject login = Request("connector.entryHandler.login", Body("phoneNumber", "13900000001", "verifyCode", code));
            NetworkData_CurrencyBean before = null, after = null;
            // Only coinCount is copied into a new bean, so before keeps the count read here
            // whatever the manager later does with the object it passed in.
            NetworkData_CurrencyManager.GetCurrencys(playerId, c => before = new NetworkData_CurrencyBean { coinCount = c.coinCount });
            // The managers answer through callbacks, so each step waits with RunUntil before the
            // next request is sent.
            RunUntil(() => before != null);
            int bought = 0;
            // bought stays 0 until the callback fires. The test expects code 200 and a price of
            // 200 coins for the two tomatoes, so 1000 coins before would leave 800 after.
            NetworkData_PropManager.Buy(playerId, "Tomato", 2, c => bought = c);
            RunUntil(() => bought != 0);
            NetworkData_CurrencyManager.GetCurrencys(playerId, c => after = c);
            RunUntil(() => after != null);

            Assert.Equal(playerId, System.Convert.ToString(login["playerId"]));
            Assert.Equal(200, bought);
            Assert.Equal(before.coinCount - 200, after.coinCount);
        }

        [Fact]
        public void WrongCodesAreRefusedWithTheCodesThePromptsShow()
        {
            Connect();
            VerificationCode("logic.playerHandler.GetVerifyCode", "13900000002");

            // The phone asked for a code, but this made-up one is sent instead, and createPlayer
            // must refuse it with 1010.
            JsonObject register = Request("logic.playerHandler.createPlayer", Body("nickName", "阿红", "phoneNumber", "13900000002", "verifyCode", "000000x"));
            Register("13900000003", "阿强");
            JsonObject login = Request("connector.entryHandler.login", Body("phoneNumber", "13900000003", "verifyCode", "000000x"));
            // This phone was never registered, so login must report AccountNotExist rather than a
            // code error.
            JsonObject unknown = Request("connector.entryHandler.login", Body("phoneNumber", "13900000009", "verifyCode", "1"));

            Assert.Equal(1010, Code(register));
            Assert.Equal(LoginCode.VerificationCodeError, Code(login));
            Assert.Equal(LoginCode.AccountNotExist, Code(unknown));
        }

        [Fact]
        public void ShortOfCoinsIsRefusedAndUnpaidDiamondsAreNotCredited()
        {
            Connect();
            string playerId = Register("13900000004", "阿花");

            // Buying 100 sandglasses must be refused with 1019 for a newly registered player.
            JsonObject tooMany = Request("logic.playerHandler.buyItem", Body("playerId", playerId, "itemId", "Sandglass", "count", 100));
            // No payment goes with this diamond purchase. It must not succeed, and the diamond
            // balance read next must still be 50.
            JsonObject diamonds = Request("buyDiamond", Body("playerId", playerId, "diamondStoreItemId", "d1"));
            JsonObject currency = Request("logic.playerHandler.GetPlayerCurrency", Body("playerId", playerId));

            Assert.Equal(1019, Code(tooMany));
            Assert.NotEqual(200, Code(diamonds));
            Assert.Equal(50, System.Convert.ToInt32(currency["diamond"]));
        }

        [Fact]
        public void WelcomeMailRewardIsCreditedOnce()
        {
            Connect();
            string playerId = Register("13900000005", "阿亮");
            JsonObject mails = Request("logic.playerHandler.getMails", Body("playerId", playerId));
            // The first entry of a new player's mail list is taken as the welcome mail.
            object mailId = ((JsonObject)((JsonArray)mails["mails"])[0])["mailId"];

            JsonObject first = Request("logic.playerHandler.receiveMail", Body("playerId", playerId, "mailId", mailId));
            // The same mail is received twice. Only the first may succeed, and a coin total of
            // 1500 shows that its reward was credited once.
            JsonObject second = Request("logic.playerHandler.receiveMail", Body("playerId", playerId, "mailId", mailId));
            JsonObject currency = Request("logic.playerHandler.GetPlayerCurrency", Body("playerId", playerId));

            Assert.Equal(200, Code(first));
            Assert.NotEqual(200, Code(second));
            Assert.Equal(1500, System.Convert.ToInt32(currency["coin"]));
        }
    }
}
