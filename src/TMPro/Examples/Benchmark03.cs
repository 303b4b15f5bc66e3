/*
 * Spawns NumberOfNPC yellow "@" labels in Start, all stacked at the world origin. SpawnType 0
 * creates TextMeshPro components; any other value creates legacy TextMesh components, which need
 * TheFont assigned.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {   
        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake() {

        }

        void Start() {
            for (int i = 0; i < NumberOfNPC; i++)
            {
                // SpawnType is read on every pass, but nothing changes it inside the loop, so all
                // spawned labels are of the same kind.
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro textMesh = go.AddComponent<TextMeshPro>();
                    textMesh.alignment = TextAlignmentOptions.Center;
                    textMesh.fontSize = 96f;
                    textMesh.text = "@";
                    textMesh.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // Legacy TextMesh renders with its font's own material, so the renderer's
                    // shared material and the font are set together.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }
    }
}
