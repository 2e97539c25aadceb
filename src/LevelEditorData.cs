/*
 * Parent of all level objects, and the place their menu data is exported from.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[ExecuteInEditMode]
public class LevelEditorData : MonoBehaviour
{
    static public LevelEditorData Instance { get; private set; }

    /// <summary>
    /// Writes the menu data of every LevelData under this object, inactive ones included, to
    /// Assets/Resources/levels.json as a JSON array in hierarchy order, replacing the file. It runs
    /// from the component's context menu.
    /// </summary>
    [ContextMenu("SaveLevels")]
    public void SaveLevels()
  {
        using (StreamWriter writer = new StreamWriter("Assets/Resources/levels.json"))
        {
            LevelData[] levelDatas = GetComponentsInChildren<LevelData>(true);
            LevelDataForMenu[] levelDatasForMenu = new LevelDataForMenu[levelDatas.Length];

            for (int i = 0; i < levelDatasForMenu.Length; i++)
            {
                levelDatasForMenu[i] = levelDatas[i].levelDataForMenu;
            }
            string sd = JsonConvert.SerializeObject(levelDatasForMenu);

            writer.Write(sd);
        }
  }

  // Start is called before the first frame update
  void Start()
  {
        Instance = this;
  }

  // Update is called once per frame
  void Update()
  {
        // With ExecuteInEditMode, this also restores the static Instance in the editor when it is
        // null.
        if (Instance == null)
            Instance = this;
  }

    [HeaderAttribute("References")]
    public GameObject whiteBall;
    public GameObject levelPrefab;
    public GameObject ballPrefab;
    public GameObject trianglePrefab;
    public Texture triangleTexture;
    public Material rainbowBallMaterial;

    public List<Material> ballMaterials = new List<Material>();
}
