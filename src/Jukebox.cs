/*
 * Drives an AudioSource through a list of clips and keeps a music-note particle effect in step
 * with it, so particles only start while the source is playing and unmuted. The current index
 * starts at zero and its clip is assigned in Start. NextSong and PreviousSong wrap the index
 * around the list, while RandomSong picks a clip without moving the index.
 */
using UnityEngine;

public class Jukebox : MonoBehaviour {

    public ParticleSystem notesParticles;
    public AudioClip[] songList;

    AudioSource audioSource;
    int currentSongIndex;

    void Awake()
    {
        // The AudioSource must sit on the same GameObject; fetching it in Awake makes it ready
        // before Start and any public call.
        audioSource = GetComponent < AudioSource > ();
    }

    void Start()
    {
        audioSource.clip = songList[currentSongIndex];
    }

	public void Play () {
        audioSource.Play();
        PlayParticles();
	}

    public void Stop()
    {
        if (!audioSource.isPlaying)
            return;
        audioSource.Stop();
        StopParticles();
    }

    public void Pause()
    {
        audioSource.Pause();
        notesParticles.Pause(true);
    }

    public void UnPause()
    {
        audioSource.UnPause();
        PlayParticles();
    }

    public void Mute()
    {
        audioSource.mute = true;
        StopParticles();
    }

    public void Unmute()
    {
        audioSource.mute = false;
        PlayParticles();
    }

    public void NextSong()
    {
        Stop();
        currentSongIndex++;
        // Wraps past the end, e.g. with 3 songs index 2 becomes 3, then 3 % 3 = 0.
        currentSongIndex = currentSongIndex % songList.Length;
        audioSource.clip = songList[currentSongIndex];
        Play();
    }

    public void PreviousSong()
    {
        Stop();
        currentSongIndex--;
        // Adding the length first keeps the result non-negative, e.g. with 3 songs index 0 becomes
        // -1, then (-1 + 3) % 3 = 2.
        currentSongIndex = (currentSongIndex + songList.Length) % songList.Length;
        audioSource.clip = songList[currentSongIndex];
        Play();
    }

    public void RandomSong()
    {
        Stop();
        // The integer Range excludes its upper bound, giving 0 to Length-1; currentSongIndex is
        // left as is, so Next and Previous step from the last stepped song.
        audioSource.clip = songList[Random.Range(0,songList.Length)];
        Play();
    }

    public void PlayParticles()
    {
        if (notesParticles == null || audioSource.mute || !audioSource.isPlaying)
            return;
        
        notesParticles.Play(true);
    }

    public void StopParticles()
    {
        if (notesParticles == null)
            return;
        notesParticles.Stop(true);
    }

}
