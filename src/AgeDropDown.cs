/*
 * Fills a drop-down list with one toggle per age, 5 through 99, and copies a picked age into the
 * sibling input field, firing its end-edit event as typing would.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AgeDropDown : MonoBehaviour 
{
	public ToggleGroup group;
	public DropDownList dropDownList;

	InputField inputField;


	void Start()
	{
		inputField = GetComponent<InputField>();
		PopulateListEx(5, 99);
	}

	public void ChangeValue(string value)
	{
		inputField.text = value;
		inputField.onEndEdit.Invoke(inputField.text);
	}

	void PopulateListEx(int min, int max)
	{
		if(dropDownList == null)
		{
			return;
		}

		// The list is made active only while its toggles are added, and is hidden again once it is
		// filled.
		dropDownList.gameObject.SetActive(true);

		for(int val = min; val <= max; val ++)
		{
			Toggle appended = dropDownList.AddElement<Toggle>(val.ToString(), val.ToString(), ChangeValue);
			if(appended != null)
			{
				appended.group = group;
			}
		}

		dropDownList.gameObject.SetActive(false);



	}
}
