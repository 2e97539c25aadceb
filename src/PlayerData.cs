using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved progress. One object is kept across scenes, and every value lives in
/// PlayerPrefs under its own name.
/// </summary>
public class PlayerData : MonoBehaviour
{
    public static PlayerData Instance { get; private set; }

    public Action<int> StarsChangedHandler;
    public Action ReachedNewCueHandler;

    void Awake()
    {
        // Building the menu scene again makes a second one, which removes itself.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public int Stars
    {
        get { return PlayerPrefs.GetInt("Stars", 0); }
        set
        {
            int oldStars = Stars;
            PlayerPrefs.SetInt("Stars", value);
            StarsChangedHandler?.Invoke(value);

            // A new cue is reached when the new value meets a price the old value was below.
            List<CueData> cues = CueShop.Instance.initialCueDatas;
            for (int i = 0; i < cues.Count; i++)
            {
                if (oldStars < cues[i].stars && value >= cues[i].stars)
                {
                    ReachedNewCueHandler?.Invoke();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The default must match GameManager's PlayerPrefs.GetInt("ReachedLevel", 1).
    /// </summary>
    public int ReachedLevel
    {
        get { return PlayerPrefs.GetInt("ReachedLevel", 1); }
        set { PlayerPrefs.SetInt("ReachedLevel", value); }
    }

    public int TutorialDone
    {
        get { return PlayerPrefs.GetInt("TutorialDone", 0); }
        set { PlayerPrefs.SetInt("TutorialDone", value); }
    }

    public int SeenOnboarding_WHITE
    {
        get { return PlayerPrefs.GetInt("SeenOnboarding_WHITE", 0); }
        set { PlayerPrefs.SetInt("SeenOnboarding_WHITE", value); }
    }

    public int SeenOnboarding_MULTIPLIER
    {
        get { return PlayerPrefs.GetInt("SeenOnboarding_MULTIPLIER", 0); }
        set { PlayerPrefs.SetInt("SeenOnboarding_MULTIPLIER", value); }
    }

    /// <summary>
    /// The highest cue price at or below Stars.
    /// </summary>
    public int leftScoreBorder
    {
        get
        {
            List<CueData> cues = CueShop.Instance.initialCueDatas;
            int border = 0;
            for (int i = 0; i < cues.Count; i++)
            {
                if (cues[i].stars <= Stars && cues[i].stars > border)
                    border = cues[i].stars;
            }
            return border;
        }
    }

    /// <summary>
    /// The lowest cue price above Stars, or the last price once Stars has passed them all.
    /// </summary>
    public int rightScoreBorder
    {
        get
        {
            List<CueData> cues = CueShop.Instance.initialCueDatas;
            int border = cues[cues.Count - 1].stars;
            for (int i = 0; i < cues.Count; i++)
            {
                if (cues[i].stars > Stars && cues[i].stars < border)
                    border = cues[i].stars;
            }
            return border;
        }
    }
}
