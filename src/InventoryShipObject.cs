/*
 * Destroys its own GameObject whenever the ships update event fires, whatever the close flag, and
 * unsubscribes when destroyed.
 */
using UnityEngine;
using UnityEngine.Events;

public class InventoryShipObject : MonoBehaviour 
{
	void Start ()
    {
        InventoryDataController.Action_UpdateShips += DestroyShip;
    }
	
	void OnDestroy () 
    {
        InventoryDataController.Action_UpdateShips -= DestroyShip;
    }

    void DestroyShip(bool isCloseShop)
    {
        Destroy(gameObject);
    }
}
