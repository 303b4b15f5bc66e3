/*
 * Shows a cell's ID as text on the cell. Init spawns a label canvas as a child, and ViewCellInfo
 * toggles and fills that label.
 */
using UnityEngine;
using UnityEngine.UI;
/*
Класс отображения ID клетки
*/ 
public class CellID_UI : MonoBehaviour {

    //Текст ID
    [SerializeField]
    private Text m_text;

    /*Инициализация*/
    public void Init()
    {
        GameObject prefab = Resources.Load("CellIDCanvas") as GameObject;
        GameObject copy = Instantiate(prefab, transform.position, Quaternion.identity, transform);
        var iD_UI = copy.GetComponent<CellID_UI>();
        m_text = (iD_UI).m_text;

        // Only the Text reference is taken from the spawned copy. Its own CellID_UI is removed so
        // the child holds no second instance.
        Destroy(iD_UI);
        prefab = null;


    }

    /*Отображение ID на клетке*/
    public void ViewCellInfo(bool isActive, MapCell_Base cell)
    {
        if (!m_text || !m_text.gameObject)
            return;
        m_text.gameObject.SetActive(isActive);
        m_text.text = ((byte)cell.Id).ToString();
    
    }
}
