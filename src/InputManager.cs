using UnityEngine;

/// <summary>
/// Maps the game's axis names onto the engine's input axes.
/// </summary>
public class InputManager : SingletonMonoBehaviour<InputManager>
{
	/// <summary>
	/// "horizontal", "vertical", "horizontalCam" and "verticalCam"; any other name gives 0.
	/// </summary>
	public float GetAxis(string axisName)
	{
		switch(axisName)
		{
			case "horizontal":
				return Input.GetAxis("Horizontal");
			case "vertical":
				return Input.GetAxis("Vertical");
			case "horizontalCam":
				return Input.GetAxis("Mouse X");
			case "verticalCam":
				return Input.GetAxis("Mouse Y");
			default:
				return 0.0f;
		}
	}
}
