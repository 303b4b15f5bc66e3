/*
 * These tests drive the GeneralMap campaign with scripted Run command strings (clicks, keys,
 * hovers, typing, waits). They check Commands.Screen text, the active scene, the profile and the
 * files on disk. NewGame gives a fresh profile on a new star map, Reachable picks a neighbouring
 * point, and Fly travels there and dismisses its quest or shop, so each test starts from a known
 * map. Save slots w1 to w3 and CurrentStarMap.json are read and rewritten directly to set up the
 * Continue, Load and reload cases. The music tests read MusicObjectMixer's private AudioSource
 * fields by reflection.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using SyroLio.Common.JsonModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The campaign scene GeneralMap: new game, continue and load, the star and galaxy maps, SOS, pause, music.</summary>
    public class CampaignTests : GameTest
    {
        /// <summary>
        /// The star map's current state is stored as JSON under dataPath. SavedMap reads it, and
        /// StandOnTheFinish rewrites it before GeneralMap loads again.
        /// </summary>
        static string StarMapLoaderFile { get { return Path.Combine(Application.dataPath, "CurrentStarMap.json"); } }

        /// <summary>The main menu's New game: the intro video, skipped, then GeneralMap with a new profile.</summary>
        static void NewGame()
        {
            Start();
            // Space skips the intro video, and the short wait lets GeneralMap finish loading
            // before anything is asserted.
            Run("click NewGame", "key Space", "wait 0.2");
        }

        static StarPoint Point(int id) { return StarPoint.GetPointById(id); }

        /// <summary>
        /// Flies to the point; its quest (Quest_Sector1_Point) is answered "help them", then
        /// "meet them after the next battle", which closes it; a market's shop is closed.
        /// </summary>
        static void Fly(StarPoint point)
        {
            Run("click " + point.name, "wait 1.5");
            // These clicks run only when a quest window opened. A market opens the Shop scene
            // instead, which the next line closes.
            if (QuestCanvas.Instance != null) Run("click Answer(Clone)[2]", "click Answer(Clone)", "wait 0.2");
            // More than one loaded scene means the Shop scene was added on top of GeneralMap.
            if (SceneManager.sceneCount > 1) Run("click CloseShop", "wait 0.5");
        }
        static ShipTravelController Travel { get { return ShipTravelController.Instance; } }
        static StarMapJson SavedMap(string file) { return JsonUtility.FromJson<StarMapJson>(File.ReadAllText(file)); }
        /// <summary>
        /// Path.Combine drops the empty folder segment that the tests pass, so slot "w3" resolves
        /// to SavedGames/w3.json under persistentDataPath.
        /// </summary>
        static string SavePath(string folder, string slot) { return Path.Combine(Application.persistentDataPath, "SavedGames", folder, slot + ".json"); }

        /// <summary>Dates the slot a day back: saves made within one second are otherwise equally new.</summary>
        static void SavedYesterday(string slot)
        {
            var block = JsonUtility.FromJson<SaveBlock>(File.ReadAllText(SavePath("", slot)));
            // The date is written as dd/MM/yyyy with the invariant culture. This is the same
            // format the load list is checked against.
            block.Date = DateTime.Now.AddDays(-1).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            File.WriteAllText(SavePath("", slot), JsonUtility.ToJson(block));
        }

        /// <summary>
        /// A neighbour of the fleet's point that is not the start, a quest point before a battle
        /// before a market. A battle's quest loads its battle map, which this build lacks (the
        /// battle scenes come apart): a battle point chosen is given a plain quest.
        /// </summary>
        static StarPoint Reachable()
        {
            // Every star line that touches the current point yields its other end as a candidate.
            // Only Normal points are kept, so the start and the finish are never chosen.
            var point = StarWayLine.GetLinesWithPoint(Travel.CurrentPoint)
                .Select(l => l.Point1 == Travel.CurrentPoint ? l.Point2 : l.Point1)
                .Where(p => p.TypeStatus == PointType.Normal)
                .OrderBy(p => p.Status == PointStatus.Battle ? 1 : p.Event.StartsWith("StartMarket") ? 2 : 0)
                .First();
            // Only the Event is replaced, so the point's Status stays Battle.
            if (point.Status == PointStatus.Battle) point.Event = "StartQuest Quest_Sector1_Point";
            return point;
        }

        [Fact]
        public void NewGameBuildsTheProfileTheStarMapAndTheHud()
        {
            // The HUD values below are the new profile's starting values: 7 fuel, 80 credits and
            // no glory.
            NewGame();

            string screen = Commands.Screen();
            Assert.Contains("FUEL 7", screen);
            Assert.Contains("Cr 80", screen);
            Assert.Contains("Military Glory 0", screen);
            Assert.Contains("SECTOR 1", screen);
            Run("hover Fuel", "wait 0.1");
            Assert.Contains("[TooltipText] FUEL", Commands.Screen());
            Run("hover Money", "wait 0.1");
            Assert.Contains("[TooltipText] Credits", Commands.Screen());
            var fleet = Profile.SaveGameData.PlayerShipsData;
            Assert.Equal("Ship_Unity_lvl10_Dreadnought", fleet.MotherShip.Graphics);
            Assert.Equal(new[] { "Ship_Unity_lvl1_LightCorvette", "Ship_Unity_lvl5_HeavyFrigate" }, fleet.Ships.Select(s => s.Graphics));
            Assert.Equal(new[] { GameConstants.FirstShipItem, GameConstants.SecondShipItem }, fleet.ShipItems.Select(i => i.ItemName));
            Assert.Equal(PointType.Start, Travel.CurrentPoint.TypeStatus);
            // Starting a new game has already written the w3 slot and the star map file.
            Assert.True(File.Exists(SavePath("", "w3")));
            Assert.True(File.Exists(StarMapLoaderFile));

            // The order canvas starts the first quest.
            Run("click AcceptOrder");
            Assert.DoesNotContain("<AcceptOrder>", Commands.Screen());
            Assert.Contains("[QuestText] Admiral Kerr:", Commands.Screen());
        }

        [Fact]
        public void WithASaveNewGameAsksFirstAndTheIntrosEndStartsAFreshGame()
        {
            NewGame();
            Fly(Reachable());
            // Leaving for the main menu after a flight writes the w1 slot, which makes New game
            // ask for confirmation.
            Run("key Escape", "click MainMenu", "wait 0.2", "click NewGame");
            Assert.Contains("<ConfirmNewGame>", Commands.Screen());

            Run("click ConfirmNewGame", "wait 0.5");
            // Confirming deletes w1. The main menu stays active until the intro ends, which the 3
            // second wait covers before GeneralMap is checked.
            Assert.False(File.Exists(SavePath("", "w1")));
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Run("wait 3");

            Assert.Equal("GeneralMap", SceneManager.GetActiveScene().name);
            Assert.Equal(7, Profile.SaveGameData.Fuel);
            Assert.Equal(PointType.Start, Travel.CurrentPoint.TypeStatus);
        }

        [Fact]
        public void ContinueLoadsTheLastSaveWithItsMapProfileAndSector()
        {
            NewGame();
            // w3 is dated a day back, so the w1 slot written on the way to the menu is strictly
            // the newest.
            SavedYesterday("w3");
            var target = Reachable();
            Fly(target);
            // w2 exists only if the flight ended at a market. It is aged too, so w1 still wins.
            if (File.Exists(SavePath("", "w2"))) SavedYesterday("w2");
            Run("key Escape", "click MainMenu", "wait 0.2", "click Continue", "wait 0.2");

            Assert.Equal(target.Id, Travel.CurrentPoint.Id);
            // A flight costs one fuel, so the new profile's 7 becomes 6.
            Assert.Equal(6, Profile.SaveGameData.Fuel);
            Assert.Contains("FUEL 6", Commands.Screen());
            Assert.Contains("SECTOR 1", Commands.Screen());
            Assert.Equal(1, GalaxyMapController.Instance.CurrentPoint.Id);
            Assert.Equal(2, PlayerPrefs.GetInt("0"));
        }

        [Fact]
        public void ContinueTakesTheNewestSlotThoughW1Exists()
        {
            NewGame();
            Run("key Escape", "click MainMenu", "wait 0.2");
            // Both w1 and w3 are aged, so the w2 written when the shop closes becomes the newest
            // slot.
            SavedYesterday("w1");
            SavedYesterday("w3");
            // A market's close writes w2 (a neighbour is given the map's market); the game then starts again.
            Run("click Continue", "wait 0.2");
            var market = StarPoint.GetAllPoints().First(p => p.Event.StartsWith("StartMarket"));
            var next = Reachable();
            int id = next.Id;
            (next.Event, next.Status, market.Event) = (market.Event, PointStatus.Market, next.Event);
            // The first ship is renamed Swift in the shop. Closing the shop then writes w2, and
            // Swift after Continue proves that w2 was loaded.
            Run("click " + next.name, "wait 2.5", "click ShipTab1", "click ShipName1", "type Swift", "click CloseShop", "wait 0.5");
            Start();
            Run("click Continue", "wait 0.2");

            Assert.Equal("Swift", Profile.SaveGameData.PlayerShipsData.Ships[0].ShipName);
            Assert.Equal(id, Travel.CurrentPoint.Id);
        }

        [Fact]
        public void ContinueTakesAShopsW2SavedInTheSameSecondAsW1NotTheSectorsW3()
        {
            NewGame();
            var w3 = JsonUtility.FromJson<SaveBlock>(File.ReadAllText(SavePath("", "w3")));
            // Midnight makes w3 older than w1 on the same date.
            w3.Time = "00:00:00";
            File.WriteAllText(SavePath("", "w3"), JsonUtility.ToJson(w3));
            var target = Reachable();
            Fly(target);
            Run("key Escape", "click MainMenu", "wait 0.2");
            // w1 is copied over w2, so both slots share one date and time and both hold the fleet
            // at the target.
            File.Copy(SavePath("", "w1"), SavePath("", "w2"), true);
            Start();
            Run("click Continue", "wait 0.2");

            Assert.Equal(target.Id, Travel.CurrentPoint.Id);

            // w3 a day older but saved at a later hour of that day: the newest date still wins.
            Run("key Escape", "click MainMenu", "wait 0.2");
            w3 = JsonUtility.FromJson<SaveBlock>(File.ReadAllText(SavePath("", "w3")));
            // At 23:59:59 a day back, w3 has the later hour but the older date. The target must
            // still be loaded, so the date is compared before the time.
            w3.Time = "23:59:59";
            File.WriteAllText(SavePath("", "w3"), JsonUtility.ToJson(w3));
            SavedYesterday("w3");
            Start();
            Run("click Continue", "wait 0.2");

            Assert.Equal(target.Id, Travel.CurrentPoint.Id);
        }

        [Fact]
        public void TheLoadListShowsTheSlotsAndYesLoadsTheChosenOne()
        {
            NewGame();
            var start = Travel.CurrentPoint.Id;
            Fly(Reachable());
            Run("key Escape", "click MainMenu", "wait 0.2", "click Load");
            string screen = Commands.Screen();
            Assert.Contains("<LoadW1>", screen);
            Assert.Contains("<LoadW3>", screen);
            // Saves made during the test carry today's date in the same dd/MM/yyyy invariant
            // format.
            Assert.Contains("[Date] " + DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture), screen);

            // w3 is the new game's save, w1 the one made on the way to the menu.
            Run("click LoadW3", "click Yes", "wait 0.2");

            Assert.Equal("GeneralMap", SceneManager.GetActiveScene().name);
            // Loading w3 returns the fleet to the start with the new game's 7 fuel.
            Assert.Equal(start, Travel.CurrentPoint.Id);
            Assert.Equal(7, Profile.SaveGameData.Fuel);
            Assert.Contains("FUEL 7", Commands.Screen());
        }

        [Fact]
        public void TheNewMapHasAStartAFinishWithABossAndEveryEventOfTheSector()
        {
            NewGame();

            var points = StarPoint.GetAllPoints();
            // The new map has 12 points: a start, a finish and ten Normal points split among the
            // events below.
            Assert.Equal(12, points.Count);
            var finish = points.Single(p => p.TypeStatus == PointType.Finish);
            Assert.Equal("StartQuest Quest_Sector1_Boss", finish.Event);
            var normal = points.Where(p => p.TypeStatus == PointType.Normal).ToList();
            Assert.Single(normal, p => p.Event == "StartMarket Market_Sector1_1");
            Assert.Single(normal, p => p.Event == "StartMarket Market_Sector1_2");
            // The markets are counted together with the good events, three in all.
            Assert.Equal(3, normal.Count(p => p.Status == PointStatus.GoodEvent || p.Event.StartsWith("StartMarket")));
            Assert.Equal(3, normal.Count(p => p.Status == PointStatus.Battle));
            Assert.Equal(4, normal.Count(p => p.Status == PointStatus.NeutralEvent));
            Assert.Contains(normal, p => p.Event == "StartQuest Quest_Sector1_Battle");
            // The template is the one StarMapPlay took out of its list.
            Assert.Equal(2, StarMapPlay.Instance._maps.Count);
            foreach (string left in StarMapPlay.Instance._maps)
                Assert.NotEqual(SavedMap(Path.Combine(Application.dataPath, "Data/gamedata/starmaps", left)).Points[1].Position, Point(2).transform.position - new Vector3(0f, 0f, -2f));
            // Only the start's neighbours are charted.
            Assert.Equal(2, points.Count(p => !p.IsHidden && p.TypeStatus != PointType.Start));
        }

        [Fact]
        public void TheStoredMapIsRestoredWhenGeneralMapLoadsAgain()
        {
            NewGame();
            // Each point's event, status, visibility and position are snapshotted by id. Reloading
            // GeneralMap must rebuild the same tuples from the stored map.
            var before = StarPoint.GetAllPoints().ToDictionary(p => p.Id, p => (p.Event, p.Status, p.IsHidden, p.transform.position));

            SceneManager.LoadScene("GeneralMap");
            Run("wait 0.2");

            var after = StarPoint.GetAllPoints().ToDictionary(p => p.Id, p => (p.Event, p.Status, p.IsHidden, p.transform.position));
            Assert.Equal(before, after);
            Assert.Equal(PointType.Start, Travel.CurrentPoint.TypeStatus);
        }

        [Fact]
        public void TravelToAReachablePointSpendsFuelStartsItsEventAndSavesTheMap()
        {
            NewGame();
            var target = Reachable();
            string evt = target.Event;

            // The point is clicked directly rather than through Fly, so the started event can be
            // checked before it is dismissed.
            Run("click " + target.name, "wait 1.5");

            Assert.Equal(target, Travel.CurrentPoint);
            Assert.Equal(6, Profile.SaveGameData.Fuel);
            Assert.Equal(target.Id, SavedMap(StarMapLoaderFile).CurrentPointId);
            // The event: the point's quest window (time stops), or a market's shop.
            if (evt.StartsWith("StartQuest")) Assert.Equal(0f, Time.timeScale);
            else Assert.Equal("Shop", SceneManager.GetSceneAt(1).name);

            // Clicking the point the fleet already stands on spends no fuel, as FUEL 6 below
            // shows. Fly then answers the quest or closes the shop.
            Fly(target);
            Assert.Contains("FUEL 6", Commands.Screen());
            Assert.Contains("[EventText] " + evt, Commands.Screen());
        }

        [Fact]
        public void AnUnreachablePointOrNoFuelLeavesTheFleetWhereItIs()
        {
            NewGame();
            var start = Travel.CurrentPoint;
            // The finish is expected to lie out of reach of the start on a new map.
            var far = StarPoint.GetPointWithStatus(PointType.Finish);

            Run("click " + far.name, "wait 1.5");
            Assert.Equal(start, Travel.CurrentPoint);

            // With no fuel, clicking a neighbour must neither move the fleet nor take fuel below
            // zero.
            Profile.SaveGameData.Fuel = 0;
            Run("click " + Reachable().name, "wait 1.5");
            Assert.Equal(start, Travel.CurrentPoint);
            Assert.Equal(0, Profile.SaveGameData.Fuel);
        }

        [Fact]
        public void BackOnACompletePointNoEventRunsAndItsNeighboursAreRevealed()
        {
            NewGame();
            var start = Travel.CurrentPoint;
            var first = Reachable();
            Fly(first);

            // Three flights in all, out and back and out again, each costing one fuel: 7 - 3 = 4.
            // Going back to a completed point is not free.
            Fly(start);
            Fly(first);

            Assert.Equal(first, Travel.CurrentPoint);
            // A market stays one.
            Assert.Equal(first.Event.StartsWith("StartMarket") ? PointStatus.Market : PointStatus.Complete, first.Status);
            Assert.Equal(4, Profile.SaveGameData.Fuel);
            var neighbours = StarWayLine.GetLinesWithPoint(first).Select(l => l.Point1 == first ? l.Point2 : l.Point1);
            Assert.All(neighbours, p => Assert.False(p.IsHidden));
        }

        /// <summary>Puts the fleet of the saved map on its finish point and loads GeneralMap again, as coming back from a battle does.</summary>
        void StandOnTheFinish()
        {
            var map = SavedMap(StarMapLoaderFile);
            // The stored point id is moved to the finish, and GeneralMap is reloaded so that it
            // restores the fleet there from the file.
            map.CurrentPointId = map.Points.Single(p => p.TypeStatus == PointType.Finish).Id;
            File.WriteAllText(StarMapLoaderFile, JsonUtility.ToJson(map));
            SceneManager.LoadScene("GeneralMap");
            Run("wait 0.2");
        }

        [Fact]
        public void NextSectorThenTheGalaxyMapAndJumpBuildTheNextSector()
        {
            NewGame();
            StandOnTheFinish();
            Assert.Contains("<NextSector>", Commands.Screen());

            // NextSector opens the galaxy map. Clicking GalaxyPoint2 selects it and shows its
            // story text and the Jump button.
            Run("click NextSector", "click GalaxyPoint2", "wait 0.2");
            string screen = Commands.Screen();
            Assert.Contains("<Jump>", screen);
            Assert.Contains("[StoryText] Sector 2:", screen);
            Assert.Equal(2, GalaxyMapController.Instance.SelectedPoint.Id);

            Run("click Jump", "wait 0.5");

            Assert.Contains("SECTOR 2", Commands.Screen());
            // The HUD shows SECTOR 2 while CurrentSector and the w3 SectorNumber hold 1. The
            // stored number is one below the label.
            Assert.Equal(1, Profile.SaveGameData.CurrentSector);
            Assert.Equal(2, GalaxyMapController.Instance.CurrentPoint.Id);
            Assert.Contains(StarPoint.GetAllPoints(), p => p.Event == "StartMarket Market_Sector2_Trader");
            Assert.Equal(2, JsonUtility.FromJson<GalaxyMapJson>(File.ReadAllText(GalaxyMapLoader.CurrentGalaxyMapFileName)).GalaxyMapPositionId);
            Assert.Equal(1, JsonUtility.FromJson<SaveBlock>(File.ReadAllText(SavePath("", "w3"))).SectorNumber);
            // The jump also switches the exploration track to the new sector's music.
            Assert.Equal("Music_Exploration_Sector2", MusicSource("m_ExplorationMusicSource").clip.name);
        }

        [Fact]
        public void TheGalaxyMapKnowsTheFleetsSectorAfterGeneralMapLoadsAgain()
        {
            NewGame();
            SceneManager.LoadScene("GeneralMap");
            Run("wait 0.2");

            Assert.Equal(1, GalaxyMapController.Instance.CurrentPoint.Id);
            // No jump handler of the unloaded scene's galaxy map is left behind.
            Assert.All(StarMapController.Action_OnJump.GetInvocationList(), d => Assert.True((UnityEngine.Object)d.Target != null));
        }

        [Fact]
        public void ShipsThatSurrenderedInTheBattleArePaidOnceBackOnTheMap()
        {
            NewGame();
            // What the battle leaves: two ships of the second reward type surrendered.
            RewardsController.Instance.SurrenderedShips[1] = 2;

            SceneManager.LoadScene("GeneralMap");
            Run("wait 0.2");

            // Two surrendered ships pay once: fuel goes from 7 to 9, credits from 80 to 160 (shown
            // as an 80 reward), and reputation ends at 4.
            Assert.Equal(9, Profile.SaveGameData.Fuel);
            Assert.Equal(160, Profile.SaveGameData.PlayerMoney);
            Assert.Equal(4, Profile.SaveGameData.PlayerReputation);
            string screen = Commands.Screen();
            Assert.Contains("[RewardMoney] 80", screen);
            Assert.Contains("FUEL 9", screen);

            // a battle and back again: the ships paid for are not paid a second time
            MapBuilder.LoadMap("TestMap");
            Run("wait 1.2");
            Assert.Equal("MapTemplate", SceneManager.GetActiveScene().name);
            SceneManager.LoadScene("GeneralMap");
            Run("wait 0.2");
            Assert.Equal(160, Profile.SaveGameData.PlayerMoney);
        }

        [Fact]
        public void AtFuelZeroTheSosPanelOffersARescueEvent()
        {
            NewGame();
            // One fuel is enough for exactly one more flight.
            Profile.SaveGameData.Fuel = 1;

            // Drifting through a no-fuel quest still leaves fuel to fly on.
            var drift = Reachable();
            drift.Event = "StartQuest Quest_Sector1_Nofuel1";
            Run("click " + drift.name, "wait 1.5", "click Answer(Clone)", "click Quit", "wait 0.2");
            // A flight costs one fuel, so still having 1 after it means the no-fuel quest gave the
            // spent fuel back.
            Assert.Equal(1, Profile.SaveGameData.Fuel);

            // This flight uses the last fuel, and at zero the SOS panel appears.
            Fly(Reachable());
            Assert.Contains("<SOS>", Commands.Screen());

            Run("click SOS");
            Assert.DoesNotContain("<SOS>", Commands.Screen());
        }

        [Fact]
        public void EscapeOpensThePauseMenuAndItsButtonsWork()
        {
            NewGame();

            Run("key Escape");
            string screen = Commands.Screen();
            Assert.True(PauseUI.IsPaused);
            // The pause menu must show all seven buttons at once.
            foreach (string button in new[] { "Continue", "Settings", "Help", "MainMenu", "Exit", "Restart", "LoadGame" })
                Assert.Contains("<" + button + ">", screen);
            Assert.Contains("MAIN MENU & SAVE", screen);

            Run("click Settings");
            Assert.Contains("[SettingsTitle] SETTINGS", Commands.Screen());
            Run("click Close");
            Assert.DoesNotContain("[SettingsTitle] SETTINGS", Commands.Screen());

            Run("click Help");
            Assert.Contains("[HelpText]", Commands.Screen());
            Run("key Escape", "click Continue");
            Assert.False(PauseUI.IsPaused);

            // Menu reopens the pause, and LoadGame lists the slots. The first Escape closes the
            // list and the second closes the pause.
            Run("click Menu", "click LoadGame");
            Assert.Contains("<LoadW3>", Commands.Screen());
            Run("key Escape", "key Escape");
            Assert.False(PauseUI.IsPaused);

            // A confirmed restart leaves the pause and starts a fresh game with 7 fuel.
            Run("click Menu", "click Restart", "click RestartYes", "wait 0.2");
            Assert.False(PauseUI.IsPaused);
            Assert.Equal(7, Profile.SaveGameData.Fuel);
        }

        [Fact]
        public void APressOnEmptySpaceAboveAReachablePointDoesNotFlyThere()
        {
            NewGame();
            var target = Reachable();
            var start = Travel.CurrentPoint;
            // The cursor is aimed 1.5 units above the target. The next line proves that no 2D
            // collider lies there, so the held press lands on empty space.
            Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position + new Vector3(0f, 1.5f, 0f));
            Assert.Null(Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)));
            Input.HoldKey(KeyCode.Mouse0, true);
            Run("wait 1.5");
            Input.HoldKey(KeyCode.Mouse0, false);
            Run("wait 0.1");
            Assert.Equal(start.Id, Travel.CurrentPoint.Id);
            // The fleet stays at its point and the fuel stays at 7.
            Assert.Equal(7, Profile.SaveGameData.Fuel);
        }

        static AudioSource MusicSource(string field)
        {
            // The AudioSources are private instance fields of the mixer. GetField returns null if
            // the name does not match, and GetValue then throws.
            return (AudioSource)typeof(MusicObjectMixer).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MusicObjectMixer.Instance);
        }

        [Fact]
        public void TheMixerCrossfadesExplorationAndBattleAndTheShopPlaysItsNewsTrack()
        {
            // The volume is set before NewGame, so the mixer starts at 0.4 instead of a default.
            Profile.PlayerSettings.MusicVolume = 0.4f;
            NewGame();
            var exploration = MusicSource("m_ExplorationMusicSource");
            var battle = MusicSource("m_BattleMusicSource");
            Assert.Equal("Music_Exploration_Sector1", exploration.clip.name);
            // Both sources keep playing, and the crossfade works only through their volumes.
            Assert.True(exploration.isPlaying && battle.isPlaying);
            Assert.Equal(0.4f, exploration.volume, 2);
            Assert.Equal(0f, battle.volume);

            GlobalEventsController.Action_StartEvent(GlobalEventType.StartBattle);
            Run("wait 1");
            // The assertion compares to one decimal place, so after one second the fade only has
            // to be near its end.
            Assert.Equal(0.4f, battle.volume, 1);
            Assert.Equal(0f, exploration.volume);

            GlobalEventsController.Action_StartEvent(GlobalEventType.ExitBattle);
            Run("wait 1");
            Assert.Equal(0.4f, exploration.volume, 1);
            Assert.Equal(0f, battle.volume);

            // A market opens on its news item's track, then loops the noise of the shop.
            InventoryDataController.LoadMarketScene("Market_Sector1_1");
            Run("wait 0.5");
            var shop = MusicSource("m_shopMusic");
            Assert.Contains("[News] " + LocalizationManager.GetString(ScrollingText.NewsLabel), Commands.Screen());
            Assert.Equal(ScrollingText.NewsLabel, shop.clip.name);
            Assert.Equal(0f, exploration.volume);
            Assert.Equal(0.4f, shop.volume, 2);
            Run("wait 5");
            Assert.Equal("Music_NoiseOfShop", shop.clip.name);
            Assert.True(shop.loop && shop.isPlaying);
        }

        [Fact]
        public void SavedTrackNamesNoLongerInTheListsGiveWayToTheSectorsTracksWhichQuitSaves()
        {
            // the start goes straight to the star map, whose mixer reads the names saved at the last quit
            PlayerPrefs.SetString("last_track_exploration", "Music_Exploration_Retired");
            PlayerPrefs.SetString("last_track_battle", "Music_Battle_Retired");
            Start("GeneralMap");
            Run("wait 0.2");
            Assert.Equal("Music_Exploration_Sector1", MusicSource("m_ExplorationMusicSource").clip.name);
            Assert.Equal("Music_Battle_Sector1", MusicSource("m_BattleMusicSource").clip.name);

            Run("quit");
            Assert.Equal("Music_Exploration_Sector1", PlayerPrefs.GetString("last_track_exploration"));
            Assert.Equal("Music_Battle_Sector1", PlayerPrefs.GetString("last_track_battle"));
        }
    }
}
