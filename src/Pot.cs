/*
 * Sets up a pocket's look and collider from a type code, using its first three children for the
 * wrong-hole sprite with block collider, the light and the border. Type 1 shows the incorrect
 * sprite and makes the collider solid, while types 2 and up light the hole in a ball colour and
 * make the collider a trigger.
 */
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
public class Pot : MonoBehaviour
{
    //types:
    //0 - none
    //1 - white
    //2 - colored

    [HideInInspector]
    public int type;

    [HideInInspector]
    public Collider blockCollider;

    [Header("References")]
    public TextMeshProUGUI colorText;

    [HideInInspector]
    public SpriteRenderer holeWrong;

    [HideInInspector]
    public SpriteRenderer holeLight;

    [HideInInspector]
    public SpriteRenderer border;

    [HideInInspector]
    public AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        holeWrong = transform.GetChild(0).GetComponent<SpriteRenderer>();
        blockCollider = transform.GetChild(0).GetComponent<Collider>();

        holeLight = transform.GetChild(1).GetComponent<SpriteRenderer>();
        border = transform.GetChild(2).GetComponent<SpriteRenderer>();
    }

    public void SetType(int t)
    {
        type = t;

       holeLight.enabled = type >= 2;
       border.enabled = type >= 2;

        holeWrong.enabled = type == 1;

        // Type 0 disables the collider entirely.
        blockCollider.enabled = type != 0;

        if (type == 1)
        {
            blockCollider.isTrigger = false;
            holeWrong.sprite = GameManager.Instance.incorrectPotSprite;
        }
        else
        {
            blockCollider.isTrigger = true;

            if (type >= 2)
            {
                // Type 2 uses the first colour and pot sprite, so each type needs entries at t -
                // 2.
                holeLight.color = GameManager.Instance.ballsColors[t - 2];
                border.sprite = GameManager.Instance.potSprites[t - 2];
            }
        }

        colorText.enabled = holeLight.enabled;
        // Type 3 shows "2"; the text is visible only for types 2 and up.
        colorText.text = (type - 1).ToString();
    }

}
