/*
 * When MapBuilder has a map queued, waits one second and loads the MapTemplate scene; otherwise
 * does nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingSceneController : MonoBehaviour {
    
    void Start () {
        if (MapBuilder.MapDataToLoad != null) {
            StartCoroutine(loadMap(1));
        }
    }
    
    IEnumerator loadMap(float timer) {
        yield return new WaitForSeconds(timer);
        SceneManager.LoadScene("MapTemplate");
    }

}
