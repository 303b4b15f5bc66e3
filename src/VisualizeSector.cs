/*
 * Shows the sector each frame, counting from one: SectorNumber 0 reads "SECTOR 1".
 */
using UnityEngine;
using UnityEngine.UI;

public class VisualizeSector: MonoBehaviour
{
    [SerializeField]
    private Text m_Text;

    void Update()
    {
        m_Text.text = "SECTOR " + (StarMapGenerator.SectorNumber + 1);
    }
}
