/*
 * Registers battle prefabs under string paths, each path paired with a builder that adds
 * components and child objects to the GameObject it is given. Register is the entry point, and it
 * goes on to register the tutorial, AI and module prefabs. The builders use the BattleScenes
 * helpers (Child, Ui, Btn, Label, Bar, Set) brought in by the static using to make children and
 * hand values to named fields. Several paths share one builder: the three ship templates differ
 * only by Side, each weapon class is reused for all three weapon types, and the three base life
 * bars are built alike. The builders keep no state between calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static BattleScenes;

/// <summary>
/// The battle's prefabs: ship templates, weapons and their shot effects, life bars, cursors,
/// obstacles, the timer and death canvases, and the placeholders DataLoader hands out.
/// </summary>
public static class BattlePrefabs
{
    public static void Register()
    {
        // The three ship paths share Ship; Side alone picks the bridge, motor, ship object,
        // controller, weapon slots and mount count.
        Resources.RegisterPrefab("Ships/ShipTemplate", go => Ship(go, Side.Enemy));
        Resources.RegisterPrefab("Ships/ShipTemplatePlayer", go => Ship(go, Side.Player));
        Resources.RegisterPrefab("Ships/ShipTemplate_PlayerMotherShip", go => Ship(go, Side.MotherShip));

        // The type name is used only in the path, so Gun, Laser and Rocket get identical objects.
        // For each type the plain, "Player" and "MotherShip" paths give nine weapon paths, mapped
        // to Weapon_Base, Weapon_Player and Weapon_MotherShip.
        foreach (string type in new[] { "Gun", "Laser", "Rocket" })
        {
            Resources.RegisterPrefab("Weapon/" + type, go => Weapon<Weapon_Base>(go));
            Resources.RegisterPrefab("Weapon/" + type + "Player", go => Weapon<Weapon_Player>(go));
            Resources.RegisterPrefab("Weapon/" + type + "MotherShip", go => Weapon<Weapon_MotherShip>(go));
        }
        Resources.RegisterPrefab("Weapon/Graphics/Effect_Object_BulletTemplate", BulletEffect);
        Resources.RegisterPrefab("Weapon/Graphics/Effect_Object_RocketTemplate", RocketEffect);
        Resources.RegisterPrefab("Weapon/Graphics/Effect_Object_LaserTemplate", LaserEffect);

        // Only the ship life bar gets a crew slider. LifeBarBaseCanvas_1 to _3 are built the same
        // way without one; i appears only in the path string, not in the builder.
        Resources.RegisterPrefab("LifeBar/LifeBarCanvas", go => LifeBarCanvas(go, true));
        for (int i = 1; i <= 3; i++)
            Resources.RegisterPrefab("LifeBarBase/LifeBarBaseCanvas_" + i, go => LifeBarCanvas(go, false));

        // Five of these ship paths get nothing but a SpriteRenderer; RadarRadiusEffect is the one
        // with more parts.
        Resources.RegisterPrefab("Ships/DestignationCursor", Sprite);
        Resources.RegisterPrefab("Ships/RadarRadiusEffect", RadarRadiusEffect);
        Resources.RegisterPrefab("Ships/UI_Rotate", Sprite);
        Resources.RegisterPrefab("Ships/UI_RotateArrow", Sprite);
        Resources.RegisterPrefab("Ships/UI_CrewDied", Sprite);
        Resources.RegisterPrefab("Ships/UI_Surrended", Sprite);
        Resources.RegisterPrefab("Ships/TargetCursor", Sprite);

        Resources.RegisterPrefab("Obstacles/ObstaclesTemplate_Static", go => Obstacle(go, false));
        Resources.RegisterPrefab("Obstacles/ObstaclesTemplate_Flying", go => Obstacle(go, true));
        // The explosion radius prefab holds only a LineRenderer; the lambda ignores the component
        // that AddComponent returns.
        Resources.RegisterPrefab("Obstacles/ObstacleExplosionRadius", go => go.AddComponent<LineRenderer>());

        Resources.RegisterPrefab("EndGameTimerCanvas", EndGameTimerCanvas);
        Resources.RegisterPrefab("DeathCanvas", DeathCanvas);

        // Temp/MissingObject gets a full particle effect, while DefaultEffect gets only a
        // ParticleSystemRenderer with no ParticleSystem.
        Resources.RegisterPrefab("Temp/MissingObject", Effect);
        Resources.RegisterPrefab("DefaultEffect", go => go.AddComponent<ParticleSystemRenderer>());
        // Because these three calls are chained here, one call to Register covers tutorial, AI and
        // module prefabs too.
        TutorialPrefabs.Register();
        AiPrefabs.Register();
        ModulePrefabs.Register();
    }

    enum Side { Enemy, Player, MotherShip }

    static void Sprite(GameObject go)
    {
        go.AddComponent<SpriteRenderer>();
    }

    /// <summary>A destroy or hit effect: a particle system at the root.</summary>
    static void Effect(GameObject go)
    {
        go.AddComponent<ParticleSystem>();
        go.AddComponent<ParticleSystemRenderer>();
    }

    /// <summary>
    /// A ship: the bridge and its graphics (laid out for a 3-cell-wide ship whose anchor is its right
    /// cell, so the sprite centre is one cell left), motor, ship object with shield and debris, radar,
    /// weapon mounts, the controller of its side, modules slot, body, and ShipSelection with its
    /// frame and button.
    /// </summary>
    static void Ship(GameObject go, Side side)
    {
        // The body is kinematic, so physics forces do not move the ship.
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

        var graphics = Child("Ship_Graphics", go.transform);
        // Every child later parented to Ship_Graphics inherits this one-cell shift: centre of
        // mass, selection canvas, debris and weapon mounts.
        graphics.transform.localPosition = new Vector3(-GameConstants.CellSize, 0f, 0f);
        graphics.AddComponent<SpriteRenderer>();
        if (side == Side.MotherShip)
            graphics.AddComponent<PolygonCollider2D>().isTrigger = true;
        var center = Child("CenterOfMass", graphics.transform);

        var select = Canvas("SelectShip", graphics.transform);
        var selectionImage = Ui("SelectionImage", select.transform);
        selectionImage.AddComponent<Image>();
        ((RectTransform)selectionImage.transform).sizeDelta = new Vector2(GameConstants.CellSize, GameConstants.CellSize);
        // The selection image starts active only on enemy ships; on player and mothership
        // templates it starts hidden.
        selectionImage.SetActive(side == Side.Enemy);
        var selectionButton = Btn("SelectionButton", select.transform);
        ((RectTransform)selectionButton.transform).sizeDelta = new Vector2(GameConstants.CellSize, GameConstants.CellSize);

        var shield = Child("Shield", go.transform);
        shield.AddComponent<SpriteRenderer>();

        var debris = new List<Debris>();
        // This makes two debris pieces, both inactive at first. Piece 0 starts with velocity
        // (-0.3, 0.2) and piece 1 with (0.3, 0.2), so they fly apart sideways and both drift
        // upward.
        for (int i = 0; i < 2; i++)
        {
            var part = Child("Debris_" + i, graphics.transform);
            part.AddComponent<SpriteRenderer>();
            part.AddComponent<Rigidbody2D>();
            var d = part.AddComponent<Debris>();
            Set(d, "m_selfActivate", true);
            Set(d, "m_startVelocity", new Vector2(i == 0 ? -0.3f : 0.3f, 0.2f));
            part.SetActive(false);
            debris.Add(d);
        }

        var weaponsRoot = Child("Weapons", graphics.transform);
        var mounts = new List<Weapon_Base>();
        // The mothership gets four mounts at local x 0, 0.2, 0.4 and 0.6 under Weapons; the other
        // sides get one mount at x 0.
        int mountCount = side == Side.MotherShip ? 4 : 1;
        for (int i = 0; i < mountCount; i++)
        {
            var mount = Child("WeaponMount_" + i, weaponsRoot.transform);
            mount.transform.localPosition = new Vector3(0.2f * i, 0f, 0f);
            // The (Weapon_Base) cast gives the nested conditional a common type, so each branch
            // can return a different weapon subclass.
            Weapon_Base w = side == Side.MotherShip ? mount.AddComponent<Weapon_MotherShip>()
                : side == Side.Player ? (Weapon_Base)mount.AddComponent<Weapon_Player>() : mount.AddComponent<Weapon_Base>();
            mount.AddComponent<SpriteRenderer>();
            // Each mount gets its own fresh ShipWeaponData and an empty boost list, so neither
            // field is left null.
            w.WeaponData = new ShipWeaponData();
            w.WeaponReloadBoost = new List<int>();
            mounts.Add(w);
            // the template's mounts only mark where weapons go; built weapons replace them
            if (side != Side.MotherShip) mount.SetActive(false);
        }

        SpaceshipBridge_Base bridge;
        ShipObject ship;
        Motor_Base motor;
        WeaponSlots_Base slots;
        // a player ship's controller comes before its weapon slots: on a Select it reads the selected weapon before the slots give it the target
        switch (side)
        {
            case Side.MotherShip:
                bridge = go.AddComponent<SpaceshipBridge_Mothership>();
                motor = go.AddComponent<Motor_MotherShip>();
                ship = go.AddComponent<ShipObject_Mothership>();
                go.AddComponent<PlayerController_Mothership>();
                slots = go.AddComponent<WeaponSlots_Mothership>();
                // the fleet's generator rides on the mothership (ShipModule_Battery looks for it at the ship's root)
                go.AddComponent<PlayerGenerator>();
                break;
            case Side.Player:
                bridge = go.AddComponent<SpaceshipBridge_Player>();
                motor = go.AddComponent<Motor_Player>();
                ship = go.AddComponent<ShipObject_Player>();
                go.AddComponent<PlayerController_Base>();
                slots = go.AddComponent<WeaponSlots_Player>();
                break;
            default:
                bridge = go.AddComponent<SpaceshipBridge_Base>();
                motor = go.AddComponent<Motor_Base>();
                ship = go.AddComponent<ShipObject>();
                slots = go.AddComponent<WeaponSlots_Base>();
                go.AddComponent<AI_BaseMachine>();
                break;
        }
        // Radar and modules slot are added for every side after the switch. The radar is then read
        // back with GetComponent on the next lines.
        go.AddComponent<ShipRadar_Base>();
        go.AddComponent<ShipModulesSlot>();

        // This wiring connects the bridge to the parts made above. slots.Weapon receives the
        // mounts in creation order, so list index matches the WeaponMount_ suffix.
        bridge.Graphics = graphics;
        bridge.CenterOfMass = center.transform;
        bridge.Motor = motor;
        bridge.Ship = ship;
        bridge.weapon = slots;
        Set(bridge, "radar", go.GetComponent<ShipRadar_Base>());
        ship.m_ShieldEffect = shield;
        Set(ship, "m_Debris", debris.ToArray());
        slots.Weapon = mounts;

        var selection = go.AddComponent<ShipSelection>();
        Set(selection, "m_SelectionObject", selectionImage);
        Set(selection, "m_SelectionButton", selectionButton);
        // The frame and button are handed to ShipSelection, and a click on the button runs its
        // SelectShip.
        selectionButton.onClick.AddListener(selection.SelectShip);
    }

    static void Weapon<T>(GameObject go) where T : Weapon_Base
    {
        go.AddComponent<SpriteRenderer>();
        var weapon = go.AddComponent<T>();
        var shootPoint = Child("ShootPoint", go.transform);
        shootPoint.AddComponent<SpriteRenderer>();
        // The ShootPoint child, made after the weapon component, is passed to the weapon as
        // m_ShootPoint.
        Set(weapon, "m_ShootPoint", shootPoint.transform);
        weapon.WeaponData = new ShipWeaponData();
        weapon.WeaponReloadBoost = new List<int>();
    }

    /// <summary>A flying shell: a trigger body with its graphics child.</summary>
    static SpriteRenderer Shell(GameObject go)
    {
        go.AddComponent<Rigidbody2D>();
        var collider = go.AddComponent<CircleCollider2D>();
        // The shell is a trigger of radius 0.1 on a Rigidbody2D with default settings.
        collider.radius = 0.1f;
        collider.isTrigger = true;
        return Child("Graphics", go.transform).AddComponent<SpriteRenderer>();
    }

    static void BulletEffect(GameObject go)
    {
        var graphics = Shell(go);
        Set(go.AddComponent<WeaponEffect_Gun>(), "m_Graphics", graphics);
    }

    static void RocketEffect(GameObject go)
    {
        var graphics = Shell(go);
        var explosion = Child("Explosion", go.transform);
        // The explosion child gets its particle system through Effect, while the trail is only a
        // sprite.
        Effect(explosion);
        var trail = Child("Trail", go.transform);
        trail.AddComponent<SpriteRenderer>();
        var rocket = go.AddComponent<WeaponEffect_Rocket>();
        Set(rocket, "m_Graphics", graphics);
        Set(rocket, "m_Explosion", explosion);
        Set(rocket, "m_Trail", trail);
    }

    static void LaserEffect(GameObject go)
    {
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<LineRenderer>();
        var glow = Child("Glow", go.transform);
        glow.AddComponent<SpriteRenderer>();
        // The laser effect is handed only the glow's transform, not its SpriteRenderer.
        Set(go.AddComponent<WeaponEffect_Laser>(), "m_Glow", glow.transform);
    }

    /// <summary>A ship's (withCrew) or an obstacle's life bar over it.</summary>
    static void LifeBarCanvas(GameObject go, bool withCrew)
    {
        go.AddComponent<Canvas>();
        var lifeBar = go.AddComponent<LifeBar>();
        Set(lifeBar, "m_ShieldeSlider", Bar("ShieldSlider", go.transform));
        Set(lifeBar, "m_HealthSlider", Bar("HealthSlider", go.transform));
        // With withCrew false, m_CrewSlider is never passed, so obstacle bars have only shield and
        // health sliders.
        if (withCrew) Set(lifeBar, "m_CrewSlider", Bar("CrewSlider", go.transform));
        var background = Ui("Background", go.transform);
        var effects = Ui("DamageEffects", background.transform);
        var effectImage = Ui("DamageEffectImage", effects.transform).AddComponent<Image>();
        Set(lifeBar, "m_DamageEffectImage", effectImage);
        Set(lifeBar, "m_DamageText", Label("DamageText", go.transform));
    }

    /// <summary>The selected player ship's range ring, frame and selection button.</summary>
    static void RadarRadiusEffect(GameObject go)
    {
        go.AddComponent<LineRenderer>();
        var selection = go.AddComponent<PlayerShipSelection>();
        var frame = Ui("SelectionObject", go.transform);
        frame.AddComponent<Image>();
        var button = Btn("SelectionButton", go.transform);
        button.onClick.AddListener(selection.SelectShip);
        var lightning = Child("Lightning", go.transform).AddComponent<SpriteRenderer>();
        Set(selection, "m_SelectionObject", frame);
        Set(selection, "m_SelectionButton", button);
        Set(selection, "_lightning", lightning);
    }

    static void Obstacle(GameObject go, bool flying)
    {
        var body = go.AddComponent<Rigidbody2D>();
        // Flying obstacles get a dynamic body and static ones a kinematic body.
        body.bodyType = flying ? RigidbodyType2D.Dynamic : RigidbodyType2D.Kinematic;
        var graphics = Child("Graphics", go.transform).AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        // Asteroid is stored in a MapObstacle variable, so the same Set calls serve both kinds.
        MapObstacle obstacle = flying ? go.AddComponent<Asteroid>() : go.AddComponent<MapObstacle>();
        // Both kinds start with type destroyable.
        Set(obstacle, "m_type", MapObstacleType.destroyable);
        Set(obstacle, "m_Graphics", graphics);
        if (flying)
        {
            Set(obstacle, "m_GraphicsTransfrom", graphics.transform);
            // Flying obstacles are given an empty Debris array rather than none.
            Set(obstacle, "m_Debris", new Debris[0]);
        }
        go.AddComponent<SetAnimatorSpeed>();
    }

    static void EndGameTimerCanvas(GameObject go)
    {
        go.AddComponent<Canvas>();
        var timer = go.AddComponent<EnemyController_Timer>();
        // The timer canvas label reads SURVIVE, and the slider built next is passed to
        // EnemyController_Timer as m_Slider.
        Label("TimerText", go.transform, "SURVIVE");
        Set(timer, "m_Slider", Bar("TimerSlider", go.transform));
    }

    /// <summary>The death screen; its buttons call DeathCanvas (main menu loads scene "MainMenu").</summary>
    static void DeathCanvas(GameObject go)
    {
        go.AddComponent<Canvas>();
        go.AddComponent<AudioSource>();
        var death = go.AddComponent<DeathCanvas>();
        Label("DeathText", go.transform, "YOUR MOTHERSHIP IS DESTROYED");
        Btn("TryAgain", go.transform, "TRY AGAIN").onClick.AddListener(death.TryAgain);
        Btn("Continue", go.transform, "CONTINUE").onClick.AddListener(death.Continue);
        var mainMenu = Btn("MainMenu", go.transform, "MAIN MENU");
        // Unlike the other buttons, which bind methods of death directly, this one looks up
        // DeathCanvas with GetComponentInParent at click time.
        mainMenu.onClick.AddListener(() => mainMenu.GetComponentInParent<DeathCanvas>().LoadLevel("MainMenu"));
        Btn("Exit", go.transform, "EXIT").onClick.AddListener(death.ExitGame);
    }
}
