/// <summary>
/// Data of an NPC (NPCBehaviour).
/// </summary>
[System.Serializable]
public class NpcDTO
{
}

/// <summary>
/// Data of a place (PlaceBehaviour).
/// </summary>
[System.Serializable]
public class PlaceDTO
{
}
