/*
 * Shows the selected character's index in a text label whenever Action_ChangeCharacter fires, and
 * calls createCharacterSelectButtons by name shortly after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryCharacterWindow : MonoBehaviour
{
    [SerializeField] private Transform m_CharacterAvatarPanel;
    [SerializeField] private GameObject m_GaracterSelectButton;
    [SerializeField] private Text m_NameCurrentCharacter;

    void Start()
    {
        InventoryDataController.Action_ChangeCharacter += changeCharacterName;
        Invoke("createCharacterSelectButtons", 0.01f);
    }

    private void OnDestroy()
    {
        InventoryDataController.Action_ChangeCharacter -= changeCharacterName;
    }

    /// <summary>
    /// Displays the raw index as text, such as "2".
    /// </summary>
    private void changeCharacterName(int characterIndex)
    {
        m_NameCurrentCharacter.text = characterIndex.ToString();
    }

   
}
