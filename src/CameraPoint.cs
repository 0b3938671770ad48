/*
 * Marks a camera placement with a POINT_TYPE tag and exposes its Transform's world and local pose
 * as properties; PortraitCamera reads the local pair.
 */
using UnityEngine;

public class CameraPoint : MonoBehaviour {

	public enum POINT_TYPE {

		Default,

		OverLeftShoulder,
		OverRightShoulder,

		Ahead,
		Behind,

		Portrait
	}

	public POINT_TYPE type;

	public Vector3 Position {

		get {

			return transform.position;
		}

		set {

			transform.position = value;
		}
	}

	/// <summary>
	/// These properties store nothing themselves: setting one moves the underlying Transform, so
	/// all four stay consistent with each other.
	/// </summary>
	public Vector3 LocalPosition {

		get {

			return transform.localPosition;
		}

		set {

			transform.localPosition = value;
		}
	}

	public Quaternion Rotation {

		get {

			return transform.rotation;
		}

		set {

			transform.rotation = value;
		}
	}

	public Quaternion LocalRotation {

		get {

			return transform.localRotation;
		}

		set {

			transform.localRotation = value;
		}
	}
}
