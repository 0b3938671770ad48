using System;
using System.Collections.Generic;

public enum EQUIP_SLOT
{
    Head,
    Head_Item,
    Chest_Short,
    Chest_Long,
    Arms,
    Hands,
    Legs,
    Feet,
}

/// <summary>
/// An item as it is saved; its name is also the name of its model under the character.
/// </summary>
[Serializable]
public class ItemDTO
{
    public string name;

    public override string ToString()
    {
        return name;
    }
}

/// <summary>
/// An item that goes into one equip slot of the character.
/// </summary>
[Serializable]
public class EquipableItem : ItemDTO
{
    public EQUIP_SLOT equipSlot;
}

/// <summary>
/// The items the player owns.
/// </summary>
[Serializable]
public class Inventory
{
    public List<ItemDTO> items = new List<ItemDTO>();
}
