/*
 * Shows one subtitle line at a time in the top text, using iTween fades. ShowText stops any
 * running tween, sets the text and fades it in. A positive delay schedules HideSubtitle through
 * Invoke, which fades the line out after a further 0.75 s. Nothing is shown while the on-screen
 * text setting is off.
 */
using System.Collections;
using UnityEngine;

using TMPro;

public class SubtitleManager : MonoBehaviour
{
    // Singleton
    static SubtitleManager _instance;
    public static SubtitleManager Instance { get { return _instance; } }

    // Exposed Variables & References
    [SerializeField] TMP_Text topText, centeredText;

    IEnumerator topTxtcoroutine, centeredTxtcoroutine;

    private void Awake()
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
    }

    

    public void ShowSubtitle(string text, float delay = 0.0f)
    {
        ShowText (topText, text, delay);
    }



    void ShowText (TMP_Text tmpText, string text, float delay = 0)
    {
        if(tmpText != null && SharedDataHandler.Instance.Data.TextOnScreen)
            {
            // Stopping tweens first cancels a fade-out still running from the previous line, so
            // that fade cannot hide the new one.
            iTween.Stop(tmpText.gameObject, true);

            tmpText.color = new Color(1, 1, 1, 0);

            tmpText.text = text;

            iTween.ValueTo(tmpText.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.2f, "easetype", iTween.EaseType.easeInOutSine,
            "onupdateparams", tmpText,
            "onupdate", (System.Action<object>)(x =>
             {
                 tmpText.color = new Color(1, 1, 1, (float)x);
                }
            )));

              
            // For example, ShowSubtitle(text, 3) calls HideSubtitle at 3 s, and its fade starts at
            // 3.75 s and ends at 3.95 s. With no delay the line stays until HideSubtitle is
            // called.
            if (delay > 0)
            {
                CancelInvoke("HideSubtitle");
                Invoke("HideSubtitle", delay);
            }
                
        }
        else if (topText)
        {
            // This branch always clears the top text, whichever component was passed in.
            topText.color = new Color(1, 1, 1, 0);
        }
        
    }

    void UpdateTMPColor (object newValue)
    {
        topText.color = new Color(1, 1, 1, (float)newValue);
        print(newValue);
    }

    /// <summary>
    /// Sets the top line fully opaque, waits delay seconds, then starts the same delayed fade as
    /// HideSubtitle.
    /// </summary>
    IEnumerator HideSubtitleDelayed(TMP_Text tmpText, float delay = 0.0f)
    {
        topText.color = new Color(1, 1, 1, 1);

        yield return new WaitForSeconds(delay);

        HideSubtitle(0.75f);
    }
    
    /// <summary>
    /// Invoke calls only methods without parameters.
    /// </summary>
    void HideSubtitle()
    {
        HideSubtitle(0.75f);
    }

    public void HideSubtitle(float delay = 0.75f)
    {
        CancelInvoke("HideSubtitle");

        if (topText != null)
        {
            // An already hidden line is left alone, but a partly visible one jumps to full opacity
            // because the tween below starts from 1.
            if (topText.alpha == 0)
                return;

            iTween.ValueTo(topText.gameObject, iTween.Hash("from", 1, "to", 0f, "time", 0.2f, "delay", delay,
            "onupdate", (System.Action<object>)(x =>
            {
                topText.color = new Color(1, 1, 1, (float)x);
            })
            ));
        }
    }
}
