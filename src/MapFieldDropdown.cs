/*
 * Editor dropdown that, after a 0.15 s wait, shows an enemy object's ship class, and that can copy
 * a base canvas's sorting onto nested canvases.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MapFieldDropdown : MonoBehaviour
{
    public FieldEditorObjectType Type;
    public DragFieldEditorObject DragObject;
    public Canvas BaseCanvas;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.15f);
        if (DragObject && Type == FieldEditorObjectType.enemy)
            GetComponent<Dropdown>().value = (int)this.DragObject.ShipClass;
    }

    public void SetOrder()
    {
        // GetComponentsInChildren includes this object itself but skips inactive children.
        foreach (Transform c in GetComponentsInChildren<Transform>())
        {
            var canvas = c.gameObject.GetComponent<Canvas>();
            if (canvas)
            {
                canvas.sortingOrder = this.BaseCanvas.sortingOrder;
                canvas.sortingLayerID = this.BaseCanvas.sortingLayerID;
            }
        }
    }
}
