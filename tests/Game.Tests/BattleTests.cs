/*
 * Tests battle behaviour through the running game. Each test first sets up the profile's saved
 * fleet, queued events or saved battle data, then starts a map with StartBattle. It then drives
 * input through Run commands (clicks, keys and waits) and checks field cells, ship stats, the
 * active scene and the labelled text from Commands.Screen. The helpers at the top prepare scenes
 * and fleet HP, or find ship components by player id or GameObject name. SavedBattle builds a
 * BattleData that must be stored in the profile before StartBattle, so that the battle is restored
 * from it. Most timing checks poll in bounded loops of short waits, so the slack for timing sits
 * in the loop counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle: a new profile, then a map handed to MapBuilder as a
    /// quest's battle mood or the console's loadmap does; LoaderScene loads MapTemplate after a second.
    /// </summary>
    public class BattleTests : BattleTest
    {
        /// <summary>Blank stand-ins for scenes of other areas that the battle's end loads.</summary>
        static void StandInScene(string name, int index)
        {
            // Register takes the scene's name, its index and a builder, so the registered scene
            // holds a single empty GameObject named after it. Tests can then assert the active
            // scene's name once the battle's end loads it.
            SceneManager.Register(name, index, () => new GameObject(name + "StandIn"));
        }

        /// <summary>The escorts' slots lost (0 HP: not built) and the mothership nearly destroyed.</summary>
        static void LoneMothershipWithLittleHp()
        {
            var active = Profile.SaveGameData.PlayerShipsData.ActiveShipsData;
            // This runs before StartBattle so the mothership spawns with 20 HP, which lets the
            // death screen appear within the tests' polling limits.
            active.MotherShipHP = 20;
            // ShipsHP index 0 is escort 1 and index 1 is escort 2: the first test saves 90 in
            // ShipsHP[0] and reads it back from Player(1).
            active.ShipsHP[0] = 0;
            active.ShipsHP[1] = 0;
        }

        /// <summary>
        /// Id 0 is the mothership and ids 1 and 2 are the escorts. This needs
        /// BattleController.Instance to exist, which is why the exit test checks it before calling
        /// here.
        /// </summary>
        static ShipObject Player(int id)
        {
            return BattleController.Instance.GetPlayerGameObject(id).GetComponent<ShipObject>();
        }

        static ShipObject Enemy(string name)
        {
            // GameObject.Find returns null when no object has the name, and the conditional then
            // returns null instead of calling GetComponent. The saved-battle test relies on this
            // to show that an enemy was not rebuilt.
            GameObject go = GameObject.Find(name);
            return go ? go.GetComponent<ShipObject>() : null;
        }

        [Fact]
        public void MapBuildsTheFieldEnemiesObstaclesAndTheFleetWithItsSavedHpAndCrew()
        {
            // The map builder reads these saved values when it spawns the fleet, so they must be
            // set before StartBattle. ShipsHP[0] and ShipsCrew[0] belong to Player(1).
            var active = Profile.SaveGameData.PlayerShipsData.ActiveShipsData;
            active.MotherShipHP = 450;
            active.ShipsHP[0] = 90;
            active.ShipsCrew[0] = 7;

            StartBattle("BattleMap_Sector1_1");

            Assert.Equal(200, GameField.Cells.Count);
            // A1's Right neighbour is A2 and its Up neighbour is B1, so the letter of a CellId is
            // its row and the number is its column.
            Assert.Equal(GameField.GetCell(CellId.A2), GameField.GetCell(CellId.A1).GetCell(Direction.Right));
            Assert.Equal(GameField.GetCell(CellId.B1), GameField.GetCell(CellId.A1).GetCell(Direction.Up));

            var enemies = BattleController.Instance.EnemiesShips;
            // The names follow Enemy_index_type in spawn order, and Assert.Equal compares the
            // sequence in that order.
            Assert.Equal(new[] { "Enemy_0_PirateRaider", "Enemy_1_PirateGunship" }, enemies.Select(e => e.name));
            Assert.All(enemies, e => Assert.Equal("Enemy", e.tag));
            Assert.All(enemies, e => Assert.NotNull(e.GetComponent<AI_BaseMachine>()));

            Assert.Equal(2, BattleController.Instance.Obstacles.Count);
            var asteroid = GameField.GetCell(CellId.F10).CurrentObject;
            Assert.NotNull(asteroid.GetComponent<MapObstacle>());
            // The asteroid covers several cells and stores the same GameObject in each, so F10 and
            // E9 hold one object.
            Assert.Equal(asteroid, GameField.GetCell(CellId.E9).CurrentObject);

            Assert.Equal(450, Player(0).HP);
            Assert.Equal(90, Player(1).HP);
            Assert.Equal(7, Player(1).Crew);
            Assert.Equal(Player(1).gameObject, GameField.GetCell(CellId.H3).CurrentObject);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<Debris>());
            // Screen text shows labelled elements as [Name] value. HP appears as current over
            // maximum, so 450/600 means the saved 450 against the mothership's maximum.
            string screen = Commands.Screen();
            Assert.Contains("[HP_0] 450/600", screen);
            Assert.Contains("[HP_1] 90/120", screen);
            Assert.Contains("[Crew_1] 7/12", screen);
        }

        [Fact]
        public void SelectedShipMovesCellByCellAroundTheAsteroidAndRotates()
        {
            StartBattle("TestMap");

            // Clicking the ship button must update both the global selection and the current
            // controller's ID, because later right clicks go to the selected ship.
            Run("click ShipButton_1");
            Assert.Equal(1, GlobalGameController.Instance.CurrentSelectedPlayer);
            Assert.Equal(1, PlayerController_Base.CurrentController.ID);

            Run("rclick F9");
            var bridge = BattleController.Instance.GetPlayerBridge(1);
            var asteroidCells = new[] { CellId.G7, CellId.G6, CellId.F7, CellId.F6 };
            var visited = new List<CellId>();
            // Polls at most 30 steps of 0.25 s (7.5 s) until the bridge reaches F9. A cell is
            // recorded only when it differs from the last one recorded, so visited lists the path
            // without repeats.
            for (int i = 0; i < 30 && bridge.CurrentCell.Id != CellId.F9; i++)
            {
                Run("wait 0.25");
                if (visited.LastOrDefault() != bridge.CurrentCell.Id) visited.Add(bridge.CurrentCell.Id);
            }
            Assert.Equal(CellId.F9, bridge.CurrentCell.Id);
            Assert.Empty(visited.Intersect(asteroidCells));
            // A relative distance of exactly 1 between each pair of recorded cells shows that no
            // cell was skipped between polls.
            for (int i = 1; i < visited.Count; i++)
                Assert.Equal(1, Coordinate.GetRelativeDistance(new Coordinate(visited[i - 1]), new Coordinate(visited[i])));

            // a right click on the asteroid itself takes the ship no further than next to it
            Run("rclick G7", "wait 2");
            // The ship must stop on a free cell beside the asteroid, and the field must list it as
            // that cell's occupant.
            Assert.DoesNotContain(bridge.CurrentCell.Id, asteroidCells);
            Assert.Equal(Player(1).gameObject, bridge.CurrentCell.CurrentObject);

            // the frigate (2x1 at B4) turns upright: its 2x2 square down from B4 is free
            Run("click Player_2_HeavyFrigate/Ship_Graphics");
            // Clicking the frigate's graphics child selects it the same way its ship button does.
            Assert.Equal(2, GlobalGameController.Instance.CurrentSelectedPlayer);
            Assert.Equal(2, PlayerController_Base.CurrentController.ID);
            var frigate = BattleController.Instance.GetPlayerBridge(2);
            // Speed3x sets the time scale to 3 (see the speed test), so the turn ends within the
            // waits that follow. A second after key R, the rotation flag is already upright.
            Run("click Speed3x", "key R", "wait 1");
            Assert.False(frigate.IsHorizontalRotation);
            // turned at 3x, it stands at 90 degrees on A4-B4 and frees the rest of its turning square
            Run("wait 12");
            // The z angle is compared to 3 decimal places, so the turn must have come to rest at
            // 90.
            Assert.Equal(90f, frigate.Graphics.transform.localEulerAngles.z, 3);
            Assert.Equal(frigate.gameObject, GameField.GetCell(CellId.A4).CurrentObject);
            Assert.Null(GameField.GetCell(CellId.B3).CurrentObject);
            Assert.Null(GameField.GetCell(CellId.A3).CurrentObject);
            Run("key R", "wait 12");
            // Turning back to horizontal takes B3 beside B4 again, while A3, part of the turning
            // square, stays free.
            Assert.Equal(frigate.gameObject, GameField.GetCell(CellId.B3).CurrentObject);
            Assert.Null(GameField.GetCell(CellId.A3).CurrentObject);
        }

        [Fact]
        public void TheRouterTakesATwoCellShipAroundAnAsteroidItsBodyWouldCross()
        {
            StartBattle("BattleMap_Sector1_1");
            var frigate = BattleController.Instance.GetPlayerGameObject(2);

            // straight up column 11 the frigate's left cell would pass E10 and F10, the asteroid's
            var route = Router.GetBestRoute(CellId.B11, CellId.H11, new Vector2(2, 1), frigate);

            // Only the destination is fixed for the route's anchor cells, so the test checks the
            // last entry and the body, not an exact path.
            Assert.Equal(CellId.H11, route.Last());
            // GetShipCells expands each anchor cell to every cell a 2x1 body covers there, so the
            // asserts check the whole footprint and not only the anchor.
            var body = route.SelectMany(c => GameField.GetShipCells(c, new Vector2(2, 1)));
            Assert.DoesNotContain(CellId.E10, body);
            Assert.DoesNotContain(CellId.F10, body);
        }

        [Fact]
        public void ACellBeyondAWallTakesTheShipToTheNearestCellItCanReach()
        {
            StartBattle("TestMap");
            var wall = new GameObject("Wall");
            // The cell ids 12 + row * Columns for every row form column 12, which shows that
            // CellId counts row by row from 0. The wall object becomes the occupant of each of
            // those cells.
            GameField.SetObjectCells(Enumerable.Range(0, Coordinate.Rows).Select(row => (CellId)(12 + row * Coordinate.Columns)).ToList(), wall);
            var escort = BattleController.Instance.GetPlayerBridge(1);

            // H16 lies beyond the wall, so no full route exists. The router is expected to return
            // a partial route rather than an empty one.
            var route = Router.GetBestRoute(escort.CurrentCell.Id, CellId.H16, escort.CellsCoordinate, escort.gameObject);

            Assert.NotEmpty(route);
            // A CellId modulo Columns gives its column, and 11 is the column just before the wall.
            Assert.Equal(11, (int)route.Last() % Coordinate.Columns);
        }

        [Fact]
        public void ShieldDamageBeyondTheShieldSpillsIntoTheHull()
        {
            StartBattle("TestMap");
            var raider = Enemy("Enemy_0_PirateRaider");

            raider.SetDamage(5, 25, 2);

            Assert.Equal(0, raider.Shield);
            // The expected HP is written as 40 minus 5 minus 15. The 15 is the part of the shield
            // damage that went past the shield and into the hull.
            Assert.Equal(40 - 5 - 15, raider.HP);
            Assert.Equal(4, raider.Crew);

            // the hit that kills the crew leaves it at 0, not below
            raider.SetDamage(0, 0, 10);
            Assert.Equal(0, raider.Crew);
        }

        [Fact]
        public void AForcedTargetTakesShieldThenHullAndCrewAndDiesLeavingDebris()
        {
            StartBattle("TestMap");
            var raider = Enemy("Enemy_0_PirateRaider");

            // Selecting escort 1 and then clicking an enemy gives the ship a forced target, which
            // its first weapon takes as its CurrentTarget.
            Run("click ShipButton_1", "click Enemy_0_PirateRaider/Ship_Graphics");
            var gun = BattleController.Instance.GetPlayerBridge(1).weapon.Weapon[0];
            Assert.Equal(raider, gun.CurrentTarget);
            // the gun switched off and on has no target of its own: it fires at the ship's forced one
            Run("key Alpha5", "key Alpha5");
            Assert.Null(gun.CurrentTarget);
            // its shots at the mothership miss at times: the mothership's evasion is above its accuracy
            Assert.True(Player(0).Evasion > raider.Accuracy);

            // the panel's guns start with a reload, so the first shots land after it
            for (int i = 0; i < 20 && raider.Shield > 0; i++) Run("wait 0.25");
            Assert.Equal(0, raider.Shield);
            Assert.InRange(raider.HP, 1, 39);
            Assert.InRange(raider.Crew, 1, 5);

            // Up to 40 more steps (10 s) for the raider to die. Unity's bool conversion makes a
            // destroyed ShipObject test false.
            for (int i = 0; i < 40 && raider; i++) Run("wait 0.25");
            Assert.False(raider);
            var debris = UnityEngine.Object.FindObjectsOfType<Debris>();
            Assert.NotEmpty(debris);
            // Debris must be spawned at the scene root, not under the dying ship, so it survives
            // the ship being destroyed.
            Assert.All(debris, d => Assert.Null(d.transform.parent));

            // the raiders fire back at the mothership: its panel shows the loss
            Assert.True(Player(0).HP < 600);
            // The panel must show the mothership's live HP, not its HP at the start of the battle.
            Assert.Contains("[HP_0] " + Player(0).HP + "/600", Commands.Screen());
        }

        [Fact]
        public void AShipDiesAndLeavesTheFieldWithoutADestroyEffectOrWithOneWhoseParticlesAreInItsChildren()
        {
            // The registered prefab's builder adds a child with a ParticleSystem, so this destroy
            // effect has particles only in a child.
            Resources.RegisterPrefab("Temp/Explosion_ChildParticles", go =>
            {
                var particles = new GameObject("Particles");
                particles.transform.SetParent(go.transform, false);
                particles.AddComponent<ParticleSystem>();
            });
            var ships = Profile.SaveGameData.PlayerShipsData.Ships;
            // Ships[0] is escort 1, so escort 1 gets the effect with particles in a child and
            // escort 2 gets an empty effect name.
            ships[0].DestroyEffect = "Explosion_ChildParticles";
            ships[1].DestroyEffect = "";
            StartBattle("TestMap");
            ShipObject escort1 = Player(1), escort2 = Player(2);

            escort1.SetDamage(1000, 0, 0);
            escort2.SetDamage(1000, 0, 0);
            // Death frees escort 1's cell H3 at once, while both GameObjects are expected to be
            // gone only after the 1.5 s wait.
            Assert.Null(GameField.GetCell(CellId.H3).CurrentObject);
            Run("wait 1.5");
            Assert.False(escort1);
            Assert.False(escort2);
        }

        [Fact]
        public void AnEscortsRocketHitsItsForcedTargetOnContact()
        {
            // Ships[0] is escort 1, so its first slot now fires rockets at the forced target.
            Profile.SaveGameData.PlayerShipsData.Ships[0].weapons[0].WeaponName = "Weapon_Rocket_lvl1";
            StartBattle("TestMap");
            var raider = Enemy("Enemy_0_PirateRaider");

            Run("click ShipButton_1", "click Enemy_0_PirateRaider/Ship_Graphics");
            int shield = raider.Shield, hp = raider.HP;
            float distance = 0f;
            // Steps of 0.02 s, up to 300 (6 s), keep the rocket's last distance from the raider's
            // centre until the shield changes.
            for (int i = 0; i < 300 && raider.Shield == shield; i++)
            {
                Run("wait 0.02");
                var rocket = UnityEngine.Object.FindObjectOfType<WeaponEffect_Rocket>();
                if (rocket) distance = Vector3.Distance(rocket.transform.position, raider.transform.position);
            }
            // the rocket strikes the raider's body, not only a quarter cell from its centre, and once
            Assert.True(distance > GameConstants.CellSize * 0.5f);
            Assert.Equal(0, raider.Shield);
            // HP drops by exactly 25, one hit's worth, which shows the contact was applied once.
            Assert.Equal(hp - 25, raider.HP);

            // the next rocket misses (the raider evades all but 4 in 100 shots, as a nebula's bonus and
            // penalty make it): it flies on past without a target, with no error and no damage
            raider.EvasionBonus.Add(100);
            BattleController.Instance.GetPlayerGameObject(1).GetComponent<ShipObject>().AccuracyPenalty.Add(100);
            int exceptions = 0;
            // Only LogType.Exception messages are counted. The finally block removes the hook, so
            // a failing wait leaves no handler on the static event.
            Application.LogCallback hook = (message, stack, type) => exceptions += type == LogType.Exception ? 1 : 0;
            Application.logMessageReceived += hook;
            try { Run("wait 6"); }
            finally { Application.logMessageReceived -= hook; }
            Assert.Equal(hp - 25, raider.HP);
            Assert.Equal(0, exceptions);
        }

        [Fact]
        public void TheLastEnemyGoneSavesHpAndCrewAndTheQueuedExitLoadsGeneralMap()
        {
            // GeneralMap is registered at index 1, and the queued ExitBattle event names it as the
            // scene to load.
            StandInScene("GeneralMap", 1);
            Profile.SaveGameData.GlobalEventsData.Add(new GlobalEvent(GlobalEventType.ExitBattle, GlobalEventKey.LoadScene, "GeneralMap", 0));
            StartBattle("TestMap");

            // Each escort is given a forced target on a different raider so that both enemies are
            // fought at once.
            Run("click ShipButton_1", "click Enemy_0_PirateRaider/Ship_Graphics",
                "click ShipButton_2", "click Enemy_1_PirateRaider/Ship_Graphics");
            int hp = 0, crew = 0;
            // Polls up to 80 steps (20 s) while MapTemplate is active. HP and crew are read only
            // while the controller exists, so they hold the last live values before the scene
            // changed.
            for (int i = 0; i < 80 && SceneManager.GetActiveScene().name == "MapTemplate"; i++)
            {
                if (BattleController.Instance) { hp = Player(0).HP; crew = Player(0).Crew; }
                Run("wait 0.25");
            }

            Assert.Equal("GeneralMap", SceneManager.GetActiveScene().name);
            var active = Profile.SaveGameData.PlayerShipsData.ActiveShipsData;
            Assert.True(hp < 600);
            // The saved values must match those last live values. The saved battle and the queued
            // event must be cleared, and the time scale must be back at 1.
            Assert.Equal(hp, active.MotherShipHP);
            Assert.Equal(crew, active.MotherShipCrew);
            Assert.Null(Profile.SaveGameData.SavedBattleData);
            Assert.Empty(Profile.SaveGameData.GlobalEventsData);
            Assert.Equal(1f, Time.timeScale);

            // the next battle starts with no saved battle data and is fully set up
            StartBattle("TestMap");
            // The new battle spawns the mothership with the HP saved at the end of the previous
            // one.
            Assert.Equal(hp, Player(0).HP);
            Run("click ShipButton_1");
            Assert.Equal(1, GlobalGameController.Instance.CurrentSelectedPlayer);
        }

        [Fact]
        public void TheTimerMapEndsTheBattleWhenItsTimeRunsOut()
        {
            StartBattle("BattleMap_Sector1_Timer");
            Assert.Contains("[TimerText] SURVIVE", Commands.Screen());

            // After 12 s the battle must still be running; the loop below then polls up to 30
            // steps for it to end.
            Run("wait 12");
            Assert.True(BattleController.Instance);
            int hp = 0;
            for (int i = 0; i < 30 && BattleController.Instance; i++)
            {
                hp = Player(0).HP;
                Run("wait 0.25");
            }
            Assert.False(BattleController.Instance);
            Assert.DoesNotContain("SURVIVE", Commands.Screen());
            // The HP saved at the end matches the last value read before BattleController went
            // away.
            Assert.Equal(hp, Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP);
        }

        [Fact]
        public void LosingTheMothershipShowsTheDeathScreenWhoseButtonsQuitAndGoToTheMainMenu()
        {
            // MainMenu is registered at index 0 so that the death screen's MainMenu button has a
            // scene to load.
            StandInScene("MainMenu", 0);
            LoneMothershipWithLittleHp();
            StartBattle("TestMap");

            // Polls up to 60 steps (15 s). Unity appends (Clone) to instantiated objects, so the
            // death canvas is found under that name.
            for (int i = 0; i < 60 && !GameObject.Find("DeathCanvas(Clone)"); i++) Run("wait 0.25");
            string screen = Commands.Screen();
            // Buttons appear in the Screen text as their names in angle brackets.
            Assert.Contains("<TryAgain>", screen);
            Assert.Contains("<Continue>", screen);
            Assert.Contains("<MainMenu>", screen);
            Assert.Contains("<Exit>", screen);
            Assert.False(GameObject.Find("PlayerMotherShip"));

            // Exit is checked through Engine.QuitRequested, and the death screen is clicked again
            // for MainMenu.
            Run("click Exit");
            Assert.True(Engine.QuitRequested);
            Run("click MainMenu");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TryAgainOnTheDeathScreenLoadsTheLastSave()
        {
            StandInScene("GeneralMap", 1);
            // A save file is written under persistentDataPath in SavedGames before the battle.
            // TryAgain must load it, which the matching Date on _lastSaveLoaded shows.
            string saves = Path.Combine(Application.persistentDataPath, "SavedGames");
            Directory.CreateDirectory(saves);
            File.WriteAllText(Path.Combine(saves, "w1.json"),
                "{\"SectorNumber\":0,\"Date\":\"01/12/2026\",\"Time\":\"10:00:00\",\"Generator_0\":3,\"Generator_1\":2,\"Generator_2\":2,\"Generator_3\":1,\"Type\":1}");
            LoneMothershipWithLittleHp();
            StartBattle("TestMap");

            for (int i = 0; i < 60 && !GameObject.Find("DeathCanvas(Clone)"); i++) Run("wait 0.25");
            Run("click TryAgain");

            Assert.Equal("GeneralMap", SceneManager.GetActiveScene().name);
            Assert.Equal("01/12/2026", SaveController._lastSaveLoaded.Date);
        }

        /// <summary>
        /// A saved battle on that map: the fleet at its start with the weapons' activation and
        /// reload timers given, and each named enemy with its saved target (the others were lost).
        /// </summary>
        static SaveGameData.BattleData SavedBattle(string map, float[][] reloadTimers, params (string name, string target)[] enemies)
        {
            // reloadTimers holds one array per player ship, with index 0 for the mothership. A
            // timer above zero also marks its slot active: {0.5, 0, 0, 0} gives active, off, off,
            // off.
            var saved = new SaveGameData.BattleData();
            saved.MapData.MapName = map;
            for (int i = 0; i < 3; i++)
            {
                // The player ships are saved as Player_0 to Player_2, in the same order as
                // reloadTimers.
                saved.PlayerShips.Add(new GameObjectSavedData { GameObjectName = "Player_" + i });
                saved.PlayerSystems.Weapon[i].ReloadTimers = reloadTimers[i].ToList();
                saved.PlayerSystems.Weapon[i].ActiveWeapons = reloadTimers[i].Select(t => t > 0f).ToList();
            }
            foreach (var (name, target) in enemies)
            {
                // Each enemy gets a single target name and a ShipObject script entry with no
                // variables. Its weapon record holds one zero reload timer and an empty current
                // target.
                saved.EnemiesShips.Add(new GameObjectSavedData { GameObjectName = name, Targets = new List<string> { target },
                    ScriptsData = new List<ScriptSavedData> { new ScriptSavedData(typeof(ShipObject), new List<ScriptSavedVariables>()) } });
                saved.EnemiesWeapon.Add(new SaveGameData.EnemyWeaponsData { ReloadTimers = new List<float> { 0f }, CurrentTargets = new List<string> { "" } });
            }
            return saved;
        }

        [Fact]
        public void ASavedBattleRestoresEveryEscortWeaponAndTheEnemiesWhoseTargetIsGone()
        {
            // the corvette with both of its slots armed; the frigate keeps its two empty slots
            var ships = Profile.SaveGameData.PlayerShipsData.Ships;
            // This arms escort 1's second slot, so both values in its timer array belong to real
            // guns.
            ships[0].weapons[1].WeaponName = "Weapon_Gun_lvl1";
            // The timer arrays are for the mothership, escort 1 (both at 0.25) and escort 2 (the
            // first slot at 1). Enemy_0's only target is Enemy_7_Gone.
            Profile.SaveGameData.SavedBattleData = SavedBattle("TestMap",
                new[] { new[] { 0.5f, 0f, 0f, 0f }, new[] { 0.25f, 0.25f }, new[] { 1f, 0f, 0f } },
                ("Enemy_0_PirateRaider", "Enemy_7_Gone"));

            StartBattle("TestMap");

            // each restored reload goes on from where it was (the gun reloads in 1.5 s, the laser in 3 s)
            Assert.All(Player(1).GetComponent<WeaponSlots_Player>().Weapon, w => Assert.InRange(w.ReloadTimer, 0.25f, 1.5f));
            Assert.InRange(Player(2).GetComponent<WeaponSlots_Player>().Weapon[0].ReloadTimer, 1f, 3f);
            Assert.NotNull(Enemy("Enemy_0_PirateRaider"));
            Assert.Null(Enemy("Enemy_1_PirateRaider"));
        }

        [Fact]
        public void ASavedBattleOnATimerMapGoesOnWithTheTimeThatWasLeft()
        {
            var saved = SavedBattle("BattleMap_Sector1_Timer",
                new[] { new[] { 0f, 0f, 0f, 0f }, new[] { 0f, 0f }, new[] { 0f, 0f, 0f } },
                ("Enemy_0_PirateGunship", ""));
            // The restored map timer is 40 s.
            saved.MapData.MapTimer = 40f;
            Profile.SaveGameData.SavedBattleData = saved;

            StartBattle("BattleMap_Sector1_Timer");

            // StartBattle waits 1.2 s, so 40 - 1.2 = 38.8 falls inside the range of 38 to 40.
            Assert.InRange(UnityEngine.Object.FindObjectOfType<EnemyController_Timer>().EndGameTimer, 38f, 40f);
        }

        [Fact]
        public void SpacePausesTheBattleAndTheSpeedButtonsSetOneTwoOrThreeTimes()
        {
            StartBattle("TestMap");

            // Space toggles the pause: the first press stops time and sets BattlePause, and the
            // second press resumes at 1.
            Run("key Space");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(GameState.BattlePause, GlobalGameController.Instance.GameState);
            Assert.Contains("[PauseText] PAUSE", Commands.Screen());
            Run("key Space");
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("PAUSE", Commands.Screen());

            Run("click Speed2x");
            Assert.Equal(2f, Time.timeScale);
            Run("click Speed3x");
            Assert.Equal(3f, Time.timeScale);
            // PauseButton stops time like Space. Speed1x then resumes the battle and returns the
            // state to Battle.
            Run("click PauseButton");
            Assert.Equal(0f, Time.timeScale);
            Run("click Speed1x");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(GameState.Battle, GlobalGameController.Instance.GameState);
        }
    }
}
