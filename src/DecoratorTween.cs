/*
 * Moves its object by a relative offset with iTween, using inspector values, and the movement
 * keeps running while the time scale is zero.
 */
using UnityEngine;

public class DecoratorTween : MonoBehaviour
{
    public Vector3 amount;
    public float time;
    public iTween.EaseType EaseType;
    public iTween.LoopType looptype;

    private void Start()
    {
        // OnEnable runs before Start on first activation, so this Stop cancels the tween OnEnable
        // has just begun and leaves only one running.
        iTween.Stop(this.gameObject);
        iTween.MoveAdd(this.gameObject, iTween.Hash("amount", amount, "time", time, "easetype", EaseType, "looptype", looptype, "ignoretimescale", true));
    }

    private void OnEnable()
    {
        // Stopping first keeps a re-enable from adding a second offset on top of a tween that is
        // still running.
        iTween.Stop(this.gameObject);
        iTween.MoveAdd(this.gameObject, iTween.Hash("amount", amount, "time", time, "easetype", EaseType, "looptype", looptype, "ignoretimescale", true));
    }
}
