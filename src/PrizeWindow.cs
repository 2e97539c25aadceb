/*
 * A singleton prize popup that is shown and hidden through an Animator flag. It picks one of three
 * item sprites and descriptions by type number, and uses the chosen description as both the text
 * shown and its localization term.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PrizeWindow : MonoBehaviour
{
    [HideInInspector] public bool opened = false;
    public static PrizeWindow Instance { get; private set; }

    [SerializeField] Sprite itemSprite_1;
    [SerializeField] Sprite itemSprite_2;
    [SerializeField] Sprite itemSprite_3;

    [SerializeField] string itemDescription_1;
    [SerializeField] string itemDescription_2;
    [SerializeField] string itemDescription_3;

    [Header("References")]
    [SerializeField] Image itemImage;
    [SerializeField] TextMeshProUGUI itemText;
    [SerializeField] Animator animator;

    void Awake()
    {
        Instance = this;
    }

    public void Show()
    {
        opened = true;
        animator.SetBool("Visible", true);
    }

    public void Hide()
    {
        opened = false;
        animator.SetBool("Visible", false);
    }

    public void SetItemType(int type)
    {
        string description = "";
        // Any type other than 1, 2 or 3 keeps sprite 1 with an empty description.
        Sprite sprite = itemSprite_1;

        if (type == 1)
        {
            description = itemDescription_1;
            sprite = itemSprite_1;
        }
        else if (type == 2)
        {
            description = itemDescription_2;
            sprite = itemSprite_2;
        }
        else if (type == 3)
        {
            description = itemDescription_3;
            sprite = itemSprite_3;
        }

        itemImage.sprite = sprite;
        // Gives the Image the pixel size of the chosen sprite.
        itemImage.SetNativeSize();
        itemText.text = description;
        // The same string is both the text shown and the localization term set on the text.
        itemText.GetComponent<Localize>().SetTerm(description);
    }
}
