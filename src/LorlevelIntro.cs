using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LorlevelIntro : MonoBehaviour
{
    public float seconds;
    public string sceneToLoad;
    private AsyncOperation asyncLoad;

    void Awake()
    {
        StartCoroutine(CloseScene());
    }

    /// <summary>
    /// Loading starts as soon as the object wakes. Activation is off, so the scene is switched in
    /// only after the wait. Unity also holds back completed until then.
    /// </summary>
    IEnumerator CloseScene()
    {
        asyncLoad = SceneManager.LoadSceneAsync(sceneToLoad);
        asyncLoad.allowSceneActivation = false;
        asyncLoad.completed += AsyncLoad_completed;
        yield return new WaitForSeconds(seconds);
        asyncLoad.allowSceneActivation = true;
    }

    private void AsyncLoad_completed(AsyncOperation obj)
    {
    }
}
