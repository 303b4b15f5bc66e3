using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*Класс отвечает за взаимодействие с трюмом*/
public class CrowdedCargo : CreateSingletonGameObject<CrowdedCargo>
{
    //Игровой объект контроллера трюма
    public GameObject CargoCanvasObject;
    //UI-контроллер
    private CrowdedCargoUI cargoUI;

    public CrowdedCargoUI CargoUI
    {
        get
        {
            return cargoUI;
        }

        set
        {
            cargoUI = value;
        }
    }

    /*Открыть трюм*/
    public void OpenCargo()
    {
        // Only one cargo canvas exists at a time; repeated calls do nothing while it is open.
        if (CargoCanvasObject)
            return;

        CargoCanvasObject = Instantiate(Resources.Load("CrowdedCargoCanvas") as GameObject);
        //Если присутствует больше одной сцены, то объект перемещается во вторую
        if (UnityEngine.SceneManagement.SceneManager.sceneCount > 1)
        {
            UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneAt(1);
            UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(CargoCanvasObject, scene);
            if (scene.rootCount > 0)
            {
                Camera camera;
                foreach (GameObject root in scene.GetRootGameObjects())
                {
                    if (root.tag == "MainCamera")
                    {
                        camera = root.GetComponent<Camera>();
                        CargoCanvasObject.GetComponent<Canvas>().worldCamera = camera;
                        break;
                    }

                }
            }
        }

        //Получаем компонент управления UI
        CargoUI = CargoCanvasObject.GetComponent<CrowdedCargoUI>();
        StartCoroutine(WaitCargo());
    }

    /*Ожидание открытия трюма*/
    IEnumerator WaitCargo()
    {
        // WaitForSeconds runs on scaled time, so the 0.1 s wait must finish before timeScale is
        // set to 0, or it would never complete. Cells are built after the wait, and play stops
        // only afterwards.
        yield return new WaitForSeconds(0.1f);
        //Построение ячеек в трюме
        CargoUI.BuildCargoCells();
        //Остановка игры
        Time.timeScale = 0f;
    }
}
