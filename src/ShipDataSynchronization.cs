/*
 * Copies a ship between its GameObject components and a ShipData record, in both directions. Init
 * caches the ship's components in static fields that ShipToData, DataToShip and the weapon
 * builders then read, so each public call must run Init first and always works on the last ship
 * passed to Init. DataToShip also sets sprites, graphics offsets and colliders, swaps controller
 * components to fit the ship's role, and rebuilds weapon mounts from Resources prefabs, with a
 * separate path for mothership mounts.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ShipDataSynchronization : MonoBehaviour
{
    /// <summary>
    /// Component cache that Init fills and replaces on every call; a null entry means the ship
    /// lacks that component.
    /// </summary>
    private static SpaceshipBridge_Base bridge;
    private static PlayerController_Base player;
    private static PlayerController_Mothership motherShip;
    private static Motor_Base motor;
    private static WeaponSlots_Base weapons;
    private static WeaponSlots_Mothership weaponMothership;
    private static ShipObject ship;
    private static TargetRandomPoints points;

    /// <summary>
    /// Each block runs only if its component was found, so the data fields for a missing component
    /// keep their previous values.
    /// </summary>
    public static void ShipToData(GameObject shipObj, ShipData data)
    {
        Init(shipObj);
        if (bridge)
        {
            data.ShipName   = bridge.ShipName;
            data.Cells      = bridge.CellsCoordinate;
            data.CellsMask  = bridge.CellsMask;
            data.Graphics   = bridge.Graphics.GetComponent<SpriteRenderer>().sprite.name;
        }

        // Init clears player for a mothership, so a mothership is saved with isPlayer false and
        // isMotherShip true.
        data.isPlayer = (player != null);
        data.isMotherShip = (motherShip != null);

        if (motor)
            motor.GetShipData(out data.Speed, out data.Acceleration, out data.Deceleration, out data.MaxRotationAngle, out data.RotationSpeed);

        if (ship)
            ship.GetData(out data.HP, out data.Shield, out data.Crew, out data.Evasion, out data.Accuracy, out data.Range, out data.CrewPower, out data.DestroyEffect);

        if (points)
            data.DamagePoints = points.Points;

        // data.weapons is resized to the mount count, so stored entries are kept; names of live
        // mounts are set here and SynchronizeWeaponPositions refreshes their positions.
        if (weapons != null && weapons.Weapon.Count > 0)
        {
            System.Array.Resize(ref data.weapons, weapons.Weapon.Count);
            for (int i = 0; i < weapons.Weapon.Count; i++)
            {
                // An empty mount that was destroyed compares equal to null, so it keeps the name
                // already stored at its index.
                if (weapons.Weapon[i])
                    data.weapons[i].WeaponName = weapons.Weapon[i].WeaponData.WeaponName;
            }

            SynchronizeWeaponPositions(weapons, data, false);
        }
    }

    /// <summary>
    /// ship.StartHP and ship.StartCrew are always overwritten, with 0 when the arguments are left
    /// out. A mothership keeps its GameObject name, its graphics position and its controllers.
    /// </summary>
    public static void DataToShip(GameObject shipObj, ShipData data, bool isMotherShip = false, int startHp = 0, int startCrew = 0)
    {
        Init(shipObj);
        if (bridge)
        {
            bridge.ShipName = data.ShipName;
            if (!isMotherShip)
                shipObj.name = data.ShipName;

            bridge.CellsCoordinate  = data.Cells;
            bridge.CellsMask        = data.CellsMask;
            if (!isMotherShip)
            {   
                // bot is true only for a ship that is neither a player ship nor a mothership; it
                // is passed to LoadShipSprite.
                bool bot = !data.isPlayer ? true : false;
                if(bot)
                    bot = !data.isMotherShip ? true : false;

                bridge.Graphics.GetComponent<SpriteRenderer>().sprite = DataLoader.LoadShipSprite(data.Graphics, data.Cells, bot);
                Vector2 graphicsOffset = new Vector2(0, 0);
                // Example with Cells (2, 3) and CellSize 0.92: x = (3 - 2) * 0.92 * 0.5 = 0.46 and
                // y = |3 - 1| * 0.92 * -0.5 = -0.92. A ship three cells wide and one cell tall
                // gets no offset. Translate moves the graphics in their local space.
                graphicsOffset.x = (3 - data.Cells.x) * GameConstants.CellSize * .5f;
                graphicsOffset.y = Mathf.Abs(data.Cells.y - 1) * GameConstants.CellSize * -.5f;
                bridge.Graphics.transform.Translate(graphicsOffset);
                // The collider is added after the sprite is set, so its outline comes from the new
                // sprite.
                PolygonCollider2D collider = bridge.Graphics.AddComponent<PolygonCollider2D>();
                collider.autoTiling = true;
                collider.isTrigger = true;
            }
            else
                bridge.Graphics.GetComponent<SpriteRenderer>().sprite = DataLoader.LoadShipSprite(data.Graphics, data.Cells, false);
        }

        // Unity defers Destroy to the end of the frame, so the components Init cached stay usable
        // for the rest of this call even if clearMainData removes them.
        if (!isMotherShip)
            clearMainData(shipObj, data);

        if (motor)
            motor.SetShipData(data.Speed, data.Acceleration, data.Deceleration, data.MaxRotationAngle, data.RotationSpeed);

        if (ship)
        {
            ship.SetData(data.HP, data.Shield, data.Crew, data.Evasion, data.Accuracy, data.Range, data.CrewPower, data.DestroyEffect);
            ship.StartHP = startHp;
            ship.StartCrew = startCrew;
        }

        if (points)
            points.Points = data.DamagePoints;
         
        // wParent is taken from the first live mount before the list is replaced; with no live
        // mount the ship's graphics hold the new mounts.
        if (weapons != null && data.weapons.Length > 0)
        {
            Transform wParent = bridge ? bridge.Graphics.transform : shipObj.transform;
            foreach (Weapon_Base w in weapons.Weapon)
            {
                if (w)
                {
                    wParent = w.transform.parent;
                    break;
                }
            }

            if (!isMotherShip)
            {
                // buildWeapon appends to this fresh list, so mount i lines up with data.weapons[i]
                // for the position pass that follows.
                weapons.Weapon = new List<Weapon_Base>();
                buildWeapon(data, wParent);
                SynchronizeWeaponPositions(weapons, data, true);
            }
            else
			{
				//if there's a tutorial Mothership data stored - we use it
				if(TutorialShipData.Instance.IsThisTutorial)
                {
                    WeaponSlots_Mothership ws = shipObj.GetComponent<WeaponSlots_Mothership>();
                    BuildMotherShipWeapon(TutorialShipData.Instance.Mothership, ws);
                    
                }
				else //otherwise - we get standart Startship weapons
				{
					WeaponSlots_Mothership ws = shipObj.GetComponent<WeaponSlots_Mothership>();
					BuildMotherShipWeapon(data, ws);
				}
			}   
        }
    }

    /// <summary>
    /// Fills the cached weapons list, so Init must have run first. Builds one mount per data entry
    /// under parent, from the prefab Weapon/&lt;type&gt;, with a Player suffix for player ships:
    /// type text Gun gives Weapon/Gun or Weapon/GunPlayer. Entries named none, null or empty are
    /// still built and then destroyed, so indexes stay aligned with data.weapons.
    /// </summary>
    static void buildWeapon(ShipData data, Transform parent)
    {
        for (int i = 0; i < data.weapons.Length; i++)
        {
            TextAsset weaponData = DataLoader.LoadDataFile(data.weapons[i].WeaponName, 
                                                           AssetBundleType.ships, "Weapon/WeaponTemplate");

            ShipWeaponData wData = new ShipWeaponData();
            wData = JsonBuilder.LoadData(wData, weaponData);

            string objName = wData.type.ToString();
            string resourcePath = "Weapon/" + objName;

            if (data.isPlayer)
                resourcePath += "Player";

            GameObject wObj = Resources.Load(resourcePath) as GameObject;
            GameObject w = MonoBehaviour.Instantiate(wObj, parent.position,
                                                     parent.rotation, parent);
            wObj = null;

            weapons.Weapon.Add(w.GetComponent<Weapon_Base>());
            weapons.Weapon[i].WeaponData = wData;
            weapons.Weapon[i].ID = i;
            weapons.Weapon[i].gameObject.GetComponent<SpriteRenderer>().sprite = DataLoader.LoadWeaponSprite(wData.Graphics);

            if (data.weapons[i].WeaponName == "none" || data.weapons[i].WeaponName == "null" || string.IsNullOrEmpty(data.weapons[i].WeaponName))
                MonoBehaviour.Destroy(weapons.Weapon[i].gameObject);
        }
    }
    
    /// <summary>
    /// Rebuilds mothership mounts in place, for each entry up to the smaller of data.weapons.Length
    /// and the cached mount count. An empty name destroys the old mount after 0.1 s and leaves null
    /// in its slot. Any other name instantiates Weapon/&lt;type&gt;MotherShip at the old mount's
    /// world position, under the first live mount's parent. The new list, nulls included, replaces
    /// all mounts through SetAllWeapons.
    /// </summary>
    private static void BuildMotherShipWeapon(ShipData data,WeaponSlots_Mothership _wpns)
	{
		if (!weapons || data == null)
            return;
            
        Transform wParent = null;
			
        foreach (Weapon_Base w in _wpns.GetAllWeapon () )
        {
            if (w)
            {
                wParent = w.transform.parent;
                break;
            }
        }

        List<Weapon_Base> wpns = new List<Weapon_Base> ();

        for (int i = 0; i < data.weapons.Length; i++)
        {
            if (i >= weapons.Weapon.Count)
                break;


            if (data.weapons[i].WeaponName == "none" || string.IsNullOrEmpty(data.weapons[i].WeaponName))
			{
                MonoBehaviour.Destroy (_wpns.GetAllWeapon()[i].gameObject, 0.1f);
                wpns.Add (null);
                continue;
            }


            // GetAllWeapon still returns the old mounts here, because the new list is only applied
            // after the loop.
            Vector3 position = _wpns.GetAllWeapon()[i].transform.position;

            TextAsset weaponData = DataLoader.LoadDataFile (data.weapons[i].WeaponName, AssetBundleType.ships, "Weapon/WeaponTemplate");


            ShipWeaponData wData = new ShipWeaponData ();
            wData = JsonBuilder.LoadData (wData, weaponData);

            string objName = wData.type.ToString () + "MotherShip";
            string resourcePath = "Weapon/" + objName;

            GameObject wObj = Resources.Load (resourcePath) as GameObject;
            GameObject w = MonoBehaviour.Instantiate(wObj, position, wParent.rotation, wParent);
                    
            wObj = null;

            Weapon_Base weaponBase = w.GetComponent<Weapon_Base> ();
            weaponBase.WeaponData = wData;
            weaponBase.ID         = i;
            weaponBase.gameObject.GetComponent<SpriteRenderer> ().sprite = DataLoader.LoadWeaponSprite (wData.Graphics);

            wpns.Add (weaponBase);
        }

        _wpns.SetAllWeapons (wpns);
	}

    /// <summary>
    /// Reads every component fresh from shipObj. For a mothership, player is cleared and weapons
    /// points at WeaponSlots_Mothership, which the mothership branches of ShipToData and DataToShip
    /// rely on.
    /// </summary>
    static void Init(GameObject shipObj)
    {
        bridge      = shipObj.GetComponent<SpaceshipBridge_Base>();
        player      = shipObj.GetComponent<PlayerController_Base>();
        motherShip  = shipObj.GetComponent<PlayerController_Mothership>();
        motor       = shipObj.GetComponent<Motor_Base>();
        weapons     = shipObj.GetComponent<WeaponSlots_Base>();
        ship        = shipObj.GetComponent<ShipObject>();
        points      = shipObj.GetComponent<TargetRandomPoints>();

        if (motherShip)
        {
            player = null;
            weapons = shipObj.GetComponent<WeaponSlots_Mothership>();
        }
            


        checkErrors();
    }

    /// <summary>
    /// Only logs; callers skip each missing part through their own null checks. player, motherShip
    /// and points are not reported.
    /// </summary>
    static void checkErrors()
    {
        if (!bridge)
            print("Bridge data not found");
        if (!motor)
            print("Motor data not found");
        if (!weapons)
            print("Weapon data not found");
        if (!ship)
            print("Ship data not found");
        
    }

    /// <summary>
    /// Swaps components to fit the role given in data. A player escort loses its mothership and AI
    /// controllers and gets a player controller and a player bridge. A mothership loses its enemy
    /// and player controllers and gets a mothership controller. Any other ship gets an AI machine
    /// and loses its player bridge and mothership controller. Passing a Type makes DestroyComponent
    /// look the component up by the type's full name.
    /// </summary>
    static void clearMainData(GameObject shipObj, ShipData data)
    {
        if (data.isPlayer && !data.isMotherShip)
        {
            ComponentControl.DestroyComponent<System.Type>(shipObj, typeof (PlayerController_Mothership));
            ComponentControl.DestroyComponent<System.Type>(shipObj, typeof (AI_BaseMachine));
            if (!shipObj.GetComponent<PlayerController_Base> ())
                shipObj.AddComponent<PlayerController_Base>();

            SpaceshipBridge_Base testBridge = shipObj.GetComponent<SpaceshipBridge_Base>();
            SpaceshipBridge_Player testPlayerBridge = shipObj.GetComponent<SpaceshipBridge_Player>();
            if (!testPlayerBridge)
            {
                testPlayerBridge = shipObj.AddComponent<SpaceshipBridge_Player>();
                // The base bridge's layout fields are copied before it is removed, so the player
                // bridge drives the same graphics and motor.
                testPlayerBridge.CenterOfMass = testBridge.CenterOfMass;
                testPlayerBridge.Graphics = testBridge.Graphics;
                testPlayerBridge.Motor = testBridge.Motor;
                testPlayerBridge.CellsCoordinate = testBridge.CellsCoordinate;
                testPlayerBridge.CellsMask = testBridge.CellsMask;
                ComponentControl.DestroyComponent<SpaceshipBridge_Base>(shipObj, testBridge);
            }
            ComponentControl.DestroyComponent<System.Type>(shipObj, typeof(SpaceshipBridge_Base));
        }
        else if (data.isMotherShip)
        {
            
            ComponentControl.DestroyComponent<System.Type>(shipObj, typeof (EnemyController));
            ComponentControl.DestroyComponent<System.Type>(shipObj, typeof (PlayerController_Base));
            if (!shipObj.GetComponent<PlayerController_Mothership> ())
                shipObj.AddComponent<PlayerController_Mothership>();
            
        }
        else if (!data.isMotherShip && !data.isPlayer)
        {
            if (!shipObj.GetComponent<AI_BaseMachine> ())
                shipObj.AddComponent<AI_BaseMachine>();
            
            ComponentControl.DestroyComponent<System.Type>(shipObj, typeof (SpaceshipBridge_Player));
            ComponentControl.DestroyComponent<System.Type>(shipObj, typeof (PlayerController_Mothership));
        }
    }

    /// <summary>
    /// With fromDataToShip true, writes each data.weapons[i].Position to mount i's localPosition,
    /// so the mount list needs at least as many entries as data.weapons. With false, reads each
    /// mount's localPosition into data, so data.weapons must be exactly as long as the mount list,
    /// which the resize in ShipToData arranges.
    /// </summary>
    public static void SynchronizeWeaponPositions(WeaponSlots_Base weaponSlot, ShipData data, bool fromDataToShip)
    {
        if (!weaponSlot)
            return;

        List<Vector3> pos = new List<Vector3>();

        if (fromDataToShip) // ship prefab
        {
            for (int i = 0; i < data.weapons.Length; i++)
            {
                pos.Add(data.weapons[i].Position);
            }

            for (int i = 0; i < pos.Count; i++)
            {
                weaponSlot.Weapon[i].transform.localPosition = pos[i];
            }
        }
        else // shipdata
        {
            foreach (Weapon_Base w in weaponSlot.Weapon)
            {
                // A mount destroyed as an empty slot keeps the position stored for its slot.
                pos.Add(w ? w.transform.localPosition : data.weapons[pos.Count].Position);
            }

            for (int i = 0; i < data.weapons.Length; i++)
            {
                data.weapons[i].Position = pos[i];
            }
        }
    }
}
