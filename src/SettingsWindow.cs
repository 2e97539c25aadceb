/*
 * Lets the player cycle through localization languages with arrow buttons and turn sound and music
 * on or off. The chosen language index is applied and saved to PlayerPrefs in Awake and after
 * every arrow click. The toggle sprites are read back from AudioManager in Start and after each
 * toggle, so they follow its state instead of keeping their own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using I2.Loc;

public class SettingsWindow : MonoBehaviour
{
    public static SettingsWindow Instance { get; private set; }

    [HideInInspector] public bool opened;

    /// <summary>
    /// The same index is used for allLanguages and flags, so flags must follow the same order and
    /// have at least as many entries.
    /// </summary>
    private List<string> allLanguages;
    private int currentLanguageIndex;

    private Animator animator;

    [Header("References")]
    public List<Sprite> flags;
    [SerializeField] private Image currentFlag;


    [Header("Toggles")]
    [SerializeField] private Image sound_btn;
    [SerializeField] private Image music_btn;
    [SerializeField] private Sprite sound_off, sound_on, music_off, music_on;

    void Awake() {
        Instance = this;

        animator = GetComponent<Animator>();

        allLanguages = LocalizationManager.GetAllLanguages(true);
        // The saved index is used as it is, so it must still fall inside the current language
        // list.
        currentLanguageIndex = PlayerPrefs.GetInt("LanguageIndex", 0);

        UpdateLanguage();
    }
    void Start()
    {
        UpdateToggles();
    }

    private void UpdateLanguage() {
        currentFlag.sprite = flags[currentLanguageIndex];
        LocalizationManager.CurrentLanguage = allLanguages[currentLanguageIndex];

        PlayerPrefs.SetInt("LanguageIndex", currentLanguageIndex);
    }

    public void OnClickedLanguageArrow_Left() {
        currentLanguageIndex--;
        // Wraps around: left from the first language goes to the last, and right from the last
        // goes back to the first.
        if (currentLanguageIndex < 0) currentLanguageIndex = allLanguages.Count - 1;

        UpdateLanguage();
    }
    public void OnClickedLanguageArrow_Right() {
        currentLanguageIndex++;
        if (currentLanguageIndex >= allLanguages.Count) currentLanguageIndex = 0;

        UpdateLanguage();
    }

    public void Close() {
        animator.SetBool("Visible", false);
        opened = false;
    }

    public void Open() {
        animator.SetBool("Visible", true);
        opened = true;
    }

    public void ToggleSound() {
        AudioManager.Instance.ToggleSound();

        UpdateToggles();
    }

    public void ToggleMusic() {
        AudioManager.Instance.ToggleMusic();

        UpdateToggles();
    }

    public void UpdateToggles() {
        // Reads the state again after each toggle, so the sprite shows what AudioManager actually
        // has, not what was clicked.
        sound_btn.sprite = AudioManager.Instance.SoundEnabled ? sound_on : sound_off;
        music_btn.sprite = AudioManager.Instance.MusicEnabled ? music_on : music_off;
    }

    public void OnQuitButtonClicked() {
        // In build index 0 the button quits the application; in any other scene it goes back to
        // scene 0.
        if(SceneManager.GetActiveScene().buildIndex == 0) {
            Application.Quit();
        }
        else {
            TransitionManager.Instance.OpenScene(0);
        }
    }
}
