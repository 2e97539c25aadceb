/*
 * Hides the attached CanvasGroup and stops it taking input at start.
 */
using UnityEngine;

public class HideCanvasGroupOnStart : MonoBehaviour
{
    void Start()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.interactable = false;
        cg.blocksRaycasts = false;
    }
}
