using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//Класс исправления компоновки кнопок боевого меню
public class FixLayoutInBattleMenu : MonoBehaviour {

    //Метод Start
    IEnumerator Start()
    {
        //Получаем компонент грппы горизонтальной компоновки
        HorizontalLayoutGroup layoutGroup = GetComponent<HorizontalLayoutGroup>();
        //Дезактивируем
        layoutGroup.enabled = false;
        //Пропускаем кадр
        yield return null;
        // The layout group is re-enabled one frame after being disabled, forcing a fresh layout
        // pass. The loop body runs once, then this component removes itself.
        while (layoutGroup.enabled == false)
        {
            yield return null;
            layoutGroup.enabled = true;
        }
        //Уничтожаем компонент
        Destroy(this);
    } 
}
