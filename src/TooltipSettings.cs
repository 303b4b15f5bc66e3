/*
 * Holds the tooltip's text fields and sections, handing them out through read-only properties that
 * TooltipUI fills; only DamageText changes the layout when read.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipSettings : MonoBehaviour
{
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text shieldDamageText;
    [SerializeField]
    private Text hullDamageText;
    [SerializeField]
    private Text damageText;
    [SerializeField]
    private Text crewDamageText;
    [SerializeField]
    private Text cooldownText;
    [SerializeField]
    private Text description;
    /// <summary>
    /// TooltipUI shows this for locked items.
    /// </summary>
    [SerializeField]
    private GameObject lockDescription;
    /// <summary>
    /// Section holding the weapon stats, hidden for items without weapon data.
    /// </summary>
    [SerializeField]
    private GameObject weaponParent;


    public Text NameText
    {
        get { return nameText; }
    }

    public Text ShieldDamageText
    {
        get { return shieldDamageText; }
    }

    public Text HullDamageText
    {
        get { return hullDamageText; }
    }

    /// <summary>
    /// Reading it hides the separate hull and shield damage texts and shows the combined damage
    /// text; nothing here shows them again, so later reads of HullDamageText return hidden objects.
    /// </summary>
    public Text DamageText
    {
        get 
        {
            hullDamageText.gameObject.SetActive(false);
            shieldDamageText.gameObject.SetActive(false);
            damageText.gameObject.SetActive(true);
            return damageText;
        }
    }

    public Text CrewDamageText
    {
        get { return crewDamageText; }
    }

    public Text CooldownText
    {
        get { return cooldownText; }
    }

    public Text Description
    {
        get { return description; }
    }

    public GameObject LockDescription
    {
        get { return lockDescription; }
    }

    public GameObject WeaponParent
    {
        get { return weaponParent; }
    }
}
