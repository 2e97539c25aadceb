/*
 * Loads the scene at a build index at once, replacing the open one; Instance is the last copy
 * woken.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TransitionManager : MonoBehaviour
{
    public static TransitionManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void OpenScene(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
    }
}
