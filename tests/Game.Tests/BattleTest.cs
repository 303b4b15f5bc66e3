using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Base of the battle tests: a new profile, then a map handed to MapBuilder as a quest's battle
    /// mood or the console's loadmap does; LoaderScene loads MapTemplate after a second.
    /// </summary>
    public abstract class BattleTest : GameTest, System.IDisposable
    {
        protected BattleTest(bool newProfile = true)
        {
            if (newProfile) Profile.saveGameData = new SaveGameData(Path.Combine(Application.dataPath, "SaveGame.json"));
        }

        /// <summary>Unloads the battle so its objects leave the static events, then resets.</summary>
        public new void Dispose()
        {
            Time.timeScale = 1f;
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
                if (go.transform.parent == null) Object.Destroy(go);
            Engine.Step();
            MapBuilder.MapDataToLoad = null;
            SpawnEnemiesController.DATA = null;
            Profile.saveGameData = null;
            base.Dispose();
        }

        protected static void StartBattle(string map = "TestMap")
        {
            MapBuilder.LoadMap(map);
            Run("wait 1.2");
            Assert.Equal("MapTemplate", SceneManager.GetActiveScene().name);
        }
    }
}
