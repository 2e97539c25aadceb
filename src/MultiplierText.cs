using TMPro;
using UnityEngine;

public class MultiplierText : MonoBehaviour
{
    private int multiplier = 1;

    public static MultiplierText Instance { get; private set; }

    private TextMeshProUGUI text;
    private Animation animation;

    private void Awake()
    {
        Instance = this;
        text = GetComponent<TextMeshProUGUI>();
        animation = GetComponent<Animation>();
    }

    private void Start()
    {
        if (GameManager.Instance.currentLevelIndex == 0)
        {
            transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only a rise plays a flash, and the shown text waits for Event_UpdateText from that clip. A
    /// lower or equal value is written at once and stored, so the next rise from it flashes.
    /// </summary>
    public void SetMultiplier(int mult, bool longAnim = false)
    {
        if (mult > multiplier)
        {
            multiplier = mult;
            if (longAnim)
                animation.Play("MultiplierFlashLong0");
            else
                animation.Play("MultiplierFlash");
        }
        else
        {
            multiplier = mult;
            text.text = mult + "x";
        }
    }

    private void Event_UpdateText()
    {
        text.text = multiplier + "x";
    }

    public void ResumeAnimation()
    {
        animation.Play("MultiplierFlashLong1");
    }
}
