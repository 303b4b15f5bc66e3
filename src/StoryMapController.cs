/*
 * Keeps one story object visible at a time: SetId hides every entry in the list, then shows the
 * one at the given index; Awake and Reset both select index 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryMapController : MonoBehaviour
{
    public static StoryMapController Instance; 
    
    [SerializeField]
    List<GameObject> _stories = new List<GameObject>();

    void Awake() {
        Instance = this;
        SetId(0);
    }

    public void Reset() {
        SetId(0);
    }
    
    public void SetId(int id)
    {
        foreach (var story in _stories)
        {
            story.gameObject.SetActive(false);
        }

        if (_stories[id] != null)
        {
            _stories[id].SetActive(true);
        }
    }
}
