/*
 * Stores the first spawned player's transform and then each frame publishes its position as a
 * global shader vector.
 */
using UnityEngine;

public class GlobalShaderProperties : MonoBehaviour {
    const string prop_PlayerPos = "_PlayerPosWorld";
    Transform player;       

    void Awake () {
        Spawner.PlayerSpawnedEvent += OnPlayerSpawned;
    }

    void OnPlayerSpawned (Transform t) {
        // Unsubscribes so only the first spawn is kept.
        Spawner.PlayerSpawnedEvent -= OnPlayerSpawned;
        player = t;
    }

    void Update () {
        // Nothing is set before a spawn or after the player is destroyed.
        if(player == null) {return;}

        Shader.SetGlobalVector(prop_PlayerPos, new Vector4(player.position.x, player.position.y, player.position.z, 0f));
    }

    void OnDestroy () {
        // Also covers destruction before any spawn.
        Spawner.PlayerSpawnedEvent -= OnPlayerSpawned;
    }
}
