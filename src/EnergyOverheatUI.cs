using UnityEngine;
using UnityEngine.UI;
/*
Класс отображения состояния перегрузки энергии
*/ 
public class EnergyOverheatUI : MonoBehaviour {

    //Текст  времени перезарядки перегрузки
    [SerializeField]
    private Text m_Text;

    //Иконка перезарядки
    [SerializeField]
    private Image m_addImage;
    float timer;

    //Тип генератора
    [SerializeField]
    private GeneratorType m_type;

    //Исходный цвет кнопки
    [SerializeField]
    private Color m_baseColor = Color.white;

    /*Активация обьекта*/
    void OnEnable()
    {
        // The icon is red only while this object is enabled; on disable it gets m_baseColor back.
        m_addImage.color = Color.red;
    }

    /*Дезактивация обьекта*/
    void OnDisable()
    {
        m_addImage.color = m_baseColor;
    }

    /*Обновление*/
    void Update()
    {
        if (m_Text)
        {
            // The timer is truncated and then 1 is added, so 2.3 s shows "3 sec" and 0.4 s shows
            // "1 sec"; it never shows 0 sec.
            m_Text.text = (1+ (int)PlayerGenerator.Instance.OverloadsTimers[(int)m_type])+" sec";
        }
    }
}
