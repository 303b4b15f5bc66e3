using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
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
            ResetGameStatics();
            // the same draws each run, so a test's result does not hang on chance
            UnityEngine.Random.InitState(1);
            foreach (string file in new[] { "PlayerSettings.json", "SaveGame.json", "StarSoulsSettings.json", "dataloaderlog.txt", "CurrentStarMap.json", "CurrentGalaxyMap.json" })
                File.Delete(Path.Combine(Application.dataPath, file));
            SceneSetups.RegisterAll();
        }

        /// <summary>
        /// Puts the game's static state back as a new process has it: every static field to its
        /// default, then the type's static initializer again.
        /// </summary>
        static void ResetGameStatics()
        {
            foreach (Type type in typeof(SceneSetups).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, null);
                if (type.TypeInitializer == null) continue;
                var rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
                ILGenerator il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                ((Action)rerun.CreateDelegate(typeof(Action)))();
            }
        }

        /// <summary>Loads a scene (the main menu unless named) and runs its first frame, as the start does.</summary>
        protected static void Start(string scene = null)
        {
            if (scene == null) UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            else UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            Engine.Step();
        }

        /// <summary>What `show` prints.</summary>
        protected static string Screen() { Engine.Step(); return Commands.Screen(); }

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
