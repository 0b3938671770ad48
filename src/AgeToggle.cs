using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AgeToggle : MonoBehaviour 
{
	public Text label;

	Toggle toggle;

	UnityAction<string> action;

	void Awake()
	{
		toggle = GetComponent<Toggle>();
	}

	/// <summary>
	/// Earlier listeners are removed first, so calling Set again does not stack callbacks.
	/// </summary>
	public void Set(int value, UnityAction<string> onSelected)
	{
		label.text = value.ToString();
		action = onSelected;

		toggle.onValueChanged.RemoveAllListeners();
		toggle.onValueChanged.AddListener(OnChangeState);
	}

	public void OnChangeState(bool state)
	{
		// Only the toggle being switched on reports its value. Calling this before Set would fail
		// because action is still null.
		if(state)
		{
			action.Invoke(label.text);
		}
	}

	/// <summary>
	/// Switching an off toggle on reports through OnChangeState; an already-on one reports here.
	/// </summary>
	public void Select()
	{
		if(toggle.isOn && action != null)
		{
			action.Invoke(label.text);
		}
		toggle.isOn = true;
	}
}
