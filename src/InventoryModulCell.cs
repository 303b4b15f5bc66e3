/*
 * A module slot that hides itself when the selected ship has no more module slots of its type than
 * its Number.
 */
using UnityEngine;

public class InventoryModulCell : InventoryCell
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
            // Id 0 selects the mothership; id n selects Ships[n - 1].
            _data = InventoryManager.Instance.Ships[id-1];
        }

        // Any type other than activeModule counts passive slots; with two passive slots, cells 0
        // and 1 stay visible and cell 2 hides.
        _countAvailable = ItemType == ItemType.activeModule ? _data.ActiveModules.Length : _data.PassiveModules.Length;
        gameObject.SetActive(Number < _countAvailable);
    }
}
