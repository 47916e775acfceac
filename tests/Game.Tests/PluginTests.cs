/*
 * Checks SpineAnimationController on a GameObject whose SkeletonAnimation data holds a single
 * animation, Standby. Playing it must report Start, Complete and End through the callback. Playing
 * an unknown name must add no states and leave Standby as the current animation. Finally, a time
 * scale that has been set must survive a pause followed by a resume.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PluginTests : World
    {
        [Fact]
        public void SpineControllerPlayRaisesStateCallbacksAndKeepsItsSpeedOverAPause()
        {
            GameObject role = new GameObject("Role");
            SkeletonAnimation skeleton = role.AddComponent<SkeletonAnimation>();
            skeleton.skeletonDataAsset.GetSkeletonData(false).Animations.Add(new Spine.Animation { Name = "Standby" });
            SpineAnimationController controller = role.AddComponent<SpineAnimationController>();
            List<SpineAnimationController.AnimationState> states = new List<SpineAnimationController.AnimationState>();

            controller.Play("Standby", p => states.Add(p.animationState), null);
            controller.Play("Missing", p => states.Add(p.animationState), null);
            RunUntil(() => states.Count >= 3);

            Assert.Equal(new[] { SpineAnimationController.AnimationState.Start, SpineAnimationController.AnimationState.Complete, SpineAnimationController.AnimationState.End }, states);
            Assert.Equal("Standby", controller.GetAnimationName());

            controller.SetTimeScale(2f);
            controller.Pause();
            controller.Resume();
            // The product of the component scale and the state scale must still be 2, whichever of
            // the two the controller changes on pause.
            Assert.Equal(2f, skeleton.timeScale * skeleton.state.TimeScale);
        }
    }
}
