/*
 * Drag-and-drop behaviour for a stack-style inventory item. Pressing starts a delay timer and
 * turns off the item's raycast. Dragging pins the item to the pointer in world space. Releasing
 * chooses between a quick move and a drop onto the cell or item under the pointer. The timer set
 * in OnPointerDown is read in OnPointerUp, the camera cached in Awake is used on every drag frame,
 * and both kinds of move are handed to the CrowdedCargo singleton's CargoUI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//Класс, описывающий перетаскиваемый объект инвентаря, отличающийся отсутствием способа лечения, однорукости, и его много в инвентаре
public class DraggableCrowdedInventoryItemObject : DraggableInventoryItemObject, IDragHandler, IEndDragHandler, IPointerUpHandler, IPointerDownHandler
{
    private void Awake()
    {
        mainCamera = Camera.main;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        // With raycasts off on the item, the pointer hits whatever lies beneath it, so OnPointerUp
        // can read the cell or item it was dropped on.
        GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
        timer = Time.time + GameConstants.InventoryDelayDragTime;
    }

    public override void OnDrag(PointerEventData eventData)
    {
        onDrag = true;
        
        // The item is moved under the root only on the first drag frame; later frames already pass
        // this check.
        if (transform.parent != transform.root) transform.SetParent(transform.root);

        var mousePosition = Input.mousePosition;
        // ScreenToWorldPoint needs a depth in front of the camera; the result is then flattened
        // onto the z = 0 plane.
        mousePosition.z = 20f;
        var mousePositionInWorldSpace = mainCamera.ScreenToWorldPoint(mousePosition);
        mousePositionInWorldSpace.z = 0;
        transform.position = mousePositionInWorldSpace;
    }

    public override void PlaySound(int id) 
    {
        var source = GetComponent<AudioSource>();
        source.loop = false;
        source.clip = _audio[4];
        source.volume = Profile.PlayerSettings.SoundVolume;
        source.Play();
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        onDrag = false;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        GameObject overObj = null;
        if (eventData.pointerEnter != null) overObj = eventData.pointerEnter.gameObject;
        GetComponent<UnityEngine.UI.Image>().raycastTarget = true;

        // Released over nothing: the remembered cell is reassigned through the CurrentCell setter
        // and no move is requested.
        if (overObj == null)
        {
            CurrentCell = currentCell;
            return;
        }

        var anotherItem = overObj.GetComponent<DraggableInventoryItemObject>();
        var cell = overObj.GetComponent<InventoryCell>();

        // Past this check at least one of anotherItem and cell is set; the other may be null when
        // both are passed to MoveItemToCell.
        if (!anotherItem && !cell)
        {
            CurrentCell = currentCell;
            return;
        }

        // A left-button release before the delay ends counts as a click and sends the item to
        // other cells; any other release is a drop. Example: with a delay of 0.2, pressing at 10.0
        // sets timer to 10.2, so releasing at 10.1 takes the first branch.
        if (Time.time < timer && InputController.CurrentMouseCombo == InputController.MouseCombo.left)
        {
            CreateSingletonGameObject<CrowdedCargo>.Instance.CargoUI.MoveItemToAnotherCells(this);
        }
        else
        {
            CreateSingletonGameObject<CrowdedCargo>.Instance.CargoUI.MoveItemToCell(this, cell, anotherItem);
        }
    }
}
