/*
 * Drives one inventory slot: a drag highlight and, while a market is open, a sliding sale-price
 * label. Awake hooks Fader to the drag event, so the overlay fades in on valid drop targets. Start
 * finds the label child and offsets it. Each frame, Update rescans the slot's draggable items,
 * picks the visible one and slides in its price. A character change restarts the slide through
 * Reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryCell : MonoBehaviour
{
    public int Number;
    public CellType type;
    public ItemType ItemType;

    [SerializeField] protected UIFader _overlayImage;

    private Transform _backgroundCost;
    private Text _backgroundCostText;
    private float _time = .5f;
    private float _delay = .25f;
    private Vector3 _targetPosition, _startPosition;
    private float _passedTime, _passedDelay;

    /// <summary>
    /// Refilled every frame from this slot's children while a market is open.
    /// </summary>
    private List<DraggableInventoryItemObject> _components = new List<DraggableInventoryItemObject>();
    /// <summary>
    /// The last visible draggable child whose name lacks "EMPTY", recomputed on each market frame.
    /// </summary>
    public DraggableInventoryItemObject _activeComponent;
	public int _currentShipId;

    protected List<DraggableInventoryItemObject> items = new List<DraggableInventoryItemObject>();
    public virtual List<DraggableInventoryItemObject> Items
    {
        get
        {
            // Recreated on read if it was set to null, so callers always get a list.
            if (items == null)
            {
                items = new List<DraggableInventoryItemObject>();
            }

            return items;
        }

        set
        {
            items = value;
        }
    }

    protected virtual void Awake ()
    {
        // Static drag event, so Fader runs on every cell at each drag start and end.
        DraggableInventoryItemObject.OnDragged += Fader;
	}

    private void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            // Both spellings of the child name are accepted.
            if (child.name == "BackgroundCost" || child.name == "BackgdoundCost")
            {
                _backgroundCost = child;
                _targetPosition = _backgroundCost.transform.localPosition;
                // Subtracting a negative y raises the label by 50 units; with a target y of -20
                // the start is 30, and Update slides it back down.
                _backgroundCost.transform.localPosition -= new Vector3(0, -50f, 0);
                _startPosition = _backgroundCost.transform.localPosition;
                _backgroundCostText = _backgroundCost.GetComponentInChildren<Text>();

                // Reset is hooked only when a label exists, since it moves the label.
                InventoryDataController.Action_ChangeCharacter += Reset;
            }
        }

        if (_overlayImage)
        {
            _overlayImage.Init(0.1f);
        }
    }

    private void Fader(bool flag)
    {
        if (!flag)
        {
            OverlayVisibility(false);
            return;
        }

        if (DraggableInventoryItemObject.CurrentDraggedObject != null)
        {
            if (type != CellType.market)
            {
                // A cell whose ItemType has the value 0 accepts any dragged item; market cells are
                // never highlighted.
                if (ItemType == DraggableInventoryItemObject.CurrentDraggedObject.Item.Type || ItemType == 0)
                {
                    // An occupied but locked slot is not offered as a drop target.
                    if (_activeComponent != null && _activeComponent.IsLocked)
                    {
                        OverlayVisibility(false);
                    }
                    else
                    {
                        OverlayVisibility(true);
                    }
                }
            }
        }
        else
        {
            OverlayVisibility(false);
        }
    }

    public void OverlayVisibility(bool flag)
    {
        if (flag)
        {
            if (_overlayImage != null)
            {
                // The overlay object is kept active in both branches; only the fade direction
                // differs.
                _overlayImage.gameObject.SetActive(true);
                _overlayImage.FadeIn();
                _overlayImage.gameObject.SetActive(true);
            }
        }
        else
        {
            if (_overlayImage != null)
            {
                _overlayImage.gameObject.SetActive(true);
                _overlayImage.FadeOut();
                _overlayImage.gameObject.SetActive(true);
            }
        }
    }

    private void CollectDraggable()
    {
        _components.Clear();
        _components.AddRange(GetComponentsInChildren<DraggableInventoryItemObject>());
    }

    private void Reset(int shipId)
    {
        if (InventoryManager.Instance.CurrentMarket != null)
        {
            try
            {
                // Ignores a repeated id and any cell without a grandparent; exceptions raised here
                // are discarded.
                if (_currentShipId != shipId && transform != null && transform.parent != null && transform.parent.parent != null)
                {
                    // Cells under a CargoPanel keep their label where it is.
                    if (!transform.parent.parent.name.Contains("CargoPanel"))
                    {
                        _currentShipId = shipId;
                        _passedTime = 0;
                        // Returning the label to its start and zeroing the progress makes Update
                        // replay the slide; the delay counter is not reset, so the replay starts
                        // at once.
                        _backgroundCost.transform.localPosition = _startPosition;
                    }
                }
            }
            catch (System.Exception) { }
        }
    }

    private void Update()
    {
        if (_components.Count < 0)
        {
            Items.Clear();
        }

        if(_overlayImage != null)
        {
            // Clears a highlight left over after a drag ends.
            if(DraggableInventoryItemObject.CurrentDraggedObject == null && _overlayImage.uiElement.alpha != 0)
            {
                OverlayVisibility(false);
            }
        }

        if (InventoryManager.Instance != null)
        { 
            if (InventoryManager.Instance.CurrentMarket != null)
            {
                // Rescanned each frame so items added or removed while trading are picked up.
                CollectDraggable();

                // Waits 0.25 s of market frames before sliding.
                if (_passedDelay < _delay)
                {
                    _passedDelay += Time.deltaTime;
                }
                else if (_backgroundCost && _backgroundCost.transform.localPosition != _targetPosition)
                {
                    // Progress grows by the frame time over 0.5 s; with 0.02 s frames it rises by
                    // 0.04 and reaches 1 after 25 frames. Lerp clamps at 1, so the label lands
                    // exactly on the target and the slide stops.
                    _passedTime += Time.deltaTime / _time;
                    _backgroundCost.transform.localPosition = Vector3.Lerp(_startPosition, _targetPosition, _passedTime);
                }

                _activeComponent = null;
                foreach (var comp in _components)
                {
                    // Later matches replace earlier ones, so the last visible non-empty child
                    // wins.
                    if (comp.gameObject.activeInHierarchy)
                    {
                        if (comp.gameObject.name.Contains("EMPTY"))
                        {
                            continue;
                        }
                        _activeComponent = comp;
                    }
                }

                // A cell without a price label (a crowded cargo cell) has no label to show or hide.
                if (_activeComponent == null)
                {
                    if (_backgroundCost)
                    {
                        _backgroundCost.gameObject.SetActive(false);
                    }
                }
                else if (_backgroundCost)
                {
                    if (_backgroundCostText != null)
                    {
                        // For an item with SaleCost 40, the label reads "Sell Cr 40".
                        _backgroundCostText.text = "Sell Cr " + _activeComponent.Item.SaleCost;
                    }

                    _backgroundCost.gameObject.SetActive(true);
                }
            }
            else
            {
                // Without an open market, or without a manager, the label is hidden.
                if (_backgroundCost)
                {
                    _backgroundCost.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (_backgroundCost)
            {
                _backgroundCost.gameObject.SetActive(false);
            }
        }
    }
}
