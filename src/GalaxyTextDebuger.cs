/*
 * Copies four inspector-set local positions onto four text objects every frame, in edit mode as
 * well, so the texts can be placed live in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GalaxyTextDebuger : MonoBehaviour
{
    public GameObject text0;
    public GameObject text1;
    public GameObject text2;
    public GameObject text3;

    public Vector3 Position1;
    public Vector3 Position2;
    public Vector3 Position3;
    public Vector3 Position0;

    void Update()
    {
        text0.transform.localPosition = Position0;
        text1.transform.localPosition = Position1;
        text2.transform.localPosition = Position2;
        text3.transform.localPosition = Position3;
    }
}
