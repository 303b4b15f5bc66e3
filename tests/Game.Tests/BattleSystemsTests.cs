/*
 * Runs the player's side of a battle through the BattleTest helpers and checks the weapons panel,
 * how energy moves between systems and overheats, the jump drive, active and passive modules,
 * boarding and the launcher volleys. Each test first writes its settings into
 * Profile.SaveGameData, and some into GameConstants, before StartBattle, so the battle is built
 * from them. It then sends text commands through Run and reads scene objects found by name. The
 * small helpers read one named UI object each, Shown checks whether a child object is visible, and
 * Volley gathers the rockets of one launcher shot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle's systems (the weapons panel, energy, modules and boarding, the jump
    /// drive), entered as BattleTests enter a battle.
    /// </summary>
    public class BattleSystemsTests : BattleTest
    {
        /// <summary>
        /// Builds the name as Button_Weapon_{ship}_{slot}; GameObject.Find gives null for a missing
        /// or inactive object, so an unknown pair throws a NullReferenceException instead of
        /// returning null.
        /// </summary>
        static Button_Weapon WeaponButton(int ship, int slot)
        {
            return GameObject.Find("Button_Weapon_" + ship + "_" + slot).GetComponent<Button_Weapon>();
        }

        static int Energy(GeneratorType type)
        {
            return PlayerGenerator.Instance.GetGeneratorValue(type);
        }

        /// <summary>
        /// Returns the string of the named Text; the Text used here stores a null assignment as an
        /// empty string, so the result is never null, but a missing object throws as in
        /// WeaponButton.
        /// </summary>
        static string Text(string name)
        {
            return GameObject.Find(name).GetComponent<Text>().text;
        }

        /// <summary>
        /// One chain of steps on the same battle, so each check depends on the energy left by the
        /// steps before it.
        /// </summary>
        [Fact]
        public void WeaponsSwitchOnAndOffWithinTheWeaponBudgetAreSelectedAndShowTheirReload()
        {
            // Written into the save before StartBattle so that the battle is built with these
            // levels.
            Profile.SaveGameData.Upgrades.WeaponLevel = 4;
            Profile.SaveGameData.Upgrades.ShieldLevel = 4;
            StartBattle();
            Run("wait 0.5");

            // both weapons are on, paid with 4 weapon energy; the laser switched off gives 2 back
            // (the generator: 10, and 1 from the mothership's energy battery)
            Assert.Equal(Button_Base.ButtonState.Ready, WeaponButton(0, 0).currentState);
            Assert.Equal("ON", Text("WeaponState_0_0"));
            Assert.Equal(4, Energy(GeneratorType.weapon));
            Assert.Equal("1", Text("FreeEnergyText"));
            Assert.DoesNotContain("<Button_Weapon_1_1>", Commands.Screen());
            Run("rclick Button_Weapon_0_1");
            Assert.Equal(Button_Base.ButtonState.Disabled, WeaponButton(0, 1).currentState);
            Assert.Equal("OFF", Text("WeaponState_0_1"));
            Assert.Equal(2, Energy(GeneratorType.weapon));
            Assert.Equal("3", Text("FreeEnergyText"));

            // with two points given to the shield the laser finds one, not the two it needs
            Run("click Button_Energy_shield", "click Button_Energy_shield", "click Button_Weapon_0_1");
            // Trace: 3 free minus the 2 given to the shield leaves 1, which the text shows, and
            // the laser stays Disabled.
            Assert.Equal("1", Text("FreeEnergyText"));
            Assert.Equal(Button_Base.ButtonState.Disabled, WeaponButton(0, 1).currentState);

            // the mothership selected, two points back from the shield pay for it again (the click also selects it)
            Run("click ShipButton_0", "rclick Button_Energy_shield", "rclick Button_Energy_shield", "click Button_Weapon_0_1");
            // The two right clicks return the shield's points (free 1 to 3), the laser takes 2 of
            // them and weapon energy goes from 2 back to 4; Active rather than Ready marks it as
            // the selected weapon.
            Assert.Equal(Button_Base.ButtonState.Active, WeaponButton(0, 1).currentState);
            Assert.Equal(4, Energy(GeneratorType.weapon));

            // the selected weapon, and only it, takes the clicked enemy as its target
            Run("click Enemy_0_PirateRaider/Ship_Graphics");
            // The test relies on GetAllWeapon being in slot order: index 1 is the laser selected
            // above, index 0 the unselected gun, which must have no target.
            var guns = BattleController.Instance.GetPlayerGameObject(0).GetComponent<WeaponSlots_Mothership>().GetAllWeapon();
            Assert.Equal("Enemy_0_PirateRaider", guns[1].CurrentTarget.name);
            Assert.Null(guns[0].CurrentTarget);

            // selecting one weapon drops the selection of another
            Run("click Button_Weapon_0_0");
            Assert.Equal(Button_Base.ButtonState.Active, WeaponButton(0, 0).currentState);
            // Selecting ship 1's weapon turns the mothership's gun from Active back to Ready, so
            // at most one weapon across the fleet is selected.
            Run("click Button_Weapon_1_0");
            Assert.Equal(Button_Base.ButtonState.Active, WeaponButton(1, 0).currentState);
            Assert.Equal(Button_Base.ButtonState.Ready, WeaponButton(0, 0).currentState);

            // the hotkeys: 1 switches the mothership's gun off and on again; the reload fills
            Assert.Equal("1", Text("Hotkey_0_0"));
            Assert.Equal("5", Text("Hotkey_1_0"));
            Run("key Alpha1");
            Assert.Equal(Button_Base.ButtonState.Disabled, WeaponButton(0, 0).currentState);
            Assert.Equal("OFF", Text("WeaponState_0_0"));
            // Pressed again, the key switches the gun back on; 0.75 s later the reload slider must
            // be partway, so the check fails both for a reload that has not started and for one
            // already full.
            Run("key Alpha1", "wait 0.75");
            Assert.Equal(Button_Base.ButtonState.Ready, WeaponButton(0, 0).currentState);
            float reload = WeaponButton(0, 0).transform.Find("ReloadSlider").GetComponent<Slider>().value;
            Assert.InRange(reload, 0.2f, 0.8f);
        }

        [Fact]
        public void EnergyMovesBetweenTheSystemsWithinTheGeneratorAndAnOverheatedSlotIsHeldAtThree()
        {
            // Engine, sensor and shield at level 8, and the overheat wait and duration set to 2
            // and 3 s before the battle; the waits below read the same constants, so they follow
            // any change to them.
            var upgrades = Profile.SaveGameData.Upgrades;
            upgrades.EngineLevel = upgrades.SensorLevel = upgrades.ShieldLevel = 8;
            GameConstants.GeneratorOverheadWaitTime = 2;
            GameConstants.GeneratorOverheadTime = 3;
            StartBattle();
            Run("wait 0.5");
            var mothership = BattleController.Instance.GetPlayerGameObject(0);
            var ship = mothership.GetComponent<ShipObject>();
            var motor = mothership.GetComponent<Motor_Base>();
            var range = mothership.GetComponent<SpaceshipBridge_Player>().SelectionEffect.transform.Find("Lightning");
            int evasion = ship.Evasion, accuracy = ship.Accuracy;
            float speed = motor.Speed, radius = range.localScale.x;
            // Starting point of the trace below: engine 2, free energy 3.
            Assert.Equal("2", Text("Energy_engine"));
            Assert.Equal("3", Text("FreeEnergyText"));
            // the sensor's tooltip, shown, describes the sensor's level
            var tooltip = UnityEngine.Object.FindObjectsOfType<Tooltip_ShipSettingsBattle>(true).Single(t => t.name == "Tooltip_sensor").gameObject;
            tooltip.SetActive(true);
            var tooltipText = tooltip.transform.Find("TooltipText").GetComponent<Text>();

            // three more to the engine: faster and harder to hit; no free energy for a fourth
            Run("click Button_Energy_engine", "click Button_Energy_engine", "click Button_Energy_engine", "click Button_Energy_engine");
            // Of the four clicks only three land: engine 2 to 5, free 3 to 0, and the fourth finds
            // no free point.
            Assert.Equal("5", Text("Energy_engine"));
            Assert.Equal("0", Text("FreeEnergyText"));
            Assert.True(motor.Speed > speed);
            Assert.True(ship.Evasion > evasion);
            // Read while the sensor still holds its starting 2 points, so the tooltip must contain
            // the " 2:" line.
            Assert.Contains(" 2:\n", tooltipText.text);

            // the sensor gives its two: less accuracy and a shorter range; it goes no lower than 0
            Run("rclick Button_Energy_sensor", "rclick Button_Energy_sensor", "rclick Button_Energy_sensor");
            // Three right clicks on a sensor holding 2: two take it to 0 and free energy from 0 to
            // 2, and the third is refused.
            Assert.Equal("0", Text("Energy_sensor"));
            Assert.Equal(LocalizationController.GetLocalizedText("TargetingSystem_OFF"), tooltipText.text);
            tooltip.SetActive(false);
            // Those two sensor points are worth 4 accuracy here, and the range effect's scale must
            // shrink.
            Assert.Equal(accuracy - 4, ship.Accuracy);
            Assert.True(range.localScale.x < radius);

            // the shield gives one: a smaller shield
            Run("rclick Button_Energy_shield", "wait 0.1");
            // After one shield point is taken (free 2 to 3), the shield readout must end with a
            // maximum of exactly ShieldUpgradeHPStep.
            Assert.EndsWith("/" + GameConstants.ShieldUpgradeHPStep, Text("Shield_0"));

            // the engine at 6 may overheat; with no generator upgrade it does after the wait, and
            // is held at 3 for the overheat time
            Run("click Button_Energy_engine");
            // With 3 free the engine goes 5 to 6, leaving 2 free; at 6 the overheat warning is
            // shown.
            Assert.Equal("6", Text("Energy_engine"));
            Assert.True(GameObject.Find("OverheatPossible_engine").activeSelf);
            Run("wait " + GameConstants.GeneratorOverheadWaitTime);
            // After GeneratorOverheadWaitTime (2 s here) the engine drops from 6 to 3 and is
            // overloaded, with the full overheat time shown.
            Assert.Equal("3", Text("Energy_engine"));
            Assert.True(PlayerGenerator.Instance.IsOverload(GeneratorType.engine));
            Assert.Equal(GameConstants.GeneratorOverheadTime + " sec", Text("OverheatTime_engine"));
            // While overloaded a click does not raise it above 3.
            Run("click Button_Energy_engine");
            Assert.Equal("3", Text("Energy_engine"));
            Run("wait " + GameConstants.GeneratorOverheadTime);
            // After the 3 s the overload clears and its timer label is no longer an active object,
            // so Find gives null; the next click raises the engine, 3 to 4.
            Assert.False(PlayerGenerator.Instance.IsOverload(GeneratorType.engine));
            Assert.Null(GameObject.Find("OverheatTime_engine"));
            Run("click Button_Energy_engine");
            Assert.Equal("4", Text("Energy_engine"));
        }

        [Fact]
        public void TheJumpDriveChargesWithItsBeaconAndJumpLeavesForGeneralMapForOneFuel()
        {
            // The drive needs 12 charge here, so each point of charge is 1/12 of the bar's fill.
            GameConstants.EngineUpgradeJumperMaxCount = 12;
            // Passive slot 1 gets the jump beacon; fuel is read before the battle to compare with
            // after the jump.
            Profile.SaveGameData.PlayerShipsData.MotherShip.PassiveModules[1].ModuleName = "Module_JumpBeacon";
            int fuel = Profile.SaveGameData.Fuel;
            StartBattle();
            Assert.Equal("FUEL " + fuel, Text("JumpFuel"));
            Assert.Equal("CHARGING", Text("JumpStatus"));
            var jump = GameObject.Find("Jump").GetComponent<Button>();
            Assert.False(jump.interactable);

            // the engine at 2 charges 1 a second and the beacon 2 more
            var charge = GameObject.Find("JumpCharge").GetComponent<Image>();
            Run("wait 1");
            float before = charge.fillAmount;
            Run("wait 1");
            // The rise over one second must be 3/12 = 0.25 (engine 1 plus beacon 2), to three
            // decimals; the first reading is taken after one second so the rise is measured while
            // charging.
            Assert.Equal(3f / 12, charge.fillAmount - before, 3);
            Run("wait 3");
            // About five seconds at 3 a second give 15, more than the 12 needed, so the drive
            // reads READY.
            Assert.Equal("READY", Text("JumpStatus"));
            Assert.True(jump.interactable);

            Run("click Jump", "wait 2");
            Assert.Equal("GeneralMap", SceneManager.GetActiveScene().name);
            // The jump loads GeneralMap, spends exactly one fuel and clears the saved battle.
            Assert.Equal(fuel - 1, Profile.SaveGameData.Fuel);
            Assert.Null(Profile.SaveGameData.SavedBattleData);
        }

        [Fact]
        public void WithNoFuelTheJumpDriveIsOff()
        {
            Profile.SaveGameData.Fuel = 0;
            StartBattle();
            Run("wait 2");
            // With zero fuel the drive reads OFF instead of CHARGING after 2 s, and the button
            // stays not interactable.
            Assert.Equal("OFF", Text("JumpStatus"));
            Assert.False(GameObject.Find("Jump").GetComponent<Button>().interactable);
        }

        /// <summary>
        /// Splits "Parent/Child", finds the parent by name (active objects only) and then its
        /// direct child with transform.Find; a missing parent or child, or an inactive one, gives
        /// false. Parts after the second are ignored, and a path with no slash throws
        /// IndexOutOfRangeException.
        /// </summary>
        static bool Shown(string path)
        {
            string[] parts = path.Split('/');
            var go = GameObject.Find(parts[0]);
            var child = go ? go.transform.Find(parts[1]) : null;
            return child && child.gameObject.activeInHierarchy;
        }

        [Fact]
        public void ActiveModulesWorkForTheirTimeAndRechargeForTwoUsesAndPassiveOnesApplyAtSpawn()
        {
            var fleet = Profile.SaveGameData.PlayerShipsData;
            fleet.MotherShip.ActiveModules[0].ModuleName = "Module_Stealth";
            fleet.MotherShip.ActiveModules[1].ModuleName = "Module_Regeneration";
            fleet.MotherShip.ActiveModules[2].ModuleName = "Module_Regenerator";
            fleet.MotherShip.PassiveModules[1].ModuleName = "Module_ChargeModules";
            fleet.MotherShip.PassiveModules[2].ModuleName = "Module_WeaponReload";
            fleet.Ships[0].PassiveModules[0].ModuleName = "Module_ProtectFromDamage";
            fleet.ActiveShipsData.MotherShipHP = 500;
            StartBattle();
            Run("wait 0.5");
            var mothership = BattleController.Instance.GetPlayerGameObject(0).GetComponent<ShipObject>();

            // passive: the battery's energy, the reload boost, the escorts' damage protection and
            // the frigate's accelerator; the charged modules start ready
            Assert.Equal(11, PlayerGenerator.Instance.MaxEnergy);
            // Max energy 11 is the generator's 10 plus the battery's 1, as in the weapons test;
            // each mothership gun must hold a reload boost of 10, ship 1 a damage value of 20 and
            // ship 2 a speed boost of 10.
            Assert.All(mothership.GetComponentsInChildren<Weapon_MotherShip>(), w => Assert.Contains(10, w.WeaponReloadBoost));
            Assert.Contains(20, BattleController.Instance.GetPlayerGameObject(1).GetComponent<ShipObject>().HPDamgeBooster);
            Assert.Contains(10, BattleController.Instance.GetPlayerGameObject(2).GetComponent<Motor_Base>().SpeedBoost);
            Assert.True(Shown("ModuleUIButton_0_0/Ready"));
            // Ship 1 has no active module button, so Find gives null.
            Assert.Null(GameObject.Find("ModuleUIButton_1_0"));

            // stealth: +100 evasion for its 3 s, then 5 s charging, then the second use; no third
            int evasion = mothership.Evasion;
            // Stealth timeline: clicked at 0, +100 at 1 s, normal again at 4 s with Charging
            // shown, a click at 4 s refused, and Ready by 9 s, after the 5 s charge that follows
            // the 3 s effect.
            Run("click ModuleUIButton_0_0", "wait 1");
            Assert.Equal(evasion + 100, mothership.Evasion);
            Assert.True(Shown("ModuleUIButton_0_0/ModuleTimer_0_0"));
            Run("wait 3");
            Assert.Equal(evasion, mothership.Evasion);
            Assert.True(Shown("ModuleUIButton_0_0/Charging"));
            Run("click ModuleUIButton_0_0", "wait 0.5");
            Assert.Equal(evasion, mothership.Evasion);
            Run("wait 4.5");
            Assert.True(Shown("ModuleUIButton_0_0/Ready"));
            // The second use starts at 9 s; by 18.5 s it has ended and the button shows Empty, not
            // Ready, so the third click changes nothing.
            Run("click ModuleUIButton_0_0", "wait 0.5");
            Assert.Equal(evasion + 100, mothership.Evasion);
            Run("wait 9");
            Assert.Equal(evasion, mothership.Evasion);
            Assert.True(Shown("ModuleUIButton_0_0/Empty"));
            Assert.False(Shown("ModuleUIButton_0_0/Ready"));
            Run("click ModuleUIButton_0_0", "wait 0.5");
            Assert.Equal(evasion, mothership.Evasion);

            // regeneration: a shield charge bonus for its time; the regenerator: hull for crew
            int hp = mothership.HP, crew = mothership.Crew;
            // Both clicked together: within 0.5 s the shield charge bonus holds 10, hull has risen
            // and crew fallen; 3 s later the bonus is gone and module 1 is charging.
            Run("click ModuleUIButton_0_1", "click ModuleUIButton_0_2", "wait 0.5");
            Assert.Contains(10, mothership.ShieldChargeBonus);
            Assert.True(mothership.HP > hp);
            Assert.True(mothership.Crew < crew);
            Run("wait 3");
            Assert.DoesNotContain(10, mothership.ShieldChargeBonus);
            Assert.True(Shown("ModuleUIButton_0_1/Charging"));
        }

        [Fact]
        public void TheBoardingPodFliesToTheUnshieldedEnemyAndItsCrewTakesTheShip()
        {
            Profile.SaveGameData.PlayerShipsData.MotherShip.ActiveModules[0].ModuleName = "Module_Boarding";
            StartBattle();
            Run("wait 0.5");
            var mothership = BattleController.Instance.GetPlayerGameObject(0).GetComponent<ShipObject>();
            var raider = GameObject.Find("Enemy_0_PirateRaider").GetComponent<ShipObject>();
            int crew = mothership.Crew;

            Run("click ModuleUIButton_0_0");
            // The shield is zeroed directly, after the module click and before the raider is
            // clicked as the pod's target.
            raider.Shield = 0;
            Run("click Enemy_0_PirateRaider/Ship_Graphics");
            // The launch takes 50 crew from the mothership, and the pod flies without a parent.
            Assert.Equal(crew - 50, mothership.Crew);
            var pod = UnityEngine.Object.FindObjectOfType<BoardingModule>();
            Assert.Null(pod.transform.parent);

            // Waits up to 60 × 0.25 = 15 s for the raider's crew to reach 0, then 1 s more; by
            // then the pod must sit under the raider, which has lost both its AI machine and its
            // bridge.
            for (int i = 0; i < 60 && raider.Crew > 0; i++) Run("wait 0.25");
            Run("wait 1");
            Assert.True(raider.Crew <= 0);
            Assert.Equal(raider.transform, pod.transform.root);
            Assert.Null(raider.GetComponent<AI_BaseMachine>());
            Assert.Null(raider.GetComponent<SpaceshipBridge_Base>());
        }

        [Fact]
        public void TheShieldChangerTakesTheEnemyShieldAndTheLaunchersFireAVolleyAtTheAimedCells()
        {
            var mothershipData = Profile.SaveGameData.PlayerShipsData.MotherShip;
            mothershipData.ActiveModules[0].ModuleName = "Module_BlockLauncher";
            mothershipData.ActiveModules[1].ModuleName = "Module_PhotonLauncher";
            mothershipData.ActiveModules[2].ModuleName = "Module_ShieldChanger";
            mothershipData.PassiveModules[1].ModuleName = "Module_ChargeModules";
            StartBattle();
            Run("wait 0.5");
            var raider = GameObject.Find("Enemy_0_PirateRaider").GetComponent<ShipObject>();

            Run("click ModuleUIButton_0_2", "click Enemy_0_PirateRaider/Ship_Graphics");
            // The shield changer used on the raider leaves it with 0 shield and puts the module
            // into charging.
            Assert.Equal(0, raider.Shield);
            Assert.True(Shown("ModuleUIButton_0_2/Charging"));

            // each launcher's volley at the block around the asteroid: 9 rockets
            var asteroid = GameField.GetCell(CellId.F6).CurrentObject.GetComponent<GameObject_Base>();
            // Photon launcher (slot 1) first, then block launcher (slot 0). The test accepts an
            // asteroid the first volley destroyed, since a destroyed Unity object tests false.
            // Nine rockets match a 3 by 3 block around F6.
            foreach (int module in new[] { 1, 0 })
            {
                int hp = asteroid.HP;
                var rockets = Volley(module, "F6");
                Assert.True(!asteroid || asteroid.HP < hp);
                Assert.Equal(9, rockets.Count);
                Assert.True(Shown("ModuleUIButton_0_" + module + "/Charging"));
                Run("wait 2");
            }

            // charged again, a volley at the corner fires only at its four cells
            foreach (int module in new[] { 1, 0 })
            {
                // Polls every 0.1 s, for at most 60 s, until the module is no longer shown as
                // Charging; at corner J20 only the four cells of the block inside the field are
                // hit.
                for (int i = 0; i < 600 && Shown("ModuleUIButton_0_" + module + "/Charging"); i++) Run("wait 0.1");
                Assert.Equal(4, Volley(module, "J20").Count);
            }
        }

        /// <summary>Fires a launcher module of the mothership at a cell and collects the rockets of its volley.</summary>
        static HashSet<WeaponEffect_Rocket> Volley(int module, string cell)
        {
            var rockets = new HashSet<WeaponEffect_Rocket>();
            Run("click ModuleUIButton_0_" + module, "wait 0.1", "click " + cell);
            // Collects for 150 × 0.02 = 3 s after the target click; the HashSet counts each rocket
            // once though it is seen in many polls, and a rocket created and destroyed between two
            // polls is missed.
            for (int i = 0; i < 150; i++)
            {
                Run("wait 0.02");
                rockets.UnionWith(UnityEngine.Object.FindObjectsOfType<WeaponEffect_Rocket>());
            }
            return rockets;
        }
    }
}
