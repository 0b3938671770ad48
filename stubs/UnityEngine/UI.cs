// Stand-in for the engine's UI (plain: state only, no layout or drawing). Not engine code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	/// <summary>A UI element's transform. Offsets are the corners relative to the anchors, kept consistent with
	/// anchoredPosition, sizeDelta and pivot.</summary>
	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition = Vector2.zero, sizeDelta = new Vector2(100f, 100f), pivot = new Vector2(0.5f, 0.5f);

		static Vector2 Mul(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Mul(sizeDelta, pivot); }
			set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Mul(d, Vector2.one - pivot); }
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Mul(sizeDelta, Vector2.one - pivot); }
			set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Mul(d, pivot); }
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public int sortingOrder;
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get; set; }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		[SerializeField] float m_FillAmount = 1f;
		/// <summary>Clamped to 0..1 as in the engine.</summary>
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public virtual bool IsInteractable() { return interactable; }
	}

	/// <summary>isOn fires onValueChanged when it changes. In a group, switching one on switches the group's others
	/// off; a group that does not allow switch-off refuses to switch its last one off. A left click flips it.</summary>
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				m_Group = value;
				if (value != null && m_IsOn && IsActive()) value.NotifyToggleOn(this);
			}
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				bool grouped = m_Group != null && IsActive();
				if (!value && grouped && !m_Group.allowSwitchOff && !m_Group.ActiveToggles().Any(t => t != this)) return;
				m_IsOn = value;
				if (value && grouped) m_Group.NotifyToggleOn(this);
				onValueChanged.Invoke(value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn;
		}
	}

	/// <summary>Its members are the active, enabled toggles of the scene whose group is this one.</summary>
	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;

		IEnumerable<Toggle> Members() { return FindObjectsOfType<Toggle>().Where(t => t.group == this && t.IsActive()); }
		public IEnumerable<Toggle> ActiveToggles() { return Members().Where(t => t.isOn); }

		/// <summary>Switches off every other member.</summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (var t in ActiveToggles().ToArray()) if (t != toggle) t.isOn = false;
		}
	}

	/// <summary>Plain: text is only stored; the host (or a script) raises onEndEdit.</summary>
	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		public SubmitEvent onEndEdit = new SubmitEvent();
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	/// <summary>Plain: normalized positions and velocity are state; with inertia the velocity decays each frame
	/// (by decelerationRate per second) without moving the content.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public bool horizontal = true, vertical = true, inertia = true;
		public float decelerationRate = 0.135f;
		public Vector2 velocity;
		public float horizontalNormalizedPosition, verticalNormalizedPosition;

		public void StopMovement() { velocity = Vector2.zero; }

		internal override void OnEngineUpdate(float dt)
		{
			if (!inertia) { velocity = Vector2.zero; return; }
			velocity *= (float)Math.Pow(decelerationRate, dt);
			if (velocity.sqrMagnitude < 1f) velocity = Vector2.zero;
		}
	}

	public struct UIVertex
	{
		public Vector3 position, normal;
		public Color color;
		public Vector2 uv0, uv1;
	}

	/// <summary>Vertices and triangle indices of a UI mesh. The host fills one with AddVert/AddTriangle
	/// (or AddUIVertexTriangleStream), passes it to a mesh effect, and reads it back with PopulateUIVertex.</summary>
	public class VertexHelper : IDisposable
	{
		readonly List<UIVertex> verts = new List<UIVertex>();
		readonly List<int> indices = new List<int>();

		public void Clear() { verts.Clear(); indices.Clear(); }
		public void Dispose() { }

		public void AddVert(UIVertex v) { verts.Add(v); }
		public void AddTriangle(int idx0, int idx1, int idx2) { indices.Add(idx0); indices.Add(idx1); indices.Add(idx2); }
		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }

		/// <summary>One vertex per triangle corner.</summary>
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (var i in indices) stream.Add(verts[i]);
		}

		/// <summary>Adds the vertices as a list of triangles (every three make one).</summary>
		public void AddUIVertexTriangleStream(List<UIVertex> stream)
		{
			int start = verts.Count;
			verts.AddRange(stream);
			for (int i = 0; i + 2 < stream.Count; i += 3) AddTriangle(start + i, start + i + 1, start + i + 2);
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		protected Graphic graphic { get { return GetComponent<Graphic>(); } }
		public abstract void ModifyMesh(VertexHelper vh);
	}
}
