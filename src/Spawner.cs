/*
 * Creates the local player when the scene starts. Start loads any missing prefab from Resources,
 * then chooses the spawn point whose fromScene equals SceneTransitionManager's last scene, or else
 * the first one. It instantiates the male or female prefab according to the saved Gender, parents
 * it under container, hands it to the camera, asks UIManager to build the player UI and raises
 * PlayerSpawnedEvent. With no spawn points nothing is spawned.
 */
using System;
using UnityEngine;

public class Spawner : SingletonMonoBehaviour<Spawner>
{

    public Transform container;
    
    public SpawnPoint[] spawnPoints;
	public GameObject malePlayerPrefab;
	public GameObject femalePlayerPrefab;
    public CameraMovement cameraScript;
    
    [HideInInspector]
    public Transform playerTransform;

    public delegate void PlayerSpawned(Transform t);

    /// <summary>
    /// Static, so listeners subscribe without a Spawner reference; handlers stay attached until
    /// removed, across Spawner instances.
    /// </summary>
    public static event PlayerSpawned PlayerSpawnedEvent;

    void Start()
    {
        if (malePlayerPrefab == null)
            malePlayerPrefab = Resources.Load("MalePlayer", typeof(GameObject)) as GameObject;
        if (femalePlayerPrefab == null)
            femalePlayerPrefab = Resources.Load("FemalePlayer", typeof(GameObject)) as GameObject;
        PlayerReadyToSpawn();
    }

    void PlayerReadyToSpawn()
    {
        // Without spawn points there is nowhere to place the player, so no player, camera target
        // or UI is set up.
        if (spawnPoints == null || spawnPoints.Length == 0)
            return;
 
		// Reads the saved int under "Gender", 0 when unset; any value matching neither case uses
		// the male prefab.
		GENDER gender = (GENDER)UnityEngine.PlayerPrefs.GetInt("Gender", 0); 
        SpawnPoint spawnPoint = GetMostSuitableSpawnPoint();
        GameObject go = null;
        switch (gender)
        {

            case GENDER.Male: 
                go = Instantiate (malePlayerPrefab, spawnPoint.Position, spawnPoint.Rotation) as GameObject;
                break;

            case GENDER.Female:
                go = Instantiate (femalePlayerPrefab, spawnPoint.Position, spawnPoint.Rotation) as GameObject;
                break;

            default:
                go = Instantiate(malePlayerPrefab, spawnPoint.Position, spawnPoint.Rotation) as GameObject;
                break;
        }


        // Passing true keeps the world position and rotation taken from the spawn point when
        // parenting.
        go.transform.SetParent(container, true);

        playerTransform = go.transform;

        cameraScript.SetPlayer(go.transform);
        UIManager.Instance.CreatePlayerUI();
        // Raised last, after camera and UI are set up, so listeners receive a fully prepared
        // player.
        FirePlayerSpawnedEvent(playerTransform);
    }

    SpawnPoint GetRandomSpawnPoint()
    {
        // The integer Range excludes its upper bound, giving an index from 0 to Length-1.
        int index = UnityEngine.Random.Range(0, spawnPoints.Length);
        return GetSpawnPoint(index);
    }

    SpawnPoint GetSpawnPoint(int index)
    {
        return spawnPoints[index];
    }

    SpawnPoint GetMostSuitableSpawnPoint()
    {
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            if (spawnPoints[i].fromScene == SceneTransitionManager.Instance.LastScene)
                return spawnPoints[i];
        }
        // Used when no spawn point matches the last scene.
        return spawnPoints[0];
    }

    static void FirePlayerSpawnedEvent(Transform playerTransform)
    {
        // Null means no listeners are subscribed.
        if (PlayerSpawnedEvent != null)
        {
            PlayerSpawnedEvent(playerTransform);
        }
    }

    void OnDestroy()
    {

    }

}
