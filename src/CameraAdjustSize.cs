/*
 * Sizes the orthographic main camera so 14.5 world units span the screen width, and keeps the
 * screen awake at 60 fps.
 */
using UnityEngine;

public class CameraAdjustSize : MonoBehaviour {

    private float widthToBeSeen = 14.5f;

    void Start () {
        Camera.main.orthographicSize = widthToBeSeen * (float)Screen.height / (float)Screen.width * 0.5f;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;
    }
}
