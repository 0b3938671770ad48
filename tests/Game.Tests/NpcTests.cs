/*
 * Tests NPC behaviour components and the behaviour-tree node types. The constructor resets
 * EngineLoop and builds one speech bubble whose Text child holds the line and whose offset is 2
 * up. It registers that bubble as the manager's default and makes a Player-tagged collider. Enter
 * moves that player in front of an NPC and sends OnTriggerEnter, and Greet adds one frame and
 * reports whether the bubble shows. The tree tests use Step, a child that returns scripted
 * results, and Tick, which runs a node under a new BehaviourTree so counts carry over between
 * calls on the same nodes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lanvano.BehaviourTree;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using S = Lanvano.BehaviourTree.BEHAVE_STATE;

public class NpcTests
{
	/// <summary>
	/// These are the greetings the bubble may show; AssertBubbleOver requires its text to be one of
	/// them.
	/// </summary>
	static readonly string[] Lines = { "Hello!", "Hi There!", "Nice clothes!", "I like your style!", "How are you doing?",
		"What's new?", "Waz up?", "Where is the restaurant?", "Woo hoo!", "Party at Mirela's place tonight!" };
	/// <summary>
	/// Three corners of a 4 by 4 right triangle, used for the looping path and the patrol
	/// waypoints.
	/// </summary>
	static readonly Vector3[] Corners = { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 0, 4) };
	readonly SpeechBubble bubble;
	readonly Text text;
	readonly Collider player;
	readonly AudioClip[] clips = { AudioClip.Create("hi", 1f), AudioClip.Create("hey", 1f) };

	public NpcTests()
	{
		EngineLoop.Reset();
		var b = new GameObject("Bubble");
		text = new GameObject("Text").AddComponent<Text>();
		text.transform.SetParent(b.transform);
		bubble = b.AddComponent<SpeechBubble>();
		// baseOffset is the bubble's serialized inspector field, set as the scene would
		typeof(SpeechBubble).GetField("baseOffset", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bubble, Vector3.up * 2);
		new GameObject("Bubbles").AddComponent<SpeechBubbleManager>().defaultBubble = bubble;
		player = new GameObject("Player") { tag = "Player" }.AddComponent<BoxCollider>();
	}

	static GameObject Npc(Vector3 at)
	{
		var go = new GameObject("Npc");
		go.transform.position = at;
		go.AddComponent<AudioSource>();
		return go;
	}

	static NavigationPath Path()
	{
		var path = new GameObject("Path").AddComponent<NavigationPath>();
		// The path is circular, so after the last corner it goes back to Corners[0].
		path.circular = true;
		foreach (var c in Corners)
		{
			var w = new GameObject("Waypoint").AddComponent<NavigationWaypoint>();
			w.transform.position = c;
			path.AddWaypoint(w);
		}
		return path;
	}

	// The host's trigger: the player enters the NPC's trigger at that distance.
	void Enter(Component npc, float distance)
	{
		// The player is placed distance units ahead on +z.
		player.transform.position = npc.transform.position + Vector3.forward * distance;
		npc.SendMessage("OnTriggerEnter", player);
	}

	bool Greet(Component npc, float distance)
	{
		Enter(npc, distance);
		EngineLoop.Frame(0.1f);
		return bubble.gameObject.activeSelf;
	}

	void AssertBubbleOver(Component npc)
	{
		Assert.True(bubble.gameObject.activeSelf);
		Assert.Contains(text.text, Lines);
		// The check uses exact equality: the bubble sits exactly 2 above the NPC every frame.
		Assert.True(bubble.transform.position == npc.transform.position + Vector3.up * 2);
	}

	[Theory, InlineData(true), InlineData(false)]
	public void WanderingNpcWalksItsPathPausesAndGreets(bool linear)
	{
		var npc = Npc(Corners[0]).AddComponent<AIEntityWander>();
		npc.linear = linear;
		npc.path = Path();
		npc.audioSrc = npc.GetComponent<AudioSource>();
		npc.clips = clips;
		var agent = npc.GetComponent<NavMeshAgent>();
		var anim = npc.GetComponent<Animator>();
		// The Idle state is defined so the NPC has an animator state to be in.
		anim.DefineState("Idle", 0, "Idle", 1f); // undamped Speed
		anim.Play("Idle", 0);
		var dests = new List<Vector3>();
		var speeds = new HashSet<float>();
		float still = 0, longest = 0, greeted = 0;
		// The loop runs 400 frames of 0.1 s, greeting once, after 12 s, on a frame when the agent
		// has stopped at a waypoint.
		while (Time.time < 40f)
		{
			bool greet = greeted == 0 && Time.time > 12f && agent.remainingDistance == 0; // while it pauses
			if (greet) Enter(npc, 3f);
			Vector3 before = npc.transform.position;
			EngineLoop.Frame(0.1f);
			if (greet) greeted = Time.time;
			float since = Time.time - greeted;
			if (greeted > 0 && since < 2.95f) AssertBubbleOver(npc); // follows the NPC, walking again
			// The bubble shows for about 3 s, so it must be gone between 3.05 and 3.15 s.
			if (greeted > 0 && since > 3.05f && since < 3.15f) Assert.False(bubble.gameObject.activeSelf);
			if (dests.Count == 0 || dests[dests.Count - 1] != agent.destination) dests.Add(agent.destination);
			speeds.Add(anim.GetFloat("Speed"));
			still = npc.transform.position == before ? still + 0.1f : 0;
			longest = Mathf.Max(longest, still);
		}
		// The NPC starts on Corners[0], so in-order walking visits 1, 2, 0, 1 and so on.
		var order = Enumerable.Range(0, dests.Count).Select(i => Corners[(i + 1) % 3]);
		// Random order must break the cycle somewhere over these many destinations, and linear
		// order must follow it exactly.
		Assert.Equal(linear, dests.SequenceEqual(order));
		Assert.All(dests, d => Assert.Contains(d, Corners));
		Assert.True(dests.Count > 6 && Enumerable.Range(1, dests.Count - 1).All(i => dests[i] != dests[i - 1]));
		// The longest stillness of 1 to 5.3 s shows it stops after arriving and always walks on
		// again.
		Assert.InRange(longest, 1f, 5.3f); // stops after arrivals, always resumes
		Assert.Equal(new HashSet<float> { 0f, 0.6f }, speeds); // capped at walk speed
		Assert.Contains(npc.audioSrc.played.Single(), clips);
	}

	[Fact]
	public void HungerSetsHungryUnlessEatingPlaysOnLayerOne()
	{
		var hungry = Npc(Corners[0]).AddComponent<AIEntityWander>();
		var eating = Npc(Corners[0]).AddComponent<AIEntityWander>();
		hungry.path = eating.path = Path();
		eating.GetComponent<Animator>().Play("Eating", 1);
		// No Hungry trigger by 9 s. By 139 s the idle NPC has one, and the NPC playing Eating on
		// layer 1 does not.
		EngineLoop.Run(9f);
		Assert.False(hungry.GetComponent<Animator>().GetTrigger("Hungry"));
		EngineLoop.Run(130f);
		Assert.True(hungry.GetComponent<Animator>().GetTrigger("Hungry"));
		Assert.False(eating.GetComponent<Animator>().GetTrigger("Hungry"));
	}

	[Fact]
	public void StandingNpcGreetsNearbyPlayerOnceInTenSeconds()
	{
		var npc = Npc(new Vector3(2, 0, 3)).AddComponent<AIEntityStand>();
		npc.audioSrc = npc.GetComponent<AudioSource>();
		npc.clips = clips;
		EngineLoop.Run(5f);
		// At 5 s no greeting, because the first 10 s of the game have no greetings.
		Assert.False(Greet(npc, 5f)); // not in the first 10 s of the game
		EngineLoop.Run(6f);
		// At 11 s the player 20 away gets no greeting; at 5 away the player is greeted.
		Assert.False(Greet(npc, 20f));
		Assert.True(Greet(npc, 5f));
		AssertBubbleOver(npc);
		Assert.Contains(npc.audioSrc.played.Single(), clips);
		EngineLoop.Run(3f);
		Assert.False(bubble.gameObject.activeSelf);
		EngineLoop.Run(5f);
		// Eight seconds after the greeting a new one is refused. Thirteen seconds after, it is
		// allowed and plays a second clip.
		Assert.False(Greet(npc, 5f)); // within 10 s of the last greeting
		EngineLoop.Run(5f);
		Assert.True(Greet(npc, 5f));
		Assert.Equal(2, npc.audioSrc.played.Count);
		Assert.Equal(0f, npc.GetComponent<Animator>().GetFloat("Speed"));
		Assert.True(npc.transform.position == new Vector3(2, 0, 3));
	}

	[Fact]
	public void PatrollingNpcWalksTheLoopWaitingAtEachWaypoint()
	{
		var go = Npc(new Vector3(0, 0, -4));
		var npc = go.AddComponent<AIEntity>();
		go.AddComponent<CharacterAgent>();
		var agent = go.GetComponent<NavMeshAgent>();
		agent.stoppingDistance = 0.3f;
		npc.pathWaypoints = Corners.Select(c => { var t = new GameObject("Waypoint").transform; t.position = c; return t; }).ToArray();
		// Running sets the agent speed to 4, which is checked at every new destination.
		npc.running = true;
		npc.minWaitValue = 2f;
		npc.maxWaitValue = 3f;
		var sent = new List<float>();
		var dests = new List<Vector3>();
		while (Time.time < 30f)
		{
			Vector3 before = go.transform.position, was = agent.destination;
			EngineLoop.Frame(0.1f);
			if (agent.destination == was) continue;
			// A new destination is given only once the NPC is within the 0.3 stopping distance of
			// the old one.
			if (dests.Count > 0) Assert.True(Vector3.Distance(before, was) < 0.3f);
			sent.Add(Time.time);
			dests.Add(agent.destination);
			Assert.Equal(4f, agent.speed);
		}
		// The waypoints are visited in order, wrapping from the last back to the first.
		Assert.Equal(Enumerable.Range(0, dests.Count).Select(i => Corners[i % 3]), dests);
		Assert.True(dests.Count > 8);
		for (int i = 1; i < sent.Count; i++) Assert.InRange(sent[i] - sent[i - 1], 2f, 3.15f);
	}

	// Child that returns its scripted results in turn (the last one repeats) and counts its starts and ticks.
	class Step : Node
	{
		readonly Queue<S> results;
		public int starts, ticks;
		public S ended;
		public Step(params S[] r) { results = new Queue<S>(r); }
		protected override void OnInitialize() { starts++; }
		/// <summary>
		/// Each result before the last is dequeued; the last is only peeked, so it repeats.
		/// </summary>
		protected override S Update(Blackboard b) { ticks++; return results.Count > 1 ? results.Dequeue() : results.Peek(); }
		protected override void OnTerminate(S s) { ended = s; }
	}

	static S Tick(Node root, int times = 1)
	{
		// A new tree each call shares the node objects, so their state and counts carry over
		// between Tick calls.
		var tree = new BehaviourTree();
		tree.SetRoot(root);
		S s = S.INVALID;
		// With times 0 the result stays INVALID.
		for (int i = 0; i < times; i++) s = tree.Tick();
		return s;
	}

	[Fact]
	public void RunningChildIsResumedNotRestarted()
	{
		Step done = new Step(S.SUCCESS), walk = new Step(S.RUNNING, S.RUNNING, S.SUCCESS);
		Assert.Equal(S.SUCCESS, Tick(new Sequence(done, walk), 3));
		// The finished first child is not ticked again. The running child is started once and
		// ticked on all three calls.
		Assert.Equal((1, 1, 3), (done.ticks, walk.starts, walk.ticks));
	}

	[Fact]
	public void SelectorFailsOnlyWhenAllFail()
	{
		Step last = new Step(S.SUCCESS);
		Assert.Equal(S.SUCCESS, Tick(new Selector(new Step(S.FAILURE), new Step(S.FAILURE), last)));
		// The selector stops at the first success, so the last child is ticked once.
		Assert.Equal(1, last.ticks);
		Assert.Equal(S.RUNNING, Tick(new Selector(new Step(S.FAILURE), new Step(S.RUNNING))));
		Assert.Equal(S.FAILURE, Tick(new Selector(new Step(S.FAILURE), new Step(S.FAILURE))));
	}

	[Fact]
	public void ParallelRequireOneSucceedsOnFirstSuccessAndTerminatesRunningChildren()
	{
		Step walk = new Step(S.RUNNING), greet = new Step(S.FAILURE, S.SUCCESS);
		var para = new Parallel(RETURN_POLICY.REQUIRE_ONE, RETURN_POLICY.REQUIRE_ALL, walk, greet);
		// Success needs one child and failure needs all of them, so one failure beside a running
		// child gives RUNNING.
		Assert.Equal(S.RUNNING, Tick(para)); // one failure of two is not failure
		// The node is ticked directly with a new blackboard. Greet's second result succeeds, which
		// ends the parallel and terminates walk.
		Assert.Equal(S.SUCCESS, new Sequence(para, new Step(S.SUCCESS)).Tick(new Blackboard()));
		Assert.Equal((S.TERMINATED, S.TERMINATED), (walk.State, walk.ended));
		Assert.Equal(S.FAILURE, Tick(new Parallel(RETURN_POLICY.REQUIRE_ONE, RETURN_POLICY.REQUIRE_ALL, new Step(S.FAILURE), new Step(S.FAILURE))));
	}

	// In any shuffled order the long child is started once and runs to its end before the composite finishes.
	[Fact]
	public void RandomCompositesFinishTheirRunningChildBeforeMovingOn()
	{
		// Seeding Unity's random makes the twenty shuffled orders the same on every run.
		Random.InitState(3);
		for (int run = 0; run < 20; run++)
		{
			Step seqLong = new Step(S.RUNNING, S.RUNNING, S.SUCCESS), selLong = new Step(S.RUNNING, S.RUNNING, S.FAILURE);
			Node seq = new RandomSequence(new Step(S.SUCCESS), seqLong, new Step(S.SUCCESS));
			Node sel = new RandomSelector(new Step(S.FAILURE), selLong, new Step(S.FAILURE));
			Assert.Equal(S.SUCCESS, Tick(seq, 3));
			Assert.Equal(S.FAILURE, Tick(sel, 3));
			Assert.Equal((1, 3, 1, 3), (seqLong.starts, seqLong.ticks, selLong.starts, selLong.ticks));
		}
	}

	[Fact]
	public void UntilFailRestartsAFinishedChildAndResumesARunningOne()
	{
		Step child = new Step(S.SUCCESS, S.RUNNING, S.FAILURE);
		var node = new UntilFail(child);
		// The first success restarts the child, which then returns RUNNING on the second tick.
		Assert.Equal(S.RUNNING, Tick(node, 2));
		// The child's failure on the third tick ends UntilFail with SUCCESS. The child is started
		// twice, since the running tick resumed it.
		Assert.Equal(S.SUCCESS, Tick(node));
		Assert.Equal((2, 3), (child.starts, child.ticks));
	}

	[Fact]
	public void InverterSwapsSuccessAndFailure()
	{
		Assert.Equal(S.FAILURE, Tick(new Inverter(new Step(S.SUCCESS))));
		Assert.Equal(S.SUCCESS, Tick(new Inverter(new Step(S.FAILURE))));
		// RUNNING passes through unchanged.
		Assert.Equal(S.RUNNING, Tick(new Inverter(new Step(S.RUNNING))));
	}
}
