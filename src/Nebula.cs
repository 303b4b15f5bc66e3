/*
 * Registers the nebula with the shared manager on Start. When the nebula is dangerous, it claims
 * its nearest grid cell as RoutedObject and re-sets that mark every 0.25 seconds, so the mark
 * comes back if something else overwrites it.
 */
using UnityEngine;
using System.Collections;

public class Nebula : MonoBehaviour
{
    [SerializeField] NebulasManager.NebulaType m_Type;
    public NebulasManager.NebulaType Type
    {
        get
        {
            return m_Type;
        }
        set
        {
            m_Type = value;
        }
    }

    MapCell_Base cell;

    private void Start()
    {
        // 0 - нормальная, 1 -- опасная.
        CreateSingletonGameObject<NebulasManager>.Instance.RegisterNebula(this, m_Type);
        if (Type == NebulasManager.NebulaType.dangerous)
        {
            // The cell is looked up once, so the routine keeps marking this same cell even if the
            // nebula later moves.
            cell = GameField.GetNearestCell(transform.position);
            cell.RoutedObject = gameObject;
            StartCoroutine(UpdateDangerousCells());
        }
    }

    IEnumerator UpdateDangerousCells()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.25f);
            cell.RoutedObject = gameObject;
        }
    }
}
