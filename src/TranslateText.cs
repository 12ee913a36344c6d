/*
 * At Start, replaces a TextMeshPro label's text with its localized string, using the text set in
 * the editor as the key. It also picks a standard or dyslexic font for its TextMeshPro and legacy
 * Text components. It keeps listening to the dyslexic-mode toggle to swap fonts later. The
 * inspector flags can turn off the translation and the first font change.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TranslateText : MonoBehaviour
{
    [SerializeField]
    private bool translate = true;

    [SerializeField]
    private bool changeFont = true;

    private TMP_Text tmpText;
    private Text legacyText;
    private string textString;

    protected SFXManager SFX { get { return SFXManager.Instance; } }
    protected AccesibilityManager ACM { get { return AccesibilityManager.Instance; } }
    protected SharedDataHandler SDH { get { return SharedDataHandler.Instance; } }
    protected LevelChanger LVLC { get { return LevelChanger.Instance; } }
    protected SubtitleManager SUBM { get { return SubtitleManager.Instance; } }
    protected SpeakManager SPKM { get { return SpeakManager.Instance; } }
    protected GameManager GM { get { return GameManager.Instance; } }
    protected Localization LOC { get { return Localization.Instance; } }

    void Start()
    {
        tmpText = gameObject.GetComponentInChildren<TMP_Text>();
        legacyText = gameObject.GetComponent<Text>();
        // tmpText may come from a child object, and its current text is saved as the localization
        // key.
        if (tmpText != null)
        {
            textString = tmpText.text;
        }

        // Only a TextMeshPro text gives the key and takes the translation.
        if (translate && tmpText != null)
        {
            Translate();
        }

        if (changeFont)
        {
           ChangeFont();
        }

        // The listener is added even when changeFont is off, so later toggles still switch fonts.
        ACM.dyslexicModeToggleEvent.AddListener(ChangeFont);
    }

    void Translate()
    {
        string translation = LOC.Get(textString);
        // GetComponentInChildren checks this object first, so both branches reach the component
        // cached as tmpText.
        if(gameObject.GetComponent<TMP_Text>())
        {
            gameObject.GetComponent<TMP_Text>().text = translation;
        }else
        {
            gameObject.GetComponentInChildren<TMP_Text>().text = translation;
        }
        // After this, textString holds the translated text rather than the key.
        textString = translation;
    }
    
    /// <summary>
    /// TextMeshPro font assets go to tmpText and legacy fonts go to Text, and each is set only if
    /// that component was found.
    /// </summary>
    void ChangeFont()
    {
        if (ACM.dyslexicMode)
        {
            if (tmpText != null)
            {
                tmpText.font = ACM.dyslexicFontAsset;
            }

            if (legacyText != null)
            {
                legacyText.font = ACM.dysFontAsset;
            }
        }
        else
        {
            if (tmpText != null)
            {
                tmpText.font = ACM.standardFontAsset;
            }

            if (legacyText != null)
            {
                legacyText.font = ACM.stdFontAsset;
            }
        }
    }
}
