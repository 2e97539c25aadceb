/*
 * Builds a horizontal roadmap of cue rewards and a star progress bar, with one cue card and one
 * bar marker for each entry in CueShop's initial cue list, and keeps both in step with the
 * player's star total. Populate runs in Awake before the class subscribes to PlayerData's star
 * change event, and the first OnStarsChanged call depends on the lists it fills. OnStarsChanged
 * unlocks cards whose star price has been reached, stretches the bar toward the next marker and
 * lights the markers already passed. OpenWindow scrolls the content to the end of the bar and
 * plays the show animation.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProgressWindow : MonoBehaviour {
    public static ProgressWindow Instance { get; private set; }

    private List<CueItem> cues = new List<CueItem>();
    [HideInInspector] public List<BarStar> barStars = new List<BarStar>();

    private Animator animator;
    [HideInInspector] public bool opened;

    [Header("References")]
    [SerializeField] private RectTransform content;
    [SerializeField] private GameObject cuePrefab;
    [SerializeField] private Transform cuesHolder;

    [Space]
    [SerializeField] private RectTransform bar;
    [SerializeField] private RectTransform barBG;

    [Header("Star")]
    [SerializeField] private GameObject barStarPrefab;
    [SerializeField] private Transform barStarsHolder;

    [Space]
    [SerializeField] private TextMeshProUGUI currentStarsText;

    [Space]
    [SerializeField] public Sprite[] windows;
    [SerializeField] public Sprite[] fades;

    void Awake() {
        Instance = this;

        animator = GetComponent<Animator>();
        Populate();

        PlayerData.Instance.StarsChangedHandler += OnStarsChanged;
        OnStarsChanged(PlayerData.Instance.Stars);
    }

    protected void OnStarsChanged(int stars) {
        // Unity's null check stops the handler from touching UI after this window has been
        // destroyed while still subscribed.
        if (this == null) return;
        
        for(int i = 0; i < cues.Count; i++) {
            cues[i].fade.alpha = cues[i].data.stars <= stars ? 0 : 1;
            cues[i].highlight.SetActive(cues[i].data.stars <= stars);
        }

        currentStarsText.text = stars + "";

        // b is the first marker whose price is at least the star total, and a is the marker before
        // it, or b itself when b is the first. If stars go past every price, both stay null and
        // the bar keeps its width.
        BarStar a = null;
        BarStar b = null;
        for(int i = 0; i < cues.Count; i++) {
            if(stars <= cues[i].data.stars) {

                b = barStars[i];

                if (i == 0) {
                    a = barStars[i];
                    break;
                }
                a = barStars[i - 1];
                break;
            }
        }

        if(a != null && b != null) {
            // When the total sits exactly on a's price, or a and b are the same marker, the bar
            // ends 600 past a's x position.
            if(stars == a.price || a == b) {
                bar.sizeDelta = new Vector2(600 + a.GetComponent<RectTransform>().anchoredPosition.x, bar.sizeDelta.y);
            }
            else {
                // Fills the 600-unit gap between markers in proportion: with prices 10 and 20, a
                // at x 600 and 15 stars, added = 600 / 10 * 5 = 300, giving a width of 600 + 600 +
                // 300 = 1500.
                float added = 600f / (b.price - a.price) * ((float)stars - a.price);
                bar.sizeDelta = new Vector2(600 + a.GetComponent<RectTransform>().anchoredPosition.x + added, bar.sizeDelta.y);
            }
        }

        // Each marker whose price is at or below the star total shows its reached sprite.
        for (int i = 0; i < barStars.Count; i++) {
            barStars[i].ToggleSprite(stars >= barStars[i].price);
        }
    }

    public void OpenWindow() {
        opened = true;
        PlayerPrefs.SetInt("ClickedRoadmap", 1);
        Menu.Instance.roadmapHand.SetActive(false);

        // Shifts the content left by the bar width beyond 800, divided by 1.05; for a 1500-wide
        // bar that is -(700) / 1.05 ≈ -666.7.
        content.SetAnchoredX(-(bar.sizeDelta.x - 800f) / 1.05f);

        animator.SetBool("Visible", true);
    }

    public void CloseWindow() {
        opened = false;
        animator.SetBool("Visible", false);
    }

    [ContextMenu("Populate")]
    public void Populate() {
        List<CueData> cues = CueShop.Instance.initialCueDatas;

        // The background gets 600 units of width for each cue entry.
        barBG.sizeDelta = new Vector2(cues.Count * 1200 * 0.5f, barBG.sizeDelta.y);

        int currentWidth = -900;
        int currentHeight = 160;
        for(int i = 0; i < cues.Count; i++) {
            // b is true for odd indices (1, 3, ...). Those cards sit above the bar at y 130 with
            // their marker at y 0, and even-index cards sit at y -230 with their marker at y -80.
            bool b = (i + 1) % 2 == 0 && i != 0;
            
            currentHeight = b ? 130 : -230;
            // The first card lands at x -300, and each one after it is 600 further right.
            currentWidth += 600;
            GameObject cue = Instantiate(cuePrefab, Vector3.zero, Quaternion.identity, cuesHolder);

            cue.GetComponent<RectTransform>().anchoredPosition = new Vector3(currentWidth, currentHeight, 0);
            cue.GetComponent<RectTransform>().SetLocalZ(0);

            CueItem c = cue.GetComponent<CueItem>();

            // The first card starts unlocked; OnStarsChanged in Awake sets every card's fade from
            // the real star total right after.
            c.fade.alpha = i == 0 ? 0 : 1;

            c.data = cues[i];
            c.UpdateValues();
            c.SetType(b);
            this.cues.Add(c);


            GameObject barStar = Instantiate(barStarPrefab, barStarsHolder);
            barStar.GetComponent<RectTransform>().localPosition = new Vector3(i * 600, b ? 0 : -80, 0);

            BarStar bs = barStar.GetComponent<BarStar>();
            bs.SetValue(c.data.stars);

            barStars.Add(bs);

            // The last entry is built but hidden, so it still takes part in the marker bracketing
            // in OnStarsChanged without being shown.
            if(i == cues.Count - 1) {
                cue.SetActive(false);
                barStar.SetActive(false);
            }
        }
    }
}
