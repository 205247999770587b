/*
 * Spawns NumberOfNPC text objects at the world origin when the scene starts, each a yellow "@" at
 * size 96. They are rendered with TextMeshPro when SpawnType is 0 and with Unity's legacy TextMesh
 * otherwise.
 */
using UnityEngine;


namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        /// <summary>
        /// 0 selects TextMeshPro; any other value selects TextMesh, which then needs TheFont
        /// assigned.
        /// </summary>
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
                    GameObject Benchmark03_GO = new GameObject();

                    Benchmark03_GO.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro m_textMeshPro = Benchmark03_GO.AddComponent<TextMeshPro>();

                    m_textMeshPro.alignment = TextAlignmentOptions.Center;
                    m_textMeshPro.fontSize = 96;
                    m_textMeshPro.text = "@";
                    m_textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject Benchmark03_GO = new GameObject();

                    Benchmark03_GO.transform.position = new Vector3(0, 0, 0);

                    TextMesh m_textMesh = Benchmark03_GO.AddComponent<TextMesh>();

                    // The renderer is given the font's material so the legacy text draws with
                    // TheFont's texture.
                    m_textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;

                    m_textMesh.font = TheFont;
                    m_textMesh.anchor = TextAnchor.MiddleCenter;
                    m_textMesh.fontSize = 96;

                    m_textMesh.color = new Color32(255, 255, 0, 255);
                    m_textMesh.text = "@";
                }
            }
        }
    }
}
