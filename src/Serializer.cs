/*
 * Converts game data to and from JSON with Json.NET. Items and the tint colour use default
 * settings, while inventory and equipment leave out null members; equipment is written as the
 * array from GetItems and read back as EquipableItem[]. Null inputs to the item, inventory and
 * equipment serializers give an empty string, and null or empty strings deserialize to null,
 * except the tint colour, which falls back to TintColor.Magenta.
 */
using UnityEngine;
using Newtonsoft.Json;

public static class Serializer {

    #region SERIALIZE

    public static string SerializeItem(ItemDTO item)
    {
        if (item == null)
            return string.Empty;
        return Serialize_Default(item);
    }

    public static string SerializeInventory(Inventory inventory)
    {
        if (inventory == null)
            return string.Empty;
        return Serialize_NullIgnore(inventory);
    }

    public static string SerializeEquipment(CharacterEquipment equipment)
    {
        if (equipment == null)
            return string.Empty;
        return Serialize_NullIgnore(equipment.GetItems());
    }

    public static string SerializeColorer(TintColor colorer)
    {
        return Serialize_Default(colorer);
    }

    #endregion

    #region DESERIALIZE

    /// <summary>
    /// The JSON is read as T itself, so the caller picks the concrete ItemDTO type to build.
    /// </summary>
    public static T DeserializeItem<T>(string serializedItem) where T : ItemDTO
    {
        if (string.IsNullOrEmpty(serializedItem))
            return null;
        return JsonConvert.DeserializeObject < T > (serializedItem);
    }

    public static Inventory DeserializeInventory(string serializedInventory)
    {
        if (string.IsNullOrEmpty(serializedInventory))
            return null;
        return JsonConvert.DeserializeObject < Inventory > (serializedInventory);
    }

    public static EquipableItem[] DeserializeEquipment(string serializedEquipment)
    {
        if (string.IsNullOrEmpty(serializedEquipment))
            return null;
        // Reads the array form written by SerializeEquipment, not a CharacterEquipment.
        return JsonConvert.DeserializeObject < EquipableItem[] > (serializedEquipment);
    }

    public static TintColor DeserializeColorer(string serializedColorer)
    {
        if (string.IsNullOrEmpty(serializedColorer))
            return TintColor.Magenta;
        return JsonConvert.DeserializeObject<TintColor> (serializedColorer);
    }

    #endregion

    private static string Serialize_Default(object value)
    {
        return JsonConvert.SerializeObject(value);
    }

    private static string Serialize_NullIgnore(object value)
    {
        JsonSerializerSettings settings = new JsonSerializerSettings();
        // Members holding null are omitted from the text; when read back they keep whatever value
        // the newly built object gives them.
        settings.NullValueHandling = NullValueHandling.Ignore;
        return JsonConvert.SerializeObject(value, Formatting.None, settings);
    }
}
