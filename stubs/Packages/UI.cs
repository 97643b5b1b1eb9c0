// Stand-in for the engine's UI package (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems): the widgets keep their values, a button runs the calls wired to it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		internal readonly List<Action> calls = new List<Action>();
		public void AddListener(Action call) { calls.Add(call); }
		public void Invoke()
		{
			foreach (Action call in calls.ToArray()) call();
		}
	}

	public class UnityEvent<T>
	{
		readonly List<Action<T>> calls = new List<Action<T>>();
		public void AddListener(Action<T> call) { calls.Add(call); }
		public void Invoke(T value)
		{
			foreach (Action<T> call in calls.ToArray()) call(value);
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		/// <summary>
		/// Returns the Image on the same object and cannot be set, unlike Unity, where this
		/// property returns and sets the target graphic as an Image.
		/// </summary>
		public Image image { get { return GetComponent<Image>(); } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		float current;
		public float minValue;
		public float maxValue = 1f;
		public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();
		// The value stays within min and max, as the engine's slider keeps it.
		public float value
		{
			get { return Mathf.Clamp(current, minValue, maxValue); }
			set
			{
				float clamped = Mathf.Clamp(value, minValue, maxValue);
				if (clamped == current) return;
				current = clamped;
				onValueChanged.Invoke(clamped);
			}
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;
		}
		public List<OptionData> options = new List<OptionData>();
		public Text captionText;
		/// <summary>
		/// A plain field in this stub: setting it does not clamp to the options or refresh
		/// captionText, unlike Unity, whose setter does both.
		/// </summary>
		public int value;
	}

	public class ScrollRect : Behaviour
	{
		public float verticalNormalizedPosition;
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public class EventSystem : Behaviour { }

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
	}

	// Sends the pointer's enter, exit and click to the overrides of a subclass.
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnPointerClick(PointerEventData eventData) { }
	}
}
