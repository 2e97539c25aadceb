/*
 * Holds one level's setup: pot types, tries, star thresholds, white ball start position and table
 * sprites.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelData : MonoBehaviour
{

  public LevelDataForMenu levelDataForMenu;

  [Header("Don't touch")] [SerializeField] public int[] potTypes = new int[6];
  [SpaceAttribute]
  [SerializeField] public int tries = 3;

    [SpaceAttribute]
    public StarsScores starsScores;

    [SerializeField] public Vector2 whiteBallPos;

    [SerializeField] public Sprite tableBordersTexture;
    [SerializeField] public Sprite tableTexture;



    void Start()
    {
        
    }

    /// <summary>
    /// Cycles the pot through types 0 to 7, so 7 wraps to 0, and applies the new type to the
    /// matching pot in GameManager.
    /// </summary>
    public void IncrementPotType(int index)
    {
        potTypes[index] = potTypes[index] + 1;

        if (potTypes[index] > 7)
            potTypes[index] = 0;

        GameManager.Instance.pots[index].SetType(potTypes[index]);
    }

    /// <summary>
    /// Applies every stored type by index, so GameManager.pots needs at least as many entries as
    /// potTypes.
    /// </summary>
    public void UpdateTablePots()
    {
        for (int i = 0; i < potTypes.Length; i++)
        {
            GameManager.Instance.pots[i].SetType(potTypes[i]);
        }
    }

    void Update()
    {
    }
}
