/*
 * On the first read of Instance, and again after that instance is destroyed, creates a new
 * GameObject named after T and adds T to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateConsoleSingletone<T> : MonoBehaviour where T : CreateConsoleSingletone<T>
{
    private static T s_instance;

    public static T Instance
    {
        get
        {
            // Unity's == treats a destroyed component as null, so a destroyed instance is rebuilt
            // here.
            if (s_instance == null)
            {
                GameObject go = new GameObject("Singleton_" + typeof(T).ToString());
                s_instance = go.AddComponent<T>();
            }
            return s_instance;
        }
    }
}
