/*
 * Each time it is enabled, shows the male or female container to match the creator's current
 * gender; any other gender leaves both as they were.
 */
using UnityEngine;

public class GenderBasedActivator : MonoBehaviour 
{
	public GameObject maleContainer;
	public GameObject femaleContainer;
	
	void OnEnable ()
	{
		switch(CharacterCreateManager.Instance.Gender)
		{
			case GENDER.Male: 
			{
				femaleContainer.SetActive(false);
				maleContainer.SetActive(true);
			}
			break;

			case GENDER.Female: 
			{
				maleContainer.SetActive(false);
				femaleContainer.SetActive(true);	
			}
			break;
			
			default: break;
		}
	}
}
