/*
 * Checks quests and global events through the quest window's screen text, the profile's fields and
 * the active scene. SavedProfile builds the profile each test starts from and queues the given
 * events, and OnMenu ties an event to the main menu's start, so Start opens the quest. Answers are
 * clicked by object name, with a bracketed index when several share a name. Each answer's effects
 * are read back from the same SaveGameData object the game uses. QuestBattleTests runs quests that
 * load a battle, destroys the enemies directly and waits for the quest to resume afterwards.
 */
using System.Linq;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Quests and global events. A quest opens as the game opens one: a StartQuest (or
    /// ContinueQuest) event queued in the profile runs when its type starts; here the type is
    /// StartMainMenu, raised by the main menu.
    /// </summary>
    public class QuestTests : GameTest
    {
        /// <summary>A saved profile: 80 credits, 7 fuel, no glory, a mothership of 500 HP and escorts of 100 and 200.</summary>
        static SaveGameData SavedProfile(params GlobalEvent[] events)
        {
            // The active-ship HP values repeat the ships' own HP, so the damage checks start from
            // 500, 100 and 200. The data is stored in Profile and also returned, so tests change
            // and check the very object the game reads.
            var data = new SaveGameData { PlayerMoney = 80, Fuel = 7 };
            data.PlayerShipsData.MotherShip.HP = 500;
            data.PlayerShipsData.Ships = new List<ShipData> { new ShipData(), new ShipData() };
            data.PlayerShipsData.Ships[0].HP = 100;
            data.PlayerShipsData.Ships[1].HP = 200;
            data.PlayerShipsData.ActiveShipsData.MotherShipHP = 500;
            data.PlayerShipsData.ActiveShipsData.ShipsHP = new List<int> { 100, 200 };
            data.GlobalEventsData.AddRange(events);
            Profile.SaveGameData = data;
            return data;
        }

        static GlobalEvent OnMenu(GlobalEventKey key, string command)
        {
            return new GlobalEvent(GlobalEventType.StartMainMenu, key, command);
        }

        [Fact]
        public void QuestWindowWalksTheDialogueAppliesMoodsAndClosesToTheMap()
        {
            var profile = SavedProfile(OnMenu(GlobalEventKey.StartQuest, "Quest_Sector1_Point"));
            Start();

            string screen = Screen();
            // An open quest window stops game time; after Quit the time scale must be back at 1.
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("[QuestText] A damaged merchant convoy", screen);
            // 100 credits needed: the first answer is hidden; glory above 10 needed: the second is greyed.
            Assert.DoesNotContain("1. Buy their spare fuel", screen);
            // The first object named Answer(Clone) is the greyed second answer. Its button exists
            // but cannot be pressed, and its text is absent from the screen.
            Assert.False(Commands.Find("Answer(Clone)").GetComponent<Button>().interactable);
            Assert.DoesNotContain("2. Demand a toll", screen);
            Assert.Contains("<Answer(Clone)> 3. Help them repair their ships.", screen);
            // the scroll content fits the block and its two shown answers: (50 + 220 + 2 * 60) * 1.5
            RectTransform content = (RectTransform)GameObject.Find("Content").transform;
            Assert.Equal(585f, content.sizeDelta.y);

            // By the same formula, the 675 below is (50 + 220 + 3 * 60) * 1.5 = 450 * 1.5.
            Run("click Answer(Clone)[2]");
            // only the new block with its three answers counts, not the one answered
            Assert.Equal(675f, content.sizeDelta.y);
            screen = Screen();
            Assert.Contains("a reactor flare damages your ships", screen);
            // This answer's effects set glory to 5 and take 20 HP from the mothership (500 to 480)
            // and from each escort (100 to 80, 200 to 180). It also adds the jump beacon to the
            // cargo.
            Assert.Equal(5, profile.PlayerReputation);
            Assert.Equal(480, profile.PlayerShipsData.ActiveShipsData.MotherShipHP);
            Assert.Equal(new[] { 80, 180 }, profile.PlayerShipsData.ActiveShipsData.ShipsHP);
            Assert.Contains(profile.PlayerInventory.Cargo, i => i.Name == "ItemModule_JumpBeacon");
            Assert.Contains("<Answer> 1. Tow them to the nearest station (2 fuel).", screen);

            Run("click Answer");
            screen = Screen();
            // Towing spends 2 fuel (7 to 5) and pays 30 credits (80 to 110). The text that follows
            // may be either of two lines, so both are accepted.
            Assert.Equal(5, profile.Fuel);
            Assert.Equal(110, profile.PlayerMoney);
            Assert.True(screen.Contains("[QuestText] He adds a tip") || screen.Contains("[QuestText] He has nothing more"));
            Assert.Contains("<Quit> Quit", screen);

            Run("click Quit");
            Assert.Equal("GeneralMap", SceneManager.GetActiveScene().name);
            Assert.Null(Object.FindObjectOfType<QuestCanvas>());
            Assert.Equal(1f, Time.timeScale);
            // Quit saves the game, so the damaged mothership HP of 480 must reach SaveGame.json.
            Assert.Contains("\"MotherShipHP\":480", File.ReadAllText(Path.Combine(Application.dataPath, "SaveGame.json")));
        }

        [Fact]
        public void TheChosenAnswerStaysShownWhenTheHiddenFirstAnswerWasNotChosen()
        {
            // 100 credits needed: the first answer is hidden; glory above 10: the toll is offered.
            var profile = SavedProfile(OnMenu(GlobalEventKey.StartQuest, "Quest_Sector1_Point"));
            // Glory 11 passes the above-10 condition, so the toll answer becomes the first
            // Answer(Clone) and can be clicked.
            profile.PlayerReputation = 11;
            Start();
            Assert.DoesNotContain("1. Buy their spare fuel", Screen());

            Run("click Answer(Clone)");
            Assert.Contains("[QuestText] The captain pays and thanks you coldly.", Screen());
            GameObject chosen = Commands.Find("Answer");
            Assert.NotNull(chosen);
            // The chosen answer stays on screen under the name Answer, with its text shown without
            // the number.
            Assert.Equal("Demand a toll for safe passage (glory above 10).", chosen.GetComponentInChildren<Text>().text);
        }

        [Fact]
        public void DisableEnemiesOutsideABattleOnlyEndsTheQuest()
        {
            SavedProfile(OnMenu(GlobalEventKey.StartQuest, "Quest_Sector1_Evadebattle"));
            Start();
            // the ransom taken, the enemies would leave the battle
            Run("click Answer");
            Assert.Contains("<Answer> 1. End the battle.", Screen());
            // Counts exceptions logged while the answer that disables enemies runs outside a
            // battle. The hook is removed in finally, so later tests do not add to the count; none
            // may occur, and the window must close.
            int exceptions = 0;
            Application.LogCallback hook = (message, stack, type) => exceptions += type == LogType.Exception ? 1 : 0;
            Application.logMessageReceived += hook;
            try { Run("click Answer", "wait 0.2"); }
            finally { Application.logMessageReceived -= hook; }
            Assert.Equal(0, exceptions);
            Assert.Null(Object.FindObjectOfType<QuestCanvas>());
        }

        [Fact]
        public void QueuedEventsOfTheStartedTypeRunAndAreRemoved()
        {
            // Three of the queued events are of type StartMainMenu and one is ExitMainMenu.
            // Opening the menu must run the three and remove them, leaving only the exit event
            // until Credits leaves the menu.
            var profile = SavedProfile(
                OnMenu(GlobalEventKey.ContinueQuest, "Quest_Sector1_Point"),
                OnMenu(GlobalEventKey.LoadResource, MainMenuScene.SettingsWindow),
                OnMenu(GlobalEventKey.AddInventoryItem, "ItemModule_JumpBeacon"),
                new GlobalEvent(GlobalEventType.ExitMainMenu, GlobalEventKey.LoadScene, "Credits"));
            // The suspended entry gives the node that ContinueQuest resumes from. It pays 60
            // credits (80 + 60 = 140) and must then be removed.
            profile.SuspendedQuestsData.Add(new SuspendedQuest { Name = "Quest_Sector1_Point", NodeID = 16 });
            Start();

            // The quest goes on from its suspended node, whose moods pay 60 credits.
            Assert.Contains("[QuestText] The convoy catches up with you", Screen());
            Assert.Equal(140, profile.PlayerMoney);
            Assert.Empty(profile.SuspendedQuestsData);
            Assert.NotNull(Object.FindObjectOfType<SettingsController>());
            Assert.Equal(GlobalEventType.ExitMainMenu, Assert.Single(profile.GlobalEventsData).Type);

            Run("click Credits");
            Assert.Equal("Credits", SceneManager.GetActiveScene().name);
            Assert.Empty(profile.GlobalEventsData);
        }

        [Fact]
        public void ClearEventsDropsTheEventsOfATypeUnrun()
        {
            var profile = SavedProfile(
                new GlobalEvent(GlobalEventType.ExitBattle, GlobalEventKey.StartQuest, "Quest_Sector1_Point"),
                new GlobalEvent(GlobalEventType.ExitBattle, GlobalEventKey.ContinueQuest, "Quest_Sector1_Start"),
                new GlobalEvent(GlobalEventType.StartBattle, GlobalEventKey.LoadResource, "Tutorial/TutorialCanvas"));
            Start();

            // Clearing ExitBattle must drop both of its events without running them. No quest
            // window opens, and only the StartBattle event stays queued.
            GlobalEventsController.ClearEvents(GlobalEventType.ExitBattle);

            Assert.Equal(GlobalEventType.StartBattle, Assert.Single(profile.GlobalEventsData).Type);
            Assert.Null(Object.FindObjectOfType<QuestCanvas>());
        }

        [Fact]
        public void SuspendSavesTheQuestAndItsEventAndContinueResumesIt()
        {
            var profile = SavedProfile(OnMenu(GlobalEventKey.StartQuest, "Quest_Sector1_Point"));
            profile.PlayerMoney = 100;
            Start();
            // With 100 credits the first answer is shown. These two clicks must suspend the quest
            // at node 16, queue a ContinueQuest for the end of the next battle, close the window
            // and restore time.
            Run("click Answer(Clone)[2]", "click Answer(Clone)");

            var suspended = Assert.Single(profile.SuspendedQuestsData);
            Assert.Equal(("Quest_Sector1_Point", 16), (suspended.Name, suspended.NodeID));
            var resume = Assert.Single(profile.GlobalEventsData);
            Assert.Equal((GlobalEventType.ExitBattle, GlobalEventKey.ContinueQuest, "Quest_Sector1_Point"), (resume.Type, resume.Key, resume.Command));
            Assert.Null(Object.FindObjectOfType<QuestCanvas>());
            Assert.Equal(1f, Time.timeScale);

            // The SOS convoy's second answer closes its window and continues the suspended quest.
            GlobalEventsBuilder.StartEvent(OnMenu(GlobalEventKey.StartQuest, "Quest_Sector1_Nofuel2"));
            Run("click Answer(Clone)");
            string screen = Screen();
            Assert.Contains("[QuestText] The convoy catches up with you", screen);
            Assert.Contains("<Answer> 1. Take the reward and return to the map.", screen);
            // 160 is the 100 set above plus the 60 paid by the resumed node.
            Assert.Equal(160, profile.PlayerMoney);
            Assert.Contains("Convoy_Friend", SaveController.Instance.collection._achievemntsNames);
            // Exactly one QuestCanvas may exist: the SOS window closes before the resumed quest
            // opens.
            Assert.Single(Object.FindObjectsOfType<QuestCanvas>());

            // Its last answer leaves the quest for the map.
            Run("click Answer");
            Assert.Equal("GeneralMap", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AnswersWhoseConditionsHoldAreShownAndTheirMoodsPay()
        {
            var profile = SavedProfile(OnMenu(GlobalEventKey.StartQuest, "Quest_Sector1_Point"));
            profile.PlayerMoney = 100;
            profile.PlayerReputation = 11;
            Start();

            string screen = Screen();
            Assert.Contains("<Answer> 1. Buy their spare fuel (100 credits).", screen);
            Assert.Contains("<Answer(Clone)> 2. Demand a toll for safe passage (glory above 10).", screen);

            Run("click Answer");
            Assert.Equal((0, 10), (profile.PlayerMoney, profile.Fuel));
            Assert.Contains("[QuestText] The captain pays and thanks you coldly.", Screen());
        }

        [Fact]
        public void TheBriefingAnswerPlaysItsVideoAndTheEndingAnswerLeadsToTheCredits()
        {
            var profile = SavedProfile(OnMenu(GlobalEventKey.StartQuest, "Quest_Sector1_Start"));
            Start();
            Run("click Answer");
            // The briefing answer must start the video player with the briefing clip, while the
            // window moves on to the next answers.
            var video = VideoController.Instance._videoPlayer;
            Assert.True(video.isPlaying);
            Assert.Equal("Video_Sector1_Briefing", video.clip.name);
            Assert.Contains("<Answer(Clone)> 3. I know my job. No training.", Screen());

            // Quit away from the map leads to the map.
            Run("click Answer(Clone)[2]", "click Quit", "wait 0.2");
            // Refusing training must set isDisableTutorial in the player settings before Quit
            // leads to the map.
            Assert.True(Profile.PlayerSettings.isDisableTutorial);
            Assert.Equal("GeneralMap", SceneManager.GetActiveScene().name);

            // With no money, this quest's answer followed by the Space key must lead to the
            // Credits scene.
            profile.PlayerMoney = 0;
            GlobalEventsBuilder.StartEvent(OnMenu(GlobalEventKey.StartQuest, "Quest_Sector1_Nofuel3"));
            Run("click Answer(Clone)", "key Space", "wait 0.5");
            Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        }
    }

    /// <summary>Quests that start a battle and resume after it; the battle base unloads the battle after each.</summary>
    public class QuestBattleTests : BattleTest
    {
        /// <summary>What the console's killall does.</summary>
        static void KillEnemies()
        {
            // Iterates over a copy of the enemy list, so the loop does not rely on the list
            // staying unchanged while enemies are destroyed. Each enemy gets 99999 in all three
            // damage arguments.
            foreach (var enemy in BattleController.Instance.Enemies.ToArray())
                enemy.GetComponent<GameObject_Base>().SetDamage(99999, 99999, 99999);
        }

        [Fact]
        public void ABattlePointsQuestResumesAfterTheBattleWithItsRewardAndReturnsToTheMap()
        {
            Profile.SaveGameData.GlobalEventsData.Add(new GlobalEvent(GlobalEventType.StartMainMenu, GlobalEventKey.StartQuest, "Quest_Sector1_Battle"));
            Start();

            // The answer starts the battle, and 1.5 seconds lets MapTemplate load. The money is
            // noted here so the reward can be measured against it.
            Run("click Answer", "wait 1.5");
            Assert.Equal("MapTemplate", SceneManager.GetActiveScene().name);
            int money = Profile.SaveGameData.PlayerMoney;

            Run("wait 0.1");
            KillEnemies();
            Run("wait 4");
            // The resumed node pays 60 credits, shown in its text and added to the money noted
            // before the battle.
            Assert.Contains("[QuestText] The last raider breaks apart. The way is clear. / Credits: <color=yellow>60</color>", Screen());
            Assert.Equal(money + 60, Profile.SaveGameData.PlayerMoney);

            Run("click Answer", "wait 0.5");
            Assert.Equal("GeneralMap", SceneManager.GetActiveScene().name);
            // Back on the map, no quest may remain suspended.
            Assert.Empty(Profile.SaveGameData.SuspendedQuestsData);
        }

        [Fact]
        public void AQuestPromisedForAfterTheBattleResumesInTheBattleSceneWithItsAchievement()
        {
            // An ExitBattle ContinueQuest event together with a suspended node at 16 stands for a
            // quest promised for after a battle. Loading a quest battle map directly and
            // destroying its enemies must resume the quest in the battle scene and grant
            // Convoy_Friend.
            Profile.SaveGameData.GlobalEventsData.Add(new GlobalEvent(GlobalEventType.ExitBattle, GlobalEventKey.ContinueQuest, "Quest_Sector1_Point"));
            Profile.AddSuspendedQuest("Quest_Sector1_Point", 16);
            Start();
            MapBuilder.LoadMap("BattleMap_Sector1_Quest");
            Run("wait 1.5", "wait 0.1");
            KillEnemies();
            Run("wait 4");

            Assert.Contains("[QuestText] The convoy catches up with you after the battle.", Screen());
            Assert.Contains("Convoy_Friend", SaveController.Instance.collection._achievemntsNames);
        }

        [Fact]
        public void TakingTheConvoysCargoByForceResumesTheQuestAfterTheBattle()
        {
            Profile.SaveGameData.GlobalEventsData.Add(new GlobalEvent(GlobalEventType.StartMainMenu, GlobalEventKey.StartQuest, "Quest_Sector1_Point"));
            Start();

            // Clicking Answer(Clone)[2] twice takes the cargo by force, which must load the
            // MapTemplate battle; after the enemies are destroyed the quest resumes with the cargo
            // text.
            Run("click Answer(Clone)[2]", "click Answer(Clone)[2]", "wait 1.5");
            Assert.Equal("MapTemplate", SceneManager.GetActiveScene().name);

            Run("wait 0.1");
            KillEnemies();
            Run("wait 4");
            Assert.Contains("[QuestText] The convoy's escorts are scrap. You take their cargo.", Screen());
        }
    }
}
