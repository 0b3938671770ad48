/*
 * Tests the player's movement controllers, climbing, follow camera, interaction components and the
 * generic state machine. Box builds a collider of a given size on a layer. Player builds the
 * player with a Rigidbody, a 1.2-tall box collider, an Animator, and a climb-trigger child that
 * looks only at layer 8. Level adds input, an event system, a main camera turned by a yaw, and
 * ground whose top is at y 1, and puts the player on it with the navigator. Tests set Input axes
 * and keys, step EngineLoop frames, and read the state machine's name, animator parameters and
 * transforms.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GlobalEventManager;

public class PlayerTests
{
	public PlayerTests() { EngineLoop.Reset(); }

	static GameObject Box(Vector3 at, Vector3 size, int layer = 0)
	{
		var g = new GameObject("Box") { layer = layer };
		g.transform.position = at;
		g.AddComponent<BoxCollider>().size = size;
		return g;
	}

	// The player prefab: body, box, animator, the climb trigger on a child ahead.
	static GameObject Player()
	{
		var p = new GameObject("Player") { tag = "Player" };
		p.AddComponent<Rigidbody>();
		var box = p.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.6f, 0); box.size = new Vector3(0.4f, 1.2f, 0.4f);
		p.AddComponent<Animator>();
		var t = new GameObject("ClimbTrigger").AddComponent<CharacterClimbTrigger>();
		t.transform.SetParent(p.transform, false);
		// The trigger sits 0.4 ahead of the player's feet.
		t.transform.localPosition = new Vector3(0, 0, 0.4f);
		// Only colliders on layer 8 count as climbable, so the obstacle tests put their boxes
		// there.
		t.collisionMask = 1 << 8;
		return p;
	}

	// Input, event system, main camera turned by yaw, ground at y 1; the player walked by the navigator.
	static GameObject Level(float yaw)
	{
		new GameObject("Input").AddComponent<InputManager>();
		new GameObject("Events").AddComponent<EventSystem>().gameObject.AddComponent<TouchInputModuleEx>();
		new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.rotation = Quaternion.Euler(0, yaw, 0);
		// This ground spans x -2 to 3 and z -2 to 2, and its top is at y 1.
		Box(new Vector3(0.5f, 0.5f, 0), new Vector3(5, 1, 4));
		var p = Player();
		p.transform.position = Vector3.up;
		p.AddComponent<CharacterNavigatorEx>();
		EngineLoop.Frame(0.02f);
		return p;
	}

	/// <summary>
	/// Tests match substrings of the state machine's text, such as Running, Falling, Idle or
	/// Climbing.
	/// </summary>
	static string State(GameObject p) { return p.GetComponent<CharacterAgentSM>().GetStateMachine().ToString(); }
	static void Enter(GameObject t, GameObject o) { t.SendMessage("OnTriggerEnter", o.GetComponent<Collider>()); }

	[Fact]
	public void WalksCameraRelativeFallsOffTheEdgeAndLandsToIdle()
	{
		var p = Level(90);
		// The lower ground starts at the upper ground's edge at x 3, with its top at y -1.
		Box(new Vector3(11.5f, -1.5f, 0), new Vector3(17, 1, 4));
		var anim = p.GetComponent<Animator>();
		Input.SetAxis("Vertical", 0.5f);
		EngineLoop.Run(0.2f);
		Assert.Contains("Running", State(p));
		// The camera is turned 90 degrees, so forward input walks along +x, well to the side of
		// the player's initial facing.
		Assert.True(anim.GetFloat("Speed") > 1f && anim.GetFloat("Direction") > 45f);
		EngineLoop.Run(0.7f);
		Assert.True(p.transform.forward.x > 0.95f && p.transform.position.x > 1.5f);
		for (int i = 0; i < 10 && !State(p).Contains("Falling"); i++) EngineLoop.Frame(0.1f);
		Assert.Contains("Falling", State(p));
		Input.SetAxis("Vertical", 0f);
		for (int i = 0; i < 100 && State(p).Contains("Falling"); i++) EngineLoop.Frame(0.02f);
		Assert.Contains("Idle", State(p)); // on the landing step
		EngineLoop.Run(20f);
		Assert.Contains("Idle", State(p));
		// The player lands and rests on the lower top at y -1.
		Assert.Equal(-1f, p.transform.position.y, 2);
		// In an Idle-tagged animator state the turn does not reach Direction.
		anim.DefineState("Idle", 0, "Idle", 1f);
		anim.Play("Idle", 0);
		Input.SetAxis("Horizontal", 1f);
		EngineLoop.Run(0.2f);
		Assert.InRange(anim.GetFloat("Direction"), -1f, 1f);
	}

	[Fact]
	public void HoldingShiftWalksAtHalfSpeed()
	{
		var p = Level(0);
		Input.SetAxis("Vertical", 1f);
		Input.SetKey(KeyCode.LeftShift, true);
		EngineLoop.Run(0.3f);
		// Full forward input with Shift held gives a MoveInput of 5.
		Assert.Equal(5f, p.GetComponent<CharacterAgentSM>().MoveInput);
	}

	// An obstacle ahead on the climb layer: top, depth, a ceiling over the player, standing or running.
	[Theory]
	[InlineData(0.5f, 1f, false, false, 0.5f, 1f, true)]
	[InlineData(0.5f, 2f, false, false, 0.5f, 2f, false)]
	[InlineData(1f, 2f, false, true, 1f, 0f, true)]
	[InlineData(0.5f, 1f, true, false, 0f, 0f, false)]
	public void ObstacleIsMeasuredAndClimbedWhileTheAnimatorClimbs(float top, float depth, bool ceiling, bool running, float height, float width, bool climbs)
	{
		var p = Level(0);
		var anim = p.GetComponent<Animator>();
		anim.DefineState("Climb", 0, "Climb", 1f);
		Input.SetAxis("Vertical", running ? 0.5f : 0f);
		EngineLoop.Run(0.2f);
		Assert.Contains(running ? "Running" : "Idle", State(p));
		float z = p.transform.position.z;
		// The wall's near face is 0.5 ahead of the player, and its base is on the ground at y 1.
		var wall = Box(new Vector3(0, 1 + top / 2, z + 0.5f + depth / 2), new Vector3(2, top, depth), 8);
		// The ceiling spans y 3.0 to 3.2 above the player; in that case the climb is refused and
		// the obstacle is measured as 0 by 0.
		if (ceiling) Box(new Vector3(0, 3.1f, z), new Vector3(2, 0.2f, 2), 8);
		Enter(p.transform.GetChild(0).gameObject, wall);
		EngineLoop.Frame(0.02f);
		// The cases are: 0.5 high and 1 deep climbs; 2 deep is measured but refused; running at a
		// 1-high wall reads width 0 and climbs.
		Assert.Equal(height, anim.GetFloat("ObstacleHeight"), 2);
		Assert.Equal(width, anim.GetFloat("ObstacleWidth"), 2);
		Assert.Contains(climbs ? "Climbing" : "Idle", State(p));
		if (!climbs) return;
		anim.Play("Climb", 0);
		EngineLoop.Run(0.5f, 0.02f);
		Assert.Contains("Climbing", State(p));
		// The player stays upright while the Climb state plays, and leaves Climbing once the
		// animator is back in Idle.
		Assert.True(p.transform.up.y > 0.99f);
		anim.Play("Idle", 0);
		EngineLoop.Frame(0.02f);
		Assert.Contains("Idle", State(p));
	}

	// The player stands on ground at y 1; a post beside its path leaves the raised capsule clear at once. With the
	// trigger 0.8 above the feet that is a low ledge over nothing on the climb layer, measured by the post.
	[Theory]
	[InlineData(0f, 0f, 0f, "Idle")]
	[InlineData(0.8f, 0.4f, 0.5f, "Climbing")]
	public void PostBesideThePathIsNoLedgeUnlessTheTriggerIsRaised(float triggerY, float height, float width, string state)
	{
		var p = Level(0);
		var trigger = p.transform.GetChild(0);
		trigger.localPosition += Vector3.up * triggerY;
		// The post stands at x 2, beside the straight-ahead path, and 1 ahead.
		var post = Box(new Vector3(2, 1.5f, p.transform.position.z + 1), new Vector3(0.5f, 1, 0.5f), 8);
		Enter(trigger.gameObject, post);
		EngineLoop.Frame(0.02f);
		Assert.Equal(height, p.GetComponent<Animator>().GetFloat("ObstacleHeight"), 3);
		Assert.Equal(width, p.GetComponent<Animator>().GetFloat("ObstacleWidth"), 3);
		Assert.Contains(state, State(p));
	}

	[Fact]
	public void OlderControllerHandsTheObstacleToTheAnimatorWalksAndJumpsAfterItsDelay()
	{
		Box(new Vector3(0, -0.5f, 0), new Vector3(4, 1, 10));
		// The wall is on layer 8, 0.5 high, with its near face 0.5 ahead.
		var wall = Box(new Vector3(0, 0.25f, 1f), new Vector3(2, 0.5f, 1), 8);
		var p = Player();
		var agent = p.AddComponent<CharacterAgentEx>();
		agent.groundCheckMask = ~0;
		var anim = p.GetComponent<Animator>();
		var body = p.GetComponent<Rigidbody>();
		EngineLoop.Frame(0.02f);
		Enter(p.transform.GetChild(0).gameObject, wall);
		// Jump input next to the obstacle passes its size to the animator and does not lift the
		// body.
		agent.Move(Vector3.zero, true);
		Assert.Equal(0.5f, anim.GetFloat("ObstacleHeight"), 2);
		Assert.Equal(1f, anim.GetFloat("ObstacleWidth"), 2);
		Assert.Equal(0f, body.velocity.y);
		for (int i = 0; i < 30; i++) { agent.Move(new Vector3(0, 0, 0.5f), false); EngineLoop.Frame(0.02f); }
		Assert.True(anim.GetFloat("Speed") > 4f && p.transform.position.z > 1f);
		agent.Move(Vector3.zero, true);
		// After 30 frames of walking, the same jump input sets the vertical velocity to jumpPower.
		Assert.Equal(agent.jumpPower, body.velocity.y);
	}

	[Fact]
	public void OlderControllerJumpsAtADropDeeperThanItself()
	{
		// The upper ground ends at z 0.3, and the lower ground's top is 2.5 below.
		Box(new Vector3(0, -0.5f, -0.1f), new Vector3(4, 1, 0.8f));
		Box(new Vector3(0, -3f, 1), new Vector3(4, 1, 2));
		var p = Player();
		var agent = p.AddComponent<CharacterAgentEx>();
		agent.groundCheckMask = ~0;
		for (int i = 0; i < 30; i++) { agent.Move(Vector3.zero, false); EngineLoop.Frame(0.02f); }
		Assert.Equal(0f, p.transform.position.y); // standing at the edge is no jump
		agent.Move(Vector3.forward, false);
		Assert.Equal(agent.jumpPower, p.GetComponent<Rigidbody>().velocity.y);
	}

	// The camera on a player at the origin, after its 2 s swing behind it.
	static Transform FollowCamera(Transform player)
	{
		new GameObject("Input").AddComponent<InputManager>();
		var cam = new GameObject("Camera").AddComponent<CameraMovement>();
		cam.layerMask = 1 << 9;
		cam.SetPlayer(player);
		// The camera starts 2 in front of the player at height 1. After 2.1 s it sits 2.5 behind
		// at height 1, pitched 27 degrees.
		Assert.True(Vector3.Distance(player.forward * 2 + Vector3.up, cam.transform.position) < 1e-4f);
		EngineLoop.Run(2.1f);
		Assert.True(Vector3.Distance(Vector3.up + Quaternion.Euler(27, player.eulerAngles.y, 0) * new Vector3(0, 0, -2.5f), cam.transform.position) < 0.01f);
		return cam.transform;
	}

	[Fact]
	public void CameraSwingsBehindThenFollowsOrbitsAndEasesItsPitch()
	{
		var player = new GameObject("Player").transform;
		player.rotation = Quaternion.Euler(0, 90, 0);
		var cam = FollowCamera(player);
		player.position = new Vector3(3, 0, 0);
		Input.SetAxis("Vertical", 1f);
		EngineLoop.Run(1f);
		float d = Vector3.Distance(cam.position, new Vector3(3, 1, 0));
		// The player moved 3 along +x, and the camera trails on the -x side between 2 and 3.1
		// away.
		Assert.True(d >= 2f && d <= 3.1f && cam.position.x < 1.5f && Mathf.Abs(cam.position.z) < 0.01f);
		Input.SetAxis("Vertical", 0f);
		Input.SetAxis("Mouse X", 1f); Input.SetAxis("Mouse Y", 1f);
		EngineLoop.Frame(0.1f);
		// One mouse frame sets the pitch to 15. Forward walking then eases it back: 16.2 after 0.2
		// s and 27 after 4 s.
		Assert.Equal(15f, cam.eulerAngles.x, 1);
		Input.SetAxis("Mouse X", 0f); Input.SetAxis("Mouse Y", 0f);
		Input.SetAxis("Vertical", 1f);
		EngineLoop.Run(0.2f);
		Assert.Equal(16.2f, cam.eulerAngles.x, 1);
		EngineLoop.Run(4f);
		Assert.Equal(27f, cam.eulerAngles.x, 0);
		// The yaw keeps the 12 degrees added by the mouse to the starting 90.
		Assert.Equal(102f, cam.eulerAngles.y, 1);
	}

	[Theory]
	[InlineData(9, 1.571f, true)]
	[InlineData(0, 2.5f, false)]
	public void ObstacleBehindTheHeadZoomsTheCameraInAndTiltsIt(int layer, float distance, bool tilted)
	{
		var cam = FollowCamera(new GameObject("Player").transform);
		// A wall 1.5 behind the player lies across the camera's path. Only on layer 9, which is in
		// the mask, does it pull the camera in to 1.571 and tilt it.
		Box(new Vector3(0, 0, -1.5f), new Vector3(4, 4, 0.2f), layer);
		EngineLoop.Frame(0.1f);
		Assert.Equal(distance, Vector3.Distance(cam.position, Vector3.up), 2);
		Assert.Equal(tilted, cam.eulerAngles.x > 27.3f);
	}

	class Door : InteractibleObject
	{
		public GameObject by;
		/// <summary>
		/// Setting busy sets IsBusy, and OnInteract records who interacted.
		/// </summary>
		public bool busy { set { IsBusy = value; } }
		public override void OnInteract(GameObject g) { by = g; }
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ClickReachesAnInteractibleThatIsNotBusyWithThePlayer(bool busy)
	{
		var p = Level(0);
		var door = new GameObject("Door").AddComponent<Door>();
		door.busy = busy;
		EventSystem.PointerClick(door.gameObject, new PointerEventData(EventSystem.current));
		// A click reaches OnInteract with the player from Level as the interactor, unless the door
		// is busy.
		Assert.Same(busy ? null : p, door.by);
	}

	[Fact]
	public void TapOnBareGroundChangesNothing()
	{
		var p = Level(0);
		Vector3 at = p.transform.position;
		// This ground lies ahead with nothing on it to interact with.
		var ground = Box(new Vector3(0, 0.5f, 5), new Vector3(5, 1, 4));
		var tap = new PointerEventData(EventSystem.current);
		EventSystem.PointerDown(ground, tap);
		EventSystem.PointerUp(ground, tap);
		EventSystem.PointerClick(ground, tap);
		EngineLoop.Frame(0.02f);
		Assert.Equal(at, p.transform.position);
		Assert.Contains("Idle", State(p));
	}

	[Theory]
	[InlineData("Tree", 1.1f, true, true)]
	[InlineData("Rock", 1.1f, true, false)]
	[InlineData("Tree", 0.5f, false, false)]
	public void HoldingThePointerShowsTheInfoBubbleAndSaysTheName(string name, float hold, bool shown, bool heard)
	{
		var es = new GameObject("Events").AddComponent<EventSystem>();
		var info = new GameObject("Info");
		var lines = new Text[3];
		for (int i = 0; i < 3; i++) { lines[i] = new GameObject("Line").AddComponent<Text>(); lines[i].transform.SetParent(info.transform); }
		new GameObject("Bubbles").AddComponent<SpeechBubbleManager>().infoBubble = info.AddComponent<InfoBubble>();
		var speaker = new GameObject("Speaker").AddComponent<AudioSource>();
		var clip = AudioClip.Create("tree", 1f);
		speaker.gameObject.AddComponent<ExplorationSpeaker>().clips = new[] { clip };
		var o = new GameObject("Thing").AddComponent<ExplorationObject>();
		o.transform.position = new Vector3(2, 0, 0);
		// The name appears in brackets on the third line, and only Tree has a matching clip, tree.
		o.name = name; o.whatToSay = "Hi"; o.transcription = "hai";
		EngineLoop.Frame(0.1f);
		var hit = new Vector3(2, 1, -0.5f);
		var e = new PointerEventData(es) { pointerCurrentRaycast = new RaycastResult { worldPosition = hit } };
		EventSystem.PointerDown(o.gameObject, e);
		// Holding for 1.1 s shows the bubble; 0.5 s shows nothing and plays nothing.
		EngineLoop.Run(hold);
		EventSystem.PointerUp(o.gameObject, e);
		EngineLoop.Run(1f);
		Assert.Equal(shown, info.activeSelf);
		Assert.Equal(heard ? new[] { clip } : new AudioClip[0], speaker.played);
		if (!shown) return;
		Assert.Equal(new[] { "Hi", "hai", "(" + name + ")" }, System.Array.ConvertAll(lines, l => l.text));
		// The bubble is placed at the raycast's hit point.
		Assert.Equal(hit, info.transform.position);
	}

	[Fact]
	public void PlayerEnteringAnEventTriggerRaisesItsEventForEverySubscriber()
	{
		new GameObject("Events").AddComponent<GlobalEventManager>();
		var t = new GameObject("Trigger").AddComponent<InteractiveEventTrigger>();
		t.interactiveEvent = (INTERACTIVE_EVENT)2;
		var heard = new List<string>();
		GlobalInteractiveEventHandler a = ev => heard.Add("a" + (int)ev), b = ev => heard.Add("b" + (int)ev);
		GlobalInteractiveEvent += a; GlobalInteractiveEvent += b;
		// The box has no Player tag, so its entry raises nothing. The handlers are removed in
		// finally because the event is static and outlives the test.
		try { Enter(t.gameObject, Box(Vector3.zero, Vector3.one)); Enter(t.gameObject, Player()); }
		finally { GlobalInteractiveEvent -= a; GlobalInteractiveEvent -= b; }
		// Subscribers hear the event in the order they were added.
		Assert.Equal(new[] { "a2", "b2" }, heard);
	}

	class Rec : FSMState<List<string>>
	{
		readonly string n;
		public Rec(string n) { this.n = n; }
		public override void OnStateEnter(List<string> log) { log.Add(n + "+"); }
		public override void OnStateUpdate(List<string> log) { log.Add(n); }
	}

	[Fact]
	public void StateMachineTakesOnlyTheFirstTriggeredTransitionAndRunsNoUpdateThatStep()
	{
		var log = new List<string>();
		var yes = new FSMCondition(() => true);
		var a = new Rec("a");
		a.SetTransitions(new[] { new FSMTransition<List<string>>(new Rec("b"), yes), new FSMTransition<List<string>>(new Rec("c"), yes) });
		var fsm = new FSM<List<string>>(log, a);
		fsm.OnStateMachineEnter();
		fsm.OnStateMachineUpdate();
		fsm.OnStateMachineUpdate();
		// On the first update both transitions fire, but only b is taken. Entering b replaces that
		// step's update, so b first updates on the next call.
		Assert.Equal(new[] { "a+", "b+", "b" }, log);
	}

	[Fact]
	public void TriggerConditionFiresOncePerSetFlagAlsoInADeepCopy()
	{
		var flag = new System.Runtime.CompilerServices.StrongBox<bool>();
		var a = new Rec("a");
		a.SetTransitions(new[] { new FSMTransition<List<string>>(new Rec("b"), new FSMTriggerCondition(flag)) });
		// The deep copy's transition still reads the same StrongBox.
		var copy = a.DeepCopy().Transitions[0];
		Assert.False(copy.IsTriggered());
		flag.Value = true;
		Assert.True(copy.IsTriggered());
		// Reading a set flag reports true once and clears it.
		Assert.False(copy.IsTriggered() || flag.Value);
	}

	[Fact]
	public void GroundCheckSnapsDownOnlyWhenNotRising()
	{
		Box(new Vector3(0, -0.5f, 0), new Vector3(4, 1, 4));
		var p = Player();
		var agent = p.AddComponent<CharacterAgentSM>();
		// The ground's top is at 0 and the player starts 0.3 above it.
		p.transform.position = new Vector3(0, 0.3f, 0);
		EngineLoop.Frame(0.02f);
		float y = p.transform.position.y;
		agent.velocity = Vector3.up;
		agent.GroundCheck();
		// With upward velocity, GroundCheck leaves the player where it is.
		Assert.Equal(y, p.transform.position.y);
		agent.velocity = Vector3.zero;
		agent.GroundCheck();
		// With zero velocity, one check moves the player down 0.1.
		Assert.Equal(y - 0.1f, p.transform.position.y, 4);
	}

	// Boxes give flat normals: leaning back, the cast down ahead meets a wall's face, a hit well within the drop limit;
	// upright over ground 2 below the feet, it finds a drop deeper than the player.
	[Theory]
	[InlineData(-30f, 0f, 1f, 4f, -77.94f, false)]
	[InlineData(0f, -2.5f, 0.5f, 1f, 0f, true)]
	public void JumpSlopeCheckReadsAFaceAheadAsANegativeSlopeAndADeepDropAsAJump(float lean, float y, float z, float height, float expected, bool drop)
	{
		Box(new Vector3(0, y, z), new Vector3(4, height, 1));
		var p = Player();
		p.transform.rotation = Quaternion.Euler(lean, 0, 0);
		float slope; bool jump;
		p.AddComponent<CharacterAgentSM>().JumpSlopeCheck(out slope, out jump);
		// Leaning back 30 degrees, the cast hits the wall's face and reads -77.94 without a jump.
		// Upright over ground 2 below the feet, it reads 0 and reports a drop.
		Assert.Equal(expected, slope, 1);
		Assert.Equal(drop, jump);
	}
}
