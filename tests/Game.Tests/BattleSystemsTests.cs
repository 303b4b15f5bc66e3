using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle's systems (J29 weapons panel, J30 energy, J31 modules and boarding, J35 jump
    /// drive), entered as BattleTests enter a battle.
    /// </summary>
    public class BattleSystemsTests : GameTest, IDisposable
    {
        public BattleSystemsTests()
        {
            Profile.saveGameData = new SaveGameData(Path.Combine(Application.dataPath, "SaveGame.json"));
        }

        public new void Dispose()
        {
            Time.timeScale = 1f;
            foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
                if (go.transform.parent == null) UnityEngine.Object.Destroy(go);
            Engine.Step();
            MapBuilder.MapDataToLoad = null;
            SpawnEnemiesController.DATA = null;
            Profile.saveGameData = null;
            base.Dispose();
        }

        static void StartBattle(string map = "TestMap")
        {
            MapBuilder.LoadMap(map);
            Run("wait 1.2");
            Assert.Equal("MapTemplate", SceneManager.GetActiveScene().name);
        }

        static Button_Weapon WeaponButton(int ship, int slot)
        {
            return GameObject.Find("Button_Weapon_" + ship + "_" + slot).GetComponent<Button_Weapon>();
        }

        static int Energy(GeneratorType type)
        {
            return PlayerGenerator.Instance.GetGeneratorValue(type);
        }

        static string Text(string name)
        {
            return GameObject.Find(name).GetComponent<Text>().text;
        }

        [Fact]
        public void J29_WeaponsSwitchOnAndOffWithinTheWeaponBudgetAreSelectedAndShowTheirReload()
        {
            Profile.SaveGameData.Upgrades.WeaponLevel = 4;
            Profile.SaveGameData.Upgrades.ShieldLevel = 4;
            StartBattle();
            Run("wait 0.5");

            // both weapons are on, paid with 4 weapon energy; the laser switched off gives 2 back
            Assert.Equal(Button_Base.ButtonState.Ready, WeaponButton(0, 0).currentState);
            Assert.Equal("ON", Text("WeaponState_0_0"));
            Assert.Equal(4, Energy(GeneratorType.weapon));
            Assert.Equal("0", Text("FreeEnergyText"));
            Run("rclick Button_Weapon_0_1");
            Assert.Equal(Button_Base.ButtonState.Disabled, WeaponButton(0, 1).currentState);
            Assert.Equal("OFF", Text("WeaponState_0_1"));
            Assert.Equal(2, Energy(GeneratorType.weapon));
            Assert.Equal("2", Text("FreeEnergyText"));

            // with the free energy given to the shield the laser finds none
            Run("click Button_Energy_shield", "click Button_Energy_shield", "click Button_Weapon_0_1");
            Assert.Equal("0", Text("FreeEnergyText"));
            Assert.Equal(Button_Base.ButtonState.Disabled, WeaponButton(0, 1).currentState);

            // two points back from the shield pay for it again (the click also selects it)
            Run("rclick Button_Energy_shield", "rclick Button_Energy_shield", "click Button_Weapon_0_1");
            Assert.Equal(Button_Base.ButtonState.Active, WeaponButton(0, 1).currentState);
            Assert.Equal(4, Energy(GeneratorType.weapon));

            // selecting one weapon drops the selection of another
            Run("click Button_Weapon_0_0");
            Assert.Equal(Button_Base.ButtonState.Active, WeaponButton(0, 0).currentState);
            Run("click Button_Weapon_1_0");
            Assert.Equal(Button_Base.ButtonState.Active, WeaponButton(1, 0).currentState);
            Assert.Equal(Button_Base.ButtonState.Ready, WeaponButton(0, 0).currentState);

            // the hotkeys: 1 switches the mothership's gun off and on again; the reload fills
            Assert.Equal("1", Text("Hotkey_0_0"));
            Assert.Equal("5", Text("Hotkey_1_0"));
            Run("key Alpha1");
            Assert.Equal(Button_Base.ButtonState.Disabled, WeaponButton(0, 0).currentState);
            Assert.Equal("OFF", Text("WeaponState_0_0"));
            Run("key Alpha1", "wait 0.75");
            Assert.Equal(Button_Base.ButtonState.Ready, WeaponButton(0, 0).currentState);
            float reload = WeaponButton(0, 0).transform.Find("ReloadSlider").GetComponent<Slider>().value;
            Assert.InRange(reload, 0.2f, 0.8f);
        }
    }
}
