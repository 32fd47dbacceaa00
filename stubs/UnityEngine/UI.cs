// Stand-in for the Unity engine (part 8: UnityEngine.UI components keeping their state and raising their events).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

#pragma warning disable CS0649 // fields set by descriptors through reflection

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] Material m_Material;
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public Material material { get { return m_Material; } set { m_Material = value; } }
		/// <summary>
		/// Does nothing here; Unity marks the layout for rebuild.
		/// </summary>
		public void SetLayoutDirty() { }
	}

	public sealed class TextGenerator
	{
		internal Text m_Owner;
		/// <summary>
		/// Just the set font size, unlike Unity, which gives the size best fit chose.
		/// </summary>
		public int fontSizeUsedForBestFit { get { return m_Owner.fontSize; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] TextAnchor m_Alignment;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] bool m_ResizeTextForBestFit;
		TextGenerator m_Generator;
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public bool resizeTextForBestFit { get { return m_ResizeTextForBestFit; } set { m_ResizeTextForBestFit = value; } }
		public TextGenerator cachedTextGenerator { get { return m_Generator ?? (m_Generator = new TextGenerator { m_Owner = this }); } }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Selectable : MonoBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class ToggleGroup : MonoBehaviour
	{
		[SerializeField] internal bool m_AllowSwitchOff;
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;
		[SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();
		public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				if (!value && m_Group != null && !m_Group.m_AllowSwitchOff && !AnotherOn()) return;
				m_IsOn = value;
				if (value && m_Group != null)
					foreach (Object o in Engine.FindAll(typeof(Toggle)))
						if (!ReferenceEquals(o, this) && ((Toggle)o).m_Group == m_Group && ((Toggle)o).m_IsOn)
						{
							((Toggle)o).m_IsOn = false;
							((Toggle)o).m_OnValueChanged.Invoke(false);
						}
				m_OnValueChanged.Invoke(value);
			}
		}
		bool AnotherOn()
		{
			foreach (Object o in Engine.FindAll(typeof(Toggle)))
				if (!ReferenceEquals(o, this) && ((Toggle)o).m_Group == m_Group && ((Toggle)o).m_IsOn) return true;
			return false;
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public float value { get { return m_Value; } set { Set(value); } }
		void Set(float v)
		{
			v = Mathf.Clamp(v, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
			if (v == m_Value) return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		[SerializeField] float m_Value;
		[SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();
		public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public float value
		{
			get { return m_Value; }
			set
			{
				value = Mathf.Clamp01(value);
				if (value == m_Value) return;
				m_Value = value;
				m_OnValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[SerializeField] string m_Text = "";
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (value == m_Text) return;
				m_Text = value;
				m_OnValueChanged.Invoke(value);
			}
		}
		/// <summary>
		/// Empty in this stub; Unity focuses the field for typing.
		/// </summary>
		public void ActivateInputField() { }
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;
			public OptionData() { }
			public OptionData(string text) { m_Text = text; }
			public string text { get { return m_Text; } set { m_Text = value; } }
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		[SerializeField] Text m_CaptionText;
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
		public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
		public int value
		{
			get { return m_Value; }
			set
			{
				value = Math.Max(0, Math.Min(value, m_Options.Count - 1));
				if (value == m_Value) return;
				m_Value = value;
				RefreshShownValue();
				m_OnValueChanged.Invoke(value);
			}
		}
		public void RefreshShownValue()
		{
			if (m_CaptionText != null)
				m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text : "";
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] Scrollbar m_VerticalScrollbar;
		[SerializeField] float m_HorizontalNormalizedPosition;
		[SerializeField] float m_VerticalNormalizedPosition = 1f;
		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
		/// <summary>
		/// Positions are only stored in this stub; Unity moves the content to match.
		/// </summary>
		public float horizontalNormalizedPosition { get { return m_HorizontalNormalizedPosition; } set { m_HorizontalNormalizedPosition = value; } }
		public float verticalNormalizedPosition { get { return m_VerticalNormalizedPosition; } set { m_VerticalNormalizedPosition = value; } }
	}

	public class HorizontalLayoutGroup : MonoBehaviour
	{
		/// <summary>
		/// Layout passes do nothing here, unlike Unity, which computes and places the children.
		/// </summary>
		public void CalculateLayoutInputHorizontal() { }
		public void SetLayoutHorizontal() { }
	}

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Empty here; Unity rebuilds the layout at once.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}
