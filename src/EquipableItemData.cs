using UnityEngine;

/// <summary>
/// An asset holding one equipable item, so that scenes can list items.
/// </summary>
public class EquipableItemData : ScriptableObject
{
    public EquipableItem item = new EquipableItem();

    public EquipableItem GetItem()
    {
        return item;
    }
}
