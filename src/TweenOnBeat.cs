/*
 * Scales its object by a relative amount with iTween in a ping-pong loop, so it grows and shrinks
 * over time seconds each way.
 */
using UnityEngine;

public class TweenOnBeat : MonoBehaviour
{
    public Vector3 amount;
    public float time;
    public iTween.EaseType easetype;

    void Start()
    {
        iTween.ScaleAdd(this.gameObject, iTween.Hash("amount", amount, "time", time,
           "looptype", iTween.LoopType.pingPong, "easetype", easetype));
    }
}
