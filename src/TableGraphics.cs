/*
 * Applies a level's table textures: every border part gets tableBordersTexture and the table gets
 * tableTexture, and ExecuteInEditMode lets this also run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TableGraphics : MonoBehaviour {
    [SerializeField] private SpriteRenderer[] tableParts;
    [SerializeField] private SpriteRenderer table;

    public void UpdateGraphics(LevelData levelData) {
        for (int i = 0; i < tableParts.Length; i++) {
            tableParts[i].sprite = levelData.tableBordersTexture;
        }

        table.sprite = levelData.tableTexture;
    }
}
