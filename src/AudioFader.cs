/*
 * Eases an AudioSource's volume toward a target set by Fade, closing part of the remaining gap
 * each frame.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioFader : MonoBehaviour
{
    [SerializeField] AudioSource audioSource;
    private float targetVolume;
    [SerializeField] bool fadeOnAwake;

    void Awake()
    {
        targetVolume = audioSource.volume;
        if (fadeOnAwake)
        {
            Fade(0.3f);
        }
    }

    public void Fade(float target)
    {
        targetVolume = target;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (audioSource.volume != targetVolume)
        {
            // Lerp uses t = deltaTime × 3, so at 60 fps each frame closes 5% of the gap. Once t
            // reaches 1, Lerp clamps it and the volume lands on the target.
            audioSource.volume = Mathf.Lerp(audioSource.volume, targetVolume, Time.deltaTime * 3);
        }
    }
}
