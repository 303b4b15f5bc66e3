/*
 * These tests check the in-battle debug console. Each test starts a battle, opens the console with
 * BackQuote, types a line into its field, and checks the effect on ships, the profile or the
 * console's results. Commands that need a target (damage, statistics, surrender) act on the ship
 * clicked after the command is typed. A successful command closes the console, so results are read
 * after reopening it, and several commands in a row each need BackQuote first.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The debug console: opened and closed by its key (InputController), a line typed into its
    /// field runs the command its first word names. A command closes the console; `?` and a wrong line
    /// leave it open.
    /// </summary>
    public class ConsoleTests : BattleTest
    {
        static bool ConsoleOpen
        {
            // GameObject.Find returns only active objects, so the console counts as open exactly
            // while its input field is active.
            get { return GameObject.Find("ConsoleInputField") != null; }
        }

        /// <summary>The console's results, newest first, as `show` prints them after the console opens.</summary>
        static string Results()
        {
            // The text is read from the ConsoleResultText child of the one ConsoleCanvas found in
            // the scene.
            return Object.FindObjectOfType<ConsoleCanvas>().transform.Find("ConsoleResultText").GetComponent<Text>().text;
        }

        static ShipObject Enemy(string name)
        {
            GameObject go = GameObject.Find(name);
            // A missing ship name gives null rather than throwing. A destroyed object also tests
            // false through Unity's bool conversion.
            return go ? go.GetComponent<ShipObject>() : null;
        }

        [Fact]
        public void TheConsoleKeyOpensItAndItsCommandsRunInTheBattle()
        {
            StartBattle();

            Run("key BackQuote");
            Assert.True(ConsoleOpen);
            // The game's input handler is switched off while the console is open, so keys go to
            // the field.
            Assert.False(InputController.isActive);

            Run("type ?");
            // The help output puts each command name on its own line, so every name is checked
            // with a newline on each side.
            foreach (string name in new[] { "addship", "battlesaver", "battlesituation", "damage", "eventtype", "killall", "loadmap",
                "quitgame", "startmood", "statistics", "surrender", "queststart", "questcontinue", "setaitype", "setaidefencetarget" })
                Assert.Contains("\n" + name + "\n", Results());
            // A comma is rejected with its own message. Extra words after setaitype give the
            // general error, and neither closes the console.
            Run("type killall, enemies");
            Assert.StartsWith("Incorrect command. You can't use ','", Results());
            Run("type setaitype aggressor right now");
            Assert.StartsWith("Incorrect command!", Results());
            Assert.True(ConsoleOpen);

            // a command closes the console and gives the keyboard back to the game
            Run("type loadmap NoSuchMap");
            Assert.False(ConsoleOpen);
            Assert.True(InputController.isActive);
            Assert.Equal("MapTemplate", SceneManager.GetActiveScene().name);
            Run("key BackQuote");
            Assert.StartsWith("Map not founded", Results());

            // The raider is added on cell 55, raising the enemy count to three, so the battle
            // starts with two enemies.
            Run("type addship Ship_Pirate_lvl1_Raider 55");
            Assert.Equal(3, BattleController.Instance.Enemies.Count);
            Assert.NotNull(GameField.GetCell((CellId)55).CurrentObject.GetComponent<EnemyController>());

            Run("key BackQuote", "type setaitype calm", "key BackQuote", "type setaitype aggressor");
            Assert.Equal(AI_BaseBehaviourType.aggressor, AI_Commander.Instance.AItype);

            // Unsupported targets such as monsters are refused. killall enemies empties the enemy
            // list, but the player's mothership at index 0 remains.
            Run("key BackQuote", "type killall monsters", "key BackQuote", "type killall enemies", "wait 1.5");
            Assert.Empty(BattleController.Instance.Enemies);
            Assert.NotNull(BattleController.Instance.GetPlayerGameObject(0));

            Run("key BackQuote");
            // Results are listed newest first, each result followed by the line that produced it.
            Assert.StartsWith("Kill all enemies\nkillall enemies\nNot supported command\nkillall monsters\nAI type aggressor\n", Results());
            Run("key BackQuote");
            Assert.False(ConsoleOpen);
        }

        [Fact]
        public void DamageWaitsForTheClickedShipAndHitsOnlyTheNamedValue()
        {
            StartBattle();
            var raider = Enemy("Enemy_0_PirateRaider");
            int hp = raider.HP, shield = raider.Shield, crew = raider.Crew;

            // Half a second after the command the HP is unchanged. The damage lands only on the
            // click, and only on HP.
            Run("key BackQuote", "type damage HP 7", "wait 0.5");
            Assert.Equal(hp, raider.HP);
            Run("click Enemy_0_PirateRaider/Ship_Graphics");
            Assert.Equal(hp - 7, raider.HP);
            Assert.Equal(shield, raider.Shield);
            Assert.Equal(crew, raider.Crew);
        }

        [Fact]
        public void StatisticsShowTheClickedShipsNumbersUntilClosed()
        {
            StartBattle();
            Run("key BackQuote", "type statistics object", "click Enemy_0_PirateRaider/Ship_Graphics");
            var raider = Enemy("Enemy_0_PirateRaider");
            raider.EvasionBonus.Add(5);
            raider.EvasionBonus.Add(10);
            // The two evasion bonuses sum to 15. The 1.1 second wait lets the statistics panel
            // refresh with them.
            Run("wait 1.1");

            var statistics = GameObject.Find("ConsoleStatisticText").GetComponent<Text>().text;
            Assert.StartsWith("??? Enemy_0_PirateRaider\nHP " + raider.HP + "\n", statistics);
            Assert.Contains("\nEvasionBonus 15\n", statistics);
            Assert.Contains("\nAccuracyPenalty 0\n", statistics);

            // the mothership's filled weapon slots show their lines, its empty (none) ones none
            Run("key BackQuote", "type statistics weapon", "click PlayerMotherShip/Ship_Graphics",
                "click ShipButton_0", "click Enemy_0_PirateRaider/Ship_Graphics", "wait 1.1");
            statistics = GameObject.Find("ConsoleStatisticText").GetComponent<Text>().text;
            Assert.StartsWith("??? PlayerMotherShip\n___________________________\nWeapon 0\nDPS ", statistics);
            Assert.Contains("\nBase Target Evasion " + raider.Evasion + "\n", statistics);
            Assert.EndsWith("\nWeapon 3\n", statistics);

            // an escort's empty slot shows no lines either, and the watch goes on
            Run("key BackQuote", "type statistics weapon", "click Player_1_LightCorvette/Ship_Graphics", "wait 2.1");
            statistics = GameObject.Find("ConsoleStatisticText").GetComponent<Text>().text;
            Assert.StartsWith("??? Player_1_LightCorvette\n___________________________\nWeapon 0\nDPS ", statistics);
            Assert.EndsWith("\nWeapon 1\n", statistics);

            Run("key BackQuote", "type statistics close");
            // statistics close removes the statistics text object.
            Assert.Null(GameObject.Find("ConsoleStatisticText"));
        }

        [Fact]
        public void SurrenderLeavesTheClickedShipGrayNoTargetAndMarked()
        {
            StartBattle();
            var raider = Enemy("Enemy_1_PirateRaider");

            // The surrendered raider loses its controller and bridge, is drawn gray, gets the
            // surrender marker and can no longer be targeted.
            Run("key BackQuote", "type surrender", "click Enemy_1_PirateRaider/Ship_Graphics");

            Assert.True(raider.IsNotTarget);
            Assert.Null(raider.GetComponent<EnemyController>());
            Assert.Null(raider.GetComponent<SpaceshipBridge_Base>());
            Assert.Equal(Color.gray, raider.transform.Find("Ship_Graphics").GetComponent<SpriteRenderer>().color);
            Assert.NotNull(raider.transform.Find("UI_Surrended(Clone)"));
            Assert.DoesNotContain(raider.GetComponent<EnemyController>(), BattleController.Instance.Enemies);

            // a ship with empty weapon slots surrenders whole as well
            var frigate = GameObject.Find("Player_2_HeavyFrigate").GetComponent<ShipObject>();
            // A player ship surrenders the same way, losing its player controller as well.
            Run("key BackQuote", "type surrender", "click Player_2_HeavyFrigate/Ship_Graphics");
            Assert.True(frigate.IsNotTarget);
            Assert.Null(frigate.GetComponent<SpaceshipBridge_Base>());
            Assert.Null(frigate.GetComponent<PlayerController_Base>());
            Assert.NotNull(frigate.transform.Find("UI_Surrended(Clone)"));
        }

        [Fact]
        public void QuitGameWaitsItsSecondsAndStartMoodRunsItsMoodOnce()
        {
            StartBattle();
            int money = Profile.SaveGameData.PlayerMoney;

            // The mood adds 150 credits and closes the console, and its result heads the list.
            Run("key BackQuote", "type startmood #money 150");
            Assert.Equal(money + 150, Profile.SaveGameData.PlayerMoney);
            Assert.False(ConsoleOpen);
            Assert.StartsWith("Mood #money 150\nstartmood", Results());

            Run("key BackQuote", "type quitgame 2", "wait 1");
            // At one second of a two second delay no quit is requested yet. After 2.2 seconds it
            // is.
            Assert.False(Engine.QuitRequested);
            Run("wait 1.2");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void EventTypeRunsTheQueuedEventsAndAnUnknownOneShowsADebugMessage()
        {
            StartBattle();
            // The queued event's key matches no known event, so running ExitBattle clears the
            // queue and reports it as unknown in a debug message.
            Profile.SaveGameData.GlobalEventsData.Add(new GlobalEvent(GlobalEventType.ExitBattle, (GlobalEventKey)9, "Broken"));

            Run("key BackQuote", "type eventtype ExitBattle");
            Assert.Empty(Profile.SaveGameData.GlobalEventsData);
            Assert.Contains("[DebugMessageText] Unknown game event - ExitBattle 9 Broken", Commands.Screen());

            Run("click Close");
            // Close removes the debug message canvas.
            Assert.Null(GameObject.Find("DebugMessageCanvas(Clone)"));
        }

        [Fact]
        public void QuestContinueResumesTheQuestAtItsSuspendedNode()
        {
            Start();
            StartBattle();
            // The quest is suspended at node 7. questcontinue resumes it at that node's text and
            // removes it from the suspended list.
            Profile.AddSuspendedQuest("Quest_Sector1_Point", 7);

            Run("key BackQuote", "type questcontinue Quest_Sector1_Point");

            Assert.StartsWith("Your crews weld their hulls", GameObject.Find("QuestText").GetComponent<Text>().text);
            Assert.Empty(Profile.SaveGameData.SuspendedQuestsData);
        }
    }
}
