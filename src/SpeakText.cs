/*
 * When Speak is called, sends the inspector-set text to Accesibility and passes force through.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeakText : MonoBehaviour
{
    [SerializeField]
    private string text;

    public void Speak(bool force = false)
    {
        Accesibility.AddText(text, force);
    }
}
