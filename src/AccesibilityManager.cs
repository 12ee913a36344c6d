/*
 * Persistent singleton that keeps the main camera, a blind-mode panel and post-processing in line
 * with the shared saved settings, and runs a queue of texts that are spoken and shown as
 * subtitles. Each scene load re-fetches the main camera and reapplies culling, panel and contrast.
 * Texts enter through AddText and wait in textQueue. Whenever the speaker is idle, CheckQueue
 * schedules SpeakNextQueue after the head item's delay, and FinishSpeaking hides the subtitle and
 * checks the queue again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;

public class AccesibilityManager : MonoBehaviour
{
    private IEnumerator speakCoroutine;
    private static AccesibilityManager _instance = null;

    //Configuracion para acceibilidad
    public bool blindMode = false;
    [SerializeField] private GameObject blindModePanel;
    public bool deafMode = false;
    public bool dyslexicMode = false;

    //Texto
    public TMP_FontAsset dyslexicFontAsset;
    public TMP_FontAsset standardFontAsset;
    public Font dysFontAsset;
    public Font stdFontAsset;

    //POST PROCESSING
    public PostProcessVolume postProcessVolume;
    public PostProcessProfile postProcessProfileNormal;
    public PostProcessProfile postProcessProfileHighContrast;

    //EVENTS:
    [HideInInspector]
    public UnityEvent blindModeToggleEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent deafModeToggleEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent dyslexicModeToggleEvent = new UnityEvent();

    [HideInInspector]
    public List<QueueText> textQueue = new List<QueueText>();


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

    //Getter del estado
    public static AccesibilityManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// The first instance claims the singleton and survives scene loads; any later copy destroys
    /// its own GameObject.
    /// </summary>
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

        InitCamera();

    }

    // Start is called before the first frame update
    void Start()
    {
        // Each later scene load runs OnLevelFinishedLoading, so the settings follow the new
        // scene's main camera; OnDestroy removes the handler.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        InitCamera();

        CameraSetup();
    }

    private Camera cam;
    void InitCamera()
    {
        cam = Camera.main.GetComponent<Camera>();
    }

    void CameraSetup()
    {
        // A camera destroyed by a scene change compares as false in Unity, so the reference is
        // fetched again before use.
        if (!cam)
        {
            InitCamera();
        }
        if (SharedDataHandler.Instance.Data.BlindMode)
        {
            // A culling mask of 0 renders no layers, so blind mode leaves the screen empty; -1
            // sets every bit and renders all layers.
            cam.cullingMask = 0;
        }
        else
        {
            cam.cullingMask = -1;
        }
        if (blindModePanel)
        {
            blindModePanel.SetActive(SharedDataHandler.Instance.Data.BlindMode);
        }
        ChangeContrast();
    }
    #region Contrast
    public void ChangeContrast()
    {
        if (!postProcessVolume)
        {
            return;
        }
        // High contrast is read from the shared saved data, not from a field here; with no volume
        // assigned nothing changes.
        if (SDH.Data.HighContrast)
        {
            postProcessVolume.profile = postProcessProfileHighContrast;
        }
        else
        {
            postProcessVolume.profile = postProcessProfileNormal;
        }
    }
    #endregion
    //Metodos para activar/desactivar cada accesiblidad
    public void ToggleBlindMode(Toggle status)
    {
    }
    /// <summary>
    /// Raises the blind-mode event, reapplies camera and panel from the saved data, then reasserts
    /// the saved voice-over setting on the speaker.
    /// </summary>
    public void ToggleBlindMode(bool status)
    {
        blindModeToggleEvent.Invoke();
        CameraSetup();
        ToggleVoiceOver(SDH.Data.VoiceOver);
    }
    public void ToggleDeafMode(Toggle status)
    {
    }
    public void ToggleDeafMode()
    {
    }

    public void ToggleDyslexicMode(Toggle status)
    {
    }

    public void ToggleDyslexicMode()
    {
        dyslexicModeToggleEvent.Invoke();
    }

    /// <summary>
    /// Saves the flag; off mutes the speaker's AudioSource (volume 0) and raises its pitch to 2.5,
    /// on returns both to 1.
    /// </summary>
    public void ToggleVoiceOver(bool status)
    {
        SDH.Data.VoiceOver = status;
        SPKM.GetComponent<AudioSource>().volume = status ? 1 : 0;
        SPKM.GetComponent<AudioSource>().pitch = status ? 1 : 2.5f;
    }


    #region ADDTEXT

    public void AddText(string txt, bool force = false, bool clearQueue = false, float delay = 0f, bool isTopText = true)
    {
        AddTextToQueue(txt, force, clearQueue, delay, isTopText);
    }

    void AddTextToQueue(string text, bool force = false, bool clearQueue = false, float delay = 0f, bool isTopText = true)
    {
        if (text.Length > 0)
        {
            if (clearQueue)
            {
                textQueue.Clear();
            }
            // Callers going through AddText pass their own delay, default 0, so the constructor's
            // default of 4 applies only to direct construction.
            QueueText qt = new QueueText(text, force, clearQueue, delay, isTopText);

            if (!force)
            {
                textQueue.Add(qt);
            }
            else
            {
                // A forced text stops current speech and goes to the front, ahead of every waiting
                // item.
                SPKM.Stop();
                textQueue.Insert(0, qt);
            }
            CheckQueue();
        }
    }

    public void ClearAll()
    {
        textQueue.Clear();
        SPKM.Stop();
        SUBM.HideSubtitle();
    }
    #endregion

    #region CheckQueue
    public class QueueText
    {
        public string text = "";
        public bool force = false;
        public bool clearQueue = false;
        public float delay = 4;
        public bool isTopText = true;
        public QueueText(string text = "", bool force = false, bool clearQueue = false, float delay = 4, bool isTopText = true)
        {
            this.text = text;
            this.force = force;
            this.clearQueue = clearQueue;
            this.delay = delay;
            this.isTopText = isTopText;
        }
    }
    public void FinishSpeaking()
    {
        // The subtitle hides after 0.75 seconds while the next queued text, if any, is scheduled.
        SUBM.HideSubtitle(.75f);
        CheckQueue();
    }

    public void CheckQueue()
    {
        if (textQueue.Count > 0 && !SPKM.speaking)
        {
            // Cancelling first keeps at most one pending SpeakNextQueue, so repeated calls restart
            // the wait; a head with delay 2 is spoken 2 seconds after the last call.
            CancelInvoke("SpeakNextQueue");
            Invoke("SpeakNextQueue", textQueue[0].delay);
        }
    }

    void SpeakNextQueue()
    {
        // Stops the earlier speech coroutine so two Speak routines never run at once.
        if (speakCoroutine != null)
        {
            StopCoroutine(speakCoroutine);
        }
        if (textQueue.Count < 1)
        {
            return;
        }
        QueueText qt = textQueue[0];
        speakCoroutine = SPKM.Speak(qt.text);
        StartCoroutine(speakCoroutine);
        // Speech gets the raw queued text while the subtitle shows its localized form, also given
        // the item's delay.
        string textSubtitle = LOC.Get(qt.text);


        SUBM.ShowSubtitle(textSubtitle, qt.delay);
    }

    #endregion
}
