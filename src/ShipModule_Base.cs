/*
 * Base for ship modules. It holds shared UI sprite names, the sound names, a use counter and a
 * status, which goes through ready, inAction, charging and done. UI activation requests arrive
 * through SelectModule, which subclasses subscribe to the UIController status action. SelectModule
 * filters by ship and module id and then calls ActivateModule. ActivateModule spends a use and
 * sets inAction; subclasses call DeactivateModule and then run ChargingCoroutine. That coroutine
 * broadcasts charging progress each frame and ends in ready or done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class ShipModule_Base : MonoBehaviour
{
    public enum ModuleStatus {activate = 0, charging, ready, inAction, done, passive}
    
    protected int m_ShipId;
    protected int m_id;
    [SerializeField] protected string m_ShipSprite;
    [SerializeField] protected string m_UISprite;
    [SerializeField] protected string m_UILounchSprite;
    [SerializeField] protected string m_UIDoneSprite;
    /// <summary>
    /// Remaining uses. Update forces the status to done whenever this reaches zero or below, so one
    /// reaching zero overrides whatever status was set.
    /// </summary>
    [SerializeField] protected int UsesTime = 2;
    [SerializeField] protected SpriteRenderer m_Graphics;
    [SerializeField] protected string m_StartSound;
    [SerializeField] protected string m_selectSound;

    protected ModuleStatus currentStatus = ModuleStatus.ready;
    protected SoundObject soundObject;
    protected AudioClip startSound;
    protected AudioClip selectSound;

    protected float chargingTimer;
    protected int inActionTimer;
    AudioClip LoadedClip;
    AudioClip SelectSoundClip;
    
    public ModuleStatus CurrentStatus {get{return currentStatus;} protected set{currentStatus = value;}}
    public int ShipID {get{return m_ShipId;} set{m_ShipId = value;}}
    public int ID {get{return m_id;} set{m_id = value;}}
    public string ShipSprite {get{return m_ShipSprite;}}
    public string UISprite {get{return m_UISprite;}}
    public string UILounchSprite {get{return m_UILounchSprite;}}
    public string UIDoneSprite {get{return m_UIDoneSprite;}}
    public SpriteRenderer Graphics {get{return m_Graphics;} set{m_Graphics = value;}}
    public string StartSound {get{return m_StartSound;}}
    public string SelectSound {get{return m_selectSound;}}

    void Awake()
    {
        SelectSoundClip = DataLoader.LoadAudioClip(m_selectSound, AssetBundleType.audio);
    }

    protected void Update () {
        if (UsesTime <= 0)
            CurrentStatus = ModuleStatus.done;
    }

    public virtual void ActivateModule()
    {
        // The three listed launcher types do not spend a use here, because they decrement UsesTime
        // themselves when they actually fire.
        if (!(this is ShipModule_PhotonLauncher || this is ShipModule_BlockLauncher 
            || this is ShipModule_ShieldChangingTarget))
        {
            if (UsesTime > 0)
                UsesTime--;
        }

        //Means im out of actions at all
        if (UsesTime <= 0)
            return;

        CurrentStatus = ModuleStatus.inAction;
        // A module with no start sound name stops here, after the status change.
        if (string.IsNullOrEmpty(m_StartSound))
            return;

        LoadedClip = DataLoader.LoadAudioClip(m_StartSound, AssetBundleType.audio);
        var audioSource = GetComponent<AudioSource>();
        if (audioSource && LoadedClip)
        {
            audioSource.clip = LoadedClip;
            audioSource.Play();
        }

        if (!LoadedClip)
            startSound = LoadedClip;
        if (!startSound)
            return;
        if (!soundObject)
            soundObject = gameObject.AddComponent<SoundObject>();
        soundObject.PlayAudioClip(startSound);
    }

    public virtual void DeactivateModule()
    {
        CurrentStatus = ModuleStatus.charging;
    }

    /// <summary>
    /// Ignores requests for other ships or modules, requests that are not activate, and modules
    /// that are not ready. A module that is inAction or still charging therefore cannot be
    /// retriggered from the UI.
    /// </summary>
    public virtual void SelectModule(int shipID, int moduleID, ModuleStatus status, float val)
    {
        if (UsesTime <= 0)
            return;
        if (shipID != m_ShipId || moduleID != m_id)
            return;
        if (status != ModuleStatus.activate || CurrentStatus != ModuleStatus.ready)
            return;
        if (!SelectSoundClip) selectSound = SelectSoundClip;
        if (!selectSound && !soundObject)
            soundObject = gameObject.AddComponent<SoundObject>();
        if (selectSound != null && soundObject != null)
        {
            soundObject.PlayAudioClip(selectSound);
        }
        ActivateModule();
    }

    /// <summary>
    /// Counts up by frame time and broadcasts progress as a 0–1 fraction. For an 80-second charge
    /// that is 0.5 after 40 seconds. The final status is ready if uses remain, otherwise done. With
    /// isStart false, a previous timer value is resumed.
    /// </summary>
    public virtual IEnumerator ChargingCoroutine(bool isStart, float chargingTime)
    {
        if (isStart)
        {
            chargingTimer = 0;
        }
        while (chargingTimer < chargingTime) 
        {
            chargingTimer += Time.deltaTime;
            UIController.Action_SetModuleStatus(ShipID, ID, CurrentStatus, chargingTimer / chargingTime);
            yield return null;
        }
        CurrentStatus = UsesTime > 0 ? ModuleStatus.ready : ModuleStatus.done;
        UIController.Action_SetModuleStatus(ShipID, ID, CurrentStatus, 0f);
    } 
}
