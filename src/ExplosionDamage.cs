/*
 * Deals area damage once to each live GameObject_Base whose rigidbody has a collider inside a
 * circle, then plays an explosion effect. The blast fires in Start when OnStart is set, or
 * otherwise when the owning object raises Action_iDie. BuildRadius draws the damage circle as a
 * ring parented to this object. The ring and the damage circle are both centred on the
 * MapObstacle's graphics when there is one.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplosionDamage : MonoBehaviour
{
	private GameObject_Base baseObject;
    [SerializeField]
    private string m_Explosion;
    private GameObject asset;
    [SerializeField]
    private bool onStart = true;
    [SerializeField]
    private bool isRadiusEffect = true;
    [SerializeField]
    private float damageRadius = 0.92f;
    [SerializeField]
    private int damage = 50;
    /// <summary>
    /// Holds the objects already hit. It keeps an object with several colliders from taking damage
    /// more than once, and it persists between calls.
    /// </summary>
    private List<GameObject_Base> _alreadyDamaged = new List<GameObject_Base>();

    public GameObject_Base BaseObject { set => baseObject = value; }
    public string Explosion { set => m_Explosion = value; }
    public bool OnStart
    {
		get => onStart;
        set => onStart = value;
    }
    public bool IsRadiusEffect
    {
        get => isRadiusEffect;
        set => isRadiusEffect = value;
    }
    public float DamageRadius
    {
        get => damageRadius;
        set => damageRadius = value;
    }
    public int Damage
    {
        get => damage;
        set => damage = value;
    }

    void Awake()
    {
        
    }

    void Start ()
	{
		// The prefab is loaded only here, so the explosion name must be set before Start.
		asset = DataLoader.LoadGameObject(m_Explosion, AssetBundleType.effects);
        if (isRadiusEffect)
        {
            BuildRadius();
        }
		if (OnStart)
		{
            DamageExplosion();
		}
		else 
        {
			// Falls back to a GameObject_Base on the same object when BaseObject was not set.
			if (!baseObject)
			{
				baseObject = GetComponent<GameObject_Base>();
			}
			if (baseObject)
            {
				baseObject.Action_iDie += DamageExplosion;
			}
		}
	}

    private void DamageExplosion()
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(GetPosition(), damageRadius);
        foreach (Collider2D hitCollider in colliders)
        {
            if (!hitCollider || !hitCollider.attachedRigidbody)
            {
                continue;
            }
            // Targets are found through the collider's rigidbody, so a collider on a child object
            // counts for its body.
            GameObject_Base go = hitCollider.attachedRigidbody.transform.gameObject.GetComponent<GameObject_Base>();
            if (go != null)
            {
                // Skips any object whose name matches this object's parent, so a blast on a child
                // does not hit its own carrier.
                if (gameObject.transform.parent == null || go.name != gameObject.transform.parent.name)
                {
                    if(go.HP > 0 && !_alreadyDamaged.Contains(go))
                    {
                        _alreadyDamaged.Add(go);
                        // Damage goes in the second argument, the slot DamageEffect uses for
                        // shield damage.
                        go.SetDamage(0, damage, 0, false);
                    }
                }
            }
        }

        if (!string.IsNullOrEmpty(m_Explosion) && asset)
        {
            AudioSource src = asset.GetComponent<AudioSource>();
            if (src)
            {
                // Volume is set on the loaded prefab before Instantiate, so the clone starts at
                // the player's volume.
                src.volume = Profile.PlayerSettings.SoundVolume;
            }
            GameObject exp = Instantiate(asset, transform.position, transform.rotation);
            List<ParticleSystem> ps = new List<ParticleSystem>();
            ps.Add(exp.GetComponent<ParticleSystem>());

            // GetComponent returns null when the root has no ParticleSystem; the loop skips null
            // entries.
            ps.AddRange(exp.GetComponentsInChildren<ParticleSystem>());
            float maxLife = 0;
            foreach (ParticleSystem p in ps)
            {
                if (p == null)
                {
                    continue;
                }
                if (maxLife < p.main.startLifetime.constantMax)
                {
                    maxLife = p.main.startLifetime.constantMax;
                }
                List<AudioSource> audioSources = new List<AudioSource>();
                audioSources.Add(p.GetComponent<AudioSource>());
                audioSources.AddRange(p.GetComponentsInChildren<AudioSource>());
                foreach (AudioSource s in audioSources)
                {
                    if (s)
                    {
                        s.volume = Profile.PlayerSettings.SoundVolume;
                    }
                }
            }
            // The clone is removed after the longest particle start lifetime, or right away when
            // it has no particles.
            Destroy(exp, maxLife);
        }

        if (baseObject)
        {
            // Unsubscribing keeps a later Action_iDie from setting off the blast again.
            baseObject.Action_iDie -= DamageExplosion;
        }
    }

    #region Visial Radius
    private void BuildRadius()
    {
        GameObject exp = Instantiate(Resources.Load("Obstacles/ObstacleExplosionRadius") as GameObject);
        exp.transform.parent = transform;
        exp.transform.localPosition = GetLocalPosition();

        int segments = 180;
        float radius = damageRadius;
        LineRenderer line = exp.GetComponent<LineRenderer>();

        if (!line)
        {
            return;
        }

        // One extra point repeats the first and closes the ring. The step is 2 degrees, so i = 45
        // lands at 90 degrees, which is (0, radius).
        line.positionCount = (segments + 1);
        // Local space lets the ring move with this object.
        line.useWorldSpace = false;

        for (int i = 0; i <= segments; i++)
        {
            float x = radius * Mathf.Cos(i * 2 * Mathf.PI / segments);
            float y = radius * Mathf.Sin(i * 2 * Mathf.PI / segments);
            line.SetPosition(i, new Vector3(x, y, 0));
        }
    }

    private Vector3 GetLocalPosition()
    {
        MapObstacle mo = GetComponent<MapObstacle>();
        if (mo)
        {
            return mo.Graphics.transform.localPosition;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Returns the same centre as the ring, in world space.
    /// </summary>
    private Vector3 GetPosition()
    {
        MapObstacle mo = GetComponent<MapObstacle>();
        if (mo)
        {
            return mo.Graphics.transform.position;
        }
        return transform.position;
    }
    #endregion
}
