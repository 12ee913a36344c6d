// Replacement for iTween: each tween is a component on the tweened object, run in its Update on
// scaled time (or unscaled with "ignoretimescale"), with onupdate/oncomplete callbacks.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInCubic, easeInSine, easeInOutSine, easeOutBack, easeOutExpo }

    public enum LoopType { none, loop, pingPong }

    string kind, tweenName;
    Hashtable args;
    float time, delay, elapsed, value;
    EaseType easeType;
    LoopType loopType;
    bool ignoreTimeScale, begun, reverse, stopped;
    Vector3 from, to;

    /// <summary>
    /// This stub silently drops an odd trailing argument, whereas iTween logs an error and returns
    /// null for an odd count.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "moveTo", args);

    public static void MoveBy(GameObject target, Hashtable args) => Launch(target, "moveBy", args);

    /// <summary>
    /// Here MoveAdd runs the same tween as MoveBy, an offset added in world space; iTween's move
    /// methods default to the object's own local space.
    /// </summary>
    public static void MoveAdd(GameObject target, Hashtable args) => Launch(target, "moveBy", args);

    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, "rotateTo", args);

    public static void ScaleAdd(GameObject target, Hashtable args) => Launch(target, "scaleAdd", args);

    public static void ScaleAdd(GameObject target, Vector3 amount, float time) => ScaleAdd(target, Hash("amount", amount, "time", time));

    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, "value", args);

    /// <summary>Nothing is drawn: a timer with callbacks.</summary>
    public static void ColorTo(GameObject target, Hashtable args) => Launch(target, "color", args);

    public static void ShakePosition(GameObject target, Vector3 amount, float time) => Launch(target, "shake", Hash("amount", amount, "time", time));

    public static void PunchPosition(GameObject target, Hashtable args) => Launch(target, "punch", args);

    public static void Stop(GameObject target) => Stop(target, false);

    public static void Stop(GameObject target, bool includechildren)
    {
        foreach (iTween tween in includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>())
            tween.Dispose();
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween tween in target.GetComponents<iTween>().Where(t => t.tweenName == name))
            tween.Dispose();
    }

    static void Launch(GameObject target, string kind, Hashtable args)
    {
        // A new move, rotation or scale replaces the running one of the same kind.
        foreach (iTween running in target.GetComponents<iTween>().Where(t => t.kind == kind && kind != "value" && kind != "color"))
            running.Dispose();
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.tweenName = args["name"] as string;
        tween.time = Number(args, "time", 1);
        tween.delay = Number(args, "delay", 0);
        tween.easeType = args["easetype"] is EaseType ease ? ease : EaseType.easeOutExpo;
        tween.loopType = args["looptype"] is LoopType loop ? loop : LoopType.none;
        tween.ignoreTimeScale = args["ignoretimescale"] is bool ignore && ignore;
    }

    static float Number(Hashtable args, string key, float fallback) => args[key] == null ? fallback : Convert.ToSingle(args[key]);

    Vector3 Axes(Vector3 start, bool relative)
    {
        Vector3 end = args["position"] is Vector3 p ? p : args["rotation"] is Vector3 r ? r : args["amount"] is Vector3 a ? a : relative ? Vector3.zero : start;
        end = new Vector3(Number(args, "x", end.x), Number(args, "y", end.y), Number(args, "z", end.z));
        return relative ? start + end : end;
    }

    void Begin()
    {
        switch (kind)
        {
            case "moveTo":
                from = transform.position;
                to = Axes(from, false);
                if (args.ContainsKey("speed") && !args.ContainsKey("time"))
                    time = Vector3.Distance(from, to) / Number(args, "speed", 1);
                break;
            case "moveBy":
                from = transform.position;
                to = Axes(from, true);
                break;
            case "rotateTo":
                from = transform.eulerAngles;
                to = Axes(from, false);
                // Each angle takes the shorter way round.
                from = new Vector3(Near(from.x, to.x), Near(from.y, to.y), Near(from.z, to.z));
                break;
            case "scaleAdd":
                from = transform.localScale;
                to = Axes(from, true);
                break;
            case "shake":
            case "punch":
                from = transform.position;
                to = Axes(Vector3.zero, true);
                break;
            case "value":
                // Only numeric from and to values are read here; iTween's ValueTo also
                // interpolates vectors, colours and rects.
                from.x = Number(args, "from", 0);
                to.x = Number(args, "to", 0);
                break;
        }
    }

    static float Near(float angle, float target) => target + ((angle - target) % 360 + 540) % 360 - 180;

    void Update()
    {
        if (stopped)
            return;
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!begun)
        {
            delay -= dt;
            if (delay > 0)
                return;
            begun = true;
            Begin();
        }
        elapsed += dt;
        float t = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
        Apply(reverse ? 1 - t : t);
        Callback("onupdate");
        if (t < 1 || stopped)
            return;
        Callback("oncomplete");
        if (loopType == LoopType.none)
            Dispose();
        else
        {
            elapsed = 0;
            reverse = loopType == LoopType.pingPong && !reverse;
        }
    }

    void Apply(float t)
    {
        float e = Ease(easeType, t);
        switch (kind)
        {
            case "moveTo":
            case "moveBy":
                transform.position = Vector3.Lerp(from, to, e);
                break;
            case "rotateTo":
                transform.eulerAngles = Vector3.Lerp(from, to, e);
                break;
            case "scaleAdd":
                transform.localScale = Vector3.Lerp(from, to, e);
                break;
            case "value":
                value = from.x + (to.x - from.x) * e;
                break;
            case "shake":
                // Ends where it began.
                transform.position = t >= 1 ? from : from + new Vector3(UnityEngine.Random.Range(-to.x, to.x), UnityEngine.Random.Range(-to.y, to.y), UnityEngine.Random.Range(-to.z, to.z)) * (1 - t);
                break;
            case "punch":
                transform.position = from + to * (Mathf.Sin(t * Mathf.PI * 3) * (1 - t));
                break;
        }
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return 1 - (1 - t) * (1 - t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeInSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
            case EaseType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
            case EaseType.easeOutBack: return 1 + 2.70158f * Mathf.Pow(t - 1, 3) + 1.70158f * Mathf.Pow(t - 1, 2);
            // This stub snaps to exactly 1 at the end, where iTween's easeOutExpo stops at 1 minus
            // 2 to the power of -10.
            case EaseType.easeOutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
            default: return t;
        }
    }

    /// <summary>
    /// A method name is sent to the "...target" object (default this one) with "...params", or
    /// the current value of a ValueTo; an Action&lt;object&gt; gets the same argument.
    /// </summary>
    void Callback(string name)
    {
        object callback = args[name];
        if (callback == null)
            return;
        object argument = kind == "value" && (name == "onupdate" || args[name + "params"] == null) ? value : args[name + "params"];
        if (callback is Action<object> action)
        {
            try
            {
                action(argument);
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }
        else if (callback is string method)
            (args[name + "target"] as GameObject ?? gameObject).SendMessage(method, argument, SendMessageOptions.DontRequireReceiver);
    }

    void Dispose()
    {
        stopped = true;
        Destroy(this);
    }
}
