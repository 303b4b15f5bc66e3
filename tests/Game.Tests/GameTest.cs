using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of the tests that run the game: a fresh engine, a fresh save folder, the scenes and
    /// prefabs registered as the start registers them.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string SaveFolder;

        protected GameTest()
        {
            SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(SaveFolder);
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA", SaveFolder);
            Engine.Reset();
            PlayerPrefs.Reload();
            SceneSetups.RegisterAll();
        }

        /// <summary>Does typed commands, one a line, as the start does.</summary>
        protected static void Run(params string[] commands)
        {
            foreach (string command in commands) Commands.Execute(command);
        }

        public void Dispose()
        {
            Engine.Reset();
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA", null);
            try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
        }
    }
}
