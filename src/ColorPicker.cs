/*
 * When its toggle is switched on, looks up the colour at a fixed index for a gender in the colour
 * database and applies its main and secondary tints to the character being created.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorPicker : MonoBehaviour 
{
    public int colorIndexInDatabase;
    public GENDER gender;

    Toggle toggle;

    void Awake()
    {
        toggle = GetComponent<Toggle>();

        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(OnValueChanged);
    }

    public void OnValueChanged(bool active)
    {
        if(active)
        {
            TintColor color = ColorDatabase.Instance.GetColor(colorIndexInDatabase, gender); 
            CharacterCreateManager.Instance.SetColor(color.mainColor, color.secondaryColor);
        }
    }
}
