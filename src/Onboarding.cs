/*
 * Shows one tutorial window at a time over a shared fade, and only while a game is running.
 * Potting the white ball and a rise in the multiplier each show their window until PlayerData
 * marks it as seen. Starting levels 9, 19, 29 and 39 shows the cross, triangle, black and color
 * windows every time. Closing a window hides it and the fade, then runs any follow-up step for
 * that window.
 */
using UnityEngine;
using UnityEngine.UI;

public class Onboarding : MonoBehaviour
{
    /// <summary>
    /// This flag is static, so it can be read without Instance and is shared across instances.
    /// </summary>
    [HideInInspector] public static bool running = false;
    public static Onboarding Instance { get; private set; }

    private Animator animator;

    public enum OnboardingWindow
    {
        WHITE,
        MULTIPLIER,
        CROSS,
        TRIANGLE,
        BLACK,
        COLOR,
    }

    private OnboardingWindow currentWindow;
    [SerializeField] Animator whiteAnimator;
    [SerializeField] Animator multiplierAnimator;
    [SerializeField] Animator crossAnimator;
    [SerializeField] Animator triangleAnimator;
    [SerializeField] Animator blackAnimator;
    [SerializeField] Animator colorAnimator;
    [SerializeField] [Space] Button fadeButton;

    [HideInInspector] public bool opened = false;

    void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();
    }

    public void OnPottedWhite()
    {
        if (PlayerData.Instance.SeenOnboarding_WHITE == 1) return;

        // The seen flag is set before ShowWindow checks gameRunning, so only the first call can
        // ever show this window.
        PlayerData.Instance.SeenOnboarding_WHITE = 1;
        ShowWindow(OnboardingWindow.WHITE);
    }

    public void OnMultiplierIncreased()
    {
        if (PlayerData.Instance.SeenOnboarding_MULTIPLIER == 1) return;

        // Nothing is marked here. HideWindow sets the flag, so this window comes back on every
        // rise until it has been closed once.
        ShowWindow(OnboardingWindow.MULTIPLIER);
    }

    public void OnStartedLevel(int index)
    {
        // There is no seen check, so these windows appear every time these levels start.
        if (index == 9) ShowWindow(OnboardingWindow.CROSS);
        else if (index == 19) ShowWindow(OnboardingWindow.TRIANGLE);
        else if (index == 29) ShowWindow(OnboardingWindow.BLACK);
        else if (index == 39) ShowWindow(OnboardingWindow.COLOR);
    }


    public void ShowWindow(OnboardingWindow window)
    {
        if (!GameManager.gameRunning) return;

        opened = true;
        running = true;

        // HideWindow relies on this to pick the animator to close and the follow-up step to run.
        currentWindow = window;
        SetWindowAnimatorVisibility(window, true);

        animator.SetBool("ShowFade", true);
    }

    public void HideWindow()
    {
        opened = false;

        if (currentWindow == OnboardingWindow.WHITE)
        {
            // Closing the white window sets the tries display to one less than GameManager's
            // triesLeft.
            GameManager.Instance.triesText.SetTriesLeft(GameManager.Instance.triesLeft - 1);
        }

        if (currentWindow == OnboardingWindow.MULTIPLIER)
        {
            // Plays MultiplierText's long flash clip, then marks this window as seen.
            MultiplierText.Instance.ResumeAnimation();
            PlayerData.Instance.SeenOnboarding_MULTIPLIER = 1;
        }

        running = false;

        SetWindowAnimatorVisibility(currentWindow, false);
        animator.SetBool("ShowFade", false);
    }

    private void SetWindowAnimatorVisibility(OnboardingWindow window, bool bl)
    {
        Animator animator = null;

        switch (window)
        {
            case OnboardingWindow.WHITE:
                animator = whiteAnimator;
                break;
            case OnboardingWindow.MULTIPLIER:
                animator = multiplierAnimator;
                break;
            case OnboardingWindow.CROSS:
                animator = crossAnimator;
                break;
            case OnboardingWindow.TRIANGLE:
                animator = triangleAnimator;
                break;
            case OnboardingWindow.BLACK:
                animator = blackAnimator;
                break;
            case OnboardingWindow.COLOR:
                animator = colorAnimator;
                break;
        }

        // Each of the six enum values is mapped above.
        animator.SetBool("Visible", bl);
    }

    public void ClickedClose()
    {
        // Clicks do nothing while the fade button can't be used.
        if (!fadeButton.interactable) return;

        HideWindow();
    }
}
