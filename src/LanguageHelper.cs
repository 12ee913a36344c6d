/*
 * Maps a Unity SystemLanguage value to a two-letter uppercase code through one switch, and can
 * lowercase the result. Any enum value without its own case keeps the initial "EN". The method is
 * static and has no state.
 */
using UnityEngine;

public class LanguageHelper
{
    /// <summary>
    /// Never returns null: each path returns either a literal from the table or its lowercase form,
    /// for example French gives "FR", or "fr" when toLower is true.
    /// </summary>
    public static string Get2LetterISOCodeFromSystemLanguage(SystemLanguage current, bool toLower = false)
    {
        // This default is the result for every SystemLanguage value the switch does not list, so
        // adding a language means adding a case here.
        string languageCode = "EN";

        // Each case only assigns and breaks. A value that matches no case falls out of the switch
        // with "EN" still set.
        switch (current)
        {
            case SystemLanguage.Afrikaans:
                languageCode = "AF";
                
                break;
            case SystemLanguage.Arabic:
                languageCode = "AR";
                
                break;
            case SystemLanguage.Basque:
                languageCode = "EU";
                
                break;
            // Belarusian yields "BY". Code that looks up resources by this output must use these
            // exact strings.
            case SystemLanguage.Belarusian:
                languageCode = "BY";
                
                break;
            case SystemLanguage.Bulgarian:
                languageCode = "BG";
                
                break;
            case SystemLanguage.Catalan:
                languageCode = "CA";
                
                break;
            case SystemLanguage.Chinese:
                languageCode = "ZH";
                
                break;
            case SystemLanguage.Czech:
                languageCode = "CS";
                
                break;
            case SystemLanguage.Danish:
                languageCode = "DA";
                
                break;
            case SystemLanguage.Dutch:
                languageCode = "NL";
                
                break;
            case SystemLanguage.English:
                languageCode = "EN";
                
                break;
            case SystemLanguage.Estonian:
                languageCode = "ET";
                
                break;
            case SystemLanguage.Faroese:
                languageCode = "FO";
                
                break;
            case SystemLanguage.Finnish:
                languageCode = "FI";
                
                break;
            case SystemLanguage.French:
                languageCode = "FR";
                
                break;
            case SystemLanguage.German:
                languageCode = "DE";
                
                break;
            case SystemLanguage.Greek:
                languageCode = "EL";
                
                break;
            // Hebrew yields "IW", and lookups keyed on this method's result must use that exact
            // key.
            case SystemLanguage.Hebrew:
                languageCode = "IW";
                
                break;
            case SystemLanguage.Icelandic:
                languageCode = "IS";
                
                break;
            // Indonesian yields "IN", which is the string callers will receive.
            case SystemLanguage.Indonesian:
                languageCode = "IN";
                
                break;
            case SystemLanguage.Italian:
                languageCode = "IT";
                
                break;
            case SystemLanguage.Japanese:
                languageCode = "JA";
                
                break;
            case SystemLanguage.Korean:
                languageCode = "KO";
                
                break;
            case SystemLanguage.Latvian:
                languageCode = "LV";
                
                break;
            case SystemLanguage.Lithuanian:
                languageCode = "LT";
                
                break;
            case SystemLanguage.Norwegian:
                languageCode = "NO";
                
                break;
            case SystemLanguage.Polish:
                languageCode = "PL";
                
                break;
            case SystemLanguage.Portuguese:
                languageCode = "PT";
                
                break;
            case SystemLanguage.Romanian:
                languageCode = "RO";
                
                break;
            case SystemLanguage.Russian:
                languageCode = "RU";
                
                break;
            // SerboCroatian has a single entry and yields "SH".
            case SystemLanguage.SerboCroatian:
                languageCode = "SH";
                
                break;
            case SystemLanguage.Slovak:
                languageCode = "SK";
                
                break;
            case SystemLanguage.Slovenian:
                languageCode = "SL";
                
                break;
            case SystemLanguage.Spanish:
                languageCode = "ES";
                
                break;
            case SystemLanguage.Swedish:
                languageCode = "SV";
                
                break;
            case SystemLanguage.Thai:
                languageCode = "TH";
                
                break;
            case SystemLanguage.Turkish:
                languageCode = "TR";
                
                break;
            case SystemLanguage.Ukrainian:
                languageCode = "UK";
                
                break;
            // Unknown is listed explicitly but gives the same "EN" as the fallback.
            case SystemLanguage.Unknown:
                languageCode = "EN";
                
                break;
            case SystemLanguage.Vietnamese:
                languageCode = "VI";
                
                break;

        }

        // The table holds uppercase strings only, so lowercase output exists only through this
        // branch, for example German gives "de".
        if (toLower)
        {
            return languageCode.ToLower();
        }
        else
        {
            return languageCode;
        }
    }
}
