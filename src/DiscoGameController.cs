/// <summary>
/// The disco game; keeps the song picked in the song list.
/// </summary>
public class DiscoGameController : SingletonMonoBehaviour<DiscoGameController>
{
    public int SelectedSong { get; private set; }

    public void SongSelected(int index)
    {
        SelectedSong = index;
    }
}
