using UnityEngine;

namespace Lanvano.BurgerMaker
{
    /// <summary>
    /// A customer; its animator states play their sounds through it.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class BurgerCustomerController : MonoBehaviour
    {
        private AudioSource audioSource;

        void Awake()
        {
            audioSource = GetComponent<AudioSource>();
        }

        public void PlayAudio(AudioClip clip)
        {
            if (clip != null) audioSource.PlayOneShot(clip);
        }
    }
}
