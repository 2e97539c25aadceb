using UnityEngine;

/// <summary>
/// The lesson on the first play. It holds the game until the first shot and allows only the
/// controls it teaches.
/// </summary>
public class Tutorial : MonoBehaviour
{
    public static Tutorial Instance { get; private set; }

    [SerializeField] private GameObject hint;

    [HideInInspector] public bool tutorialRunning;
    [HideInInspector] public bool canRotateOnTable;
    [HideInInspector] public bool canShoot;
    [HideInInspector] public bool canRotateSmooth;

    void Awake()
    {
        Instance = this;
    }

    public void StartTutorial()
    {
        tutorialRunning = true;
        // ShotPowerScript sets gameRunning back to true when the shot is released.
        GameManager.gameRunning = false;

        canRotateOnTable = true;
        canShoot = true;
        canRotateSmooth = true;

        hint.SetActive(true);
        GameManager.Instance.ShowAllControllers();
    }

    public void Shot()
    {
        tutorialRunning = false;
        canRotateOnTable = false;
        canShoot = false;
        canRotateSmooth = false;

        PlayerData.Instance.TutorialDone = 1;
        GameManager.Instance.SetTopBarInteractable(true);
        hint.SetActive(false);
    }
}
