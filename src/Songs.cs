/// <summary>
/// One song of the disco game: the element type of SongsDatabase's list, which reads its songs
/// into dictionaries.
/// </summary>
[System.Serializable]
public class Songs
{
}
