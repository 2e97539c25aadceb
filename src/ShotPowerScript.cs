/*
 * Power bar: pressing and dragging the cue sprite down moves it between its starting height and
 * bottomLimit. The distance becomes steps, which tint the indicator, pull back the main cue and
 * trigger click sounds. Releasing with steps above zero uses a try, fires CueController.Shoot and
 * hides the controls. Press and release are ignored unless the cue is in hand and the game is
 * running or the tutorial allows shooting.
 */
using UnityEngine;

public class ShotPowerScript : MonoBehaviour
{
    public static ShotPowerScript Instance;

    [SerializeField] private GameObject shotColorIndicator;
    [SerializeField] private Transform bottomLimit;

    [SerializeField]
    public GameObject cue;
    private Vector3 initialPos;

    [HideInInspector]
    public bool mouseDown = false;
    private float initialClickY;
    [HideInInspector]
    public Animator anim;

    public float steps;

    private float lastClickOffset;

    [HideInInspector]
    public bool hasShotForTutorial = false;

    AudioSource[] audioSources;

    private void Awake()
    {
        Instance = this;

        audioSources = GetComponents<AudioSource>();
        anim = transform.parent.GetComponent<Animator>();

        initialPos = cue.transform.position;
        setIndicatorColor();
    }

    private void OnMouseDown()
    {
        if (!GameManager.Instance.hasCueInHand || (!GameManager.gameRunning && !Tutorial.Instance.canShoot)) return;

        // The drag is measured from this world y, so the cue moves by the pointer's offset from
        // where the press began.
        initialClickY = GameManager.camera.ScreenToWorldPoint(Input.mousePosition).y;
        mouseDown = true;
    }

    private void OnMouseUp()
    {
        if (!GameManager.Instance.hasCueInHand || (!GameManager.gameRunning && !Tutorial.Instance.canShoot)) return;

        mouseDown = false;

        if (steps > 0)
        {
            // Shoot reads steps, so ResetIndicator, which zeroes them, must not run before this
            // shot.
            GameManager.Instance.triesText.SetTriesLeft(GameManager.Instance.triesLeft - 1);

            CueController.Instance.Shoot();
            GameManager.Instance.HideAllControllers();
            GameManager.Instance.hasCueInHand = false;

            GameManager.gameRunning = true;
        }
    }

    public void ResetIndicator()
    {
        Vector3 pos = cue.transform.position;
        pos.y = initialPos.y;
        cue.transform.position = pos;

        steps = 0;
        setIndicatorColor();
    }

    void Update()
    {
        if ((!GameManager.gameRunning && !Tutorial.Instance.canShoot)) return;

        if (mouseDown)
        {
            Vector3 target = cue.transform.position;
            float newY = initialPos.y + (GameManager.camera.ScreenToWorldPoint(Input.mousePosition).y - initialClickY);

            int direction = newY < cue.transform.position.y ? -1 : 1;
            if (newY == cue.transform.position.y) direction = 0;

            // Inside the range the cue follows the pointer; past either end it is clamped to that
            // end.
            if (newY < initialPos.y && newY > bottomLimit.position.y)
            {
                target.y = newY;
                cue.transform.position = target;
            }

            else if (newY < bottomLimit.position.y && direction == -1)
            {
                target.y = bottomLimit.position.y;
                cue.transform.position = target;
            }

            else if (newY > initialPos.y && direction == 1)
            {
                cue.transform.SetY(initialPos.y);
            }

            // 33 steps per world unit: a 0.6-unit drag gives 19.8 steps and shifts the main cue
            // back 0.198 local units.
            steps = Mathf.Abs(cue.transform.position.y - initialPos.y) * 33;
            setIndicatorColor();

            CueController.Instance.cue.transform.SetLocalX(steps * 0.01f);

            // A click plays each time steps move more than 6 from the last click, on the first
            // idle AudioSource; if all are playing, it is retried next frame.
            if(Mathf.Abs(steps - lastClickOffset) > 6)
            {
                for(int i = 0; i < audioSources.Length; i++)
                {
                    if (!audioSources[i].isPlaying)
                    {
                        audioSources[i].PlaySound();
                        lastClickOffset = steps;
                        break;
                    }
                }
            }
        }
        else lastClickOffset = steps;
    }

    void setIndicatorColor()
    {
        // Grey level runs from 80/255 (about 0.31) at rest, rising 45/255 per unit pulled, so 0.6
        // units gives 107/255 (about 0.42); alpha is kept.
        float bias = (Mathf.Abs(cue.transform.position.y - initialPos.y) * 45 + 80) / 255f;
        Color c = shotColorIndicator.GetComponent<SpriteRenderer>().color;
        c.r = bias;
        c.g = bias;
        c.b = bias;
        shotColorIndicator.GetComponent<SpriteRenderer>().color = c;
    }
}
