/*
 * Player side of a ship bridge: it shows the selection radius and the destination cursor,
 * highlights the map cells the ship occupies or will occupy, and fires its weapons. Both effects
 * are created lazily from Resources the first time their property is read. positionCells holds the
 * cells currently highlighted, so each update hides the old set before showing a new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SpaceshipBridge_Player : SpaceshipBridge_Base
{
    protected PlayerController_Base player;
    protected GameObject destignationEffect;
    protected PlayerShipSelection selectionEffect;

    /// <summary>
    /// Cells highlighted last, kept so they can be hidden again.
    /// </summary>
    private List<MapCell_Base> positionCells = new List<MapCell_Base>();

    #region Properties

    public GameObject DestignationEffect
    {
        get
        {
            if (destignationEffect == null)
            {
                GameObject prefab = Resources.Load("Ships/DestignationCursor") as GameObject;
                destignationEffect = Instantiate(prefab);
            }
            return destignationEffect;
        }
    }
                

    public PlayerShipSelection SelectionEffect
    {
        get
        {
            if (!selectionEffect)
            {
                GameObject go = Instantiate(Resources.Load("Ships/RadarRadiusEffect") as GameObject);
                selectionEffect = go.GetComponent<PlayerShipSelection>();
                selectionEffect.parentBridge = this;
            }
            return selectionEffect;
        }
    }

    #endregion

    public override void InitializeBridge()
    {
        base.InitializeBridge();
        // A route already present at initialization is resumed at once.
        if (Route.Count != 0)
        {
            Move(Route);
        }
    }

    public override void StopMovement(bool isBreack = false)
    {
        // The destination cursor is hidden once no more than one route cell is left.
        if (route.Count <= 1)
        {
            DestignationEffect.SetActive(false);
        }
        // A move that is broken off also hides and forgets the highlighted cells.
        if (isBreack)
        {
            ViewCells(positionCells, false);
            positionCells = new List<MapCell_Base>();
        }

        base.StopMovement(isBreack);
    }

    public override void SelectEffect(bool isActive)
    {
        if (route.Count > 1)
        {
            DestignationEffect.SetActive(isActive);
        }
        // Uses the ship's plain range; the mothership bridge replaces it with a sensor-scaled
        // radius.
        SelectionEffect.SetRadiusEffect(isActive, Ship.Range);
    }

    public override void Shoot(GameObject_Base target, int accuracyBonus = 0, int rangeBonus = 0)
    {
        if (isWeaponStuned)
            return;

        if (!player)
            player = GetComponent<PlayerController_Base>();

        // Target cursors are shown only for the currently selected player, on the distinct current
        // targets of weapons not busy with a long shot.
        if (player.ID == CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer)
        {
            List<GameObject_Base> currentWeaponTargets = new List<GameObject_Base>();
            foreach (Weapon_Base weap in weapon.Weapon)
            {
                // The mothership's weapon list holds null for switched-off slots, so nulls are
                // skipped here and in the firing loop.
                if (weap == null)
                    continue;

                if (weap.longShotCoroutine != null)
                    continue;

                if (!currentWeaponTargets.Contains(weap.CurrentTarget))
                {
                    currentWeaponTargets.Add(weap.CurrentTarget);
                }
            }
            SceneEffectsPool.Instance.SetTargetCursorEffects(currentWeaponTargets);
        }

        foreach (Weapon_Base weap in weapon.Weapon)
        {
            if (weap == null || !weap.IsReady())
                continue;
            // Проверка - эффективно дальнобойное оружие или общее
            if (weap.WeaponData.IsAnyTarget && !(weap.WeaponData.CheckTarget))
            {
                // Such weapons fire at the passed target with isHit false and skip the range and
                // hit checks.
                weap.Shoot(target, false);
                continue;
            }

            // тягаем переданного в параметры метода врага или берем текущую цель
            GameObject_Base currentTarget = target;
            // A weapon's own current target takes priority over the one passed in.
            if (!currentTarget || weap.CurrentTarget)
            {
                currentTarget = weap.CurrentTarget;
            }

            // Если нет текущей цели и нет переданного тоже - идем нах
            if (!currentTarget)
                continue;

            // The check uses the target chosen above: the weapon's own when it is set, else the
            // one passed in.
            if (currentTarget.IsNotTarget)
                continue;

            // Не доступен ли по радиусу
            if (!IsTargetIsPossible(currentTarget, rangeBonus))
                continue;

            //  просчитываем попадает или нет
            weap.Shoot(currentTarget, CheckHit(currentTarget, accuracyBonus));
            continue;
        }
    }

    /// <summary>
    /// Points every present weapon at the same target; null slots keep their state.
    /// </summary>
    public void ForceTarget(GameObject_Base target)
    {
        foreach (Weapon_Base weap in weapon.Weapon)
        {
            if (weap)
                weap.CurrentTarget = target;
        }
    }

    /// <summary>
    /// With isActive false the cells are only hidden and the list is kept. Without a start cell the
    /// current set is shown again; with isReset it is first recomputed around the last route cell,
    /// or emptied when there is no route. With a start cell the footprint is rebuilt from that
    /// cell.
    /// </summary>
    public override void UpdateCells(bool isActive, MapCell_Base startCell, bool isReset = false)
    {
        if (!isActive)
        {
            ViewCells(positionCells, false);
            return;
        }
        if (!startCell)
        {
            if (isReset)
            {
                ViewCells(positionCells, false);
                if (route.Count > 0)
                {
                    MapCell_Base destinationCell = GameField.GetCell(route[route.Count - 1]);
                    // CellsCoordinate gives the ship's shape, so the footprint is placed around
                    // the route's final cell.
                    positionCells = GameField.GetShipMapCells(destinationCell.Id, CellsCoordinate);
                }
                else
                {
                    positionCells = new List<MapCell_Base>();
                }
            }

            ViewCells(positionCells, true);
            return;
        }

        ViewCells(positionCells, false);
        positionCells = new List<MapCell_Base>();
        positionCells = GameField.GetShipMapCells(startCell.Id, CellsCoordinate);
        ViewCells(positionCells, true);
    }

    /// <summary>
    /// Null entries in the list are skipped.
    /// </summary>
    private void ViewCells(List<MapCell_Base> cells, bool isActive)
    {
        foreach (MapCell_Base mCell in cells)
        {
            if (mCell != null)
                mCell.VisualizeCell(isActive, 0);
        }
    }

}
