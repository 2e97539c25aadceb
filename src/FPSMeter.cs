/*
 * Shows the frame rate from the last frame alone, with no averaging, as whole frames per second.
 */
using TMPro;
using UnityEngine;

public class FPSMeter : MonoBehaviour
{
    public int avgFrameRate;
    public TextMeshProUGUI display_Text;

    void Awake()
    {
        display_Text = GetComponent<TextMeshProUGUI>();
    }

    public void Update()
    {
        float current = 0;
        // A frame of 0.016 s gives 62.5, which is shown as 62.
        current = (int)(1f / Time.unscaledDeltaTime);
        avgFrameRate = (int)current;
        display_Text.text = avgFrameRate.ToString() + " FPS";
    }
}
