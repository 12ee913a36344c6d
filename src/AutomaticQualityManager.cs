/*
 * Persistent singleton that measures frame rate and steps the quality level down when it stays
 * low. It starts at quality level 3, pauses measuring for three seconds after startup and each
 * scene change, counts low-FPS warnings at most once per cooldown, and clears them after a long
 * run of good frames.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AutomaticQualityManager : MonoBehaviour {
    private float updateRate = 0.5f;
    private int frameCount;
    private float dt;

    public float fps;
    [SerializeField] public int TargetFrameRate = 60;
    [SerializeField] public float FPSTolerance = 0.9f;
    [SerializeField] public int MaxFpsWarning = 5;
    private int _fpsWarning = 0;
    public float cooldown = 1;
    private float nextFire = 0;
    private bool isEnabled = false;

    public static AutomaticQualityManager Instance;

    void Awake() {
        if (Instance != null && Instance != this) {
            Destroy(this.gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = TargetFrameRate;
        QualitySettings.SetQualityLevel(3, true);

        SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
        StartCoroutine(LateStart());
    }

    private void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
    {
        isEnabled = false;
        StartCoroutine(LateStart());
    }

    IEnumerator LateStart()
    {
        yield return new WaitForSeconds(3);
        isEnabled = true;
        _fpsWarning = 0;
    }
    void Update() {
        if (isEnabled)
        {
            ++frameCount;
            dt += Time.deltaTime;
            // updateRate 0.5 gives a 2-second window: fps is frames over elapsed time, and only 2
            // seconds are subtracted so the overshoot carries over.
            if (dt > 1.0 / updateRate) {
                fps = frameCount / dt;
                frameCount = 0;
                dt -= 1.0f / updateRate;
            }
            // The threshold scales with time scale: 60 / 1 * 0.9 = 54 fps at normal speed, 108 at
            // half speed.
            if (fps < TargetFrameRate / Time.timeScale * FPSTolerance)
            {
                if (Time.time > nextFire + cooldown)
                {
                    Debug.Log("LOW FPS " + _fpsWarning);
                    nextFire = Time.time + cooldown;
                    ++_fpsWarning;
                }
            }
            else if (Time.time > nextFire + cooldown * MaxFpsWarning * 2 && _fpsWarning > 0)
            {
                // Reset needs cooldown * MaxFpsWarning * 2 seconds past the last warning, 10 with
                // defaults.
                Debug.Log("RESET FPS");
                nextFire = Time.time + cooldown;
                _fpsWarning = 0;
            }
            // With MaxFpsWarning 5, the sixth warning lowers quality.
            if (_fpsWarning > MaxFpsWarning)
            {
                Debug.Log("CHANGE QUALITY");
                _fpsWarning = 0;
                ChangeQuality();
            }
        }
    }

    private void ChangeQuality()
    {
        if (QualitySettings.GetQualityLevel() > 0)
        {
            Debug.LogError("DECREASE QUALITY LEVEL TO " + QualitySettings.GetQualityLevel());
            QualitySettings.DecreaseLevel(true);
            if (!Camera.main.allowDynamicResolution)
            {
                Camera.main.allowDynamicResolution = true;
            }
        }
        else
        {
            // At level 0 nothing is left to lower, so the component disables itself and Update
            // stops running.
            enabled = false;
        }
    }
}
