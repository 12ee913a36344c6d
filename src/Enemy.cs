/*
 * Drives an enemy ship. Start spawns a random model and plays its engine particles. setDifficulty
 * starts the sequence: an approach sound, a move to just ahead of the player, and a wait. After
 * that it plays an away sound and retreats 20 units in +Z. Then FinishFlee reports an unwon Enemy
 * phase to GameManager and destroys the ship. iTween calls the oncomplete methods by name on this
 * GameObject.
 */
using UnityEngine;
using TMPro;

public class Enemy : MonoBehaviour
{
    private bool canMove = false;

    [SerializeField]
    private AudioClip approachSound;

    [SerializeField]
    private GameObject[] enemyModels;

    [SerializeField]
    private Transform graphicsParent;

    private ParticleSystem[] engineParticles;
    [Header("UI")]
    public Animator lockEffectAnimatior;


    protected SFXManager SFX
    {
        get { return SFXManager.Instance; }
    }

    protected AccesibilityManager ACM
    {
        get { return AccesibilityManager.Instance; }
    }

    protected SharedDataHandler SDH
    {
        get { return SharedDataHandler.Instance; }
    }

    protected LevelChanger LVLC
    {
        get { return LevelChanger.Instance; }
    }

    protected SubtitleManager SUBM
    {
        get { return SubtitleManager.Instance; }
    }

    protected SpeakManager SPKM
    {
        get { return SpeakManager.Instance; }
    }

    protected GameManager GM
    {
        get { return GameManager.Instance; }
    }

    protected Localization LOC
    {
        get { return Localization.Instance; }
    }

    void Start()
    {
        // The integer Random.Range excludes its maximum, so any model index can be picked.
        Instantiate(enemyModels[Random.Range(0, enemyModels.Length)], graphicsParent);
        // This runs after the model is spawned, so the model's particle systems are included.
        engineParticles = GetComponentsInChildren<ParticleSystem>();
        StartEngine();
    }

    public void StartEngine()
    {
        foreach (ParticleSystem thrustParticle in engineParticles)
        {
            thrustParticle.Play();
        }
    }

    private float separation = 3f;

    private float timeToFlee = 2f;

    /// <summary>
    /// Nothing moves until this is called; the value is the wait in seconds after arrival.
    /// </summary>
    public void setDifficulty(float difficulty){
        timeToFlee = difficulty;
        startEnemy();
    }

    void startEnemy()
    {

        SFX.AttachAudioToGameObject(gameObject, SFX.GP_EnemyApproach, 1f, true, false, false, SFXManager.SoundType.SFX, 1f, false);

        // For example, player z 0, separation 3 and a multiplier of 1 move the ship to z 3 over 2
        // s.
        iTween.MoveTo(gameObject, iTween.Hash("z", GM.player.gameObject.transform.position.z + separation, "time", 2f*GameManager.Instance.difficulty.enemyTimeMultiplier, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "AllowMovement"));
        // The color tween works as a timer. With timeToFlee 2 and a multiplier of 1, AttackAndGo
        // fires at 4 s, which is 2 s after arrival.
        iTween.ColorTo(gameObject, iTween.Hash("r", 255, "time", (2f + timeToFlee)*GameManager.Instance.difficulty.enemyTimeMultiplier, "oncomplete", "AttackAndGo"));
    }


    void AttackAndGo()
    {

        SFX.AttachAudioToGameObject(gameObject, SFX.GP_EnemyAway, 1.3f, true, false, false, SFXManager.SoundType.SFX, 1f, false);
        // The oncompleteparams value false reaches FinishFlee as its win argument.
        iTween.MoveBy(gameObject, iTween.Hash("z", 20, "time", 2.25f*GameManager.Instance.difficulty.enemyTimeMultiplier, "easetype", iTween.EaseType.easeInCubic, "oncompleteparams", false, "oncomplete", "FinishFlee"));
    }

    void FinishFlee(bool win)
    {
        print("ENEMY SendNextPhase");
        // The phase is always reported as not won here, whatever win holds.
        GM.NextPhase(RoundData.ObstacleType.Enemy, false);
        Destroy(gameObject);
    }

    void AllowMovement()
    {
        canMove = true;
    }
    


}
