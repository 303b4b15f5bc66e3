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
    /// The enemy AI and the field hazards: the main menu first, as the start has it,
    /// then an AI map handed to MapBuilder as the console's loadmap does.
    /// </summary>
    public class AiTests : BattleTest
    {
        static GameObject Enemy(int index, string shipName)
        {
            return GameObject.Find("Enemy_" + index + "_" + shipName);
        }

        static CellId CellOf(GameObject ship)
        {
            return ship.GetComponent<SpaceshipBridge_Base>().CurrentCell.Id;
        }

        static int Row(CellId id) { return (int)id / Coordinate.Columns; }
        static int Column(CellId id) { return (int)id % Coordinate.Columns; }

        static ShipObject Player(int id)
        {
            return BattleController.Instance.GetPlayerGameObject(id).GetComponent<ShipObject>();
        }

        static EnemyController Controller(GameObject enemy)
        {
            return enemy.GetComponent<EnemyController>();
        }

        static int FleetHpAndShield()
        {
            return BattleController.Instance.PlayersShips.Sum(s => s.HP + s.Shield);
        }

        /// <summary>The cells each ship stands on, every quarter second for the given time.</summary>
        static Dictionary<GameObject, List<CellId>> Track(float seconds, params GameObject[] ships)
        {
            var cells = ships.ToDictionary(s => s, s => new List<CellId> { CellOf(s) });
            for (float t = 0; t < seconds; t += 0.25f)
            {
                Run("wait 0.25");
                foreach (GameObject ship in ships)
                    if (ship && cells[ship].Last() != CellOf(ship)) cells[ship].Add(CellOf(ship));
            }
            return cells;
        }

        [Fact]
        public void EnemiesOfEachClassMoveAsTheirClassSaysAndFire()
        {
            Start();
            StartBattle("BattleMap_AI_Classes");
            int fleet = FleetHpAndShield();
            GameObject standard = Enemy(0, "PirateRaider"), horizontal = Enemy(1, "PirateInterceptor"),
                vertical = Enemy(2, "PirateInterceptor"), quad = Enemy(3, "PirateInterceptor"), tramp = Enemy(4, "PirateTramp");
            Assert.NotNull(tramp.GetComponent<AI_TrampMachine>());
            Assert.Null(tramp.GetComponent<AI_BaseMachine>());
            CellId standardStart = CellOf(standard);

            var seen = Track(5f, standard, horizontal, vertical, quad, tramp);

            // the horizontal ship keeps its row, the vertical one its column
            Assert.True(seen[horizontal].Count > 3);
            Assert.All(seen[horizontal], c => Assert.Equal(Row(CellId.C14), Row(c)));
            Assert.True(seen[vertical].Count > 3);
            Assert.All(seen[vertical], c => Assert.Equal(Column(CellId.E17), Column(c)));
            // the quad ship walks a square of two steps a side around where it started
            Assert.Contains(seen[quad], c => Row(c) != Row(CellId.H16));
            Assert.Contains(seen[quad], c => Column(c) != Column(CellId.H16));
            Assert.All(seen[quad], c => Assert.InRange(Row(c), Row(CellId.H16) - 2, Row(CellId.H16) + 2));
            Assert.All(seen[quad], c => Assert.InRange(Column(c), Column(CellId.H16) - 2, Column(CellId.H16) + 2));
            // the standard ship closes in on the fleet; the tramp goes round the field's corners, J20 first
            Assert.True(Column(CellOf(standard)) < Column(standardStart));
            Assert.Contains(CellId.A20, seen[tramp]);
            Assert.True(Row(CellOf(tramp)) > Row(CellId.A20));
            Assert.Equal(Column(CellId.J20), Column(CellOf(tramp)));
            // and they fire
            Assert.True(FleetHpAndShield() < fleet);
        }

        [Fact]
        public void AShipWokenAtItsFirstCheckStillWakesFromItsNextSleep()
        {
            Start();
            StartBattle("BattleMap_AI_Classes");
            EnemyController raider = Controller(Enemy(0, "PirateRaider"));
            Run("wait 1");

            // put to sleep with a target in hand, it wakes at the sleep's first check
            raider.ChangeState(AIState.Sleep);
            Run("wait 0.5");

            // with no ship to aim at it sleeps again, and wakes once the fleet can be aimed at
            BattleController.Instance.PlayersShips.ForEach(s => s.IsNotTarget = true);
            raider.Target = null;
            Run("wait 1");
            Assert.Null(raider.Target);
            BattleController.Instance.PlayersShips.ForEach(s => s.IsNotTarget = false);
            Run("wait 1");
            Assert.NotNull(raider.Target);
        }

        [Fact]
        public void AChickenShipLowOnShieldIsSentToANebulaCellItsWholeBodyFits()
        {
            Start();
            StartBattle("BattleMap_AI_Chicken");
            GameObject gunship = Enemy(0, "PirateGunship");

            gunship.GetComponent<ShipObject>().SetDamage(0, 25, 0);
            Run("wait 0.5");

            // J18 is the first nebula cell, but the gunship's left cell there would be the rock on J17
            GameObject point = Controller(gunship).DefenceTarget;
            Assert.Equal("Enemy_0_PirateGunship TargetPoint", point.name);
            Assert.Equal(CellId.J19, GameField.GetNearestCell(point.transform.position).Id);
            Assert.Null(Controller(gunship).Target);
            float distance = Vector2.Distance(gunship.transform.position, point.transform.position);
            Run("wait 3");
            Assert.True(Vector2.Distance(gunship.transform.position, point.transform.position) < distance - GameConstants.CellSize);
        }

        [Fact]
        public void AChickenShipHitBelowHalfItsHullRetreatsThoughTheFirstShipWasNotHit()
        {
            Start();
            StartBattle("BattleMap_AI_Chicken");
            Run("wait 5");
            GameObject gunship = Enemy(1, "PirateGunship");

            gunship.GetComponent<ShipObject>().SetDamage(50, 0, 0);
            Run("wait 0.5");

            Assert.Equal("Enemy_1_PirateGunship TargetPoint", Controller(gunship).DefenceTarget.name);
            Assert.Null(Controller(Enemy(0, "PirateGunship")).DefenceTarget);
        }

        [Fact]
        public void DefendersLeaveTheGuardedShipToHuntThePlayerShipThatHitsIt()
        {
            Start();
            StartBattle("BattleMap_AI_Defender");
            GameObject guarded = Enemy(0, "PirateGunship");
            var defenders = new[] { Enemy(1, "PirateRaider"), Enemy(2, "PirateRaider") };
            Assert.All(defenders, d => Assert.Equal(guarded, Controller(d).DefenceTarget));

            Run("click ShipButton_1", "click Enemy_0_PirateGunship/Ship_Graphics");
            for (int i = 0; i < 24 && Controller(defenders[0]).DefenceTarget; i++) Run("wait 0.25");

            Assert.Contains(AI_Commander.Instance.PlayerAttacks, a => a.PlayerID == 1 && a.Target.gameObject == guarded);
            Assert.All(defenders, d => Assert.Null(Controller(d).DefenceTarget));
            Assert.All(defenders, d => Assert.Equal(BattleController.Instance.GetPlayerBridge(1), Controller(d).Target));
        }

        [Fact]
        public void AGuardSentToRechargeLeavesTheGuardedShipOnTheField()
        {
            Start();
            StartBattle("BattleMap_AI_Defender");
            GameObject guarded = Enemy(0, "PirateGunship"), raider = Enemy(1, "PirateRaider");
            Run("key BackQuote", "type setaitype chicken");

            raider.GetComponent<ShipObject>().SetDamage(25, 0, 0);
            Run("wait 0.5");

            Assert.Equal("Enemy_1_PirateRaider TargetPoint", Controller(raider).DefenceTarget.name);
            Assert.True(guarded);
            Assert.Contains(guarded.GetComponent<EnemyController>(), BattleController.Instance.Enemies);
        }

        [Fact]
        public void AfterAnEscortIsLostTheEnemiesStillFindTheNearestShipAndRechargeSpots()
        {
            Start();
            StartBattle("BattleMap_AI_Classes");
            GameObject interceptor = Enemy(1, "PirateInterceptor");
            Player(1).SetDamage(500, 500, 0);
            Run("wait 1.5");

            // the lost escort stays in the player list; nearest to the interceptor on row C is the frigate on B4
            Run("key BackQuote", "type setaitype defender", "wait 0.5");
            Assert.Equal(BattleController.Instance.GetPlayerBridge(2), Controller(interceptor).Target);

            Run("key BackQuote", "type setaitype chicken");
            interceptor.GetComponent<ShipObject>().SetDamage(20, 0, 0);
            Run("wait 0.5");
            Assert.Equal("Enemy_1_PirateInterceptor TargetPoint", Controller(interceptor).DefenceTarget.name);
        }

        /// <summary>Every target the four AI_BaseMachine ships pick over half a second.</summary>
        static Dictionary<EnemyController, HashSet<SpaceshipBridge_Base>> TargetsPicked()
        {
            Run("wait 0.3");
            var ships = Enumerable.Range(0, 4).Select(i => Controller(Enemy(i, i == 0 ? "PirateRaider" : "PirateInterceptor"))).ToList();
            var targets = ships.ToDictionary(e => e, e => new HashSet<SpaceshipBridge_Base>());
            for (int i = 0; i < 25; i++)
            {
                Run("wait 0.02");
                foreach (var e in ships)
                    if (e.Target) targets[e].Add(e.Target);
            }
            return targets;
        }

        [Fact]
        public void OnlyAPlayerShipUnderAFifthOfItsHullDrawsEveryEnemy()
        {
            Start();
            StartBattle("BattleMap_AI_Classes");
            Run("wait 1");

            // half the hull and no shield: the aggressors stay on the strongest ship
            Player(1).SetDamage(60, 40, 0);
            Assert.All(TargetsPicked().Values, t => Assert.Equal(BattleController.Instance.GetPlayerBridge(0), Assert.Single(t)));

            // under a fifth: the commander clears the targets each round and every ship picks it
            Player(1).SetDamage(40, 0, 0);
            Assert.All(TargetsPicked().Values, t => Assert.Equal(BattleController.Instance.GetPlayerBridge(1), Assert.Single(t)));
        }

        [Fact]
        public void ALoneCalmEnemyCountsDownAndJumpsOutOfTheBattle()
        {
            Start();
            StartBattle("BattleMap_AI_Escape");
            Assert.Contains("[EscapeTimer] 25", Commands.Screen());
            Assert.Equal(AI_BaseBehaviourType.chicken, AI_Commander.Instance.AItype);

            Run("click Speed3x", "wait 15");
            Assert.Contains("[EscapeTimer] 10", Commands.Screen());
            GameObject raider = Enemy(0, "PirateRaider");
            Run("wait 14");

            Assert.False(raider);
            Assert.Empty(BattleController.Instance.Enemies);
            Assert.DoesNotContain("EscapeTimer", Commands.Screen());
        }

        [Fact]
        public void WithoutEscapeTheRetreatingFleetOffersTheEvadeBattleQuest()
        {
            Start();
            StartBattle("BattleMap_AI_Evade");
            Assert.Contains("[QuestText] The enemy commander: Enough! Let us go and we will pay for our lives.", Commands.Screen());

            Assert.Contains("[Credits] 80", Commands.Screen());

            Run("click Answer", "wait 0.5");
            string screen = Commands.Screen();
            Assert.Contains("End the battle", screen);
            Assert.DoesNotContain("[Credits] 80", screen);
            Run("click Answer", "wait 0.5");

            Assert.Empty(BattleController.Instance.Enemies);
            Assert.Null(Enemy(0, "PirateRaider").GetComponent<AI_BaseMachine>());
        }

        [Fact]
        public void AnEnemyShipUsesItsModules()
        {
            Start();
            StartBattle("BattleMap_AI_Modules");
            var support = Enemy(0, "PirateSupport").GetComponent<ShipObject>();
            var gunship = Enemy(1, "PirateGunship").GetComponent<ShipObject>();

            // charged at the start (its ChargeModules): it cloaks and both launchers fire their volleys
            // (the two start on the right edge, away from the blasts around the fleet)
            Assert.Equal(new[] { 100 }, support.EvasionBonus);
            Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<WeaponEffect_Rocket>());
            Assert.All(support.GetComponentsInChildren<ShipModule_Base>().Where(m => m is ShipModule_BlockLauncher || m is ShipModule_PhotonLauncher),
                m => Assert.Equal(ShipModule_Base.ModuleStatus.charging, m.CurrentStatus));

            // the fleet's weapons off, so only the modules change the two ships; at half its hull it
            // regenerates, and the ally low on shield gets the restorer's 50
            Run("rclick Button_Weapon_0_0", "rclick Button_Weapon_1_0", "rclick Button_Weapon_1_1",
                "rclick Button_Weapon_2_0", "rclick Button_Weapon_2_1", "rclick Button_Weapon_2_2");
            support.SetDamage(60, 0, 0);
            gunship.SetDamage(0, 25, 0);
            Run("wait 0.5");
            Assert.Equal(30, gunship.Shield);
            Run("wait 3");
            Assert.Empty(support.EvasionBonus);
            Assert.Equal(11, support.Crew);
            Assert.Equal(60, support.HP);
        }

        [Fact]
        public void ReinforcementsAsteroidsAndNebulas()
        {
            Start();
            StartBattle("BattleMap_AI_Hazards");
            var escort = Player(1);
            var frigate = Player(2);
            int most = 0;
            for (int i = 0; i < 24; i++)
            {
                Run("wait 0.25");
                most = Math.Max(most, BattleController.Instance.Enemies.Count);
            }

            // reinforcements up to the map's three ships, the rest of the list waits
            Assert.Equal(3, most);
            Assert.Single(SpawnEnemiesController.DATA.GenericSpawnShips);
            // asteroids fly left along row E from their generator and lose their life on what they hit
            var asteroids = UnityEngine.Object.FindObjectsOfType<Asteroid>();
            Assert.NotEmpty(asteroids);
            Assert.All(asteroids, a => Assert.Equal(4, Row(GameField.GetNearestCell(a.transform.position).Id)));
            Assert.All(asteroids, a => Assert.True(a.GetComponent<Rigidbody2D>().velocity.x < 0));
            // the escort in the normal nebula aims worse and dodges better; the frigate in the dangerous one burns
            Assert.Equal(new[] { GameConstants.BaseNebulaAccuracyPenalty }, escort.AccuracyPenalty);
            Assert.Equal(new[] { GameConstants.BaseNebulaEvasionBonus }, escort.EvasionBonus);
            Assert.Equal(DamageEffect_Single.Target.NebulaDamageShieldAndHP, Assert.Single(frigate.GetComponents<DamageEffect_Single>()).FocusTarget);
            Assert.True(frigate.Shield < frigate.MaxShield);
            // the escort sent out of the normal nebula loses its effect
            Run("click ShipButton_1", "rclick H6", "wait 3");
            Assert.Empty(escort.AccuracyPenalty);
            Assert.Empty(escort.EvasionBonus);
        }

        [Fact]
        public void AnAsteroidAndTheShipItHitsTakeEachOthersLife()
        {
            Start();
            StartBattle("BattleMap_AI_Hazards");
            Dictionary<ShipObject, int> before = null, after = null;
            Asteroid hit = null;
            for (int i = 0; i < 160 && !hit; i++)
            {
                before = UnityEngine.Object.FindObjectsOfType<ShipObject>().ToDictionary(s => s, s => s.HP + s.Shield);
                Run("wait 0.05");
                hit = UnityEngine.Object.FindObjectsOfType<Asteroid>().FirstOrDefault(a => a.HP < 20);
                after = before.Keys.ToDictionary(s => s, s => s ? s.HP + s.Shield : 0);
            }

            Assert.NotNull(hit);
            // the ship loses the asteroid's 20 and the asteroid the ship's shield and hull (another ship may be shot meanwhile)
            Assert.Contains(before.Keys, s => before[s] - after[s] is 19 or 20 && hit.HP >= 20 - before[s] - 1 && hit.HP <= 20 - before[s]);
        }

        [Fact]
        public void LeavingADangerousNebulaStopsItsDamageAtOnce()
        {
            Start();
            StartBattle("BattleMap_AI_Hazards");
            var frigate = Player(2);
            Run("wait 1");
            var burn = frigate.GetComponent<DamageEffect_Single>();
            Assert.NotNull(burn);
            int life = frigate.HP + frigate.Shield;

            burn.Stop();
            Run("wait 0.1");

            Assert.Equal(life, frigate.HP + frigate.Shield);
            Assert.Empty(frigate.GetComponents<DamageEffect_Single>());
        }
    }
}
