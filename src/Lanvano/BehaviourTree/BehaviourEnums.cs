namespace Lanvano.BehaviourTree
{
	/// <summary>
	/// The state a node reports after a tick.
	/// </summary>
	public enum BEHAVE_STATE
	{
		INVALID,
		SUCCESS,
		FAILURE,
		RUNNING,
		TERMINATED
	}

	/// <summary>
	/// How many children of a Parallel must succeed (or fail) for it to succeed (or fail).
	/// </summary>
	public enum RETURN_POLICY
	{
		REQUIRE_ONE,
		REQUIRE_ALL
	}
}
