/*
 * Shows tutorial stages one at a time, keeping only the current stage object active and running
 * every TutorialBaseAction on a stage as it starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {
    public static TutorialController Instance;

    [SerializeField] private List<GameObject> m_Stages;
    
    void Start() {
        for (int i = 0; i < m_Stages.Count; i++) {
            m_Stages[i].SetActive(i == 0);
        }
        Instance = this;
        startStage(0);
        GetComponent<Canvas>().worldCamera = Camera.main;
    }

    /// <summary>
    /// Ends the first active stage and starts the one after it. The last stage has no successor, so
    /// with stages 0–2 and stage 2 active, all stages end up inactive.
    /// </summary>
    public void NextStage() {
        for (int i = 0; i < m_Stages.Count; i++) {
            if (!m_Stages[i].activeSelf) continue;
            m_Stages[i].SetActive(false);
            if (i < m_Stages.Count - 1) { startStage(i + 1); break; }
        }
    }

    void startStage(int nm) {
        m_Stages[nm].SetActive(true);
        TutorialBaseAction[] components = m_Stages[nm].GetComponents<TutorialBaseAction>();
        foreach (var item in components) {
            item.StartAction();
        }
    }
}
