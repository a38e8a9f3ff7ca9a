/*
 * On Start, creates NumberOfNPC yellow "@" labels, all at the world origin. They use TextMeshPro
 * when SpawnType is 0 and the legacy TextMesh with TheFont for any other value.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();

                    go.transform.position = Vector3.zero;

                    TextMeshPro text = go.AddComponent<TextMeshPro>();
                    text.alignment = TextAlignmentOptions.Center;
                    text.fontSize = 96;
                    text.text = "@";
                    text.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();

                    go.transform.position = Vector3.zero;

                    TextMesh text = go.AddComponent<TextMesh>();
                    // A TextMesh renders with its font's material, so the renderer's shared
                    // material is set to match; this branch needs TheFont assigned.
                    text.GetComponent<Renderer>().sharedMaterial = TheFont.material;

                    text.font = TheFont;
                    text.anchor = TextAnchor.MiddleCenter;
                    text.fontSize = 96;
                    text.color = new Color32(255, 255, 0, 255);
                    text.text = "@";
                }
            }
        }
    }
}
