using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from an empty world with PlayerPrefs and the asset cache in a folder of
    /// its own.
    /// </summary>
    public abstract class World : IDisposable
    {
        protected World()
        {
            Engine.DestroyAll();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>Runs frames until the condition holds (at most the given seconds).</summary>
        protected static void RunUntil(Func<bool> condition, double seconds = 5)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < end)
            {
                Engine.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(condition(), "condition not met in time");
        }

        public virtual void Dispose()
        {
            Engine.DestroyAll();
            try { Directory.Delete(Application.persistentDataPath, true); } catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }
    }
}
