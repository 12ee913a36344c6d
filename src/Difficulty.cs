/*
 * Editor-created asset holding the tuning numbers for one difficulty: round delay, speeds, an
 * enemy time multiplier, phase spacing, a curve slowdown, and the hit, enemy and time limits per
 * phase.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Difficulty", menuName = "Difficulty")]
public class Difficulty : ScriptableObject
{
    public float roundDelay = 2.5f;
    public float turnReturningSpeed = 1.5f;
    public float asteroidSpeed = 5;
    public float enemyTimeMultiplier = 1f;
    public float distanceBetweenPhase = 25;
    public float SlowDownByCurve = 10;

    public float AsteroidToHitToLose = 2;
    public float EnemyToLose = 1;
    public float WallToHitToLose = 5;
    public float MaxTimePerPhase = 23;
}
