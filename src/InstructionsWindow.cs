/*
 * Opens and closes its window through the Visible bool of the Animator on the same object; opened
 * records the last call, and Instance the last object woken.
 */
using UnityEngine;

public class InstructionsWindow : MonoBehaviour
{
    public static InstructionsWindow Instance { get; private set; }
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
        opened = false;
    }

    public void Open()
    {
        animator.SetBool("Visible", true);
        opened = true;
    }
}
