/*
 * One cue row in the shop. It shows a CueData's name, image and its force and aim stats, and the
 * whole row can be hidden through its CanvasGroup. Clicks go to CueShop, as a select if the cue is
 * already bought or as a buy if it is not.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CueItem : MonoBehaviour
{
    public CueData data;

    [Header("References")]
    [SerializeField] TextMeshProUGUI nameText;
    [SerializeField] Image cueImage;
    [SerializeField] ShopStat forceBar;
    [SerializeField] ShopStat aimBar;
    [SerializeField] public GameObject highlight;
    [SerializeField] public CanvasGroup fade;

    private CanvasGroup cg;

    void Awake()
    {
        cg = GetComponent<CanvasGroup>();
    }

    public void Toggle(bool t)
    {
        // Hiding also turns off interaction and raycast blocking, so a hidden row cannot be
        // clicked.
        cg.alpha = t ? 1 : 0;
        cg.interactable = t;
        cg.blocksRaycasts = t;
    }

    /// <summary>
    /// Up type means it's a button that gives cues, down type gives stabilizers
    /// </summary>
    public void SetType(bool isUp)
    {
        GetComponent<Animator>().SetBool("IsUp", isUp);

        // Index 1 picks the up art and index 0 the down art, in both ProgressWindow arrays.
        GetComponent<Image>().sprite = ProgressWindow.Instance.windows[isUp ? 1 : 0];
        fade.GetComponent<Image>().sprite = ProgressWindow.Instance.fades[isUp ? 1 : 0];
    }

    public void UpdateValues()
    {
        nameText.text = data.name;
        cueImage.sprite = data.sprite;
        // Force and aim are cut down to whole numbers for the stat bars.
        forceBar.SetValue((int)data.force);
        aimBar.SetValue((int)data.aim);
    }

    public void BuyClicked()
    {
        if (data.bought)
            CueShop.Instance.SelectCue(this);
        else
            CueShop.Instance.BuyClicked(this);
    }

    /// <summary>
    /// This needs CueShop to have selected a cue. While selectedCueIndex is -1, the list lookup
    /// throws.
    /// </summary>
    public static CueItem Current => CueShop.Instance.cues[CueShop.Instance.selectedCueIndex];
}
