/*
 * Behaviour tree node that stops a NavMeshAgent for a random time between two bounds. It reports
 * RUNNING until that time has passed, then resumes the agent and reports SUCCESS.
 */
namespace Lanvano.BehaviourTree
{
    using UnityEngine;

    public class AgentTimer : Node
    {
        private float minDelay     = 0f;
        private float maxDelay     = 0f;
        private float delay        = 0f;
        private float currentTime  = 0f;
        private NavMeshAgent agent = null;

        public AgentTimer(float argMinDelay, float argMaxDelay, NavMeshAgent agent)
        {
            this.agent = agent;
            // Ordering the arguments lets the bounds be passed in either order.
            minDelay = Mathf.Min(argMinDelay, argMaxDelay);
            maxDelay = Mathf.Max(argMaxDelay, argMinDelay);
        }

        protected override void OnInitialize()
        {
            // A new delay is drawn each time OnInitialize runs, and the agent is stopped for that
            // delay.
            delay = Random.Range(minDelay, maxDelay);
            currentTime = 0;
            agent.Stop();
        }

        protected override BEHAVE_STATE Update(Blackboard blackboard)
        {
            currentTime += Time.deltaTime;

            // The check uses <=, so the node succeeds on the first update after the time exceeds
            // the delay.
            if (currentTime <= delay)
            {
                return BEHAVE_STATE.RUNNING;
            }

            agent.Resume();
            return BEHAVE_STATE.SUCCESS;
        }
    }
}
