/*
 * A UI Text that takes its font and string from the Localizer singleton on Start, filling the
 * string's placeholders from localizationArgs.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : Text {

    public string localizationKey;
    public string[] localizationArgs;

    protected override void Start()
    {
        base.Start();
        font = Localizer.Instance.GetAppFont();
        UpdateText(localizationArgs);
    }

    public void UpdateText(params object[] args)
    {
        // An empty or unknown key gives an empty string; args fill the {0}, {1} placeholders of
        // the stored text.
        text = Localizer.Instance.GetString(localizationKey, args);
    }
}
