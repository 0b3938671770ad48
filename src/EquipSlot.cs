using UnityEngine;

/// <summary>
/// One slot of the character. The equipped item's model, the descendant named after the item, is
/// shown; the model of the item it replaces is hidden.
/// </summary>
public class EquipSlot : MonoBehaviour
{
    public EQUIP_SLOT slotType;

    private EquipableItem item;
    private GameObject model;

    public EQUIP_SLOT SlotType
    {
        get { return slotType; }
    }

    /// <summary>
    /// Returns false, keeping the current item, when the character has no model for the item.
    /// The models are named after the items for either gender.
    /// </summary>
    public bool Equip(EquipableItem newItem, TransformCatalog catalog, GENDER gender)
    {
        Transform newModel = newItem == null ? null : catalog.Find(newItem.name);
        if (newModel == null)
        {
            Utils.DebugLogWarning(gameObject, "No model for item: " + newItem);
            return false;
        }

        if (model != null) model.SetActive(false);

        item = newItem;
        model = newModel.gameObject;
        model.SetActive(true);
        return true;
    }

    /// <summary>
    /// Returns null when the slot is empty.
    /// </summary>
    public EquipableItem Unequip()
    {
        if (model != null) model.SetActive(false);

        EquipableItem old = item;
        item = null;
        model = null;
        return old;
    }

    public EquipableItem GetItem()
    {
        return item;
    }
}
