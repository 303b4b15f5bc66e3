/*
 * Battle version of the life bar that also shows current/maximum numbers. Start reads the ship's
 * current and maximum health, crew and shield from the tutorial data or from the save, with ID 0
 * meaning the mothership and ID n meaning entry n-1 of the ship lists. It then feeds SetLifeBar
 * fractions of the maximum, with the shield given as 1. SetLifeBar fills the sliders through the
 * base class, hides the bar at zero health and rebuilds the text from the stored maximums.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeBar_BattleUI : LifeBar
{
    [SerializeField] private Text m_HealthText;
    [SerializeField] private Text m_ShieldText;
    [SerializeField] private Text m_CrewText;

    private int maxHp;
    private int maxSh;
    private int maxCr;

    protected override void Start()
    {
        // The base Start subscribes to the UIController events before any value is shown.
        base.Start();
        //Player, tutorial
        if (TutorialShipData.Instance.IsThisTutorial)
        {
            if (ID == 0)
            {
                // Current and maximum values come from the same tutorial fields, so a tutorial bar
                // starts at full health and crew.
                int hp = TutorialShipData.Instance.Mothership.HP;
                int cr = TutorialShipData.Instance.Mothership.Crew;
                maxHp = TutorialShipData.Instance.Mothership.HP;
                maxCr = TutorialShipData.Instance.Mothership.Crew;
                maxSh = TutorialShipData.Instance.Mothership.Shield;
                // Like the non-tutorial path, the sliders and texts take fractions of the maximum.
                SetLifeBar(ID, (float)hp / maxHp, 1, (float)cr / maxCr);
            }
            if (ID > 0)
            {
            
                int hp = TutorialShipData.Instance.ShipsList()[ID - 1].HP;
            
                int cr = TutorialShipData.Instance.ShipsList()[ID - 1].Crew;
                maxHp = TutorialShipData.Instance.ShipsList()[ID - 1].HP;
                maxCr = TutorialShipData.Instance.ShipsList()[ID - 1].Crew;
                maxSh = TutorialShipData.Instance.ShipsList()[ID - 1].Shield;
                SetLifeBar(ID, (float)hp / maxHp, 1, (float)cr / maxCr);
            }
        }
        else
        {
            //Player
            int hp = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP;
            int cr = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipCrew;
            maxHp = Profile.SaveGameData.PlayerShipsData.MotherShip.HP;
            maxCr = Profile.SaveGameData.PlayerShipsData.MotherShip.Crew;
            maxSh = Profile.SaveGameData.PlayerShipsData.MotherShip.Shield;
            //Friendly allies
            if (ID > 0)
            {
                // Destroy takes effect at the end of the frame, so the lines below still run for
                // this bar.
                if (Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[ID - 1] <= 0)
                {
                    //Destroy this lifebar
                    Destroy(gameObject);
                }

                hp = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[ID - 1];
                cr = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsCrew[ID - 1];
                maxHp = Profile.SaveGameData.PlayerShipsData.Ships[ID - 1].HP;
                maxCr = Profile.SaveGameData.PlayerShipsData.Ships[ID - 1].Crew;
                maxSh = Profile.SaveGameData.PlayerShipsData.Ships[ID - 1].Shield;
            }
            float hpProc = (float)hp / maxHp;
            float crProc = (float)cr / maxCr;

            SetLifeBar(ID, hpProc, 1, crProc);
        }
    }

    public override void SetLifeBar(int id, float hp, float sh, float cr)
    {
        base.SetLifeBar(id, hp, sh, cr);

        if (id == ID)
        {
            if (hp <= 0)
            {
                gameObject.SetActive(false);
            }

            // Shield level used when no PlayerGenerator exists.
            int shieldLevel = 2;
            //Player, not tutorial
            if (ID == 0 && !TutorialShipData.Instance.IsThisTutorial)
            {
                if (PlayerGenerator.Instance)
                    shieldLevel = PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.shield);

                // Fractions are rounded down by the cast: with maxHp 200 and a fraction of 0.75
                // the text reads 150/200.
                m_HealthText.text = (int)(maxHp * hp) + "/" + maxHp;
                // The player's shield maximum is the generator level times ShieldUpgradeHPStep,
                // not the saved Shield value, and negative products show as 0; with level 2, a
                // step of 50 and sh 0.5 the text is 50/100.
                float shownShield = Mathf.Clamp((int)(shieldLevel * GameConstants.ShieldUpgradeHPStep * sh),0,float.MaxValue);
                m_ShieldText.text = shownShield + "/" + shieldLevel * GameConstants.ShieldUpgradeHPStep;
                m_CrewText.text = (int)(maxCr * cr) + "/" + maxCr;
            }
            else
            {
                //Player
                if (PlayerGenerator.Instance != null && id == 0)
                {
                    // In the tutorial the mothership's maximum also follows the generator when one
                    // exists, replacing the tutorial Shield value read in Start.
                    maxSh = GameConstants.ShieldUpgradeHPStep * PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.shield);
                   
                        if ((int)(maxSh * sh) < 0)
                        {
                            m_ShieldText.text = "0" + "/" + maxSh;
                        } else
                        {
                             m_ShieldText.text = (int)(maxSh * sh) + "/" + maxSh;
                        }
                   
                }
                else
                {
                    //Allies
                    m_ShieldText.text = (int)(maxSh * sh) + "/" + maxSh;
                }

                m_HealthText.text = (int)(hp * maxHp) + "/" + maxHp;
                m_CrewText.text = (int)(maxCr * cr) + "/" + maxCr;
            }
        }
    }
}
