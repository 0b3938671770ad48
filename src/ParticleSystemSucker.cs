/*
 * Pulls every live particle of the attached system toward a target point each frame by rewriting
 * velocities, so each particle would reach the target as its remaining lifetime ends. Targets are
 * converted into the transform's local space when the system simulates locally, since particle
 * positions are then local.
 */
using UnityEngine;

[RequireComponent (typeof (ParticleSystem))]
public class ParticleSystemSucker : MonoBehaviour {

    Vector3 target = new Vector3(0,0,0);
    ParticleSystem particleSystem;

    void Awake()
    {
        particleSystem = GetComponent < ParticleSystem > ();
    }

    void Update()
    {
        if (!particleSystem.isPlaying)
            return;

        // A new array each frame, sized to the current particle count.
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
        int c = particleSystem.GetParticles(particles);

        for (int i = 0; i < particles.Length; i++)
        {
            Vector3 toTarget = target - particles[i].position;
            // Example: 4 units from the target with 0.5 s of lifetime left gives a speed of 8
            // units per second.
            particles[i].velocity = toTarget / particles[i].lifetime;
        }
        // Writes back only the c particles GetParticles actually filled.
        particleSystem.SetParticles(particles, c);
    }
    
    public void Play()
    {
        if(!particleSystem.isPlaying)
            particleSystem.Play();
    }

    public void PlayForTarget(Vector3 tar)
    {
        target = tar;
        if (particleSystem.simulationSpace == ParticleSystemSimulationSpace.Local)
        {
            target = transform.InverseTransformPoint(target);
        }
        Play();
    }

    public void SetTarget(Vector3 tar)
    {
        target = tar;
        if (particleSystem.simulationSpace == ParticleSystemSimulationSpace.Local)
        {
            target = transform.InverseTransformPoint(target);
        }
    }

}
