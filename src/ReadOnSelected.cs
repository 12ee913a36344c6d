/*
 * When its UI element is selected while blind mode is on, speaks the label text after a short
 * delay. The label is taken from a child TextMeshPro at Start. The properties give short access to
 * shared singleton managers.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class ReadOnSelected : MonoBehaviour, ISelectHandler
{
    private string buttonText;

    protected SFXManager SFX { get { return SFXManager.Instance; } }
    protected AccesibilityManager ACM { get { return AccesibilityManager.Instance; } }
    protected SharedDataHandler SDH { get { return SharedDataHandler.Instance; } }
    protected LevelChanger LVLC { get { return LevelChanger.Instance; } }
    protected SubtitleManager SUBM { get { return SubtitleManager.Instance; } }
    protected SpeakManager SPKM { get { return SpeakManager.Instance; } }
    protected GameManager GM { get { return GameManager.Instance; } }
    protected Localization LOC { get { return Localization.Instance; } }

    public void OnSelect(BaseEventData eventData)
    {
        if(ACM.blindMode)
        {
            // Invoke finds the method by its string name, so SpeakText must keep that name.
            Invoke("SpeakText", 0.05f);
        }
    }

    void Start()
    {
        // The label is read once here, so any text change made after this point is not spoken.
        buttonText = gameObject.GetComponentInChildren<TMP_Text>().text;
    }

    void SpeakText()
    {
        Accesibility.AddText(buttonText, true, true);
    }
}
