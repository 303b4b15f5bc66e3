/*
 * Fills the inventory screen from save data and market files. It builds the mother ship and the
 * living ships, creates each ship's weapon and module items in their slots, creates cargo items
 * and sets up the market's stock and ship for sale. CreateShips must run before CreateShipItems,
 * because the latter reads the MotherShip and Ships it stores on InventoryManager. Item objects
 * are created through InventoryDataController.CreateNewItem and added to the caller's items list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InventoryDataCreator : MonoBehaviour {

	public static void CreateShips(InventoryShipUI[] m_ShipsUI, MarketData currentMarket) {

		// The mother ship always uses UI slot 0, and ship i of the save data uses slot i + 1.
		InventoryManager.Instance.MotherShip = Profile.SaveGameData.PlayerShipsData.MotherShip;
		MapBuilder.BuildShipForInventory(InventoryManager.Instance.MotherShip, m_ShipsUI[0].ShipTransform, true);
		ShipData shipData = null;

		InventoryManager.Instance.Ships = new List<ShipData>();

		for (int i = 0; i < Profile.SaveGameData.PlayerShipsData.Ships.Count; i++) {
			// A ship with no HP gets a null placeholder, so Ships stays aligned with the save
			// list's indices and no model is built for it.
			if (Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[i] <= 0) {
				InventoryManager.Instance.Ships.Add(null);
				continue;
			}
			shipData = Profile.SaveGameData.PlayerShipsData.Ships[i];
			InventoryManager.Instance.Ships.Add(shipData);
			MapBuilder.BuildShipForInventory(shipData, m_ShipsUI[i + 1].ShipTransform, true);
			// The ship's own inventory item is passed to the UI only while a market is open.
			if (currentMarket != null) {
				InventoryItem shipItem = Profile.SaveGameData.PlayerShipsData.ShipItems[i];
				m_ShipsUI[i + 1].SetShipData(shipData, shipItem);
			} else {
				m_ShipsUI[i + 1].SetShipData(shipData, null);
			}
		}
	}

	public static void CreateShipItems(InventoryCell[] cells, InputField[] shipsNames, List<DraggableInventoryItemObject> items, GameObject baseItem) {

		List<ShipData> allShips = new List<ShipData>();
		allShips.Add(InventoryManager.Instance.MotherShip);
		allShips.AddRange(InventoryManager.Instance.Ships);

		// The list index is the ship index used for the created items and for shipsNames: 0 is the
		// mother ship and i is Ships[i - 1]. Null entries for destroyed ships are skipped.
		for (int i = 0; i < allShips.Count; i++) {

			if (allShips[i] == null) continue;

			InventoryManager.ShipsNames sn = InventoryManager.Instance._names.FirstOrDefault(x => x.ShipId == allShips[i].ShipName);
			// When a names entry matches the ship's current name, the name is replaced by a random
			// one from that entry's list.
			if (sn != null) allShips[i].ShipName = sn.ShipNames[UnityEngine.Random.Range(0, sn.ShipNames.Count)];
			shipsNames[i].text = allShips[i].ShipName;

			int weaponIndex = 0;
			int activeShipIndex = 0;
			int passiveShipIndex = 0;

			IEnumerable<InventoryCell> weaponCells = cells.Where(x => x.ItemType == ItemType.weapon);
			IEnumerable<InventoryCell> activeCells = cells.Where(x => x.ItemType == ItemType.activeModule);
			IEnumerable<InventoryCell> passvieCells = cells.Where(x => x.ItemType == ItemType.passiveModule);

			for (int j = 0; j < allShips[i].weapons.Length; j++) {
				ShipWeapons weapon = allShips[i].weapons[j];
				InventoryItem item = InventoryDataController.GetInventoryItemByData(weapon.WeaponName);
				if (item != null) {
					DraggableInventoryItemObject itemDO;
					// A weapon goes to the empty ship weapon cell whose number equals its SlotId.
					// Failing that, it goes to cells[j].
					InventoryCell _cell = cells.FirstOrDefault(x => x.Number == weapon.SlotId && x.type == CellType.ship && x.ItemType == ItemType.weapon && x.Items.Count <= 0);
					if (_cell) {
						itemDO = InventoryDataController.CreateNewItem(_cell, item, baseItem, i);
					}
					else {
						itemDO = InventoryDataController.CreateNewItem(cells[j], item, baseItem, i);
					}
					if (allShips[i].weapons[j].IsLocked) {
						itemDO.LockItem();
					}	
					items.Add(itemDO);
				}
			}

			for (int j = 0; j < allShips[i].ActiveModules.Length; j++) {
				ShipModuleData moduleAct = allShips[i].ActiveModules[j];
				InventoryItem item = InventoryDataController.GetInventoryItemByData(moduleAct.ModuleName);
				if (item == null) continue;
				// Items named "empty", in any letter case, mark an unused slot, and no object is
				// created for them.
				if (item.ItemName.ToLower() != "empty") {
					DraggableInventoryItemObject itemDO;
					// A cell is accepted while its item count is at most shipIndex, so a shipIndex
					// of 0 accepts only empty cells. The fallback cell is cells[j + 4].
					InventoryCell _cell = cells.FirstOrDefault(x => x.Number == moduleAct.SlotId && x.type == CellType.ship && x.ItemType == ItemType.activeModule && x.Items.Count <= moduleAct.shipIndex);
					if (_cell) {
						itemDO = InventoryDataController.CreateNewItem(_cell, item, baseItem, i);
						items.Add(itemDO);
						if (moduleAct.IsLocked) {
							itemDO.LockItem();
						}
					}
					else {
						itemDO = InventoryDataController.CreateNewItem(cells[j + 4], item, baseItem, i);
						items.Add(itemDO);
						if (moduleAct.IsLocked) {
							itemDO.LockItem();
						}
					}
				}
				else continue;
			}

			var defaultCase = true;
			foreach (var x in allShips[i].PassiveModules)
			{
				if(x.SlotId != 0)
				{
					defaultCase = false;
					break;
				}
			}
			var ordered = allShips[i].PassiveModules.OrderBy(x => x.SlotId);
			for (int j = 0; j < allShips[i].PassiveModules.Length; j++)
			{
				ShipModuleData modulePass = allShips[i].PassiveModules[j];
				InventoryItem item = InventoryDataController.GetInventoryItemByData(modulePass.ModuleName);
				if (item == null) continue;
				if (item.ItemName.ToLower() != "empty")
				{
					// Exceptions while placing passive modules, such as a fallback index cells[j +
					// 7] past the array, are caught and that module is skipped.
					try
					{
						DraggableInventoryItemObject itemDO;
						InventoryCell _cell = cells.FirstOrDefault(x => x.Number == modulePass.SlotId && x.type == CellType.ship && x.ItemType == ItemType.passiveModule && x.Items.Count <= modulePass.shipIndex);
						if (_cell)
						{
							itemDO = InventoryDataController.CreateNewItem(_cell, item, baseItem, i);
							items.Add(itemDO);
							if (modulePass.IsLocked)
							{
								itemDO.LockItem();
							}
						}
						else
						{
							itemDO = InventoryDataController.CreateNewItem(cells[j + 7], item, baseItem, i);
							items.Add(itemDO);
							if (modulePass.IsLocked)
							{
								itemDO.LockItem();
							}
						}
					}
					catch { }
				}
				else continue;
			}
		}
	}

	public static void CreateItemsCargo(InventoryCell[] cells, List<PlayerInventoryItem> cargo, List<DraggableInventoryItemObject> items, GameObject baseItem) {
		int cellCounter = 0;
		cargo = InventoryDataController.SortItemsByName(cargo);
		// Cargo is placed in name order, one item per cell from the first cell, and items beyond
		// the number of cells are not shown. The caller's cargo list is sorted in place.
		for (int j = 0; j < cargo.Count; j++) {
			if (cellCounter >= cells.Length) break;
			InventoryItem itm = InventoryDataController.GetInventoryItemByName(cargo[j].Name);
			items.Add(InventoryDataController.CreateNewItem(cells[cellCounter], itm, baseItem, -1));		
			cellCounter++;
		}
	}

	public static void CreateMarketItems(string marketName, List<InventoryCell> cells, List<DraggableInventoryItemObject> items, InventoryMarketShip m_MarketShip, GameObject baseItem) {

		bool isWriteInMemory = true;
		// A market saved in the game data is reused by name so its stock is kept; otherwise the
		// market file is loaded from the asset bundle.
		if (Profile.SaveGameData.SavedMarkets.Count > 0) {
			foreach (MarketData market in Profile.SaveGameData.SavedMarkets) {
				if (market.MarketName == marketName) {
					InventoryManager.Instance.CurrentMarket = market;
					isWriteInMemory = false;
					break;
				}
			}
		}
		if (isWriteInMemory)
		{
			TextAsset marketText = DataLoader.LoadDataFile(marketName, AssetBundleType.markets);
			if (marketText == null) { 
				// With no market file the market cells stop receiving raycasts, so nothing can be
				// dropped on them, and no stock is created.
				foreach (InventoryCell cell in cells ) cell.gameObject.GetComponent<Image>().raycastTarget = false;
				return;
			}
			InventoryManager.Instance.CurrentMarket = JsonBuilder.LoadData<MarketData>(new MarketData(), marketText, new StringReplacementRules[0]);
		}

		// Each call gets its own array copy, but the random items still skip cells filled by the
		// required items, because those cells already list an item.
		items.AddRange(InventoryDataController.CreateItemsInCells(InventoryManager.Instance.CurrentMarket.RequiredItems.ToArray(), cells.ToArray(), baseItem, -1));
		items.AddRange(InventoryDataController.CreateItemsInCells(InventoryManager.Instance.CurrentMarket.RandomItems.ToArray(), cells.ToArray(), baseItem, -1, InventoryManager.Instance.CurrentMarket.RandomItemsCount));

		if (InventoryManager.Instance.CurrentMarket.MarketShips.Count == 0) {
			m_MarketShip.gameObject.SetActive(false);
			return;
		}
		m_MarketShip.gameObject.SetActive(true);

		// One ship is chosen at random from the market's list. The panel is hidden when the list
		// is empty or the chosen name has no inventory item.
		int randomShip = UnityEngine.Random.Range(0, InventoryManager.Instance.CurrentMarket.MarketShips.Count);
		InventoryManager.Instance.MarketShipItem = InventoryDataController.GetInventoryItemByName(InventoryManager.Instance.CurrentMarket.MarketShips[randomShip]);
		if (InventoryManager.Instance.MarketShipItem == null) {
			m_MarketShip.gameObject.SetActive(false);
			return;
		}
		m_MarketShip.gameObject.SetActive(true);

		TextAsset shipText = DataLoader.LoadDataFile(InventoryManager.Instance.MarketShipItem.ItemData, AssetBundleType.ships);
		InventoryManager.Instance.MarketShip = JsonBuilder.LoadData<ShipData>(new ShipData(), shipText, new StringReplacementRules[0]);
		m_MarketShip.SetShipData(InventoryManager.Instance.MarketShip, InventoryManager.Instance.MarketShipItem);
		MapBuilder.BuildShipForInventory(InventoryManager.Instance.MarketShip, m_MarketShip.ShipTransform, false);

	}
	

}
