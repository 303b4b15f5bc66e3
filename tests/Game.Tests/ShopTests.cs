/*
 * Tests the shop by driving its UI with scripted Run commands (click, rclick, drag, hover, type,
 * key, wait), then checking money, the items under each cell, the profile's save data and the
 * screen text. Every test begins from NewGame, directly or through OpenMarket, so
 * Profile.SaveGameData and InventoryManager.Instance hold the state that the steps and asserts
 * share. FlyToMarket must run after NewGame, because it reads the fleet's current point on the
 * freshly loaded map. Cell, Items and MarketStock read what the shop shows, and Money and
 * ShopLoaded read the profile and the loaded scenes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shop, opened on GeneralMap: the fleet flies to a market point, or the cargo
    /// button; the star panel's Market button opens the market of the point again.
    /// </summary>
    public class ShopTests : GameTest
    {
        /// <summary>The main menu's New game, its intro skipped: GeneralMap with a new profile.</summary>
        static void NewGame()
        {
            Start();
            // The short wait gives the new map time to load before the helpers and tests look up
            // its singletons and points.
            Run("click NewGame", "key Space", "wait 0.2");
        }

        /// <summary>
        /// A flight from the start to the point whose event names the market (made the start's
        /// neighbour: it trades its event with one).
        /// </summary>
        static void FlyToMarket(string market = "Market_Sector1_1")
        {
            // The start point is read from the map that NewGame has just built.
            var start = ShipTravelController.Instance.CurrentPoint;
            // The ternary takes the far end of each line whatever its orientation, and First
            // throws if the start has no line at all.
            var neighbour = StarWayLine.GetLinesWithPoint(start).Select(l => l.Point1 == start ? l.Point2 : l.Point1).First();
            // Single throws unless exactly one point carries the "StartMarket " event for this
            // market name.
            var point = StarPoint.GetAllPoints().Single(p => p.Event == "StartMarket " + market);
            (neighbour.Event, point.Event) = (point.Event, neighbour.Event);
            (neighbour.Status, point.Status) = (point.Status, neighbour.Status);
            // Once Event and Status are swapped, the neighbour stands in for the market's point;
            // for example, N takes "StartMarket Market_Sector1_1" and the far point takes N's old
            // event, so a single click flies there, and 2.5 seconds covers the flight and the
            // shop's load.
            Run("click " + neighbour.name, "wait 2.5");
        }

        static void OpenMarket(string market = "Market_Sector1_1")
        {
            NewGame();
            FlyToMarket(market);
        }

        /// <summary>
        /// If no active object has this name, Find returns null and the call on it throws, so a
        /// missing cell fails the test at once.
        /// </summary>
        static InventoryCell Cell(string name) { return GameObject.Find(name).GetComponent<InventoryCell>(); }

        /// <summary>The names of the items shown in the cell.</summary>
        static string[] Items(string cell)
        {
            // GetComponentsInChildren also finds nested items, so an item dropped into the cell is
            // counted.
            return Cell(cell).GetComponentsInChildren<DraggableInventoryItemObject>().Select(i => i.Item.ItemName).ToArray();
        }

        static string[] MarketStock()
        {
            // Range(1, 8) yields MarketCell1 to MarketCell8, and the sort by name makes
            // comparisons independent of which cell holds which item.
            return Enumerable.Range(1, 8).SelectMany(i => Items("MarketCell" + i)).OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// A tab counts as chosen when its child named Selected is active.
        /// </summary>
        static bool Selected(string tab) { return GameObject.Find(tab).transform.Find("Selected").gameObject.activeSelf; }

        static int Money { get { return Profile.SaveGameData.PlayerMoney; } }

        /// <summary>
        /// IsValid is true only while the Shop scene is loaded, so closing and reopening can be
        /// checked.
        /// </summary>
        static bool ShopLoaded { get { return SceneManager.GetSceneByName("Shop").IsValid(); } }

        [Fact]
        public void MarketFillsFromItsFileThenFromItsSavedStock()
        {
            // The ship models lose their battle components before these start: opening logs no exception.
            int exceptions = 0;
            // Only LogType.Exception messages are counted, and the finally block detaches the hook
            // even if opening throws.
            Application.LogCallback hook = (message, stack, type) => exceptions += type == LogType.Exception ? 1 : 0;
            Application.logMessageReceived += hook;
            try { OpenMarket(); }
            finally { Application.logMessageReceived -= hook; }
            Assert.Equal(0, exceptions);
            string screen = Screen();
            // These are the new profile's values: 80 credits, 6 fuel and a market ship priced at
            // 60.
            Assert.Contains("[PlayerMoney] Cr 80", screen);
            Assert.Contains("[Fuel] FUEL 6", screen);
            Assert.Contains("[MarketShipPrice] Cr 60", screen);
            string[] stock = MarketStock();
            // the four required items and RandomItemsCount (1) of the random ones
            Assert.Equal(5, stock.Length);
            // The stock must contain all four required items, and with its length of 5 that leaves
            // exactly one random item.
            Assert.Subset(stock.ToHashSet(), new[] { "ItemModule_Accelerator", "ItemModule_Stealth", "ItemWeapon_Gun_lvl1", "ItemWeapon_Laser_lvl1" }.ToHashSet());

            // each market cell lists its item once
            Assert.Single(Cell("MarketCell1").Items);
            // Buying the gun and then reopening the shop through the star panel's Market button
            // makes the market load its saved stock, not its file.
            Run("drag MarketCell1/ItemWeapon_Gun_lvl1 CargoCell1", "click CloseShop", "wait 0.5", "click Market", "wait 1");
            // the stock left, and again RandomItemsCount of the random ones
            string[] again = MarketStock();
            Assert.Equal(5, again.Length);
            Assert.DoesNotContain("ItemWeapon_Gun_lvl1", again);
            // The 4 items left after the sale are all kept, and with the count of 5 one more
            // random item joins them.
            Assert.Subset(again.ToHashSet(), stock.Where(n => n != "ItemWeapon_Gun_lvl1").ToHashSet());
        }

        [Fact]
        public void BuyAndSellItems()
        {
            OpenMarket();
            Run("drag MarketCell1/ItemWeapon_Gun_lvl1 CargoCell1");
            // The gun costs 20: 80 minus 20 leaves 60.
            Assert.Equal(60, Money);
            Assert.Equal(new[] { "ItemWeapon_Gun_lvl1" }, Items("CargoCell1"));

            // A click buys the item into the next free cargo cell, here CargoCell2 because
            // CargoCell1 is taken, for 30.
            Run("click MarketCell2/ItemWeapon_Laser_lvl1");
            Assert.Equal(30, Money);
            Assert.Equal(new[] { "ItemWeapon_Laser_lvl1" }, Items("CargoCell2"));

            // dropped over the market panel (no cell) it goes back, though the money would just do
            Run("drag MarketCell3/ItemModule_Stealth MarketPanel");
            Assert.Equal(30, Money);
            Assert.Equal(new[] { "ItemModule_Stealth" }, Items("MarketCell3"));

            // leaving exactly no money is allowed
            Run("drag MarketCell3/ItemModule_Stealth CargoCell3");
            // 30 credits minus the stealth's 30 leaves 0, which is still accepted.
            Assert.Equal(0, Money);
            Assert.Equal(new[] { "ItemModule_Stealth" }, Items("CargoCell3"));

            // not enough money: the item stays in the market
            Run("click MarketCell4/ItemModule_Accelerator", "drag MarketCell4/ItemModule_Accelerator CargoCell4",
                "drag MarketCell4/ItemModule_Accelerator CargoCell3/ItemModule_Stealth");
            // None of the three tries (a click, a drag to an empty cell, a drag onto an occupied
            // cell) buys the item with 0 credits.
            Assert.Equal(0, Money);
            Assert.Equal(new[] { "ItemModule_Accelerator" }, Items("MarketCell4"));

            // OverlayPanel is the sell zone, and the gun bought for 20 sells for 10.
            Run("drag CargoCell1/ItemWeapon_Gun_lvl1 OverlayPanel", "wait 0.5");
            Assert.Equal(10, Money);
            Assert.Empty(Items("CargoCell1"));

            // the sell zone shown again while its fade-out still runs stays shown
            UIFader overlay = InventoryManager.Instance.OverlayPanel;
            // The fade-out is cut short by a fade-in 0.1 seconds later, and half a second after
            // that the panel must still be active at full alpha.
            overlay.FadeOut();
            Run("wait 0.1");
            overlay.FadeIn();
            Run("wait 0.5");
            Assert.True(overlay.gameObject.activeSelf);
            Assert.Equal(1f, overlay.uiElement.alpha);
            // Fading out again returns the zone to hidden before the right-click steps.
            overlay.FadeOut();
            Run("wait 0.5");

            // A right-click asks for confirmation, and Cancel closes the dialog and sells nothing.
            Run("rclick CargoCell2/ItemWeapon_Laser_lvl1", "click Cancel");
            Assert.DoesNotContain("<Agree>", Screen());
            Assert.Equal(10, Money);

            Run("rclick CargoCell2/ItemWeapon_Laser_lvl1");
            Assert.Contains("<Agree> Agree", Screen());
            Run("click Agree", "wait 0.2");
            // The laser bought for 30 sells for 15: 10 plus 15 gives 25.
            Assert.Equal(25, Money);
            Assert.Empty(Items("CargoCell2"));
            Assert.DoesNotContain("<Agree>", Screen());
        }

        [Fact]
        public void FitWeaponsAndModulesOnTheShownShip()
        {
            OpenMarket();
            // The reference is held so the asserts can read its weapon and module arrays after
            // each slot change.
            ShipData mothership = InventoryManager.Instance.MotherShip;
            Run("drag MarketCell1/ItemWeapon_Gun_lvl1 CargoCell1", "drag MarketCell3/ItemModule_Stealth CargoCell2");

            // A weapon dropped on an active module slot is refused and stays in cargo.
            Run("drag CargoCell1/ItemWeapon_Gun_lvl1 ActiveSlot1");
            Assert.Equal(new[] { "ItemWeapon_Gun_lvl1" }, Items("CargoCell1"));

            Run("drag CargoCell1/ItemWeapon_Gun_lvl1 WeaponSlot3", "drag CargoCell2/ItemModule_Stealth ActiveSlot1", "wait 0.1");
            // Slot names are one-based and the arrays zero-based: WeaponSlot3 maps to weapons[2]
            // and ActiveSlot1 to ActiveModules[0].
            Assert.Equal("Weapon_Gun_lvl1", mothership.weapons[2].WeaponName);
            Assert.Equal("Module_Stealth", mothership.ActiveModules[0].ModuleName);

            // the locked laser stays fitted
            Run("drag WeaponSlot2/ItemWeapon_Laser_lvl1 CargoCell3");
            // The laser in WeaponSlot2 is locked, so dragging it out leaves it fitted.
            Assert.Equal(new[] { "ItemWeapon_Laser_lvl1" }, Items("WeaponSlot2"));

            Run("drag WeaponSlot3/ItemWeapon_Gun_lvl1 CargoCell3", "wait 0.1");
            // An emptied weapon slot reads as an empty WeaponName.
            Assert.Equal("", mothership.weapons[2].WeaponName);

            Run("click ShipTab1", "wait 0.1");
            // Tab 0 is the mothership, so tab 1 selects index 1, which is Ships[0].
            Assert.Equal(1, InventoryManager.Instance.CurrentSelectedShipIndex);
            Assert.True(Selected("ShipTab1"));
            Assert.False(Selected("ShipTab0"));
            // The escort has no third weapon slot.
            Assert.False(GameObject.Find("WeaponSlot3") != null);
            Run("drag CargoCell3/ItemWeapon_Gun_lvl1 WeaponSlot2", "wait 0.1");
            // The gun fitted to the escort's WeaponSlot2 ends up in Ships[0].weapons[1].
            Assert.Equal("Weapon_Gun_lvl1", InventoryManager.Instance.Ships[0].weapons[1].WeaponName);
        }

        [Fact]
        public void MothershipOnlyModulesFitTheMothershipAlone()
        {
            OpenMarket("Market_Sector1_2");
            // the shipyard also sells modules no other sector 1 market has; Regeneration tells what its module restores
            Assert.Subset(MarketStock().ToHashSet(), new[] { "ItemModule_Regenerator", "ItemModule_WeaponReload", "ItemModule_ProtectFromDamage" }.ToHashSet());
            // Hovering over the item shows its description after a short wait.
            Run("hover MarketCell2/ItemModule_Regeneration", "wait 0.5");
            Assert.Contains("[Description] Restores the shield", Screen());
            Run("drag MarketCell2/ItemModule_Regeneration CargoCell1", "click ShipTab1", "wait 0.1");
            Run("drag CargoCell1/ItemModule_Regeneration ActiveSlot1");
            // With the escort on ShipTab1 shown, the Regeneration module is refused and stays in
            // cargo.
            Assert.Equal(new[] { "ItemModule_Regeneration" }, Items("CargoCell1"));

            Run("click ShipTab0", "wait 0.1", "drag CargoCell1/ItemModule_Regeneration ActiveSlot1", "wait 0.1");
            // On ShipTab0, the mothership, the same drag fits it in ActiveModules[0].
            Assert.Equal("Module_Regeneration", InventoryManager.Instance.MotherShip.ActiveModules[0].ModuleName);
        }

        [Fact]
        public void SellAnEscortAndBuyTheMarketShip()
        {
            OpenMarket();
            Run("click BuyShip");
            // Money stays at 80 even though it covers the price of 60, so the buy needs a free
            // escort place.
            Assert.Equal(80, Money);

            Run("click SellShip1", "click SellShipYes", "wait 0.2");
            // Selling the escort brings in 30 (80 to 110); its HP entry of 0 marks the empty
            // place, and its gun goes to cargo.
            Assert.Equal(110, Money);
            Assert.Equal(0, Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[0]);
            Assert.Null(InventoryManager.Instance.Ships[0]);
            Assert.Equal(new[] { "ItemWeapon_Gun_lvl1" }, Items("CargoCell1"));

            Run("click BuyShip", "wait 0.2");
            // 110 minus the price of 60 leaves 50; the new ship takes the freed place 0 with 120
            // HP, its tab (index 1) is selected, and the Buy button is gone.
            Assert.Equal(50, Money);
            Assert.Equal(120, Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[0]);
            Assert.Equal(1, InventoryManager.Instance.CurrentSelectedShipIndex);
            Assert.DoesNotContain("<BuyShip>", Screen());
        }

        [Fact]
        public void ASoldEscortsPanelAndSellButtonStayHiddenWhenTheShopOpensAgain()
        {
            OpenMarket();
            Run("click SellShip2", "click SellShipYes", "wait 0.2", "click ShipTab2");
            Assert.DoesNotContain("<SellShip2>", Screen());
            // Clicking the sold escort's tab leaves the mothership (index 0) selected.
            Assert.Equal(0, InventoryManager.Instance.CurrentSelectedShipIndex);

            Run("click CloseShop", "wait 0.5", "click Market", "wait 1");
            string screen = Screen();
            Assert.True(ShopLoaded);
            Assert.DoesNotContain("<ShipPanel2>", screen);
            Assert.DoesNotContain("<SellShip2>", screen);
            Assert.Contains("<SellShip1>", screen);
            // The sold place keeps HP 0 in the save, which is what keeps its panel and button
            // hidden after reopening.
            Assert.Equal(0, Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[1]);
        }

        [Fact]
        public void RepairCrewAndFuel()
        {
            NewGame();
            var ships = Profile.SaveGameData.PlayerShipsData;
            // Damage and a crew shortage are set before the flight, so the shop opens with
            // something to repair.
            ships.ActiveShipsData.MotherShipHP = 560;
            ships.ActiveShipsData.ShipsCrew[1] = 19;
            FlyToMarket();

            Run("click AddHp", "click AddHp");
            // Two clicks raise HP from 560 to its cap of 600 for 6 credits (80 to 74), and a third
            // click at full HP costs nothing.
            Assert.Equal(600, ships.ActiveShipsData.MotherShipHP);
            Assert.Equal(74, Money);
            Run("click AddHp");
            Assert.Equal(74, Money);

            Run("click ShipTab2", "click AddCrew");
            // ShipTab2 is Ships[1], so its crew is ShipsCrew[1]; one click adds 5 (19 to 24) for 3
            // credits.
            Assert.Equal(24, ships.ActiveShipsData.ShipsCrew[1]);
            Assert.Equal(71, Money);

            Run("click AddFuel");
            Assert.Equal(7, Profile.SaveGameData.Fuel);
            // One unit of fuel (6 to 7) costs 8 credits, taking 71 to 63.
            Assert.Equal(63, Money);
            Assert.Contains("[Fuel] FUEL 7", Screen());
        }

        [Fact]
        public void UpgradeLevelsBoughtAndRefunded()
        {
            OpenMarket();
            Run("click Upgrades", "wait 0.1", "click Upgrade_engine", "wait 0.1");
            Assert.Equal(3, Profile.SaveGameData.Upgrades.EngineLevel);
            // Level 2 to 3 costs 60 (80 to 20), and a right-click refunds the whole 60.
            Assert.Equal(20, Money);
            Run("rclick Upgrade_engine", "wait 0.1");
            Assert.Equal(2, Profile.SaveGameData.Upgrades.EngineLevel);
            Assert.Equal(80, Money);

            // a system goes up to level 8, as far as the generator feeds a slot
            Profile.SaveGameData.PlayerMoney = 10000;
            // Seven clicks from level 2 would reach 9, but the level stops at 8, so the last click
            // is refused.
            for (int i = 0; i < 7; i++) Run("click Upgrade_engine", "wait 0.1");
            Assert.Equal(8, Profile.SaveGameData.Upgrades.EngineLevel);

            Run("click Upgrade_health", "wait 0.1");
            // The health upgrade raises both the mothership's maximum HP and its current HP, to
            // 700.
            Assert.Equal(700, Profile.SaveGameData.PlayerShipsData.MotherShip.HP);
            Assert.Equal(700, Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP);

            // an escort's health: 10 + ShipLevel (5) * 5
            Run("click ShipTab2", "wait 0.1", "click EscortUpgrade_health", "wait 0.1");
            // ShipsHpLevel is indexed like Ships, so escort tab 2 is index 1 in both.
            Assert.Equal(1, Profile.SaveGameData.Upgrades.ShipsHpLevel[1]);
            Assert.Equal(235, Profile.SaveGameData.PlayerShipsData.Ships[1].HP);
        }

        [Fact]
        public void CloseSavesAndOpenCargoShowsTheSameFleet()
        {
            OpenMarket();
            Run("drag MarketCell1/ItemWeapon_Gun_lvl1 CargoCell1", "click ShipTab1", "click ShipName1");
            // Clicking ShipName1 lets the typed text rename Ships[0], and CloseShop saves
            // everything changed so far.
            Run("type Swift", "click ShipTab0", "click Upgrades", "wait 0.1", "click Upgrade_engine", "click CloseShop", "wait 0.5");
            Assert.False(ShopLoaded);

            var save = Profile.SaveGameData;
            Assert.Equal("ItemWeapon_Gun_lvl1", save.PlayerInventory.Cargo.Single().Name);
            Assert.Equal("Swift", save.PlayerShipsData.Ships[0].ShipName);
            Assert.Equal("Market_Sector1_1", save.SavedMarkets.Single().MarketName);
            Assert.True(File.Exists(Path.Combine(Application.dataPath, "SaveGame.json")));
            string w2 = File.ReadAllText(Path.Combine(Application.persistentDataPath, "SavedGames", "w2.json"));
            Assert.Contains("\"MarketName\":\"Market_Sector1_1\"", w2);

            // The Cargo button opens the same Shop scene without market cells, showing the saved
            // cargo, the new name, and the engine's next level now priced at 80.
            Run("click Cargo", "wait 0.5");
            string screen = Screen();
            Assert.True(ShopLoaded);
            Assert.Null(GameObject.Find("MarketCell1"));
            Assert.Equal(new[] { "ItemWeapon_Gun_lvl1" }, Items("CargoCell1"));
            Assert.Contains("[Text] Swift", screen);
            Assert.Contains("<Upgrade_engine> Cr 80", screen);
        }

        [Fact]
        public void ClosingAMarketSeenBeforeStillNotesTheJumpBeacon()
        {
            OpenMarket("Market_Sector1_2");
            Run("click CloseShop", "wait 0.5", "click Market", "wait 1");
            // The cell is searched for because the beacon's place among the eight cells is not
            // fixed.
            string cell = Enumerable.Range(1, 8).Select(i => "MarketCell" + i).First(c => Items(c).Contains("ItemModule_JumpBeacon"));
            Run("drag " + cell + "/ItemModule_JumpBeacon PassiveSlot2", "click CloseShop", "wait 0.5");
            Assert.False(ShopLoaded);
            // Closing the shop sets the jumpBeacon preference to 1 even on a market seen before;
            // PassiveSlot2 maps to PassiveModules[1].
            Assert.Equal(1, PlayerPrefs.GetInt("jumpBeacon"));
            Assert.Equal("Module_JumpBeacon", Profile.SaveGameData.PlayerShipsData.MotherShip.PassiveModules[1].ModuleName);
        }

        [Fact]
        public void CrowdedCargoKeepsEightAndResumesTime()
        {
            NewGame();
            var cargo = Profile.SaveGameData.PlayerInventory.Cargo;
            // Ten items alternate gun and stealth, five of each, which is more than the eight
            // places cargo keeps.
            for (int i = 0; i < 10; i++) cargo.Add(new PlayerInventoryItem(i % 2 == 0 ? "ItemWeapon_Gun_lvl1" : "ItemModule_Stealth", 1));
            Run("click Cargo", "wait 0.5");
            // The crowded-cargo screen stops time while it is open.
            Assert.Equal(0f, Time.timeScale);

            // a click sends a kept item to the drop cells
            Run("click CargoPanel/CargoCell1/ItemModule_Stealth", "click DropPanel/DropCell1/ItemWeapon_Gun_lvl1", "click CloseCargo", "wait 0.2");
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(GameObject.Find("CrowdedCargoCanvas(Clone)"));
            Assert.Equal(8, Profile.SaveGameData.PlayerInventory.Cargo.Count);
            // After closing, 8 of the 10 are kept, 4 of them guns, so one gun and one stealth were
            // left behind.
            Assert.Equal(4, Profile.SaveGameData.PlayerInventory.Cargo.Count(c => c.Name == "ItemWeapon_Gun_lvl1"));

            // crowded over an open market: its cells have no price label, and nothing throws
            Run("click CloseShop", "wait 0.5");
            FlyToMarket();
            // Two more items make 10 again while the market is open, so the crowded screen must
            // appear over it.
            for (int i = 0; i < 2; i++) Profile.SaveGameData.PlayerInventory.Cargo.Add(new PlayerInventoryItem("ItemModule_Stealth", 1));
            int exceptions = 0;
            Application.LogCallback hook = (message, stack, type) => exceptions += type == LogType.Exception ? 1 : 0;
            Application.logMessageReceived += hook;
            // The half-second wait lets the crowded screen build over the market while exceptions
            // are counted.
            try { Run("wait 0.5"); }
            finally { Application.logMessageReceived -= hook; }
            Assert.NotNull(GameObject.Find("CrowdedCargoCanvas(Clone)"));
            Assert.Equal(0, exceptions);
        }
    }
}
