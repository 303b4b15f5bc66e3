/*
 * Turns an inventory item into a UI object the player can drag between cells, swap with another
 * item, buy from a market cell or sell. A press records the start position and parent. Dragging
 * moves the item to the root and makes it follow the mouse. End drag and pointer up then look at
 * the object under the pointer and decide whether to return, buy, move, swap or sell the item. The
 * static CurrentDraggedObject and the OnDragged event tell other code whether a drag is in
 * progress. Action_ChangeCharacter shows only the items whose characterIndex matches the selected
 * index. Money changes are written to Profile.SaveGameData.PlayerMoney and announced with
 * Action_UpdatePlayerMoney.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using TMPro;

public class DraggableInventoryItemObject : MonoBehaviour,
	IDragHandler,
	IEndDragHandler,
	IPointerUpHandler,
	IPointerDownHandler,
	IPointerEnterHandler,
	IPointerExitHandler,
	IBeginDragHandler
{
	private InventoryItem item;
	/// <summary>
	/// The setter needs a non-null value, because it reads ItemName right after storing it to
	/// rename both the GameObject and the name label.
	/// </summary>
	public InventoryItem Item
	{
		get { return item; }
		set
		{
			item = value;
			gameObject.name = Item.ItemName;
			m_NameText.text = Item.ItemName;
		}
	}

	/// <summary>
	/// Compared with the id sent by Action_ChangeCharacter to decide visibility. Selling sets it to
	/// -1, so activate stops toggling the item before it is destroyed.
	/// </summary>
	public int characterIndex = 0;
	/// <summary>
	/// One slot shared by every item. It is set when a drag begins and cleared on drop, return,
	/// buy, sell and swap.
	/// </summary>
	public static DraggableInventoryItemObject CurrentDraggedObject;

	private Text countText;

	protected InventoryCell currentCell;

	/// <summary>
	/// The setter removes the item from the old cell's Items list but leaves the new cell's list
	/// alone. It then parents the item to the new cell and resets its local position and scale.
	/// Assigning null would throw when the setter reads the new cell's transform.
	/// </summary>
	public InventoryCell CurrentCell
	{
		get { return currentCell; }
		set
		{
			if (currentCell)
			{
				currentCell.Items.Remove(this);
			}
			currentCell = value;
			transform.SetParent(currentCell.transform);
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
		}
	}

	protected Camera mainCamera;
	/// <summary>
	/// While this is true, activate does not hide or show the item, so switching characters
	/// mid-drag leaves the dragged item visible.
	/// </summary>
	protected bool onDrag = false;
	private bool isLocked = false;
	public bool IsLocked
	{
		get { return isLocked; }
	}

	[SerializeField] private Text m_CounterText;
	[SerializeField] private Text m_NameText;
	[SerializeField] private GameObject m_SelectionFrame;
	[SerializeField] private GameObject m_LockObject;

	[SerializeField] protected List<AudioClip> _audio = new List<AudioClip>();

	public Text NameText { get { return m_NameText; } }


	bool isSellPanelOpen;
	protected float timer;
	private int count;
	/// <summary>
	/// A count of zero shows an empty counter instead of "0".
	/// </summary>
	public int Count
	{
		get => count;
		set
		{
			count = value;
			m_CounterText.text = count == 0 ? string.Empty : count.ToString();
		}
	}
	[SerializeField] private TooltipUI m_Tooltip;
	public TooltipUI Tooltip { get => m_Tooltip; set => m_Tooltip = value; }

	private BoxCollider2D _collider2d;

	[SerializeField] private AudioSource _audioSource;

	private Vector3 _startPos;
	private Transform _startParent;
	public static Action<bool> OnDragged;
	private Image _image;

	/// <summary>
	/// The ship selected when the drag began. OnEndDrag sends it through Action_ChangeCharacter so
	/// the view returns to that ship after the drop.
	/// </summary>
	private int _shipIndex;

	/// <summary>
	/// Set by a swap in OnPointerUp. OnEndDrag later uses these to rebuild the two cells' Items
	/// lists.
	/// </summary>
	private bool _isSwapped = false;
	private InventoryCell _itemOneCell;
	private InventoryCell _itemTwoCell;


	/// <summary>
	/// Adds a BoxCollider2D at runtime and subscribes activate to character changes. OnDestroy
	/// removes that subscription.
	/// </summary>
	private void Awake()
	{
		_image = GetComponent<Image>();
		_collider2d = gameObject.AddComponent<BoxCollider2D>();
		_collider2d.size = new Vector2(170, 120);

		mainCamera = Camera.main;
		InventoryDataController.Action_ChangeCharacter += activate;
		m_SelectionFrame.SetActive(false);
		_image.raycastTarget = true;
	}

	/// <summary>
	/// Removes the item from its cell's list so the cell does not keep a reference to a destroyed
	/// item.
	/// </summary>
	private void OnDestroy()
	{
		InventoryDataController.Action_ChangeCharacter -= activate;
		if (CurrentCell)
		{
			currentCell.Items.Remove(this);
		}
	}

	/// <summary>
	/// For example, characterIndex 2 with id 2 makes the item active, and id 0 hides it. After
	/// toggling, it announces the current drag state again to OnDragged listeners.
	/// </summary>
	private void activate(int id)
	{
		if (characterIndex < 0 || onDrag)
		{
			return;
		}
		gameObject.SetActive(id == characterIndex);

		if (OnDragged != null)
		{
			OnDragged(CurrentDraggedObject != null);
		}
	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		// Hovering plays _audio entry 4, shows the selection frame and opens the tooltip for this
		// item.
		PlaySound(4);
		m_SelectionFrame.SetActive(true);
		m_Tooltip.EnableTooltip(item, this);
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		m_SelectionFrame.SetActive(false);
		m_Tooltip.DisableGameObject();
	}

	public virtual void OnBeginDrag(PointerEventData eventData)
	{
		// A right button drag is ignored, because the right button opens the sell panel in
		// TryOpenSellPanel.
		if (IsLocked || Input.GetKey(KeyCode.Mouse1)) { return; }

		PanelWorking(false);

		// Dragging an item that is not in a market cell while a market is open fades the overlay
		// in from alpha 0. Dropping on that overlay in OnPointerUp sells the item.
		if (transform.parent.GetComponent<InventoryMarketCell>() == null && InventoryDataController.CurrentMarket != null)
		{
			InventoryManager.Instance.OverlayPanel.gameObject.SetActive(true);
			InventoryManager.Instance.OverlayPanel.uiElement.alpha = 0;
			InventoryManager.Instance.OverlayPanel.FadeIn();
		}

		CurrentDraggedObject = this;
		if (OnDragged != null)
			OnDragged(true);

		if (InventoryManager.Instance)
			_shipIndex = InventoryManager.Instance.CurrentSelectedShipIndex;
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		_isSwapped = false;
		if (isLocked) { return; }

		bool selling = TryOpenSellPanel();
		if (!selling)
		{
			_startPos = transform.position;
			_startParent = transform.parent;
			_image.raycastTarget = false;
			timer = Time.time + GameConstants.InventoryDelayDragTime;
		}
	}
	
	/// <summary>
	/// Parenting to the root lifts the item out of its cell. The fixed z value gives
	/// ScreenToWorldPoint a depth in front of the camera.
	/// </summary>
	public virtual void OnDrag(PointerEventData eventData)
	{
		if (isLocked || Input.GetKey(KeyCode.Mouse1)) { return; }

		onDrag = true;

		if (transform.parent != transform.root)
		{
			transform.SetParent(transform.root);
		}

		Vector3 mousePosition = Input.mousePosition;
		mousePosition.z = 20;
		transform.position = mainCamera.ScreenToWorldPoint(mousePosition);
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
		if (eventData.button == PointerEventData.InputButton.Right) { return; }

		int index = InventoryManager.Instance.CurrentSelectedShipIndex;

		// Released over nothing: the item goes back to where it started, and the ship that was
		// selected at drag start is selected again.
		if (eventData.pointerEnter == null)
		{
			transform.position = _startPos;
			InventoryDataController.Action_ChangeCharacter(_shipIndex);
			transform.SetParent(_startParent);
			_image.raycastTarget = true;
			onDrag = false;
			CurrentDraggedObject = null;
			OnDragged(false);
			return;
		}

		if (isLocked)
		{
			return;
		}

		var _overCell = eventData.pointerEnter.GetComponent<InventoryCell>();
		var _overModulCell = eventData.pointerEnter.GetComponent<InventoryModulCell>();
		var shipCell = eventData.pointerEnter.GetComponent<InventoryShipCell>();

		// This reduces to "mothership-only and the selected ship index is not 0". For example,
		// with ship 1 selected such an item is sent back, and with ship 0 it goes on to the checks
		// below.
		if (Item.isMatherShipOnly && !(Item.isMatherShipOnly && InventoryManager.Instance.CurrentSelectedShipIndex == 0))
		{
			transform.position = _startPos;
			transform.SetParent(_startParent);
			_image.raycastTarget = true;
		}
		else
		{
			int costItem = InventoryDataController.GetItemCost(item.ItemName);
			
			// Because && binds tighter than ||, this reads as (came from a market cell and money
			// minus cost is at most 0) or (dropped on its own start cell).
			if (_startParent != null && _startParent.GetComponent<InventoryCell>().type == CellType.market && (Profile.SaveGameData.PlayerMoney - costItem) <= 0 ||
				(_overCell != null && _overCell.gameObject == _startParent.gameObject))
			{
				// The inner check uses < 0 while the outer one uses <= 0, so leaving exactly zero
				// money takes the move path below when the item is dropped on a cell.
				if (_startParent.GetComponent<InventoryCell>().type == CellType.market && (Profile.SaveGameData.PlayerMoney - costItem) < 0)
				{
				Debug.Log("111");
					// The no-money animation and sound play only when the item was dropped outside
					// a market cell. In every case it returns to its start.
					if(_overCell == null || _overCell.type != CellType.market)
					{
						InventoryManager.Instance.m_NoMoneyAnimator.SetTrigger("Start");
						PlaySound(1);
					}
					transform.position = _startPos;
					transform.SetParent(_startParent);
					_image.raycastTarget = true;
				}
				else if (_overCell == null)
				{
					// Dropped over something that is not a cell: the item goes back.
					transform.position = _startPos;
					transform.SetParent(_startParent);
				}
				else
				{
					// The move sound plays only when the target differs from the start cell.
					if (_startParent.GetComponent<InventoryCell>() != _overCell)
						PlaySound(0);
					// Money is charged only when the item leaves a market cell for a cell that is
					// not a market.
					if (_startParent.GetComponent<InventoryCell>().type == CellType.market && _overCell.type != CellType.market)
					{
						Profile.SaveGameData.PlayerMoney -= costItem;
					}

					// Ship cells get the selected ship index as shipId, and all other cells get
					// -1.
					int shipId = -1;
					if (_overCell.type == CellType.ship)
						shipId = InventoryManager.Instance.CurrentSelectedShipIndex;


					InventoryDataController.MoveItem(this, _overCell, shipId, InventoryManager.Instance.CurrentSelectedShipIndex);
				}

				// Shared end of this branch. Money is announced again because it may have changed
				// above.
				onDrag = false;
				CurrentDraggedObject = null;
				if (OnDragged != null)
					OnDragged(false);
				_image.raycastTarget = true;
				InventoryDataController.Action_UpdatePlayerMoney(Profile.SaveGameData.PlayerMoney);
				return;
			}


			// A cell whose item type matches takes the item directly.
			if (_overCell != null && _overCell.ItemType == Item.Type)
			{
				InventoryDataController.MoveItemToCell(this, _overCell, InventoryManager.Instance.CurrentSelectedShipIndex);
				_image.raycastTarget = true;
			}

			// A typeless cell repeats the money check, based on the item's CurrentCell. With money
			// 30 and cost 30, the result 0 fails the check and the no-money animation plays.
			if (_overCell != null && _overCell.ItemType == ItemType.none)
			{

				int costItem2 = InventoryDataController.GetItemCost(item.ItemName);

				if (CurrentCell.type == CellType.market && (Profile.SaveGameData.PlayerMoney - costItem2) <= 0)
				{
					PlaySound(1);
					InventoryManager.Instance.m_NoMoneyAnimator.SetTrigger("Start");
				}
				else
				{
					InventoryDataController.MoveItemToCell(this, _overCell, InventoryManager.Instance.CurrentSelectedShipIndex);

				}
				_image.raycastTarget = true;
			}
			else if (_overModulCell != null && _overModulCell.ItemType == item.Type)
			{
				if (_startParent.GetComponent<InventoryCell>().type == CellType.market)
				{
					MoveItemToShip(_overModulCell);
				}
				CurrentCell = _overModulCell;
				_image.raycastTarget = true;
			}
			else if (shipCell != null && shipCell.ItemType == Item.Type)
			{
				if (_startParent.GetComponent<InventoryCell>().type == CellType.market)
				{
					MoveItemToShip(shipCell);
				}
				CurrentCell = shipCell;
				_image.raycastTarget = true;
			}
			else if (_overModulCell != null && _overModulCell.ItemType == item.Type)
			{
				if (_startParent.GetComponent<InventoryCell>().type == CellType.market)
				{
					MoveItemToShip(_overModulCell);
				}
				CurrentCell = _overModulCell;
				_image.raycastTarget = true;
			}
			else if (_overCell == null || _overCell.gameObject == null)
			{
				transform.position = _startPos;
				transform.SetParent(_startParent);
				_image.raycastTarget = true;
			}
			else
			{
				transform.position = _startPos;
				transform.SetParent(_startParent);
				_image.raycastTarget = true;
			}
		}



		// Common cleanup for every path that did not return early: drag state is cleared and the
		// ship captured at drag start is selected again.
		onDrag = false;
		CurrentDraggedObject = null;
		OnDragged(false);
		_image.raycastTarget = true;
		InventoryDataController.Action_ChangeCharacter(_shipIndex);
        
		// After a swap, both cells' Items lists are rebuilt from the item objects that are
		// actually their children, so each list matches the hierarchy.
		if(_isSwapped)
		{
			// Reassigning the same cell runs the setter again, which removes the item from that
			// cell's list and snaps it back to the cell's local origin.
			CurrentCell = currentCell;
			_isSwapped = false;

			_itemOneCell.Items.Clear();
			for (int i = 0; i < _itemOneCell.transform.childCount; i++)
			{
				var child =  _itemOneCell.transform.GetChild(i).GetComponent<DraggableInventoryItemObject>();
				if(child != null)
				{
					_itemOneCell.Items.Add(child);
				}				
			}

			_itemTwoCell.Items.Clear();
			for (int i = 0; i < _itemTwoCell.transform.childCount; i++)
			{
				var child =  _itemTwoCell.transform.GetChild(i).GetComponent<DraggableInventoryItemObject>();
				if(child != null)
				{
					_itemTwoCell.Items.Add(child);
				}				
			}
		}
	}

	/// <summary>
	/// Moves the item out of the market only when CheckMarketItem accepts it. Ship cells get the
	/// selected ship index as shipId, and other cells get -1.
	/// </summary>
	private void MoveItemToShip(InventoryCell cell)
	{
		if(InventoryDataController.CheckMarketItem(this))
		{
			PlaySound(0);
			int shipId = -1;
			if (cell.type == CellType.ship)
				shipId = InventoryManager.Instance.CurrentSelectedShipIndex;


			InventoryDataController.MoveItem(this, cell, shipId, InventoryManager.Instance.CurrentSelectedShipIndex);

		}
		_image.raycastTarget = true;
	}

	public void PanelWorking(bool flag)
	{
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
		// Released over nothing: the item returns to its start and the overlay fades out.
		if (eventData.pointerEnter == null)
		{
			transform.position = _startPos;
			transform.SetParent(_startParent);
			_image.raycastTarget = true;
			onDrag = false;
			CurrentDraggedObject = null;
			if (OnDragged != null)
				OnDragged(false);
			_image.raycastTarget = true;

			InventoryManager.Instance.OverlayPanel.FadeOut();
			Debug.Log("1");
			return;
		}

		// While the sell confirmation is open, the release is ignored.
		if (isSellPanelOpen) { return; };

		if (isLocked) { return; };

		// Searches the whole scene for every Image and hides those whose GameObject name contains
		// "Tooltip".
		Image[] tooltips = FindObjectsOfType<Image>();
		foreach (var tooltip in tooltips)
		{
			if (tooltip.gameObject.name.Contains("Tooltip")) tooltip.gameObject.SetActive(false);
		}

		if (transform.parent.GetComponent<InventoryMarketCell>() == null && InventoryDataController.CurrentMarket != null)
		{
			InventoryManager.Instance.OverlayPanel.FadeOut();
		}

		// Dropping on the overlay sells the item for GetItemCost with the second argument true.
		// Setting characterIndex to -1 keeps activate from toggling the item before Destroy runs.
		if (InventoryManager.Instance.OverlayPanel.gameObject == eventData.pointerEnter.gameObject && InventoryDataController.CurrentMarket != null)
		{
			int costItem = InventoryDataController.GetItemCost(item.ItemName, true);
			// Items whose name contains "EnergyBattery" also set four PlayerPrefs entries to 2.
			if (item.ItemName.Contains("EnergyBattery"))
			{
				PlayerPrefs.SetInt("0", 2);
				PlayerPrefs.SetInt("1", 2);
				PlayerPrefs.SetInt("2", 2);
				PlayerPrefs.SetInt("3", 2);
				Debug.Log("Generator stats cleared");
			}

			Profile.SaveGameData.PlayerMoney += costItem;
			InventoryDataController.Action_UpdatePlayerMoney(Profile.SaveGameData.PlayerMoney);
			characterIndex = -1;
			InventoryDataController.Action_UpdateShips(false);
			PlaySound(0);
			_image.raycastTarget = true;
			CurrentDraggedObject = null;
			OnDragged(false);
			Destroy(gameObject);
			return;
		}
		else if (InventoryDataController.CurrentMarket != null && Input.GetKeyUp(KeyCode.Mouse0) && transform.parent.GetComponent<InventoryMarketCell>() != null)
		{

			var cargoInventoryCells = InventoryManager.Instance.m_CargoInventoryCells;
			int costItem = InventoryDataController.GetItemCost(item.ItemName);
			if (cargoInventoryCells.ToList().FirstOrDefault(x => x.Items.Count <= 0) != null && (Profile.SaveGameData.PlayerMoney - costItem) >= 0)
			{
				PlaySound(0);
				Debug.Log("1");
				CurrentDraggedObject = null;
				_image.raycastTarget = true;
			}
			else
			{
				PlaySound(1);
				Debug.Log("1");
				InventoryManager.Instance.m_NoMoneyAnimator.SetTrigger("Start");
				CurrentDraggedObject = null;
				_image.raycastTarget = true;
				return;
			}
			Debug.Log("1");
			InventoryDataController.MoveItemToCells(this, cargoInventoryCells, InventoryManager.Instance.CurrentSelectedShipIndex);
			CurrentDraggedObject = null;
			_image.raycastTarget = true;
			return;
		}
		// Released on another item: market items never swap. If either item is mothership-only,
		// the swap happens only when ship 0 is selected.
		DraggableInventoryItemObject anotherItem = eventData.pointerEnter.GetComponent<DraggableInventoryItemObject>();
		DraggableInventoryItemObject me = this;
		if (anotherItem != null)
		{
			if (CurrentCell.type == CellType.market || anotherItem.CurrentCell.type == CellType.market)
			{
				return;
			}
			else
			{
				if (me.Item.isMatherShipOnly || anotherItem.Item.isMatherShipOnly)
				{
					if (InventoryManager.Instance.CurrentSelectedShipIndex != 0)
					{
						return;
					}
				}
			}


			// Only an unlocked item of the same type is swapped. Both items are removed from their
			// cells' lists, then each is moved into the other's cell with the other's
			// characterIndex, read before either move.
			if (anotherItem.Item.Type == Item.Type && !anotherItem.IsLocked)
			{
				_itemOneCell = CurrentCell;
				_itemTwoCell = anotherItem.CurrentCell;
				
				GameObject cellCur = CurrentCell.gameObject;
				GameObject cellOv = anotherItem.CurrentCell.gameObject;
				CurrentCell.Items.Remove(me);
				anotherItem.CurrentCell.Items.Remove(anotherItem);

				int charIndex = characterIndex;
				int itemInd = anotherItem.characterIndex;

				InventoryDataController.MoveItemToCell(me, _itemTwoCell, itemInd);
				InventoryDataController.MoveItemToCell(anotherItem, _itemOneCell, charIndex);

				CurrentDraggedObject = null;
				_image.raycastTarget = true;

				_isSwapped = true;
			
				if(me.characterIndex != -1) 
				{
					InventoryDataController.Action_ChangeCharacter(me.characterIndex);
				}

				// Invoke finds RefreshObject by its name, so renaming that method silently stops
				// the ship refresh that runs 0.1 seconds after a swap.
				Invoke("RefreshObject", .1f);
				return;
			}
		}

		
		_image.raycastTarget = true;
		PanelWorking(true);
	}

	public void RefreshObject()
	{
		InventoryDataController.Action_UpdateShips(false);
    }

	/// <summary>
	/// The id indexes _audio directly. The calls here use 0, 1 and 4, so the list needs at least
	/// five clips or the lookup throws.
	/// </summary>
	public virtual void PlaySound(int id)
	{
		InventoryManager.Instance.PlaySound(_audio[id]);
	}
	bool TryOpenSellPanel()
	{
		// A right click outside a market cell opens a sell confirmation. Confirming pays the sell
		// price and destroys the item; cancelling only clears isSellPanelOpen.
		if (InventoryDataController.CurrentMarket != null && Input.GetKey(KeyCode.Mouse1) && !isLocked && transform.parent.GetComponent<InventoryMarketCell>() == null)
		{
			// Setting this flag makes OnPointerUp return early until the panel's confirm or cancel
			// callback clears it.
			isSellPanelOpen = true;
			SellItemPanel.SellItemPanelObj.Init(() =>
			{
				int costItem = InventoryDataController.GetItemCost(item.ItemName, true);
				Debug.Log("sell");
				Profile.SaveGameData.PlayerMoney += costItem;
				InventoryDataController.Action_UpdatePlayerMoney(Profile.SaveGameData.PlayerMoney);
				characterIndex = -1;
				InventoryDataController.Action_UpdateShips(false);
				isSellPanelOpen = false;
				PlaySound(0);
				Destroy(gameObject);

			}, () =>
			{
				isSellPanelOpen = false;
				_image.raycastTarget = true;
			});
			return true;
		}
		return false;
	}

	void OnMouseOver()
	{
	}
	/// <summary>
	/// A locked item shows its lock object and ignores pointer down, drag and end drag. It also
	/// cannot be the target of a swap.
	/// </summary>
	public void LockItem()
	{
		m_LockObject.SetActive(true);
		isLocked = true;
	}
	public void UnlockItem()
	{
		m_LockObject.SetActive(false);
		isLocked = false;
	}
}
