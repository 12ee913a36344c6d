/*
 * Moves a projectile forward from its spawn facing and destroys it 0.27 s after Start. Each frame
 * is split into sub-steps, and each one is checked with a raycast. On the first hit it spawns
 * optional particles facing the surface normal, sends "Explode" to the hit object and ends its own
 * life.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField] private float muzzleVelocity = 100;
    private int stepsPerFrame = 4;
    private float stepSize;
    private Vector3 bulletVelocity;
    [SerializeField] GameObject hitParticles;
    [SerializeField] LayerMask ignoreLayer;

    // Start is called before the first frame update
    void Start()
    {
        // At the default 100 units/s over 0.27 s the bullet covers about 27 units.
        bulletVelocity = transform.forward * muzzleVelocity;

        Invoke("DestroyGO", 0.27f);
    }

    void DestroyGO()
    {
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 currentPosition = transform.position;
        // With 4 steps, step takes 0, 0.25, 0.5 and 0.75, so each frame runs four passes.
        stepSize = 1f / stepsPerFrame;

        for (float step = 0; step < 1; step += stepSize)
        {
            // Adds world +Z acceleration of one unit per second squared, spread over the
            // sub-steps.
            bulletVelocity += Vector3.forward * stepSize * Time.deltaTime;
            Vector3 newPosition = currentPosition + bulletVelocity * stepSize * Time.deltaTime;

            RaycastHit hitInfo;
            // The ~ inverts the mask, so every layer except ignoreLayer is tested.
            if (Physics.Raycast(currentPosition, newPosition - currentPosition, out hitInfo, (newPosition - currentPosition).magnitude, ~ignoreLayer))
            {
                Debug.Log("Hit");
                if (hitParticles)
                {
                    GameObject particlesInstance;
                    particlesInstance = Instantiate(hitParticles);
                    particlesInstance.transform.position = hitInfo.point;
                    particlesInstance.transform.rotation = Quaternion.LookRotation(hitInfo.normal);
                }
                hitInfo.transform.gameObject.SendMessage("Explode");


                // The bullet stops at its first hit; Destroy takes effect only at frame end.
                DestroyGO();
                break;
            }

            currentPosition = newPosition;
        }

        // The position is written back once, after the loop.
        transform.position = currentPosition;
    }
}
