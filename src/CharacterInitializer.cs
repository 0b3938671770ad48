/*
 * On Start, reads the saved tint colours and equipment from PlayerPrefs and applies them through
 * the CharacterColorer and EquipmentManager on the same object, so both components must be
 * present.
 */
using UnityEngine;

public class CharacterInitializer : Photon.MonoBehaviour 
{
    private EquipmentManager equipmentManager;
    private CharacterColorer colorer;

	void Start () 
    {
        equipmentManager = GetComponent<EquipmentManager>();
        colorer = GetComponent<CharacterColorer>();

        LoadCharacterData();
    }

    void LoadCharacterData()
    {
        string savedGender = PlayerPrefs.GetString("Gender", "Male");
        // The colours are stored as hex strings; missing keys fall back to the default male tint,
        // and missing equipment falls back to an empty string.
        string savedMain = PlayerPrefs.GetString("MainColor", Utils.ColorToHex(TintColor.DefaultMaleTint.mainColor));
        string savedSec = PlayerPrefs.GetString("SecColor", Utils.ColorToHex(TintColor.DefaultMaleTint.secondaryColor));
        string savedEquipment = PlayerPrefs.GetString("Equipment", string.Empty);
        
        colorer.SetColor(Utils.HexToColor(savedMain), Utils.HexToColor(savedSec));
        equipmentManager.SetEquipment(Serializer.DeserializeEquipment(savedEquipment));
    }
}
