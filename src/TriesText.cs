/*
 * Moves the tries counter up by 53.4 units for each remaining try and eases it toward that height
 * every frame.
 */
using UnityEngine;

public class TriesText : MonoBehaviour
{
    private RectTransform rectTransform;

    [SerializeField] private Animation flashAnimation;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();    
    }

    /// <summary>
    /// Negative counts become 0 before they are stored in GameManager; force jumps straight to the
    /// target height, and flash plays the flash animation.
    /// </summary>
    public void SetTriesLeft(int tries, bool force = false, bool flash = false) {
        if (tries < 0) tries = 0;
        GameManager.Instance.triesLeft = tries;

        if (force) {
            rectTransform.SetAnchoredY(tries * 53.4f);
        }

        if(flash) {
            flashAnimation.Play();
        }
    }

    void Update() {
        // Covers about 5 × deltaTime of the remaining gap each frame, so at 60 fps the counter
        // moves roughly 8% closer per frame.
        rectTransform.SetAnchoredY(Mathf.Lerp(rectTransform.anchoredPosition.y, GameManager.Instance.triesLeft * 53.4f, Time.deltaTime * 5));
    }
}
