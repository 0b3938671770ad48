/*
 * Condition node that succeeds once per random interval of 10 to 120 seconds, fixed for each
 * instance, and fails in between.
 */
using UnityEngine;

namespace Lanvano.BehaviourTree
{
    public class Hunger : Node
    {

        private float hungerInterval = 0f;
        private float lastTimeEating = 0f;

        public Hunger()
        {
            hungerInterval = Random.Range(10f, 120f);
            lastTimeEating = 0f;
        }

        protected override BEHAVE_STATE Update(Blackboard blackboard)
        {
            if (Time.time - lastTimeEating > hungerInterval)
            {
                // Resetting on success restarts the interval, so the first success comes one
                // interval after time zero.
                lastTimeEating = Time.time;
                return BEHAVE_STATE.SUCCESS;
            }
            return BEHAVE_STATE.FAILURE;
        }
    }
}
