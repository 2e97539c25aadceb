/*
 * Static helpers for the game. They convert screen coordinates to world coordinates with a cached
 * camera, set one axis of a Transform or RectTransform position, take the absolute value of each
 * vector component, and play sound through an AudioSource only while AudioManager has sound
 * enabled.
 */
using UnityEngine;

public static class Ext
{
    /// <summary>
    /// Init must run before the ScreenToWorld helpers are used, because they read this cached main
    /// camera.
    /// </summary>
    public static Camera cam;

    public static void Init()
    {
        cam = Camera.main;
    }

    public static float ScreenToWorldX(float x)
    {
        // Only x of the result is used, so the other screen coordinates are fixed at 0.
        return cam.ScreenToWorldPoint(new Vector2(x, 0)).x;
    }

    public static float ScreenToWorldY(float y)
    {
        return cam.ScreenToWorldPoint(new Vector2(0, y)).y;
    }

    /// <summary>
    /// Each setter reads the whole position, changes one component and writes it back, because the
    /// property returns a copy of the Vector3 that can't be changed in place.
    /// </summary>
    public static void SetLocalX(this Transform transform, float x)
    {
        Vector3 position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }

    public static void SetLocalY(this Transform transform, float y)
    {
        Vector3 position = transform.localPosition;
        position.y = y;
        transform.localPosition = position;
    }

    public static void SetLocalZ(this Transform transform, float z)
    {
        Vector3 position = transform.localPosition;
        position.z = z;
        transform.localPosition = position;
    }

    /// <summary>
    /// Unlike the Local setters, SetY works in world space.
    /// </summary>
    public static void SetY(this Transform transform, float y)
    {
        Vector3 position = transform.position;
        position.y = y;
        transform.position = position;
    }

    public static void SetAnchoredX(this RectTransform rectTransform, float x)
    {
        rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
    }

    public static void SetAnchoredY(this RectTransform rectTransform, float y)
    {
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
    }

    public static Vector2 ToAbsolute(this Vector2 vector)
    {
        return new Vector2(Mathf.Abs(vector.x), Mathf.Abs(vector.y));
    }

    /// <summary>
    /// Plays nothing while sound is off. A clip given replaces the source's clip, and a volume or
    /// pitch of 0 or more replaces the source's own.
    /// </summary>
    public static void PlaySound(this AudioSource source, AudioClip clip = null, float volume = -1, float pitch = 1)
    {
        if (!AudioManager.Instance.SoundEnabled) return;

        if (clip != null) source.clip = clip;
        if (volume >= 0) source.volume = volume;
        // The default pitch of 1 always overwrites the source's pitch. Pass a negative value to
        // keep the source's own.
        if (pitch >= 0) source.pitch = pitch;
        source.Play();
    }
}
