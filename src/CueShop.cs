/*
 * A singleton cue shop. On Start it builds one CueItem row per initial CueData, then selects the
 * cue index saved in PlayerPrefs. Opening the shop refreshes which rows show, based on the
 * player's stars, and scrolls to the selected row. Selecting a cue saves its index, moves the
 * highlight and passes the cue's data to CueController when one exists. Buying marks the cue as
 * bought, saves every bought flag, then selects the cue. Closing hides the shop again and, in
 * scene 1, shows the controllers only when no balls are moving.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CueShop : MonoBehaviour
{
    public static CueShop Instance { get; private set; }
    private Animator animator;

    /// <summary>
    /// -1 means nothing is selected yet, so the first SelectCue call always passes its same-index
    /// check, because a listed cue has an index of 0 or more.
    /// </summary>
    [HideInInspector] public int selectedCueIndex = -1;
    [HideInInspector] public bool opened = false;

    [Header("Stats")]
    public GameObject statsBarPrefab;
    public Color statColor0;
    public Color statColor1;

    [Header("References")]
    public GameObject rowPrefab;
    public Transform content;
    public Animator shopFade;

    public List<CueData> initialCueDatas = new List<CueData>();

    [Header("Cues")]
    [HideInInspector] public List<CueItem> cues = new List<CueItem>();

    void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        PopulateShop();
        // The rows must exist before this lookup. The saved index defaults to 0, the first cue.
        SelectCue(cues[PlayerPrefs.GetInt("SelectedCue", 0)]);
    }

    private void PopulateShop()
    {
        for (int i = 0; i < initialCueDatas.Count; i++)
        {
            GameObject obj = Instantiate(rowPrefab, Vector2.zero, Quaternion.identity, content);

            // Rows stack downward 300 units apart starting at -180: row 0 sits at -180 and row 2
            // at -780.
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -180 - i * 300);
            obj.transform.SetLocalZ(0);

            CueItem item = obj.GetComponent<CueItem>();
            item.data = initialCueDatas[i];
            item.UpdateValues();

            cues.Add(item);
        }
    }

    private void Refresh()
    {
        int c = 0;

        // Enable cues you can buy based on stars
        for (int i = 0; i < cues.Count; i++)
        {
            // A row is shown only when the cue's star requirement is no more than the player's
            // stars.
            cues[i].Toggle(cues[i].data.stars <= PlayerData.Instance.Stars);

            if (cues[i].data.stars <= PlayerData.Instance.Stars)
            {
                c++;
            }
        }

        // Adjust shop size
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(
            content.GetComponent<RectTransform>().sizeDelta.x,
            700 + 300 * (c - 2)
        );

        // The content height set just above is 700 plus 300 for each shown row past two, so 4
        // shown rows give 1300. The scroll position is then reset to -1000.
        content.GetComponent<RectTransform>().SetAnchoredY(-1000);
    }

    public int GetIndexOfCue(CueItem cue)
    {
        for (int i = 0; i < cues.Count; i++)
        {
            // Matching is by cue name, so cues with the same name all resolve to the first of
            // them. The method returns -1 when no row matches.
            if (cue.data.name == cues[i].data.name)
            {
                return i;
            }
        }

        return -1;
    }

    public void SelectCue(CueItem cue)
    {
        // Choosing the cue that is already selected does nothing.
        if (GetIndexOfCue(cue) == selectedCueIndex) return;

        PlayerPrefs.SetInt("SelectedCue", GetIndexOfCue(cue));
        selectedCueIndex = GetIndexOfCue(cue);

        for (int i = 0; i < cues.Count; i++)
        {
            cues[i].highlight.SetActive(i == selectedCueIndex);
        }

        if (CueController.Instance != null)
        {
            CueController.Instance.ChangeCueImage(cue);
            CueController.Instance.cueData = cue.data;
            // The aim multiplier rises by 0.2 per aim point, so aim 5 gives 2.
            CueController.Instance.aim = 1f + (cue.data.aim / 5f);
        }
    }

    public void BuyClicked(CueItem cue)
    {
        // A cue that is already selected is not processed as a buy.
        if (GetIndexOfCue(cue) == selectedCueIndex) return;

        cue.data.bought = true;
        cues[GetIndexOfCue(cue)].data = cue.data;

        bool[] cuesBought = new bool[cues.Count];

        for (int i = 0; i < cues.Count; i++)
        {
            // Index 0 is always saved as bought, whatever its data says.
            cuesBought[i] = (i == 0) || cues[i].data.bought;
        }

        PlayerPrefs2.SetBoolArray("CuesBought", cuesBought);

        SelectCue(cue);
    }

    public void OpenShop()
    {
        opened = true;
        animator.SetBool("Visible", true);

        // In scene 0 the menu is told to set its reviewed cue to 1. In scene 1 the game
        // controllers are hidden.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            Menu.Instance.SetReviewedCueInShop(1);
        }

        shopFade?.SetBool("Visible", true);

        // Only hide controllers if in game scene
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            GameManager.Instance?.HideAllControllers();
        }

        Refresh();

        // This runs after Refresh, which resets the scroll. The value follows the 300-unit row
        // spacing, so index 2 gives 750.
        content.GetComponent<RectTransform>().SetAnchoredY(150 + 300 * selectedCueIndex);
    }

    public void CloseShop()
    {
        opened = false;

        animator.SetBool("Visible", false);
        shopFade?.SetBool("Visible", false);

        // Only show controllers if in game scene
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            // When GameManager.Instance is null, the lifted negation gives null and "?? false"
            // leaves the controllers hidden.
            if (!GameManager.Instance?.ballsInMovement ?? false)
            {
                GameManager.Instance?.ShowAllControllers();
            }
        }
    }
}
