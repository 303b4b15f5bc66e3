using UnityEngine;

public class Quest_StarGameOrder : MonoBehaviour
{   
    public void StartQuest(string quest)
    {
        // Tutorial quests are skipped when tutorials are switched off.
        if(Profile.PlayerSettings.isDisableTutorial) return;
            
        GameObject obj = Instantiate(Resources.Load("Quests/QuestCanvas") as GameObject);
        QuestCanvas qc = obj.GetComponent<QuestCanvas>();
        qc.StartQuest(quest);
    }

}
