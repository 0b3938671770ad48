/*
 * Checks that a BehTest walker, given a target five units ahead, ends within half a unit of it
 * after three seconds of 0.1-second frames.
 */
using UnityEngine;
using Xunit;

public class BehaviourTreeTests
{
	public BehaviourTreeTests() { EngineLoop.Reset(); }

	[Fact]
	public void BehTestWalksToItsTargetThroughTheStandIn()
	{
		var target = new GameObject("Target").transform;
		target.position = new Vector3(0, 0, 5);
		var walker = new GameObject("Walker").AddComponent<BehTest>();
		walker.targetPos = target;
		EngineLoop.Run(3f, 0.1f);
		Assert.True(Vector3.Distance(walker.transform.position, target.position) <= 0.5f);
	}
}
