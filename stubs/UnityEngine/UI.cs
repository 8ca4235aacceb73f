// Stand-in for the Unity engine: UnityEngine.UI (values held, clicks run their listeners), EventSystems and Events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>A listener set in the editor: a method of an object, kept across Instantiate.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> listeners = new List<Delegate>();
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		public void RemoveAllListeners() { listeners.Clear(); }
		public int GetPersistentEventCount() { return m_PersistentCalls.Count; }

		/// <summary>Wires the event to a public method of an object, as the inspector does.</summary>
		public void AddPersistentListener(Object target, string methodName) { m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName }); }

		protected void InvokePersistent(object[] args)
		{
			foreach (var call in m_PersistentCalls.ToArray())
			{
				var m = call.target.GetType().GetMethod(call.methodName, Type.EmptyTypes) ?? call.target.GetType().GetMethod(call.methodName);
				var result = m.Invoke(call.target, m.GetParameters().Length == 0 ? null : args);
				if (result is System.Collections.IEnumerator e && call.target is MonoBehaviour mb) mb.StartCoroutine(e);
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void Invoke() { InvokePersistent(null); foreach (UnityAction a in listeners.ToArray()) a(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void Invoke(T0 arg0) { InvokePersistent(new object[] { arg0 }); foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
		/// <summary>
		/// Persistent listeners are not run here, unlike Unity, whose two-argument event also calls
		/// the listeners set in the inspector.
		/// </summary>
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in listeners.ToArray()) a(arg0, arg1); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour { }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
		public GameObject selectedObject { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public int clickCount { get; set; } = 1;
		public int pointerId { get; set; }
		public Camera pressEventCamera { get; set; }
		public Camera enterEventCamera { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public GameObject pointerEnter { get; set; }
	}

	public class EventSystem : UIBehaviour
	{
		static EventSystem currentField;
		public static EventSystem current { get { return currentField != null ? currentField : currentField = FindObjectOfType<EventSystem>(); } set { currentField = value; } }
		public GameObject currentSelectedGameObject { get; set; }
		public void SetSelectedGameObject(GameObject go) { currentSelectedGameObject = go; }
		/// <summary>
		/// Always false in this stub, unlike Unity, which tells whether the pointer is over a UI
		/// object.
		/// </summary>
		public bool IsPointerOverGameObject() { return false; }

		/// <summary>A finger on the object: pointer down, up and click, each to the nearest object in its parents that handles it, as Unity sends them.</summary>
		/// <returns>false when input is off (the EventSystem is disabled, as while a request is in flight).</returns>
		public static bool Click(GameObject target)
		{
			if (current != null && !current.enabled) return false;
			var data = new PointerEventData(current) { position = target.transform.position, pointerPress = target };
			Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
			Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
			Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
			return true;
		}

		/// <summary>A drag from the object by the given distance: begin, drag and end; the mouse position follows the finger.</summary>
		public static void Drag(GameObject target, Vector2 delta)
		{
			var data = new PointerEventData(current) { position = target.transform.position, pointerDrag = target };
			Input.mousePosition = data.position;
			Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
			Send<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
			data.position += delta; data.delta = delta;
			Input.mousePosition = data.position;
			Send<IDragHandler>(target, h => h.OnDrag(data));
			Send<IEndDragHandler>(target, h => h.OnEndDrag(data));
			Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
		}

		static void Send<T>(GameObject target, Action<T> action) where T : class
		{
			for (var t = target.transform; t != null; t = t.parent)
			{
				var handlers = t.gameObject.GetComponents<T>();
				var any = false;
				foreach (var h in handlers)
				{
					if (h is Behaviour b && !b.isActiveAndEnabled) continue;
					any = true;
					try { action(h); } catch (Exception e) { Debug.LogException(e); }
				}
				if (any) return;
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public virtual Material material { get; set; }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		/// <summary>
		/// An empty body, and Image here does not override it, unlike Unity, where Image resizes
		/// its rect to the sprite's size.
		/// </summary>
		public virtual void SetNativeSize() { }
		/// <summary>
		/// Sets the color's alpha at once, ignoring duration and ignoreTimeScale, unlike Unity,
		/// which fades the CanvasRenderer's alpha over the duration and leaves color as it is.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color = new Color(color.r, color.g, color.b, alpha); }
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite { get; set; }
		/// <summary>
		/// Setting it replaces sprite, unlike Unity, where overrideSprite is held apart and sprite
		/// stays unchanged.
		/// </summary>
		public Sprite overrideSprite { get { return sprite; } set { sprite = value; } }
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; }
		public float fillAmount { get; set; } = 1f;
		public bool preserveAspect { get; set; }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize { get; set; } = 14;
		public float lineSpacing { get; set; } = 1f;
		public bool supportRichText { get; set; } = true;
		public TextAnchor alignment { get; set; }
		public Font font { get; set; }
		/// <summary>
		/// Every character counts as fontSize wide here, and preferredHeight wraps lines by the
		/// same rule, unlike Unity, which measures the text with its font; for example "abc" at
		/// size 14 gives 42.
		/// </summary>
		public float preferredWidth { get { return LongestLine() * fontSize; } }
		public float preferredHeight
		{
			get
			{
				float width = Math.Max(fontSize, rectTransform.sizeDelta.x);
				int lines = 0;
				foreach (var line in m_Text.Split('\n')) lines += Math.Max(1, (int)Math.Ceiling(line.Length * fontSize / width));
				return lines * fontSize * lineSpacing;
			}
		}
		int LongestLine() { int n = 0; foreach (var line in m_Text.Split('\n')) n = Math.Max(n, line.Length); return n; }
	}

	public class Shadow : UIBehaviour
	{
		public Color effectColor { get; set; } = Color.black;
	}

	public class Outline : Shadow { }

	public class Mask : UIBehaviour
	{
		public bool showMaskGraphic { get; set; } = true;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }
		public Image image { get { return GetComponent<Image>(); } }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable) m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		bool on;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
		public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) isOn = !isOn; }
	}

	public class InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[SerializeField] string m_Text = "";
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public int characterLimit { get; set; }
		public Text textComponent { get; set; }
		public Graphic placeholder { get; set; }
		public string text
		{
			get { return m_Text; }
			set
			{
				var v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (m_Text == v) return;
				m_Text = v;
				m_OnValueChanged.Invoke(v);
			}
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		float v;
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public bool wholeNumbers { get; set; }
		public float value
		{
			get { return v; }
			set
			{
				var n = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) n = Mathf.Round(n);
				if (v == n) return;
				v = n;
				onValueChanged.Invoke(n);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		float v;
		public ScrollEvent onValueChanged = new ScrollEvent();
		public float size { get; set; }
		public float value { get { return v; } set { var n = Mathf.Clamp01(value); if (v == n) return; v = n; onValueChanged.Invoke(n); } }
	}

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public float decelerationRate = 0.135f;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		Vector2 position;
		public Vector2 velocity { get; set; }
		/// <summary>
		/// Only stores the value and raises onValueChanged, without moving content, unlike Unity,
		/// which moves content to match the normalized position.
		/// </summary>
		public Vector2 normalizedPosition { get { return position; } set { position = value; onValueChanged.Invoke(value); } }
		public float horizontalNormalizedPosition { get { return position.x; } set { normalizedPosition = new Vector2(value, position.y); } }
		public float verticalNormalizedPosition { get { return position.y; } set { normalizedPosition = new Vector2(position.x, value); } }
		public void StopMovement() { velocity = Vector2.zero; }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content == null) return;
			var d = eventData.delta;
			// Moves content by the raw pointer delta, with no clamping to the viewport and no
			// elasticity, unlike Unity's movement types.
			content.anchoredPosition += new Vector2(horizontal ? d.x : 0, vertical ? d.y : 0);
		}
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}

	public class GraphicRaycaster : UIBehaviour { }

	public class CanvasScaler : UIBehaviour { }

	public abstract class LayoutGroup : UIBehaviour { }
	public class HorizontalLayoutGroup : LayoutGroup { }
	public class VerticalLayoutGroup : LayoutGroup { }
	public class GridLayoutGroup : LayoutGroup { }
	public class ContentSizeFitter : UIBehaviour { }
	public class LayoutElement : UIBehaviour { }

	public static class LayoutRebuilder
	{
		/// <summary>
		/// An empty body, so no layout is rebuilt, unlike Unity, which recalculates the layout
		/// under the root at once.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public class Font : Object { }
	public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }
}

namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// Ignores the camera, rotation and scale and always returns true, unlike Unity, which
			// projects through the camera onto the rect's plane and returns false when it cannot.
			var p = rect.position;
			localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
			return true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Scenes are prefabs under SceneController here; src only names this namespace.</summary>
	internal static class NamespaceAnchor { }
}
