/*
 * Editor-created level asset holding the level's rounds, its music and volume, two light colours,
 * a planet prefab and a skybox. Each round is a serializable entry with an obstacle type, a count
 * and a difficulty value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Level Data", menuName = "Level Data")]
public class LevelData : ScriptableObject
{
    [Tooltip("Name specified in localization.json")]
    public string levelName = "Level";
    public List<RoundData> roundsData = new List<RoundData>();
    public AudioClip music;
    public float musicVolume = 0.8f;
    public Color rightLightColor;
    public Color leftLightColor;
    public GameObject planetPrefab;
    public Material skybox;
}

[Serializable]
public class RoundData
{
    public enum ObstacleType
    {
        Asteroid,
        LeftCurve,
        RightCurve,
        Enemy
    }

    public ObstacleType obstacleType;
    public int amount = 1;
    public float difficulty = 0.5f;
}
