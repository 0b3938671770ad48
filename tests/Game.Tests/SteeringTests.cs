/*
 * Tests steering: a wandering boid kept in a box, separation and cohesion between boids, a hopping
 * boid, path following, the Path and PathNavigator waypoint rules, and arrival. Each test resets
 * the engine loop, builds its vehicles, steps simulated time in 0.1 s frames and checks positions,
 * velocities or the waypoint chosen. Boid gives every boid the same mass, speeds, wander radius
 * and group rules, and Props fills in one rule.
 */
using System.Collections.Generic;
using Lanvano.SteeringBehaviours;
using UnityEngine;
using Xunit;

public class SteeringTests
{
	public SteeringTests() { EngineLoop.Reset(); }

	static ExtendedSteeringProperties Props(float priority, float distance)
	{
		// cosViewAngle −1 accepts any direction, since no cosine is below −1; equal minimum and
		// maximum distances leave no band where only neighbours in front count.
		var p = new ExtendedSteeringProperties { minDistance = distance, maxDistance = distance, cosViewAngle = -1f };
		p.basic.priority = priority; p.basic.weight = 3f;
		return p;
	}

	// A boid as the scene sets it up: mass, speeds, wander, the three group rules (distance 0: no neighbours).
	static T Boid<T>(string name, Vector3 at) where T : WanderingBoid
	{
		var b = new GameObject(name).AddComponent<T>();
		b.transform.position = at;
		b.mass = 2f; b.maxSpeed = 2f; b.maxForce = 1f; b.wanderRadius = 1f;
		b.separationProps = Props(0f, 0f); b.cohensionProps = Props(0f, 0f); b.alignmentProps = Props(0f, 0f);
		return b;
	}

	[Fact]
	public void LoneBoidWandersInsideItsBox()
	{
		var box = new GameObject("Box");
		// Bounds 10 by 4 by 10 about the origin reach 5 on x and z; the test allows 6 and requires
		// y to stay 0.
		box.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(10f, 4f, 10f)) };
		var boid = Boid<WanderingBoid>("Boid", Vector3.zero);
		boid.boundingVolume = box.AddComponent<MeshRenderer>();
		boid.maxForce = 2f;
		float farthest = 0f;
		for (int i = 0; i < 600; i++)
		{
			EngineLoop.Frame(0.1f);
			Vector3 p = boid.transform.position;
			Assert.True(Mathf.Abs(p.x) < 6f && Mathf.Abs(p.z) < 6f, "left the box at " + p);
			Assert.Equal(0f, p.y);
			farthest = Mathf.Max(farthest, p.magnitude);
		}
		// Over 600 frames, that is 60 s, the boid must at some point be more than 4 from the
		// centre.
		Assert.True(farthest > 4f, "did not wander: " + farthest);
	}

	// Two boids 1.5 apart; only the group rule that runs (the other has priority 1: Random.value never exceeds it)
	// moves them along x: its force (weight 3, clamped to maxForce 1) over mass 2 adds 0.5 to the speed each frame,
	// up to maxSpeed 1.2: each moves 0.05, 0.1, 0.12.
	[Theory]
	[InlineData(0f, 1f, 2.04f)]
	[InlineData(1f, 0f, 0.96f)]
	public void SeparationPushesApartAndCohesionPullsTogether(float separationPriority, float cohesionPriority, float distance)
	{
		var a = Boid<WanderingBoid>("A", Vector3.zero);
		var b = Boid<WanderingBoid>("B", new Vector3(1.5f, 0f, 0f));
		foreach (var boid in new[] { a, b })
		{
			boid.maxSpeed = 1.2f;
			boid.boids = new AbstractVehicle[] { a, b };
			boid.separationProps = Props(separationPriority, 2f);
			boid.cohensionProps = Props(cohesionPriority, 5f);
		}
		EngineLoop.Run(0.3f);
		// Each boid moves 0.27 in the three frames, so pushing apart gives 1.5 + 0.54 = 2.04 and
		// pulling together 1.5 − 0.54 = 0.96.
		Assert.Equal(distance, Vector3.Distance(a.transform.position, b.transform.position), 3);
	}

	// Separation from one still neighbour (minDistance 1, maxDistance 3, view: the front half): near ones count
	// from any side, far ones never, those between only in front. The boid faces +z; wanderRadius 0 keeps wander on z.
	[Theory]
	[InlineData(-0.5f, -0.5f, true)]
	[InlineData(-4f, 0.5f, false)]
	[InlineData(-2f, 0.5f, true)]
	[InlineData(-2f, -0.5f, false)]
	public void SeparationCountsOnlyNeighboursInRangeAndView(float x, float z, bool pushed)
	{
		var other = new GameObject("Other").AddComponent<BaseVehicle>();
		other.transform.position = new Vector3(x, 0f, z);
		var boid = Boid<WanderingBoid>("Boid", Vector3.zero);
		boid.wanderRadius = 0f;
		boid.boids = new AbstractVehicle[] { other };
		boid.separationProps = new ExtendedSteeringProperties { minDistance = 1f, maxDistance = 3f, cosViewAngle = 0f };
		EngineLoop.Frame(0.1f);
		// For (−2, 0.5) the distance is about 2.06, inside the 1 to 3 band, and z > 0 puts it in
		// front, so it pushes; at (−2, −0.5) it is behind and does not.
		Assert.Equal(pushed, boid.Velocity.x > 0.1f);
	}

	[Fact]
	public void HoppingBoidHopsAlongAnArcAfterItsWait()
	{
		var boid = Boid<JumpingWanderingBoid>("Hopper", Vector3.zero);
		Vector3 before = Vector3.zero, velocity = Vector3.zero;
		float start = -1f, top = 0f;
		// Frames run until the boid first rises, at most 700 frames or 70 s; until then it stays
		// at y 0 and moves at most maxSpeed × 0.1 per frame.
		for (int i = 0; i < 700 && start < 0f; i++)
		{
			before = boid.transform.position; velocity = boid.Velocity;
			EngineLoop.Frame(0.1f);
			// Time.time has already advanced by this frame, so start is when the rising frame
			// began.
			if (boid.transform.position.y > 1e-4f) start = Time.time - 0.1f;
			else Assert.Equal(0f, boid.transform.position.y);
			if (start < 0f) Assert.InRange(Vector3.Distance(before, boid.transform.position), 0f, boid.maxSpeed * 0.1f + 1e-4f);
		}
		Assert.InRange(start, 7f, 60.2f);
		Assert.True(velocity.sqrMagnitude > 0.01f);
		// The hop must keep the velocity it had just before rising, last about one second and peak
		// near 0.25.
		while (boid.transform.position.y > 1e-4f && Time.time < start + 3f)
		{
			top = Mathf.Max(top, boid.transform.position.y);
			Assert.Equal(velocity, boid.Velocity);
			EngineLoop.Frame(0.1f);
		}
		Assert.InRange(Time.time - start, 0.95f, 1.25f);
		Assert.InRange(top, 0.23f, 0.26f);
		// The landing point must be twice that velocity from the position just before the rise,
		// with the rotation left at identity.
		Vector3 landing = before + velocity * 2f;
		Assert.True(Vector3.Distance(landing, boid.transform.position) < 1e-3f, "landed at " + boid.transform.position);
		Assert.Equal(Quaternion.identity, boid.transform.rotation);
		EngineLoop.Run(5f);
		Assert.Equal(0f, boid.transform.position.y);
		// Five seconds later the boid is back on the ground with a new velocity.
		Assert.NotEqual(velocity, boid.Velocity);
	}

	[Fact]
	public void PathFollowerGoesRoundItsCircularPathInOrder()
	{
		var path = new GameObject("Path").AddComponent<NavigationPath>();
		path.circular = true;
		var corners = new[] { new Vector3(0, 0, 0), new Vector3(8, 0, 0), new Vector3(8, 0, 8), new Vector3(0, 0, 8) };
		foreach (var c in corners)
		{
			var w = new GameObject("Waypoint").AddComponent<NavigationWaypoint>();
			w.transform.position = c;
			w.radius = 1.5f;
			path.AddWaypoint(w);
		}
		var car = new GameObject("Car").AddComponent<PathFollow>();
		// The car starts √2 ≈ 1.41 from corner 0, inside its 1.5 radius, so the first corner
		// sought is 1 and the order then runs 2, 3, 0, 1.
		car.transform.position = new Vector3(-1f, 0f, -1f);
		car.mass = 1f; car.maxSpeed = 3f; car.maxForce = 100f;
		car.pathWay = path;
		// With this much force the velocity points straight at the waypoint being sought.
		var sought = new List<int>();
		for (int f = 0; f < 200; f++)
		{
			Vector3 from = car.transform.position;
			EngineLoop.Frame(0.1f);
			// With maxForce 100 the velocity must point within 0.5° of some corner as seen from
			// the position before the frame.
			int i = System.Array.FindIndex(corners, c => Vector3.Angle(car.Velocity, c - from) < 0.5f);
			Assert.True(i >= 0, "seeks no waypoint from " + from);
			if (sought.Count == 0 || sought[sought.Count - 1] != i)
			{
				// When the sought corner changes, the car must have been within the 1.5 radius
				// plus a margin of 3 of the corner it left.
				if (sought.Count > 0) Assert.True(Vector3.Distance(from, corners[sought[sought.Count - 1]]) < 1.5f + 3f);
				sought.Add(i);
			}
		}
		Assert.True(sought.Count >= 7, string.Join(",", sought));
		for (int i = 0; i < sought.Count; i++) Assert.Equal((i + 1) % 4, sought[i]);
	}

	static readonly Vector3 A = new Vector3(0, 0, 0), B = new Vector3(4, 0, 0), C = new Vector3(4, 0, 4);

	[Fact]
	public void PathMovesOnOnlyWithinTheRadius()
	{
		var path = new Path(false, 1f, new List<Vector3> { A, B, C });
		// Radius 1: at 1.2 from A the path stays on A; at 0.9 it moves on to B; from A itself B
		// holds, and reaching B gives C.
		Assert.Equal(A, path.GetNextWaypoint(1f, new Vector3(1.2f, 0, 0)));
		Assert.Equal(B, path.GetNextWaypoint(1f, new Vector3(0.9f, 0, 0)));
		Assert.Equal(B, path.GetNextWaypoint(1f, A));
		Assert.Equal(C, path.GetNextWaypoint(1f, B));
	}

	// At the last point forward, or at the first backward: a steering path and a navigator's waypoints stop or wrap.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PathAtItsEndsStopsOrWraps(bool circular)
	{
		var path = new Path(circular, 1f, new List<Vector3> { A, B, C });
		path.GetNextWaypoint(1f, A);
		path.GetNextWaypoint(1f, B);
		Assert.Equal(circular ? A : C, path.GetNextWaypoint(1f, C));
		Assert.Equal(circular ? B : C, path.GetNextWaypoint(1f, circular ? A : C));
		// A new path going backward from A wraps to C when circular and stays at A otherwise.
		Assert.Equal(circular ? C : A, new Path(circular, 1f, new List<Vector3> { A, B, C }).GetNextWaypoint(-1f, A));

		var waypoints = new GameObject("Path").AddComponent<NavigationPath>();
		waypoints.circular = circular;
		foreach (var p in new[] { A, B, C })
		{
			var w = new GameObject("Waypoint").AddComponent<NavigationWaypoint>();
			w.transform.position = p;
			w.radius = 1f;
			waypoints.AddWaypoint(w);
		}
		var nav = new PathNavigator(waypoints);
		// A navigator stepping back from its start likewise gives C or A, and after ResetWaypoint
		// the same holds when asked from A's position.
		Assert.Equal(circular ? C : A, nav.GetNextWaypoint(-1).position);
		nav.ResetWaypoint();
		Assert.Equal(circular ? C : A, nav.GetNextWaypoint(-1, A).position);
	}

	[Fact]
	public void ArrivalSlowsWithinTheStoppingDistanceAndStopsAtTheTarget()
	{
		var boid = Boid<WanderingBoid>("Boid", Vector3.one);
		boid.stoppingDistance = 2f;
		// The boid at (1,1,1) has stopping distance 2 and its target one unit away along x; the
		// expected force is (1,0,0), and at the target it is zero.
		Assert.Equal(new Vector3(1, 0, 0), boid.SteerForArrival(new Vector3(2, 1, 1)));
		Assert.Equal(Vector3.zero, boid.SteerForArrival(Vector3.one));
	}
}
