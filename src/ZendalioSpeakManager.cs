/*
 * Speaks localized lines. Speak plays a prerecorded clip named in the localization table, or, when
 * there is none, has RTVoice synthesise the localized text on the same AudioSource. Both paths end
 * in FinishSpeaking, which raises OnSpeakCompleteGenerated and notifies the accessibility manager,
 * and Stop silences both. Update also restores the UI selection when it is lost.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

using SimpleJSON;

[RequireComponent(typeof (AudioSource))]
public class SpeakManager : MonoBehaviour
{
    // Singleton
    static SpeakManager _instance;
    public static SpeakManager Instance { get { return _instance; } }

    [HideInInspector]
    public bool speaking = false;

    Crosstales.RTVoice.Model.Voice voiceSelected;
    JSONObject jsonData;

    AudioSource globalAudioSource;

    GameObject lastSelectedButton;

    public delegate void SpeakerManager_OnSpeakComplete(Crosstales.RTVoice.Model.Wrapper wrapper);
    public static event SpeakerManager_OnSpeakComplete OnSpeakComplete;

    public delegate void SpeakerManager_OnSpeakStart(Crosstales.RTVoice.Model.Wrapper wrapper);
    public static event SpeakerManager_OnSpeakStart OnSpeakStart;

    public delegate void SpeakerManager_OnSpeakCompleteGenerated(string localizationId);
    public static event SpeakerManager_OnSpeakCompleteGenerated OnSpeakCompleteGenerated;
    
    
    protected SFXManager SFX { get { return SFXManager.Instance; } }
    protected AccesibilityManager ACM { get { return AccesibilityManager.Instance; } }
    protected SharedDataHandler SDH { get { return SharedDataHandler.Instance; } }
    protected LevelChanger LVLC { get { return LevelChanger.Instance; } }
    protected SubtitleManager SUBM { get { return SubtitleManager.Instance; } }
    protected SpeakManager SPKM { get { return Instance; } }
    protected GameManager GM { get { return GameManager.Instance; } }
    protected Localization LOC { get { return Localization.Instance; } }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        string readText = Resources.Load<TextAsset>("Localization/localization").text;
        jsonData = JSON.Parse(readText).AsObject;

        globalAudioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        voiceSelected = Crosstales.RTVoice.Speaker.VoiceForCulture(LanguageHelper.Get2LetterISOCodeFromSystemLanguage(LOC.language, true));
        // The RTVoice event is static, so the handler is removed again in OnDestroy to stop it
        // calling into a destroyed instance.
        Crosstales.RTVoice.Speaker.OnSpeakComplete += Speaker_OnSpeakComplete;
    }

    void OnDestroy()
    {
        Crosstales.RTVoice.Speaker.OnSpeakComplete -= Speaker_OnSpeakComplete;
    }

    /// <summary>
    /// Speak must be run through StartCoroutine. The speaking flag stays true until FinishSpeaking
    /// or Stop clears it.
    /// </summary>
    public IEnumerator Speak (string localizationId)
    {
        speaking = true;

        AudioClip audioFile = GetAudioFile (localizationId);

        if (audioFile != null)
        {
            if (SharedDataHandler.Instance.Data.VoiceOver)
                globalAudioSource.PlayOneShot(audioFile);
            // The wait uses the clip length even when voice-over is off, so muted lines keep the
            // same timing.
            yield return new WaitForSeconds(audioFile.length);
            // Stop ended this line while it played, so it raises no completion.
            if (!speaking) yield break;
            FinishSpeaking(localizationId);
        }

        else
        {
            Debug.LogWarning("Speak RTVoice realtime " + localizationId);
            string newText = LOC.Get(localizationId);
            // With voice-over off, speech still runs, only at volume 0, rather than being skipped.
            float rtvolume = SharedDataHandler.Instance.Data.VoiceOver ? 1 : 0;
            Crosstales.RTVoice.Speaker.Speak(newText, globalAudioSource, Crosstales.RTVoice.Speaker.VoiceForCulture(LanguageHelper.Get2LetterISOCodeFromSystemLanguage(LOC.language, false)), true, 1, 1, rtvolume, "", true);
        }

        // In the clip path this runs after the line finishes and is skipped by an early Stop. In
        // the RTVoice path it runs right after speech starts.
        if (ACM.textQueue.Count > 0)
            ACM.textQueue.RemoveAt(0);
    }
    
    public void Stop()
    {
        Crosstales.RTVoice.Speaker.Silence();
        // Stopping the AudioSource also ends a clip started with PlayOneShot, and clearing
        // speaking makes a waiting Speak exit without completing.
        globalAudioSource.Stop();

        speaking = false;
    }

    AudioClip GetAudioFile (string text)
    {
        // Looks up the "file" path for the current language, then for the fallback language. A
        // null result sends Speak down the RTVoice path.
        AudioClip audioFile = Resources.Load<AudioClip> (jsonData[text][LanguageHelper.Get2LetterISOCodeFromSystemLanguage(LOC.language, true)]["file"]);

        if (audioFile == null)
        audioFile = Resources.Load<AudioClip> (jsonData[text][LanguageHelper.Get2LetterISOCodeFromSystemLanguage(LOC.fallbackLanguage, true)]["file"]);

        return audioFile;
    }

    private void Speaker_OnSpeakComplete(Crosstales.RTVoice.Model.Wrapper wrapper)
    {
        // The argument here is wrapper.Text, the localized text passed to Speaker.Speak, whereas
        // the clip path passes the localization ID.
        FinishSpeaking(wrapper.Text);
    }


    void FinishSpeaking (string localizationId)
    {
        if (OnSpeakCompleteGenerated != null)
        OnSpeakCompleteGenerated.Invoke(localizationId);
        speaking = false;

        ACM.FinishSpeaking();
    }


    void Update()
    {
        // Whenever nothing is selected, the last remembered object is selected again, otherwise
        // the current selection is remembered. EventSystem.current must exist.
        if (EventSystem.current.currentSelectedGameObject == null)
            EventSystem.current.SetSelectedGameObject(lastSelectedButton);
        else
            lastSelectedButton = EventSystem.current.currentSelectedGameObject;
    }
}

// Extends

public static class RPexts
{
    public static void SetGroupEnabled(this GameObject[] gos, bool active)
    {
        // Sets each object active or inactive, and a null entry throws.
        foreach (var go in gos)
        {
            go.SetActive(active);
        }
    }
}
