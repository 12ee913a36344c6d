/*
 * Each frame, slides the object along -Z at a speed from the asteroid speed setting and the
 * player's speed.
 */
using UnityEngine;

public class ConstantMovement : MonoBehaviour
{

    [SerializeField]
    public Vector3 speed;

    /// <summary>
    /// While this is zero the object stays still, until setDifficulty sets it.
    /// </summary>
    public float speedMod = 0f;

    void OnEnable()
    {
        
    }
    void Update()
    {
        // For example, asteroidSpeed 2 and player speed 10 give z = -2 * 1 - 0.5 = -2.5.
        speed = new Vector3(0, 0, -GameManager.Instance.difficulty.asteroidSpeed * (GameManager.Instance.player.speed / 10) - 0.5f);
        transform.position += speed * speedMod * Time.deltaTime;
    }

    public void setDifficulty(float difficulty){
        speedMod = difficulty;
    }
}
