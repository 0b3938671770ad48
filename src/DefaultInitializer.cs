/*
 * On start, equips the four configured head, chest, legs and feet items and applies the default
 * tint for the character's gender.
 */
using UnityEngine;

[RequireComponent (typeof(EquipmentManager), typeof(CharacterColorer))]
public class DefaultInitializer : MonoBehaviour 
{
	public GENDER gender;

	public EquipableItem headItem;
	public EquipableItem chestItem;
	public EquipableItem legsItem;
	public EquipableItem feetItem;

	EquipmentManager eqManager;
	CharacterColorer colorer;

	void Start () 
	{
		eqManager = GetComponent<EquipmentManager>();
		colorer = GetComponent<CharacterColorer>();

		SetDefaults();
	}

	public void SetDefaults()
	{
		eqManager.Equip(headItem);
		eqManager.Equip(chestItem);
		eqManager.Equip(legsItem);
		eqManager.Equip(feetItem);

		// Only Male and Female have a default tint; Impression leaves the current colours
		// unchanged.
		switch(gender)
		{
			case GENDER.Male: colorer.SetColor(TintColor.DefaultMaleTint.mainColor, TintColor.DefaultMaleTint.secondaryColor); break;
			case GENDER.Female: colorer.SetColor(TintColor.DefaultFemaleTint.mainColor, TintColor.DefaultFemaleTint.secondaryColor); break;
		}

	}
}
