/*
 * Drives the level-select menu: a horizontal strip of level cards that settles on the card nearest
 * the screen centre, plus a shop badge for newly unlocked cues. Start restores the saved level
 * index and highlights it; only in play mode does it also refresh every card and the roadmap hint.
 * While the pointer is held, Update re-selects the card nearest the centre; otherwise it eases the
 * content toward the selected card. HighlightCard sets the scroll target and each card's lerpToY,
 * which MenuLevelCard then animates. contentVelocityX lets the cards tell a tap from a scroll.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Menu : MonoBehaviour
{
    public static Menu Instance { get; private set; }
    /// <summary>
    /// How far the content moved in world space since the last frame, times 100; cards treat a
    /// value under 5 as standing still.
    /// </summary>
    public float contentVelocityX;

    [HideInInspector]
    public int SelectedCardIndex { get; private set; }
    private float lastContentX;

    [SerializeField]
    public GameObject shopExclamationMark;
    public bool reviewedNewCueInShop;
    public LevelColors levelColors;
    public LevelShadows levelShadows;
    public float space;

    [Header("References")]
    public Sprite star0;
    public Sprite star1;
    public GameObject cardPrefab;
    public RectTransform scrollContent;

    [SerializeField]
    private List<MenuLevelCard> cards;

    [SerializeField]
    public GameObject roadmapHand;

    [SerializeField]
    private AudioClip clip_cardClick;

    [HideInInspector]
    public int stars;

    private float scrollLerpToX;

    void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;
        Input.multiTouchEnabled = false;

        Ext.Init();

        // The saved index is clamped to 0..49 before any card is highlighted.
        SelectedCardIndex = Mathf.Clamp(
            PlayerPrefs.GetInt("LevelIndex", 0),
            0,
            49
        );

        // force snaps the content at once instead of scrolling from its position in the scene.
        HighlightCard(SelectedCardIndex, true);
        if (PlayerData.Instance != null)
            PlayerData.Instance.ReachedNewCueHandler += OnNewCueReached;

        UpdateShopExclamationMark();

        // The component also runs in edit mode, so card refresh and the roadmap hint are limited
        // to play mode.
        if (Application.isPlaying)
        {
            for (int i = 0; i < cards.Count; i++)
            {
                cards[i].UpdateDynamicProperties();
            }

            // The hint shows once the reached level is above 0 and the roadmap has never been
            // clicked.
            roadmapHand.SetActive(
                PlayerData.Instance.ReachedLevel > 0
                    && PlayerPrefs.GetInt("ClickedRoadmap", 0) == 0
            );
        }

        // Seeds the velocity measurement so the first Update does not read a jump.
        lastContentX = scrollContent.position.x;
    }

    void OnDestroy()
    {
        PlayerData.Instance.ReachedNewCueHandler -= OnNewCueReached;
    }

    void OnNewCueReached()
    {
        // Unity's overloaded null check catches a destroyed menu. OnDestroy unsubscribes the
        // handler, so it is not called after the menu is gone.
        if (this == null)
        {
            return;
        }

        bool newCueUnlocked = false;

        // Every cue whose star requirement is met gets marked unlocked. The shop mark shows only
        // if at least one cue was unlocked for the first time, and is left as it is otherwise.
        for (int i = 0; i < CueShop.Instance.cues.Count; i++)
        {
            if (CueShop.Instance.cues[i].data.stars > PlayerData.Instance.Stars)
                continue;

            if (PlayerPrefs.GetInt("CueUnlocked_" + i, 0) == 0)
                newCueUnlocked = true;

            PlayerPrefs.SetInt("CueUnlocked_" + i, 1);
        }

        if (newCueUnlocked) SetReviewedCueInShop(0);
    }

    public void UpdateShopExclamationMark()
    {
        shopExclamationMark.SetActive(PlayerPrefs.GetInt("ReviewedNewCueInShop", 0) == 0);
    }

    /// <summary>
    /// 0 marks the new cue as unseen and shows the badge; 1 marks it as seen and hides the badge.
    /// </summary>
    public void SetReviewedCueInShop(int i)
    {
        PlayerPrefs.SetInt("ReviewedNewCueInShop", i);
        reviewedNewCueInShop = i == 1;
        shopExclamationMark.SetActive(i == 0);
    }

    public void StartGame()
    {
        // Refuses a level beyond the reached one, and refuses any start while
        // PlayedNewLevelAnimation is stored as 0.
        if (
            PlayerData.Instance.ReachedLevel < SelectedCardIndex
            || PlayerPrefs.GetInt("PlayedNewLevelAnimation", 1) == 0
        )
        {
            Debug.Log("Cant play dis");
            return;
        }

        // The current stars become LastSeenScore, which MenuProgressBar compares against on the
        // next menu load to animate any gain.
        PlayerPrefs.SetInt("LastSeenScore", PlayerData.Instance.Stars);
        PlayerPrefs.SetInt("LevelIndex", SelectedCardIndex);
        AudioManager.Instance.GetComponent<AudioFader>().Fade(0);
        TransitionManager.Instance.OpenScene(1);
    }

    private void FindClosestCard()
    {
        // Compares each card's world x with the world x of the screen centre; on a tie the earlier
        // card wins.
        int closestCardIndex = 0;
        for (int i = 0; i < cards.Count; i++)
        {
            if (
                Mathf.Abs(cards[i].transform.position.x - Ext.ScreenToWorldX(Screen.width / 2))
                < Mathf.Abs(
                    cards[closestCardIndex].transform.position.x
                        - Ext.ScreenToWorldX(Screen.width / 2)
                )
            )
            {
                closestCardIndex = i;
            }
        }

        // The card is re-highlighted and the click sound plays only when the nearest card changes,
        // not on every held frame.
        if (closestCardIndex == SelectedCardIndex)
        {
            return;
        }

        HighlightCard(closestCardIndex);
        AudioManager.Instance.source_sound.PlaySound(clip_cardClick);
    }

    public void HighlightCard(int cardIndex, bool force = false)
    {
        SelectedCardIndex = cardIndex;
        // The content shifts left by space for each card; for example, space 400 and card 3 give x
        // -1200.
        scrollLerpToX = -space * cardIndex;

        for (int i = 0; i < cards.Count; i++)
        {
            MenuLevelCard card = cards[i];

            if (i == cardIndex)
            {
                card.lerpToY = 0;
                continue;
            }

            // lerpToY is 0 for the selected card, 50 for its direct neighbours and 100 for cards
            // two or more away.
            card.lerpToY = (Mathf.Clamp(Mathf.Abs(i - cardIndex), 0, 2)) * 50;
        }

        if (force)
        {
            scrollContent.anchoredPosition = new Vector2(scrollLerpToX, 0);
        }
    }

    void Update()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        if (Input.GetMouseButton(0))
        {
            FindClosestCard();
        }
        else
        {
            // With no press, the content covers about 5 * deltaTime of the gap to the selected
            // card each frame.
            scrollContent.anchoredPosition = Vector2.Lerp(
                scrollContent.anchoredPosition,
                new Vector2(scrollLerpToX, 0),
                Time.deltaTime * 5
            );
        }

        // Measured every frame, including while dragging, so a tap just after a fling still counts
        // as moving.
        contentVelocityX = (scrollContent.position.x - lastContentX) * 100;
        lastContentX = scrollContent.position.x;
    }
}
