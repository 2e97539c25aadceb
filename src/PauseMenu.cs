/*
 * Shows or hides the pause menu through the Animator's Visible flag and sets
 * GameManager.gameRunning to match, which input handlers check before acting; opened mirrors the
 * state.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public static PauseMenu Instance { get; private set; }
    Animator animator;
    [HideInInspector]
    public bool opened;

    private void Awake() 
    {
        Instance = this;
        animator = GetComponent<Animator>();
    }

    public void Close()
    {
        animator.SetBool("Visible", false);
        GameManager.gameRunning = true;
        opened = false;
    }

    public void Open()
    {
        animator.SetBool("Visible", true);
        GameManager.gameRunning = false;
        opened = true;
    }
}
