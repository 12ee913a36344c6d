/*
 * Named speed multipliers; SharedData.speed starts at MEDIUM, which is 1.0.
 */
using UnityEngine;

public class Speed
{
    public static float REALLYSLOW = 0.5f;
    public static float SLOW = 0.7f;
    public static float MEDIUM = 1.0f;
    public static float FAST = 1.3f;
    public static float LIGHTSPEED = 1.6f;
}
