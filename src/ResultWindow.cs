/*
 * Shows the end-of-level window for a win or a loss. Open sets texts, colours and localization
 * terms right away and stops the game. OpenC then waits for onboarding to finish before playing
 * the show animation. After a win, ShowEarnedStars waits for canAnimateStars to be set and then
 * lights the earned stars one at a time. ClickedOK moves to the next level and saves it after a
 * win, or retries the level after a loss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using I2.Loc;
using UnityEngine.SceneManagement;

public class ResultWindow : MonoBehaviour {
    public static ResultWindow Instance { get; private set; }

    private Animator animator;

    private bool canAnimateStars;

    [Header("References")]
    [SerializeField] private TextMeshProUGUI messageText;
    [SerializeField] private TextMeshProUGUI messageText2;
    [SerializeField] private TextMeshProUGUI loseText;
    [SerializeField] private TextMeshProUGUI btnText;

    [Header("Stars")]
    [SerializeField] private Animator[] starAnimators;

    [HideInInspector] public bool opened;
    [HideInInspector] public bool canClose;

    private bool wonThisGame;

    void Awake() {
        Instance = this;

        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update() {
        
    }

    private void ResetStars() {
        for (int i = 0; i < starAnimators.Length; i++) {
            starAnimators[i].Play("SetState0");
        }
    }

    public void Open(bool won) {
        opened = true;

        canClose = false;
        // The game is stopped as soon as the result is known, before the window animation plays.
        GameManager.gameRunning = false;

        wonThisGame = won;
        loseText.gameObject.SetActive(!won);

        messageText.gameObject.SetActive(won);
        // The second line also shows after a loss when the black ball was potted; in that case its
        // term is replaced with onb7 below, which on a win overrides Level Complete as well.
        messageText2.gameObject.SetActive(won || GameManager.Instance.blackBallPotted);

        for (int i = 0; i < starAnimators.Length; i++) {
            starAnimators[i].gameObject.SetActive(won);
        }

        messageText.text = won ? "Congratulations!" : "Try it Again";
        // The text is set first and then passed as the localization term, so the English string
        // also serves as the term name.
        messageText.GetComponent<Localize>().SetTerm(messageText.text);

        messageText2.text = won ? "Level Complete" : "";
        if (won) messageText2.GetComponent<Localize>().SetTerm(messageText2.text);

        if (GameManager.Instance.blackBallPotted) {
            messageText2.text = "onb7";
            messageText2.GetComponent<Localize>().SetTerm(messageText2.text);
        }

        messageText.color = won ? new Color32(102, 255, 192, 255) : new Color32(255, 102, 108, 255);
        btnText.text = won ? "OK" : "Retry";
        if (!won) {
            btnText.GetComponent<Localize>().SetTerm("Retry");
        } else {
            btnText.GetComponent<Localize>().SetTerm("OK");
        }

        StartCoroutine(OpenC(won));
    }

    private IEnumerator OpenC(bool won) {
        // Captured before the wait so the extra 0.1 s delay applies only when onboarding was
        // running at the moment the window opened.
        var onboardingWasRunning = Onboarding.running;
        yield return new WaitWhile(() => Onboarding.running);

        if (onboardingWasRunning) {
            yield return new WaitForSeconds(0.1f);
        }

        ResetStars();
        animator.SetBool("Visible", true);

        if (won) {
            StartCoroutine(ShowEarnedStars());
        }

        // canClose stays false until the show animation has been started.
        opened = true;
        canClose = true;
    }

    /// <summary>
    /// Sets the flag that ShowEarnedStars waits on before it starts lighting stars.
    /// </summary>
    private void Event_CanAnimateStars() {
        this.canAnimateStars = true;
    }

    private IEnumerator ShowEarnedStars() {
        yield return new WaitWhile(() => !canAnimateStars);
        // Runs SetGoodStars to completion: every 0.1 s one star animator is set to state 1 if its
        // index is below the earned count, or to state 0 otherwise.
        yield return StartCoroutine(SetGoodStars(GameProgressBar.Instance.GetEarnedStarsCount(-1)));

        // Cleared afterwards so the next win waits for the flag to be set again.
        canAnimateStars = false;
    }

    private IEnumerator SetGoodStars(int count) {
        for (int i = 0; i < starAnimators.Length; i++) {
            yield return new WaitForSeconds(0.1f);
            starAnimators[i].Play(i < count ? "SetState1" : "SetState0");
        }
    }

    public void ClickedOK() {
        opened = false;
        animator.SetBool("Visible", false);

        if (wonThisGame) {
            // The incremented index is written to PlayerPrefs before scene 0 opens, so it lasts
            // through the scene change.
            GameManager.Instance.currentLevelIndex++;
            PlayerPrefs.SetInt("LevelIndex", GameManager.Instance.currentLevelIndex);

            TransitionManager.Instance.OpenScene(0);
        } else {
            GameManager.Instance.RetryLevel();
        }
    }
}
