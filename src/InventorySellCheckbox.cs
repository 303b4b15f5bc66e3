/*
 * Relays a yes/no sell answer to Action_SellShip, hiding itself at start and after each answer.
 */
using UnityEngine;

public class InventorySellCheckbox : MonoBehaviour
{
    private static System.Action<bool> sellAction;
    /// <summary>
    /// The empty default lets SaySell invoke it before any handler is assigned.
    /// </summary>
    public System.Action<bool> Action_SellShip = (bool isSell) => { };

    private void Start()
    {
        gameObject.SetActive(false);
    }

    public void SaySell(bool isSell)
    {
        Action_SellShip(isSell);
        gameObject.SetActive(false);
    }
}
