// Stand-in for Unity's uGUI package (UnityEngine.UI: Graphic, Image, Text, Selectable, Button, Toggle, Slider,
// Scrollbar, CanvasScaler), written for this project so the game's scripts run without Unity. Nothing is drawn:
// each component holds the state the game sets and reads (colour, sprite, fill, text, interactable, value, isOn), in
// [SerializeField] fields so Instantiate copies it. Unity's UIBehaviour base (UnityEngine.EventSystems) is folded
// into MonoBehaviour, since nothing in the game names it. The host presses a Button with onClick.Invoke(), after
// checking IsInteractable() itself; setting Toggle.isOn, Slider.value or Scrollbar.value to a new value raises
// onValueChanged, as in Unity.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// Base of every visible UI element: its colour and its RectTransform.
	/// </summary>
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField]
		private Color m_Color = Color.white;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		/// <summary>
		/// The element's RectTransform. Unity gives every Graphic's GameObject one (RequireComponent); a Graphic put
		/// on a plain GameObject has its Transform replaced by a RectTransform here, on first use.
		/// </summary>
		public RectTransform rectTransform
		{
			get { return gameObject.AddComponent<RectTransform>(); }
		}
	}

	/// <summary>
	/// Shows a sprite; fillAmount is the filled part (0 to 1) of a filled image, such as a bar.
	/// </summary>
	public class Image : Graphic
	{
		[SerializeField]
		private Sprite m_Sprite;
		[SerializeField]
		private float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		/// <summary>
		/// Clamped to 0..1 as in Unity.
		/// </summary>
		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}

	/// <summary>
	/// Legacy UI text.
	/// </summary>
	public class Text : Graphic
	{
		[SerializeField]
		private string m_Text = string.Empty;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}
	}

	/// <summary>
	/// Base of the UI controls: whether the control takes input.
	/// </summary>
	public class Selectable : MonoBehaviour
	{
		[SerializeField]
		private bool m_Interactable = true;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		/// <summary>
		/// True when the control is interactable and so is every enabled CanvasGroup on it and its parents, up to
		/// one that ignores its parent groups; Unity checks this before a press.
		/// </summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group == null || !group.enabled)
				{
					continue;
				}
				if (!group.interactable)
				{
					return false;
				}
				if (group.ignoreParentGroups)
				{
					break;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// A push button; the scene (the host) wires onClick to the game's methods.
	/// </summary>
	public class Button : Selectable
	{
		/// <summary>
		/// The event a click raises.
		/// </summary>
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}
	}

	/// <summary>
	/// An on/off switch.
	/// </summary>
	public class Toggle : Selectable
	{
		/// <summary>
		/// Raised with the new state.
		/// </summary>
		[System.Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField]
		private bool m_IsOn;

		public ToggleEvent onValueChanged = new ToggleEvent();

		/// <summary>
		/// Setting a different state raises onValueChanged.
		/// </summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
				{
					return;
				}
				m_IsOn = value;
				onValueChanged.Invoke(m_IsOn);
			}
		}
	}

	/// <summary>
	/// A value between minValue and maxValue (0 and 1 unless set), such as a loading bar.
	/// </summary>
	public class Slider : Selectable
	{
		/// <summary>
		/// Raised with the new value.
		/// </summary>
		[System.Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		private float m_MinValue = 0f;
		[SerializeField]
		private float m_MaxValue = 1f;
		[SerializeField]
		private float m_Value;

		public SliderEvent onValueChanged = new SliderEvent();

		public float minValue
		{
			get { return m_MinValue; }
			set { m_MinValue = value; }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; }
		}

		/// <summary>
		/// Clamped to the range; a different value raises onValueChanged.
		/// </summary>
		public float value
		{
			get { return m_Value; }
			set
			{
				float newValue = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (m_Value == newValue)
				{
					return;
				}
				m_Value = newValue;
				onValueChanged.Invoke(m_Value);
			}
		}
	}

	/// <summary>
	/// A scroll bar; value is its position, 0 to 1 (the options screen uses one for the volume).
	/// </summary>
	public class Scrollbar : Selectable
	{
		/// <summary>
		/// Raised with the new value.
		/// </summary>
		[System.Serializable]
		public class ScrollEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		private float m_Value;

		public ScrollEvent onValueChanged = new ScrollEvent();

		/// <summary>
		/// Clamped to 0..1; a different value raises onValueChanged.
		/// </summary>
		public float value
		{
			get { return m_Value; }
			set
			{
				float newValue = Mathf.Clamp01(value);
				if (m_Value == newValue)
				{
					return;
				}
				m_Value = newValue;
				onValueChanged.Invoke(m_Value);
			}
		}
	}

	/// <summary>
	/// Scales a Canvas to the screen. The game only keeps a reference to one; nothing is drawn here.
	/// </summary>
	public class CanvasScaler : MonoBehaviour
	{
	}
}
