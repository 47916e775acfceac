/*
 * Drives the tutorial with clicks made by setting the pointer and running one frame, and loads
 * scenes by putting a factory into Engine.Scenes and calling SceneManager.LoadScene. The loaded
 * scenes are then checked for the sound set and the pause and stop behaviour of AudioManager. The
 * last test checks that an EventManager handler may remove itself while its event is firing.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The tutorial steps and the sound set of each scene.</summary>
    public class CourseAndMediaTests : World
    {
        /// <summary>
        /// Mask, circle, rectangle and finger are present with default values, and only the talk
        /// box and the click area are switched on. The click area is a 100 by 100 box at click.
        /// </summary>
        static CourseProperty Step(string id, string next, string talk, Vector2 click, bool last)
        {
            return new CourseProperty
            {
                courseId = id, nextCourseId = next, courseType = eCourseType.PVP, lastCourseSwitch = last,
                maskProperty = new CourseMaskProperty(), circleProperty = new CourseCircleProperty(), rectangleProperty = new CourseRectangleProperty(),
                fingerProperty = new CourseFingerProperty(),
                talkBoxProperty = new CourseTalkBoxProperty { useSwitch = true, talkBoxContext = talk },
                clickProperty = new CourseClickProperty { useSwitch = true, clickPosition = click, clickSize = new Vector2(100, 100) }
            };
        }

        /// <summary>
        /// A mouse-up is held for exactly one frame and then cleared, so later frames see no click.
        /// </summary>
        static void ClickAt(Vector2 screen)
        {
            Input.mousePosition = screen;
            Input.mouseUp = true;
            Engine.RunFrame();
            Input.mouseUp = false;
        }

        [Fact]
        public void ACourseShowsItsStepsInTurnAndTheLastTurnsItsSwitchOff()
        {
            LocalDataManager.SetCourseSwitch(eCourseType.PVP, true);
            CourseManager course = new GameObject("CourseManager").AddComponent<CourseManager>();
            // The editor's part: two steps, the first clicked at the screen's centre.
            typeof(CourseManager).GetField("coursePropertys", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(course, new[] { Step("1", "2", "欢迎来到答题对战！", Vector2.zero, false), Step("2", "", "点这里开始挑战。", new Vector2(300, 0), true) });
            // Starts from the first text found, including inactive ones, and switches to the one
            // named textTalk if there is one.
            tk2dDynamicText talk = course.GetComponentsInChildren<tk2dDynamicText>(true)[0];
            foreach (tk2dDynamicText text in course.GetComponentsInChildren<tk2dDynamicText>(true)) if (text.name == "textTalk") talk = text;

            course.Open("1");
            string first = talk.Text;
            // x = 640 + 300 / 1.5 = 840, where step 2's click area lies while step 1, whose area
            // is at the centre, is shown. The step must not change.
            ClickAt(new Vector2(640 + 300 / 1.5f, 360));
            string stillFirst = talk.Text;
            // A click at the centre of the screen hits step 1's area and moves on to step 2.
            ClickAt(new Vector2(640, 360));
            string second = talk.Text;
            // Clicking step 2, the last step, must finish the course and turn the PVP switch off.
            ClickAt(new Vector2(640 + 300 / 1.5f, 360));

            Assert.Equal(new[] { "欢迎来到答题对战！", "欢迎来到答题对战！", "点这里开始挑战。" }, new[] { first, stillFirst, second });
            Assert.True(course.GetCourseProperty("1").invokeFinishSwitch);
            Assert.False(LocalDataManager.GetCourseSwitch(eCourseType.PVP));
        }

        [Fact]
        public void EveryBattleSceneUsesTheBattleSounds()
        {
            foreach (string scene in new[] { GameSceneManager.sceneBattle, GameSceneManager.sceneBattleByPractice, GameSceneManager.sceneWatch })
            {
                // The scene's factory only adds an AudioManager. Resetting the audio scene to
                // Lobby first means a Battle result can only come from this load.
                Engine.Scenes[scene] = () => new GameObject("AudioManager").AddComponent<AudioManager>();
                AudioDataManager.audioScene = AudioDefine.eAudioScene.Lobby;

                SceneManager.LoadScene(scene);
                // LoadScene only records the scene as pending, and running this frame is what
                // loads it.
                Engine.RunFrame();

                Assert.Equal(AudioDefine.eAudioScene.Battle, AudioDataManager.audioScene);
            }
        }

        [Fact]
        public void APausedSoundResumesWhereItWasAndAStoppedOnePlaysAgainAudibly()
        {
            AudioManager audio = null;
            // The factory keeps the AudioManager it builds so the test can reach it.
            Engine.Scenes[GameSceneManager.sceneLogin] = () => audio = new GameObject("AudioManager").AddComponent<AudioManager>();
            SceneManager.LoadScene(GameSceneManager.sceneLogin);
            Engine.RunFrame();
            string music = AudioContextManager.Login_Background;

            audio.Play(music);
            audio.Pause(music);
            audio.Resume(music);
            // Pause followed by Resume must leave a single source at pitch 1 rather than adding a
            // second one.
            AudioSource[] resumed = audio.GetAudioManager().GetComponents<AudioSource>();
            audio.Pause();
            audio.Stop();
            audio.Play(music);

            Assert.Single(resumed);
            Assert.Equal(1f, resumed[0].pitch);
            // After Pause, Stop and Play, every source must have a pitch other than 0.
            Assert.All(audio.GetAudioManager().GetComponents<AudioSource>(), source => Assert.NotEqual(0f, source.pitch));
        }

        [Fact]
        public void AnEventHandlerMayRemoveItselfWhileTheEventFires()
        {
            EventManager events = new GameObject("EventManager").AddComponent<EventManager>();
            eEventType kind = eEventType.CoinUpdate;
            int calls = 0;
            System.Action once = null;
            // once removes itself during the first Invoke while the other handler stays. The first
            // Invoke makes 2 calls and the second makes 1, so 3 in all.
            once = () => { calls++; events.Remove(kind, once); };
            events.Register(kind, once);
            events.Register(kind, () => calls++);

            events.Invoke(kind);
            events.Invoke(kind);

            Assert.Equal(3, calls);
        }
    }
}
