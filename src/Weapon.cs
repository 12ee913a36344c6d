/*
 * Spawns a bullet prefab at the muzzle with a slightly varied shot pitch. It then blocks further
 * shots until RestartCooldown runs through Invoke 0.3 seconds later.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private AudioClip weaponSound;

    [SerializeField]
    private GameObject bulletPrefab;
    [SerializeField]
    private Transform muzzlePosition;

    private bool canShoot = true;
    private float weaponCooldown = 0.3f;

    private void Start()
    {
        
    }

    public void Fire()
    {
        // A call during the cooldown returns without queuing a shot.
        if (!canShoot) { return; }

        canShoot = false;

        audioSource.pitch = Random.Range(0.95f, 1.05f);
        audioSource.PlayOneShot(weaponSound, 0.3f);
        // Scheduling this before spawning the bullet ties the cooldown to the moment the shot was
        // accepted.
        Invoke("RestartCooldown", weaponCooldown);


        GameObject b = Instantiate(bulletPrefab);
        
        b.transform.position = muzzlePosition.position;
        b.transform.rotation = muzzlePosition.rotation;
    }

    void RestartCooldown()
    {
        canShoot = true;
    }
}
