/*
 * The first instance becomes Instance, indexes its clips by clip name in Start, and plays a clip
 * on request.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExplorationSpeaker : MonoBehaviour {

    private static ExplorationSpeaker instance;

	public AudioClip[] clips;
	private Dictionary<string, AudioClip> audioClips;
	private AudioSource audio;

    void Awake () {
        // Later instances return here and keep no AudioSource.
        if(instance) { return; }
        instance = this;

        audio = GetComponent<AudioSource>();
    }

    void Start () {
        audioClips = new Dictionary<string, AudioClip>(clips.Length);
        for(int i = 0; i < clips.Length; i++) {
            // Add throws if two clips share a name.
            audioClips.Add(clips[i].name, clips[i]);
        }
    }

    public static ExplorationSpeaker Instance {
        get {
            return instance;
        }
    }

    public void PlayAudio (string key) {
        // Keys must match a clip name exactly; unknown keys are ignored, and the table exists only
        // after Start.
        if(!audioClips.ContainsKey(key)) {return;}
        
        // Stops the source before starting the new clip.
        audio.Stop();
        audio.PlayOneShot(audioClips[key]);
    }
}
