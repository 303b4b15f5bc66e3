using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
Окно переполненного трюма
*/
/// <summary>
/// Crowded cargo window, on the "CrowdedCargoCanvas" prefab that CrowdedCargo opens when the cargo
/// holds more than MaxPlayerCargo items. It has MaxPlayerCargo cargo cells, which are kept, and
/// as many drop cells as there are items, which are thrown away on closing. The player moves
/// items between the two; closing writes the cargo cells back to the profile, restarts time and
/// destroys the window.
/// </summary>
public class CrowdedCargoUI : MonoBehaviour
{
    /// <summary>
    /// The open window; null once it is closed.
    /// </summary>
    public static CrowdedCargoUI Instance;

    #region Characteristics

    //Шаблон предмета (DraggableCrowdedInventoryItemObject)
    [SerializeField]
    private GameObject m_Item;
    //Шаблон ячейки
    [SerializeField]
    private InventoryCell m_Cell;
    //Ячейки трюма, которые останутся
    [SerializeField]
    private Transform m_CargoPanel;
    //Ячейки выброшенных предметов
    [SerializeField]
    private Transform m_DropPanel;
    //Кнопка закрытия
    [SerializeField]
    private Button m_CloseButton;

    private List<InventoryCell> cargoCells = new List<InventoryCell>();
    private List<InventoryCell> dropCells = new List<InventoryCell>();

    #endregion

    #region Unity Events

    private void Awake()
    {
        Instance = this;

        // The template cell is a pattern only.
        if (m_Cell && m_Cell.transform.IsChildOf(transform))
        {
            m_Cell.gameObject.SetActive(false);
        }

        if (m_CloseButton)
        {
            m_CloseButton.onClick.AddListener(CloseCargo);
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    #endregion

    #region Cells

    /// <summary>
    /// Builds MaxPlayerCargo cargo cells and one drop cell per cargo item, then lays the profile's
    /// cargo out in its stored order: the first MaxPlayerCargo items in the cargo cells, the rest
    /// (the newest) in the drop cells. Calling it again rebuilds from the profile.
    /// </summary>
    public void BuildCargoCells()
    {
        ClearCells();

        List<PlayerInventoryItem> cargo = Profile.SaveGameData.PlayerInventory.Cargo;

        cargoCells = CreateCells(m_CargoPanel, GameConstants.MaxPlayerCargo, "CargoCell");
        dropCells = CreateCells(m_DropPanel, cargo.Count, "DropCell");

        int dropIndex = 0;
        for (int i = 0; i < cargo.Count; i++)
        {
            InventoryCell cell = i < cargoCells.Count ? cargoCells[i] : dropCells[dropIndex++];
            CreateItem(cell, cargo[i]);
        }
    }

    private List<InventoryCell> CreateCells(Transform panel, int count, string cellName)
    {
        List<InventoryCell> cells = new List<InventoryCell>();
        for (int i = 0; i < count; i++)
        {
            InventoryCell cell = Instantiate(m_Cell, panel);
            cell.gameObject.SetActive(true);
            cell.gameObject.name = cellName + (i + 1);
            cell.Number = i;
            cell.type = CellType.main;
            cell.ItemType = ItemType.none;
            cell.Items = new List<DraggableInventoryItemObject>();
            cells.Add(cell);
        }
        return cells;
    }

    /// <summary>
    /// A count above one is shown on the item.
    /// </summary>
    private void CreateItem(InventoryCell cell, PlayerInventoryItem entry)
    {
        InventoryItem item = InventoryDataController.GetInventoryItemByName(entry.Name);
        DraggableInventoryItemObject itemObject = InventoryDataController.CreateNewItem(cell, item, m_Item, -1);
        itemObject.Count = entry.Count > 1 ? entry.Count : 0;
    }

    private void ClearCells()
    {
        foreach (InventoryCell cell in cargoCells)
        {
            if (cell)
                Destroy(cell.gameObject);
        }
        foreach (InventoryCell cell in dropCells)
        {
            if (cell)
                Destroy(cell.gameObject);
        }
        cargoCells = new List<InventoryCell>();
        dropCells = new List<InventoryCell>();
    }

    private DraggableInventoryItemObject GetCellItem(InventoryCell cell)
    {
        if (!cell)
            return null;

        foreach (DraggableInventoryItemObject item in cell.Items)
        {
            if (item)
                return item;
        }
        return null;
    }

    private bool IsOwnCell(InventoryCell cell)
    {
        return cell && (cargoCells.Contains(cell) || dropCells.Contains(cell));
    }

    #endregion

    #region Moving

    /// <summary>
    /// Quick click: a kept item goes to the first free drop cell, a dropped one to the first free
    /// cargo cell. With no free cell there it goes back to its own cell.
    /// </summary>
    public void MoveItemToAnotherCells(DraggableInventoryItemObject item)
    {
        if (!item)
            return;

        List<InventoryCell> targetCells = cargoCells.Contains(item.CurrentCell) ? dropCells : cargoCells;

        InventoryCell freeCell = null;
        foreach (InventoryCell cell in targetCells)
        {
            if (cell && GetCellItem(cell) == null)
            {
                freeCell = cell;
                break;
            }
        }

        if (freeCell)
        {
            InventoryDataController.MoveItem(item, freeCell, -1, -1);
        }
        else
        {
            ReturnItem(item);
        }

        FinishMove();
    }

    /// <summary>
    /// Drop onto a cell or onto another item (either may be null): an empty cell takes the item,
    /// an occupied one swaps the two. A drop onto the item itself counts as a click, and a drop
    /// anywhere else returns it.
    /// </summary>
    public void MoveItemToCell(DraggableInventoryItemObject item, InventoryCell cell, DraggableInventoryItemObject other)
    {
        if (!item)
            return;

        if (other == item)
        {
            MoveItemToAnotherCells(item);
            return;
        }

        if (!cell && other)
        {
            cell = other.CurrentCell;
        }

        if (!IsOwnCell(cell) || cell == item.CurrentCell)
        {
            ReturnItem(item);
            FinishMove();
            return;
        }

        DraggableInventoryItemObject occupant = other ? other : GetCellItem(cell);
        if (occupant && occupant != item)
        {
            InventoryCell fromCell = item.CurrentCell;
            InventoryDataController.MoveItem(item, cell, -1, -1);
            InventoryDataController.MoveItem(occupant, fromCell, -1, -1);
        }
        else
        {
            InventoryDataController.MoveItem(item, cell, -1, -1);
        }

        FinishMove();
    }

    private void ReturnItem(DraggableInventoryItemObject item)
    {
        // Reassigning the cell puts the item back in it (the drag moved it to the canvas root).
        if (item.CurrentCell)
        {
            item.CurrentCell = item.CurrentCell;
            if (!item.CurrentCell.Items.Contains(item))
            {
                item.CurrentCell.Items.Add(item);
            }
        }
    }

    private void FinishMove()
    {
        DraggableInventoryItemObject.CurrentDraggedObject = null;
        if (DraggableInventoryItemObject.OnDragged != null)
        {
            DraggableInventoryItemObject.OnDragged(false);
        }
    }

    #endregion

    #region Closing

    /// <summary>
    /// Keeps the cargo cells' items, in cell order, as the profile's cargo; the drop cells' items
    /// are lost. Time runs again unless a battle pause is on, and the window is destroyed.
    /// </summary>
    public void CloseCargo()
    {
        if (Instance != this)
            return;

        List<PlayerInventoryItem> cargo = new List<PlayerInventoryItem>();
        foreach (InventoryCell cell in cargoCells)
        {
            DraggableInventoryItemObject item = GetCellItem(cell);
            if (!item)
                continue;

            cargo.Add(new PlayerInventoryItem(item.Item.ItemName, item.Count));
        }

        Profile.SaveGameData.PlayerInventory.Cargo = cargo;

        Instance = null;
        DraggableInventoryItemObject.CurrentDraggedObject = null;

        GameState state = CreateSingletonGameObject<GlobalGameController>.Instance.GameState;
        if (state == GameState.BattlePause || state == GameState.GamePause || state == GameState.BattleAndGamePaused)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }

        Destroy(gameObject);
    }

    #endregion
}
