/*
 * Behaviour tree node that starts eating through the animator. If animator layer 1 is not already
 * in the Eating state, it fires the Hungry trigger. Either way it reports SUCCESS at once.
 */
namespace Lanvano.BehaviourTree
{
    using UnityEngine;

    public class Eating : Node
    {

        private Animator agentAnimator = null;
        private int state_EatingHash = 0;
        private int param_HungryHash = 0;

        public Eating(Animator argAnimator)
        {
            agentAnimator = argAnimator;

            // The state and parameter names are hashed once here, so each update compares and sets
            // integers.
            state_EatingHash = Animator.StringToHash("Eating");
            param_HungryHash = Animator.StringToHash("Hungry");

        }

        protected override BEHAVE_STATE Update(Blackboard blackboard)
        {
            // Index 1 reads the animator's second layer, not the base layer.
            AnimatorStateInfo stateInfo = agentAnimator.GetCurrentAnimatorStateInfo(1);
            bool isCurrentlyEating = stateInfo.shortNameHash == state_EatingHash;

            if (isCurrentlyEating)
            {
                return BEHAVE_STATE.SUCCESS;
            }
            else
            {
                agentAnimator.SetTrigger(param_HungryHash);
                return BEHAVE_STATE.SUCCESS;
            }
        }
    }
}
