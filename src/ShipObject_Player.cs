/*
 * Player-fleet ship that takes its stats from saved profile data or, in the tutorial, from
 * tutorial ship data. The attached controller's ID is 1-based and indexes the saved ships, the
 * upgrade levels and the tutorial list. InitializeObject adds passive-module icons to the life
 * bar, Range folds in the sensor upgrade, and ShieldRoutine regenerates the shield once per
 * second.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShipObject_Player : ShipObject
{
    private PlayerController_Base player;
	public PlayerController_Base Player
	{
		get
		{
			// The controller is cached on first read; the Unity null check fetches it again if the
			// component was destroyed.
			if (!player)
				player = GetComponent<PlayerController_Base>();
			return player;
		}
	}


    protected override void Start()
    {
        base.Start();
        if (TutorialShipData.Instance.IsThisTutorial)
        {
            var curShip = TutorialShipData.Instance.ShipsList()[Player.ID-1];
            this.SetData(curShip.HP, curShip.Shield, curShip.Crew, curShip.Evasion, curShip.Accuracy, curShip.Range, curShip.CrewPower, curShip.DestroyEffect);
        }
    }

    public override void InitializeObject()
    {
        // This runs first so that the life bar the icons attach to already exists as a child.
        base.InitializeObject();

        ShipData data = null;
        foreach (var item in Profile.SaveGameData.PlayerShipsData.Ships)
        {
            // The first saved ship whose name is contained in the bridge object's name wins.
            if (bridge.name.Contains(item.ShipName))
            {
                data = item;
                break;
            }
        }

        if (data != null)
        {
            // Each matching icon clones the damage-effect image template under
            // Background/DamageEffects and gives it the module's sprite.
            foreach (var module in data.PassiveModules)
            {
                foreach (var icon in ModulesIcons.Instance.Icons)
                {
                    if (icon.ModuleName == module.ModuleName)
                    {
                        var lifeBar = GetComponentInChildren<LifeBar>();
                        if (lifeBar)
                        {
                            var bg = lifeBar.transform.Find("Background");

                            if (bg)
                            {
                                var sprite = DataLoader.LoadSprite(icon.ModuleIcon, AssetBundleType.ships);
                                if (sprite)
                                {
                                    var dedamegeEffects = bg.Find("DamageEffects");
                                    var moduleImage = Instantiate(lifeBar.m_DamageEffectImage, dedamegeEffects);
                                    moduleImage.gameObject.SetActive(true);
                                    moduleImage.GetComponent<Image>().sprite = sprite;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public override float Range
    {
        get
        {
            if (!TutorialShipData.Instance.IsThisTutorial)
            {
                float baseRange = Profile.SaveGameData.PlayerShipsData.Ships[Player.ID - 1].Range;
                // For example, a base range of 4 and an upgrade factor of 0.25 give 4 + 1 = 5; the
                // value is recomputed on every read.
                m_Range = baseRange + baseRange * PlayerUpgrade.GetFleetSensorUpgrade(Profile.SaveGameData.Upgrades.ShipsSensorLevel[Player.ID - 1]);
                return m_Range;
            }
            else
            {
                m_Range = TutorialShipData.Instance.ShipsList()[Player.ID - 1].Range;
           
                return m_Range;
            }

        }
        set
        {
            // The next get overwrites this stored value.
            m_Range = value;
        }
    }


    public override IEnumerator ShieldRoutine()
    {
        while (true)
        {
            if (Shield > 0)
            {
                // The upgrade amount is multiplied by the summed charge bonuses, with a zero sum
                // counting as 1: an amount of 2 with bonuses 1 and 2 adds 6 per tick.
                int bonusShield = PlayerUpgrade.GetFleetShieldUpgrade(Profile.SaveGameData.Upgrades.ShipsShieldLevel[Player.ID - 1])
                    * ((ShieldChargeBonus.Sum()) == 0 ? 1 : (ShieldChargeBonus.Sum()));
                Shield += bonusShield;
                Debug.Log(bonusShield);
            }
            else
            {
                // A depleted shield stays down for ten seconds, then returns at 15% of maximum,
                // for example 30 of 200.
                yield return new WaitForSeconds(10f);
                Shield = (int)(MaxShield *0.15f);
            }
            if (HP < MaxHP || Shield < MaxShield)
            {
                VisualizeLifeBar();
            }
            yield return new WaitForSeconds(1f);
        }
    }

}
