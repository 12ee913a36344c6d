/*
 * Acts as the central persistent audio library and player, with clips assigned in the Inspector
 * and grouped by use. Every play call ends in AttachAudioToGameObject, which sets up an
 * AudioSource on a target object and routes it to the mixer group named after a SoundType.
 * EmitAudioOnPosition creates a new object named "AUDIO_" plus the clip name, and Stop and
 * FindAudioSource later look it up by that name. PlayUI plays on the listener's own object,
 * PlayMusic at the main camera and PlaySFX on a caller's object, while the Random properties pick
 * one clip from an array.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

public class SFXManager : MonoBehaviour
{
    #region Variables
    #region Singleton
    /// <summary>
    /// This is a public field, not a read-only property, so any code can replace the instance.
    /// </summary>
    public static SFXManager Instance;
    #endregion

    #region Variables

    // General Effects or FeedBacks
    [Header("FolderEffects")]
    public AudioClip
        Accelerate,
        Count,
        CountGo,
        DangerAlarm,
        EnemyFly,
        Explosion,
        Laser_Shoot,
        Target_Lock,
        Warning,
        Wind;

    [Header("Folder Generic UI")]
    public AudioClip
        
        UI_Sucess,
        UI_Transition,
        UI_Back,
        UI_Confirm,
        UI_Accept,
        UI_CreatingUI,
        UI_KO,
        UI_Retry,
        UI_Select;

    [Header("Engines")]
    public AudioClip[] ForceFieldsSounds;
    public AudioClip[] EngineLoopSounds;

    [Header("Music")]
    public AudioClip
        Music_GameLoop,
        Music_GameLoop_B,
        Music_GameLoop_C,
        Music_GameLoop_D,
        Music_GameLoop_E,
        Music_Menu,
        Music_Credits,
        Music_EndMusic;

    [Header("Voice Feedback")]
    public AudioClip
        Feedback_Awesome,
        Feedback_Booyah,
        Feedback_GameOver,
        Feedback_Go,
        Feedback_MaybeNextTime,
        Feedback_Ready,
        Feedback_Set,
        Feedback_TooSlow,
        Feedback_GameVictory,
        Feedback_RaceLose,
        Feedback_RaceWin,
        Feedback_PositionUp,
        Feedback_PositionDown;

    [Header("Weapon")]
    public AudioClip
        Weapon_Reload,
        Weapon_HitPlayer,
        Weapon_HitEnemy;
    public AudioClip[] Explosions;

    [Header("Game Play")]
    public AudioClip
        GP_Asteroid,
        GP_EnemyApproach,
        GP_EnemyAway,
        GP_Lock,
        GP_LockLoop,
        GP_player_Decceleration,
        GP_player_Decceleration_ByBorder,
        GP_player_PowerDown,
        GP_BadStart,
        GP_HitBorder,
        GP_PowerUp,
        GP_Turbo,
        GP_WeaponReady;
    public AudioClip[] LaneChangeSounds;
    public AudioClip GP_SomethingBad,
        GP_WarningAsteroid;
    public AudioClip[] WarningsLane;

    [Header("Tutorial")]
    public AudioClip
        Tutorial_Championship_Intro,
        Tutorial_GameIntro_A,
        Tutorial_GameIntro_B,
        Tutorial_Tutorial,
        Tutorial_Warning_lanes,
        Tutorial_Lock,
        Tutorial_321_go;


    // Reverb
    public AudioMixer currentMixer;

    public AudioListener currentListener;


    // Sound Types
    public enum SoundType
    {
        /// <summary>
        /// Each member's name is passed to FindMatchingGroups, so it has to match a group in the
        /// mixer, and renaming a member changes which group plays the sound.
        /// </summary>
        Master,
        Voices,
        SFX,
        Music,
        UI
    }

    #endregion

    #region References
    protected SFXManager SFX { get { return Instance; } }
    protected AccesibilityManager ACM { get { return AccesibilityManager.Instance; } }
    protected SharedDataHandler SDH { get { return SharedDataHandler.Instance; } }
    protected LevelChanger LVLC { get { return LevelChanger.Instance; } }
    protected SubtitleManager SUBM { get { return SubtitleManager.Instance; } }
    protected SpeakManager SPKM { get { return SpeakManager.Instance; } }
    protected GameManager GM { get { return GameManager.Instance; } }
    protected Localization LOC { get { return Localization.Instance; } }
    #endregion
    #endregion

    private void Awake()
    {
        // Unlike the other managers, a duplicate removes only this component and leaves its
        // GameObject alive.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this);
        }

        // The listener is looked up only once; after a scene change it may be gone, which PlayUI
        // checks before using it.
        currentListener = FindObjectOfType<AudioListener>();
    }
    
    #region Get Audio File Functions

    public AudioClip Random_ForceField
    {
        get
        {
            // Each call copies the array into a new list before picking. A null array throws here,
            // and an empty one throws in GetRandomFromCollection.
            return GetRandomFromCollection(ForceFieldsSounds.ToList());
        }
    }

    public AudioClip Random_EngineLoop
    {
        get
        {
            return GetRandomFromCollection(EngineLoopSounds.ToList());
        }
    }

    public AudioClip RandomExplosion
    {
        get
        {
            return GetRandomFromCollection(Explosions.ToList());
        }
    }

    public AudioClip RandomLaneChange
    {
        get
        {
            return GetRandomFromCollection(LaneChangeSounds.ToList());
        }
    }

    public AudioClip RandomWarningLane
    {
        get
        {
            return GetRandomFromCollection(WarningsLane.ToList());
        }
    }

    #endregion


    // Emit Any Audio on a specific position. Not used for UI, music or voice feedback
    public void EmitAudioOnPosition(Vector3 position, AudioClip audioClip, float volume = 1, bool autoplay = true, bool loop = false, bool autoDestroyOnEnd = true, SoundType channel = SoundType.Master, float pitch = 1, bool globalSound = false)
    {
        GameObject g = new GameObject();
        // Stop and FindAudioSource find this object by this exact name, so two sounds using the
        // same clip share a name and only one of them is found.
        g.name = "AUDIO_" + audioClip.name;
        g.transform.position = position;

        AttachAudioToGameObject(g, audioClip, volume, autoplay, loop, autoDestroyOnEnd, channel, pitch, globalSound);
    }

    /// <summary>
    /// Stops a playing sound by its name. The sound gameobjects need to be created with the proper sound manager 
    /// </summary>
    /// <param name="audioClip"></param>
    /// <param name="destroyGameObject"></param>
    public void Stop(AudioClip audioClip, bool destroyGameObject = true)
    {
        // GameObject.Find returns only an active object, and if none has the name, GetComponent is
        // called on null and throws.
        AudioSource a = GameObject.Find(string.Format("AUDIO_{0}", audioClip.name)).GetComponent<AudioSource>();
        if (destroyGameObject)
            Destroy(a.gameObject);
        else
            a.Stop();
    }

    public AudioSource FindAudioSource(string audioclipName, bool destroyGameObject = true) // Use it Carefully
    {
       return GameObject.Find(string.Format("AUDIO_{0}", audioclipName)).GetComponent<AudioSource>();
    }


    // Atach Audio to a gameobject and Assign Mixer for Reverb on this object. Used Inside The methods above
    public void AttachAudioToGameObject(GameObject target, AudioClip audioClip, float volume = 1, bool autoplay = true, bool loop = false, bool autoDestroyOnEnd = false, SoundType channel = SoundType.Master, float pitch = 1, bool globalSound = false)
    {
        if (audioClip == null)
        { 
            throw new System.Exception("Trying to attach an audio when there is no audio clip to attach!");
        }

        // An existing AudioSource on the target is reused, so its previous clip is replaced and
        // any settings this method doesn't touch carry over.
        if (target.GetComponent<AudioSource>() == null)
        {
            target.AddComponent<AudioSource>();
        }


        AudioSource audioSource = target.GetComponent<AudioSource>();
        
        // Loop is only ever switched on here, never off, so a reused source that looped before
        // keeps looping.
        if (loop)
            audioSource.loop = loop;

        audioSource.clip = audioClip;
        audioSource.volume = volume;
        audioSource.pitch = pitch;

        // if no mixer found load one
        if (currentMixer == null)
            currentMixer = Resources.Load("ResonanceAudioMixer") as AudioMixer;

        // if sound is playing from the channel music dont even try to position it since its global
        if (globalSound || channel == SoundType.Music)
        {
            // A spatial blend of 0 plays the sound as 2D, so its position does not change its
            // level or panning.
            audioSource.spatialBlend = 0f;
            audioSource.minDistance = 500;
            audioSource.maxDistance = 501;
        }
        else
            audioSource.spatialBlend = 1f;
        
        // FindMatchingGroups searches group paths and FirstOrDefault takes the first match. With
        // no match the group is null and the source plays without going through the mixer.
        audioSource.outputAudioMixerGroup = currentMixer
                .FindMatchingGroups(channel.ToString()).FirstOrDefault();

        // should autoplay and auto destroy?
        if (autoplay)
        {
            audioSource.Play(); // auto play sound played from a specific sound channel;

            // DestroyOnAudiosourceFinished is added only when the sound also autoplays.
            if (autoDestroyOnEnd)
                target.AddComponent<DestroyOnAudiosourceFinished>();
        }
            
    }
    
    // UI and Voice Over do not have AudioListener
    public void PlayUI(AudioClip audioClip, float pitch = 1) // Play UI Sounds;
    {
        // The Unity null check covers a listener destroyed by a scene change, in which case the UI
        // sound is skipped without error.
        if (!currentListener || !currentListener.gameObject)
        {
            return;
        }

        // Auto-destroy is off because the target is the listener's own object. The sound is
        // spatial but sits at the listener, and that object's single AudioSource is reused, so a
        // new UI sound restarts the source and cuts off the previous one.
        AttachAudioToGameObject (currentListener.gameObject, audioClip, 1, true, false, false, SoundType.UI, pitch);
    }


    public void PLayVoice() // Not Implemented
    {
        
    }
    
    public void PlayMusic(AudioClip audioClip, float volume = 1) // General Play Sound Music
    {
        // Music loops, is kept after it ends, goes to the Music group and is non-spatial, so the
        // camera position only decides where the object sits. Camera.main must exist.
        SFX.EmitAudioOnPosition(Camera.main.transform.position, audioClip, volume, true, true, false, SoundType.Music);
    }

    public void PlaySFX(GameObject target, AudioClip audioClip, float volume = 1, SoundType channel = SoundType.Master, float pitch= 1)
    {
        // Auto-destroy is on, so DestroyOnAudiosourceFinished is added to the caller's own object
        // rather than to a new one.
        AttachAudioToGameObject(target, audioClip, volume, true, false, true, channel, pitch);
    }


    // Util Function
    AudioClip GetRandomFromCollection(System.Collections.Generic.List<AudioClip> collection)
    {
        // The int overload of Random.Range excludes the maximum, so for 3 clips the index is 0, 1
        // or 2. An empty list makes this collection[0], which throws.
        return collection[Random.Range(0, collection.Count)];
    }

}
