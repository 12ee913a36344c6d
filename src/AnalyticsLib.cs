/*
 * Sends two custom Unity Analytics events. The game-start event carries the three accessibility
 * flags read from AccesibilityManager at call time. The game-end event carries elapsed time and
 * two counters taken from the shared static AnalyticValues dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsLib : MonoBehaviour
{
    /// <summary>
    /// Public and static, so any script can store counters here by key; only the game-end event
    /// reads them.
    /// </summary>
    public static Dictionary<string, System.Object> AnalyticValues = new Dictionary<string, object>();

    public static void TriggerGameStartEvent()
    {
        Analytics.CustomEvent("GameStart", GetGameTypeDictionary());        
    }

    public static void TriggerGameEndEvent()
    {
        Analytics.CustomEvent("GameEnd", GetGameStatsDictionary());
    }

    private static Dictionary<string, System.Object> GetGameTypeDictionary()
    {
        var dict = new Dictionary<string, System.Object>();

        dict.Add("BlindMode", AccesibilityManager.Instance.blindMode);
        dict.Add("DeafMode", AccesibilityManager.Instance.deafMode);
        dict.Add("Dyslexic", AccesibilityManager.Instance.dyslexicMode);
        
        return dict;
    }

    private static Dictionary<string, System.Object> GetGameStatsDictionary()
    {
        var dict = new Dictionary<string, System.Object>();

        // Time.timeSinceLevelLoad counts from the last scene load, not from the moment
        // TriggerGameStartEvent fired.
        dict.Add("SecondsFromGameStart", Time.timeSinceLevelLoad);

        // A key that was never stored reports -1, which keeps "not recorded" apart from a real
        // count of 0.
        dict.Add("NumberEnemiesDefeated", AnalyticValues.ContainsKey("NumberEnemiesDefeated") ? AnalyticValues["NumberEnemiesDefeated"] : -1);
        dict.Add("NumberOfAsteroidsAvoided", AnalyticValues.ContainsKey("NumberOfAsteroidsAvoided") ? AnalyticValues["NumberOfAsteroidsAvoided"] : -1);
       
        return dict;
    }

}
