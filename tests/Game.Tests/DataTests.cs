/*
 * Reads the shipped data tables through the game's static readers and checks known rows: an audio
 * entry, a commodity, three props, a question type, the experience tables, the default role's
 * info, clothes and practice position, and a config asset. A second test draws ten practice
 * questions and checks that each annotation ends with the marked answer. A third checks what the
 * readers give for ids no file holds: null, a null or empty name, or an exception.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The shipped data files read through the game's own readers.</summary>
    public class DataTests
    {
        [Fact]
        public void TablesLoadThroughTheirReaders()
        {
            // The default role id drives the experience, info, clothe and position lookups below.
            string role = ValueManager.defaultRole;

            Assert.Contains(LocalData_AudioManager.GetAudios(), a => a.audioName == AudioContextManager.Battle_Correct && a.audioScene == "Battle" && a.audioType == AudioDefine.eAudioType.Audio);
            Assert.Equal(1000, LocalData_CommodityManager.GetCommodity("Coin_1").buyCount);
            foreach (string prop in new[] { LocalData_ArticleType.PropByTomato, LocalData_ArticleType.PropByMirror, LocalData_ArticleType.PropBySandglass })
                Assert.Equal(prop, LocalData_PropManager.GetProp(prop).propId);
            Assert.Equal("历史地理", LocalData_QuestionTypeManager.GetQuestionType("2").typeName);
            Assert.Equal(10, LocalData_QuestionTypeExperienceManager.GetQuestionTypeExperience("3").Count);
            // Index 1 is the second entry of the default role's experience table.
            Assert.Equal(200, LocalData_RoleExperienceManager.GetRoleExperience(role)[1].experienceValue);
            Assert.Equal("王木头", LocalData_RoleInfoManager.GetRoleInfo(role).roleName);
            Assert.NotNull(LocalData_RoleClotheManager.GetClothe(role, ValueManager.defaultClothe));
            Assert.NotNull(LocalData_RoleInfoManager.GetRolePosition(role, eMatchType.Practice));
            Assert.True(Resources.Load<AnalyticsConfig>("AnalyticsConfig").channelByUMeng.isActive);
        }

        [Fact]
        public void PracticeGetsTenQuestionsOfItsTypeWithTheRightAnswerMarked()
        {
            var questions = QuestionManager.Instance.GetQuestions("3", 10);

            Assert.Equal(10, questions.Count);
            Assert.All(questions, q => Assert.Equal("3", q.questionType));
            // The annotation must end with "=" followed by the text at correctAnswerIndex, so a
            // wrong index on any question fails here.
            Assert.All(questions, q => Assert.EndsWith("=" + q.answerContexts[q.correctAnswerIndex], q.questionAnnotation));
        }

        [Fact]
        public void IdsTheFilesLackAreNotFound()
        {
            Assert.Null(LocalData_RoleInfoManager.GetRolePosition("Nobody", eMatchType.Practice));
            // The ?? folds a null typeName into the empty string, so a null name and an empty name
            // both pass and only a non-empty name fails.
            Assert.Equal(string.Empty, LocalData_QuestionTypeManager.GetQuestionType("99").typeName ?? string.Empty);
            // One file per role: for a role with no file the reader fails on the missing asset.
            Assert.Throws<NullReferenceException>(() => LocalData_RoleExperienceManager.GetRoleExperience("Nobody"));
        }
    }
}
