/*
 * Fills the market's stats panel for a ship on sale from its ShipData and its shop item, and
 * remembers which item is shown. Weapon and module counts are array lengths, and the price shown
 * is the item's purchase cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryMarketShip : MonoBehaviour 
{
    [SerializeField] private Text m_Calss;
    [SerializeField] private Text m_Race;
    [SerializeField] private Text m_Shield;
    [SerializeField] private Text m_HP;
    [SerializeField] private Text m_Crew;
    [SerializeField] private Text m_Weapons;
    [SerializeField] private Text m_Evasion;
    [SerializeField] private Text m_SheepSpeed;
    [SerializeField] private Text m_SpecialModules;
    [SerializeField] private Text m_PassiveModules;
    [SerializeField] private Text m_Price;
    [SerializeField] private Animator m_NoMoneyAnimator;

    /// <summary>
    /// Set from the item name in SetShipData; null until the first call.
    /// </summary>
    private string currentShipName;
    public string CurrentShipName
    {
        get
        {
            return currentShipName;
        }
    }

    [SerializeField] private Transform m_ShipTransform;
    public Transform ShipTransform
    {
        get
        {
            return m_ShipTransform;
        }
    }

    public void SetShipData(ShipData ship, InventoryItem item)
    {
        m_Calss.text = ship.ShipClass;
        m_Race.text = ship.ShipRace;
        m_Shield.text = ship.Shield.ToString();
        m_HP.text = ship.HP.ToString();
        m_Crew.text = ship.Crew.ToString();
        m_Weapons.text = ship.weapons.Length.ToString();

        // The displayed evasion adds a localization view modifier; evasion 20 with a modifier of 5
        // shows "25%".
        m_Evasion.text = (ship.Evasion + LocalizationManager.Instance.EvasionViewModifier).ToString() + "%";

        m_SheepSpeed.text = ship.Speed.ToString();
        m_SpecialModules.text = ship.ActiveModules.Length.ToString();
        m_PassiveModules.text = ship.PassiveModules.Length.ToString();
        // Shows the purchase cost, while the player ship panels show the sale cost.
        m_Price.text = "Cr " + item.PurchaseCost.ToString();

        currentShipName = item.ItemName;
    }

    public void AnimateNoMoney()
    {
        // Fires the "Start" trigger on the assigned animator.
        m_NoMoneyAnimator.SetTrigger("Start");
    }
}
