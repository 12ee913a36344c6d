/*
 * Loads one JSON table of localized strings from Resources at startup and looks up text by ID. It
 * tries the current language, then the fallback language, and if both fail it returns the ID
 * itself.
 */
using UnityEngine;

using SimpleJSON;

public class Localization : MonoBehaviour
{
    // Singleton
    static Localization _instance;
    public static Localization Instance { get { return _instance; } }

    public SystemLanguage language;
    public SystemLanguage fallbackLanguage = SystemLanguage.Italian;

    JSONObject jsonData;

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
            // The language is forced to Italian here, so any value set in the Inspector is
            // overwritten.
            language = SystemLanguage.Italian;
            DontDestroyOnLoad(this.gameObject);
        }


        string readText = Resources.Load<TextAsset>("Localization/localization").text;
        jsonData = JSON.Parse(readText).AsObject;
    }


    public string Get (string localizationID) {
        // The table is keyed first by ID, then by the two-letter ISO code from LanguageHelper, and
        // each language entry holds a "text" value.
        JSONNode node = jsonData[localizationID][LanguageHelper.Get2LetterISOCodeFromSystemLanguage(language, true)]["text"];

        node = string.IsNullOrEmpty(node) ? jsonData[localizationID][LanguageHelper.Get2LetterISOCodeFromSystemLanguage(fallbackLanguage, true)]["text"] : node;

        if (node)
            return node;
        else
            return localizationID;
         
    }


}
