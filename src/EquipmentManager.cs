using UnityEngine;

/// <summary>
/// Equips items on the character through its CharacterEquipment and tells listeners which slot
/// changed.
/// </summary>
[RequireComponent(typeof(CharacterEquipment))]
public class EquipmentManager : MonoBehaviour
{
    public delegate void EquipmentChanged(EQUIP_SLOT slotType);

    /// <summary>
    /// Raised after each successful equip, for any character.
    /// </summary>
    public static event EquipmentChanged EquipmentChangedEvent;

    public CharacterEquipment equipment;

    void Awake()
    {
        if (equipment == null) equipment = GetComponent<CharacterEquipment>();
    }

    public bool Equip(EquipableItem item)
    {
        if (item == null) return false;

        bool result = equipment.Equip(item);
        if (result && EquipmentChangedEvent != null)
        {
            EquipmentChangedEvent(item.equipSlot);
        }
        return result;
    }

    /// <summary>
    /// Null leaves the character as it is.
    /// </summary>
    public void SetEquipment(EquipableItem[] items)
    {
        if (items == null) return;

        for (int i = 0; i < items.Length; i++)
        {
            Equip(items[i]);
        }
    }
}
