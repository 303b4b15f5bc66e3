using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The tutorial: the main menu's Tutorial queues the canvas and the way back, and loads the
    /// tutorial battle; its stages (Tutorial/TutorialCanvas) wait for the player's actions.
    /// </summary>
    public class TutorialTests : BattleTest
    {
        public TutorialTests() : base(false) { }

        /// <summary>The active stage's text; Next is shown when the stage is done.</summary>
        static void AssertStage(string text, bool next)
        {
            string screen = Commands.Screen();
            Assert.Contains("[TutorialText] " + text, screen);
            Assert.Equal(next, screen.Contains("<TutorialNext>"));
        }

        static int ShownEnemies()
        {
            return UnityEngine.Object.FindObjectsOfType<EnemyController>().Length;
        }

        static void FinishTheBattle()
        {
            for (int i = 0; i < 60 && SceneManager.GetActiveScene().name == "MapTemplate"; i++) Run("wait 0.25");
        }

        [Fact]
        public void TheTutorialStagesWaitForTheirActionsAndItsEndReturnsToTheMainMenu()
        {
            Start();
            Run("click Tutorial");
            Assert.Equal(new[] { GlobalEventType.StartBattle, GlobalEventType.ExitBattle },
                Profile.SaveGameData.GlobalEventsData.Select(e => e.Type));

            Run("wait 1.5");
            Assert.Equal("MapTemplate", SceneManager.GetActiveScene().name);
            Assert.True(TutorialShipData.Instance.IsThisTutorial);
            Assert.Contains("<ShipButton_1> LightCorvette", Commands.Screen());
            Assert.Contains("<ShipButton_2> HeavyFrigate", Commands.Screen());
            // the canvas came with the start event; the way back stays queued
            Assert.Equal(GlobalEventType.ExitBattle, Profile.SaveGameData.GlobalEventsData.Single().Type);
            AssertStage("Welcome", true);
            Assert.Equal(0, ShownEnemies());

            Run("click TutorialNext");
            AssertStage("Select a ship", false);
            Run("click ShipButton_1");
            AssertStage("Select a ship", true);

            Run("click TutorialNext", "rclick H5", "wait 0.5");
            AssertStage("Right click", true);

            Run("click TutorialNext", "key R");
            AssertStage("Press R", true);

            // the hidden enemies still count: the battle goes on without them
            Run("wait 4");
            Assert.Equal("MapTemplate", SceneManager.GetActiveScene().name);
            Run("click TutorialNext");
            AssertStage("Pirates!", true);
            Assert.Equal(2, ShownEnemies());

            Run("click TutorialNext");
            AssertStage("The battle is paused", true);
            Assert.Equal(0f, Time.timeScale);

            // the asteroid is not an enemy
            Run("click TutorialNext", "click ObstaclesTemplate_Static(Clone)0/Graphics");
            AssertStage("With a ship selected", false);
            Run("click Enemy_0_PirateRaider/Ship_Graphics");
            AssertStage("With a ship selected", true);

            Run("click TutorialNext", "click ShipButton_2", "click ObstaclesTemplate_Static(Clone)0/Graphics");
            AssertStage("Asteroids can be shot", true);

            Run("click TutorialNext");
            AssertStage("The battle goes on", true);
            Assert.Equal(1f, Time.timeScale);

            Run("click TutorialNext");
            AssertStage("Speed the battle up", false);
            Run("click Speed3x");
            AssertStage("Speed the battle up", true);

            Run("click TutorialNext", "click Enemy_1_PirateRaider/Ship_Graphics");
            AssertStage("Destroy the pirates", false);
            FinishTheBattle();

            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Empty(Profile.SaveGameData.GlobalEventsData);
        }

        /// <summary>
        /// The tutorial that a quest's loadTutorial mood starts queues its way back to the star map:
        /// the battle's end goes where the queued exit event says.
        /// </summary>
        [Fact]
        public void TheTutorialsEndLoadsTheSceneItsQueuedExitNames()
        {
            SceneManager.Register("GeneralMap", 1, () => new GameObject("GeneralMapStandIn"));
            Profile.saveGameData = new SaveGameData(System.IO.Path.Combine(Application.dataPath, "SaveGame.json"));
            Profile.SaveGameData.GlobalEventsData.Add(new GlobalEvent(GlobalEventType.StartBattle, GlobalEventKey.LoadResource, "Tutorial/TutorialCanvas", 0));
            Profile.SaveGameData.GlobalEventsData.Add(new GlobalEvent(GlobalEventType.ExitBattle, GlobalEventKey.LoadScene, "GeneralMap", 0));
            MapBuilder.LoadMap("BattleMap_Sector1_Tutorial");
            Run("wait 1.5");
            AssertStage("Welcome", true);

            foreach (EnemyController enemy in BattleController.Instance.Enemies)
                UnityEngine.Object.Destroy(enemy.gameObject);
            FinishTheBattle();

            Assert.Equal("GeneralMap", SceneManager.GetActiveScene().name);
            Assert.Empty(Profile.SaveGameData.GlobalEventsData);
        }
    }
}
