/*
 * Drives one pool ball. It tracks whether the ball is still rolling, decides what happens when it
 * drops into a pocket trigger, steers first-contact rebounds along directions stored on
 * CueController, and lets the player drag it during the move-ball powerup. Pocketing calls into
 * GameManager for scoring, losing and white-ball respawn, and DisableBall switches the ball to its
 * pocketed material with no constraints. ResetBall undoes that from lastStationaryPosition and
 * pins the ball for 100 physics steps. Dragging runs as mouse-down, then a per-frame Drag from
 * Update, then mouse-up, and only while the move-ball powerup is active and the shop is closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(FakeShadowController))]
public class Ball : MonoBehaviour
{
    /// <summary>
    /// Compared against squared speed, so 3 here means a linear speed of about 1.73 units per
    /// second; the angular threshold is compared against plain magnitude.
    /// </summary>
    private float minVelocity = 3;
    private float minAngularVelocity = 3;
    private bool repositioning;
    public FakeShadowController shadow;
    public Rigidbody rb;
    [HideInInspector] public Vector3 initialPosition;
    [HideInInspector] public Vector3 lastStationaryPosition;
    public PhysicMaterial ballMaterial;
    public PhysicMaterial ballPotedMaterial;
    [HideInInspector] public bool ballActive = true;
    [HideInInspector] public BallMoveCross ballMoveCross;
    public bool poted { get; private set; }
    private bool audioDisabled;
    private AudioSource audioSource;
    [HideInInspector] public bool ballInMovement;
    private bool staticLastFrame;

    /// <summary>
    /// Constraint presets: RESTING freezes everything, MOVING only keeps Z fixed, POTED lifts all
    /// limits.
    /// </summary>
    public static RigidbodyConstraints RESTING = RigidbodyConstraints.FreezeAll;
    public static RigidbodyConstraints MOVING = RigidbodyConstraints.FreezePositionZ;
    public static RigidbodyConstraints POTED = RigidbodyConstraints.None;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        initialPosition = transform.position;
        lastStationaryPosition = initialPosition;
        rb = GetComponent<Rigidbody>();
        GetComponent<MeshRenderer>().sortingLayerName = "tableLayer";
    }

    private void Start()
    {
        // Spawns the move marker and the grab helper as children; the marker sits one unit toward
        // negative Z in local space.
        Instantiate(GameManager.Instance.ballMoveCrossPrefab, this.transform);
        ballMoveCross = GetComponentInChildren<BallMoveCross>(true);
        ballMoveCross.transform.localPosition = new Vector3(0, 0, -1);
        GameObject go = Instantiate(GameManager.Instance.ballGrabPrefab, this.transform);
        go.transform.localPosition = Vector3.zero;
    }

    private void Update()
    {
        if (repositioning)
            Drag();
    }

    private void FixedUpdate()
    {
        // An inactive ball counts as moving. For squared speeds between 0.03 and 3, neither branch
        // runs, so ballInMovement keeps its previous value; for example, squared speed 1 leaves it
        // unchanged.
        if (!ballActive ||
            rb.velocity.sqrMagnitude >= minVelocity ||
            rb.angularVelocity.magnitude >= minAngularVelocity)
        {
            staticLastFrame = false;
            ballInMovement = true;
        }
        else if (rb.velocity.sqrMagnitude < minVelocity * 0.01f)
        {
            ballInMovement = staticLastFrame;
        }

        if (!audioDisabled)
        {
            if (rb.velocity.sqrMagnitude < minVelocity &&
                rb.angularVelocity.magnitude < minAngularVelocity)
            {
                audioDisabled = true;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Pockets are ignored while balls are being repositioned with the powerup.
        if (PowerupManager.Instance.active_MoveBall)
            return;

        if (poted || !other.tag.Contains("Pot"))
        {
            return;
        }
        else
        {
            var pot = other.GetComponent<Pot>();
            AudioClip clip;
            // Volume follows speed clamped to 0.4..1, and the clip gets heavier in bands: speed 5
            // gives volume 1 with clip_pot_2, and speed 0.3 gives volume 0.4 with clip_pot_1.
            var volume = Mathf.Clamp(rb.velocity.magnitude, 0.4f, 1);
            if (rb.velocity.magnitude <= 4)
                clip = GameManager.Instance.clip_pot_1;
            else if (rb.velocity.magnitude <= 7)
                clip = GameManager.Instance.clip_pot_2;
            else
                clip = GameManager.Instance.clip_pot_3;

            pot.audioSource.PlaySound(clip, volume);

            // Numbered balls must land in a matching pocket: tag "Ball3" expects pot type 4, and
            // pot type 0 accepts any ball. A mismatch on ball 8 loses the game; any other mismatch
            // puts the ball back at its last resting spot. int.Parse needs the tag to be "Ball"
            // followed by digits.
            if ((!CompareTag("WhiteBall")) && (!CompareTag("Ball16")))
            {
                var expectedBall = int.Parse(tag.Replace("Ball", "")) + 1;
                if (expectedBall != pot?.type)
                {
                    if (pot?.type != 0)
                    {
                        if (int.Parse(transform.tag.Replace("Ball", "")) == 8)
                        {
                            GameManager.Instance.blackBallPotted = true;
                            GameManager.Instance.OnLost(forceLose: true);
                            DisableBall();
                            return;
                        }

                        ResetBall();
                        return;
                    }
                }
            }


            // The white ball is never marked poted; it is disabled and GameManager is asked to
            // respawn it. The tries display drops by one only once the white-ball onboarding has
            // been seen.
            if (transform.CompareTag("WhiteBall"))
            {
                GameManager.Instance.pottedWhiteThisTurn = true;

                if (GameManager.Instance.triesLeft > 0)
                {
                    if (PlayerData.Instance.SeenOnboarding_WHITE == 0)
                    {
                        if (GameManager.Instance.HasAnotherBallAlive())
                        {
                            Onboarding.Instance.OnPottedWhite();
                        }
                    }
                    else
                    {
                        GameManager.Instance.triesText.SetTriesLeft(GameManager.Instance.triesLeft - 1, flash: true);
                    }
                }

                DisableBall();
                GameManager.Instance.needToSpawnWhiteBall = true;
                return;
            }

            // Ball 8 counts as a correct pot only when HasAnotherBallAlive(true) reports nothing
            // else left; otherwise it ends the game as a loss.
            if (int.Parse(transform.tag.Replace("Ball", "")) == 8)
            {
                if (GameManager.Instance.HasAnotherBallAlive(true))
                {
                    GameManager.Instance.blackBallPotted = true;
                    GameManager.Instance.OnLost(forceLose: true);
                }
                else
                {
                    GameManager.Instance.PottedCorrectBall();
                }

                poted = true;
                DisableBall();
            }
            else
            {
                GameManager.Instance.PottedCorrectBall();

                poted = true;
                DisableBall();
            }
        }
    }

    /// <summary>
    /// Both helpers return the direction stored on CueController as a unit vector, or null when
    /// none is stored.
    /// </summary>
    private Vector3? GetBounceDirection()
    {
        if (!CueController.Instance.bounceDirection.HasValue) return null;
        var reflectedDir = CueController.Instance.bounceDirection.Value;
        reflectedDir = reflectedDir.normalized;
        return reflectedDir.normalized;
    }

    private Vector3? GetBumperBounceDirection()
    {
        if (!CueController.Instance.bumperBounceDirection.HasValue) return null;
        return CueController.Instance.bumperBounceDirection.Value.normalized;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (PowerupManager.Instance.active_MoveBall)
            return;

        if (collision.collider.tag.Contains("WhiteBall"))
        {
            // On the white ball's first contact, this ball is moved back to where it rested and
            // sent along the stored bounce direction at its current speed. The white ball's
            // collider becomes a trigger for a few steps so the two do not collide again straight
            // away.
            if (!CueController.Instance.hitFirstBall)
            {
                if (GetBounceDirection() != null)
                {
                    transform.position = lastStationaryPosition;
                    rb.angularVelocity = Vector3.zero;
                    rb.position = lastStationaryPosition;
                    rb.velocity = GetBounceDirection().Value * rb.velocity.magnitude;
                    StartCoroutine(TemporarilyIgnoreCollider(collision.collider));
                }
            }
            // Set on every white-ball contact, so later contacts are left to physics until the
            // flag is cleared elsewhere.
            CueController.Instance.hitFirstBall = true;
        }


        // Ball-on-ball sound only plays on the white ball, so collisions between two other balls
        // are silent.
        if (collision.collider.tag.Contains("Ball") && GameManager.Instance.whiteBall == gameObject)
        {
            var volume = Mathf.Clamp(rb.velocity.magnitude, 0.4f, 1);
            AudioClip clip;
            if (rb.velocity.magnitude < 1)
                clip = GameManager.Instance.clip_ball_ball_1;
            else
                clip = GameManager.Instance.clip_ball_ball_2;

            audioSource.PlaySound(clip, volume);
        }
        if (collision.collider.tag.Contains("bumper") && !poted)
        {
            var volume = rb.velocity.magnitude;
            AudioClip clip = GameManager.Instance.clip_ball_bumper_1;
            audioSource.clip = clip;

            // Bumper volume is speed divided by 4, clamped to 0..1: speed 2 gives 0.5, and speed 6
            // gives 1.
            audioSource.volume = Mathf.Clamp(volume / 4, 0f, 1);

            audioSource.PlaySound(null);
        } 
        
        // The white ball's first bumper hit is redirected along the stored bumper direction using
        // the collision's relative speed. Its own collider is a trigger for one physics step so it
        // can leave the cushion.
        if(collision.collider.tag.Contains("bumper") && !CueController.Instance.hitFirstBumper)
        {
            if (GetBumperBounceDirection() != null && GameManager.Instance.whiteBall == gameObject)
            {
                Collider collider = GetComponent<Collider>();
                CueController.Instance.hitFirstBumper = true;
                rb.angularVelocity = Vector3.zero;
                rb.velocity = GetBumperBounceDirection().Value * collision.relativeVelocity.magnitude;
                StartCoroutine(co());
                IEnumerator co()
                {
                    collider.isTrigger = true;
                    yield return new WaitForFixedUpdate();
                    collider.isTrigger = false;
                }
            }
        }

        // Any collision of any ball clears both stored directions, so each applies to at most one
        // contact.
        CueController.Instance.bounceDirection = null;
        CueController.Instance.bumperBounceDirection = null;
    }

    /// <summary>
    /// Passing force sends the ball to its spawn point instead of its last resting spot. The ball
    /// is reactivated with the normal material, its shadow and the Z-only constraint.
    /// </summary>
    public void ResetBall(bool force=false)
    {
        if (force)
            lastStationaryPosition = initialPosition;
        rb.constraints = RigidbodyConstraints.FreezePositionZ;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        GetComponent<SphereCollider>().material = ballMaterial;
        transform.rotation = Quaternion.identity;
        transform.position = lastStationaryPosition;
        ballActive = true;
        ballInMovement = false;
        poted = false;
        shadow.ToggleShadow(true);

        // Holds the ball still for 100 fixed steps so it does not roll off the spot after being
        // placed back.
        StartCoroutine(KeepStatic());

        gameObject.SetActive(true);
    }


    IEnumerator KeepStatic()
    {
        Debug.Log("KEEPI STATIC---------");
        int ticks = 0;
        while(ticks < 100)
        {
            yield return new WaitForFixedUpdate();
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            ticks++;
        }
    }

    /// <summary>
    /// Counterpart of ResetBall: hides the shadow, swaps in the pocketed material and removes all
    /// constraints, while the GameObject stays active.
    /// </summary>
    private void DisableBall()
    {
        shadow.ToggleShadow(false);

        Debug.Log("Disable BALL---------");
        GetComponent<SphereCollider>().material = ballPotedMaterial;
        ballActive = false;
        rb.constraints = POTED;
    }

    /// <summary>
    /// Starts a drag only during the move-ball powerup with the shop closed; controllers stay
    /// hidden until OnMouseUp.
    /// </summary>
    public void OnMouseDown()
    {
        if (!PowerupManager.Instance.active_MoveBall || CueShop.Instance.opened)
            return;

        repositioning = true;
        GameManager.Instance.HideAllControllers();
        GameManager.Instance.movingBall = true;
        rb.constraints = MOVING;
    }

    public void Drag()
    {
        if (!PowerupManager.Instance.active_MoveBall || CueShop.Instance.opened)
            return;

        rb.velocity = Vector2.zero;
        // Uses the ball's own screen depth so the mouse maps to a world point at the ball's
        // distance from the camera.
        float z = GameManager.camera.WorldToScreenPoint(gameObject.transform.position).z;
        Vector3 pos = GameManager.camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, z));




        float posX, posY;
        var ___2wayV = 4.8f; var ___iwayH = 1.64f; var ___2wayH = 2.96f;

        // The target is clamped to x in -4.8..4.8 and y in -2.96..1.64; for example, a mouse at
        // (6, 2) becomes (4.8, 1.64).
        if (pos.x > -___2wayV && pos.x < ___2wayV)
            posX = pos.x;
        else if (pos.x < -___2wayV)
            posX = -___2wayV;
        else
            posX = ___2wayV;

        if (pos.y > -___2wayH && pos.y < ___iwayH)
            posY = pos.y;
        else if (pos.y < -___2wayH)
            posY = -___2wayH;
        else
            posY = ___iwayH;


        
        rb.constraints = MOVING;

        // The ball is pushed by velocity rather than moved directly, so physics contacts still
        // apply. Far from the target it moves at a fixed 300 times deltaTime, about 5 units per
        // second at 60 fps. Within 0.5 units the speed becomes proportional to distance: 0.25 away
        // gives 0.25 × 400 / 60 ≈ 1.67.
        rb.velocity = (new Vector3(posX, posY, transform.position.z) - transform.position).normalized * Time.deltaTime * 300;
        if ((new Vector3(posX, posY, transform.position.z) - transform.position).magnitude < .5f)
        {
            rb.velocity = (new Vector3(posX, posY, transform.position.z) - transform.position) * Time.deltaTime * 400;
        }
    }

    /// <summary>
    /// Ends the drag, turns the powerup off and freezes the ball in place with RESTING.
    /// </summary>
    public void OnMouseUp()
    {
        if (!PowerupManager.Instance.active_MoveBall || CueShop.Instance.opened)
            return;

        repositioning = false;
        GameManager.Instance.ShowAllControllers();
        GameManager.Instance.movingBall = false;
        PowerupManager.Instance.active_MoveBall = false;
        PowerupManager.Instance.ToggleMovingBallsGraphic(false);
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.constraints = RESTING;
    }


    /// <summary>
    /// Makes the other collider a trigger for one fixed step. It adds two more steps if this ball
    /// is then slower than 2, and one more if slower than 1. At speed 0.5 that is four steps; at
    /// speed 3 it is just one.
    /// </summary>
    private IEnumerator TemporarilyIgnoreCollider(Collider col)
    {
        col.isTrigger = true;
        yield return new WaitForFixedUpdate();

        if(rb.velocity.magnitude < 2)
        {
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
        }
        if(rb.velocity.magnitude < 1)
        {
            yield return new WaitForFixedUpdate();
        }

        col.isTrigger = false;
    }
}
