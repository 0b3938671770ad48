/*
 * Tints a character by giving renderers whose material matches a source material one per-component
 * copy of that source, with two colour properties set. TintColor pairs a name with a main and a
 * secondary colour and offers preset tints. Start applies the serialized tint, and later SetColor
 * calls reuse the same copy.
 */
using UnityEngine;
using System;

[Serializable]
public struct TintColor
{
    public string name;
    public Color mainColor;
    public Color secondaryColor;

    public TintColor(string name, Color main, Color secondary)
    {
        this.name = name;
        this.mainColor = main;
        this.secondaryColor = secondary;
    }

    public static TintColor DefaultMaleTint
    {
        get { return new TintColor("DefaultMale_Blue", new Color(0.33f, 0.695f, 1f), new Color(0.035f, 0.16f, 0.25f)); }
    }

    public static TintColor DefaultFemaleTint
    {
        get { return new TintColor("DefaultFemale_Yellow", new Color(0.99f, 0.53f, 0.33f), new Color(0.169f, 0.25f, 0.035f)); }
    }

    public static TintColor Magenta
    {
        get { return new TintColor("Magenta", Color.magenta, Color.magenta); }
    }
}

public class CharacterColorer : MonoBehaviour 
{
    public Material source;
    public Renderer[] rendererToColor;

    private Material mtrl;

    public TintColor color = TintColor.DefaultMaleTint;

	void Start ()
    {
        SetColor(color.mainColor, color.secondaryColor);
	}
	
    public void SetColor(Color main, Color secondary)
    {
        // Without a source nothing changes, not even the stored colour.
        if (source == null) return;

        color.mainColor = main;
        color.secondaryColor = secondary;

        // Only one copy is ever made; later calls recolour it, so renderers already using it
        // update too.
        if(mtrl == null)
        {
            mtrl = new Material(source);
        }

        mtrl.SetColor("_MainColor", color.mainColor);
        mtrl.SetColor("_SecondaryColor", color.secondaryColor);

        for (int i = 0; i < rendererToColor.Length; i++)
        {
            // Names are compared up to the first '(' and trimmed, so "Body (Instance)" matches
            // "Body".
            string srcName = source.name.Split('(')[0].Trim();
            string dstName = rendererToColor[i].sharedMaterial.name.Split('(')[0].Trim();
            if (srcName != dstName) continue;
            rendererToColor[i].sharedMaterial = mtrl;
        }
    }
}
