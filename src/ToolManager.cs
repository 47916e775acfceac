/*
 * Static helpers for answering and matching: the countdown for a question from its text length,
 * the score from the time left, our and enemy player info taken from a match response, and a check
 * of the response code that shows a prompt on failure. The countdown and the score share the same
 * reading-time rule, so changing that rule shifts both.
 */
using Joker.JokerJson;
using UnityEngine;

public class ToolManager {

	public ToolManager () {
	}

    /// <summary>
    /// 获取倒计时
    /// </summary>
    /// <param name="charCount">字符数量</param>
    public static int GetCountdown(int charCount) {
        // Zero or negative counts give no countdown. Otherwise it is reading time plus 15 seconds:
        // 100 characters give 100/8 = 12, so 27 seconds; 7 characters give 0 + 15 = 15.
        if (charCount <= 0) {
            return 0;
        }
        return GetReadQuestionTime(charCount) + GetDeductScoreTime() + GetOperationTime();
    }

    /// <summary>
    /// 获取倒计时
    /// </summary>
    /// <param name="questionContext">问题的内容</param>
    public static int GetCountdown(string questionContext) {
        // Only the string length counts; null or empty gives 0.
        if (string.IsNullOrEmpty(questionContext)) {
            return 0;
        }
        return GetCountdown(questionContext.Length);
    }

    /// <summary>
    /// 获取阅读题目的时间
    /// </summary>
    /// <param name="charCount">字符数量</param>
    static int GetReadQuestionTime(int charCount) {
        // Integer division drops the remainder.
        return charCount / 8;// 默认每秒阅读8个字
    }

    /// <summary>
    /// 获取扣分时间
    /// </summary>
    static int GetDeductScoreTime() {
        return 15;
    }

    /// <summary>
    /// 获取操作时间
    /// </summary>
    /// <returns></returns>
    static int GetOperationTime() {
        return 0;
    }

    /// <summary>
    /// Full score of 2000 while the time used stays within the reading time; after that the score
    /// is 500 plus 100 per second left, rounded to two decimals. doubleSwitch doubles either result
    /// before it is truncated to int.
    /// </summary>
    public static int GetScore(float surplusTime, int charCount, bool doubleSwitch) {
        float tScore = 2000;
        // Time already spent on the question, derived from the countdown and the seconds left.
        float usedTime = GetCountdown(charCount) - GetOperationTime() - surplusTime;

        //扣分时间也是正常阅读时间，不算作扣分
        if (usedTime > GetReadQuestionTime(charCount) + GetOperationTime()) {
            // With 80 characters the countdown is 25 and the reading time 10. With 20 seconds
            // left, 5 are used and the score stays 2000; with 12.5 left, 12.5 are used and the
            // score is 500 + 1250 = 1750. Just past the reading time about 15 seconds remain,
            // giving about 2000, so the score falls smoothly to 500 at zero.
            tScore = 500 + 100 * float.Parse(surplusTime.ToString("0.00"));
        }

        if (doubleSwitch) {
            tScore *= 2;
        }
        return (int)tScore;
    }
    
    public static void AnalysisPlayerInfos(JsonObject jsonObject) {
        // Uses the challenge match type.
        AnalysisPlayerInfos(jsonObject, eMatchType.Challenge);

    }

    public static void AnalysisPlayerInfos(JsonObject jsonObject, eMatchType matchType) {
        // Without an info object nothing is changed.
        if (jsonObject.ContainsKey("info")) {
            JsonObject tJsonObject = (JsonObject)jsonObject["info"];

            if (matchType != eMatchType.Watch) {

                // Entries are keyed by player id: the one matching our own id fills our info and
                // every other fills the enemy info, so with several other entries the last one
                // enumerated wins.
                foreach (var subItem in tJsonObject.Keys) {
                    if (subItem.Equals(PlayerInfoManager.GetSelfPlayerInfo().GetPlayerId())) {
                        JsonObject tJsonPlayerInfo = (JsonObject)tJsonObject[subItem];
                        PlayerInfoManager.GetOurPlayerInfo().SetPlayerId((string)tJsonPlayerInfo["playerId"]);
                        PlayerInfoManager.GetOurPlayerInfo().SetPlayerNickname((string)tJsonPlayerInfo["nickName"]);
                        PlayerInfoManager.GetOurPlayerInfo().SetPlayerTitle((string)tJsonPlayerInfo["title"]);
                        PlayerInfoManager.GetOurPlayerInfo().SetPlayerRole((string)tJsonPlayerInfo["spine"]);
                        PlayerInfoManager.GetOurPlayerInfo().SetPlayerClothe((string)tJsonPlayerInfo["clothe"]);
                    }
                    else {
                        JsonObject tJsonPlayerInfo = (JsonObject)tJsonObject[subItem];
                        string playerId = (string)tJsonPlayerInfo["playerId"];
                        PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerId(playerId);
                        PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerNickname((string)tJsonPlayerInfo["nickName"]);
                        PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerTitle((string)tJsonPlayerInfo["title"]);
                        PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerRole((string)tJsonPlayerInfo["spine"]);
                        PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerClothe((string)tJsonPlayerInfo["clothe"]);

                        if(matchType == eMatchType.Challenge) {
                            // In challenge matches an enemy id that is empty or equal to "1"
                            // counts as a robot match; any other id counts as a player match.
                            if(!string.IsNullOrEmpty(playerId) && !playerId.Equals("1")) {
                                AnalyticsManager.Instance.InvokeEvent(AnalyticsEventManager.MatchByPlayerCount);
                            }
                            else {
                                AnalyticsManager.Instance.InvokeEvent(AnalyticsEventManager.MatchByRobotCount);
                            }
                        }
                    }
                }
            }
            else {
                // When watching, no entry is ours: the first key the enumeration yields fills our
                // side and the rest fill the enemy side.
                int index = 0;
                foreach (var subItem in tJsonObject.Keys) {
                    if (index == 0) {
                        JsonObject tJsonPlayerInfo = (JsonObject)tJsonObject[subItem];
                        PlayerInfoManager.GetOurPlayerInfo().SetPlayerId((string)tJsonPlayerInfo["playerId"]);
                        PlayerInfoManager.GetOurPlayerInfo().SetPlayerNickname((string)tJsonPlayerInfo["nickName"]);
                        PlayerInfoManager.GetOurPlayerInfo().SetPlayerTitle((string)tJsonPlayerInfo["title"]);
                        PlayerInfoManager.GetOurPlayerInfo().SetPlayerRole((string)tJsonPlayerInfo["spine"]);
                        PlayerInfoManager.GetOurPlayerInfo().SetPlayerClothe((string)tJsonPlayerInfo["clothe"]);
                    }
                    else {
                        JsonObject tJsonPlayerInfo = (JsonObject)tJsonObject[subItem];
                        PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerId((string)tJsonPlayerInfo["playerId"]);
                        PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerNickname((string)tJsonPlayerInfo["nickName"]);
                        PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerTitle((string)tJsonPlayerInfo["title"]);
                        PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerRole((string)tJsonPlayerInfo["spine"]);
                        PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerClothe((string)tJsonPlayerInfo["clothe"]);
                    }
                    index++;
                }

            }

        }
    }

    public static bool CheckMatchData(JsonObject jsonObject) {
        // A null object, an empty string form or a missing code is reported as a match failure.
        if (jsonObject == null || string.IsNullOrEmpty(jsonObject.ToString()) || !jsonObject.ContainsKey("code")) {
            SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.MatchFailure);
            return false;
        }
        // Only 200 returns true; every other code shows a prompt and returns false, and 500 shares
        // its prompt with unknown codes.
        int tCode = System.Convert.ToInt32(jsonObject["code"]);
        if (tCode == 200) {//匹配成功
            return true;
        }
        else if (tCode == 1014) {//无分享战局信息
            SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.EnemyMatching);
            return false;
        }
        else if (tCode == 1008) {//已经挑战过该信息
            SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.PhysicalNoEnough);
            return false;
        }
        else if (tCode == 500) {
            SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.OtherError);
            return false;
        }
        else {
            SingletonManager<PromptBoxManager>.Instance.Open(PromptIdManager.OtherError);
            return false;
        }
    }
}
