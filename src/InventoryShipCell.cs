/*
 * A weapon slot that shows itself only when its Number is below the weapon count of the ship
 * picked by the character change; id 0 is the mothership.
 */
using UnityEngine;

public class InventoryShipCell : InventoryCell 
{
	protected override void Awake ()
	{
        base.Awake();

        InventoryDataController.Action_ChangeCharacter += Activate;
    }

    void OnDestroy()
    {
        InventoryDataController.Action_ChangeCharacter -= Activate;
    }

    void Activate(int id)
    {
        int _countAvailable = 0;
        ShipData _data = InventoryManager.Instance.MotherShip;

        if(id > 0)
        {
            _data = InventoryManager.Instance.Ships[id-1];
        }

        _countAvailable = _data.weapons.Length;
        // With three weapons, cells 0 to 2 are shown and cell 3 is hidden.
        gameObject.SetActive(Number < _countAvailable);
    }
}
