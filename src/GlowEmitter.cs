using UnityEngine;

/// <summary>
/// Places one particle at each GlowPoint, coloured and sized from that point.
/// </summary>
public class GlowEmitter : MonoBehaviour
{
	public bool @static = true;

	public GlowPoint[] glowPoints;

	ParticleSystem.Particle[] particles;

	int count;

	float timePassed;

	private const float LIFETIME_OFF = 0.40f;

    // Use this for initialization
	void Start ()
	{
		if(glowPoints.Length == 0)
		{
			this.gameObject.SetActive(false);
			return;
		}

		InitializeGlowParticles();
	}

	/// <summary>
	/// LateUpdate is called every frame, if the Behaviour is enabled.
	/// It is called after all Update functions have been called.
	/// </summary>
	void LateUpdate()
	{
		if(@static)
		{
			timePassed += Time.deltaTime;

			// Static glows re-apply the stored particles LIFETIME_OFF seconds before they would
			// expire. For example, a 2 s lifetime is refreshed every 1.6 s.
			if(timePassed >= GetComponent<ParticleSystem>().startLifetime - LIFETIME_OFF)
			{
				GetComponent<ParticleSystem>().SetParticles(particles, count);
				timePassed = 0.0f;
			}
		}
		else
		{
			// Moving glows follow their points each frame, and their lifetime is reset so they
			// never die.
			GetComponent<ParticleSystem>().GetParticles(particles);

			for(int i = 0; i < count; i++)
			{
				particles[i].position = glowPoints[i].Position;
				particles[i].lifetime = GetComponent<ParticleSystem>().startLifetime;
			}

			GetComponent<ParticleSystem>().SetParticles(particles, count);
		}

	}

	/// <summary>
	/// Sets initial parameters for each particle
	/// </summary>
	void InitializeGlowParticles()
	{
		// Particles map by index to glowPoints, so the array order decides which point drives
		// which particle.
		count = glowPoints.Length;

		particles = new ParticleSystem.Particle[count];

		// Emit to start without losing the initial particles
		GetComponent<ParticleSystem>().Emit(count);

		GetComponent<ParticleSystem>().GetParticles(particles);

		for(int i = 0; i < count; i++)
		{
			particles[i].position = glowPoints[i].Position;
			particles[i].color = glowPoints[i].glowColor;
			particles[i].size = glowPoints[i].glowSize;
		}

		GetComponent<ParticleSystem>().SetParticles(particles, particles.Length);
	}

}
