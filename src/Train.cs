/*
 * Turns a requested speed into the train's motion, engine sound, car animation and smoke. The
 * preset methods call setSpeed, which clamps the target and starts an iTween value tween from the
 * old speed. iTween calls updateSpeed with each interpolated value, which drives MegaTrainFollow,
 * the audio, the animators and the burst fields that Update uses to emit smoke. LateUpdate then
 * pushes live smoke sideways by the follower's current speed.
 */
using UnityEngine;
using System.Collections;

public class Train: MonoBehaviour
{
  public float burstDelay = 1f;
  public float regularDelay = 0.1f;
  public float burstTimer = 0f;
  public float regularTimer = 0f;
  public int burstAmount = 10;
  public GameObject smoke;
  public GameObject whistle;
  public Animator[] carAnimators;
  public ParticleSystem particleSystem;
  private float maxSpeed = 13f;
  private float maxVolume = 1f;
  private float maxPitch = 3f;
  private float maxAnimatorSpeed = 1.18f;
  private float maxTransitionDuration = 8f;
  private float maxParticleRate = 20f;
  private float maxParticleBurst = 15f;
  private float minParticleBurstDelay = 0.1f;
  private float maxParticleBurstDelay = 0.5f;
  private float reverseVelocity = -5f;
  private float velocity1 = 6f;
  private float velocity2 = 8f;
  private float velocity3 = 13;

  private float speed;
  private AudioSource audio;
  private MegaTrainFollow trainFollow;

  void Start()
  {
    audio = GetComponent<AudioSource>();
    trainFollow = GetComponent<MegaTrainFollow>();
    // this.speed already starts at 0, so setSpeed returns early here and starts no tween; the
    // direct updateSpeed(0) call applies the resting audio, animation and smoke state.
    setSpeed(0);
    updateSpeed(0);
  }

  void Update()
  {
    burstTimer += Time.deltaTime;
    regularTimer += Time.deltaTime;

    // A due burst takes priority; in that frame the single puff is skipped, but regularTimer keeps
    // accumulating.
    if (burstTimer > burstDelay)
    {
      particleSystem.Emit(burstAmount);
      burstTimer = 0;
    }
    else if (regularTimer > regularDelay)
    {
      particleSystem.Emit(1);
      regularTimer = 0;
    }
  }

  void LateUpdate()
  {
    ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
    int currentAlive = particleSystem.GetParticles(particles);
    float speed = trainFollow.speed;
    // Example: a speed of 6.5 gives 6.5 / 13 * 10 = 5 units along x; a negative speed pushes the
    // smoke the other way.
    float velocityX = (speed / maxSpeed) * 10;
    if (velocityX == 0)
    {
      return;
    }

    for (int i = 0; i < currentAlive; i++)
    {
      ParticleSystem.Particle particle = particles[i];
      if (particle.lifetime >= 5.1f)
      {
        Vector3 velocity = particle.velocity;
        velocity.x = velocityX;
        particles[i].velocity = velocity;
      }
    }
    particleSystem.SetParticles(particles, currentAlive);
  }

  public void stop()
  {
    setSpeed(0);
  }

  public void setVelocity1()
  {
    setSpeed(velocity1);
  }
  public void setVelocity2()
  {
    setSpeed(velocity2);
  }
  public void setVelocity3()
  {
    setSpeed(velocity3);
  }
  public void reverse()
  {
    setSpeed(reverseVelocity);
  }

  private void updateSpeed(float speed)
  {
    float speedPercent = speed / maxSpeed;
    // Volume, pitch and smoke use the magnitude, so reverse matches forward at the same speed.
    float volume = maxVolume * Mathf.Abs(speedPercent);
    float pitch = maxPitch * Mathf.Abs(speedPercent);
    // Left signed, so reverse plays the car animations backwards.
    float animationSpeed = maxAnimatorSpeed * speedPercent;
    float particleRate = 3 + maxParticleRate * Mathf.Abs(speedPercent);
    float particleBurstDelayRange = maxParticleBurstDelay - minParticleBurstDelay;
    // At full speed, bursts come every 0.1 s with 15 particles; at rest, every 0.5 s with 0
    // particles, so a burst then only resets its timer.
    burstDelay = minParticleBurstDelay + particleBurstDelayRange * (1 - Mathf.Abs(speedPercent));
    burstAmount = Mathf.FloorToInt(maxParticleBurst * Mathf.Abs(speedPercent));
    trainFollow.speed = speed;
    audio.volume = volume;
    audio.pitch = pitch;
    foreach (Animator animator in carAnimators)
    {
      animator.speed = animationSpeed;
    }
    particleSystem.emissionRate = (int)particleRate;
    if (particleRate == 0)
      particleSystem.Stop();
    else if (particleSystem.isStopped)
      particleSystem.Play();
  }

  private void setSpeed(float speed)
  {
    if (speed > maxSpeed)
      speed = maxSpeed;

    float oldSpeed = this.speed;
    this.speed = speed;
    if (oldSpeed == speed)
      return;

    float difference = Mathf.Abs(speed - oldSpeed);
    float percent = difference / maxSpeed;
    // Duration scales from 1 s to 8 s with the size of the change: going from 0 to 13 takes 8 s,
    // and from 6 to 8 about 2.08 s.
    float duration = (maxTransitionDuration - 1f) * percent + 1f;

    Hashtable args = iTween.Hash("from", oldSpeed, "to", speed, "time", duration, "onupdate", "updateSpeed");
    // Stops any running tween on this object, so a new target replaces the current transition
    // rather than fighting it.
    iTween.Stop(this.gameObject);
    iTween.ValueTo(this.gameObject, args);
  }
}
