/*
 * Central audio access for BurgerMaker. Other code calls it to play one-shot effects, to control
 * music through the Jukebox, and to pause, resume or stop sources together. Effect clips share
 * effectsAudioSource, so overlapping one-shots mix, while the level result clips play on
 * musicAudioSource. ChangeState switches the jukebox sound and its particles together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvano.BurgerMaker
{
    /// <summary>
    /// Audio manager in BurgerMaker. This component is attached to AudioManager object.
    /// </summary>
    public class BurgerAudioManager : SingletonMonoBehaviour<BurgerAudioManager>
    {
        public Toggle audioToggle;

        public Jukebox jukebox;
        public AudioSource effectsAudioSource;
        public AudioSource musicAudioSource;
        public AudioSource timerAudioSource;
        public AudioSource mouseAudioSource;
        
        public AudioClip button;
        public AudioClip sauce;
        public AudioClip defaultIngredient;
        public AudioClip pickupIngredient;
        public AudioClip lockedIngredient;
        public AudioClip trashOpen;
        public AudioClip trashClose;
        
        public AudioClip coinsGet;
        public AudioClip coinsDrop;

        public AudioClip levelComplete;
        public AudioClip levelFailed;

        public AudioClip[] mouseHitSounds;

        /// <summary>
        /// Only the jukebox and its particles follow this state. The effects, timer and mouse
        /// sources are untouched.
        /// </summary>
        public void ChangeState(bool enabled)
        {
            if (enabled)
            {
                jukebox.Unmute();
                jukebox.PlayParticles();
            }
            else
            {
                jukebox.Mute();
                jukebox.StopParticles();
            }
        }

        public void StartMusic()
        {
            jukebox.Play();
        }

        public void StopMusic()
        {
            jukebox.Stop();
        }

        /// <summary>
        /// Stops the jukebox and the effects, timer and mouse sources. musicAudioSource is not
        /// stopped here, so a level-result clip playing on it continues.
        /// </summary>
        public void StopAllSounds()
        {
            jukebox.Stop();
            effectsAudioSource.Stop();
            timerAudioSource.Stop();
            mouseAudioSource.Stop();
        }

        /// <summary>
        /// PauseAllSounds and UnPauseAllSounds act on the same four targets, so changes to one
        /// belong in the other.
        /// </summary>
        public void PauseAllSounds()
        {
            jukebox.Pause();
            effectsAudioSource.Pause();
            timerAudioSource.Pause();
            mouseAudioSource.Pause();
        }

        public void UnPauseAllSounds()
        {
            jukebox.UnPause();
            effectsAudioSource.UnPause();
            timerAudioSource.UnPause();
            mouseAudioSource.UnPause();
        }

        /// <summary>
        /// Ketchup, Mayonnaise and Mustard share the sauce clip. Every other Ingredient value plays
        /// defaultIngredient.
        /// </summary>
        public void PlayIngredient(Ingredient type)
        {
            switch (type)
            {
                case Ingredient.Ketchup:
                case Ingredient.Mayonnaise:
                case Ingredient.Mustard:
                    effectsAudioSource.PlayOneShot(sauce);
                    break;
                default:
                    effectsAudioSource.PlayOneShot(defaultIngredient);
                    break;
            }
        }
        
        public void PlayPickupIngredient() 
        {
            effectsAudioSource.PlayOneShot(pickupIngredient);
        }

        public void PlayLockedIngredient()
        {
            effectsAudioSource.PlayOneShot(lockedIngredient);
        }

        public void PlayTrashOpen()
        {
            effectsAudioSource.PlayOneShot(trashOpen);
        }

        public void PlayTrashClose()
        {
            effectsAudioSource.PlayOneShot(trashClose);
        }

        public void PlayButton()
        {
            effectsAudioSource.PlayOneShot(button);
        }

        public void PlayCoinsGet()
        {
            // Both coin clips play at half the source's volume.
            effectsAudioSource.PlayOneShot(coinsGet, 0.5f);
        }

        public void PlayCoinsDrop()
        {
            effectsAudioSource.PlayOneShot(coinsDrop, 0.5f);
        }

        public void PlayMouseHitSound() 
        {
            // The integer Random.Range excludes its max, so the index runs from 0 to Length-1. The
            // array must hold at least one clip, since Range(0,0) returns 0.
            effectsAudioSource.PlayOneShot(mouseHitSounds[Random.Range(0, mouseHitSounds.Length)], 0.7f);
        }

        public void PlayLevelComplete()
        {
            musicAudioSource.PlayOneShot(levelComplete);
        }

        public void PlayLevelFailed()
        {
            musicAudioSource.PlayOneShot(levelFailed);
        }

        /// <summary>
        /// Flushes PlayerPrefs when this manager is destroyed, so values set during play are
        /// written out.
        /// </summary>
        void OnDestroy()
        {
            PlayerPrefs.Save();
        }
    }
}
