/*
 * Holds a set of target transforms and hands out a random one. Setting Points destroys the current
 * target objects and builds new empty ones at the given local positions. Reading Points returns
 * the targets' local positions.
 */
using UnityEngine;

public class TargetRandomPoints : MonoBehaviour
{
    [SerializeField]
    public Transform[] m_Targets;
    public Vector3[] Points
    {
        get
        {
            Vector3[] points = new Vector3[m_Targets.Length];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = m_Targets[i].localPosition;
            }
            return points;
        }
        set
        {
            // New targets go under a MapObstacle's direct "Graphics" child when one exists.
            // Otherwise they go under the old targets' parent, or under this transform if there
            // were no old targets.
            Transform parent = transform;
            if (m_Targets != null && m_Targets.Length > 0)
            {
                parent = m_Targets[0].transform.parent;
                foreach (var item in m_Targets)
                {
                    // Destroy is deferred to the end of the frame, so the old objects still exist
                    // for a short time.
                    Destroy(item.gameObject);
                }
            }
            m_Targets = new Transform[value.Length];
            Transform grafics = null;

            if (GetComponent<MapObstacle>() != null)
            {
                grafics = GetComponent<MapObstacle>().gameObject.transform.Find("Graphics");
            }

            for (int i = 0; i < m_Targets.Length; i++)
            {
                GameObject go = new GameObject();
                if (grafics == null)
                {
                    go.transform.parent = parent;
                }
                else
                {
                    go.transform.parent = grafics.gameObject.transform;
                }

                go.transform.localPosition = value[i];
                m_Targets[i] = go.transform;
            }
        }
    }
    
    public Transform GetTarget()
    {
        // With no targets, the object's own transform is the target.
        if (m_Targets.Length == 0)
        {
            return transform;
        }
        // Integer Random.Range excludes the maximum, giving an index from 0 to Length - 1.
        return m_Targets[Random.Range(0, m_Targets.Length)];
    }
}
