/*
 * Loads a per-scene JSON table of localized strings and chooses fonts for two languages, the app
 * language and a secondary one. Awake first reads both languages from PlayerPrefs, defaulting to
 * the device language, then loads Languages/<scene name>/<culture name> from Resources into a
 * key-to-string dictionary. GetString and the static ...S wrappers look keys up there and return
 * an empty string for unknown keys. The setters only persist a choice; the in-memory languages are
 * read back only in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class Localizer : SingletonMonoBehaviour < Localizer > {
    

    /// <summary>
    /// One font per language, assigned in the Inspector; GetFontForLanguage falls back to enFont
    /// for any language without its own field.
    /// </summary>
    public UnityEngine.Font enFont;
    public UnityEngine.Font bgFont;
    public UnityEngine.Font zhFont;
    public UnityEngine.Font krFont;
    public UnityEngine.Font jpFont;
    public UnityEngine.Font itFont;
    public UnityEngine.Font frFont;
    public UnityEngine.Font deFont;
    public UnityEngine.Font ruFont;
    

    public SystemLanguage AppLanguage
    {
        get { return appLanguage; }
    }

    public SystemLanguage SecondaryLanguage
    {
        get { return secondaryLanguage; }
    }

	private SystemLanguage appLanguage = SystemLanguage.English;
    private SystemLanguage secondaryLanguage = SystemLanguage.English;
    /// <summary>
    /// Starts empty, so lookups return empty strings when no file exists for the scene or language.
    /// </summary>
    private Dictionary<string, string> languageData = new Dictionary<string, string>();

    void Awake()
    {
        GetLanguage();
        LoadData();
    }

    public string GetString(string key)
    {
        if (string.IsNullOrEmpty(key) || !languageData.ContainsKey(key))
            return string.Empty;
        return languageData[key];
    }

    public string GetString(string key, params object[] args)
    {
        if (string.IsNullOrEmpty(key) || !languageData.ContainsKey(key))
            return string.Empty;
        // string.Format throws a FormatException when the stored text refers to an index beyond
        // args, e.g. "{1}" with a single argument.
        return string.Format(languageData[key], args);
    }

    public void SetAppLanguage(SystemLanguage lang)
    {
        // Only saved; appLanguage is read back from this key in GetLanguage, so the change shows
        // the next time a Localizer runs Awake.
        PlayerPrefs.SetInt("SystemLanguage", (int)lang);
        PlayerPrefs.Save();
    }

    public void SetSecondaryLanguage(SystemLanguage lang)
    {

        PlayerPrefs.SetInt("SecondLanguage", (int)lang);
        PlayerPrefs.Save();
    }

    public Font GetAppFont()
    {
        return GetFontForLanguage(appLanguage);
    }

    public Font GetSecondaryFont()
    {
        return GetFontForLanguage(secondaryLanguage);
    }

    public Font GetFontForLanguage(SystemLanguage lang)
    {
        // Only the plain Chinese value selects zhFont; ChineseSimplified and ChineseTraditional
        // reach the default and get enFont, although GetCultureName maps all three to one culture.
        switch (lang)
        {
            case SystemLanguage.English:
                return enFont;
            case SystemLanguage.Bulgarian:
                return bgFont;
            case SystemLanguage.Chinese:
                return zhFont;
            case SystemLanguage.Korean:
                return krFont;
            case SystemLanguage.Japanese:
                return jpFont;
            case SystemLanguage.Italian:
                return itFont;
            case SystemLanguage.French:
                return frFont;
            case SystemLanguage.German:
                return deFont;
            case SystemLanguage.Russian:
                return ruFont;
            default:
                return enFont;
        }
    }

    public Font[] GetActiveFonts()
    {
        // Index 0 is the app font, index 1 the secondary font; both can be the same object.
        return new Font[] { GetAppFont(), GetSecondaryFont() };
    }

    public SystemLanguage[] GetActiveLanguages()
    {
        return new SystemLanguage[] { appLanguage, secondaryLanguage };
    }

    public void LoadData()
    {
        
        // Example: in a scene named HomeScene with German as the app language this loads the
        // TextAsset at Resources/Languages/HomeScene/de-DE.
        TextAsset jsonData = Resources.Load(string.Format("Languages/{0}/{1}", Application.loadedLevelName, GetCultureName(AppLanguage)), typeof(TextAsset)) as TextAsset;
        if (jsonData == null)
        {
            Debug.Log("Localization file for: " + Application.loadedLevelName + " does not exist!");
            // When no file exists, the previously loaded table stays in place.
            return;
        }

        // Replaces the whole table; the JSON must be one flat object mapping string keys to string
        // values.
        languageData = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData.text);
        jsonData = null;
        // Drops the reference first so the TextAsset counts as unused and can be unloaded.
        Resources.UnloadUnusedAssets();
    }

    void GetLanguage()
    {
        // The cast reverses the int stored by SetAppLanguage; with no saved value the device
        // language is used.
        appLanguage = (SystemLanguage)PlayerPrefs.GetInt("SystemLanguage", (int)Application.systemLanguage);
        secondaryLanguage = (SystemLanguage)PlayerPrefs.GetInt("SecondLanguage", (int)Application.systemLanguage);
    }

    public static string GetStringS(string key)
    {
        return Instance.GetString(key);
    }

    public static string GetStringS(string key, params object[] args)
    {
        return Instance.GetString(key, args);
    }

    public static Font GetAppFontS()
    {
        return Instance.GetAppFont();
    }

    public static Font GetSecondaryFontS()
    {
        return Instance.GetSecondaryFont();
    }

    public static string GetCultureName(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.Bulgarian:
                return "bg-BG";
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                // All three Chinese variants share one culture folder.
                return "zh-CHS";
            case SystemLanguage.English:
                return "en-US";
            case SystemLanguage.French:
                return "fr-FR";
            case SystemLanguage.German:
                return "de-DE";
            case SystemLanguage.Italian:
                return "it-IT";
            case SystemLanguage.Japanese:
                return "ja-JP";
            case SystemLanguage.Korean:
                return "ko-KR";
            case SystemLanguage.Portuguese:
                return "pt-BR";
            case SystemLanguage.Russian:
                return "ru-RU";
            case SystemLanguage.Spanish:
                return "es-ES";
            case SystemLanguage.Turkish:
                return "tr-TR";
            // Any unlisted language loads the en-US file; Portuguese, Spanish and Turkish have
            // cultures here but no font field.
            default:
                return "en-US";
        }
    }
}
