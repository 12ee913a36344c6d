/*
 * Controls the player ship. Start spawns the chosen spaceship model under graphicsTransform and
 * copies its stats, and Update turns keyboard input into speed changes while the engine sound and
 * camera follow that speed. FixedUpdate casts a forward ray each physics tick. A hit on an
 * obstacle plays an alarm that grows louder as the obstacle gets closer. A hit on an enemy starts
 * the LockEnemy coroutine, which ends by allowing one shot and, if the player does not fire within
 * one second, tells the enemy to attack. The flags isLocking, canShoot and alarmOn, together with
 * the single audioSource, are shared by the alarm, the lock and the cancel path, so any of them
 * can stop the others' sounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    public Transform graphicsTransform;
    /// <summary>
    /// Length of the forward ray. The same range serves both the obstacle alarm and enemy locking.
    /// </summary>
    private float maxDistanceDetection = 20f;

    private AudioSource audioSource;

    [SerializeField, Header("Audio")]
    private AudioClip lockingSound;
    [SerializeField]
    private AudioClip lockingLoopSound;
    [SerializeField]
    private AudioClip cancelLockingSound;
    [SerializeField]
    private AudioClip hitSound;
    [SerializeField]
    private AudioClip alarmSound;

    [SerializeField]
    private AudioSource weaponAudioSource;
    [SerializeField]
    private AudioSource engineAudioSource;

    /// <summary>
    /// Keeps the alarm clip from being restarted on every physics tick while an obstacle stays in
    /// the ray.
    /// </summary>
    private bool alarmOn = false;
    /// <summary>
    /// True while the LockEnemy coroutine is running; canShoot becomes true only when that
    /// coroutine finishes.
    /// </summary>
    private bool isLocking = false;



    /// <summary>
    /// These accessors read each manager's static Instance on every access, so they reflect
    /// whatever instance exists at call time.
    /// </summary>
    protected SFXManager SFX
    {
        get
        {
            return SFXManager.Instance;
        }
    }
    protected AccesibilityManager ACM
    {
        get
        {
            return AccesibilityManager.Instance;
        }
    }
    protected SharedDataHandler SDH
    {
        get
        {
            return SharedDataHandler.Instance;
        }
    }
    protected LevelChanger LVLC
    {
        get
        {
            return LevelChanger.Instance;
        }
    }
    protected SubtitleManager SUBM
    {
        get
        {
            return SubtitleManager.Instance;
        }
    }
    protected SpeakManager SPKM
    {
        get
        {
            return SpeakManager.Instance;
        }
    }
    protected GameManager GM
    {
        get
        {
            return GameManager.Instance;
        }
    }
    protected Localization LOC
    {
        get
        {
            return Localization.Instance;
        }
    }

    private PlayerMovement playerMovement;
    public float maxSpeed;
    public float acceleration;
    /// <summary>
    /// Current forward speed. It is changed only by SpeedUp and Slowdown in this class and is read
    /// by the camera, the engine audio, and other scripts through GM.player.
    /// </summary>
    public float speed;
    public float movementSpeed;
    public float rotationTime;

    private float initialFOV;
    private float targetFOV;
    private float initialZ;

    Camera camera;

    private void Start()
    {
        camera = GM.camera;
        InitializeSpaceship();
        audioSource = GetComponent<AudioSource>();
        playerMovement = GetComponent<PlayerMovement>();
        initialFOV = Camera.main.fieldOfView;
        initialZ = Camera.main.transform.position.z;
        

        // This must run after InitializeSpaceship: it expects the first child of graphicsTransform
        // to contain an "Engine Particles" object.
        engineParticles = graphicsTransform.GetChild(0).Find("Engine Particles").GetComponentsInChildren<ParticleSystem>();
    }

    [Header("Statistics")] private float minSpeed = 1f; // players cannot go slower than this from using weapons or collisions

    private float weaponCooldown = 0.3f;
    private bool canShoot = false;

    private void InitializeSpaceship() 
    {
        // The prefab becomes a child of graphicsTransform, which is how the engine particles
        // lookup in Start finds it.
        Instantiate(SDH.Data.selectedSpaceship.spaceshipPrefab, graphicsTransform);

        maxSpeed = SDH.Data.selectedSpaceship.maxSpeed;
        acceleration = SDH.Data.selectedSpaceship.acceleration;
        movementSpeed = SDH.Data.selectedSpaceship.movementSpeed;
        rotationTime = SDH.Data.selectedSpaceship.rotationTime;
    }

    [SerializeField, Header("Weapon")] private AudioClip weaponSound;
    [SerializeField] private GameObject bulletPrefab;
    [SerializeField] private Transform muzzlePosition;

    [Header("Particles")]
    [SerializeField]
    private ParticleSystem sparksParticles; // particles reproduced when the player collides with the walls

    private ParticleSystem[] engineParticles;

    private void Update()
    {
        // During the countdown, fire or up input only asks GameManager to accelerate; it never
        // shoots or changes speed here.
        if (GM.gameState == GameManager.GameState.Countdown)
        {
            if (Input.GetButtonDown("Fire1") || Input.GetAxisRaw("Vertical") > 0)
            {
                GM.Accelerate();
            }
        }
        else if (GM.gameState == GameManager.GameState.Playing)
        {
            if (Input.GetButtonDown("Fire1"))
            {
                Shoot();
            }


            if (Input.GetAxisRaw("Vertical") > 0)
            {
                // Runs every frame the axis is held. With acceleration 6, speed grows by 6/3 = 2
                // units per second, up to maxSpeed.
                SpeedUp(1);
            }

            if (Input.GetAxisRaw("Vertical") < 0)
            {
                // 2% a frame at the 60 fps target, whatever the frame rate.
                Slowdown(120 * Time.deltaTime);
            }
        }

        // Volume follows speed and is capped early: speed 0.5 gives 0.3, and any speed of 0.7 or
        // more gives 0.42. Pitch is speed × 0.3 with a floor of 0.15, so speed 10 gives 3.
        engineAudioSource.volume = Mathf.Clamp(speed * 0.6f, 0.14f, 0.42f);
        engineAudioSource.pitch = Mathf.Clamp(speed * 0.3f, 0.15f, 80f);

        // The field of view widens by 0.6 degrees per unit of speed, capped at 25. The next line
        // closes 3 × deltaTime of the remaining gap each frame, which is about 5% at 60 fps.
        targetFOV = initialFOV + Mathf.Clamp(speed * 0.6f, 0, 25);
        camera.fieldOfView += (targetFOV - camera.fieldOfView) * (Time.deltaTime * 3);

        // The camera pulls back by speed × 0.05 on z, reaching the 0.5 cap at speed 10.
        // MoveTowards limits the move to 0.005 units per frame.
        Vector3 targetPosition = new Vector3(camera.transform.position.x, camera.transform.position.y, initialZ - Mathf.Clamp(speed * .05f, 0, .5f));
        camera.transform.position = Vector3.MoveTowards(camera.transform.position, targetPosition, 0.005f);

    }

    /// <summary>
    /// Fire input during a lock cancels the lock and, because CancelLocking clears canShoot, fires
    /// nothing. A bullet is fired only once the lock has completed, and firing clears canShoot, so
    /// each lock allows one shot.
    /// </summary>
    public void Shoot()
    {
        if (isLocking)
        {
            CancelLocking();
        }

        if (canShoot)
        {
            canShoot = false;

            // Ends the coroutine's one-second wait, so the enemy is not sent AttackAndGo after
            // being shot at.
            StopCoroutine("LockEnemy");

            weaponAudioSource.pitch = Random.Range(0.95f, 1.05f);
            weaponAudioSource.PlayOneShot(weaponSound, 0.3f);

            isLocking = false;


            GameObject b = Instantiate(bulletPrefab);
            b.transform.position = muzzlePosition.position;
            b.transform.rotation = muzzlePosition.rotation;
        }
    }

    /// <summary>
    /// Called only at the end of LockEnemy. It is the point where firing becomes possible.
    /// </summary>
    void EnableCanShootWeapon()
    {
        isLocking = false;
        canShoot = true;
    }

    public void StartEngine()
    {
        foreach (var p in engineParticles)
        {
            p.Play();
        }

        SFX.EmitAudioOnPosition(transform.position, SFX.Accelerate, .7f);
    }


    /// <summary>
    /// The multiplier scales a per-frame step. A touch swipe passes 40 once, so with acceleration 6
    /// at deltaTime 0.016 speed jumps by about 1.28.
    /// </summary>
    public void SpeedUp(float multiplier=1f)
    {
        speed = Mathf.Clamp(speed + (Time.deltaTime * acceleration * multiplier/3), 0, maxSpeed);
    }

    /// <summary>
    /// Removes a percentage of the current speed and then clamps to minSpeed. For example, speed 10
    /// with the default 50 becomes 5, and speed 1.5 becomes 0.75, which is raised to 1.
    /// </summary>
    public void Slowdown(float percent=50f) //  % / 100
    {
        speed = Mathf.Clamp(speed - speed * percent/100, minSpeed, maxSpeed);
    }

    /// <summary>
    /// Triggered when PlayerMovement detects the ship outside its lane range. It cuts speed in half
    /// through the default Slowdown.
    /// </summary>
    public void Hit()
    {
        print("Player hit with the wall");
        sparksParticles.Play();
        audioSource.PlayOneShot(hitSound, .75f);

        GM.ShakeCamera(.07f, 0.5f);
        Slowdown();
    }

    private void FixedUpdate()
    {
        RaycastHit raycastHit;
        // Whether an enemy is in the ray this tick; the field isLocking tracks the running coroutine.
        bool enemyInRay = false;

        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out raycastHit, maxDistanceDetection))
        {
            if (raycastHit.transform.gameObject.CompareTag("Obstacle"))
            {
                // Proximity grows as the obstacle gets closer: d is 0 at 20 units and 0.7 at
                // contact. Volume reaches its cap of 1 at about 7 units, and pitch rises from 0.8
                // to about 1.12 at contact.
                float d = (maxDistanceDetection - raycastHit.distance) * .035f;

                audioSource.volume = Mathf.Clamp(d * 2.2f, 0, 1);
                audioSource.pitch = .8f + (d*d)  * .65f;

                if (!alarmOn)
                {
                    alarmOn = true;
                    audioSource.clip = alarmSound;
                    audioSource.Play();
                }
            }
            else if (raycastHit.transform.gameObject.CompareTag("Enemy"))
            {
                // Taken from whichever enemy is in the ray on this tick. CancelLocking later acts
                // on the last one stored.
                lockEffectAnimatior = raycastHit.transform.gameObject.GetComponent<Enemy>().lockEffectAnimatior;

                enemyInRay = true;

                // A new lock starts only when none is running and none is already complete, so
                // keeping the ray on the same enemy does not restart it.
                if (!isLocking && !canShoot)
                {
                    isLocking = true;
                    StartCoroutine("LockEnemy", raycastHit.transform.gameObject);
                }
            }
        }
        else
        {
            if (alarmOn)
            {
                alarmOn = false;
                audioSource.Stop();
            }
        }

        // The enemy must stay in the ray on every tick. An empty ray, or an obstacle in the ray,
        // cancels both a lock in progress and a completed lock.
        if (!enemyInRay)
        {
            if (isLocking || canShoot)
            {
                CancelLocking();
            }
        }
    }

    /// <summary>
    /// Stopping the shared audioSource also silences the alarm, so alarmOn is cleared to let the
    /// next obstacle hit start the alarm again.
    /// </summary>
    void CancelLocking()
    {
        isLocking = false;
        canShoot = false;
        audioSource.Stop();
        alarmOn = false;
        audioSource.PlayOneShot(cancelLockingSound, 0.7f);

        StopCoroutine("LockEnemy");

        if (lockEffectAnimatior)
        {
            lockEffectAnimatior.SetTrigger("Idle");
            lockEffectAnimatior.gameObject.SetActive(false);
        }
    }

    [Header("UI")]
    Animator lockEffectAnimatior;

    /// <summary>
    /// The lock lasts 3×0.5 + 5×0.3 + 7×0.1 = 3.7 seconds over 15 ticks of speeding rhythm. It then
    /// plays the lock loop, allows a shot, and gives the player 1 second to fire.
    /// </summary>
    IEnumerator LockEnemy(GameObject enemy)
    {
        // The alarm branch may have lowered the volume, so it is reset before the tick sounds.
        audioSource.volume = 1f;

        if (lockEffectAnimatior)
        {
            lockEffectAnimatior.gameObject.SetActive(true);
            lockEffectAnimatior.SetTrigger("Idle");
        }
            
        for (int i = 0; i < 3; i++)
        {
            audioSource.PlayOneShot(lockingSound, 0.7f);
            if (lockEffectAnimatior)
            {
                lockEffectAnimatior.SetTrigger("Tick");
            }

            yield return new WaitForSeconds(0.5f);
        }
        for (int i=0;i<5;i++)
        {
            audioSource.PlayOneShot(lockingSound, 0.7f);
            if (lockEffectAnimatior)
            {
                lockEffectAnimatior.SetTrigger("Tick");
            }

            yield return new WaitForSeconds(0.3f);
        }
        for (int i=0; i<7; i++)
        {
            audioSource.PlayOneShot(lockingSound, 0.7f);
            if (lockEffectAnimatior)
            {
                lockEffectAnimatior.SetTrigger("Tick");
            }
            yield return new WaitForSeconds(0.1f);
        }

        if (lockEffectAnimatior)
        {
            lockEffectAnimatior.SetTrigger("LockIn");
        }
        
        print("Enemy Locked");
        audioSource.clip = lockingLoopSound;
        // The lock loop has just replaced the alarm clip on the shared source, so the alarm flag
        // is cleared to match.
        alarmOn = false;
        audioSource.volume = 0.5f;
        audioSource.Play();
        EnableCanShootWeapon();

        yield return new WaitForSeconds(1f);

        // canShoot is still true only if the player neither fired nor lost the lock during that
        // second.
        if (canShoot) // if we didn't shoot in 1s
        {
            enemy.SendMessage("AttackAndGo");
        }
    }



    /// <summary>
    /// Any trigger the ship overlaps is told to Explode, the ship loses half its speed, and
    /// GameManager records 10 damage.
    /// </summary>
    private void OnTriggerEnter(Collider obj)
    {
        print("Collision");

        obj.SendMessage("Explode");
        Slowdown();

        print(GM);

        GM.Damage(10f);
    }
}
