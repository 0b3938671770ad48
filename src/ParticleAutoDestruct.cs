/*
 * Destroys its GameObject after the system's duration plus its particles' start lifetime, so the
 * last emitted particles can finish.
 */
using UnityEngine;

[RequireComponent (typeof(ParticleSystem))]
public class ParticleAutoDestruct : MonoBehaviour {

    void Start()
    {
        ParticleSystem system = GetComponent < ParticleSystem > ();
        Destroy(gameObject, system.duration + system.startLifetime);
    }
}
