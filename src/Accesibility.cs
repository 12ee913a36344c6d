/*
 * Static shortcuts that forward text to the AccesibilityManager singleton's speech queue and check
 * whether a string is already waiting in it.
 */
using System.Linq;
using UnityEngine;

public static class Accesibility
{
    public static void AddText(string txt, bool force = false, bool clearQueue = false, float delay = 0f, bool isTopText = true)
    {
        AccesibilityManager.Instance.AddText(txt, force, clearQueue, delay, isTopText);
    }

    internal static bool InQueue(string v)
    {
        return (from ti in AccesibilityManager.Instance.textQueue select ti.text).Contains(v);
    }
}
