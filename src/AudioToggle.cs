using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

/// <summary>
/// Provides utility functions to turn an audio mixer on or off. It's assumed that turning off a 
/// loop, actually mutes a group, whereas other audio mixer groups which are playing one shots will simply be silenced.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class AudioToggle : MonoBehaviour
{
    private const float muteVolume = -80f;

    public AudioMixer audioMixer;
    public string audioParamName;
    
    private float defaultVolume;
    private Toggle toggle;

    void Start()
    {
        // The mixer's own value is taken as the "on" volume: cleared first, as an earlier scene may
        // have left it at the mute level, and read before ChangeState can set that level.
        audioMixer.ClearFloat(audioParamName);
        audioMixer.GetFloat(audioParamName, out defaultVolume);

        //should tell us when the toggle should listens
        toggle = GetComponent<Toggle>();
        // Removing first keeps a single listener if Start logic is ever run again.
        toggle.onValueChanged.RemoveListener(ChangeState);
        toggle.onValueChanged.AddListener(ChangeState);
        
        //for loading state
        bool on = PlayerPrefsProxy.GetBool(string.Format("{0}_{1}", Application.loadedLevelName, audioParamName), true);
        // Setting isOn may already fire ChangeState via the listener; the explicit call covers the
        // case where the value did not change.
        toggle.isOn = on;
        ChangeState(on);
    }
    
    public void ChangeState(bool on)
    {
        if (on)
        {
            audioMixer.SetFloat(audioParamName, defaultVolume);
        }
        else
        {
            audioMixer.SetFloat(audioParamName, muteVolume);
        }
    }
	
	/// <summary>
	/// Returns true if AudioMixer volume is not at the muted level.
	/// </summary>
	public bool IsOn()
	{
		float volume;

		audioMixer.GetFloat(audioParamName, out volume);
		// Any volume above -80 dB counts as on.
		return volume > muteVolume;
	}

    public void SaveState()
    {
        // The key is per scene and parameter, e.g. "Restaurant_MusicVol", so each scene remembers
        // its own toggle.
        PlayerPrefsProxy.SetBool(string.Format("{0}_{1}", Application.loadedLevelName, audioParamName), IsOn());
        PlayerPrefs.Save();
    }

    void OnDestroy()
    {
        SaveState();
    }
}
