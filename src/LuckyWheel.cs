/*
 * Runs a prize wheel that can be spun once every 12 hours and pays out the segment nearest
 * ukazovatko. Awake reads the last spin time from PlayerPrefs and sets the button state. Spin only
 * starts the motion; Update speeds the wheel up, slows it down and then calls OnSpinEnded.
 * OnSpinEnded adds the reward to a stored powerup count, saves the new spin time and locks the
 * button. Update then shows a countdown until 12 hours pass and re-enables the button. lastSpin
 * and usedWheelToday are the state that the countdown and the payout share.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LuckyWheel : MonoBehaviour
{
    /// <summary>
    /// Local time of the last finished spin, kept in step with the "lastSpin" PlayerPrefs keys; the
    /// countdown in Update is measured from it.
    /// </summary>
    private DateTime lastSpin;
    /// <summary>
    /// True while the 12-hour wait is running; Update builds the countdown text only while this is
    /// set.
    /// </summary>
    private bool usedWheelToday = true;
    private Animator animator;

    [HideInInspector]
    public bool opened;

    [HideInInspector]
    public bool spinning;

    /// <summary>
    /// spinTimer counts seconds since Spin, timeToSpin is the length of the speed-up phase drawn on
    /// each spin, and spinSpeed scales the rotation per frame.
    /// </summary>
    private float spinTimer,
        timeToSpin = 5f,
        spinSpeed;

    private AudioSource audioSource;

    public static LuckyWheel Instance { get; private set; }

    [Header("References")]
    [SerializeField]
    private PrizeWindow prizeWindow;

    [SerializeField]
    public GameObject exclamationMark;

    [SerializeField]
    public Image spinButton;

    [SerializeField]
    public TextMeshProUGUI spinButtonText;

    [Space]
    [SerializeField]
    public Sprite[] powerupSprites;

    [SerializeField]
    private Transform wheel;

    [SerializeField]
    private LuckyWheelItem[] items;

    [SerializeField]
    private Transform ukazovatko;

    [SerializeField]
    private AudioClip clip_item;

    private void Awake()
    {
        Instance = this;

        audioSource = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();

        lastSpin = LoadDateTime("lastSpin");

        // A missing save loads as one day ago, so a fresh install gives 24 hours here and the
        // wheel starts usable.
        usedWheelToday = (DateTime.Now - lastSpin).TotalHours < 12;

        ToggleWheel(SpinAvailable());
    }

    public void ToggleWheel(bool tgl)
    {
        exclamationMark.SetActive(tgl);
        spinButton.GetComponent<Button>().interactable = tgl;
        // Alpha 0 hides the button image while it is locked, while the label stays visible to show
        // the countdown.
        spinButton.color = new Color(
            spinButton.color.r,
            spinButton.color.g,
            spinButton.color.b,
            tgl ? 1 : 0
        );
        if (tgl)
        {
            spinButtonText.text = "Free spin";
            spinButtonText.GetComponent<Localize>().SetTerm(spinButtonText.text);
        }

        // Wrapping and auto-sizing are on only for the "Free spin" label and are turned off for
        // the countdown text.
        spinButtonText.enableWordWrapping = tgl;
        spinButtonText.enableAutoSizing = tgl;
    }

    void Start() { }

    void PopulateWheel() { }

    public void Open()
    {
        opened = true;
        animator.SetBool("Visible", true);
    }

    public void Close()
    {
        // Closing is ignored mid-spin, so the wheel stays on screen until the prize is shown.
        if (spinning)
        {
            return;
        }

        opened = false;
        animator.SetBool("Visible", false);
    }

    public void Spin()
    {
        if (spinning)
        {
            return;
        }

        // Starting at -0.2 turns the wheel briefly backwards: at +2 per second the speed crosses
        // zero after 0.1 s.
        spinSpeed = -0.2f;
        // With speed rising by 2 per second, a 4-second speed-up ends near 7.8 before the slowdown
        // begins.
        timeToSpin = UnityEngine.Random.Range(3f, 5f);
        spinning = true;

        spinButton.GetComponent<Button>().interactable = false;

        if (AudioManager.Instance.SoundEnabled)
        {
            audioSource.Play();
        }
    }

    void Update()
    {
        if (usedWheelToday)
        {
            // Time left until 12 hours after lastSpin; once it is negative the button is turned
            // back on.
            TimeSpan offsetSpan = lastSpin.AddHours(12) - DateTime.Now;
            if (offsetSpan < TimeSpan.Zero)
            {
                ToggleWheel(true);
            }
            else
            {
                // Each part is zero-padded, so 3 h 5 min 9 s shows as 03:05:09.
                spinButtonText.text =
                    (offsetSpan.Hours < 10 ? "0" : "")
                    + offsetSpan.Hours
                    + ":"
                    + (offsetSpan.Minutes < 10 ? "0" : "")
                    + offsetSpan.Minutes
                    + ":"
                    + (offsetSpan.Seconds < 10 ? "0" : "")
                    + offsetSpan.Seconds;
            }
        }

        if (spinning)
        {
            // The wheel turns 100 * spinSpeed degrees per second around its local z axis.
            wheel.Rotate(new Vector3(0, 0, Time.deltaTime * 100 * spinSpeed), Space.Self);

            spinTimer += Time.deltaTime;
            if (spinTimer > timeToSpin)
            {
                // After the speed-up phase, each frame moves the speed a deltaTime fraction of the
                // way to zero, a gradual exponential slowdown; once it drops below 0.1 the spin
                // ends and the timers reset for the next spin.
                spinSpeed = Mathf.Lerp(spinSpeed, 0, Time.deltaTime);
                if (spinSpeed < 0.1f)
                {
                    spinning = false;
                    spinSpeed = 0;
                    spinTimer = 0;
                    OnSpinEnded();
                }
            }
            else
            {
                spinSpeed += Time.deltaTime * 2;
            }
        }

        // Sound follows speed: at rest the volume is 0.4 and the pitch is 0, and both rise as the
        // wheel speeds up.
        audioSource.volume = spinSpeed + 0.4f;
        audioSource.pitch = spinSpeed / 10;
    }

    private void OnSpinEnded()
    {
        usedWheelToday = true;

        // Picks the segment whose mark is closest to ukazovatko; items must not be empty, and on a
        // tie the earlier index wins.
        int itemIndex = 0;
        float distance = 9999;

        for (int i = 0; i < items.Length; i++)
        {
            float tmp_dist = Vector2.Distance(ukazovatko.position, items[i].mark.position);
            if (tmp_dist < distance)
            {
                distance = tmp_dist;
                itemIndex = i;
            }
        }

        items[itemIndex].GetComponent<Animation>().Play("LuckyWheelSuckItem");
        prizeWindow.SetItemType(items[itemIndex].powerupType + 1);
        prizeWindow.Show();

        // Types 0, 1 and 2 add the item's amount to the pwrp_1, pwrp_2 and pwrp_3 counts, starting
        // from PowerupManager.DEFAULT_AMOUNT when no count is stored; any other type changes no
        // count.
        if (items[itemIndex].powerupType == 0)
        {
            PlayerPrefs.SetInt(
                "pwrp_1_amount",
                PlayerPrefs.GetInt("pwrp_1_amount", PowerupManager.DEFAULT_AMOUNT)
                    + items[itemIndex].amount
            );
        }

        if (items[itemIndex].powerupType == 1)
        {
            PlayerPrefs.SetInt(
                "pwrp_2_amount",
                PlayerPrefs.GetInt("pwrp_2_amount", PowerupManager.DEFAULT_AMOUNT)
                    + items[itemIndex].amount
            );
        }

        if (items[itemIndex].powerupType == 2)
        {
            PlayerPrefs.SetInt(
                "pwrp_3_amount",
                PlayerPrefs.GetInt("pwrp_3_amount", PowerupManager.DEFAULT_AMOUNT)
                    + items[itemIndex].amount
            );
        }

        // Day of year and time of day go to separate keys, apart from the lastSpin fields that the
        // 12-hour checks read.
        DateTime now = DateTime.Now;
        PlayerPrefs.SetInt("LastTimeWheelUsed", now.DayOfYear);
        PlayerPrefs.SetString("LastTimeWheelUsedHour", now.TimeOfDay.ToString());

        SaveDateTime("lastSpin", DateTime.Now);
        // Updating the field as well as the save makes Update's countdown start from this spin.
        lastSpin = DateTime.Now;
        ToggleWheel(false);

        audioSource.Stop();
        AudioManager.Instance.source_sound.PlaySound(clip_item);
    }

    /// <summary>
    /// Stores one int key per part, down to whole seconds, so milliseconds are dropped.
    /// </summary>
    public void SaveDateTime(string name, DateTime dateTime)
    {
        PlayerPrefs.SetInt(name + ".Year", dateTime.Year);
        PlayerPrefs.SetInt(name + ".Month", dateTime.Month);
        PlayerPrefs.SetInt(name + ".Day", dateTime.Day);
        PlayerPrefs.SetInt(name + ".Hour", dateTime.Hour);
        PlayerPrefs.SetInt(name + ".Minute", dateTime.Minute);
        PlayerPrefs.SetInt(name + ".Second", dateTime.Second);
    }

    public DateTime LoadDateTime(string name)
    {
        // A Year of 0 means nothing was saved; returning one day ago makes the wheel available.
        if (PlayerPrefs.GetInt(name + ".Year", 0) == 0)
        {
            return DateTime.Now.AddDays(-1);
        }

        return new DateTime(
            PlayerPrefs.GetInt(name + ".Year"),
            PlayerPrefs.GetInt(name + ".Month"),
            PlayerPrefs.GetInt(name + ".Day"),
            PlayerPrefs.GetInt(name + ".Hour"),
            PlayerPrefs.GetInt(name + ".Minute"),
            PlayerPrefs.GetInt(name + ".Second")
        );
    }

    public bool SpinAvailable()
    {
        // Reads PlayerPrefs rather than the lastSpin field; true once 12 hours have passed, or
        // when nothing is saved.
        return LoadDateTime("lastSpin").AddHours(12) < DateTime.Now;
    }
}
