/*
 * Gives a ship timed stealth. Once set up, a broadcast UI activation turns on a shield overlay and
 * adds 100 to the ship's evasion bonus. It also tints every sprite under the root with the stealth
 * colour. A per-second countdown then deactivates the module and starts the base recharge. Setup
 * waits until after the first frame, because it reads the bridge's ship, graphics and cell size.
 * The module starts ready only if a charge module shares its root ship; otherwise it begins
 * charging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShipModuleStealth : ShipModule_Base
{
    [SerializeField] string m_ShieldMaterial;
    
    [SerializeField] [Header("Stealth parameters")] int m_StealthTime = 8;
    [SerializeField] int m_ChargingTime = 40;
    [SerializeField] Color m_StealthColor;

    Coroutine stealthCoroutine;

    SpriteRenderer[] shipGraphicsObjects;

    ShipObject shipObject;

    IEnumerator Start () {
        UIController.Action_SetModuleStatus += SelectModule;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.02f);
        var bridge = transform.root.gameObject.GetComponent<SpaceshipBridge_Base>();
        shipObject = bridge.Ship;
        m_Graphics.transform.parent = bridge.Graphics.transform;
        // The overlay takes the bridge's sprite and a private copy of the shield material, so
        // changing its texture scale affects only this ship.
        m_Graphics.transform.localPosition = m_Graphics.transform.localEulerAngles = Vector3.zero;
        m_Graphics.sprite = bridge.Graphics.GetComponent<SpriteRenderer>().sprite;
        var mat = DataLoader.LoadMaterial(m_ShieldMaterial, AssetBundleType.effects);
        m_Graphics.material = Instantiate(mat);
        // The normal map is tiled twice per cell along the ship's length. For a 3×1 horizontal
        // ship the tiling is (6,1); for a vertical one the axes swap to (1,6).
        var tiling = bridge.CellsCoordinate;
        tiling.x *= 2f;
        if (!bridge.IsHorizontalRotation)
        {
            tiling.x = tiling.y;
            tiling.y = bridge.CellsCoordinate.x * 2f;
        }
        m_Graphics.material.SetTextureScale("_Normal", tiling);
        m_Graphics.gameObject.SetActive(false);
        // The sprite list is captured once here; sprites added under the root later are not
        // tinted.
        shipGraphicsObjects = transform.root.GetComponentsInChildren<SpriteRenderer>();
        if (ShipModuleChargeModules.IsCharged(transform))
            CurrentStatus = ModuleStatus.ready;
        else
            DeactivateModule();
        UIController.Action_SetModuleStatus(ShipID, ID, CurrentStatus, 0f);
    }

    void OnDestroy () {
        UIController.Action_SetModuleStatus -= SelectModule;
    }

    public override void ActivateModule()
    {
        //Fix multiusing
        if (stealthCoroutine != null)
            return;

        base.ActivateModule();
        var clip = DataLoader.LoadAudioClip(m_StartSound, AssetBundleType.audio);
        var audioSource = GetComponent<AudioSource>();
        if (clip != null && audioSource != null)
        {
            audioSource.clip = clip;
            audioSource.Play();
        }
        // The coroutine handle is what blocks a second activation until DeactivateModule clears
        // it.
        stealthCoroutine = StartCoroutine(StealthCoroutine());
        m_Graphics.gameObject.SetActive(true);
        // Deactivation removes the same value, 100, so the bonus must be added and removed in
        // pairs.
        transform.root.gameObject.GetComponent<SpaceshipBridge_Base>().Ship.EvasionBonus.Add(100);
        if (shipGraphicsObjects != null && shipGraphicsObjects.Length > 0)
        {
            foreach (var item in shipGraphicsObjects)
            {
                if (item)
                    item.color = m_StealthColor;
            }
        }             
    }

    public override void DeactivateModule()
    {
        base.DeactivateModule();
        stealthCoroutine = null;
        // Recharging runs in the base ChargingCoroutine over m_ChargingTime seconds, for example
        // 40, and then returns the status to ready or done.
        StartCoroutine(ChargingCoroutine(true, m_ChargingTime));
        m_Graphics.gameObject.SetActive(false);
        shipObject.EvasionBonus.Remove(100);
        foreach (var item in shipGraphicsObjects)
        {
            if (item != null)
                item.color = Color.white;
        }             
    }

    /// <summary>
    /// With the default of 8 the UI receives 8, 7, … 1, one value per second. Deactivation follows
    /// after about 8 seconds.
    /// </summary>
    IEnumerator StealthCoroutine (bool isStart = true)
    {
        if (isStart)
        {
            inActionTimer = m_StealthTime;
        }
        while (inActionTimer > 0)
        {
            UIController.Action_SetModuleStatus(ShipID, ID, CurrentStatus, inActionTimer);
            inActionTimer--;
            yield return new WaitForSeconds(1.0f);
        }
        DeactivateModule();
    }
}
