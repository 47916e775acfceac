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

            Application.persistentDataPath = Application.persistentDataPath;
            Assert.True(LocalDataManager.GetInitialSwitch());
        }
    }
}
