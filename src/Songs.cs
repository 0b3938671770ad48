/// <summary>
/// One song of the disco game as SongsDatabase's XML lists it.
/// </summary>
[System.Serializable]
public class Songs
{
    public string name;
    public int index;
    public int starsRequired;
}
