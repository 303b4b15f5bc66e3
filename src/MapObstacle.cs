/*
 * An obstacle on the map grid that has a life bar and a death sequence. Every frame,
 * VisualizeLifeBar creates the bar on first use from a prefab chosen by the obstacle's width in
 * cells. It shows the bar only while HP is above zero and below the maximum, and sends HP and
 * shield fractions to the UI under the object's instance ID. Die frees the object's grid cells,
 * then either plays the loaded destroy effect and dims the sprites before a delayed destroy, or
 * destroys the object at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class MapObstacle : GameObject_Base
{
    /// <summary>
    /// Size in cells; x is read as the width that picks the life bar prefab.
    /// </summary>
    [HideInInspector] public Vector2 Cells;
    public MapObstacleType ObstacleType
    {
        get
        {
            return m_type;
        }
        private set
        {
            m_type = value;
        }
    }
    [SerializeField] MapObstacleType m_type;
    public SpriteRenderer Graphics
    {
        get
        {
            return m_Graphics;
        }
        private set
        {
            m_Graphics = value;
        }
    }
    [SerializeField] SpriteRenderer m_Graphics;
    [HideInInspector] public bool[] CellsMask;
    /// <summary>
    /// Set by the first Die call so that later calls return early instead of spawning a second
    /// effect.
    /// </summary>
    bool ImDying;
    public Vector3[] DamagePoints;
    GameObject destroyEffectPrefab;

    protected override void Start ()
    {
        base.Start();
        // The effect prefab may fail to load and be null; Die then takes the plain destroy path.
        destroyEffectPrefab = DataLoader.LoadGameObject(DestroyEffect, AssetBundleType.effects);
    }

    public virtual void Update()
    {
        VisualizeLifeBar();
    }

    public override void VisualizeLifeBar()
    {
        // The instance ID is the key under which UIController updates this bar.
        int ID = gameObject.GetInstanceID();
        // The bar is hidden both at full health and at zero HP.
        if (HP >= MaxHP || HP <= 0)
        {
            if (lifeBar != null)
            {
                lifeBar.gameObject.SetActive(false);
            }
        }
        else if (HP < MaxHP && lifeBar != null)
        {
            lifeBar.gameObject.SetActive(true);
        }
        if (lifeBar == null)
        {
            // Maps width to a prefab suffix: 2 to 8 become 2, 9 becomes 3, and other widths stay
            // as they are. For example, a 5-wide obstacle loads LifeBarBaseCanvas_2 and a 1-wide
            // one loads LifeBarBaseCanvas_1.
            int wCells = (int)Cells.x;
            if (wCells > 1 && wCells < 9)
                wCells = 2;
            else if (wCells == 9)
                wCells = 3;
            GameObject baseCanvas = Instantiate(Resources.Load("LifeBarBase/LifeBarBaseCanvas_" + wCells) as GameObject);
        
            baseCanvas.transform.SetParent(transform);
            baseCanvas.transform.localPosition = Vector3.zero;
            lifeBar = baseCanvas.GetComponent<LifeBar>();
            lifeBar.ID = ID;
        }

        UIController.Action_SetLifeBar(ID, (float)HP / MaxHP, (float)Shield / MaxShield, 0f);
    }

    public override void Die()
    {
        if (gameObject == null || ImDying)
            return;
        // Cells are freed before any delay, so the grid treats them as empty while the dimmed
        // object is still visible.
        GameField.ClearCells(gameObject);
        if (destroyEffectPrefab != null)
        {
            GameObject vfx = Instantiate(destroyEffectPrefab, Graphics.transform.position, Graphics.transform.rotation);
            vfx.AddComponent<SoundObject>();
            List<ParticleSystem> allVfx = new List<ParticleSystem>();
            allVfx.Add(vfx.GetComponent<ParticleSystem>());
            allVfx.AddRange(vfx.GetComponentsInChildren<ParticleSystem>());
            // vfxTimer becomes the longest start lifetime among the root and child particle
            // systems. For example, lifetimes of 0.5 and 2 give 2 seconds. The ps check skips a
            // missing root ParticleSystem.
            float vfxTimer = 0f;
            foreach (ParticleSystem ps in allVfx)
            {
                if (ps && vfxTimer < ps.main.startLifetime.constantMax)
                {
                    vfxTimer = ps.main.startLifetime.constantMax;
                }
            }
            List<SpriteRenderer> allSRs = GetComponentsInChildren<SpriteRenderer>().ToList();
            foreach (SpriteRenderer sr in allSRs)
            {
                // Halves each sprite's alpha, so 1 becomes 0.5, to show the dying state during the
                // one-second delay.
                Color c = sr.color;
                c.a /= 2f;
                sr.color = c;
            }
            ImDying = true;
            Destroy(gameObject, 1f);
            Destroy(vfx, vfxTimer);
        }
        else
        {
            ImDying = true;
            Destroy(gameObject);
        }

        // Action_iDie is raised even when no destroy effect loaded; the object is then removed at
        // once, without dimming.
        if (Action_iDie != null)
            Action_iDie();
    }
}
