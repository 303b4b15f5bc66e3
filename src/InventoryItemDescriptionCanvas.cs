/*
 * Shows an item's details in a panel and closes it when the first touch lands outside the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryItemDescriptionCanvas : MonoBehaviour {

	[SerializeField] private RectTransform m_DescriptionPanel;	
	[SerializeField] private Text m_DescrintionText;
	
	private Camera cam;

	// Use this for initialization
	void Start () {
		// The main camera is needed to map screen points onto the panel's rectangle.
		cam = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
		EventSystem es = null;
		es = es ?? EventSystem.current;
		StandaloneInputModuleCustom sim = es.gameObject.GetComponent<StandaloneInputModuleCustom>();
		
		sim.GetPointerDataPublic(-1, out PointerEventData ped, true);
		// Only touch input is checked. A first touch outside the panel deactivates the whole
		// object, not just the panel.
		if (Input.touchCount > 0) {
			Vector2 point = Input.GetTouch(0).position;
			if (!RectTransformUtility.RectangleContainsScreenPoint(m_DescriptionPanel, point, cam)) gameObject.SetActive(false);
		}
	}

	public void ShowDescription(InventoryItem item) {
		m_DescrintionText.text = getDescriptionText(item);
	}

	/// <summary>
	/// Builds multi-line text from the item's name, type and description, followed by fixed stat
	/// labels.
	/// </summary>
	string getDescriptionText(InventoryItem item) {
		string descr = string.Empty;
		descr = "Name: " + item.ItemName + 
			"\nType: " + item.Type + 
			"\nDescription: " + item.Description +
			"\nDamage: " +
			"\nMagazine Size: " + 
			"\nReload Time: " +
			"\nShoot Time: " +
			"\nRadius: ";
		return descr;
	}
}
