/*
 * At Start, builds each entry's sentence from localized strings and fills %placeholders%. It then
 * starts one coroutine per entry that sends the text to Accesibility.AddText after that entry's
 * wait. Every coroutine starts at Start, so each wait counts from Start and the waits do not add
 * up.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections;

[Serializable]
public class SpeakInfo
{
	public string[] localizationID;
	public float wait;
}

public class DelayedSpeakVoices : MonoBehaviour
{
	public SpeakInfo[] speakArray;

	protected SpeakManager SPKM
    {
        get { return SpeakManager.Instance; }
    }

    protected SharedDataHandler SDH
    {
        get { return SharedDataHandler.Instance; }
    }


	private void Start()
	{
		foreach (SpeakInfo speakInfo in speakArray)
		{

			string sentence = "";
			foreach(string localizationID in speakInfo.localizationID){

				string toAdd = Localization.Instance.Get(localizationID);
				if (toAdd.Contains("%"))
				{
					// Matches tokens such as "%LeagueName%", including an empty "%%".
					MatchCollection matches = Regex.Matches(toAdd, "%\\w*%");
					for (int i=0;i<matches.Count;i++)
					{
						// Replace swaps every occurrence of the token, so repeated tokens are
						// handled by the first match.
						toAdd = toAdd.Replace(matches[i].Value, getVariableId(matches[i].Value));
					}

				}


				// Pieces are joined with no separator, so any spacing must come from the localized
				// strings.
				sentence += toAdd;
			}
			

			Debug.LogWarning(sentence);
			StartCoroutine(DelayedSpeak(speakInfo.wait, sentence));
		}

	}

	private string getVariableId(string varString)
	{
		varString = varString.Replace("%", "");
		// Only LeagueName is resolved, and only when a league is set and its name non-empty. Any
		// other placeholder is spoken as the bare word without percent signs.
		if (varString == "LeagueName" && SDH.Data.league && SDH.Data.league.displayName != "")
		{
			return SDH.Data.league.displayName;
		}
		return varString;
	}

	private IEnumerator DelayedSpeak(float wait, string speech)
	{
		yield return new WaitForSeconds(wait);
		Accesibility.AddText(speech, false, false, 0f, true);
	}
}
