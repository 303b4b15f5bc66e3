using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// The Shop scene (build index 4, loaded additively over GeneralMap): InventoryManager on its
/// canvas with the cargo, ship and market cells, the ship panels and tabs, the upgrades panel and
/// the sell panels; the inventory item prefab and the CrowdedCargoCanvas prefab.
/// </summary>
public static class ShopScene
{
    public const string ItemPrefab = "Inventory/InventoryItem";
    public const string CrowdedItemPrefab = "Inventory/CrowdedInventoryItem";
    public const string CrowdedCargoCanvas = "CrowdedCargoCanvas";

    /// <summary>Escort slots beside the mothership; weapon, active and passive slots of the shown ship.</summary>
    const int Escorts = 2, WeaponSlots = 4, ActiveSlots = 3, PassiveSlots = 3, MarketCells = 8, UpgradeLevels = 8;

    public static void Register()
    {
        SceneManager.Register("Shop", 4, BuildShop);
        Resources.RegisterPrefab(ItemPrefab, root => BuildItem(root, false));
        Resources.RegisterPrefab(CrowdedItemPrefab, root => BuildItem(root, true));
        Resources.RegisterPrefab(CrowdedCargoCanvas, BuildCrowdedCargo);
        // The ship model the panels show (MapBuilder.BuildShipForInventory); the battle's full
        // template, registered after this one, replaces it.
        if (!Resources.IsRegistered("Ships/ShipTemplate")) Resources.RegisterPrefab("Ships/ShipTemplate", BuildShipModel);
    }

    static void BuildShipModel(GameObject root)
    {
        var bridge = root.AddComponent<SpaceshipBridge_Base>();
        bridge.Graphics = Make("Graphics", root.transform);
        bridge.Graphics.AddComponent<SpriteRenderer>();
    }

    static AudioClip Clip(string name) { return Resources.Load<AudioClip>(name); }

    static Animator Animator(string name, Transform parent)
    {
        var animator = Add<Animator>(name, parent, true);
        // The animator's controller is loaded under the object's own name, so "NoMoney" loads the
        // "NoMoney" controller.
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(name);
        return animator;
    }

    static void Trigger(GameObject go, EventTriggerType type, UnityEngine.Events.UnityAction action)
    {
        var trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = type };
        // The event data is dropped because the action takes no argument.
        entry.callback.AddListener(_ => action());
        trigger.triggers.Add(entry);
    }

    /// <summary>A cell with an Image and a "BackgroundCost" child holding its sell price Text.</summary>
    static T Cell<T>(string name, Transform parent, CellType type, ItemType itemType, int number) where T : InventoryCell
    {
        var go = Make(name, parent, true);
        go.AddComponent<Image>();
        var cell = go.AddComponent<T>();
        cell.type = type;
        cell.ItemType = itemType;
        cell.Number = number;
        var cost = Make("BackgroundCost", go.transform, true);
        Label("CostText", cost.transform);
        return cell;
    }

    static void BuildShop()
    {
        var camera = Add<Camera>("InventoryCamera");
        camera.orthographic = true;

        var canvas = Canvas("InventoryCanvas");
        canvas.worldCamera = camera;
        // The canvas stays inactive until the last line of BuildShop. InventoryManager's Awake and
        // OnEnable then run only after every field below is set.
        canvas.gameObject.SetActive(false);
        var manager = canvas.gameObject.AddComponent<InventoryManager>();
        var root = canvas.transform;

        // The drop zone for selling: shown while an item is dragged in a market.
        var overlay = Make("OverlayPanel", root, true);
        overlay.AddComponent<Image>();
        var fader = overlay.AddComponent<UIFader>();
        fader.uiElement = overlay.AddComponent<CanvasGroup>();
        manager.OverlayPanel = fader;

        // Cargo: 8 cells whose grandparent is the CargoPanel.
        var cargoPanel = Make("CargoPanel", root, true);
        var cargoGrid = Make("CargoCells", cargoPanel.transform, true);
        var cargoCells = new InventoryCell[GameConstants.MaxPlayerCargo];
        for (int i = 0; i < cargoCells.Length; i++)
            cargoCells[i] = Cell<InventoryCell>("CargoCell" + (i + 1), cargoGrid.transform, CellType.main, ItemType.none, i);
        manager.m_CargoInventoryCells = cargoCells;

        // The shown ship's slots: weapons, then active modules, then passive modules.
        var shipPanel = Make("ShipSlotsPanel", root, true);
        var shipCells = new List<InventoryCell>();
        for (int i = 0; i < WeaponSlots; i++)
            shipCells.Add(Cell<InventoryShipCell>("WeaponSlot" + (i + 1), shipPanel.transform, CellType.ship, ItemType.weapon, i));
        for (int i = 0; i < ActiveSlots; i++)
            shipCells.Add(Cell<InventoryModulCell>("ActiveSlot" + (i + 1), shipPanel.transform, CellType.ship, ItemType.activeModule, i));
        for (int i = 0; i < PassiveSlots; i++)
            shipCells.Add(Cell<InventoryModulCell>("PassiveSlot" + (i + 1), shipPanel.transform, CellType.ship, ItemType.passiveModule, i));
        // The cells form one array in fixed order: weapons at 0-3, active modules at 4-6, passive
        // modules at 7-9. Number restarts at 0 for each kind, so index 5 is ActiveSlot2 with
        // Number 1.
        manager.m_ShipsInventoryCells = shipCells.ToArray();

        // The market: its cells and the ship for sale.
        var marketPanel = Make("MarketPanel", root, true);
        var marketCells = new List<InventoryCell>();
        for (int i = 0; i < MarketCells; i++)
        {
            var cell = Cell<InventoryMarketCell>("MarketCell" + (i + 1), marketPanel.transform, CellType.market, ItemType.none, i);
            // Market cells also get a price text and a no-money animator, beyond the cost child
            // every cell has.
            Set(cell, "m_CostText", Label("Price", cell.transform));
            Set(cell, "m_NoMoneyAnimator", Animator("NoMoney", cell.transform));
            marketCells.Add(cell);
        }
        var marketShip = Make("MarketShip", marketPanel.transform, true).AddComponent<InventoryMarketShip>();
        // Label names drop the "m_" prefix, so "m_Price" gives "MarketShipPrice".
        foreach (string field in new[] { "m_Calss", "m_Race", "m_Shield", "m_HP", "m_Crew", "m_Weapons", "m_Evasion", "m_SheepSpeed", "m_SpecialModules", "m_PassiveModules", "m_Price" })
            Set(marketShip, field, Label("MarketShip" + field.Substring(2), marketShip.transform));
        Set(marketShip, "m_NoMoneyAnimator", Animator("MarketShipNoMoney", marketShip.transform));
        Set(marketShip, "m_ShipTransform", Make("MarketShipModel", marketShip.transform, true).transform);
        var buyShip = Button("BuyShip", marketShip.transform, "Buy ship", manager.BuyShip);
        Label("News", marketPanel.transform).gameObject.AddComponent<ScrollingText>();

        // The fleet: name inputs, ship panels and tabs.
        var fleet = Make("FleetPanel", root, true);
        // Index 0 is the mothership, and 1 and 2 are the escorts.
        var names = new InputField[1 + Escorts];
        var panels = new InventoryShipUI[1 + Escorts];
        // An escort's sell button is on its panel, hidden with it once the escort is sold; like
        // the market, it is for the shop only.
        var shopOnly = new List<GameObject> { marketPanel };
        for (int id = 0; id <= Escorts; id++)
        {
            var input = Add<InputField>("ShipName" + id, fleet.transform, true);
            input.textComponent = Label("Text", input.transform);
            names[id] = input;

            var panelGo = Make("ShipPanel" + id, fleet.transform, true);
            // Only escort panels get an Image and a click that switches the shown ship.
            if (id > 0) panelGo.AddComponent<Image>();
            var panel = panelGo.AddComponent<InventoryShipUI>();
            // index is a fresh copy per pass, and the lambdas below capture it. id is one variable
            // shared by the whole loop and would read 3 by the time any button is clicked.
            int index = id;
            if (id > 0)
            {
                panelGo.AddComponent<Button>().onClick.AddListener(() => manager.ChangeCharacter(index));
            }
            Set(panel, "m_ID", id);
            Set(panel, "m_ClassText", Label("Class" + id, panelGo.transform));
            Set(panel, "m_HPText", Label("HP" + id, panelGo.transform));
            Set(panel, "m_HPSlider", Add<Slider>("HPBar" + id, panelGo.transform, true));
            Set(panel, "m_CrewText", Label("Crew" + id, panelGo.transform));
            Set(panel, "m_CrewSlider", Add<Slider>("CrewBar" + id, panelGo.transform, true));
            Set(panel, "m_Cost", Label("SellPrice" + id, panelGo.transform));
            Set(panel, "m_ShieldText", Label("Shield" + id, panelGo.transform));
            Set(panel, "m_SpeedText", Label("Speed" + id, panelGo.transform));
            Set(panel, "m_EvasionText", Label("Evasion" + id, panelGo.transform));
            Set(panel, "m_ShipTransform", Make("ShipModel" + id, panelGo.transform, true).transform);
            // Panels number escorts from 1, but SellPlayerShip takes an escort index from 0, so
            // panel 1 sells escort 0.
            if (id > 0) shopOnly.Add(Button("SellShip" + id, panelGo.transform, "Sell escort " + id, () => manager.SellPlayerShip(index - 1)).gameObject);
            panels[id] = panel;

            var tab = Button("ShipTab" + id, fleet.transform);
            var shipButton = tab.gameObject.AddComponent<ShipButton>();
            Set(shipButton, "m_characterIndex", id);
            var selected = Make("Selected", tab.transform, true);
            // The tab's label and its Selected child are both the tab's selection objects.
            Set(shipButton, "m_SelectionObjects", new[] { Label("TabName", tab.transform, id == 0 ? "Mothership" : "Escort " + id).gameObject, selected });
            Set(shipButton, "m_DisabledColor", Color.gray);
            tab.onClick.AddListener(shipButton.SetShip);
            // Entering the tab with the pointer, as when dragging an item over it, also switches
            // the ship.
            Trigger(tab.gameObject, EventTriggerType.PointerEnter, shipButton.SetShipOnDrag);
        }

        // Repairs, crew and fuel.
        var services = Make("ServicesPanel", root, true);
        shopOnly.Add(services);
        Button("AddFuel", services.transform, "Fuel", manager.AddFuel);
        Button("AddHp", services.transform, "Repair", manager.AddHp);
        Button("AddCrew", services.transform, "Crew", manager.AddCrew);

        var sellShip = Make("SellShipPanel", root, true);
        var checkbox = sellShip.AddComponent<InventorySellCheckbox>();
        Label("SellShipText", sellShip.transform, "Sell this ship?");
        Button("SellShipYes", sellShip.transform, "Yes", () => checkbox.SaySell(true));
        Button("SellShipNo", sellShip.transform, "No", () => checkbox.SaySell(false));

        var sellItem = Make("SellItemPanel", root, true);
        var sellItemPanel = sellItem.AddComponent<SellItemPanel>();
        Label("SellItemText", sellItem.transform, "Sell this item?");
        Set(sellItemPanel, "_agree", Button("Agree", sellItem.transform, "Agree"));
        Set(sellItemPanel, "_cancell", Button("Cancel", sellItem.transform, "Cancel"));

        var money = Label("PlayerMoney", root);
        var fuel = Label("Fuel", root);
        // Closing the shop saves the inventory data.
        var close = Button("CloseShop", root, "Close", manager.SaveInventoryData);

        // Upgrades: opened by the upgrade button.
        var upgrades = BuildUpgrades(root);
        var upgradeButton = Button("Upgrades", root, "Upgrades", () => upgrades.gameObject.SetActive(true));

        var character = Make("CharacterWindow", root, true).AddComponent<InventoryCharacterWindow>();
        Set(character, "m_CharacterAvatarPanel", character.transform);
        Set(character, "m_NameCurrentCharacter", Label("CurrentCharacter", character.transform));

        var accelerators = Make("AcceleratorModuleTable", root, true).AddComponent<AcceleratorModuleTable>();
        // One entry: Module_Accelerator at 10 percent.
        accelerators.Modules.Add(new AcceleratorModuleTable.AcceleratorModule { ModuleName = "Module_Accelerator", Percent = 10 });

        var audio = Add<AudioSource>("ShopAudio", root);
        var additional = Add<AudioSource>("ShopAudioHighlight", root);

        Set(manager, "m_Item", Resources.Load<GameObject>(ItemPrefab));
        Set(manager, "m_MarketInventoryCells", marketCells);
        Set(manager, "m_ShipNames", names);
        Set(manager, "m_ShipsUI", panels);
        Set(manager, "m_MarketShipUI", marketShip);
        Set(manager, "m_PlayerMoney", money);
        Set(manager, "m_FuelText", fuel);
        Set(manager, "m_ShopOnlyObjects", shopOnly.ToArray());
        Set(manager, "m_UpgradeButton", upgradeButton);
        Set(manager, "m_SellPanel", checkbox);
        Set(manager, "m_AllShipsAreFull", Animator("AllShipsAreFull", root));
        manager.m_NoMoneyAnimator = Animator("NoMoney", root);
        Set(manager, "_audioSource", audio);
        Set(manager, "_additionalSource", additional);
        // Tracks in this order: deal, refuse, repair, fuel.
        Set(manager, "_tracks", new List<AudioClip> { Clip("ShopDeal"), Clip("ShopRefuse"), Clip("ShopRepair"), Clip("ShopFuel") });

        canvas.gameObject.SetActive(true);
    }

    static ShopUpgradesPanel BuildUpgrades(Transform root)
    {
        var go = Make("UpgradesPanel", root, true);
        go.SetActive(false);
        var panel = go.AddComponent<ShopUpgradesPanel>();
        var mother = Make("MothershipUpgrades", go.transform, true);
        var escorts = Make("EscortUpgrades", go.transform, true);
        foreach (var type in new[] { PlayerUpgradeType.generator, PlayerUpgradeType.shield, PlayerUpgradeType.engine, PlayerUpgradeType.sensor, PlayerUpgradeType.weapon, PlayerUpgradeType.health })
            UpgradeButton("Upgrade_" + type, mother.transform, type, 0);
        var shipButtons = new List<PlayerUpgradeButton>();
        foreach (var type in new[] { PlayerUpgradeType.shield, PlayerUpgradeType.engine, PlayerUpgradeType.sensor, PlayerUpgradeType.health })
            shipButtons.Add(UpgradeButton("EscortUpgrade_" + type, escorts.transform, type, 1));
        Set(panel, "m_MotherShipPanel", mother);
        Set(panel, "m_ShipsPanel", escorts);
        Set(panel, "m_ShipsButtons", shipButtons.ToArray());
        return panel;
    }

    static PlayerUpgradeButton UpgradeButton(string name, Transform parent, PlayerUpgradeType type, int id)
    {
        var go = Make(name, parent, true);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        go.AddComponent<AudioSource>();
        var button = go.AddComponent<PlayerUpgradeButton>();
        button.m_UpgradeType = type;
        Set(button, "m_ID", id);
        // Prices start from the level a new game has (engine, sensor, shield, weapon: 2).
        bool fromTwo = id == 0 && type != PlayerUpgradeType.generator && type != PlayerUpgradeType.health;
        Set(button, "m_StartPriceAtLevel", fromTwo ? 2 : 0);
        var frame = Make("Frame", go.transform, true);
        frame.SetActive(false);
        Set(button, "m_FrameObject", frame);
        Set(button, "m_PriceText", Label(name + "Price", go.transform));
        Set(button, "m_PriceImage", Add<Image>("PriceImage", go.transform, true));
        Set(button, "m_MaxColor", Color.red);
        Set(button, "m_BaseColor", Color.white);
        var indicator = Make("Indicator", go.transform, true);
        var tooltips = new List<Transform>();
        var tooltip = Make("LevelsTooltip", go.transform, true);
        for (int level = 1; level <= UpgradeLevels; level++)
        {
            var mark = Make("Level" + level, indicator.transform, true);
            Make("Active", mark.transform, true);
            Make("Approval", mark.transform, true);
            // Tooltips go from the top level down: the last one is level 1.
            var tip = Make("Tooltip" + (UpgradeLevels + 1 - level), tooltip.transform, true);
            Make("BluePanel", tip.transform, true);
            Make("StatusPurchased", tip.transform, true);
            Label("Price", tip.transform);
            Label("Effects", tip.transform);
            tooltips.Add(tip.transform);
        }
        Set(button, "m_Indicator", indicator.transform);
        Set(button, "m_TooltipsGraphics", tooltips);
        Set(button, "m_NoMoneyAnimator", Animator("UpgradeNoMoney", go.transform));
        // Clips in this order: buy, refund, refuse, highlight.
        Set(button, "_clips", new List<AudioClip> { Clip("UpgradeBuy"), Clip("UpgradeRefund"), Clip("UpgradeRefuse"), Clip("ButtonsHighlight") });
        Trigger(go, EventTriggerType.Select, button.OnSelect);
        Trigger(go, EventTriggerType.Deselect, button.OnDeselect);
        return button;
    }

    /// <summary>
    /// The item prefab: Image, the draggable component (crowded: the cargo window's one), counter
    /// and name texts, selection frame, lock, and a tooltip with TooltipUI and TooltipSettings.
    /// </summary>
    static void BuildItem(GameObject root, bool crowded)
    {
        root.AddComponent<RectTransform>();
        root.AddComponent<Image>();
        var source = root.AddComponent<AudioSource>();
        // The crowded prefab differs only in using DraggableCrowdedInventoryItemObject.
        DraggableInventoryItemObject item = crowded ? root.AddComponent<DraggableCrowdedInventoryItemObject>() : root.AddComponent<DraggableInventoryItemObject>();
        Set(item, "m_CounterText", Label("Count", root.transform));
        Set(item, "m_NameText", Label("Name", root.transform));
        Set(item, "m_SelectionFrame", Make("SelectionFrame", root.transform, true));
        var lockObject = Make("Lock", root.transform, true);
        lockObject.SetActive(false);
        Set(item, "m_LockObject", lockObject);
        Set(item, "_audioSource", source);
        // Clips in this order: deal, refuse, status, click, highlight.
        Set(item, "_audio", new List<AudioClip> { Clip("ItemDeal"), Clip("ItemRefuse"), Clip("ItemStatus"), Clip("ItemClick"), Clip("ButtonsHighlight") });

        var tooltipGo = Make("ItemTooltip", root.transform, true);
        var tooltip = tooltipGo.AddComponent<TooltipUI>();
        var panel = Make("TooltipPanel", tooltipGo.transform, true);
        var settings = panel.AddComponent<TooltipSettings>();
        Set(settings, "nameText", Label("TooltipName", panel.transform));
        var weapon = Make("WeaponStats", panel.transform, true);
        Set(settings, "weaponParent", weapon);
        Set(settings, "shieldDamageText", Label("ShieldDamage", weapon.transform));
        Set(settings, "hullDamageText", Label("HullDamage", weapon.transform));
        var damage = Label("Damage", weapon.transform);
        // The single damage line starts hidden, while shield, hull and crew damage have their own
        // texts.
        damage.gameObject.SetActive(false);
        Set(settings, "damageText", damage);
        Set(settings, "crewDamageText", Label("CrewDamage", weapon.transform));
        Set(settings, "cooldownText", Label("Cooldown", weapon.transform));
        Set(settings, "description", Label("Description", panel.transform));
        Set(settings, "lockDescription", Label("LockDescription", panel.transform, "Locked").gameObject);
        Set(tooltip, "m_Settings", settings);
        item.Tooltip = tooltip;
    }

    /// <summary>The crowded cargo window: CrowdedCargoUI with its cell template, panels and close button.</summary>
    static void BuildCrowdedCargo(GameObject root)
    {
        root.AddComponent<RectTransform>();
        root.AddComponent<Canvas>();
        root.AddComponent<CanvasGroup>();
        var ui = root.AddComponent<CrowdedCargoUI>();
        var template = Make("CellTemplate", root.transform, true);
        template.AddComponent<Image>();
        var cell = template.AddComponent<InventoryCell>();
        // The cargo window's items come from the crowded item prefab, not the shop's.
        Set(ui, "m_Item", Resources.Load<GameObject>(CrowdedItemPrefab));
        Set(ui, "m_Cell", cell);
        Set(ui, "m_CargoPanel", Make("CargoPanel", root.transform, true).transform);
        Set(ui, "m_DropPanel", Make("DropPanel", root.transform, true).transform);
        Set(ui, "m_CloseButton", Button("CloseCargo", root.transform, "Close"));
    }
}
