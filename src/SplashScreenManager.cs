/*
 * Splash screen that fades in and enlarges the logo with iTween. After the current audio clip, it
 * plays the loading sound and starts an async load of the next scene. The load is held until
 * ready, then libsGameObject is destroyed and the new scene is activated.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashScreenManager : MonoBehaviour
{
    public Image logo;

    [Header("To Next Scene Set Up")]
    public float TimeToNextScene;
    public string NextSceneName;

    [SerializeField]
    private GameObject loadingText;

    public AudioClip loadingAudio;
    public AudioSource currentAS;

    private AsyncOperation asyncLoad;

    public GameObject libsGameObject;

    void Start()
    {
        AddFadeInTweenToLogo();
        AddSizeIncrementToLogo();

        // Both timers depend on the clip assigned at start. With a 3 s clip, the loading sound
        // plays at 4 s and loading begins at 4.5 s.
        Invoke("PresentTheLogo", currentAS.clip.length + 1f);
        Invoke("GoToNextScene", currentAS.clip.length + 1.5f);
        loadingText.GetComponent<TMP_Text>().SetText(Localization.Instance.Get("game_loading"));
    }

    void Update()
    {
    }

    public void GoToNextScene()
    {
        print("GO TO NEXT SCENE");
        loadingText.SetActive(true);
        AccesibilityManager.Instance.AddText("game_loading");
        StartCoroutine(LoadAsyncScene(NextSceneName));
    }

    IEnumerator LoadAsyncScene(string sceneName)
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);
        asyncLoad.allowSceneActivation = false;

        // With activation off, Unity holds progress at 0.9 until activation is allowed, so 0.9
        // marks the load as ready.
        while (asyncLoad.progress < 0.9f)
        {
            Debug.Log(asyncLoad.progress);
            yield return null;
        }

        print("isDone");

        Destroy(libsGameObject);
        asyncLoad.allowSceneActivation = true;
    }

    /// <summary>
    /// Sets only the alpha, keeping the colour white.
    /// </summary>
    public void updateColor(float newValue)
    {
        logo.color = new Color(1f, 1f, 1f, newValue);
    }

    private void AddFadeInTweenToLogo()
    {
        // Fades the alpha from 0 to 1 over three quarters of TimeToNextScene, calling updateColor
        // by name on this object at each step.
        iTween.ValueTo(logo.gameObject, iTween.Hash("time", TimeToNextScene * 0.75f,
            "from", 0f, "to", 1f, "onupdate", "updateColor", "onupdatetarget", this.gameObject));
    }

    private void AddSizeIncrementToLogo()
    {
        iTween.ScaleAdd(logo.gameObject, new Vector3(0.5f, 0.5f, 0f), TimeToNextScene * 0.75f);
    }

    private void PresentTheLogo()
    {
        currentAS.clip = loadingAudio;
        currentAS.Play();
    }
}
