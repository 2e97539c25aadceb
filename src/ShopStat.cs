/*
 * Draws a ten-segment stat bar: Awake spawns ten segments from CueShop's prefab, 10 units apart,
 * and SetValue colours the first val segments with statColor0 and the rest with statColor1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopStat : MonoBehaviour
{
    [HideInInspector] public Image[] bars;

    public void Awake() {
        bars = new Image[10];

        for(int i = 0; i < 10; i++) {
            GameObject bar = Instantiate(CueShop.Instance.statsBarPrefab, transform);
            bar.GetComponent<RectTransform>().anchoredPosition = new Vector2(i * 10, 0);

            bars[i] = bar.GetComponent<Image>();
        }
    }

    /// <summary>
    /// A value of 10 or more fills every segment, and 0 or less fills none.
    /// </summary>
    public void SetValue(int val) {
        for(int i = 0; i < 10; i++) {
            bars[i].color = i < val ? CueShop.Instance.statColor0 : CueShop.Instance.statColor1;
        }
    }
}
