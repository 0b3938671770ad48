/*
 * Exercises the environment and effect components frame by frame. Each test builds objects with
 * Add, Pt and Foliage, advances the loop with Frame or Run, and then checks what the components
 * wrote: materials, shader globals and keywords, transforms, particles or mesh vertices. Several
 * tests also check that a component disables or deactivates itself when it lacks what it needs.
 * Some also check that disabling restores what the component changed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Effects;
using Xunit;

public class EnvironmentTests
{
	public EnvironmentTests() { EngineLoop.Reset(); }

	/// <summary>
	/// Each object is named after its component type and placed at the given position.
	/// </summary>
	static T Add<T>(Vector3 at) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.position = at;
		return go.AddComponent<T>();
	}
	static Transform Pt(Vector3 at) { var t = new GameObject("Pt").transform; t.position = at; return t; }
	static Material Mat() { return new Material(Shader.Find("M")); }
	/// <summary>
	/// Positions are compared within 0.001 to absorb float error; the failure message shows both
	/// values.
	/// </summary>
	static void Near(Vector3 e, Vector3 a) { Assert.True(Vector3.Distance(e, a) < 1e-3f, e + " != " + a); }
	/// <summary>
	/// Copies out the live particles into an array sized to the current count.
	/// </summary>
	static ParticleSystem.Particle[] Parts(ParticleSystem ps) { var p = new ParticleSystem.Particle[ps.particleCount]; ps.GetParticles(p); return p; }

	/// <summary>
	/// Two vertices at heights 0 and 2 give the wind one value per vertex to write; bending decides
	/// whether those values are real or zero.
	/// </summary>
	static FoliageObject Foliage(Material m, Vector3 at, bool bending)
	{
		var r = Add<MeshRenderer>(at);
		r.sharedMaterial = m;
		r.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, new Vector3(0, 2, 0) } };
		var f = r.gameObject.AddComponent<FoliageObject>();
		f.isBending = bending;
		return f;
	}

	[Fact]
	public void GlobalWindWritesUv3BatchesByMaterialAndPushesOnlyChanges()
	{
		var m = Mat();
		var bent = Foliage(m, new Vector3(3, 0, 4), true);
		var twin = Foliage(m, new Vector3(1, 0, 1), true);
		// bent and twin now share bent's mesh. The checks show each of them gets its own written
		// copy, while the shared mesh itself keeps no uv3.
		var shared = twin.GetComponent<MeshFilter>().sharedMesh = bent.GetComponent<MeshFilter>().sharedMesh;
		var still = Foliage(m, Vector3.zero, false);
		// With no renderer or mesh, the foliage component disables itself.
		var bare = Add<FoliageObject>(Vector3.zero);
		var wind = Add<GlobalWind>(Vector3.zero);
		EngineLoop.Frame(0.1f);
		Assert.False(bare.enabled);
		// The expected uv3 pairs each vertex's height (0 or 2) with the object's x plus z: 3 + 4 =
		// 7 here, and 1 + 1 = 2 for twin.
		Assert.Equal(new[] { new Vector2(0, 7), new Vector2(2, 7) }, bent.GetComponent<MeshFilter>().sharedMesh.uv3);
		Assert.Equal(new[] { new Vector2(0, 2), new Vector2(2, 2) }, twin.GetComponent<MeshFilter>().sharedMesh.uv3);
		Assert.Empty(shared.uv3);
		// The non-bending mesh gets zero vectors, one per vertex.
		Assert.Equal(new Vector2[2], still.GetComponent<MeshFilter>().sharedMesh.uv3);
		// All three renderers share one material and form one batch under the wind object, in
		// creation order.
		var batch = Assert.Single(StaticBatchingUtility.combined);
		Assert.Same(wind.gameObject, batch.Key);
		Assert.Equal(new[] { bent.gameObject, twin.gameObject, still.gameObject }, batch.Value);
		Assert.True(Shader.IsKeywordEnabled("SIMPLE_WIND"));
		Assert.Equal(5f, m.GetFloat("_WindSpeed"));
		Assert.Equal(new Color(0, 0, 1), m.GetColor("_WindDir"));
		wind.windSpeed = 2f;
		wind.windType = GlobalWind.WIND_TYPE.DYNAMIC;
		// On the next frame, the changed speed and type reach the material and the wind keyword
		// swaps.
		EngineLoop.Frame(0.1f);
		Assert.Equal(2f, m.GetFloat("_WindSpeed"));
		Assert.True(Shader.IsKeywordEnabled("DYNAMIC_WIND") && !Shader.IsKeywordEnabled("SIMPLE_WIND"));
		// The value is set from outside; unchanged wind settings are not pushed again, so the 0
		// stays.
		m.SetFloat("_WindSpeed", 0f);
		EngineLoop.Frame(0.1f);
		Assert.Equal(0f, m.GetFloat("_WindSpeed"));
	}

	[Fact]
	public void ExperimentalWindBlendsTowardRandomTargetsInRange()
	{
		var w = Add<ExperimentalWind>(Vector3.zero);
		w.windShader = Mat();
		w.windDir = new Vector2(1, 3);
		// The value at three seconds is expected to be half the one at four. The final x lies
		// within 0.2 to 1 and y within 0.2 to 3, the upper bounds being windDir (1, 3).
		EngineLoop.Run(3f, 0.5f);
		var half = w.windShader.GetVector("_WindSpeed");
		EngineLoop.Run(1f, 0.5f);
		var v = w.windShader.GetVector("_WindSpeed");
		Assert.InRange(v.x, 0.2f, 1f);
		Assert.InRange(v.y, 0.2f, 3f);
		// The shader vector repeats x and y in z and w.
		Assert.Equal(new Vector4(v.x, v.y, v.x, v.y), v);
		Near((Vector3)v * 0.5f, half);
	}

	[Fact]
	public void ObstacleFaderFadesTaggedObstacleByDistanceAndRestoresIt()
	{
		Add<ObstacleFader>(Vector3.zero);
		Material own = Mat(), glass = Mat();
		FadingObstacle Wall(Vector3 at, string tag)
		{
			var f = Add<FadingObstacle>(at);
			f.tag = tag;
			f.gameObject.AddComponent<BoxCollider>();
			f.gameObject.AddComponent<MeshRenderer>().sharedMaterial = own;
			f.transparentMaterial = glass;
			return f;
		}
		// The tagged wall is 2 units ahead of the fader at the origin; the untagged one keeps its
		// own material.
		var wall = Wall(new Vector3(0, 0, 2), "FadeObstacle");
		var plain = Wall(new Vector3(-1.5f, 0, 0), "Untagged");
		var r = wall.GetComponent<Renderer>();
		EngineLoop.Frame(0.1f);
		// The faded renderer now holds a copy of its material, which the rest of the test watches.
		var copy = r.sharedMaterial;
		// The expected alpha power falls by 0.5 per unit between distance 2 (0.75) and distance 1
		// (0.25), and is 0 at 0.3.
		Assert.Equal(0.75f, copy.GetFloat("_AlphaPower"), 3);
		Assert.Same(own, plain.GetComponent<Renderer>().sharedMaterial);
		wall.transform.position = new Vector3(0, 0, 1);
		EngineLoop.Frame(0.1f);
		Assert.Equal(0.25f, copy.GetFloat("_AlphaPower"), 3);
		wall.transform.position = new Vector3(0, 0, 0.3f);
		EngineLoop.Frame(0.1f);
		Assert.Equal(0f, copy.GetFloat("_AlphaPower"));
		// The transparent material that was passed in is not written to.
		Assert.False(glass.HasProperty("_AlphaPower"));
		wall.transform.position = new Vector3(0, 0, 3);
		EngineLoop.Frame(0.1f);
		// Moved out to 3 units, the wall gets its own material back, the copy is destroyed and the
		// component turns itself off.
		Assert.Same(own, r.sharedMaterial);
		Assert.False(copy);
		Assert.False(wall.enabled);
	}

	[Fact]
	public void WaterHelperRendersRefractionOnlyWhileWaterIsVisible()
	{
		// The main camera has field of view 40 and depth 1; the refraction camera is expected to
		// copy the field of view and take depth 0.
		var main = Add<Camera>(new Vector3(1, 2, 3));
		main.fieldOfView = 40f;
		main.depth = 1f;
		var refr = Add<Camera>(Vector3.zero);
		var water = Add<MeshRenderer>(Vector3.zero);
		water.sharedMaterial = Mat();
		water.gameObject.AddComponent<ShallowWater>();
		var helper = main.gameObject.AddComponent<WaterHelper>();
		helper.refractionCamera = refr;
		helper.waterRenderers = new Renderer[] { water };
		EngineLoop.Frame(0.1f);
		Assert.Equal(40f, refr.fieldOfView);
		Assert.Equal(0f, refr.depth);
		Assert.Equal(new[] { 960, 540 }, new[] { refr.targetTexture.width, refr.targetTexture.height });
		Assert.Equal(1, refr.renderCount);
		Assert.Same(refr.targetTexture, Shader.GetGlobalTexture("_ScreenTex"));
		Assert.True(Shader.IsKeywordEnabled("REFRACTION_ON"));
		// After the helper runs, the water's material carries the DEPTHMAP_OFF keyword.
		Assert.True(water.sharedMaterial.IsKeywordEnabled("DEPTHMAP_OFF"));
		// With the water invisible, there is no further refraction render.
		water.isVisible = false;
		EngineLoop.Frame(0.1f);
		Assert.Equal(1, refr.renderCount);
		// Disabling and enabling swap the global refraction keywords at once, without waiting for
		// a frame.
		helper.enabled = false;
		Assert.True(Shader.IsKeywordEnabled("REFRACTION_OFF") && !Shader.IsKeywordEnabled("REFRACTION_ON"));
		helper.enabled = true;
		Assert.True(Shader.IsKeywordEnabled("REFRACTION_ON") && !Shader.IsKeywordEnabled("REFRACTION_OFF"));
		water.isVisible = true;
		// The water is visible again, but the helper is disabled, so there is still no render.
		helper.enabled = false;
		EngineLoop.Frame(0.1f);
		Assert.Equal(1, refr.renderCount);
		// With no refraction camera set, the helper disables itself.
		var lone = Add<Camera>(Vector3.zero).gameObject.AddComponent<WaterHelper>();
		EngineLoop.Frame(0.1f);
		Assert.False(lone.enabled);
	}

	[Fact]
	public void UVScrollerAndSAOManagerWriteTheirMaterials()
	{
		var ground = Add<MeshRenderer>(Vector3.zero);
		var m = ground.sharedMaterial = Mat();
		// Speed (1, 2) over one second gives the main texture offset (1, 2); the layer offset
		// moves 1.5 times as far, to (1.5, 3).
		ground.gameObject.AddComponent<UVScroller>().speed = new Vector2(1, 2);
		var sao = Add<SAOManager>(Vector3.zero);
		var shade = sao.gameObject.AddComponent<MeshRenderer>();
		shade.sharedMaterial = Mat();
		sao.shadowCasters = new SAOShadowCaster[3];
		// Caster i sits at (i, 2, 3) with radius i + 1, which becomes row i of the matrix:
		// position in xyz and radius in w.
		for (int i = 0; i < 3; i++) { sao.shadowCasters[i] = Add<SAOShadowCaster>(new Vector3(i, 2, 3)); sao.shadowCasters[i].radius = i + 1; }
		// An empty caster list disables its manager.
		var none = Add<SAOManager>(Vector3.zero);
		none.shadowCasters = new SAOShadowCaster[0];
		var one = Add<SAOManager>(Vector3.zero);
		var single = one.gameObject.AddComponent<MeshRenderer>();
		single.sharedMaterial = Mat();
		// A single caster fills row 0; rows 1 and 2 stay zero.
		one.shadowCasters = new[] { sao.shadowCasters[2] };
		EngineLoop.Run(1f, 0.25f);
		Near(new Vector2(1, 2), m.GetTextureOffset("_MainTex"));
		Near(new Vector2(1.5f, 3), m.GetTextureOffset("_LayerTex"));
		var rows = shade.material.GetMatrix("_ShadowCasters");
		for (int i = 0; i < 3; i++) Assert.Equal(new Vector4(i, 2, 3, i + 1), rows.GetRow(i));
		rows = single.material.GetMatrix("_ShadowCasters");
		Assert.Equal(new[] { new Vector4(2, 2, 3, 3), default(Vector4), default(Vector4) }, new[] { rows.GetRow(0), rows.GetRow(1), rows.GetRow(2) });
		Assert.False(none.enabled);
	}

	[Fact]
	public void GlowEmitterPlacesRefreshesAndFollowsItsPoints()
	{
		var ps = Add<ParticleSystem>(Vector3.zero);
		ps.startLifetime = 1.4f;
		var glow = ps.gameObject.AddComponent<GlowEmitter>();
		var a = Add<GlowPoint>(new Vector3(1, 2, 3));
		a.glowColor = Color.red;
		a.glowSize = 2f;
		// Point a is red with size 2; the second point keeps its defaults.
		glow.glowPoints = new[] { a, Add<GlowPoint>(Vector3.zero) };
		// An emitter with no points deactivates its object.
		var empty = Add<GlowEmitter>(Vector3.zero);
		empty.glowPoints = new GlowPoint[0];
		EngineLoop.Frame(0.25f);
		Assert.False(empty.gameObject.activeSelf);
		var p = Parts(ps);
		Assert.Equal(2, p.Length);
		Near(a.Position, p[0].position);
		Assert.Equal(Color.red, p[0].color);
		Assert.Equal(2f, p[0].size);
		// After clearing, the particles do not come back in the next two frames and are back on
		// the third.
		ps.Clear();
		EngineLoop.Run(0.5f, 0.25f);
		Assert.Equal(0, ps.particleCount);
		EngineLoop.Frame(0.25f);
		Assert.Equal(2, ps.particleCount);
		// Once not static, the emitter moves the particles with their points on the next frame.
		glow.@static = false;
		a.transform.position = new Vector3(5, 5, 5);
		EngineLoop.Frame(0.25f);
		Near(a.Position, Parts(ps)[0].position);
	}

	[Fact]
	public void FloaterRotatorAndLookAtMoveTheirObjects()
	{
		// The floater starts at y 1 with duration 1, displacement 2 and delay 0.5.
		var f = Add<Floater>(new Vector3(0, 1, 0));
		f.duration = 1f;
		f.displacement = 2f;
		f.delay = 0.5f;
		var rot = Add<Rotator>(Vector3.zero);
		rot.speed = 45f;
		var look = Add<LookAtTarget>(Vector3.zero);
		look.target = Pt(new Vector3(3, 0, 4));
		EngineLoop.Run(0.75f, 0.25f);
		// At 0.75 s it has not moved; at 1.75 s it is at the top, y 3; a quarter second later it
		// is coming back down, at 2.5.
		Near(new Vector3(0, 1, 0), f.transform.position);
		EngineLoop.Run(1f, 0.25f);
		Near(new Vector3(0, 3, 0), f.transform.position);
		EngineLoop.Frame(0.25f);
		Near(new Vector3(0, 2.5f, 0), f.transform.position);
		// Two seconds at 45 degrees per second is 90 degrees, which turns forward to the right.
		Near(Vector3.right, rot.transform.forward);
		// The target (3, 0, 4) normalized is (0.6, 0, 0.8).
		Near(new Vector3(0.6f, 0, 0.8f), look.transform.forward);
	}

	[Fact]
	public void PunchScaleLoopsCompletesOnDisableAndRestartsOnEnable()
	{
		var punch = Add<PunchScale>(Vector3.zero);
		punch.scale = new Vector3(2, 2, 2);
		var t = punch.transform;
		// The first short frame reaches the punch scale, later frames shrink it below 0.5,
		// disabling completes back to scale one, and enabling starts over.
		EngineLoop.Frame(0.05f);
		Near(punch.scale, t.localScale);
		EngineLoop.Frame(0.5f);
		EngineLoop.Frame(0.1f);
		Assert.True(t.localScale.x < 0.5f);
		punch.enabled = false;
		Near(Vector3.one, t.localScale);
		punch.enabled = true;
		EngineLoop.Frame(0.05f);
		Near(punch.scale, t.localScale);
	}

	[Fact]
	public void DragSynchAndEyesFixFollowTheirSources()
	{
		var cam = Add<Camera>(Vector3.zero);
		cam.tag = "MainCamera";
		var other = Add<Camera>(Vector3.zero);
		other.fieldOfView = 20f;
		// The main camera's field of view (60) is copied to the listed camera by the next frame.
		cam.gameObject.AddComponent<CameraSynch>().cameras = new[] { other };
		var box = Add<DraggableObject>(new Vector3(0, 0, 10));
		EventSystem.Drag(box.gameObject, new PointerEventData(null) { position = new Vector2(1440, 810) });
		Near(new Vector3(5.132f, 0, 2.887f), box.transform.position);
		var kid = new GameObject("Kid");
		// The fix is added while inactive and then enabled; the eye poses and blend weight it
		// restores on disable are the ones from before the changes below.
		kid.SetActive(false);
		var fix = kid.AddComponent<CharacterEyesFix>();
		fix.leftEye = Pt(Vector3.left);
		fix.rightEye = Pt(Vector3.right);
		fix.headRenderer = kid.AddComponent<SkinnedMeshRenderer>();
		fix.headRenderer.sharedMesh = new Mesh();
		fix.headRenderer.sharedMesh.AddBlendShapeFrame("Smile", 100f, null, null, null);
		kid.SetActive(true);
		EngineLoop.Frame(0.1f);
		Assert.Equal(60f, other.fieldOfView);
		fix.leftEye.localPosition = Vector3.up;
		fix.rightEye.Rotate(0, 30, 0);
		// Disabling undoes the changes: the left eye goes back, the right eye faces forward again
		// and the smile weight returns to 0.
		fix.headRenderer.SetBlendShapeWeight(0, 80f);
		fix.enabled = false;
		Near(Vector3.left, fix.leftEye.localPosition);
		Near(Vector3.forward, fix.rightEye.forward);
		Assert.Equal(0f, fix.headRenderer.GetBlendShapeWeight(0));
	}

	[Fact]
	public void ParticleHelpersDestroySuckAndMultiply()
	{
		// With duration 1 and lifetime 0.5, the effect still exists after 1.5 s and is gone one
		// frame later.
		var boom = Add<ParticleAutoDestruct>(Vector3.zero).GetComponent<ParticleSystem>();
		boom.duration = 1f;
		boom.startLifetime = 0.5f;
		var sucker = Add<ParticleSystemSucker>(new Vector3(10, 0, 0));
		var ps = sucker.GetComponent<ParticleSystem>();
		// Two particles: one at the origin living 2 s, one at x 1 living 4 s.
		ps.SetParticles(new[] { new ParticleSystem.Particle { lifetime = 2f }, new ParticleSystem.Particle { position = Vector3.right, lifetime = 4f } }, 2);
		// The target is 4 units to the right of the sucker. The expected velocities equal the
		// remaining distance over the lifetime: 4 / 2 = 2 and (4 - 1) / 4 = 0.75.
		sucker.PlayForTarget(new Vector3(14, 0, 0));
		var mult = Add<ParticleSystemMultiplier>(Vector3.zero);
		// The child is stopped with one particle; after multiplying it is expected to be playing
		// again with none.
		mult.multiplier = 3f;
		var child = Add<ParticleSystem>(Vector3.zero);
		child.transform.SetParent(mult.transform);
		child.Emit(1);
		child.Stop();
		EngineLoop.Run(1.5f, 0.25f);
		Assert.True(boom);
		var p = Parts(ps);
		Near(new Vector3(2, 0, 0), p[0].velocity);
		Near(new Vector3(0.75f, 0, 0), p[1].velocity);
		Assert.Equal(new[] { 3f, 15f, 10f }, new[] { child.startSize, child.startSpeed, child.startLifetime });
		Assert.True(child.isPlaying && child.particleCount == 0);
		EngineLoop.Frame(0.25f);
		Assert.False(boom);
	}

	[Fact]
	public void AnimatorStateHelpersShowHideAndInstantiateItems()
	{
		var anim = Add<Animator>(Vector3.zero);
		GameObject hat = new GameObject("Hat"), ball = new GameObject("Ball");
		hat.SetActive(false);
		ball.SetActive(false);
		// Each state name is paired with the items shown for it.
		anim.gameObject.AddComponent<ActiveDeactive>().animItems = new[] {
			new ActiveDeactive.AnimationItems { name = "Wave", items = new[] { hat } },
			new ActiveDeactive.AnimationItems { name = "Jump", items = new[] { ball } } };
		var wave = ScriptableObject.CreateInstance<AnimationItemState>();
		wave.name = "Wave";
		wave.deactivateExitTime = 0.5f;
		var jump = ScriptableObject.CreateInstance<AnimationItemState>();
		jump.name = "Jump";
		jump.activateOnStart = false;
		jump.activateStartTime = 0.3f; // deactivateExitTime left at 0: hidden at the exit only
		var spawn = ScriptableObject.CreateInstance<AnimationInstantiate>();
		spawn.objectToIntantiate = EngineLoop.MakeAsset(new GameObject("Spark"));
		spawn.localOffset = Vector3.up;
		spawn.normalizedActivationTime = 0.6f; // given the wrong way round: shown from 0.2 to 0.6
		spawn.normalizedDeactivationTime = 0.2f;
		anim.AddBehaviour("Wave", 0, wave);
		anim.AddBehaviour("Jump", 0, jump);
		anim.AddBehaviour("Jump", 0, spawn);
		var hand = Pt(new Vector3(5, 0, 0));
		EngineLoop.Frame(0.1f);
		// Entering Wave shows the hat at once; by 0.6 s, past the exit time of 0.5, it is hidden.
		anim.Play("Wave");
		Assert.True(hat.activeSelf);
		EngineLoop.Frame(0.6f);
		Assert.False(hat.activeSelf);
		anim.Play("Jump");
		// Without a target parent, nothing is instantiated under the hand. The ball appears
		// between 0.2 and 0.4 s, stays shown, and hides when Wave starts.
		EngineLoop.Frame(0.2f);
		Assert.Equal(0, hand.childCount);
		Assert.False(ball.activeSelf);
		EngineLoop.Frame(0.2f);
		Assert.True(ball.activeSelf);
		EngineLoop.Frame(0.2f);
		Assert.True(ball.activeSelf);
		anim.Play("Wave");
		Assert.False(ball.activeSelf);
		// With the hand as parent, entering Jump puts a hidden copy one unit above the hand. It is
		// shown by 0.3 s, hidden again by 0.7 s, and destroyed within a frame of leaving the
		// state.
		spawn.SetTargetParent(hand);
		anim.Play("Jump");
		var spark = hand.GetChild(0).gameObject;
		Near(new Vector3(5, 1, 0), spark.transform.position);
		Assert.False(spark.activeSelf);
		EngineLoop.Frame(0.3f);
		Assert.True(spark.activeSelf);
		EngineLoop.Frame(0.4f);
		Assert.False(spark.activeSelf);
		anim.Play("Wave");
		EngineLoop.Frame(0.1f);
		Assert.False(spark);
	}

	[Fact]
	public void UIImageBendSetsUv1OfVerticesOneToThree()
	{
		// The image sits at x 4, and the effect is expected to write (4, 1) into uv1.
		var bend = Add<Image>(new Vector3(4, 0, 0)).gameObject.AddComponent<UIImageBend>();
		var vh = new VertexHelper();
		// Four vertices make two triangles, (0, 1, 2) and (2, 3, 0).
		for (int i = 0; i < 4; i++) vh.AddVert(new UIVertex());
		vh.AddTriangle(0, 1, 2);
		vh.AddTriangle(2, 3, 0);
		bend.ModifyMesh(vh);
		var v = new UIVertex();
		// Six vertices are read back because after ModifyMesh the mesh holds one vertex per
		// triangle corner; only positions 1 to 3 carry the bend.
		for (int i = 0; i < 6; i++)
		{
			vh.PopulateUIVertex(ref v, i);
			Assert.Equal(i >= 1 && i <= 3 ? new Vector2(4, 1) : Vector2.zero, v.uv1);
		}
	}
}
