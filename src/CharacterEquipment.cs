/*
 * Routes items into the character's EquipSlot children by slot type. Awake gathers the slots and
 * builds a TransformCatalog of this transform, which Equip passes along with gender to the chosen
 * slot. RemoveItemsInSlots and GetItems walk the same slot array and return null rather than an
 * empty result.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterEquipment : MonoBehaviour
{
    public GENDER gender;
    public EquipSlot[] equipSlots3d;
    
    private TransformCatalog catalog; 

    void Awake()
    {
        equipSlots3d = GetComponentsInChildren<EquipSlot>();
        catalog = new TransformCatalog(transform);
    }

    public bool Equip(EquipableItem item)
    {
        if (equipSlots3d == null)
        {
            Utils.DebugLogWarning(gameObject, "Unable to find suitable equip slot for item: " + item);
            return false;
        }

        for (int i = 0; i < equipSlots3d.Length; i++)
        {
            EquipSlot slot = equipSlots3d[i];
            // Only the first slot of the matching type is tried, and its result is returned even
            // when it fails.
            if (slot.SlotType == item.equipSlot)
            {
                return slot.Equip(item, catalog, gender);
            }
        }

        Utils.DebugLogWarning(gameObject, "Unable to find suitable equip slot: " + item);
        return false;
    }

    public List<EquipableItem> RemoveItemsInSlots(EQUIP_SLOT[] slots)
    {
        if (slots == null) return null;

        List<EquipableItem> list = new List<EquipableItem>(slots.Length);
        for (int i = 0; i < slots.Length; i++)
        {
            for (int j = 0; j < equipSlots3d.Length; j++)
            {
                EquipSlot slot = equipSlots3d[j];
                if (slot.SlotType == slots[i])
                {
                    EquipableItem item = slot.Unequip();
                    if (item != null) list.Add(item);
                    // Each requested slot type unequips at most one slot.
                    break;
                }
            }
        }

        // The result is null both for a null slot array and when nothing was removed.
        return list.Count > 0 ? list : null;
    }

    public EquipableItem[] GetItems()
    {
        List<EquipableItem> list = new List<EquipableItem>();
        for (int i = 0; i < equipSlots3d.Length; i++)
        {
            EquipSlot slot = equipSlots3d[i];
            if (slot == null) continue;
            EquipableItem item = slot.GetItem();
            if (item == null) continue;
            list.Add(item);
        }

        if (list.Count == 0) return null;
        else return list.ToArray();
    }
}
