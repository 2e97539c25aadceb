/*
 * Turns the cue wheel by dragging the mouse up or down. Each frame while the button is held, the
 * change in mouse Y since the last frame is added to CueController's rotation and scrolls the
 * wheel texture. A click sound plays for every 0.05 of texture offset travelled.
 */
using UnityEngine;
using TMPro;

public class SmoothCueRotation : MonoBehaviour {
    private float startMouseY;
    public bool mouseDown;

    [SerializeField] private float rotateSpeed;

    private MeshRenderer meshRenderer;
    [HideInInspector] public Animator anim;
    [SerializeField] private float currentOffset;

    private AudioSource[] audioSources;

    private float lastClickOffset;

    public static SmoothCueRotation Instance { get; private set; }

    void Awake() {
        Instance = this;

        audioSources = GetComponents<AudioSource>();
        meshRenderer = GetComponentInChildren<MeshRenderer>();
        anim = GetComponent<Animator>();
    }

    private void OnMouseDown() {
        // Input is blocked only when the game is stopped, the tutorial is running and smooth
        // rotation is not allowed, all three together.
        if (!GameManager.gameRunning && Tutorial.Instance.tutorialRunning && !Tutorial.Instance.canRotateSmooth) return;

        mouseDown = true;
        startMouseY = Input.mousePosition.y;
    }

    private void OnMouseUp() {
        if (!GameManager.gameRunning && Tutorial.Instance.tutorialRunning && !Tutorial.Instance.canRotateSmooth) return;

        mouseDown = false;
    }

    // Update is called once per frame
    void Update() {
        if (!GameManager.gameRunning && Tutorial.Instance.tutorialRunning && !Tutorial.Instance.canRotateSmooth) return;

        if(mouseDown) {
            CueController.Instance.AddRotation((Input.mousePosition.y - startMouseY) * rotateSpeed);

            // The texture moves against the mouse at 0.0001 per pixel, so a 500-pixel drag shifts
            // it by 0.05, which is enough for one click.
            currentOffset += -(Input.mousePosition.y - startMouseY) * 0.0001f;
            meshRenderer.material.SetTextureOffset("_MainTex", new Vector2(1, currentOffset));

            // Resetting the reference point means the next frame measures only new movement, not
            // the whole drag.
            startMouseY = Input.mousePosition.y;

            if(Mathf.Abs(currentOffset - lastClickOffset) > 0.05f) {
                for (int i = 0; i < audioSources.Length; i++) {
                    // Uses the first idle AudioSource; if all are busy, lastClickOffset is left
                    // unchanged, so the click is tried again next frame.
                    if (!audioSources[i].isPlaying) {
                        audioSources[i].PlaySound(pitch: -1);
                        lastClickOffset = currentOffset;
                        break;
                    }
                }
            }
        }
        else {
            // While not dragging, the reference follows the offset, so a new drag starts counting
            // toward the next click from zero.
            lastClickOffset = currentOffset;
        }
    }
}
