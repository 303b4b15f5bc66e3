/*
 * Ship component that initializes its stats and life bar, keeps the bar updated every frame and
 * handles destruction. InitializeObject loads the destroy effect, hides the debris pieces, applies
 * nonzero start HP and crew, then builds the life bar. The life bar and the damage display are
 * keyed by the attached player's ID when there is one, and otherwise by the instance ID. Die
 * scatters debris, adjusts the surrendered-ship count, frees grid cells, plays the effect while
 * the ship fades, destroys the object and raises Action_iDie.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class ShipObject : GameObject_Base
{
    /// <summary>
    /// Zero keeps the inherited HP; any other number replaces it in InitializeObject.
    /// </summary>
    [HideInInspector] public int StartHP;
    [HideInInspector] public int StartCrew;

    public ShipData shipData;
    protected SpaceshipBridge_Base bridge;
    /// <summary>
    /// These are hidden at initialization and passed to DebrisController on death when the array is
    /// non-empty.
    /// </summary>
    [SerializeField] protected Debris[] m_Debris;
    protected GameObject destroyEffectPrefab;
    /// <summary>
    /// On an Enemy-tagged ship, true makes Die decrement the surrendered count for ShipLevel.
    /// </summary>
    [HideInInspector] public bool surrended;

    public int ShipLevel;
    public SpaceshipBridge_Base Bridge
    {
        get { return bridge; }
    }

    public override void InitializeObject()
    {
        base.InitializeObject();

        destroyEffectPrefab = DataLoader.LoadGameObject(DestroyEffect, AssetBundleType.effects);

        bridge = GetComponent<SpaceshipBridge_Base>();
        foreach (var item in m_Debris)
            item.gameObject.SetActive(false);

        if (StartHP != 0)
            HP = StartHP;

        if (StartCrew != 0)
            Crew = StartCrew;

        VisualizeLifeBar();
    }

    public override void VisualizeLifeBar()
    {
        // This key for UIController is computed the same way in VisualizeDamage, so both address
        // the same bar.
        int id = gameObject.GetInstanceID();

        var player = GetComponent<PlayerController_Base>();
        if (player)
            id = player.ID;

        // The canvas is created once; later calls only push new ratios.
        if (!lifeBar)
        {
            if (!bridge)
                bridge = GetComponent<SpaceshipBridge_Base>();

            var canvas = Instantiate(Resources.Load("LifeBar/LifeBarCanvas") as GameObject);
            canvas.transform.SetParent(transform);
            canvas.transform.localPosition = Vector3.zero;

            lifeBar = canvas.GetComponent<LifeBar>();

            GameObject_Base gameobject = canvas.GetComponent<GameObject_Base>();
            lifeBar.SetOwnerObject(gameobject);
            lifeBar.ID = id;
        }

        // The float casts avoid integer division: HP 30 of 120 gives 0.25 instead of 0.
        UIController.Action_SetLifeBar(id, (float)HP / (float)MaxHP, (float)Shield / (float)MaxShield, (float)Crew / (float)maxCrew);
    }
    public void Update()

    {
        VisualizeLifeBar();
    }
    public override void VisualizeDamage(int hp, int sh, int cr)

    {
        int id = gameObject.GetInstanceID();

        var player = GetComponent<PlayerController_Base>();
        if (player)
            id = player.ID;

        UIController.Action_SetLifeBarDamage(id, hp, sh, cr);
    }

    public override void Die()
    {
        if (m_Debris.Length > 0)
            CreateSingletonGameObject<DebrisController>.Instance.SetDebris(bridge.Graphics, m_Debris, 0f);

        if (gameObject)
        {
            // The key check keeps the decrement from throwing for levels not in the dictionary.
            if (gameObject.tag == "Enemy" && surrended && RewardsController.Instance.SurrenderedShips.ContainsKey(ShipLevel))
            {
                RewardsController.Instance.SurrenderedShips[ShipLevel]--;
            }

            GameField.ClearCells(gameObject);

            var graphicsCenter = bridge.CenterOfMass.transform;
            if (destroyEffectPrefab)
            {
                var destroyEffect = Instantiate(destroyEffectPrefab, graphicsCenter.position, graphicsCenter.rotation);
                destroyEffect.AddComponent<SoundObject>();

                var partSys = new List<ParticleSystem>();

                partSys.Add(destroyEffect.GetComponent<ParticleSystem>());
                partSys.AddRange(destroyEffect.GetComponentsInChildren<ParticleSystem>());

                // The effect lives as long as its longest particle start lifetime, so lifetimes
                // 1.5 and 2.5 give 2.5. The null check covers a root object with no
                // ParticleSystem.
                var destroyDelay = 0f;
                foreach (var item in partSys)
                {
                    if (item && destroyDelay < item.main.startLifetime.constantMax)
                        destroyDelay = item.main.startLifetime.constantMax;
                }

                var sr = GetComponentsInChildren<SpriteRenderer>().ToList();
                foreach (var item in sr)
                {
                    var color = item.color;
                    // Halving alpha fades the hull, for example from 1 to 0.5, during the destroy
                    // delay.
                    color.a /= 2f;

                    item.color = color;
                }
                var childLifeBar = gameObject.GetComponentInChildren<LifeBar>();
                if (lifeBar != null)
                    lifeBar.gameObject.SetActive(false);

                var graphics = gameObject.transform.Find("Ship_Graphics");
                if (graphics != null)
                {
                    Transform select = graphics.transform.Find("SelectShip");
                    if (select)
                        select.gameObject.SetActive(false);
                }
                Transform shield = gameObject.transform.Find("Shield");
                if (shield != null)
                {
                    Destroy(shield.gameObject);
                }
                // Motherships vanish at once; other ships stay for one second beside the effect.
                if (this is ShipObject_Mothership)
                    Destroy(gameObject);
                else
                    Destroy(gameObject, 1f);

                Destroy(destroyEffect, destroyDelay);
            }
            else
                Destroy(gameObject);
        }

        if (Action_iDie != null)
            Action_iDie();
    }

}
