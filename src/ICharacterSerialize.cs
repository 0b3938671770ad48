/// <summary>
/// What is saved of a character: gender, colours and equipment.
/// </summary>
public interface ICharacterSerialize
{
    GENDER Gender { get; }
    CharacterColorer Colorer { get; }
    CharacterEquipment Equipment { get; }
}
