/*
 * Runs a single pool level from load to result. StartLevel picks a level child of the level editor
 * object. LoadLevel keeps only that child, builds the balls array with the white ball first, and
 * resets score, tries, pots and multiplier. While checkForBallsMoving is set, Update polls every
 * ball and calls OnBallsStopped once none is both moving and active. OnBallsStopped updates the
 * multiplier, then ends the level through OnWon or OnLost or gives the cue back with
 * ShowAllControllers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Ball;

[ExecuteInEditMode]
public class GameManager : MonoBehaviour
{
    static public GameManager Instance { get; private set; }

    /// <summary>
    /// Stores Camera.main in the static camera field, which is shared by every GameManager.
    /// </summary>
    private void Awake ()
  {
    camera = Camera.main;
  }

  /// <summary>
  /// Score factors for a potting streak. OnBallsStopped moves currentMultiplierIndex through this
  /// array, never past the last entry, 4.
  /// </summary>
  private int[] multipliers = { 1, 2, 4 };
  public void SetTopBarInteractable(bool tgl) => topBarCG.interactable = tgl;

  void Start()
  {
        Instance = this;

    // ExecuteInEditMode makes Start run in the editor too, but a level is loaded only in play
    // mode. The saved LevelIndex is 0 when nothing has been stored yet.
    if (Application.isPlaying)
    {
      StartLevel(PlayerPrefs.GetInt("LevelIndex"));
    }
  }

  /// <summary>
  /// Returns true at the first non-white ball not yet potted. With ignoreBlack, a remaining ball
  /// tagged Ball8 does not count, so a table holding only the white and black balls returns false.
  /// </summary>
  public bool HasAnotherBallAlive(bool ignoreBlack = false)
  {
    bool b = false;
    for (int i = 0; i < Instance.balls.Length; i++)
    {
      if (balls[i] != whiteBall)
      {
        if (!balls[i].GetComponent<Ball>().poted)
        {
          if (ignoreBlack && balls[i].tag == "Ball8")
          {
            continue;
          }
          b = true;
          break;
        }
      }
    }
    return b;
  }

  public void StartLevel (int i)
  {
        // The level index is a child position under the level editor object, so i must be below
        // its child count.
        LevelData ld = levelEditorData.transform.GetChild(i).GetComponent<LevelData>();
        currentLevelIndex = i;
        
        // Until TutorialDone is 1, the tutorial takes the first turn instead of the cue controls,
        // and the top bar stays locked.
        if (PlayerData.Instance.TutorialDone == 0)
            Tutorial.Instance.tutorialRunning = true;

        LoadLevel(ld);

        if (PlayerData.Instance.TutorialDone == 0)
        {
            Tutorial.Instance.StartTutorial();
        }
        else
        {
            if (Tutorial.Instance != null)
                Tutorial.Instance.gameObject.SetActive(false);

            ShowAllControllers();
        }

        this.SetTopBarInteractable(PlayerData.Instance.TutorialDone == 1);

        // OnBallsStopped clears this once the first shot settles.
        firstTurn = true;
  }

  void Update()
  {    
    if (Instance == null)
      Instance = this;


    // A ball that is moving but not active counts as stopped. The loop breaks at the first ball
    // that is both moving and active, and the turn ends only when it reaches the last index
    // without breaking. While the white ball is potted, the check waits.
    if (checkForBallsMoving)
    {
      if (whiteBall.GetComponent<Ball>().poted)
        return;
        
      for (int i = 0; i < balls.Length; i++)
      {
        if (balls[i].GetComponent<Ball>().ballInMovement && balls[i].GetComponent<Ball>().ballActive)
        {
          break;
        }
        else
        {
          if (i == balls.Length - 1)
          {
            // OnBallsStopped clears checkForBallsMoving, so this runs once per shot.
            OnBallsStopped();
            Debug.Log("<color='#8c03fc'>Balls stopped moving</color>");
          }
        }
      }
        }
    }

    IEnumerator LoadLevelDelayed(LevelData level)
  {
    yield return new WaitForSeconds(0.5f);
    LoadLevel(level);
  }

  void LoadLevel(LevelData level)
  {
    gameRunning = true;

    // This saves the level's index. On a retry the other children are already removed, so the
    // sibling position would read 0.
    for (int i = 0; i < levelEditorData.transform.childCount; i++)
    {
      if (levelEditorData.transform.GetChild(i) == level.transform)
      {
        PlayerPrefs.SetInt("LevelIndex", currentLevelIndex);
      }
    }
    Onboarding.Instance.OnStartedLevel(PlayerPrefs.GetInt("LevelIndex", 0));
    currentLevel = level;

    LevelData deserializedLevel = level.GetComponent<LevelData>();

    List<GameObject> balls = new List<GameObject>();

    for (int i = 0; i < levelEditorData.transform.childCount; i++)
    {
      levelEditorData.transform.GetChild(i).gameObject.SetActive(false);
    }

    level.gameObject.SetActive(true);

    // Unity destroys objects at the end of the frame, so the child count stays steady through this
    // loop. Afterwards the chosen level is the only child.
    for (int i = 0; i < levelEditorData.transform.childCount; i++)
    {
      if (level.transform != levelEditorData.transform.GetChild(i))
      {
        Destroy(levelEditorData.transform.GetChild(i).gameObject);
      }
    }

    level.gameObject.SetActive(true);

    // The white ball goes first, at index 0, which ShowAllControllers uses to place the cue. Every
    // level child carrying a Ball component follows, in child order.
    balls.Add(whiteBall);

    for (int i = 0; i < level.transform.childCount; i++)
    {
      if (level.transform.GetChild(i).GetComponent<Ball>())
      {
        balls.Add(level.transform.GetChild(i).gameObject);
      }
    }

    this.balls = balls.ToArray();

    for (int i = 0; i < this.balls.Length; i++)
    {
      this.balls[i].GetComponent<Ball>().ResetBall(true);
    }

    whiteBall.transform.position = deserializedLevel.whiteBallPos;

    GameProgressBar.Instance.SetScore(0);
    maxTries = deserializedLevel.tries;
    triesText.SetTriesLeft(maxTries, true);

    deserializedLevel.UpdateTablePots();

    tableGraphics.UpdateGraphics(deserializedLevel);
    PowerupManager.Instance.DisableAllPowerups();

    // Per-turn state is cleared so a retry starts on a fresh turn at x1.
    blackBallPotted = false;
    pottedBallThisTurnCount = 0;
    pottedWhiteThisTurn = false;
    ResetMultiplier();

    SmoothCueRotation.Instance.mouseDown = false;
    ShotPowerScript.Instance.mouseDown = false;

    StopAllBalls();
  }

  /// <summary>
  /// Reloads currentLevel, which LoadLevel left as the only level child, and hands the cue back at
  /// once.
  /// </summary>
  public void RetryLevel()
  {
    SetTopBarInteractable(true);
    LoadLevel(currentLevel);
    ShowAllControllers();
  }

  /// <summary>
  /// Turns each remaining try into a flying star and 100 points, one every 0.6 seconds, then waits
  /// another 0.6 seconds before opening the result window. The loop count is copied first so it
  /// stays fixed even if triesLeft changes. Example: 2 tries left gives two stars, +200 score, and
  /// the window after about 1.8 seconds.
  /// </summary>
  IEnumerator StartEndGameAnimation(bool won)
    {
        endGameAnimationPlaying = true;
        int originalTriesLeft = triesLeft;
        for (int i = 0; i < originalTriesLeft; i++)
        {
            triesText.SetTriesLeft(triesLeft - 1);

            Animator anim = Instantiate(ExtraStarsManager.Instance.star, ExtraStarsManager.Instance.transform).GetComponent<Animator>();
            Destroy(anim.gameObject, 5f);
            anim.Play("FlyIn");

            StartCoroutine(AddHundredScore());
            yield return new WaitForSeconds(0.6f);
        }
        yield return new WaitForSeconds(0.6f);
        endGameAnimationPlaying = false;
        ResultWindow.Instance.Open(won);
        yield return null;
    }

  /// <summary>
  /// Several of these can overlap, and each adds its own 100.
  /// </summary>
  IEnumerator AddHundredScore()
  {
    yield return new WaitForSeconds(1.2f);
    GameProgressBar.Instance.SetScore(GameProgressBar.Instance.score + 100);
  }

  void ResetMultiplier()
  {
    currentMultiplierIndex = 0;
    MultiplierText.Instance.SetMultiplier(multipliers[currentMultiplierIndex]);
  }

    public void OnWon()
  {
        // Stars are saved before the animation runs, from the score plus 100 per remaining try,
        // which matches the total the animation reaches.
        SaveStars();
        DisableUI();


        if (triesLeft == 0)
        {
            ResultWindow.Instance.Open(true);
            
        }
        else
        {
            StartCoroutine(StartEndGameAnimation(true));
        }

        // The next level is recorded only if it is past the stored ReachedLevel. The new-level
        // animation flag is reset only below level 50.
        if (PlayerPrefs.GetInt("ReachedLevel", 1) < currentLevelIndex + 1)
        {
            PlayerData.Instance.ReachedLevel = currentLevelIndex + 1;
            if (PlayerData.Instance.ReachedLevel < 50)
                PlayerPrefs.SetInt("PlayedNewLevelAnimation", 0);
        }

        gameRunning = false;
    
  }
  /// <summary>
  /// With forceLose, the window opens as a loss. Otherwise it opens as a win when at least one star
  /// is earned, and in that case progress and stars are saved as in OnWon.
  /// </summary>
  public void OnLost(bool forceLose = false)
  {
        DisableUI();


        if (forceLose)
            ResultWindow.Instance.Open(false);
        else
        {
            ResultWindow.Instance.Open(GameProgressBar.Instance.GetEarnedStarsCount() > 0);

            if (GameProgressBar.Instance.GetEarnedStarsCount() > 0)
            {
                if (PlayerPrefs.GetInt("ReachedLevel", 1) < currentLevelIndex + 1)
                {
                    PlayerData.Instance.ReachedLevel = currentLevelIndex + 1;
                    if (PlayerData.Instance.ReachedLevel < 50)
                        PlayerPrefs.SetInt("PlayedNewLevelAnimation", 0);
                }

                SaveStars();
            }
        }

        gameRunning = false;
  }

  /// <summary>
  /// Locks the top bar and closes any open shop, pause, about, instructions or settings window.
  /// </summary>
  private void DisableUI()
  {
        SetTopBarInteractable(false);
        if (CueShop.Instance.opened)
        {
            CueShop.Instance.CloseShop();
        }
        if (PauseMenu.Instance.opened)
        {
            PauseMenu.Instance.Close();
        }
        if (AboutWindow.Instance.opened)
        {
            AboutWindow.Instance.Close();
        }
        if (InstructionsWindow.Instance.opened)
        {
            InstructionsWindow.Instance.Close();
        }
        if (SettingsWindow.Instance.opened)
        {
            SettingsWindow.Instance.Close();
        }
    }

    private void SaveStars ()
    {
        try
        {
            // Counts stars from the current score plus 100 per unused try. Only an improvement on
            // the stored LevelScore is credited: stored 1 and new 3 adds 2 to PlayerData.Stars,
            // while new 1 or lower changes nothing.
            int earnedStars = GameProgressBar.Instance.GetEarnedStarsCount(GameProgressBar.Instance.score + triesLeft * 100);
            int oldEarnedStars = PlayerPrefs.GetInt("LevelScore" + currentLevelIndex, 0);
            if (earnedStars > oldEarnedStars)
            {
                PlayerData.Instance.Stars += earnedStars - oldEarnedStars;
                PlayerPrefs.SetInt("LevelScore" + currentLevelIndex, earnedStars);
            }
        } catch (NullReferenceException)
        {

        }
    }

  [HideInInspector] public bool ballsInMovement;
  [HideInInspector] public GameObject[] balls;
  [SpaceAttribute]
  [HideInInspector] public bool checkForBallsMoving;
  [HideInInspector] public bool movingBall;
  private int currentMultiplierIndex;
  private int pottedBallThisTurnCount;
  /// <summary>
  /// If this is true when the turn ends, the multiplier drops to x1. It is cleared after every
  /// turn.
  /// </summary>
  public bool pottedWhiteThisTurn;
  public bool blackBallPotted;
  [Header("Tries")]
  public int maxTries = 3;
  public int triesLeft = 3;
  [HideInInspector] public Texture2D currentTableBorderTexture;

  [HideInInspector] public AudioSource[] audioSources;
  public RectTransform upperPanelMiddlePart;
  /// <summary>
  /// When set, OnBallsStopped resets the white ball once the table settles, then clears the flag.
  /// </summary>
  public bool needToSpawnWhiteBall;

  [HideInInspector] public bool hasCueInHand = false;
  [HideInInspector] public bool endGameAnimationPlaying;

  /// <summary>
  /// Static, so shared by all instances. It is true from LoadLevel until OnWon or OnLost.
  /// </summary>
  [HideInInspector] public static bool gameRunning = false;

  private bool unlockAllHoles = false;
  public int turn = 1;

  public static Camera camera;

    [Header("References")]
    [SerializeField] public Canvas uiCanvas;
    [SerializeField] public GameObject ballMoveCrossPrefab, ballGrabPrefab;
    [SerializeField] private LevelEditorData levelEditorData;
    [SerializeField] private CueController cue;
    public LevelData currentLevel;
    public int currentLevelIndex = 0;
    public GameObject whiteBall;
  public TriesText triesText;
  public TableGraphics tableGraphics;
  /// <summary>
  /// Moves the cue holder onto balls[0], the white ball, keeping the holder's own z. It then resets
  /// the power indicator and plays the Show animations.
  /// </summary>
  public void ShowAllControllers()
  {
    hasCueInHand = true;
    Debug.Log("<color='#ffffff'>Showing controllers</color>");
    cue.targetLine.SetActive(true);
    cue.cueHolder.transform.position = new Vector3(balls[0].transform.position.x, balls[0].transform.position.y, cue.cueHolder.transform.position.z);
    cue.cueHolder.SetActive(true);
    ShotPowerScript.Instance.ResetIndicator();
    cue.OnNewTurnStarted();
    ShotPowerScript.Instance.anim.Play("Show");
    SmoothCueRotation.Instance.anim.Play("Show");
  }
  public void HideAllControllers()
  {
    hasCueInHand = false;
    Debug.Log("<color='#ffffff'>Hiding controllers</color>");
    cue.targetLine.SetActive(false);
    cue.cueHolder.SetActive(false);
    ShotPowerScript.Instance.anim.Play("Hide");
    SmoothCueRotation.Instance.anim.Play("Hide");
  }

  /// <summary>
  /// Scores with the multiplier held at the start of the shot, because the index moves only in
  /// OnBallsStopped: at x2, each pot adds 200.
  /// </summary>
  public void PottedCorrectBall(int ballNumber = -1)
    {
        pottedBallThisTurnCount++;
        GameProgressBar.Instance.SetScore(GameProgressBar.Instance.score + 100*multipliers[currentMultiplierIndex]);
    }

  public CanvasGroup topBarCG;

  public bool firstTurn = true;
  /// <summary>
  /// The win check runs before the tries check, so clearing the table with no tries left still
  /// wins.
  /// </summary>
  public void OnBallsStopped()
  {
        if (needToSpawnWhiteBall)
        {
            whiteBall.GetComponent<Ball>().ResetBall();
            needToSpawnWhiteBall = false;
        }

        firstTurn = false;


        checkForBallsMoving = false;
        ballsInMovement = false;
        StopAllBalls();

        // Powerups are switched off while any non-white ball remains.
        if (HasAnotherBallAlive())
        {
            PowerupManager.Instance.DisableAllPowerups();
        }

        UnlockPotsIfBlackIsLast();


        // multiplier stuff
        if (pottedBallThisTurnCount == 0 || pottedWhiteThisTurn)
        {
            // A turn with no pot, or with the white ball potted, drops back to x1. Otherwise the
            // index rises one step, plus one more for two or more pots, capped at the last entry.
            // From x1, one pot gives x2 and two pots give x4; from x2, any pot gives x4.
            currentMultiplierIndex = 0;
        }
        else
        {
            if ((currentMultiplierIndex + 1) < multipliers.Length)
                currentMultiplierIndex++;

            if (pottedBallThisTurnCount >= 2 && (currentMultiplierIndex + 1) < multipliers.Length)
                currentMultiplierIndex++;
        }

        if (currentMultiplierIndex == 0)
            MultiplierText.Instance.SetMultiplier(multipliers[currentMultiplierIndex]);
        else
        {
            // show info about multiplier
            if (PlayerData.Instance.SeenOnboarding_MULTIPLIER == 0 && currentLevelIndex != 0)
            {
                // The true flag is passed only until the multiplier onboarding has been seen, and
                // never on the first level, which also skips the Onboarding call.
                MultiplierText.Instance.SetMultiplier(multipliers[currentMultiplierIndex], true);
            }
            else
                MultiplierText.Instance.SetMultiplier(multipliers[currentMultiplierIndex], false);

            if(currentLevelIndex != 0)
                Onboarding.Instance.OnMultiplierIncreased();
        }
        // Per-turn counters are reset only after the multiplier has used them.
        pottedBallThisTurnCount = 0;
        pottedWhiteThisTurn = false;
        blackBallPotted = false;
        if (CheckAllBallsPoted())
        {
            OnWon();
            return;
        }

        if (triesLeft > 0)
        {
            // show controllers
            ShowAllControllers();
        }
        else
        {
            OnLost(true);
        }
    }
  /// <summary>
  /// Counts unpotted non-white balls. When exactly one remains and it is tagged Ball8, the
  /// unlock-holes powerup is triggered.
  /// </summary>
  private void UnlockPotsIfBlackIsLast()
  {
    bool isBlackLast = false;
    int ballsLeywithOutWhite = 0;
    for (int i = 0; i < balls.Length; i++)
    {
      if (!balls[i].GetComponent<Ball>().poted && balls[i] != whiteBall)
      {
        ballsLeywithOutWhite++;
        if (balls[i].tag == "Ball8")
          isBlackLast = true;
      }
    }
    if (ballsLeywithOutWhite == 1 && isBlackLast == true)
    {
      unlockAllHoles = true;
      PowerupManager.Instance.ClickedPowerup_UnlockHoles(true);
    }
  }

  /// <summary>
  /// True when no non-white ball is left on the table, which includes a level holding only the
  /// white ball.
  /// </summary>
  private bool CheckAllBallsPoted()
  {
    bool b = false;
    for (int i = 0; i < balls.Length; i++)
    {
      if (balls[i] != whiteBall)
      {
        if (!balls[i].GetComponent<Ball>().poted)
        {
          b = true;
          break;
        }
      }
    }
    return !b;
  }
  /// <summary>
  /// Zeroes velocity and spin and applies Ball.RESTING constraints to every ball still on the
  /// table. Potted balls are left as they are.
  /// </summary>
  private void StopAllBalls()
  {
    for (int i = 0; i < balls.Length; i++)
    {
      if (!balls[i].GetComponent<Ball>().poted)
      {
        balls[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
        balls[i].GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        balls[i].GetComponent<Rigidbody>().constraints = Ball.RESTING;
      }
    }
  }

  public Sprite incorrectPotSprite;

  [Header("Pots")]
  public Pot[] pots;
  public Sprite[] potSprites;
  public Color[] ballsColors;

  [Header("Ball audio stuff")]
  public AudioClip clip_ball_ball_1, clip_ball_ball_2;
  public AudioClip clip_ball_bumper_1, clip_ball_bumper_2;
  public AudioClip clip_pot_1, clip_pot_2, clip_pot_3;

}
