/*
 * Marks a position and facing for spawning the player, tagged with the scene whose arrivals it
 * serves, with an optional effect to play.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour {

    public Scenes.Scene fromScene;

    public Vector3 Position
    {
        get { return transform.position; }
    }

    public Quaternion Rotation
    {
        get { return transform.rotation; }
    }

    public ParticleSystem spawnEffect;

    public void SpawnEffect()
    {
        // The effect is optional; with none assigned this does nothing.
        if (spawnEffect != null)
            spawnEffect.Play();
    }
}
