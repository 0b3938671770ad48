/*
 * Animator state behaviour. Entering its state plays its clip through the BurgerCustomerController
 * on the Animator's GameObject, which must have that component.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Lanvano.BurgerMaker
{
    /// <summary>
    /// Put on customer prefab
    /// </summary>
    public class BurgerAnimatorSound : StateMachineBehaviour
    {
        public AudioClip sound;
        
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var controller = animator.gameObject.GetComponent<BurgerCustomerController>();
            controller.PlayAudio(sound);
        }
    }
}
