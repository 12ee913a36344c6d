/*
 * Holds the game's persistent settings and progress in SharedData, which is saved as JSON under
 * one PlayerPrefs key. The three accessibility flags are kept in two places: private serialized
 * fields that go into the JSON, and properties that read from and write to AccesibilityManager.
 * Before saving, the fields must be copied from the properties, and after loading, the properties
 * must be set from the fields. SharedDataHandler is the singleton that loads in Awake, saves on
 * quit, and raises an event after each load or save.
 */
using UnityEngine;

/*
 * Handles the shared data between all scenes
 */
[System.Serializable]
public class SharedData
{
    public bool HighContrast;
    public LeagueData league;
    public int maxLevelUnlocked;
    public int currentLevel;
    public GameMode gameMode;
    public SpaceshipData selectedSpaceship;

    /// <summary>
    /// JsonUtility writes private fields marked SerializeField, so these mirrors are the only place
    /// the modes are saved.
    /// </summary>
    [SerializeField]
    private bool blindMode; // true is the game is MFV
    [SerializeField]
    private bool deafMode;
    [SerializeField]
    private bool dyslexicMode;

    protected SFXManager SFX
    {
        get
        {
            return SFXManager.Instance;
        }
    }
    protected AccesibilityManager ACM
    {
        get
        {
            return AccesibilityManager.Instance;
        }
    }
    protected SharedDataHandler SDH
    {
        get
        {
            return SharedDataHandler.Instance;
        }
    }
    protected LevelChanger LVLC
    {
        get
        {
            return LevelChanger.Instance;
        }
    }
    protected SubtitleManager SUBM
    {
        get
        {
            return SubtitleManager.Instance;
        }
    }
    protected SpeakManager SPKM
    {
        get
        {
            return SpeakManager.Instance;
        }
    }
    protected GameManager GM
    {
        get
        {
            return GameManager.Instance;
        }
    }
    protected Localization LOC
    {
        get
        {
            return Localization.Instance;
        }
    }

    public Dificulty dificulty = Dificulty.MEDIUM;
    public float speed = Speed.MEDIUM;
    public bool VoiceOver = true;
    public bool SimplifiedMovement = true;
    public bool TextOnScreen = true;
    public bool UIPresent = true;

    /// <summary>
    /// Real property to operate with (get/set). It is not Serializable because is not explicit.
    /// </summary>
    public bool BlindMode
    {
        get 
        {
            // AccesibilityManager is the source of truth: each read refreshes the mirror field
            // from it.
            blindMode = ACM.blindMode;
            return blindMode;
        }
        // The setter runs ToggleBlindMode every time it is called, even when the value is
        // unchanged, so loading a save reapplies the mode.
        set
        {
            
            Debug.Log("set blindMode " + value);
            blindMode = value;
            ACM.blindMode = value;
            ACM.ToggleBlindMode(value);
        }
    }

    public bool DeafMode
    {
        get
        {
            deafMode = ACM.deafMode;
            return deafMode;
        }
        set
        {
            Debug.Log("set deafMode " + value);
            deafMode = value;
            ACM.deafMode = value;
            // Deaf mode mutes all audio in the game through the global listener volume. Turning it
            // off restores full volume rather than any earlier level.
            AudioListener.volume = value ? 0 : 1;
        }
    }

    public bool DyslexicMode
    {
        get 
        {
            dyslexicMode = ACM.dyslexicMode;
            return dyslexicMode;
        }
        set
        {
            Debug.Log("set dyslexicMode " + value);
            dyslexicMode = value;
            ACM.dyslexicMode = value;
            ACM.ToggleDyslexicMode();
        
        }
    }

    /// <summary>
    /// This function must be called for serialize/save.
    /// </summary>
    public void UpdateSerializableFieldsWithPropertiesValues()
    {
        // Reading each property pulls the current value from AccesibilityManager into its mirror
        // field just before serialization.
        dyslexicMode = DyslexicMode;
        blindMode = BlindMode;
        deafMode = DeafMode;
    }


    /// <summary>
    /// This function must be called for deserialize/load.
    /// </summary>
    public void UpdatePropertiesFromSerializableFields()
    {
        // Each assignment runs its setter's side effects on AccesibilityManager and AudioListener,
        // so this requires AccesibilityManager.Instance to exist.
        DyslexicMode = dyslexicMode;
        BlindMode = blindMode;
        DeafMode = deafMode;
    }


}

public class SharedDataHandler : MonoBehaviour
{
    private static SharedDataHandler _instance;
    public static SharedDataHandler Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    [Header("Setup")]
    [SerializeField] private LeagueData firstLeague;

    [Header("Shared Data")]
    public SharedData Data;

    /// <summary>
    /// All saved data lives under this single PlayerPrefs key as one JSON string.
    /// </summary>
    readonly string PlayerPrefKey = "SpaceStorm_SavedGame";

    public delegate void SerializationEvent(SharedData currentData);
    public event SerializationEvent OnLoadCompleted;
    public event SerializationEvent OnSaveCompleted;
    public bool isTutorialPlaying;

    private void Awake()
    {
        // The first instance is kept and survives scene loads. Destroy(this) removes only the
        // duplicate component and leaves its GameObject in place.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(Instance);
        }
        else
        {
            Destroy(this);
            return;
        }

        // Only the kept instance loads, so a later duplicate does not reapply the saved modes.
        LoadGame();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnApplicationQuit()
    {
        SaveGame();
    }

    /// <summary>
    /// Resets only the level and league; every other field keeps its current value.
    /// </summary>
    public void NewGame()
    {
        Data.currentLevel = 0;
        Data.league = firstLeague;
    }


    public void LoadGame()
    {
        Debug.LogWarning("LoadGame");

        if (PlayerPrefs.HasKey(PlayerPrefKey))
        {
            string data = PlayerPrefs.GetString(PlayerPrefKey);
            Debug.Log(data);

            Data = JsonUtility.FromJson<SharedData>(data);

            // This must follow FromJson so that the loaded modes are applied to
            // AccesibilityManager.
            Data.UpdatePropertiesFromSerializableFields();

            // A league reference that does not resolve from the saved JSON falls back to the first
            // league.
            if(!Data.league)
            {
                Data.league = firstLeague;
            }
            
        }
        else
        {
            Debug.Log("No savegame detected, creating new PlayerPrefs");
            Data = new SharedData();
            NewGame();
        }

        // Raised on both paths, whether a save was found or a new game was created, and it passes
        // the fresh Data.
        if (OnLoadCompleted != null)
        {
            OnLoadCompleted(Data);
        }
        
    }

    public void SaveGame()
    {
        // Without this step, the JSON would hold stale mode flags from the last load.
        Data.UpdateSerializableFieldsWithPropertiesValues();

        string data = JsonUtility.ToJson(Data);

        PlayerPrefs.SetString(PlayerPrefKey, data);

        if (OnSaveCompleted != null)
        {
            OnSaveCompleted(Data);
        }

        Debug.LogWarning("SaveGame");
        Debug.Log(PlayerPrefs.GetString(PlayerPrefKey));
    }
}
