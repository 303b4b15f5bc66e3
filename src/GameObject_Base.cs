/*
 * Holds a combat unit's hull points, shield and crew with their caps, plus evasion, accuracy,
 * range and crew power, and applies damage, healing and death to them. Start calls
 * InitializeObject, which fills any cap still at zero from the current value and starts the shield
 * regeneration coroutine. SetDamage passes each hit through the booster lists, then the shield,
 * hull and crew, and calls DieCrew or Die when a value runs out. The Visualize methods are hooks
 * for subclasses and are called after each change. GetData and SetData copy the base values but
 * not the caps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameObject_Base : MonoBehaviour {

    #region Charaterisctick

    /// <summary>
    /// The HP setter does not clamp. Only Heal clamps HP, and SetDamage lets it drop below zero
    /// before calling Die.
    /// </summary>
    [SerializeField][Saved] protected int m_hp = 10;
    /// <summary>
    /// Invoked at the end of Die, after the object is scheduled for destruction. It starts as an
    /// empty delegate, so subscribers are optional.
    /// </summary>
    public System.Action Action_iDie = delegate { };

    [SerializeField][Saved] protected int m_shield = 10;
    /// <summary>
    /// SetDamage subtracts the sum of this list from incoming shield damage. CrewDamgeBooster and
    /// HPDamgeBooster do the same for crew and hull damage.
    /// </summary>
    [HideInInspector] public List<int> ShieldDamageBoosters = new List<int>();
    
	[SerializeField][Saved] protected int m_crew = 10;
    [HideInInspector] public List<int> CrewDamgeBooster = new List<int>();

	/// <summary>
	/// A cap of zero means "not set". InitializeObject copies the current value into any cap that
	/// is still zero and keeps caps that are already non-zero.
	/// </summary>
	[Saved] protected int maxHP;
	[Saved] protected int maxShield;
	[Saved] protected int maxCrew;

	[SerializeField] [Saved] protected int m_evasion = 10;
    /// <summary>
    /// Added to base evasion before the 0..100 clamp.
    /// </summary>
    [HideInInspector] public List<int> EvasionBonus = new List<int>();
        
	[SerializeField] [Saved] protected int m_accuracy = 60;
    /// <summary>
    /// Subtracted from base accuracy before the 0..100 clamp.
    /// </summary>
    [HideInInspector] public List<int> AccuracyPenalty = new List<int>();
    
    [SerializeField] [Saved] protected float m_Range;        
    
	[SerializeField] [Saved] protected int m_crewPower;       
    
    [HideInInspector] public List<int> HPDamgeBooster = new List<int>();
    
    /// <summary>
    /// ShieldRoutine multiplies regeneration by the sum of this list. An empty list or a zero sum
    /// counts as x1.
    /// </summary>
    protected List<int> shieldChargeBonus = new List<int>();
       
    public virtual int MaxHP
    {
        get
        {
            // Предотварщение деления на ноль
			if(maxHP == 0)
                return 1;
            return maxHP;
        }
    }

    public int HP
    {
        get { return m_hp; }
        set { m_hp = value; }
    }

    public int Shield
    {
        get { return m_shield; }
        set
        {
            // Clamps against the raw maxShield field, not MaxShield, so while that cap is still 0
            // any assignment stores 0. The shield effect object, if set, is shown only while some
            // shield remains.
            m_shield = Mathf.Clamp(value, 0, maxShield);
            if (m_ShieldEffect)
                m_ShieldEffect.SetActive(m_shield > 0);
        }
    }
    public int MaxShield
    {
        get
        {
			// Same guard as MaxHP: a cap of 0 reads as 1. The setter still stores the raw value.
			if(maxShield == 0)
				return 1;
            return maxShield;
        }
		set{maxShield = value;}
	}

    public int Crew
    {
        get { return m_crew; }
        set { m_crew = value; }
    }
	public int MaxCrew
	{
		// Unlike MaxHP and MaxShield, this has no zero guard.
		get{return maxCrew;}
	}

    public virtual int Evasion
    {
        // Example: base 10 with bonuses [5, 20] gives 35, and bonuses summing to 95 give 100.
        get { return Mathf.Clamp(m_evasion + EvasionBonus.Sum(), 0, 100); }
        set { m_evasion = value; }
    }

    public virtual int Accuracy
    {
        get
        {
			// For an object not tagged "Enemy" while a PlayerGenerator exists, twice the sensor
			// generator value is added after the clamp, so the result can go above 100. Example:
			// base 60, penalties [10], sensor 3 gives 50 + 6 = 56.
			if (PlayerGenerator.Instance != null && gameObject.tag != "Enemy")
                return Mathf.Clamp(m_accuracy - AccuracyPenalty.Sum(), 0, 100) + PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.sensor)*2;
            
            return Mathf.Clamp(m_accuracy - AccuracyPenalty.Sum(), 0, 100);
        }
        set { m_accuracy = value; }
    }

    public List<int> ShieldChargeBonus
    {
        get { return shieldChargeBonus; }
        set { shieldChargeBonus = value; }
    }

    public virtual float Range
    { 
        get { return m_Range; }
        set { m_Range = value; }
    }

    public int CrewPower
    { 
        get { return m_crewPower; }
        set { m_crewPower = value; }
    }

    public string DestroyEffect
    {
        get { return m_DestroyEffect; }
        set { m_DestroyEffect = value; }
    }

    public float LastHitTime
    {
        get { return lastHitTime; }
    }

    public bool IsNotTarget
    {
        get { return isNotTarget; }
        set { isNotTarget = value; }
    }

	/// <summary>
	/// Set to Time.time on every SetDamage call, even when boosters cut the damage to zero.
	/// </summary>
	[Saved] float lastHitTime;
	[Saved] bool isNotTarget;

    #endregion

    /// <summary>
    /// Returns the raw fields, not the property values, so bonuses, penalties and caps are left
    /// out.
    /// </summary>
    public void GetData(out int _hp, out int _shield, out int _crew, out int _evasion, out int _accuracy, out float _range, out int _crewPower, out string _destroyEffect)
    {
        _hp = m_hp;
        _shield = m_shield;
        _crew = m_crew;
        _evasion = m_evasion;
        _accuracy = m_accuracy;
        _range = m_Range;
        _crewPower = m_crewPower;
        _destroyEffect = m_DestroyEffect;
    }

    /// <summary>
    /// Writes fields directly, skipping the Shield clamp and the shield effect toggle.
    /// InitializeObject only fills caps that are still zero, so values set here after
    /// initialisation leave the caps unchanged.
    /// </summary>
    public void SetData(int _hp, int _shield, int _crew, int _evasion, int _accuracy,  float _range, int _crewPower, string _destroyEffect)
    {
        m_hp = _hp;
        m_shield = _shield;
        m_crew = _crew;
        m_evasion = _evasion;
        m_accuracy = _accuracy;
        m_Range = _range;
        m_crewPower = _crewPower;
        m_DestroyEffect = _destroyEffect;
    }

    protected LifeBar lifeBar;
    [SerializeField] public GameObject m_ShieldEffect;
	[SerializeField] protected string m_DestroyEffect;

    protected virtual void Start()
    {
        InitializeObject();
    }

    public virtual void InitializeObject()
    {       
		if(maxHP == 0)
			maxHP = HP;
		if(maxShield == 0)
            maxShield = Shield;
        if (maxCrew == 0)
            maxCrew = Crew;

        // The life bar is drawn at start only when the object begins below one of its caps, for
        // example when it starts damaged.
        if(maxHP != HP || maxShield != Shield || maxCrew != Crew)
            VisualizeLifeBar();

        // An object without a shield cap never gets the regeneration coroutine.
        if(maxShield > 0)
            StartCoroutine(ShieldRoutine());
    }

    public virtual void SetDamage(int hpDamage, int shieldDamage, int crewDamage, bool onlyShield = false)
    {
        // Each booster sum is subtracted and the result is clamped to 0..original. Example:
        // shieldDamage 10 with boosters [3] gives 7, and with [15] gives 0.
        shieldDamage = Mathf.Clamp(shieldDamage - ShieldDamageBoosters.Sum(), 0, shieldDamage);
        crewDamage = Mathf.Clamp(crewDamage - CrewDamgeBooster.Sum(), 0, crewDamage);
        hpDamage = Mathf.Clamp(hpDamage - HPDamgeBooster.Sum(), 0, hpDamage);

        lastHitTime = Time.time;

        // An onlyShield hit touches the shield alone. Hull and crew are left alone, and any damage
        // beyond the shield is discarded.
        if (onlyShield)
        {
            Shield -= shieldDamage;
        }
        else
        {
            if (hpDamage >= 0 && shieldDamage >= 0)
            {
                // The shield value before the hit is kept to work out the overflow. Example:
                // shield 4, shieldDamage 10, hpDamage 3 leaves the shield at 0 and raises hpDamage
                // to 3 + 6 = 9.
                int sh = Shield;
                Shield -= shieldDamage;

                if (shieldDamage > sh)
                    hpDamage += shieldDamage - sh;
                HP -= hpDamage;
            }

            // DieCrew fires only on the hit that takes a living object's crew from positive to
            // zero or below. It runs before crew is reduced and zeroes crew and shield itself.
            if (HP > 0 && Crew > 0 && Crew - crewDamage <= 0)
                DieCrew();

            if (crewDamage >= 0)
                Crew = Mathf.Max(Crew - crewDamage, 0);

        }
        // VisualizeDamage gets the adjusted values negated, so a 9-point hull hit is shown as -9.
        // BattleController gets the sum of the three adjusted values.
        VisualizeLifeBar();
        VisualizeDamage(hpDamage * -1, shieldDamage * -1, crewDamage * -1);

        if (BattleController.Instance)
            BattleController.Instance.RegisterDamage(this, hpDamage + shieldDamage + crewDamage);

        // Die runs last, so the visuals and the damage registration above still see a live object.
        if (HP <= 0)
            Die();
    }

    public virtual void Heal(int hpHeal, int shieldHeal, int crewHeal)
    {
        // Healing is refused for an object with no hull or no crew, so a crew-dead object cannot
        // be restored this way.
        if (HP <= 0 || Crew <= 0)
            return;

        HP += hpHeal;
        Shield += shieldHeal;
        Crew += crewHeal;

        // Crew is clamped to the raw maxCrew, while HP and Shield use the guarded cap properties.
        Crew = Mathf.Clamp(Crew, 0, maxCrew);
        HP = Mathf.Clamp(HP, 0, MaxHP);
        Shield = Mathf.Clamp(Shield, 0, MaxShield);
        
        VisualizeLifeBar();
    }

    public virtual void Die()
    {
        // Unity's null check turns false once the GameObject is destroyed, so a repeated call
        // returns here.
        if (!gameObject)
            return;

        GameField.ClearCells(gameObject);
        // Unity runs the destruction at the end of the frame, so transform can still be read
        // below.
        Destroy(gameObject);

		// если задан взрыв, то показываем его
		GameObject dieExpl = DataLoader.LoadGameObject(DestroyEffect, AssetBundleType.effects);
        if (dieExpl)
        {
            GameObject die = Instantiate(dieExpl, transform.position, transform.rotation);
            die.AddComponent<SoundObject>();

            // подчищаем
            List<ParticleSystem> effects = new List<ParticleSystem>();
            effects.Add(die.GetComponent<ParticleSystem>());
            effects.AddRange(die.GetComponentsInChildren<ParticleSystem>());

            // The explosion is kept alive for the longest start lifetime among the root and child
            // particle systems. GetComponentsInChildren also returns the root, so it may be
            // counted twice, which does not change the maximum.
            float time = 0f;
            foreach (ParticleSystem effect in effects)
            {
                if (effect && time < effect.main.startLifetime.constantMax)
                    time = effect.main.startLifetime.constantMax;
            }

            Destroy(die, time);
        }
        if (Action_iDie != null)
            Action_iDie();
    }
    
    public virtual void DieCrew()
    {        
        // A player controller is looked for first, and an enemy controller is removed only if
        // there is none. Only the controller component is destroyed, so the GameObject stays.
        PlayerController_Base player = GetComponent<PlayerController_Base>();
        if (player)
        {
            Destroy(player);
            VisualizeCrewDiedEffect();
        } 
        else
        {
            EnemyController enemy = GetComponent<EnemyController>();
            if (enemy)
            {
                Destroy(enemy);
                VisualizeCrewDiedEffect();
            }
        }       
        
        // This also stops ShieldRoutine, so a crew-dead object no longer regenerates shield.
        StopAllCoroutines();
        Shield = 0;
        Crew = 0;
    }

    /// <summary>
    /// Loops once per second until stopped. While shield is up, it adds the constant times the
    /// ShieldChargeBonus sum; bonuses [2, 1] triple it. At zero shield it waits 10 s, then restores
    /// 15% of the cap (cap 40 gives 6), followed by the usual 1 s wait. The setter keeps the shield
    /// at or below its cap.
    /// </summary>
    public virtual IEnumerator ShieldRoutine()
    {
        while (true)
        {
            if (Shield > 0)
            {
                int shieldRegenerationInSecond = GameConstants.ShieldRegenerationInSecond;
                shieldRegenerationInSecond *= ShieldChargeBonus.Sum() == 0 ? 1 : ShieldChargeBonus.Sum();
                Shield += shieldRegenerationInSecond;               
            }
            else
            {               
                yield return new WaitForSeconds(10);
                Shield = (int)(maxShield * 0.15f);
            }

            if (HP < MaxHP || Shield < MaxShield)
                VisualizeLifeBar();

            yield return new WaitForSeconds(1);
        }
    }

    public virtual void VisualizeLifeBar()
    {

    }

    public virtual void VisualizeDamage(int hp, int sh, int cr)
    {
    }

    public virtual void VisualizeCrewDiedEffect()
    {
        // Only objects with a bridge get the effect. Without weapon slots, only the hull graphics
        // are greyed.
        SpaceshipBridge_Base bridge = GetComponent<SpaceshipBridge_Base>();
        if (!bridge)
            return;       

        GameObject diedEffect = Instantiate(Resources.Load("Ships/UI_CrewDied"), transform.position, Quaternion.identity) as GameObject;
        bridge.Graphics.GetComponent<SpriteRenderer>().color = Color.gray;
        // Parented so the marker follows this object and is destroyed with it.
        diedEffect.transform.parent = transform;

        WeaponSlots_Base weaponS = GetComponent<WeaponSlots_Base>();
        if (!weaponS)
            return;        

        foreach (Weapon_Base weapon in weaponS.Weapon)
        {
            if (weapon != null)
            {
                SpriteRenderer render = weapon.GetComponent<SpriteRenderer>();
                if (render)
                    render.color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Spends crew only if at least one would remain, and returns whether it did. Example: with
    /// crew 5, spending 4 succeeds but spending 5 fails.
    /// </summary>
    public virtual bool GetCrew(int val)
    {
        if (Crew - val > 0)
        {
            Crew -= val;
            VisualizeLifeBar();
            return true;
        }
        else
        {
            return false;     
        }
    }
}
