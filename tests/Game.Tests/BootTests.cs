/*
 * Checks that adding InitialManager stores the first-launch settings and that they are still there
 * after PlayerPrefs reloads from its file.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BootTests : World
    {
        [Fact]
        public void InitialManagerWritesFirstLaunchValues()
        {
            new GameObject("Initial").AddComponent<InitialManager>();

            Assert.True(LocalDataManager.GetInitialSwitch());
            Assert.Equal(1f, LocalDataManager.GetMusicVolume());
            Assert.Equal(string.Empty, LocalDataManager.GetPhoneNumber());
            Assert.True(LocalDataManager.GetCourseSwitch(eCourseType.PVP));
            Assert.True(LocalDataManager.GetCourseSwitch(eCourseType.PVE));

            // Setting persistentDataPath clears PlayerPrefs' values in memory, so the next read
            // comes from the saved file.
            Application.persistentDataPath = Application.persistentDataPath;
            Assert.True(LocalDataManager.GetInitialSwitch());
        }
    }
}
