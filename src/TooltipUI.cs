/*
 * Shows an item tooltip that follows the mouse. EnableTooltip loads the item's weapon data and
 * fills the TooltipSettings texts. EnableGameObject then starts UpdatePosition, which moves the
 * panel to the cursor every frame until DisableGameObject stops all coroutines and puts the panel
 * back at its start position. Without a TooltipSettings reference EnableTooltip does nothing, and
 * the component moves and toggles its own object instead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TooltipUI : MonoBehaviour
{

    [SerializeField]
    private TooltipSettings m_Settings;

    Camera mainCamera;
    Vector3 startPosition;
    Vector3 pos;


    void Start()
    {
        mainCamera = Camera.main;

        if (m_Settings)
        {
            m_Settings.gameObject.SetActive(false);
            // Recorded before the panel ever moves; enabling and disabling reset the panel to this
            // point.
            startPosition = m_Settings.gameObject.transform.position;
        }
        else
            startPosition = this.transform.position;
    }

    IEnumerator UpdatePosition()
    {
        Transform obj = this.transform;

        if (m_Settings)
        {
            obj = m_Settings.transform;

            // The panel is toggled off and on twice, a frame apart, at the start position;
            // following the cursor begins on the third frame.
            obj.position = startPosition;
            obj.gameObject.SetActive(false);
            yield return null;
            obj.gameObject.SetActive(true);
            yield return null;
            obj.gameObject.SetActive(false);
            yield return null;
            obj.gameObject.SetActive(true);
        }

        while(true)
        {
            pos = mainCamera.ScreenToWorldPoint(Input.mousePosition); 
            // Depth is flattened so the panel stays on the z = 0 plane.
            pos.z = 0;
            obj.position = pos;

            yield return null;
        }
    }

    public void EnableTooltip(InventoryItem item,DraggableInventoryItemObject dragObject)
    {

        if (!m_Settings)
            return;

        m_Settings.LockDescription.SetActive(dragObject.IsLocked);

        TextAsset file = DataLoader.LoadDataFile(item.ItemData, AssetBundleType.ships, "Weapon/WeaponTemplate");
        var weaponData = new ShipWeaponData();
        weaponData = JsonBuilder.LoadData(weaponData, file);

        m_Settings.NameText.text = LocalizationController.GetLocalizedText(item.ItemName);

        // An empty weapon name, or the template's own name, counts as no weapon data and hides the
        // stats section.
        if (!string.IsNullOrEmpty(weaponData.WeaponName) && weaponData.WeaponName != "WeaponTemplate")
        {
            m_Settings.WeaponParent.SetActive(true);
            m_Settings.HullDamageText.text = weaponData.HpDamage.ToString();
            m_Settings.ShieldDamageText.text = weaponData.ShieldDamage.ToString();

            // Multi-shot weapons show per-shot damage times the count, so HpDamage 5 with 3 shots
            // reads "5 x 3".
            if (weaponData.ShotsCount > 1)
            {
                m_Settings.HullDamageText.text += " x " + weaponData.ShotsCount.ToString();
                m_Settings.ShieldDamageText.text += " x " + weaponData.ShotsCount.ToString();
            }

            m_Settings.CrewDamageText.text = weaponData.CrewDamage.ToString();
            m_Settings.CooldownText.text = weaponData.ReloadTime.ToString() + " sec.";
        }
        else
        {
            m_Settings.WeaponParent.SetActive(false);
        }


        m_Settings.Description.text = item.Description;

        m_Settings.gameObject.SetActive(true);
        m_Settings.gameObject.transform.position = startPosition;
        EnableGameObject();
    }

    public void DisableGameObject()
    {
        if (m_Settings)
        {
            m_Settings.gameObject.SetActive(false);
            m_Settings.gameObject.transform.position = startPosition;
        }
        else
            this.gameObject.SetActive(false);

        // Stops the cursor-following loop started by EnableGameObject.
        this.StopAllCoroutines();
    }

    public void EnableGameObject()
    {
        if (m_Settings)
            m_Settings.gameObject.SetActive(true);
        else 
            this.gameObject.SetActive(true);

        this.StartCoroutine(UpdatePosition());
    }

}
