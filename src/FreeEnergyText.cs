using UnityEngine;
using UnityEngine.UI;
//Класс отображения возобновленной энергии
public class FreeEnergyText : MonoBehaviour {

    private Text m_Text;//Текст ед. енергии

    /*Запуск*/
    void Start()
    {
        m_Text = GetComponent<Text>();
        // Subscribed in Start and removed in OnDestroy.
        PlayerGenerator.Action_GeneratorChanged += changeText;
    }
    /*Уничтожение*/
    void OnDestroy()
    {
        PlayerGenerator.Action_GeneratorChanged -= changeText;
    }
    /*Присвоение значения*/
    void changeText(GeneratorType type, int val, int free, bool over)
    {
        // Only free is shown, so a change from any generator type updates it. Until the first
        // event the text keeps its scene value.
        m_Text.text = free.ToString();
    }
}
