/*
 * Controls an obstacle. Awake can vary its pitch and rotation, plays an asteroid's positional
 * sound, and can delay its own audio. Explode, reached by name from Bullet's SendMessage, spawns
 * an explosion, shakes the camera and ends the obstacle. Update fades its audio once it passes
 * behind z -2 and ends it when silent. Ending goes through DestroyGo, which reports to
 * GameManager.NextPhase before destroying the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Obstacle : MonoBehaviour
{

    public RoundData.ObstacleType obstacleType;

    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private bool randomPitch;
    [SerializeField]
    private bool randomRotation;
    [SerializeField]
    private GameObject explosionPrefab;

    protected SFXManager SFX
    {
        get { return SFXManager.Instance; }
    }

    protected AccesibilityManager ACM
    {
        get { return AccesibilityManager.Instance; }
    }

    protected SharedDataHandler SDH
    {
        get { return SharedDataHandler.Instance; }
    }

    protected LevelChanger LVLC
    {
        get { return LevelChanger.Instance; }
    }

    protected SubtitleManager SUBM
    {
        get { return SubtitleManager.Instance; }
    }

    protected SpeakManager SPKM
    {
        get { return SpeakManager.Instance; }
    }

    protected GameManager GM
    {
        get { return GameManager.Instance; }
    }

    protected Localization LOC
    {
        get { return Localization.Instance; }
    }

    private void Awake()
    {
        if (audioSource && randomPitch)
        {
            // The pitch varies by up to 5% either way.
            audioSource.pitch = Random.Range(0.95f, 1.05f);
        }

        if (randomRotation)
        {
            transform.eulerAngles = new Vector3(Random.Range(0,360), Random.Range(0,360), Random.Range(0,360));
        }

        if (obstacleType == RoundData.ObstacleType.Asteroid) SFX.EmitAudioOnPosition(transform.position, SFX.GP_Asteroid, 1f, true, false, true, SFXManager.SoundType.SFX, 1f, false); 

        // With two or more obstacles in the phase, the audio is paused for half its clip length,
        // for example 1.5 s for a 3 s clip.
        if(GM.currentPhaseObstacleAmount >= 2) StartCoroutine(DelaySound());
    }
    IEnumerator DelaySound()
    {
        audioSource.Pause();
        // Needs both audioSource and its clip assigned.
        yield return new WaitForSeconds(audioSource.clip.length / 2);
        audioSource.UnPause();
    }
    void Explode()
    {
        if (explosionPrefab)
        {
            Instantiate(explosionPrefab).transform.position = transform.position;
        }
        GM.ShakeCamera(0.04f, 0.7f);

        // A shot asteroid reports false and a shot enemy reports true. Other types report nothing
        // and are not destroyed here.
        if (obstacleType == RoundData.ObstacleType.Asteroid) DestroyGo(false);
        else if (obstacleType == RoundData.ObstacleType.Enemy) DestroyGo(true);

        // Destroy takes effect only at frame end, so the position read here is still valid.
        SFX.EmitAudioOnPosition(transform.position, SFX.RandomExplosion, 0.9f, true, false, true, SFXManager.SoundType.Master, 1f, false);

    }

    void SendNextPhase(bool win)
    {
        GM.NextPhase(obstacleType, win);
    }

    void DestroyGo(bool win)
    {
        SendNextPhase(win);

        // When the obstacle has a parent, the whole parent object is removed along with its other
        // children.
        if (transform.parent){ 
            Destroy(transform.parent.gameObject);
        }
        else{
            Destroy(gameObject);
        }
        
    }


    bool fadingAudio = false;
    void Update()
    {
        // Volume falls 0.75 per second, so a full volume of 1 reaches zero after about 1.33 s.
        if (transform.position.z < -2)
        {
            audioSource.volume -= 0.75f*Time.deltaTime;
        }
        if (audioSource.volume <= 0)
        {
            // Passing the player without being shot counts as a win.
            DestroyGo(true);
        }
    }
}
