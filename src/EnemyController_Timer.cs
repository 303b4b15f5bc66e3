/*
 * Enemy that acts as a battle countdown. Init registers it with BattleController, starts the
 * countdown and takes the map's MapTimer as the full duration. The coroutine fills the slider as
 * EndGameTimer runs down, then finishes the battle and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class EnemyController_Timer : EnemyController
{
    [SerializeField]
    private Slider m_Slider;
    public float EndGameTimer;

    private float maxTimer = 10f;

    public override void Init()
    {
        BattleController.Instance.Enemies.Add(this);
        StartCoroutine(TimerCoroutine());


        var jsonData = DataLoader.LoadDataFile(GlobalGameController.Instance.CurrentMapData.MapName, AssetBundleType.maps);
        // If the map file fails to load, the canvas set-up below is skipped as well.
        if (!jsonData) return;

        MapFieldData data = null;

        data = JsonBuilder.LoadData(data, jsonData);

        if (data != null)
        {
            maxTimer = data.MapTimer;
        }

        GetComponent<Canvas>().worldCamera = Camera.main;
        GetComponent<Canvas>().sortingOrder = 5;
    }

    private IEnumerator TimerCoroutine()
    {
        while (EndGameTimer > 0)
        {
            EndGameTimer -= Time.deltaTime;
			// The slider shows the elapsed share; for example, maxTimer 10 and EndGameTimer 4 give
			// 0.6.
			m_Slider.value = 1f - EndGameTimer/maxTimer;
            yield return null;
        }

        BattleController.Instance.FinishBattle();
        Destroy(gameObject);
    }
}
