/*
 * Draws the star progress bar in the menu and replays any stars gained since the last visit. When
 * LastSeenScore differs from the current stars, Start rewinds PlayerData's stars to the last seen
 * count and draws that. One second later a coroutine restores the real count; PlayerData's change
 * event calls UpdateValue, and Update eases the bar toward the new fill. A new cue runs the bar to
 * full, blinks it and drops it to zero before it eases into the next range. originalStars lets
 * OnDestroy put the real count back if the scene closes first.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuProgressBar : MonoBehaviour
{
    [HideInInspector]
    public bool animationPlaying;
    /// <summary>
    /// Fill fraction between the current score borders; 626 times this value is the bar's anchored
    /// x.
    /// </summary>
    private float targetValue = 0;

    [Header("References")]
    [SerializeField]
    private RectTransform bar;

    [SerializeField]
    private RectTransform drop;

    [SerializeField]
    private TextMeshProUGUI dropText;

    [Header("Star References")]
    [SerializeField]
    private Image star;

    [SerializeField]
    private TextMeshProUGUI starText;

    [SerializeField]
    private Sprite starSprite_0,
        starSprite_2;

    public static MenuProgressBar Instance { get; private set; }

    public int LastSeenScore
    {
        get { return PlayerPrefs.GetInt("LastSeenScore", 0); }
        set { PlayerPrefs.SetInt("LastSeenScore", value); }
    }

    private int originalStars = 0;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        PlayerData.Instance.StarsChangedHandler += UpdateValue;
        PlayerData.Instance.ReachedNewCueHandler += OnReachedNewCue;

        if (LastSeenScore != PlayerData.Instance.Stars)
        {
            originalStars = PlayerData.Instance.Stars;
            PlayerData.Instance.Stars = LastSeenScore;
            ForceStars(LastSeenScore);
            StartCoroutine(SetStars(originalStars));
        }
        else
        {
            ForceStars(PlayerData.Instance.Stars);
        }
    }

    IEnumerator SetStars(int stars)
    {
        // LastSeenScore is saved at once, so this gain is replayed only on this load.
        LastSeenScore = stars;
        yield return new WaitForSeconds(1);
        PlayerData.Instance.Stars = stars;
    }

    void OnDestroy()
    {
        PlayerData.Instance.StarsChangedHandler -= UpdateValue;
        PlayerData.Instance.ReachedNewCueHandler -= OnReachedNewCue;

        // Restores the real count if the one-second restore did not run before the menu closed.
        if (originalStars > PlayerData.Instance.Stars)
        {
            PlayerData.Instance.Stars = originalStars;
        }
    }

    public void UpdateValue(int stars)
    {
        // A count of exactly 141 sets the bar straight to full.
        if (stars == 141)
        {
            targetValue = 1;
            return;
        }

        // Uses PlayerData's current stars rather than the argument; for example, borders 20 and 40
        // with 25 stars give 0.25, which puts the bar at about x 156.
        targetValue =
            ((float)PlayerData.Instance.Stars - (float)PlayerData.Instance.leftScoreBorder)
            / ((float)PlayerData.Instance.rightScoreBorder - (float)PlayerData.Instance.leftScoreBorder);
    }

    void OnReachedNewCue()
    {
        if (this == null)
        {
            return;
        }

        // Update runs the bar toward full while this is set; EndAnimation clears it about 1.1
        // seconds later.
        animationPlaying = true;
        StartCoroutine(EndAnimation());
        UpdateValue(PlayerData.Instance.Stars);
        starText.text = PlayerData.Instance.rightScoreBorder.ToString();
    }

    public void ForceStars(int stars)
    {
        UpdateValue(stars);
        animationPlaying = false;
        // Snaps the bar and the drop without easing, unlike Update.
        bar.SetAnchoredX(626 * targetValue);
        starText.text = PlayerData.Instance.rightScoreBorder.ToString();
        dropText.text = stars.ToString();
        drop.SetAnchoredX(bar.anchoredPosition.x);
    }

    IEnumerator EndAnimation()
    {
        yield return new WaitForSeconds(1);
        bar.GetComponent<Animation>().Play("Blink");
        drop.GetComponent<Animation>().Play("Blink");
        // The bar drops to zero 0.1 s after the blink starts, then eases toward targetValue for
        // the new range.
        Invoke("SetAnchoredZero", .1f);
    }

    void SetAnchoredZero()
    {
        bar.SetAnchoredX(0);
        animationPlaying = false;
    }

    void Update()
    {
        if (animationPlaying)
        {
            bar.SetAnchoredX(Mathf.Lerp(bar.anchoredPosition.x, 626, Time.deltaTime * 3));
        }
        else
        {
            bar.SetAnchoredX(Mathf.Lerp(bar.anchoredPosition.x, 626 * targetValue, Time.deltaTime * 3));
        }

        // Every frame, the drop marker follows the bar and shows the live star count.
        dropText.text = PlayerData.Instance.Stars.ToString();
        drop.SetAnchoredX(bar.anchoredPosition.x);
    }
}
