/*
 * Exercises the client's battle managers in process. Scene adds the managers a battle reaches,
 * runs one frame, fills both profiles and sets the match and question type. Each test then adds
 * the battle manager for its match type. Field and Call reach private fields and methods by
 * reflection, so tests can seed question lists, indexes and timers and call private steps
 * directly. Renaming those members breaks the tests at run time rather than at compile time. Tests
 * that need the server call Connect and use JokerNetwork, while the practice, watch and result
 * tests run without it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Joker.JokerJson;
using Joker.Network;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The battle managers' rules, with the server stand-in where a battle talks to it.</summary>
    public class BattleTests : ServerWorld
    {
        /// <summary>
        /// Only non-public instance members are found. A public or static name makes GetField or
        /// GetMethod return null, and the call after it throws.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static object Field(object target, string name) { return target.GetType().GetField(name, Private).GetValue(target); }

        /// <summary>
        /// Looks a method up by name alone, so a private method with overloads would make GetMethod
        /// throw AmbiguousMatchException.
        /// </summary>
        static object Call(object target, string name, params object[] args) { return target.GetType().GetMethod(name, Private).Invoke(target, args); }

        /// <summary>
        /// Each component is put on a new GameObject of its own, named after the type.
        /// </summary>
        static T Add<T>() where T : Component { return new GameObject(typeof(T).Name).AddComponent<T>(); }

        /// <summary>The managers a battle scene reaches, and both sides' profiles.</summary>
        static void Scene(eMatchType matchType, string questionType)
        {
            Add<LoadingManager>();
            Add<AnalyticsManager>();
            Add<CameraManager>();
            Add<Battle_WarningTime>();
            // One frame is run after the managers are added and before the profiles are filled.
            Engine.RunFrame();
            foreach (PlayerInfo side in new[] { PlayerInfoManager.GetOurPlayerInfo(), PlayerInfoManager.GetEnemyPlayerInfo() })
            {
                side.SetPlayerRole(ValueManager.defaultRole);
                side.SetPlayerClothe(ValueManager.defaultClothe);
            }
            DynamicDataManager.battleBackgroundMusic = AudioContextManager.Battle_Background_1;
            // Match type and question type are set here, before each test adds its battle manager.
            BattleManager.Instance.SetMatchType(matchType);
            BattleManager.Instance.SetQuestionTypeId(questionType);
        }

        [Fact]
        public void APropUsedInAFriendMatchReachesTheServer()
        {
            Connect();
            string self = Register("13500000001", "丁");
            PlayerInfoManager.GetOurPlayerInfo().SetPlayerId(self);
            JsonObject begin = null;
            JokerNetwork.Receive("onMatchBegin", m => begin = m);
            Request("logic.matchHandler.join", Body("playerId", self, "spine", ValueManager.defaultRole, "clothe", "1", "questionTypeId", "1"));
            RunUntil(() => begin != null);
            // The battle is given the match id from the server's begin push, so the prop use is
            // tied to that match.
            Battle_MatchInfo.SetMatchId(Convert.ToInt32(begin["matchId"]));
            Scene(eMatchType.Friend, "1");
            Add<BattleManagerByChallenge>();

            BattleManager.Instance.UseProp("Tomato");
            // Waits until the server's record of this player's Tomato count reaches 0.
            RunUntil(() => server.players.byId[self].props["Tomato"] == 0);
        }

        [Fact]
        public void PracticeRobotAnswersAsItsProfileSaysAndOurScoreCountsWhenItAnswersFirst()
        {
            Scene(eMatchType.Practice, "3");
            // With probability 1, the assertion below expects the robot's answers to be exactly
            // the correct indexes.
            PlayerInfoManager.GetEnemyPlayerInfo().SetCorrectProbability(1f);
            BattleManagerByPractice practice = Add<BattleManagerByPractice>();
            List<Battle_QuestionBean> questions = (List<Battle_QuestionBean>)Field(practice, "questionContexts");
            List<int> robot = (List<int>)Field(practice, "enemyAnswers");

            // SendMessage reaches the private steps by name.
            practice.SendMessage("GetQuestion");
            int length = (int)Field(practice, "questionCharCount");
            practice.SendMessage("QuestionAnimationByAppearFinish");
            // The robot answers first and we then answer correctly. The assertion expects our
            // score to be above 0 in that case.
            practice.EnemyAnswer(robot[0]);
            practice.Answer(questions[0].correctAnswerIndex);

            Assert.Equal(questions.Select(q => q.correctAnswerIndex), robot);
            // questionCharCount, read after GetQuestion, must equal the first question's length.
            Assert.Equal(questions[0].questionContext.Length, length);
            Assert.True(((Battle_RoleInfo)Field(practice, "ourRoleInfo")).GetScore() > 0);
        }

        [Fact]
        public void EndlessScoresEachQuestionByItsOwnLengthAndDropsItsCallbacksOnLeaving()
        {
            Connect();
            Scene(eMatchType.Endless, "1");
            BattleManagerByEndless endless = Add<BattleManagerByEndless>();
            List<Battle_QuestionBean> questions = new List<Battle_QuestionBean>();
            // The question list is replaced by two questions of different lengths with index 0, so
            // GetScore must use the short first one's length.
            typeof(BattleManagerByEndless).GetField("questionContexts", Private).SetValue(endless, questions);
            questions.Add(new Battle_QuestionBean { questionContext = "短题？" });
            questions.Add(new Battle_QuestionBean { questionContext = "这是一道题目文字比较长的问题？" });
            typeof(BattleManagerByEndless).GetField("currentIndex", Private).SetValue(endless, 0);
            int first = (int)Call(endless, "GetScore", 5f, false);
            bool answered = false;

            JokerNetwork.Send("logic.matchHandler.getYDDDQuestion", Body("playerId", "1"), r => answered = true);
            // After RemoveNetworkEvent, the reply to the getYDDDQuestion request must not reach
            // its callback.
            endless.SendMessage("RemoveNetworkEvent");
            bool later = false;
            // Waiting for a later request's reply gives the earlier reply time to come back, so
            // answered still false shows that it was dropped.
            JokerNetwork.Send("gate.gateHandler.queryEntry", Body(), r => later = true);
            RunUntil(() => later);

            Assert.Equal(ToolManager.GetScore(5f, questions[0].questionContext.Length, false), first);
            Assert.False(answered);
        }

        [Fact]
        public void WatchReusesAPropAndAveragesOverTheAnswersGiven()
        {
            Scene(eMatchType.Watch, "1");
            PlayerInfoManager.GetOurPlayerInfo().SetPlayerId("7");
            PlayerInfoManager.GetEnemyPlayerInfo().SetPlayerId("8");
            Battle_ResultManager result = Add<Battle_ResultManager>();
            Add<Battle_TalkManager>();
            BattleManagerByWatch watch = Add<BattleManagerByWatch>();
            // GetProp called twice with the same name must return the same object.
            object prop = Call(watch, "GetProp", "Tomato");
            object again = Call(watch, "GetProp", "Tomato");
            List<Battle_QuestionBean> questions = (List<Battle_QuestionBean>)Field(watch, "questionContexts");
            for (int i = 0; i < 3; i++) questions.Add(new Battle_QuestionBean { questionContext = "题" + i, answerContexts = new string[4] });
            ((List<float>)Field(watch, "ourAnswerTimes")).AddRange(new[] { 4f, 8f });
            ((List<float>)Field(watch, "enemyAnswerTimes")).AddRange(new[] { 3f });

            // We answered twice, in 4 and 8 seconds, and the enemy once, in 3. The averages go
            // over answers given rather than over the three questions: (4 + 8) / 2 = 6 and 3 / 1 =
            // 3.
            Call(watch, "ReceiveAnswer", Body("state", 2, "winnerId", "7", "info", Body("7", Body("right", 2, "wrong", 0), "8", Body("right", 1, "wrong", 0))));
            Hashtable shown = (Hashtable)Field(result, "dataTable");

            Assert.Same(prop, again);
            Assert.Equal("6's", shown["averageTimeByOur"]);
            Assert.Equal("3's", shown["averageTimeByEnemy"]);
        }

        [Fact]
        public void EndlessEndsWhenTheMarathonTimeRunsOut()
        {
            Connect();
            Scene(eMatchType.Endless, "1");
            BattleManagerByEndless endless = Add<BattleManagerByEndless>();
            List<Battle_QuestionBean> questions = new List<Battle_QuestionBean> { new Battle_QuestionBean { questionContext = "题？", answerContexts = new string[4] } };
            typeof(BattleManagerByEndless).GetField("questionContexts", Private).SetValue(endless, questions);
            typeof(BattleManagerByEndless).GetField("currentIndex", Private).SetValue(endless, 0);
            // Only a hair of time is left. After 20 ms of real waiting, the test expects
            // UpdateEndTime to end the run.
            typeof(BattleManagerByEndless).GetField("totalEndTime", Private).SetValue(endless, 60f);
            typeof(BattleManagerByEndless).GetField("surplusEndTime", Private).SetValue(endless, 0.0001f);
            typeof(BattleManagerByEndless).GetField("battleState", Private).SetValue(endless, eBattleState.Battle);
            System.Threading.Thread.Sleep(20);

            Call(endless, "UpdateEndTime");

            // Running out of time must count as reaching the maximum number of wrong answers.
            Assert.Equal(Field(endless, "maxWrongCount"), Field(endless, "wrongCount"));
        }

        [Fact]
        public void AResultWithoutAMatchTypeIsLeftWithoutTheRewardPanel()
        {
            Scene(eMatchType.Friend, "1");
            Battle_ResultManager result = Add<Battle_ResultManager>();
            // The table carries no match type, so ReturnEvent must leave the reward panel hidden
            // or absent.
            result.Initial(new Hashtable { { "score", 10 }, { "right", 1 }, { "wrong", 0 }, { "battleResult", 1 } });

            result.ReturnEvent();

            // A missing rewardObject counts as hidden.
            Assert.False(((GameObject)Field(result, "rewardObject"))?.activeSelf ?? false);
        }

        [Fact]
        public void RewardProgressPlaysThisOpeningsLevelUpsFromTheExperienceHeld()
        {
            Battle_ResultByRewardProgress progress = Add<Battle_ResultByRewardProgress>();

            progress.InitialByRole(ValueManager.defaultRole, 1, 0, 150);
            // The same call made twice must not queue a second animation, so the count stays at 1.
            progress.InitialByRole(ValueManager.defaultRole, 1, 0, 150);
            Assert.Equal(1, (int)Field(progress, "experienceAnimationCount"));

            // A call with other values must also leave one animation, and the bar target is
            // compared to three decimal places.
            progress.InitialByRole(ValueManager.defaultRole, 1, 50, 60);
            Assert.Equal(1, (int)Field(progress, "experienceAnimationCount"));
            Assert.Equal(10 / 200f, (float)Field(progress, "experienceTarget"), 3);
        }
    }
}
