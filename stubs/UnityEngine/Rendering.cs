// Stand-in for the engine's rendering types (plain: they keep state only, nothing is drawn). Not engine code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		protected Texture() { }
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7,
		ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width; this.height = height; this.depth = depth; this.format = format;
		}
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool generateMips { get; set; } = true;
		/// <summary>For the host: how often DiscardContents was called.</summary>
		public int discardCount { get; private set; }
		/// <summary>
		/// Only returns true; Unity allocates the texture on the GPU here and returns false when
		/// that fails.
		/// </summary>
		public bool Create() { return true; }
		public void Release() { }
		public void DiscardContents() { discardCount++; }
		public void SetGlobalShaderProperty(string propertyName) { Shader.SetGlobalTexture(propertyName, this); }
	}

	public class Sprite : Object
	{
		/// <summary>For the host (the engine makes sprites from assets).</summary>
		public Sprite() { }
		public Sprite(string name) { this.name = name; }
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
		static readonly HashSet<string> keywords = new HashSet<string>();

		static Shader() { EngineLoop.Resetting += () => { shaders.Clear(); globals.Clear(); keywords.Clear(); }; }
		Shader() { }

		/// <summary>Every name is found: the same Shader for the same name until the next reset.</summary>
		public static Shader Find(string name)
		{
			// Unity returns null for a name it has no shader for. This stub makes a new Shader
			// instead.
			Shader s;
			if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
			return s;
		}

		public static void EnableKeyword(string keyword) { keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }
		public static bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }

		public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
		public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
		public static Vector4 GetGlobalVector(string name) { return RenderingHelp.Vector(globals, name); }
		public static Texture GetGlobalTexture(string name) { object v; return globals.TryGetValue(name, out v) ? v as Texture : null; }
	}

	static class RenderingHelp
	{
		// Property tables: colours and vectors share one slot, as in the engine.
		internal static float Float(Dictionary<string, object> d, string n) { object v; return d.TryGetValue(n, out v) && v is float ? (float)v : 0f; }
		internal static Vector4 Vector(Dictionary<string, object> d, string n)
		{
			object v;
			if (!d.TryGetValue(n, out v)) return new Vector4(0f, 0f, 0f, 0f);
			if (v is Color) { var c = (Color)v; return new Vector4(c.r, c.g, c.b, c.a); }
			return v is Vector4 ? (Vector4)v : new Vector4(0f, 0f, 0f, 0f);
		}
		internal static Color Colour(Dictionary<string, object> d, string n)
		{
			object v;
			if (!d.TryGetValue(n, out v)) return new Color(0f, 0f, 0f, 0f);
			if (v is Vector4) { var x = (Vector4)v; return new Color(x.x, x.y, x.z, x.w); }
			return v is Color ? (Color)v : new Color(0f, 0f, 0f, 0f);
		}

		/// <summary>The axis-aligned box around the points after mapping each one.</summary>
		internal static Bounds Enclose(IList<Vector3> points, Func<Vector3, Vector3> map)
		{
			Vector3 lo = map(points[0]), hi = lo;
			foreach (var q in points)
			{
				var p = map(q);
				lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
				hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		internal static Bounds World(Transform t, Mesh mesh)
		{
			if (mesh == null) return new Bounds(t.position, Vector3.zero);
			Vector3 a = mesh.bounds.min, b = mesh.bounds.max;
			var corners = new List<Vector3>();
			for (int i = 0; i < 8; i++)
				corners.Add(new Vector3((i & 1) == 0 ? a.x : b.x, (i & 2) == 0 ? a.y : b.y, (i & 4) == 0 ? a.z : b.z));
			return Enclose(corners, t.TransformPoint);
		}
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		List<string> keywords = new List<string>();
		[NonSerialized] internal Renderer owner;

		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			props = new Dictionary<string, object>(source.props);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			keywords = new List<string>(source.keywords);
		}

		public Shader shader { get; set; }

		/// <summary>True when the material holds a value (or offset) under that name.</summary>
		public bool HasProperty(string propertyName) { return props.ContainsKey(propertyName) || offsets.ContainsKey(propertyName); }

		public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
		public float GetFloat(string propertyName) { return RenderingHelp.Float(props, propertyName); }
		public void SetColor(string propertyName, Color value) { props[propertyName] = value; }
		public Color GetColor(string propertyName) { return RenderingHelp.Colour(props, propertyName); }
		public void SetVector(string propertyName, Vector4 value) { props[propertyName] = value; }
		public Vector4 GetVector(string propertyName) { return RenderingHelp.Vector(props, propertyName); }
		public void SetMatrix(string propertyName, Matrix4x4 value) { props[propertyName] = value; }
		public Matrix4x4 GetMatrix(string propertyName) { object v; return props.TryGetValue(propertyName, out v) && v is Matrix4x4 ? (Matrix4x4)v : new Matrix4x4(); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }

		public void EnableKeyword(string keyword) { if (!keywords.Contains(keyword)) keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector2[] uv2_ = new Vector2[0];
		Color[] cols = new Color[0];
		int[] tris = new int[0];
		List<string> shapes = new List<string>();

		public Mesh() { }

		// Arrays go in and out as copies, as in the engine.
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector2[] uv3 { get { return (Vector2[])uv2_.Clone(); } set { uv2_ = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
		/// <summary>
		/// Unlike Unity, no check that each index refers to an existing vertex; Unity reports an
		/// error and rejects such triangles.
		/// </summary>
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
		public Bounds bounds { get; set; }

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			bounds = RenderingHelp.Enclose(verts, p => p);
		}

		public int blendShapeCount { get { return shapes.Count; } }
		/// <summary>Records the shape's name only (the frame's deltas are not kept).</summary>
		public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
		{
			if (!shapes.Contains(shapeName)) shapes.Add(shapeName);
		}

		internal Mesh Copy(string copyName)
		{
			return new Mesh
			{
				name = copyName, verts = verts, uv2_ = uv2_, cols = cols, tris = tris,
				bounds = bounds, shapes = new List<string>(shapes)
			};
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] Mesh instance;

		/// <summary>A copy of the shared mesh made on first use, as the engine does.</summary>
		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && sharedMesh != instance) sharedMesh = instance = sharedMesh.Copy(sharedMesh.name + " Instance");
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];

		public bool enabled { get; set; } = true;
		/// <summary>Nothing is drawn: the host says whether a camera sees this renderer (true until told otherwise).</summary>
		public bool isVisible { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }

		/// <summary>This renderer's own copy of the shared material, made on first use (named "... (Instance)").</summary>
		public Material material
		{
			get { if (shared.Length == 0) return null; Own(0); return shared[0]; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get { for (int i = 0; i < shared.Length; i++) Own(i); return sharedMaterials; }
			set { sharedMaterials = value; }
		}

		void Own(int i)
		{
			var m = shared[i];
			if (m == null || m.owner == this) return;
			shared[i] = new Material(m) { name = m.name + " (Instance)" };
			shared[i].owner = this;
		}

		/// <summary>World box of the mesh (MeshFilter's, or the skinned one's), or a point at the position without one.</summary>
		public Bounds bounds { get { return RenderingHelp.World(transform, BoundsMesh()); } }
		internal virtual Mesh BoundsMesh() { var f = GetComponent<MeshFilter>(); return f == null ? null : f.sharedMesh; }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		Dictionary<int, float> weights = new Dictionary<int, float>();

		public void SetBlendShapeWeight(int index, float value) { weights[index] = value; }
		public float GetBlendShapeWeight(int index) { float w; return weights.TryGetValue(index, out w) ? w : 0f; }
		internal override Mesh BoundsMesh() { return sharedMesh; }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		float? fixedAspect;

		/// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (var c in FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }
		/// <summary>For the host: how many times Render was called.</summary>
		public int renderCount { get; private set; }

		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		/// <summary>Width over height of the target, unless set.</summary>
		public float aspect { get { return fixedAspect ?? (float)pixelWidth / pixelHeight; } set { fixedAspect = value; } }

		/// <summary>Records one render and sends OnPreRender and OnPostRender to the camera's enabled scripts, as a draw would.</summary>
		public void Render()
		{
			// Unity also sends OnPreCull before OnPreRender and culls and draws the scene; here
			// only the two messages and the count happen.
			SendToEnabledScripts("OnPreRender");
			renderCount++;
			SendToEnabledScripts("OnPostRender");
		}

		void SendToEnabledScripts(string message)
		{
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) if (b.enabled) EngineLoop.Message(b, message, null);
		}

		/// <summary>Copies the other camera's settings and its transform's position and rotation.</summary>
		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
			depth = other.depth; cullingMask = other.cullingMask; clearFlags = other.clearFlags;
			backgroundColor = other.backgroundColor; targetTexture = other.targetTexture; fixedAspect = other.fixedAspect;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		// Perspective projection: screen (0,0) bottom left, z = distance along the camera's forward.
		float Tan { get { return Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float nx = p.x / pixelWidth * 2f - 1f, ny = p.y / pixelHeight * 2f - 1f;
			var local = new Vector3(nx * p.z * Tan * aspect, ny * p.z * Tan, p.z);
			return transform.position + transform.rotation * local;
		}
	}

	/// <summary>Screen size (1920x1080 unless the host sets it; reset by EngineLoop.Reset).</summary>
	public static class Screen
	{
		static Screen() { EngineLoop.Resetting += () => { width = 1920; height = 1080; }; }
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	public static class StaticBatchingUtility
	{
		/// <summary>For the host: each Combine call's root and objects, in order (cleared by EngineLoop.Reset).</summary>
		public static readonly List<KeyValuePair<GameObject, GameObject[]>> combined = new List<KeyValuePair<GameObject, GameObject[]>>();
		static StaticBatchingUtility() { EngineLoop.Resetting += () => combined.Clear(); }
		/// <summary>
		/// Nothing is merged; Unity combines the meshes into static batches, while this stub only
		/// records the call.
		/// </summary>
		public static void Combine(GameObject staticBatchRoot) { combined.Add(new KeyValuePair<GameObject, GameObject[]>(staticBatchRoot, new GameObject[0])); }
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { combined.Add(new KeyValuePair<GameObject, GameObject[]>(staticBatchRoot, (GameObject[])gos.Clone())); }
	}

	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }

	/// <summary>Keeps its particles and flags only: nothing moves, ages or is emitted by itself.</summary>
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
			public float startSize { get; set; }
			public Color startColor { get; set; }
			public float lifetime { get { return remainingLifetime; } set { remainingLifetime = value; } }
			public float size { get { return startSize; } set { startSize = value; } }
			public Color color { get { return startColor; } set { startColor = value; } }
		}

		List<Particle> particles = new List<Particle>();
		bool? playing;
		bool paused;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public int maxParticles { get; set; } = 1000;
		public ParticleSystemSimulationSpace simulationSpace { get; set; } = ParticleSystemSimulationSpace.Local;

		/// <summary>Playing until stopped or paused; before any call, as playOnAwake says.</summary>
		public bool isPlaying { get { return (playing ?? playOnAwake) && !paused; } }
		public bool isPaused { get { return paused; } }
		public int particleCount { get { return particles.Count; } }

		IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play(bool withChildren = true) { foreach (var s in Systems(withChildren)) { s.playing = true; s.paused = false; } }
		public void Stop(bool withChildren = true) { foreach (var s in Systems(withChildren)) { s.playing = false; s.paused = false; } }
		public void Pause(bool withChildren = true) { foreach (var s in Systems(withChildren)) if (s.isPlaying) s.paused = true; }
		public void Clear(bool withChildren = true) { foreach (var s in Systems(withChildren)) s.particles.Clear(); }

		/// <summary>Adds particles at the system's origin moving along its forward at startSpeed, with the start values.</summary>
		public void Emit(int count)
		{
			// Unity places emitted particles by the shape module (a cone by default), so their
			// positions and directions vary. Here every one starts at the origin and moves along
			// the forward axis.
			bool world = simulationSpace == ParticleSystemSimulationSpace.World;
			for (int i = 0; i < count && particles.Count < maxParticles; i++)
				particles.Add(new Particle
				{
					position = world ? transform.position : Vector3.zero,
					velocity = (world ? transform.forward : Vector3.forward) * startSpeed,
					remainingLifetime = startLifetime, startLifetime = startLifetime,
					startSize = startSize, startColor = startColor
				});
		}

		public int GetParticles(Particle[] buffer)
		{
			int n = Math.Min(buffer.Length, particles.Count);
			particles.CopyTo(0, buffer, 0, n);
			return n;
		}

		public void SetParticles(Particle[] buffer, int size)
		{
			particles.Clear();
			for (int i = 0; i < size && i < buffer.Length && i < maxParticles; i++) particles.Add(buffer[i]);
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// Empty: Unity draws in the Scene view when these are called from OnDrawGizmos, and here
		/// nothing happens.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
