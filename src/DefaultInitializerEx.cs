/*
 * Dresses a character with one item per slot from lists of candidates, taking either the first
 * candidate or a random one, and tints it for its gender. The character creator calls SetDefaults
 * again when the user goes back to the first page.
 */
using UnityEngine;

[RequireComponent (typeof(EquipmentManager), typeof(CharacterColorer))]
public class DefaultInitializerEx : MonoBehaviour 
{
	public bool random;

	public GENDER gender;

	public EquipableItemData[] headItems;
	public EquipableItemData[] chestItems;
	public EquipableItemData[] legsItems;
	public EquipableItemData[] feetItems;

	EquipmentManager eqManager;
	CharacterColorer colorer;

	/// <summary>
	/// Components are fetched in Awake, so SetDefaults also works when it is called before Start.
	/// </summary>
	void Awake () 
	{
		eqManager = GetComponent<EquipmentManager>();
		colorer = GetComponent<CharacterColorer>();
	}

	void Start()
	{
		SetDefaults();
	}

	public void SetDefaults()
	{
		EquipItem(headItems);
		EquipItem(chestItems);
		EquipItem(legsItems);
		EquipItem(feetItems);

		// Magenta remains the tint only for a gender other than Male or Female, such as
		// Impression.
		TintColor tint = TintColor.Magenta;

		switch(gender)
		{
			case GENDER.Male: 
			{
				if(random)
				{
					tint = ColorDatabase.Instance.GetRandom(GENDER.Male);
				}
				else
				{
					tint = TintColor.DefaultMaleTint;
				}
			}
			break;

			case GENDER.Female: 
			{
				if(random)
				{
					tint = ColorDatabase.Instance.GetRandom(GENDER.Female);
				}
				else
				{
					tint = TintColor.DefaultFemaleTint;
				}
				
			}
			break;
		}

		colorer.SetColor(tint.mainColor, tint.secondaryColor);

	}

	#region private methods
	void EquipItem(EquipableItemData[] itemArr)
	{
		// An empty or unassigned list leaves that slot as it is.
		if(itemArr == null || itemArr.Length == 0)
		{
			return;
		}

		if(random)
		{
			// The integer upper bound is exclusive, so with three items rand is 0, 1 or 2.
			int rand = Random.Range(0, itemArr.Length);
			eqManager.Equip(itemArr[rand].GetItem());
		}
		else
		{
			eqManager.Equip(itemArr[0].GetItem());
		}
	}
	#endregion
}
