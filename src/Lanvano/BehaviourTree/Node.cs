/*
 * Base of every tree node. Tick wraps the subclass's Update and stores the result in State. It
 * calls OnInitialize whenever the node starts from any state other than running. It calls
 * OnTerminate whenever Update returns anything but RUNNING.
 */
using UnityEngine;

namespace Lanvano.BehaviourTree
{
	public abstract class Node
	{
		BEHAVE_STATE state;
		
		public BEHAVE_STATE State 
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
			}
		}
		
		public Node()
		{
			state = BEHAVE_STATE.INVALID;
		}

		protected abstract BEHAVE_STATE Update(Blackboard blackboard);

		protected virtual void OnInitialize()
		{
		}

		protected virtual void OnTerminate(BEHAVE_STATE status)
		{
		}

		public BEHAVE_STATE Tick(Blackboard blackboard)
		{
			if(state != BEHAVE_STATE.RUNNING)
			{
				OnInitialize();
			}
			state = Update(blackboard);
			if(state != BEHAVE_STATE.RUNNING)
			{
				OnTerminate(state);
			}
			return state;
		}

		/// <summary>
		/// Parents use this to stop a running child. The state becomes TERMINATED, so the next Tick
		/// initializes the child again.
		/// </summary>
		public void Terminate()
		{
			OnTerminate(BEHAVE_STATE.TERMINATED);
			state = BEHAVE_STATE.TERMINATED;
		}

		public void Reset()
		{
			state = BEHAVE_STATE.INVALID;
		}

		public bool IsRunning()
		{
			return (state == BEHAVE_STATE.RUNNING);
		}

		public bool IsFinished()
		{
			return (state == BEHAVE_STATE.SUCCESS || state == BEHAVE_STATE.FAILURE);
		}
	}
}
