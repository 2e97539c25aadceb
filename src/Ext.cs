using UnityEngine;

public static class Ext
{
    public static Camera cam;

    /// <summary>
    /// Call this before either conversion, since both use the cached camera.
    /// </summary>
    public static void Init()
    {
        cam = Camera.main;
    }

    public static float ScreenToWorldX(float x)
    {
        return cam.ScreenToWorldPoint(new Vector2(x, 0)).x;
    }

    public static float ScreenToWorldY(float y)
    {
        return cam.ScreenToWorldPoint(new Vector2(0, y)).y;
    }
}
