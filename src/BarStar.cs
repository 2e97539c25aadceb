/*
 * A star marker on a bar that shows its price and switches between its reached and unreached
 * sprites.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BarStar : MonoBehaviour
{
    [HideInInspector] public int price;

    [Header("References")]
    [SerializeField] TextMeshProUGUI text;
    [SerializeField] Sprite sprite_reached;
    [SerializeField] Sprite sprite_unreached;

    public void SetValue(int p)
    {
        price = p;
        text.text = price.ToString();
    }

    public void ToggleSprite(bool reached)
    {
        // An Image is required on the same object.
        GetComponent<Image>().sprite = reached ? sprite_reached : sprite_unreached;
    }
}
