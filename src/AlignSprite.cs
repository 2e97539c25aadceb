/*
 * Each frame, in the editor as well as in play, this places the object at a viewport point of the
 * main camera, with z set to 0.
 */
using UnityEngine;

[ExecuteInEditMode]

public class AlignSprite : MonoBehaviour
{
    new Camera camera;
    public Vector2 pivot;

    void Awake()
    {
        camera = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 point = camera.ViewportToWorldPoint(new Vector2(pivot.x, pivot.y));
        point.z = 0;
        transform.position = point;
    }
}
