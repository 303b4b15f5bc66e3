/*
 * Opens a quest window from the Resources prefab and starts the named quest at node 1, unless
 * tutorials are disabled.
 */
using UnityEngine;

public class Quest_StarGameOrder : MonoBehaviour
{   
    public void StartQuest(string quest)
    {
        if(Profile.PlayerSettings.isDisableTutorial) return;
            
        GameObject questObject = Instantiate(Resources.Load("Quests/QuestCanvas") as GameObject);
        QuestCanvas questCanvas = questObject.GetComponent<QuestCanvas>();
        questCanvas.StartQuest(quest);
    }

}
