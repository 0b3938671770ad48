// Stand-in for the engine's event system (plain: no raycasting; the host sends pointer events to a GameObject). Not engine code.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	/// <summary>Base of the UI components. The core sends messages only to scripts' own methods, so these are for overriding.</summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public float distance;
		public Vector3 worldPosition;
	}

	public class BaseEventData
	{
		protected readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
		public BaseInputModule currentInputModule { get { return m_EventSystem != null ? m_EventSystem.currentInputModule : null; } }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position, delta, pressPosition;
		public GameObject pointerEnter, pointerPress, rawPointerPress, pointerDrag;
		public RaycastResult pointerCurrentRaycast, pointerPressRaycast;
		public InputButton button;
		public int clickCount;
		public bool eligibleForClick, dragging;

		Camera pressCamera;
		/// <summary>The camera the press was seen through; the host may set it, else the main camera.</summary>
		public Camera pressEventCamera { get { return pressCamera != null ? pressCamera : Camera.main; } set { pressCamera = value; } }
	}

	public abstract class BaseInputModule : UIBehaviour
	{
		protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }
	}

	public abstract class PointerInputModule : BaseInputModule { }

	/// <summary>The EventSystem's entry points hand each pointer down, up and click to these after the handlers ran.</summary>
	public class TouchInputModule : PointerInputModule
	{
		public virtual void ProcessPointerDown(PointerEventData eventData) { }
		public virtual void ProcessPointerUp(PointerEventData eventData) { }
		public virtual void ProcessPointerClick(PointerEventData eventData) { }
	}

	public class EventSystem : UIBehaviour
	{
		static EventSystem s_Current;
		static EventSystem() { EngineLoop.Resetting += () => s_Current = null; }

		/// <summary>The enabled EventSystem of the scene (found on first use, or set).</summary>
		public static EventSystem current
		{
			get
			{
				if (!s_Current || !s_Current.isActiveAndEnabled)
					s_Current = FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled);
				return s_Current;
			}
			set { s_Current = value; }
		}

		/// <summary>The first enabled input module on the EventSystem's GameObject.</summary>
		public BaseInputModule currentInputModule { get { return GetComponents<BaseInputModule>().FirstOrDefault(m => m.enabled); } }

		// ---- Host entry points: each runs the handler interface on target (or its nearest ancestor that has one). ----

		/// <summary>Press: records press position and raycast, sets pointerPress (the down or click handler's object) and pointerDrag.</summary>
		public static void PointerDown(GameObject target, PointerEventData e)
		{
			e.eligibleForClick = true;
			e.dragging = false;
			e.delta = Vector2.zero;
			e.pressPosition = e.position;
			e.pointerPressRaycast = e.pointerCurrentRaycast;
			e.rawPointerPress = target;
			if (e.clickCount == 0) e.clickCount = 1;
			e.pointerPress = Execute<IPointerDownHandler>(target, h => h.OnPointerDown(e)) ?? GetEventHandler<IPointerClickHandler>(target);
			e.pointerDrag = GetEventHandler<IDragHandler>(target);
			Module(h => h.ProcessPointerDown(e));
		}

		public static void PointerUp(GameObject target, PointerEventData e)
		{
			Execute<IPointerUpHandler>(target, h => h.OnPointerUp(e));
			Module(h => h.ProcessPointerUp(e));
		}

		/// <summary>Click: the click handlers, then the module; pointerPress is set as a press would if the host sent none.</summary>
		public static void PointerClick(GameObject target, PointerEventData e)
		{
			if (e.pointerPress == null) e.pointerPress = GetEventHandler<IPointerDownHandler>(target) ?? GetEventHandler<IPointerClickHandler>(target);
			Execute<IPointerClickHandler>(target, h => h.OnPointerClick(e));
			e.eligibleForClick = false;
			Module(h => h.ProcessPointerClick(e));
		}

		public static void BeginDrag(GameObject target, PointerEventData e)
		{
			e.dragging = true;
			e.eligibleForClick = false;
			if (e.pointerDrag == null) e.pointerDrag = GetEventHandler<IDragHandler>(target);
			Execute<IBeginDragHandler>(target, h => h.OnBeginDrag(e));
		}

		public static void Drag(GameObject target, PointerEventData e) { Execute<IDragHandler>(target, h => h.OnDrag(e)); }

		public static void EndDrag(GameObject target, PointerEventData e)
		{
			Execute<IEndDragHandler>(target, h => h.OnEndDrag(e));
			e.dragging = false;
		}

		/// <summary>The nearest object from go up to the root with an enabled component implementing T.</summary>
		public static GameObject GetEventHandler<T>(GameObject go) where T : IEventSystemHandler
		{
			for (var t = go != null ? go.transform : null; t != null; t = t.parent)
				if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
			return null;
		}

		/// <summary>Runs f on every handler of the nearest object that has one; returns that object or null.</summary>
		public static GameObject Execute<T>(GameObject target, Action<T> f) where T : IEventSystemHandler
		{
			var go = GetEventHandler<T>(target);
			if (go != null) foreach (var h in Handlers<T>(go)) f(h);
			return go;
		}

		static T[] Handlers<T>(GameObject go)
		{
			if (!go.activeInHierarchy) return new T[0];
			return go.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour) || ((Behaviour)c).enabled)).Cast<T>().ToArray();
		}

		static void Module(Action<TouchInputModule> f)
		{
			var es = current;
			var m = es != null ? es.currentInputModule as TouchInputModule : null;
			if (m != null) f(m);
		}
	}
}
