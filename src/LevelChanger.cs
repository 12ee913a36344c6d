/*
 * Runs scene changes as one persistent singleton. LoadScene saves the game, starts an asynchronous
 * load that is held back from activating, and fades the screen to black with iTween while the
 * mixer moves to the faded snapshot. It then lets the scene activate and fades back in with the
 * game snapshot. The isBusy flag makes LoadScene ignore new requests until the fade-out has
 * finished, and RestartScene reloads the active scene through the same path.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

/// <summary>
/// Level Changer
/// </summary>
public class LevelChanger : MonoBehaviour
{
    // Singleton
    static LevelChanger _instance;
    public static LevelChanger Instance { get { return _instance; } }

    // Exposed Variables & References
    [SerializeField] private Image fadeImage;
    [SerializeField] private float fadeDuration = 0.5f;

    string sceneToLoad; bool isBusy = false;

    public AudioMixerSnapshot gameSnapshot, fadedOutSnapshot, menuSnapshot; // Audio Snapshots

    protected SFXManager SFX { get { return SFXManager.Instance; } }
    protected AccesibilityManager ACM { get { return AccesibilityManager.Instance; } }
    protected SharedDataHandler SDH { get { return SharedDataHandler.Instance; } }
    protected LevelChanger LVLC { get { return LevelChanger.Instance; } }
    protected SubtitleManager SUBM { get { return SubtitleManager.Instance; } }
    protected SpeakManager SPKM { get { return SpeakManager.Instance; } }
    protected GameManager GM { get { return GameManager.Instance; } }
    protected Localization LOC { get { return Localization.Instance; } }

    private void Awake()
    {
        // A second copy destroys its whole GameObject, so only the first instance survives scene
        // loads and keeps running its coroutines and tweens.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    #region Change Scenes

    public void LoadScene(string scene = "") // lumped together restart current and starting level transition
    {
        // Time scale is reset before the busy check, so even a rejected call unpauses the game.
        Time.timeScale = 1; // make sure time runs
        if (isBusy) return; // don't run if busy, Changing Scene

        isBusy = true;

        ACM.ClearAll();
        // autosave after finished or game over
        SDH.SaveGame();

        StartCoroutine(LoadAsyncScene(scene));
    }

    public void RestartScene()
    {
        // reload current scene
        LoadScene( // start level restart transition
            SceneManager.GetActiveScene().name);
    }

    AsyncOperation asyncLoad;
    /// <summary>
    /// With activation off, Unity holds progress at 0.9. The first loop waits for loading to reach
    /// that point, and the second waits until AllowChangeScene lets the scene activate.
    /// </summary>
    IEnumerator LoadAsyncScene(string sceneName)
    {
        asyncLoad = SceneManager.LoadSceneAsync(sceneName);
        asyncLoad.allowSceneActivation = false;

        while (asyncLoad.progress < 0.9f)
            yield return null;

        FadeOut();

        while (!asyncLoad.isDone)
            yield return null;

        ChangeScene();
    }

    /// <summary>
    /// iTween calls AllowChangeScene by name when the fade ends, so renaming that method would
    /// leave the load stuck at 0.9.
    /// </summary>
    void FadeOut()
    {
        // iTween callback
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", fadeDuration, "easetype", iTween.EaseType.easeInOutSine,
        "oncomplete", "AllowChangeScene",
        "onupdate", (System.Action<object>)(x =>
        {
            fadeImage.color = new Color(0, 0, 0, (float)x);
        })
        ));
        fadedOutSnapshot.TransitionTo(fadeDuration);
    }


    void AllowChangeScene()
    {
        // Clearing the flag here, before activation, lets a new LoadScene start as soon as the
        // screen is fully black.
        isBusy = false;
        asyncLoad.allowSceneActivation = true;
    }

    void ChangeScene()
    {
        // Alpha is forced to full black so the fade-in tween starts from the value it expects.
        fadeImage.color = new Color(0, 0, 0, 1);
        // fade in from black
        FadeIn();
    }

    void FadeIn()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", fadeDuration, "easetype", iTween.EaseType.easeInOutSine,
        "onupdate", (System.Action<object>)(x =>
        {
            fadeImage.color = new Color(0, 0, 0, (float)x);
        })
        ));

        // The flag is cleared when the fade-in starts, not when it ends, so a new load may begin
        // while the screen is still fading back.
        isBusy = false;
        gameSnapshot.TransitionTo(fadeDuration);
    }

    public void OnFadeOutCompleted()
    {
       
    }


    #endregion

    #region Player Interaction

    public void QuitGame()
    {
        Application.Quit();
    }

    #endregion
}
