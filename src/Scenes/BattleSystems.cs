/*
 * Builds the battle's systems UI in code under one SystemsCanvas: weapon buttons for three ships
 * with four slots each, four energy buttons with their overheat views, module buttons (three for
 * ship 0, one for each other ship) and the jump drive panel. Next to the canvas it creates
 * ModulesIcons, with one icon name for each entry of ModuleNames. Each builder first makes the
 * child objects, then hands them to the controlling component through Set by field name, using the
 * helpers imported from BattleScenes.
 */
using UnityEngine;
using UnityEngine.UI;
using static BattleScenes;

/// <summary>
/// The battle's systems panels in MapTemplate: the weapon buttons of each ship, the energy panel,
/// the module buttons and icons, and the jump drive panel.
/// </summary>
public static class BattleSystems
{
    /// <summary>
    /// Each name becomes a MouduleIconItem whose icon name is "Icon_" plus the module name, so
    /// Module_Stealth gives Icon_Module_Stealth. A new module needs an entry here and an icon under
    /// that name.
    /// </summary>
    static readonly string[] ModuleNames =
    {
        "Module_Stealth", "Module_Regeneration", "Module_Regenerator", "Module_BlockLauncher",
        "Module_PhotonLauncher", "Module_ShieldChanger", "Module_Boarding", "Module_EnergyBattery",
        "Module_WeaponReload", "Module_JumpBeacon", "Module_ChargeModules", "Module_Accelerator",
        "Module_ProtectFromDamage"
    };

    /// <summary>Built before the battle's controllers, so the panels' Start (FreeEnergyText's
    /// subscription) runs before PlayerGenerator's first values.</summary>
    public static void Build()
    {
        // ModulesIcons sits on its own object outside SystemsCanvas, and its Icons list keeps the
        // order of ModuleNames.
        var icons = new GameObject("ModulesIcons").AddComponent<ModulesIcons>();
        foreach (string module in ModuleNames)
            icons.Icons.Add(new MouduleIconItem { ModuleName = module, ModuleIcon = "Icon_" + module });

        // The four panels are built under this one canvas in this order.
        var canvas = Canvas("SystemsCanvas");
        BuildWeapons(canvas.transform);
        BuildEnergy(canvas.transform);
        BuildModules(canvas.transform);
        BuildJumpEngine(canvas.transform);
    }

    /// <summary>Button_Weapon_ship_slot for ships 0..2 and slots 0..3.</summary>
    static void BuildWeapons(Transform canvas)
    {
        // Ships 0 to 2 with slots 0 to 3 give twelve buttons named Button_Weapon_ship_slot; for
        // example, Button_Weapon_1_3 is ship 1, slot 3.
        for (int ship = 0; ship < 3; ship++)
        {
            var panel = Ui("WeaponsPanel_" + ship, canvas);
            for (int slot = 0; slot < 4; slot++)
            {
                var button = Btn("Button_Weapon_" + ship + "_" + slot, panel.transform);
                button.gameObject.AddComponent<Animator>();
                var graphics = Ui("WeaponGraphics", button.transform).AddComponent<Image>();
                // The weapon graphic starts with the AlphaSquare sprite.
                graphics.sprite = Resources.Load<Sprite>("AlphaSquare");
                var text = Label("WeaponState_" + ship + "_" + slot, button.transform);
                var reload = Bar("ReloadSlider", button.transform);
                var frame = Ui("SelectedFrame", button.transform);
                frame.AddComponent<Image>();
                var hotkey = Label("Hotkey_" + ship + "_" + slot, button.transform);

                var weapon = button.gameObject.AddComponent<Button_Weapon>();
                Set(weapon, "m_ShipID", ship);
                // m_ID holds the slot and is set directly, while the ship goes in through Set as
                // m_ShipID, so each button carries both its ship and its slot.
                weapon.m_ID = slot;
                Set(weapon, "m_Event", UIEvents.SelectWeapon);
                Set(weapon, "m_Graphics", graphics);
                Set(weapon, "m_HotkeyText", hotkey);
                Set(weapon, "m_SelectedFrame", frame);
                Set(weapon, "m_Text", text);
                // The state label's two captions: OFF as the ready text and ON as the active text.
                Set(weapon, "m_ReadyText", "OFF");
                Set(weapon, "m_ActiveText", "ON");
                Set(weapon, "m_ReloadSlider", reload);
            }
        }
    }

    /// <summary>Button_Energy_type for shield, engine, sensor and weapons, and FreeEnergyText.</summary>
    static void BuildEnergy(Transform canvas)
    {
        var panel = Ui("EnergyPanel", canvas);
        // This array is read as events[(int)type]. It picks the right event only while shield,
        // engine, sensor and weapon convert to 0, 1, 2 and 3, the order the loop lists them in.
        // Any other numbering picks the wrong event or runs past the array.
        var events = new[] { UIEvents.SelectShield, UIEvents.SelectEngine, UIEvents.SelectSensor, UIEvents.SelectWeapons };
        foreach (GeneratorType type in new[] { GeneratorType.shield, GeneratorType.engine, GeneratorType.sensor, GeneratorType.weapon })
        {
            var button = Btn("Button_Energy_" + type, panel.transform);
            var text = Label("Energy_" + type, button.transform);
            var slider = Bar("EnergySlider", button.transform);
            var fill = Ui("Fill", slider.transform);
            fill.AddComponent<Image>();
            // fillRect points the bare slider from Bar at the Fill image, so the slider's value is
            // drawn by resizing that image.
            slider.fillRect = (RectTransform)fill.transform;
            var frame = Ui("SelectedFrame", button.transform);
            frame.AddComponent<Image>();
            var possible = Ui("OverheatPossible_" + type, button.transform);
            possible.AddComponent<Image>();
            var overheat = Ui("Overheat_" + type, button.transform);
            // The overheat view starts hidden. EnergyOverheatUI gets the button's own image as
            // m_addImage, along with the generator type.
            overheat.SetActive(false);
            var overheatUi = overheat.AddComponent<EnergyOverheatUI>();
            Set(overheatUi, "m_Text", Label("OverheatTime_" + type, overheat.transform));
            Set(overheatUi, "m_addImage", button.image);
            Set(overheatUi, "m_type", type);

            var energy = button.gameObject.AddComponent<Button_Energy>();
            energy.m_Type = type;
            Set(energy, "m_Event", events[(int)type]);
            Set(energy, "m_SelectedFrame", frame);
            Set(energy, "m_Text", text);
            Set(energy, "m_ReloadSlider", slider);
            Set(energy, "m_OverheatObject", overheat);
            Set(energy, "m_OverheadPossibleObject", possible);
        }
        // FreeEnergyText goes on its own label in the same panel, after the four energy buttons.
        Label("FreeEnergyText", panel.transform).gameObject.AddComponent<FreeEnergyText>();
    }

    /// <summary>ModuleUIButton_ship_module for each ship's active module slots (3 on the
    /// mothership, 1 on an escort); the buttons with no module remove themselves.</summary>
    static void BuildModules(Transform canvas)
    {
        for (int ship = 0; ship < 3; ship++)
        {
            var panel = Ui("ModulesPanel_" + ship, canvas);
            // Ship 0 gets three module buttons and ships 1 and 2 get one each, five in all.
            int count = ship == 0 ? 3 : 1;
            for (int id = 0; id < count; id++)
            {
                var button = Btn("ModuleUIButton_" + ship + "_" + id, panel.transform);
                var graphics = Ui("ModuleGraphics", button.transform).AddComponent<Image>();
                var timer = Label("ModuleTimer_" + ship + "_" + id, button.transform);
                // The timer, charging, ready and empty views all start hidden, and ModuleUIButton
                // receives each of them below.
                timer.gameObject.SetActive(false);
                var charging = Ui("Charging", button.transform).AddComponent<Image>();
                charging.gameObject.SetActive(false);
                var ready = Ui("Ready", button.transform);
                ready.AddComponent<Image>();
                ready.SetActive(false);
                var empty = Ui("Empty", button.transform);
                empty.AddComponent<Image>();
                empty.SetActive(false);

                var module = button.gameObject.AddComponent<ModuleUIButton>();
                Set(module, "m_ShipID", ship);
                Set(module, "m_ModuleID", id);
                Set(module, "m_GraphicsImage", graphics);
                Set(module, "m_TimerText", timer);
                Set(module, "m_ChargingImage", charging);
                Set(module, "m_ReadyObject", ready);
                Set(module, "m_empty", empty);
                // m_BasePanel is the ship's whole ModulesPanel, not this button.
                Set(module, "m_BasePanel", (RectTransform)panel.transform);
                // A click calls ActivateModule on this button's own ModuleUIButton.
                button.onClick.AddListener(module.ActivateModule);
            }
        }
    }

    static void BuildJumpEngine(Transform canvas)
    {
        var panel = Ui("JumpEngineUI", canvas);
        var background = panel.AddComponent<Image>();
        var jump = panel.AddComponent<JumpEngineUI>();
        var button = Btn("Jump", panel.transform, "JUMP");
        button.onClick.AddListener(jump.Jump);
        // JumpCharge is a plain Image rather than a Slider and is passed as m_SliderImage; the
        // panel's own Image serves as m_Background.
        var slider = Ui("JumpCharge", panel.transform).AddComponent<Image>();
        Set(jump, "m_CapacityText", Label("JumpFuel", panel.transform));
        Set(jump, "m_JumpButton", button);
        Set(jump, "m_Background", background);
        Set(jump, "m_SliderImage", slider);
        Set(jump, "m_HeaderText", Label("JumpHeader", panel.transform, "JUMP DRIVE"));
        Set(jump, "m_StatusText", Label("JumpStatus", panel.transform));
    }
}
