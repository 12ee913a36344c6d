/*
 * Editor-created asset that groups an ordered array of levels under a display name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New League Data", menuName = "LeagueData")]
public class LeagueData : ScriptableObject
{
    public string displayName;
    public LevelData[] levels;
}
