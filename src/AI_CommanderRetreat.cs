/*
 * Decides whether the enemy fleet gives up the battle. CheckFleetRetreat applies each type's
 * condition and, when it is met, calls Retreat. Retreat rolls against the map's chance and either
 * shows the escape canvas or starts the evade quest, then turns the fleet into chickens.
 */
using UnityEngine;

public class AI_CommanderRetreat : MonoBehaviour {

	public static bool CheckFleetRetreat(AI_BaseBehaviourType AItype, AI_BattleSituation currentSituation)
    {
        switch (AItype)
        {
            case AI_BaseBehaviourType.aggressor:
                break;
            case AI_BaseBehaviourType.calm:
                // Calm retreats when one enemy is left or the rating is catastrophic; aggressors
                // never retreat.
                if (BattleController.Instance.Enemies.Count == 1 ||
                    currentSituation == AI_BattleSituation.catastrophic)
                    return Retreat();
                break;
            case AI_BaseBehaviourType.chicken:
                if (currentSituation == AI_BattleSituation.catastrophic || currentSituation == AI_BattleSituation.bad)
                    return Retreat();
                break;
            case AI_BaseBehaviourType.defender:
                // The first enemy in the list decides: if it has a DefenceTarget there is no
                // retreat, and if it has none a retreat is rolled; an empty list never retreats.
                foreach (EnemyController enemy in BattleController.Instance.Enemies)
                {
                    if (enemy.DefenceTarget != null)
                        break;
                    return Retreat();
                }
                break;
            default:
                break;
        }
        return false;
    }

    public static bool Retreat(float timer = -1f)
    {
        float randValue = GameConstants.FleetRetreatBaseChance;
        if (CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData != null)
        {
            // The map chance is scaled by 100 to match a roll of 0 to 99, so 0.3 becomes 30 and
            // rolls of 0 to 29 succeed.
            randValue = CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData.AI.FleetRetreatChance * 100;
        }

        // A positive timer skips the roll, forces the escape and sets its countdown.
        if (timer > 0 || UnityEngine.Random.Range(0, 100) < randValue)
        {
            GameObject go;
            bool isEscape = timer > 0;
            if (!isEscape && CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData != null)
            {
                isEscape = CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData.AI.IsEscape;
            }
            if (isEscape)
            {
                go = Object.Instantiate(Resources.Load("EscapeCanvas") as GameObject);
                go.name = "EscapeCanvas";
                if (timer > 0)
                {
                    AI_FleetEscape escape = go.GetComponent<AI_FleetEscape>();
                    escape.Timer = timer;
                }
            }
            else
            {
                go = Object.Instantiate(Resources.Load("Quests/QuestCanvas") as GameObject);
                QuestCanvas quest = go.GetComponent<QuestCanvas>();
                quest.StartQuest("Quest_Sector1_Evadebattle", 1);
            }
            AI_Commander.Instance.AItype = AI_BaseBehaviourType.chicken;
        }
        // True is returned whether or not the roll succeeded.
        return true;
    }


}
