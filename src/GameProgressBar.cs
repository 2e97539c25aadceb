/*
 * Shows the level score as a bar with three star icons, using thresholds from GameManager's
 * current level. Start places the stars along a 550-unit bar in proportion to Star3Score. SetScore
 * fills the earned icons, and Update eases the bar toward the score.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameProgressBar : MonoBehaviour
{
  public static GameProgressBar Instance { get; set; }

  private void Awake ()
    {
    Instance = this;
    }

  [HideInInspector] public int score;

  [Header("References")]
  [SerializeField] private Image[] stars;
  [SerializeField] private RectTransform bar;
  [SerializeField] private Sprite filledStarSprite, emptyStarSprite;

  /// <summary>
  /// With no argument, the live score is used. Star 1 also needs a nonzero live score. Example with
  /// thresholds 500, 1000 and 1500: a score of 1200 gives 2.
  /// </summary>
  public int GetEarnedStarsCount(int fictionalScore = -1)
  {
    if (fictionalScore == -1)
      fictionalScore = score;

    int i = 0;
    if (fictionalScore >= GameManager.Instance.currentLevel.starsScores.Star1Score && score != 0)
      i = 1;
    if (fictionalScore >= GameManager.Instance.currentLevel.starsScores.Star2Score)
      i = 2;
    if (fictionalScore >= GameManager.Instance.currentLevel.starsScores.Star3Score)
      i = 3;

    return i;
  }
  private float GetBarValueFromScore(int score)
  {
    float star1 = GameManager.Instance.currentLevel.starsScores.Star1Score;
    float star2 = GameManager.Instance.currentLevel.starsScores.Star2Score;
    float star3 = GameManager.Instance.currentLevel.starsScores.Star3Score;

    return (float)score / (float)star3;
  }

  void Start ()
  {
    float star1 = GameManager.Instance.currentLevel.starsScores.Star1Score;
    float star2 = GameManager.Instance.currentLevel.starsScores.Star2Score;
    float star3 = GameManager.Instance.currentLevel.starsScores.Star3Score;

    // Example: thresholds 500 and 1500 put star one at 550 × 1/3 ≈ 183.
    float barStarValue = (float)star1 / (float)star3;
    stars[0].GetComponent<RectTransform>().SetAnchoredX(550 * barStarValue);

    barStarValue = (float)star2 / (float)star3;
    stars[1].GetComponent<RectTransform>().SetAnchoredX(550 * barStarValue);
    // the second star sits at a different height when it shares the first star's score
    stars[1].GetComponent<RectTransform>().SetAnchoredY(star1 != star2 ? 41 : -10);

    barStarValue = (float)1;
    stars[2].GetComponent<RectTransform>().SetAnchoredX(550 * barStarValue - 10);
  }

  public void SetScore(int s)
  {
    score = s;

    for (int i = 0; i < stars.Length; i++)
    {
      stars[i].sprite = GetEarnedStarsCount() > i ? filledStarSprite : emptyStarSprite;
    }
  }

 

  void Update ()
  {
    // Eases the bar toward score / Star3Score times star three's x, clamped to 0–626.
    bar.SetAnchoredX(Mathf.Lerp(bar.anchoredPosition.x, Mathf.Clamp(GetBarValueFromScore(score) * stars[2].GetComponent<RectTransform>().anchoredPosition.x, 0, 626), Time.deltaTime * 10));
  }
}
