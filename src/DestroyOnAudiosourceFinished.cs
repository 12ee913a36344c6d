/*
 * Destroys its GameObject on the first physics step where the required AudioSource isn't playing,
 * even if it never started.
 */
using UnityEngine;

[ RequireComponent (typeof (AudioSource))]
public class DestroyOnAudiosourceFinished : MonoBehaviour
{
    private AudioSource currentAudioSource;

    void Start()
    {
        currentAudioSource = gameObject.GetComponent<AudioSource>();
    }

    private void FixedUpdate()
    {
        if(!currentAudioSource.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
