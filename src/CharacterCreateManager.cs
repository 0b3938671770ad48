/*
 * Holds the state of the character being created: the chosen model, its gender, colours, equipment
 * and registration details. Frame renderers hand it a character, and colour pickers and equip
 * calls change that character. NextPage walks the pages; on the last one FinalizeCreation writes
 * gender, colours and equipment to PlayerPrefs and starts the camera's end transition.
 * SetCharacter must run before SetColor, Equip or finalizing, since those use the components it
 * caches.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public enum GENDER
{
	Impression = 0,
	Male = 1, 
	Female = 2,
}

public class CharacterCreateManager : MonoBehaviour, IEquipHandler, ICharacterSerialize
{
	private static CharacterCreateManager instance;

    /// <summary>
    /// Looks up the scene object on first use and caches it; if none exists, it logs a warning and
    /// returns null on each access.
    /// </summary>
    public static CharacterCreateManager Instance
    {
        get
        {
            if(!instance)
				instance = FindObjectOfType<CharacterCreateManager>();
			if(!instance)
				Debug.LogWarning("And object with component of type <CharacterCreateManager> does not exist in the scene!");

            return instance;
        }
    }


    #region Private Fields

    GameObject characterGO;

    EquipmentManager charEqManager;
    CharacterColorer charColorer;

    DefaultInitializerEx characterInitializer;
    ImpressionIdlePicker characterIdlePicker;

	GENDER gender;

	string username;
	int age;
	string password;

    LoginSceneCamera loginCamera;

    #endregion

    #region Serialization

    public GENDER Gender
    {
        get { return gender; }
    }

    public CharacterColorer Colorer
    {
        get { return charColorer; }
    }

    public CharacterEquipment Equipment
    {
        get { return charEqManager.equipment; }
    }

    #endregion

    public PageSwapper pageSwapper;

    public RawImage selectedCharacterVisualizer;

    public OnDragRotate dragRotator;

	
	private void Start ()
	{
        loginCamera = FindObjectOfType<LoginSceneCamera>();
	}

	#region Character Getter / Setter

	/// <summary>
	/// Caches the character's equipment, colouring and idle-animation components and points the
	/// drag rotator at it; the default initializer is set separately through SetDefaultInitializer.
	/// </summary>
	public void SetCharacter(GameObject charGO)
	{
        characterGO = charGO;

        charEqManager = characterGO.GetComponent<EquipmentManager>();
        charColorer = characterGO.GetComponent<CharacterColorer>();
        characterIdlePicker = characterGO.GetComponent<ImpressionIdlePicker>();

        dragRotator.SetTarget(charGO.transform);
	}

    public void SetCharacterRT(Texture tex)
    {
        if(selectedCharacterVisualizer != null)
        {
            selectedCharacterVisualizer.texture = tex;
        }
    }

	#endregion

	#region Registration details

	public void SetRegistrationDetails(string profileName, int profileAge, string profilePassword)
	{
		username = profileName;
		age = profileAge;
		password = profilePassword;
	}

	#endregion

	#region Character Properties

	public void SetGender(GENDER argGender)
	{
		gender = argGender;
	}

    public void SetColor(Color mainCol, Color secCol)
    {
        charColorer.SetColor(mainCol, secCol);
    }

	#endregion

	#region Page Swap Navigation

	public void SetDefaultInitializer(DefaultInitializerEx init)
	{
		characterInitializer = init;
	}

	public void NextPage()
	{
		// On the last page the creator hides itself and saves the character instead of advancing.
		if(pageSwapper.OnLastPage())
		{	
			gameObject.SetActive(false);     
			FinalizeCreation();
		}
		else
		{
			pageSwapper.Next();
		}
	}

	public void PreviousPage()
	{
		pageSwapper.Previous();

		// Going back to the first page resets the character to its defaults through the
		// initializer set by the frame renderer.
		if(pageSwapper.OnFirstPage())
		{
			characterInitializer.SetDefaults();
		}
	}

	#endregion

	#region IEquipHandler implementation

	public bool Equip(EquipableItem item)
	{
		bool result = charEqManager.Equip(item);
		
		// The idle picker is optional, so an impression animation plays only when one was found
		// and the item was actually equipped.
		if(result && characterIdlePicker != null)
		{
			characterIdlePicker.OnEquipmentChange(item.equipSlot);
		}
		
		return result;
	}
	
	public EquipableItem Unequip()
	{
		return null;
	}

	#endregion

	void FinalizeCreation()
	{
		// Gender is saved as its enum number, e.g. Female as 2; colours are stored as hex text and
		// equipment as a serialized string.
		PlayerPrefs.SetInt("Gender", (int)gender);

		PlayerPrefs.SetString("MainColor", Utils.ColorToHex(charColorer.color.mainColor));
		PlayerPrefs.SetString("SecColor", Utils.ColorToHex(charColorer.color.secondaryColor));

		PlayerPrefs.SetString("Equipment", Serializer.SerializeEquipment(charEqManager.equipment));

        PlayerPrefs.Save();

		PopupManager.Instance.ClearPopups();
        loginCamera.StartEndTransition();
	}
}
