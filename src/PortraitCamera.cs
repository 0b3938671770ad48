/*
 * Renders a portrait of the player into targetTexture only on request. It waits for Spawner's
 * player-spawned event and then takes a new snapshot on each equipment change.
 */
using UnityEngine;

[RequireComponent( typeof( Camera ))]
public class PortraitCamera : MonoBehaviour {

	public CameraPoint portraitPoint;

	public RenderTexture targetTexture;

	private Transform player;

	private Camera camera;

	private void Awake() {

		camera = GetComponent<Camera>();

		// Turning the camera off stops rendering every frame, while Render in TakeSnapshot still
		// draws one frame.
		camera.enabled = false;

		camera.targetTexture = targetTexture;

		Spawner.PlayerSpawnedEvent += OnPlayerSpawned;
	}

	public void TakeSnapshot() {

		if( player == null ) {

			return;
		}

		transform.position = player.TransformPoint( portraitPoint.LocalPosition );
		// Uses the player's localRotation, which equals its world rotation only when the player
		// has no rotated parent.
		transform.rotation = player.localRotation * portraitPoint.LocalRotation;

		camera.Render();
	}

	private void OnEquipmentChanged( EQUIP_SLOT slotType ) {

		TakeSnapshot();
	}

	private void OnPlayerSpawned( Transform t ) {

		// Unsubscribes after the first spawn, so later spawns do not rebind the player.
		Spawner.PlayerSpawnedEvent -= OnPlayerSpawned;

		player = t;

		EquipmentManager.EquipmentChangedEvent += OnEquipmentChanged;

		TakeSnapshot();
	}

	private void OnDestroy() {

		EquipmentManager.EquipmentChangedEvent -= OnEquipmentChanged;
		Spawner.PlayerSpawnedEvent -= OnPlayerSpawned;
	}

}
