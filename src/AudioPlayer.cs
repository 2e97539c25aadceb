/*
 * Plays clips that animation events ask for, using the local AudioSource or, if there is none, the
 * shared sound-effect source.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    [SerializeField] AudioSource audioSource;

    void Awake()
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }  

    private void Event_PlayAudio(AnimationEvent animationEvent)
    {
        if (audioSource == null)
        {
            audioSource = AudioManager.Instance.source_sound;
        }

        // The event's object parameter must be an AudioClip, or the cast throws.
        audioSource.PlaySound((AudioClip)animationEvent.objectReferenceParameter);
    }
}
