/*
 * Shows one level card in the menu, with its number, stars, difficulty label and lock, and
 * animates its own position, scale and shadow. Menu assigns the index through UpdateProperties and
 * later calls UpdateDynamicProperties, which refreshes the stars and plays a one-time unlock.
 * HighlightCard writes lerpToY, and Update eases the card toward it; the selected card also bobs
 * and is drawn larger. OnClicked either starts the level or selects the card, depending on whether
 * the card is already selected and the strip is nearly still.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MenuLevelCard : MonoBehaviour
{
    /// <summary>
    /// Target anchored y written by Menu.HighlightCard; before that it holds the card's y from the
    /// scene.
    /// </summary>
    [HideInInspector]
    public float lerpToY;

    [Header("References")]
    public Image[] stars;
    public TextMeshProUGUI stageNumberText, scoreText, difficultyText;
    public RectTransform shadowTransform;
    public Image shadowImage;
    public GameObject content_locked;
    private Animation lockAnimation;

    /// <summary>
    /// Zero-based level number: stars are read from "LevelScore" + index, and the label shows index
    /// + 1.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private int index;
    /// <summary>
    /// Read only by UpdateDifficulty, so it must be set before UpdateProperties is called.
    /// </summary>
    public LevelDataForMenu.Difficulty difficulty { private get; set; }

    private RectTransform rectTransform;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        lerpToY = rectTransform.anchoredPosition.y;
        lockAnimation = GetComponent<Animation>();
    }

    void Start()
    {
        SetStars(PlayerPrefs.GetInt("LevelScore" + index, 0));
    }

    void Event_Unlocked()
    {
        // Sets the same flag that UpdateDynamicProperties sets before the unlock animation;
        // Menu.StartGame refuses to start while it is 0.
        PlayerPrefs.SetInt("PlayedNewLevelAnimation", 1);
    }

    /// <summary>
    /// Snaps at once to the same target that Update eases toward; the RectTransform is fetched here
    /// if it is not cached yet.
    /// </summary>
    public void ForcePositionY()
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }

        rectTransform.anchoredPosition = new Vector2(
            rectTransform.anchoredPosition.x,
            lerpToY + (Menu.Instance.SelectedCardIndex == index ? Mathf.Sin(Time.time) * 15 : 0)
        );
    }

    void SetStars(int s)
    {
        // Fills the first s of the three stars; for example, s = 2 fills stars 0 and 1, and any s
        // of 3 or more fills all three.
        for (int i = 0; i < 3; i++)
        {
            stars[i].sprite = i < s ? Menu.Instance.star1 : Menu.Instance.star0;
        }
    }

    public void UpdateProperties(int i)
    {
        this.index = i;
        UpdateDifficulty();
        SetStars(PlayerPrefs.GetInt("LevelScore" + i, 0));
        stageNumberText.text = (1 + index).ToString();

        if (PlayerData.Instance != null)
        {
            // Any card beyond the reached level shows the lock.
            content_locked.SetActive(PlayerData.Instance.ReachedLevel < i);
        }
    }

    public void UpdateDynamicProperties()
    {
        SetStars(PlayerPrefs.GetInt("LevelScore" + index, 0));

        if (PlayerData.Instance != null)
        {
            // The unlock plays once, only on the card for the reached level and only while fewer
            // than 50 levels are reached; the flag is stored before playing, so a reload does not
            // repeat it.
            if (
                PlayerData.Instance.ReachedLevel == index
                && PlayerPrefs.GetInt("PlayedNewLevelAnimation", 0) == 0
                && PlayerData.Instance.ReachedLevel < 50
            )
            {
                PlayerPrefs.SetInt("PlayedNewLevelAnimation", 1);
                // Card 0 gets no unlock animation; its lock is simply hidden.
                if (index == 0)
                {
                    content_locked.SetActive(false);
                    return;
                }

                lockAnimation.Play("CardUnlock");
            }
            else
            {
                content_locked.SetActive(PlayerData.Instance.ReachedLevel < index);
            }
        }
    }

    void UpdateDifficulty()
    {
        // The enum name doubles as the localisation term.
        difficultyText.text = difficulty.ToString();
        difficultyText.GetComponent<Localize>().SetTerm(difficultyText.text);

        // Values other than Easy, Medium and Hard keep the current colour and shadow.
        switch (difficulty)
        {
            case LevelDataForMenu.Difficulty.Easy:
                difficultyText.color = Menu.Instance.levelColors.Easy;
                shadowImage.sprite = Menu.Instance.levelShadows.Easy;
                break;

            case LevelDataForMenu.Difficulty.Medium:
                difficultyText.color = Menu.Instance.levelColors.Medium;
                shadowImage.sprite = Menu.Instance.levelShadows.Medium;
                break;

            case LevelDataForMenu.Difficulty.Hard:
                difficultyText.color = Menu.Instance.levelColors.Hard;
                shadowImage.sprite = Menu.Instance.levelShadows.Hard;
                break;
        }
    }

    public void OnClicked()
    {
        // A tap on the selected card while the strip moves at under 5 starts the level; any other
        // tap selects this card.
        if (
            (Menu.Instance.SelectedCardIndex == index)
            && (Mathf.Abs(Menu.Instance.contentVelocityX) < 5)
        )
        {
            Menu.Instance.StartGame();
            return;
        }

        Menu.Instance.HighlightCard(index);
    }

    public void Update()
    {
        // The selected card bobs 15 units around lerpToY as Time.time advances; position covers 10
        // * deltaTime of the gap each frame.
        rectTransform.anchoredPosition = Vector2.Lerp(
            rectTransform.anchoredPosition,
            new Vector2(
                rectTransform.anchoredPosition.x,
                lerpToY
                    + (
                        Menu.Instance.SelectedCardIndex == index
                            ? Mathf.Sin(Time.time) * 15
                            : 0
                    )
            ),
            Time.deltaTime * 10
        );
        transform.SetLocalZ(0);
        // The selected card grows to full size while the others shrink toward 0.8.
        transform.localScale = Vector3.Lerp(
            transform.localScale,
            Vector3.one * (Menu.Instance.SelectedCardIndex == index ? 1 : 0.8f),
            Time.deltaTime * 5
        );

        if (Menu.Instance.SelectedCardIndex == index)
        {
            // The shadow shrinks as the card rises: at local y 0 its scale is 1 - 15/90, about
            // 0.83, and at y 30 it is 0.5. Its y is offset by the card's height, so a card at y 10
            // puts the shadow at -290.
            shadowTransform.localScale =
                Vector3.one * (1 - ((rectTransform.localPosition.y + 15) / 90));
            shadowTransform.SetLocalY(-280 - rectTransform.localPosition.y);
            return;
        }

        shadowTransform.localScale = Vector3.one;
        shadowTransform.SetLocalY(-280);
    }
}
