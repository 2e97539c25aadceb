/*
 * Aims and fires the cue ball. The cue's holder eases toward a target angle, which drags, taps,
 * turn-start alignment and AddRotation set. While balls are at rest, each frame sphere-casts along
 * the aim to draw guide lines and store predicted directions for the aimed ball and for cushion
 * bounces. ShotPowerScript supplies the pulled-back steps and calls Shoot on release, which turns
 * them and the cue's force stat into an impulse on this ball and marks balls as moving in
 * GameManager. OnNewTurnStarted then resets per-turn flags and may re-aim at the nearest live
 * ball.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(Ball))]
public class CueController : MonoBehaviour
{
    /// <summary>
    /// Seconds the left button has been held; set to 500 while the press belongs to the power bar
    /// or rotation control, so that release never counts as a tap.
    /// </summary>
    [SerializeField] private float mouseDownDuration = 0f;

    private Camera camera;

    public Ball aimingAtBall;
    [SerializeField] private GameObject wrongBallIndicator;

    [HideInInspector]
    public CueData cueData;

    /// <summary>
    /// Direction the aimed-at object ball is predicted to travel, not normalised; null when the
    /// guide does not end on a ball.
    /// </summary>
    [HideInInspector]
    public Vector3? bounceDirection = null;
    /// <summary>
    /// Unit direction of the cue ball after a cushion or triangle bounce; null when no bounce line
    /// is drawn or the contact is under 0.1 units away.
    /// </summary>
    [HideInInspector]
    public Vector3? bumperBounceDirection = null;
    [HideInInspector]
    public bool hitFirstBall;
    [HideInInspector]
    public bool hitFirstBumper;

    [HideInInspector]
    public GameObject cueHolder;

    private Rigidbody myRigidbody;
    private LineRenderer lineRenderer;
    private LineRenderer lineRenderer2;
    private LineRenderer lineRenderer3;

    [HideInInspector]
    public GameObject targetLine;
    [HideInInspector]
    public LineRenderer circle;

    private RaycastHit hitInfo;
    private Ray ray;

    public LayerMask layerMask;

    private Vector2 mouseLastPos = Vector2.zero;

    private Vector3 endPosition;

    private float ballRadius;
    /// <summary>
    /// Smoothed copy of aim, used as the length in units of the predicted-path lines.
    /// </summary>
    private float currentAim = 1;

    public float aim = 1f;

    private bool displayTouched, isFirstTouch;

    /// <summary>
    /// Z angle in degrees that the cue holder eases toward each frame; SetRotation also snaps the
    /// holder to it, while AddRotation and drags only move the target.
    /// </summary>
    [SerializeField] private float targetRotation = -180f;

    /// <summary>
    /// One entry is added per trigger entry of a ball-tagged collider and one removed per exit, so
    /// two overlapping balls with the same tag appear twice.
    /// </summary>
    private List<string> collides = new List<string>();

    [Header("References")]
    public GameObject cue;
    public GameObject audioController;
    public Sprite[] cueTextures;
    [SerializeField] private GameObject[] cueParticles;

    AudioSource[] audioSources;

    public static CueController Instance { get; private set; }

    void Awake()
    {
        // Single instance reached through Instance by ShotPowerScript; scene objects named Circle,
        // TargetLine, Line, Line2 and Line3 must exist or these lookups throw.
        Instance = this;

        circle = GameObject.Find("Circle").GetComponent<LineRenderer>();
        targetLine = GameObject.Find("TargetLine");
        lineRenderer = GameObject.Find("Line").GetComponent<LineRenderer>();
        lineRenderer2 = GameObject.Find("Line2").GetComponent<LineRenderer>();
        lineRenderer3 = GameObject.Find("Line3").GetComponent<LineRenderer>();

        camera = Camera.main;
    }

    void Start()
    {
        // cue is a child of the holder, so rotating the holder swings the cue around the ball.
        cueHolder = (cue.transform.parent).gameObject;

        audioSources = GetComponents<AudioSource>();
        // World radius of the ball from the x scale only; the guide's sphere casts use it.
        ballRadius = GetComponent<SphereCollider>().radius * transform.localScale.x;
        myRigidbody = GetComponent<Rigidbody>();

        // Holder sits on the ball's x and y but keeps the cue's z.
        Vector3 temp = transform.position;
        temp.z = cue.transform.position.z;
        cueHolder.transform.position = temp;

        SetRotation(targetRotation);
    }

    public void ChangeCueImage(CueItem cueItem)
    {
        cue.GetComponent<SpriteRenderer>().sprite = cueItem.data.sprite;
        ShotPowerScript.Instance.cue.GetComponent<SpriteRenderer>().sprite = cueItem.data.sprite;

        // Only the particle object whose index matches the cue's particleSystemIndex stays active;
        // an index outside the array leaves all of them off.
        for (int i = 0; i < cueParticles.Length; i++)
        {
            cueParticles[i].SetActive(cueItem.data.particleSystemIndex == i);
        }
    }

    void Update()
    {
        // LerpAngle takes the shortest arc, so 350 to 10 degrees turns through 0; at 12 per second
        // about a fifth of the remaining gap closes in a 60 fps frame.
        cueHolder.transform.eulerAngles = new Vector3(cueHolder.transform.eulerAngles.x, cueHolder.transform.eulerAngles.y,
            Mathf.LerpAngle(cueHolder.transform.eulerAngles.z, targetRotation, Time.deltaTime * 12f));

        // Returns before guide drawing and input while the shop is open; the easing above still
        // runs, but mouseLastPos is not updated.
        if(CueShop.Instance?.opened ?? false)
        {
            return;
        }

        // Guides are drawn before the game-running check, so they keep updating while paused if
        // balls are still.
        if (!GameManager.Instance.ballsInMovement) DrawTargetLines();

        if (!GameManager.gameRunning && !Tutorial.Instance.canRotateOnTable) return;

        if (Onboarding.running) return;

        if (Input.GetMouseButtonDown(1) && aimingAtBall != null && bounceDirection != null)
        {
            aimingAtBall.GetComponent<Rigidbody>().velocity = bounceDirection.Value * 40f;
        }

        if(Input.GetMouseButtonDown(0) && PowerupManager.Instance.infoVisible)
        {
            PowerupManager.Instance.ToggleInfo();
        }

        currentAim = Mathf.Lerp(currentAim, aim, Time.deltaTime * 5f);

        if (!GameManager.Instance.ballsInMovement)
        {
            // RotateCue runs before this frame's press flags are set below, and only when the
            // press is on neither the power bar nor the rotation control.
            if (!ShotPowerScript.Instance.mouseDown && !SmoothCueRotation.Instance.mouseDown && Input.GetMouseButton(0))
                RotateCue();

            if (Input.GetMouseButtonDown(0))
            {
                isFirstTouch = true;
                mouseDownDuration = 0;
            }  

            if (Input.GetMouseButton(0)) //is mouse down
            {
                displayTouched = true;

                if(ShotPowerScript.Instance.mouseDown || SmoothCueRotation.Instance.mouseDown) //mouse is on another element
                {
                    mouseDownDuration = 500f;
                }
                else
                {
                    mouseDownDuration += Time.deltaTime; //add time that mouse-down persists
                }
            }

            if(Input.GetMouseButtonUp(0))
            {
                displayTouched = false;
            }

            // Tap to aim: released within 0.7 seconds, pointer moved under one pixel since the
            // last frame, and outside the upper panel's middle part.
            if (Input.GetMouseButtonUp(0) && mouseDownDuration < 0.7f)
            {
                if ((((Vector2)Input.mousePosition - mouseLastPos).magnitude < 1) && !RectTransformUtility.RectangleContainsScreenPoint(GameManager.Instance.upperPanelMiddlePart, Input.mousePosition))
                {
                    Vector2 dir = camera.ScreenToWorldPoint(Input.mousePosition) - cueHolder.transform.position;
                    // Adding 180 points the holder's negative right axis, the shot direction, at
                    // the tap: a tap straight to the right gives atan2 0, rotation 180, and a shot
                    // direction of (1,0).
                    float yRotation = (Mathf.Atan2(dir.y, dir.x) * 180 / Mathf.PI) + 180;

                    SetRotation(yRotation);
                }
            }
        }

        // Skipped by the early returns above, so after one the next tap compares against an older
        // pointer position.
        mouseLastPos = Input.mousePosition;
    }

    public void Shoot()
    {
        if (Tutorial.Instance.tutorialRunning)
            Tutorial.Instance.Shot();

        // Every ball records where it stood before the shot and switches to the Ball.MOVING
        // constraints.
        for (int i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            GameManager.Instance.balls[i].GetComponent<Ball>().lastStationaryPosition = GameManager.Instance.balls[i].transform.position;
            GameManager.Instance.balls[i].GetComponent<Ball>().rb.constraints = Ball.MOVING;
        }

        PowerupManager.Instance.active_PowerShot = false;

        // With a cue aim stat of 5 this is 2, so guide lines reach 2 units once currentAim catches
        // up.
        aim = 1 + cueData.aim / 5f;

        for (int i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            GameManager.Instance.balls[i].GetComponent<Rigidbody>().maxAngularVelocity = 150f;
        }

        myRigidbody.velocity = Vector3.zero;

        // The shot goes along the holder's negative right axis, flattened to the table plane after
        // normalising.
        Vector3 direction = cueHolder.transform.right * -1;
        direction = direction.normalized;
        direction.z = 0;

        Vector3 position = transform.position;

        // With force 10 and 20 steps: scale 0.018, multiplier 1.5, magnitude (20+3)*0.018*1.5 =
        // 0.621; the added 3 gives even 1 step the push of 4.
        float forceScale = 0.008f + cueData.force * 0.001f;
        float forceMultiplier = 1f + cueData.force / 20f;

        Vector3 shootForce =  direction * (ShotPowerScript.Instance.steps + 3) * forceScale * forceMultiplier;

        // Sum of absolute components, so a diagonal shot sounds louder than a straight one of
        // equal magnitude; a straight 0.621 shot plays the last AudioSource at about 0.345 volume.
        float range = Mathf.Abs(shootForce.x) + Mathf.Abs(shootForce.y) + Mathf.Abs(shootForce.z);

        audioSources[audioSources.Length-1].volume = range / 1.8f;
        audioSources[audioSources.Length - 1].PlaySound();

        myRigidbody.AddForceAtPosition(shootForce, position, ForceMode.Impulse);

        GameManager.Instance.ballsInMovement = true;
        targetLine.SetActive(false);

        // ballsInMovement is set now, but checkForBallsMoving only 0.3 seconds later.
        DelayedCall.Call(() => { GameManager.Instance.checkForBallsMoving = true; }, 0.3f);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Contains("Ball"))
        {
            collides.Add(other.tag);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag.Contains("Ball"))
        {
            collides.Remove(other.tag);
        }
    }

    public void OnNewTurnStarted()
    {
        // Cue sprite returns to zero pull-back offset.
        cue.transform.SetLocalX(0);

        // Skipped during the tutorial and on the first turn, which keep the current angle.
        if(!Tutorial.Instance.tutorialRunning && !GameManager.Instance.firstTurn)
            AlignCueToClosest();

        hitFirstBall = false;
        hitFirstBumper = false;
    }

    private void AlignCueToClosest()
    {
        // Picks the nearest ball by x and y distance, excluding this one and any inactive or
        // potted ball; if none qualifies, minIdx stays 0 and the cue aims at balls[0].
        float minDist = 9999;
        int minIdx = 0;

        for (int i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            if (GameManager.Instance.balls[i] != gameObject && GameManager.Instance.balls[i].GetComponent<Ball>().ballActive && !GameManager.Instance.balls[i].GetComponent<Ball>().poted)
            {
                float distance = Vector2.Distance(transform.position, GameManager.Instance.balls[i].transform.position);
                if(distance < minDist)
                {
                    minDist = distance;
                    minIdx = i;
                }
            }
        }

        Vector3 rotation = (GameManager.Instance.balls[minIdx].transform.position - cueHolder.transform.position);
        float yRotation = (Mathf.Atan2(rotation.y, rotation.x) * 180 / Mathf.PI) + 180;
        SetRotation(yRotation);
    }

    void RotateCue()
    {
        if(!GameManager.Instance.movingBall && !GameManager.Instance.ballsInMovement)
        {
            float mainAxis = 0;

            // From the second held frame on, whichever mouse axis moved more drives rotation, its
            // sign flipped above or left of the ball so the cue follows the pointer around it.
            if (displayTouched && !isFirstTouch)
            {
                if (Mathf.Abs(Input.GetAxis("Mouse X")) > Mathf.Abs(Input.GetAxis("Mouse Y")))
                {
                    mainAxis = Input.GetAxis("Mouse X");

                    if (camera.ScreenToWorldPoint(Input.mousePosition).y > transform.position.y)
                    {
                        mainAxis = -mainAxis;
                    }
                }
                else
                {
                    mainAxis = Input.GetAxis("Mouse Y");

                    if (camera.ScreenToWorldPoint(Input.mousePosition).x < transform.position.x)
                    {
                        mainAxis = -mainAxis;
                    }
                }
            }
            else
            {
                // On the press frame displayTouched is still false, so this branch runs; the next
                // frame clears isFirstTouch, and rotation starts on the frame after.
                isFirstTouch = false;
            }

            if (displayTouched)
            {
                // 0.6 degrees per unit of mouse axis.
                targetRotation += mainAxis * 0.6f;
            }
        }
    }

    public void AddRotation(float yRotation)
    {
        targetRotation += yRotation;
    }

    public void SetRotation(float yRotation)
    {
        // Setting both the target and the current angle leaves Update nothing to ease, so the cue
        // jumps.
        targetRotation = yRotation;

        Quaternion target = cueHolder.transform.rotation;
        target.eulerAngles = new Vector3(target.eulerAngles.x, target.eulerAngles.y, yRotation);
        cueHolder.transform.rotation = target;
    }

    void DrawTargetLines()
    {
        Vector3 direction = cueHolder.transform.right * -1;
        direction.z = 0;
        direction = direction.normalized;

        Vector3 position = transform.position;
        position.z = 0;

        lineRenderer.SetPosition(0, position);

        ray.origin = transform.position;
        ray.direction = direction;

        // Both casts must hit within 100 units on layerMask, or nothing below runs and the lines
        // keep last frame's positions; if the two slightly thinner casts hit different objects,
        // the thinner one's hit wins.
        if (Physics.SphereCast(ray, ballRadius - 0.0001f, out hitInfo, 100, layerMask) && Physics.SphereCast(ray, ballRadius - 0.003f, out RaycastHit _hitInfo, 100, layerMask))
        {
            if(hitInfo.transform != _hitInfo.transform)
            {
                hitInfo = _hitInfo;
            }

            // Cue ball centre at contact, where the circle marks the ghost ball and the first line
            // ends.
            endPosition = ray.origin + ray.direction.normalized * hitInfo.distance;
            endPosition.z = 0;
            circle.transform.position = endPosition;

            Vector3 lastPosition = endPosition;
            lastPosition.z = 0;
            lineRenderer.SetPosition(1, lastPosition);

            circle.enabled = true;

            if (hitInfo.transform.tag.Contains("Ball"))
            {
                aimingAtBall = hitInfo.transform.GetComponent<Ball>();

                DrawLine(position);

                // The eight-ball warning shows when any active ball other than the white ball
                // lacks the Ball8 tag.
                if (hitInfo.transform.tag.Contains("Ball8"))
                {
                    bool hasOthers = false;

                    for (int i = 0; i < GameManager.Instance.balls.Length; i++)
                    {
                        Ball ball8 = GameManager.Instance.balls[i].GetComponent<Ball>();

                        if (ball8.ballActive && ball8.gameObject != GameManager.Instance.whiteBall && !ball8.CompareTag("Ball8")) 
                            hasOthers = true;
                    }

                    wrongBallIndicator.SetActive(hasOthers);
                }
                else wrongBallIndicator.SetActive(false);

                return;
            }
            else wrongBallIndicator.SetActive(false);

            aimingAtBall = null;
            bounceDirection = null;
            lineRenderer2.enabled = false;
            lineRenderer3.enabled = false;

            // Cushion bounce lines appear only for nearly axis-aligned normals, with one
            // ToAbsolute component above 0.9 and the other below 0.1; a normal like (0.7, 0.7)
            // gets none, and the line disabled above stays off.
            if (hitInfo.transform.tag.Contains("bumper"))
            {
                var absolute = ((Vector2)hitInfo.normal).ToAbsolute();
                if ((absolute.x > 0.9f && absolute.y < 0.1f) || (absolute.x < 0.1f && absolute.y > 0.9f))
                {
                    DrawBumperLine(endPosition);
                }
                else bumperBounceDirection = null;

                return;
            }
            else if (hitInfo.transform.tag.Contains("Triangle"))
            {
                // Triangle-tagged objects get a bounce line for any normal.
                DrawBumperLine(endPosition);
                return;
            }

            bumperBounceDirection = null;
        }
    }

    void DrawBumperLine(Vector3 linePos)
    {
        bounceDirection = null;

        linePos = new Vector3(linePos.x, linePos.y, 0);
        lineRenderer2.SetPosition(0, linePos);

        // Reflects the path from the holder's centre to the contact point about the hit normal and
        // draws currentAim units of it.
        Vector3 projection = linePos + Vector3.Reflect(linePos - cueHolder.transform.position, hitInfo.normal).normalized * currentAim;
        projection = new Vector3(projection.x, projection.y, 0);
        lineRenderer2.SetPosition(1, projection);
        lineRenderer2.enabled = true;

        bumperBounceDirection = (projection - linePos).normalized;

        if(hitInfo.distance < 0.1f)
        {
            bumperBounceDirection = null;
        }
    }

    void DrawLine(Vector3 linePos)
    {
        bumperBounceDirection = null;

        // The object ball's path starts at its centre and leads away from the ghost ball centre,
        // along the line joining the two.
        Vector3 newPos = hitInfo.transform.position;
        newPos.z = 0;
        lineRenderer3.SetPosition(0, newPos);

        endPosition.z = 0;
        Vector3 direction = newPos - endPosition;

        // Stored unnormalised, about two radii long at contact.
        bounceDirection = direction;

        Ray ray = new Ray(newPos, direction);
        Vector3 projection = ((ray.origin + direction.normalized * currentAim));
        projection.z = 0;
        lineRenderer3.SetPosition(1, projection);

        // Cue ball deflection: a line perpendicular to that vector, 1.25 times its length, from
        // the contact point, first tried rotated by -90 degrees.
        Vector3 origDir = 1.25f * direction;
        Vector3 dir = Quaternion.Euler(0, 0, -90) * origDir + endPosition;
        dir.z = 0;
        lineRenderer2.SetPosition(0, endPosition);

        float angle = AngleBetweenThreePoints(linePos, endPosition, dir);

        // If the measured angle is under 90 or over 270 degrees, the +90 perpendicular is used
        // instead.
        if((angle < 90 || angle > 270))
        {
            origDir = 1.25f * direction;
            dir = Quaternion.Euler(0, 0, 90) * origDir + endPosition;
            dir.z = 0;
        }

        lineRenderer2.SetPosition(1, dir);

        lineRenderer2.enabled = true;
        lineRenderer3.enabled = true;
    }

    /// <summary>
    /// Calculate angle between 3 points
    /// </summary>
    public float AngleBetweenThreePoints(Vector3 pointA, Vector3 pointB, Vector3 pointC)
    {
        // Headings use Atan2(x, y), so they are measured from +y; the result is their absolute
        // difference, 0 to 360, not folded to 180. For example, A (0,-1), B at the origin and C
        // (1,0) give headings 0 and -90, so 90.
        float radians = Mathf.Atan2(pointB.x - pointA.x, pointB.y - pointA.y);
        float degree = radians * 180 / Mathf.PI;

        float radians2 = Mathf.Atan2(pointB.x - pointC.x, pointB.y - pointC.y);
        float degree2 = radians2 * 180 / Mathf.PI;

        return Mathf.Abs(degree2 - degree);
    }
}
