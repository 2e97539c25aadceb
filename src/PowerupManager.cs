/*
 * Tracks three consumable powerups whose counts are loaded from PlayerPrefs in Awake and saved
 * again after each use. Each click handler refuses to run while balls are moving or no uses are
 * left; the move and power-shot handlers also refuse while their powerup is already active. On
 * success a handler takes one use, applies its effect through GameManager or CueController, then
 * refreshes the counter texts and saves. DisableAllPowerups clears the active flags and restores
 * each pot's type from the current level, which undoes the hole unlock.
 */
using UnityEngine;
using TMPro;

public class PowerupManager : MonoBehaviour {
    public static PowerupManager Instance { get; private set; }
    /// <summary>
    /// Count given to any powerup that has no saved PlayerPrefs value.
    /// </summary>
    public static readonly int DEFAULT_AMOUNT = 5;


    private int amount_MoveBall = 5;
    private int amount_PowerShot = 5;
    private int amount_UnlockHoles = 5;

    /// <summary>
    /// Powerups can only start while no balls are moving, so an effect is never applied in the
    /// middle of a shot.
    /// </summary>
    private bool CanActivate => !GameManager.Instance.ballsInMovement;

    [HideInInspector] public bool infoVisible;
    private Animator animator;
    public bool active_MoveBall;
    public bool active_PowerShot;

    [Header("References")]
    [SerializeField] private TextMeshProUGUI text_MoveBall;
    [SerializeField] private TextMeshProUGUI text_PowerShot;
    [SerializeField] private TextMeshProUGUI text_UnlockHoles;


    void Update() {
        
    }

    void Awake() {
        Instance = this;

        animator = GetComponent<Animator>();

        // These keys must match the ones written in SaveData, or saved counts are lost between
        // sessions.
        amount_MoveBall = PlayerPrefs.GetInt("pwrp_1_amount", DEFAULT_AMOUNT);
        amount_PowerShot = PlayerPrefs.GetInt("pwrp_2_amount", DEFAULT_AMOUNT);
        amount_UnlockHoles = PlayerPrefs.GetInt("pwrp_3_amount", DEFAULT_AMOUNT);
    }

    private void Start() {
        // If no pot has a nonzero type at start, the unlock button's parent image is dimmed to 0.3
        // grey; nothing in this class brightens it again.
        if (!CanUnlockHoles()) {
            text_UnlockHoles.transform.parent.GetComponent<UnityEngine.UI.Image>().color = new Color(0.3f, 0.3f, 0.3f);
        }
    }

    public void ToggleInfo() {
        infoVisible = !infoVisible;

        animator.Play(infoVisible ? "Show" : "Hide");
    }

    public void ClickedPowerup_MoveBall() {
        // The count is compared with exactly zero, so the powerup works as long as uses remain.
        if (amount_MoveBall == 0 || active_MoveBall || !CanActivate) return;
        amount_MoveBall--;

        active_MoveBall = true;
        // Shot controllers are hidden and move crosses are shown on active balls, so the player
        // repositions a ball instead of aiming.
        GameManager.Instance.HideAllControllers();
        ToggleMovingBallsGraphic(true);
        PowerupUsed();    
    }

    public void ClickedPowerup_PowerShot() {
        if (amount_PowerShot == 0 || active_PowerShot || !CanActivate) return;
        amount_PowerShot--;

        active_PowerShot = true;
        // The cue's aim is set straight to 13; active_PowerShot stays true until
        // DisableAllPowerups clears it.
        CueController.Instance.aim = 13f;
        PowerupUsed();
    }

    /// <summary>
    /// force skips the moving-balls check and the count check and uses up nothing, but at least one
    /// pot must still have a nonzero type.
    /// </summary>
    public void ClickedPowerup_UnlockHoles(bool force = false) {
        if (!CanActivate && !force) return;
        if ((amount_UnlockHoles == 0 && !force) || !CanUnlockHoles()) return;
        if(!force)  amount_UnlockHoles--;


        // The unlock is done by setting every pot to type 0; DisableAllPowerups later puts back
        // the level's own types.
        for (int i = 0; i < GameManager.Instance.pots.Length; i++) {
            GameManager.Instance.pots[i].SetType(0);
        }
        PowerupUsed();
    }

    /// <summary>
    /// Returns true at the first pot whose type is not 0; with no pots, or all pots at type 0, it
    /// returns false.
    /// </summary>
    private bool CanUnlockHoles() {
        for (int i = 0; i < GameManager.Instance.pots.Length; i++) {
            if (GameManager.Instance.pots[i].type != 0) return true;
        }
        return false;
    }

    private void PowerupUsed() {
        UpdateAmountTexts();
        SaveData();
    }

    public void SaveData() {
        PlayerPrefs.SetInt("pwrp_1_amount", amount_MoveBall);
        PlayerPrefs.SetInt("pwrp_2_amount", amount_PowerShot);
        PlayerPrefs.SetInt("pwrp_3_amount", amount_UnlockHoles);
    }

    public void UpdateAmountTexts() {
        text_MoveBall.text = amount_MoveBall + "";
        text_PowerShot.text = amount_PowerShot + "";
        text_UnlockHoles.text = amount_UnlockHoles + "";
    }

    public void DisableAllPowerups() {
        Instance.active_MoveBall = false;
        Instance.active_PowerShot = false;
        // The loop runs over the level's potTypes and uses the same index into pots, so pots needs
        // at least as many entries. Counts are not saved here.
        for(int i = 0; i < GameManager.Instance.currentLevel.potTypes.Length; i++) {
            GameManager.Instance.pots[i].SetType(GameManager.Instance.currentLevel.potTypes[i]);
        }
        ToggleMovingBallsGraphic(false);
        Instance.UpdateAmountTexts();
    }

    /// <summary>
    /// An inactive ball always has its cross hidden, whatever tgl is; the null-conditional skips
    /// balls that have no cross.
    /// </summary>
    public void ToggleMovingBallsGraphic(bool tgl) {
        for (int i = 0; i < GameManager.Instance.balls.Length; i++) {
            if (!GameManager.Instance.balls[i].GetComponent<Ball>().ballActive) {
                GameManager.Instance.balls[i].GetComponent<Ball>().ballMoveCross?.gameObject.SetActive(false);
                continue;
            }

            GameManager.Instance.balls[i].GetComponent<Ball>().ballMoveCross?.gameObject.SetActive(tgl);
        }
    }
}
