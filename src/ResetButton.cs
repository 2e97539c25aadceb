/*
 * Loads the scene whose build index is set in sceneIndex when GoToScene is called; Instance is
 * assigned only in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResetButton : MonoBehaviour
{
    public static ResetButton Instance { get; private set; }
    public int sceneIndex;

    public void Start()
    {
        Instance = this;
    }

    public void GoToScene() {
        SceneManager.LoadScene(sceneIndex);
    }
}
