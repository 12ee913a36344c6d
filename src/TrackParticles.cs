/*
 * Makes a track particle system run in step with the player: its simulation speed follows the
 * player's speed every frame, and Curve bends particle paths sideways.
 */
using UnityEngine;


public class TrackParticles : MonoBehaviour
{
    ParticleSystem ps;
    ParticleSystem.MainModule psMain;

    private void Awake()
    {
        ps = GetComponent<ParticleSystem>();
        psMain = ps.main;
    }

    public void Play()
    {
        ps.Play();
    }

    public void Curve(float direction=0)
    {
        
        ParticleSystem.VelocityOverLifetimeModule vo = ps.velocityOverLifetime;
        AnimationCurve animationCurve = new AnimationCurve();

        float clampedDirection = Mathf.Clamp(direction, -1, 1);
        

        // Direction is clamped to -1..1. At direction 1, orbital Y goes from -0.02 at birth to
        // 0.01 at 75% of lifetime; a negative direction mirrors it.
        animationCurve.AddKey(0f, -0.02f * clampedDirection);
        animationCurve.AddKey(0.75f, 0.01f * clampedDirection);

        vo.orbitalY = new ParticleSystem.MinMaxCurve(1, animationCurve);

    }

    private void Update()
    {
        // A player speed of 2 runs the particles at double speed.
        psMain.simulationSpeed = GameManager.Instance.player.speed;
    }
}
