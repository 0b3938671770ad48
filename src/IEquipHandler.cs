/// <summary>
/// Something that equips items on a character.
/// </summary>
public interface IEquipHandler
{
    bool Equip(EquipableItem item);
    EquipableItem Unequip();
}
