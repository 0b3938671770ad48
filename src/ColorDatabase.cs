using UnityEngine;

/// <summary>
/// The tints a character can pick, per gender. Any other gender, an empty list or a bad index
/// gives Magenta.
/// </summary>
public class ColorDatabase : SingletonMonoBehaviour<ColorDatabase>
{
    public TintColor[] maleColors;
    public TintColor[] femaleColors;

    public TintColor GetColor(int index, GENDER gender)
    {
        TintColor[] colors = GetColors(gender);
        if (colors == null || index < 0 || index >= colors.Length) return TintColor.Magenta;
        return colors[index];
    }

    public TintColor GetRandom(GENDER gender)
    {
        TintColor[] colors = GetColors(gender);
        if (colors == null || colors.Length == 0) return TintColor.Magenta;
        return colors[Random.Range(0, colors.Length)];
    }

    TintColor[] GetColors(GENDER gender)
    {
        switch (gender)
        {
            case GENDER.Male: return maleColors;
            case GENDER.Female: return femaleColors;
            default: return null;
        }
    }
}
