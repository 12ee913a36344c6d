/*
 * Editor-created asset describing one selectable spaceship: its prefab, its name, which the
 * selection menu uses as item text, and its speed and rotation values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Spaceship Data", menuName = "Spaceship Data")]
public class SpaceshipData : ScriptableObject
{
    public GameObject spaceshipPrefab;
    public string spaceshipName = "Spaceship";

    public float maxSpeed = 5f;
    public float acceleration = 1f;

    public float movementSpeed = 4f;
    public float rotationTime = 0.2f;
}
