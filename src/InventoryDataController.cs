/*
 * Handles the inventory and market screen: it opens and closes the market scene, creates item
 * objects in cells, moves, swaps, buys and sells items, and looks items up by name or data key.
 * CurrentMarket holds the open market's name, and buying and selling are refused while it is null
 * or empty. Most moves end in MoveItem. MoveItem updates the cell lists and cost labels and then
 * fires the static Action_ fields, which other components subscribe to. Money is changed in
 * Profile.SaveGameData at the moment a buy or sell is accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class InventoryDataController : MonoBehaviour {


	private static string currentMarket;
	public static string CurrentMarket { 
		get => currentMarket;
		private set => currentMarket = value; 
	}

	public static void LoadMarketScene(string marketName) {
		// Only one market can be open at a time. A second call is ignored until UnloadMarketScene
		// clears the name, so the Shop scene is never loaded on top of itself.
		if (CurrentMarket != null) return;
        CurrentMarket = marketName;
		SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
	}

	public static void UnloadMarketScene() {
		// The name is cleared before the handlers run, so any subscriber that checks CurrentMarket
		// already sees the market as closed; true marks this update as the shop closing.
		CurrentMarket = null;
		Action_UpdateShips(true);
        SceneManager.UnloadSceneAsync("Shop");		
	}

	public static System.Action Action_RefreshInventory = delegate { };
	/// <summary>
	/// The default handler stores the index as the selected ship. Subscribers added later with +=
	/// run in addition to it.
	/// </summary>
	public static System.Action<int> Action_ChangeCharacter = delegate (int nm) { InventoryManager.Instance.CurrentSelectedShipIndex = nm; };
	public static System.Action<int> Action_UpdatePlayerMoney = delegate (int money) {};
	public static System.Action<bool> Action_UpdateShips = delegate (bool isCloseShop) {};
	public static System.Action Action_UpdateShipsData = delegate { };

	/// <summary>
	/// Spawns baseItem under the cell and registers it there through MoveItem with character -1, so
	/// neither the character change nor the ship update fires during setup; returns null and
	/// creates nothing when item is null.
	/// </summary>
	public static DraggableInventoryItemObject CreateNewItem(InventoryCell cell, InventoryItem item, GameObject baseItem, int characterIndex) {
		if (item == null) return null;
        DraggableInventoryItemObject newItem = Instantiate(baseItem, cell.transform).GetComponent<DraggableInventoryItemObject>();
        newItem.Item = item;
        newItem.Count = newItem.Count;
		Sprite itemSprite = DataLoader.LoadSprite(newItem.Item.Graphics, AssetBundleType.inventory);
		
		newItem.GetComponent<Image>().sprite = itemSprite;
		MoveItem(newItem, cell, characterIndex, -1);
		LocalizationController.CreateLocalizedText(newItem.gameObject, newItem.NameText, newItem.Item.ItemName);
		return newItem;
	}

	/// <summary>
	/// Sorts the given list in place with culture-sensitive string comparison and returns the same
	/// list instance, so callers see their own list reordered.
	/// </summary>
	public static List<PlayerInventoryItem> SortItemsByName(List<PlayerInventoryItem> items) {
		items.Sort(delegate (PlayerInventoryItem x, PlayerInventoryItem y) {
			return x.Name.CompareTo(y.Name);
		});
		return items;
	}

	public static InventoryItem GetInventoryItemByName(string itemName) {

		// When the manager exists its loaded data is used; otherwise the library JSON is read from
		// Resources and parsed again on every call. In both cases the result is null when no item
		// matches.
		if (InventoryManager.Instance) return InventoryManager.Instance.InventoryData.Items.Find((x) => x.ItemName == itemName);

		TextAsset inventoryTestFile = Resources.Load("Inventory/InventoryItemLibrary") as TextAsset;
		InventoryItemsData inventoryData = JsonBuilder.LoadData<InventoryItemsData>(new InventoryItemsData(), inventoryTestFile, new StringReplacementRules[0]);
		return inventoryData.Items.Find((x) => x.ItemName == itemName);

	}

	public static InventoryItem GetInventoryItemByData(string dataName) {

		if (InventoryManager.Instance) return InventoryManager.Instance.InventoryData.Items.Find((x) => x.ItemData == dataName);

		TextAsset inventoryTestFile = Resources.Load("Inventory/InventoryItemLibrary") as TextAsset;
		InventoryItemsData inventoryData = JsonBuilder.LoadData<InventoryItemsData>(new InventoryItemsData(), inventoryTestFile, new StringReplacementRules[0]);
		return inventoryData.Items.Find((x) => x.ItemData == dataName);

	}

	/// <summary>
	/// Returns the first live item whose type, ship index and cell number all match. Destroyed or
	/// null entries are skipped.
	/// </summary>
	public static DraggableInventoryItemObject GetCellItem(DraggableInventoryItemObject[] items, int shipNumber, ItemType type, int id) {
		foreach(DraggableInventoryItemObject item in items ) {
			if (!item) continue;
			if (item.Item.Type == type && item.characterIndex == shipNumber && item.CurrentCell.Number == id) return item;
		}
		return null;
	}

	/// <summary>
	/// Tries the cells in array order and stops at the first that settles the drop. A market cell
	/// ends the search at once, whether the item was sold or was already a market item.
	/// </summary>
	public static void MoveItemToCells(DraggableInventoryItemObject itemObject, InventoryCell[] cells, int CurrentCharacterIndex) {
		Action_UpdateShips(false);
		foreach (InventoryCell cell in cells) {
			if (!cell) continue;

			if (CheckMarketCell(cell.gameObject, itemObject)) {
				itemObject.characterIndex = -1;
				Action_UpdateShips(false);
				break;
			}

			// A cell counts as free when none of its listed items is alive and active, so inactive
			// leftovers do not block it.
			bool isfree = true;
			foreach (DraggableInventoryItemObject item in cell.Items) {
				if (item && item.gameObject.activeSelf) {
					isfree = false;
					break;
				}
			}
			if (isfree && (cell.ItemType == itemObject.Item.Type || cell.ItemType == ItemType.none)) {

				// A market item is charged before it moves; if the money is short the market cell
				// plays its no-money animation and the loop stops with the item left in place.
				if (itemObject.CurrentCell.type == CellType.market) {
					if (CheckMarketItem(itemObject) == false) {
						InventoryMarketCell imc = itemObject.CurrentCell as InventoryMarketCell;
						if (imc) {
							imc.AnimateNoMoney();
						}
						break;
					}
					// Untyped cells (ItemType.none) hold unassigned items, so they get ship index
					// -1. Typed cells take the current ship index.
					int character = (cell.ItemType == ItemType.none) ? -1 : CurrentCharacterIndex;
					MoveItem(itemObject, cell, character, CurrentCharacterIndex);
					break;
				}
				
				int ch = (cell.ItemType == ItemType.none) ? -1 : CurrentCharacterIndex;
				MoveItem(itemObject, cell, ch, CurrentCharacterIndex);
				break;
			}
		}
	}

	public static void MoveItemToCell(DraggableInventoryItemObject item, InventoryCell cell, int character) {

		// Buying from the market
		if (item.CurrentCell.type == CellType.market && cell.type == CellType.main)
		{
			item.PlaySound(SoundType.click);
			if (CheckMarketItem(item))
			{
				int ch = -1;
				// This branch is reached only when cell.type is CellType.main, so this test never
				// holds and ch stays -1.
				if (cell.type == CellType.ship) ch = character;
				MoveItem(item, cell, ch, character);
			}
			else
			{
				InventoryMarketCell imc = item.CurrentCell as InventoryMarketCell;
				if (imc)
				{
					imc.AnimateNoMoney();
				}
				// Assigning the same cell runs the CurrentCell setter again while keeping the item
				// in its own cell.
				item.CurrentCell = item.CurrentCell;
			}
			return;
		}

		// Selling to the market
		if (cell.type == CellType.market && item.CurrentCell.type != CellType.market)
		{
			// Sells the item if a market is open. The return value is ignored here, so with no
			// market open nothing changes.
			CheckMarketCell(cell.gameObject, item);
			Debug.Log(item.Item.ItemName);
			return;
		}

		// Moving between the player's own cells
		if (cell.type != CellType.market && item.CurrentCell.type != CellType.market)
		{
			// Items may only enter a cell of their own type or an untyped cell. Any other drop
			// falls through to the reassignment at the end.
			if (item.Item.Type == cell.ItemType || cell.ItemType == ItemType.none)
			{
				int ch = -1;
				// Only ship cells tie the item to a ship index; every other own cell gets -1.
				if (cell.type == CellType.ship)
				{
					ch = character;
					item.PlaySound(SoundType.status);
				}
				if (ch == -1)
				{
					// When a module named with "EnergyBattery" goes into a non-ship cell, the
					// value 2 is written under PlayerPrefs keys "0" to "3".
					if (item.Item.Type == ItemType.passiveModule || item.Item.Type == ItemType.activeModule)
					{
						if (item.Item.ItemName.Contains("EnergyBattery"))
						{
							PlayerPrefs.SetInt("0", 2);
							PlayerPrefs.SetInt("1", 2);
							PlayerPrefs.SetInt("2", 2);
							PlayerPrefs.SetInt("3", 2);
							Debug.Log("Generator stats cleared");
						}
					}
				}
				MoveItem(item, cell, ch, character);
				return;
			}
		}
		item.CurrentCell = item.CurrentCell;
	}

	/// <summary>
	/// Moves item from its current cell to cell, with id as the item's ship index and character as
	/// the ship to select. A character of -1 fires no event. The ship-update event fires only when
	/// the old or new cell is a ship cell and character is zero or more.
	/// </summary>
	public static void MoveItem(DraggableInventoryItemObject item, InventoryCell cell, int id, int character) {
		bool isShip = false;
		if (item.CurrentCell && item.CurrentCell.Items.Count > 0) {
			item.CurrentCell.Items.Remove(item);
			if (item.CurrentCell.type == CellType.ship) isShip = true;
		}
		// A market cell being left shows no price, and a market cell being entered shows the
		// purchase cost, for example "Cr 150" for a cost of 150.
		if (item.CurrentCell && item.CurrentCell.type == CellType.market) {
			InventoryMarketCell imc = item.CurrentCell as InventoryMarketCell;
			if (imc != null) imc.CostText.text = string.Empty; 
		}
		item.CurrentCell = cell;
		item.characterIndex = id;
		cell.Items.Add(item);
		if (character >= 0) Action_ChangeCharacter(character);
		isShip |= cell.type == CellType.ship;
		if (cell.type == CellType.market) {
			InventoryMarketCell imc = cell as InventoryMarketCell;
			if (imc != null) imc.CostText.text = "Cr " + item.Item.PurchaseCost;
		}
		if (isShip && character >= 0) Action_UpdateShips(false);
	}

	public static void SwapItems(DraggableInventoryItemObject itemOne, DraggableInventoryItemObject itemTwo, int character) {

		// Swaps with market cells are refused, and both items are reassigned to their own cells.
		if (itemOne.CurrentCell.type == CellType.market || itemTwo.CurrentCell.type == CellType.market) {
			itemOne.CurrentCell = itemOne.CurrentCell;
			itemTwo.CurrentCell = itemTwo.CurrentCell;
			return;
		}

		InventoryCell tempCell1 = itemOne.CurrentCell;
		InventoryCell tempCell2 = itemTwo.CurrentCell;
		// Each item takes the other's ship index only when it lands in a ship cell. Example:
		// itemOne in a cargo cell and itemTwo in a cell of ship 2 gives ch1 = 2 and ch2 = -1.
		int ch1 = (tempCell2.type == CellType.ship) ? itemTwo.characterIndex : -1;
		int ch2 = (tempCell1.type == CellType.ship) ? itemOne.characterIndex : -1;
		// The first move passes -1 so that only the second move selects a ship and triggers at
		// most one ship update.
		MoveItem(itemOne, tempCell2, ch1, -1);
		MoveItem(itemTwo, tempCell1, ch2, InventoryManager.Instance.CurrentSelectedShipIndex);
	}

	/// <summary>
	/// Places each named item in the first empty cell that accepts its type. A filled slot in cells
	/// is set to null so later items skip it, which means the caller's array is changed. Names that
	/// do not resolve, and items with no free cell, are skipped.
	/// </summary>
	public static List<DraggableInventoryItemObject> CreateItemsInCells(string[] itemsNames, InventoryCell[] cells, GameObject BaseItem, int id, int randomCounter = 0) {

		List<DraggableInventoryItemObject> list = new List<DraggableInventoryItemObject>();
		// With randomCounter above zero there are randomCounter passes, each picking a random name,
		// so duplicates can occur.
		int count = itemsNames.Length;
		// Example: 5 names and randomCounter 3 give 3 random picks. An empty name list keeps count
		// at 0, so Random.Range is never called with an empty range.
		if( randomCounter > 0 && itemsNames.Length > 0 ) count = randomCounter;
		for (int i = 0; i < count; i++) {
			InventoryItem item;
			if( randomCounter > 0 ) item = GetInventoryItemByName(itemsNames[UnityEngine.Random.Range(0, itemsNames.Length)]);
			else item = GetInventoryItemByName(itemsNames[i]);
			for(int j = 0; j < cells.Length; j++) {
				if (item == null) continue;
				if (!cells[j]) continue;
				if (cells[j].ItemType != item.Type && cells[j].ItemType != ItemType.none) continue;
				if (cells[j].Items.Count > 0) continue; 
				
				DraggableInventoryItemObject newItem = CreateNewItem(cells[j], item, BaseItem, id);
				list.Add(newItem);
				cells[j] = null;
				break;
			}
		}
		return list;

	}

	/// <summary>
	/// Buying: needs an open market and charges the purchase cost at once when the player can
	/// afford it. Example: money 100 and cost 100 is accepted and leaves 0.
	/// </summary>
	public static bool CheckMarketItem(DraggableInventoryItemObject item)
	{
		if (string.IsNullOrEmpty(CurrentMarket)) return false;

		int pCost = GetItemCost(item.Item.ItemName, false);
		if (Profile.SaveGameData.PlayerMoney - pCost >= 0)
		{
			Profile.SaveGameData.PlayerMoney -= pCost;
			Action_UpdatePlayerMoney(Profile.SaveGameData.PlayerMoney);
			
			return true;
		}
		return false;
	}

	/// <summary>
	/// Selling: dropping a player item on a market cell adds the sale cost and destroys the item
	/// object. A market item dropped back on a market cell returns true with no money change.
	/// </summary>
	static bool CheckMarketCell(GameObject target, DraggableInventoryItemObject item) {
		if (string.IsNullOrEmpty(CurrentMarket)) return false;

		if (target.GetComponent<InventoryMarketCell>() && item.CurrentCell.type != CellType.market)
		{

			int pCost = GetItemCost(item.Item.ItemName, true);
			Profile.SaveGameData.PlayerMoney += pCost;
			
			GameObject.Destroy(item.gameObject);
			Action_UpdatePlayerMoney(Profile.SaveGameData.PlayerMoney);
			return true;
		}

		if (target.GetComponent<InventoryMarketCell>() && item.CurrentCell.type == CellType.market)
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Looks the item up by name on every call and returns SaleCost when selling, otherwise
	/// PurchaseCost.
	/// </summary>
	public static int GetItemCost(string itemName, bool isSell = false)
	{
		InventoryItem item = GetInventoryItemByName(itemName);
		if (isSell) return item.SaleCost;
		return item.PurchaseCost;
	}
}
