/*
 * A singleton that tracks which objects sit inside nebulas and applies nebula effects to them.
 * Nebulas register with their nearest cell into a normal list or a dangerous list. A coroutine
 * re-evaluates one kind every half NebulaUpdateTimer. Each pass drops tracked objects that are no
 * longer covered and stops the effects their nebula type created, then scans the nebula cells for
 * ship occupants and attaches effects once per object. Normal nebulas require an object's whole
 * footprint to be covered, while dangerous ones require a single cell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class NebulasManager : CreateSingletonGameObject<NebulasManager>
{
    public enum NebulaType
    {
        normal,
        dangerous,
    }

    public List<Nebula> nebulasNormal = new List<Nebula>();
    public List<Nebula> nebulasDangerous = new List<Nebula>();
    List<GameObject_Base> objectsInNormalNebula = new List<GameObject_Base>();
    List<GameObject_Base> objectsInDangerousNebula = new List<GameObject_Base>();
    List<MapCell_Base> normalNebulaCells = new List<MapCell_Base>();
    List<MapCell_Base> dangerousNebulaCells = new List<MapCell_Base>();
	
    private void Start()
    {
        // Start reads BattleController.Instance without a check, so the battle controller must
        // already exist.
        BattleController.Instance.IsNebulas = true;
        StartCoroutine(NebulaCoroutine());
    }

    public void RegisterNebula(Nebula nebula, NebulaType type)
    {
        MapCell_Base cell = GameField.GetNearestCell(nebula.gameObject.transform.position);
        switch (type)
        {
            case NebulaType.normal:
                nebulasNormal.Add(nebula);
                normalNebulaCells.Add(cell);
                break;
            case NebulaType.dangerous:
                nebulasDangerous.Add(nebula);
                dangerousNebulaCells.Add(cell);
                break;
        }
    }

    /// <summary>
    /// Returns the first normal nebula cell where the ship's cells are all empty, or null if none.
    /// </summary>
    public MapCell_Base FindSafeCell(Vector2 shipCoordinate)
    {
        // Skips occupied candidates and candidates where any cell of a ship anchored there is
        // occupied.
        foreach (MapCell_Base cell in normalNebulaCells)
        {
            if (cell.CurrentObject != null)
            {
                continue;
            }
            List<MapCell_Base> shipMapCells = GameField.GetShipMapCells(cell.Id, shipCoordinate);
            if (shipMapCells.Any(shipCell => shipCell.CurrentObject != null))
            {
                continue;
            }
            // Accepts a candidate only if at least one normal nebula cell lies outside the ship's
            // footprint. With a single nebula cell that the ship covers, no cell is returned.
            if (normalNebulaCells.Except(shipMapCells).Any())
            {
                return cell;
            }
        }
        return null;
    }

    void RecalculateNebulaObjects(List<GameObject_Base> objects, List<MapCell_Base> cells, NebulaType type, bool isFullCovarege)
    {
        int cellsCount = 1;
        for (int i = 0; i < objects.Count; i++)
        {
            GameObject_Base obj = objects[i];
            if (obj == null)
                continue;

            // With full coverage, the required count is the number of cells the object occupies.
            // For example, a ship on 4 cells needs all 4 cells to be in this nebula's list;
            // otherwise 1 cell is enough.
            cellsCount = isFullCovarege ? GameField.GetObjectCells(obj.gameObject).Count : 1;

            if (!CheckNebulasСoverage(cells, obj.gameObject, cellsCount))
            {
                objects.RemoveAt(i);
                DamageEffect_Single[] effects = obj.GetComponents<DamageEffect_Single>();
                foreach (DamageEffect_Single effect in effects)
                {
                    // Only effects whose Creator equals this nebula type's name are stopped, so
                    // effects from the other nebula kind stay active.
                    if ((string)effect.Creator != type.ToString())
                        continue;
                    effect.Stop();
                }
            }
        }
        foreach (MapCell_Base cell in cells)
        {
            if (cell.CurrentObject == null)
                continue;

            cellsCount = isFullCovarege ? GameField.GetObjectCells(cell.CurrentObject).Count : 1;

            if (CheckNebulasСoverage(cells, cell.CurrentObject, cellsCount))
            {
                // Occupants without a ShipObject component give null and are ignored by
                // CheckObject.
                CheckObject(cell.CurrentObject.GetComponent<ShipObject>(), type);
            }
        }
    }

    bool CheckNebulasСoverage(List<MapCell_Base> cells, GameObject obj, int cellsCount)
    {
        // Counts the nebula cells whose current occupant is obj and compares that count with the
        // required coverage.
        return cells.Count(x => x.CurrentObject == obj) >= cellsCount;
    }

    void CheckObject(GameObject_Base obj, NebulaType type)
    {
        if (obj == null)
            return;

        // The Contains checks stop effects from stacking when the same object is seen on later
        // passes.
        if (type == NebulaType.normal && !objectsInNormalNebula.Contains(obj))
        {
            objectsInNormalNebula.Add(obj);
            AddDamageEffect(obj, type, DamageEffect_Single.Target.AccuracyNebulaPenalty, GameConstants.BaseNebulaAccuracyPenalty);
            AddDamageEffect(obj, type, DamageEffect_Single.Target.EvasionNebulaBonus, GameConstants.BaseNebulaEvasionBonus);
        }
        else if (type == NebulaType.dangerous && !objectsInDangerousNebula.Contains(obj))
        {
            AddDamageEffect(obj, type, DamageEffect_Single.Target.NebulaDamageShieldAndHP, GameConstants.DangrousNebulaDamage);
            objectsInDangerousNebula.Add(obj);
        }
    }

    void AddDamageEffect(GameObject_Base obj, NebulaType type, DamageEffect_Single.Target target, int damageValue)
    {
        DamageEffect_Single effect = obj.gameObject.AddComponent<DamageEffect_Single>();
        // The type name stored as Creator is what the removal pass matches.
        effect.Creator = type.ToString();
        effect.FocusTarget = target;
        effect.Value = damageValue;
    }

    /// <summary>
    /// Each kind is re-evaluated once per full NebulaUpdateTimer, with the two kinds offset by half
    /// a period.
    /// </summary>
    IEnumerator NebulaCoroutine()
    {
        while (true)
        {
            RecalculateNebulaObjects(objectsInNormalNebula, normalNebulaCells, NebulaType.normal, true);
            yield return new WaitForSeconds(GameConstants.NebulaUpdateTimer * 0.5f);

            RecalculateNebulaObjects(objectsInDangerousNebula, dangerousNebulaCells, NebulaType.dangerous, false);
            yield return new WaitForSeconds(GameConstants.NebulaUpdateTimer * 0.5f);
        }
    }
}
