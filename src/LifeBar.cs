/*
 * Keeps one set of shield, health and crew sliders in step with a ship. Each frame it copies
 * values from an owner object when one is set, and it also listens to UIController broadcasts,
 * acting only on those whose id equals its ID. Damage effects and floating damage numbers are made
 * by cloning hidden template objects into the template's parent, and the clones are removed by
 * name or after a delay. Subscriptions are made in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LifeBar : MonoBehaviour
{
    [SerializeField] protected Slider m_ShieldeSlider;
    [SerializeField] protected Slider m_HealthSlider;
    [SerializeField] protected Slider m_CrewSlider;

    [SerializeField] public Image m_DamageEffectImage;
    [SerializeField] protected Text m_DamageText;
    [SerializeField] private int m_id;

    private GameObject_Base _owner;
    public List<GameObject> damageEffects = new List<GameObject>();

    public int ID
    {
        get { return m_id; }
        set { m_id = value; }
    }

    protected virtual void Start()
    {
        UIController.Action_SetLifeBar += SetLifeBar;
        UIController.Action_SetLifeBarDamageEffect += SetDamageEffect;
        UIController.Action_SetLifeBarDamage += SetDamageText;

        // Without an effect template the damage text is left as it is; otherwise both templates
        // are hidden so only their clones appear.
        if (!m_DamageEffectImage)
            return;

        m_DamageEffectImage.gameObject.SetActive(false);
        m_DamageText.gameObject.SetActive(false);
    }

    public void SetOwnerObject(GameObject_Base owner)
    {
        _owner = owner;
    }

    protected void OnDestroy()
    {
        UIController.Action_SetLifeBar -= SetLifeBar;
        UIController.Action_SetLifeBarDamageEffect -= SetDamageEffect;
        UIController.Action_SetLifeBarDamage -= SetDamageText;
    }

    //Refresh UI every frame
    private void Update()
    {
        // With an owner set, these per-frame copies overwrite whatever SetLifeBar wrote on the
        // last event.
        if (_owner != null)
        {
            if (m_ShieldeSlider)
                m_ShieldeSlider.value = _owner.Shield;
            if (m_HealthSlider)
                m_HealthSlider.value = _owner.HP;
            if (m_CrewSlider)
                m_CrewSlider.value = _owner.Crew;
        }
    }

    //Set all UI parameters (for communication with outside events)
    public virtual void SetLifeBar(int id, float hp, float sh, float cr)
    {
        if (id != ID)
            return;

        if (m_ShieldeSlider)
            m_ShieldeSlider.value = sh;
        if (m_HealthSlider)
            m_HealthSlider.value = hp;
        if (m_CrewSlider)
            m_CrewSlider.value = cr;
    }

    //Create Damage Effect UI
    public virtual void SetDamageEffect(int id, string effectName, float timer, bool isDestroy)
    {
        if (id != ID || !m_DamageEffectImage)
            return;

        if (isDestroy)
        {
            // Removes only the first child whose name matches effectName, and then returns without
            // spawning anything, also when nothing matches.
            foreach (Transform child in m_DamageEffectImage.transform.parent)
            {
                if (child.gameObject.name == effectName)
                {
                    Destroy(child.gameObject);
                    return;
                }
            }
            return;
        }
        // The sprite goes onto the template before cloning so the clone carries it; the template
        // keeps the last loaded sprite.
        Sprite effectSprite = DataLoader.LoadSprite(effectName, AssetBundleType.ships);
        m_DamageEffectImage.sprite = effectSprite;

        
        GameObject newVisualEffect = GameObject.Instantiate(m_DamageEffectImage.gameObject);
        newVisualEffect.transform.SetParent(m_DamageEffectImage.transform.parent);
        newVisualEffect.transform.localScale = Vector3.one;
        newVisualEffect.SetActive(true);
        // The clone is named after the effect so a later isDestroy call with the same name can
        // find it among the siblings.
        newVisualEffect.name = effectName;
        damageEffects.Add(newVisualEffect);
        // A timer of 0 or less keeps the effect until a matching isDestroy call.
        if (timer > 0)
            Destroy(newVisualEffect, timer);
    }
    
    public virtual void SetDamageText (int id, int hp, int sh, int cr)
    {
        // The base version only checks the id and shows nothing.
        if (id != ID || !m_DamageText)
            return;
    }

    protected void CreateDamageText(string damage, Color color)
    {
        // Text and color are written onto the template, which stays hidden, so each clone starts
        // from them; the clone is placed at the template's position, scaled to 0.01 and removed
        // after one second.
        m_DamageText.text = damage;
        m_DamageText.color = color;
        var damageText = GameObject.Instantiate(m_DamageText.gameObject, m_DamageText.transform.position, Quaternion.identity);
        damageText.transform.SetParent(m_DamageText.transform.parent);
        damageText.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        damageText.SetActive(true);
        damageText.name = damage;
        Destroy(damageText, 1f);
    }
}
