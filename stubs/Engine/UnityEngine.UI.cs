// Stand-in for Unity's UI (UnityEngine.UI): a stand-in of state-holding components with their events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Text : Graphic
	{
		string m_Text = "";
		public string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	public class Image : Graphic
	{
		Sprite m_OverrideSprite;
		public Sprite sprite;
		public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : sprite; set => m_OverrideSprite = value; }
	}

	public class Selectable : MonoBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		internal static Selectable current;
		public Transition transition = Transition.ColorTint;
		public Graphic targetGraphic;
		public bool interactable = true;

		/// <summary>
		/// Reads only the interactable field in this stub, unlike Unity, which also returns false
		/// when a parent CanvasGroup blocks interaction.
		/// </summary>
		public bool IsInteractable() => interactable;

		protected bool Usable => isActiveAndEnabled && IsInteractable();

		public virtual void Select()
		{
			if (current == this) return;
			Selectable old = current;
			current = this;
			if (old is InputField f && f) f.DeactivateInputField();
		}
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>
		/// Has no counterpart in Unity's Button, which clicks through pointer and submit events.
		/// Here the click is only taken while the button is active, enabled and interactable.
		/// </summary>
		public void Press()
		{
			if (!Usable) return;
			Select();
			onClick.Invoke();
		}
	}

	public class Toggle : Selectable
	{
		public enum ToggleTransition { None, Fade }
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public ToggleEvent onValueChanged = new ToggleEvent();
		ToggleGroup m_Group;
		bool m_IsOn;

		public ToggleGroup group
		{
			get => m_Group;
			set
			{
				if (m_Group != null) m_Group.toggles.Remove(this);
				m_Group = value;
				if (value != null && isActiveAndEnabled) Register();
			}
		}

		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value) return;
				if (m_Group != null && isActiveAndEnabled && m_IsOn && !m_Group.allowSwitchOff && !m_Group.AnyTogglesOn(this)) return;
				m_IsOn = value;
				if (value && m_Group != null && isActiveAndEnabled) m_Group.NotifyToggleOn(this);
				onValueChanged.Invoke(m_IsOn);
			}
		}

		void Register()
		{
			if (!m_Group.toggles.Contains(this)) m_Group.toggles.Add(this);
			if (m_IsOn) m_Group.NotifyToggleOn(this);
		}

		void OnEnable() { if (m_Group != null) Register(); }
		void OnDisable() { if (m_Group != null) m_Group.toggles.Remove(this); }

		public void Press()
		{
			if (!Usable) return;
			Select();
			isOn = !isOn;
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		internal readonly List<Toggle> toggles = new List<Toggle>();
		public bool allowSwitchOff;

		internal void NotifyToggleOn(Toggle on)
		{
			foreach (Toggle t in toggles.ToArray()) if (t != on && t.group == this) t.isOn = false;
		}

		internal bool AnyTogglesOn(Toggle except) => toggles.Any(t => t != except && t.group == this && t.isOn);
		public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t && t.group == this && t.isOn);
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }

		public SubmitEvent onEndEdit = new SubmitEvent();
		string m_Text = "";

		public bool isFocused { get; private set; }

		public string text { get => m_Text; set => m_Text = value ?? ""; }

		public override void Select()
		{
			base.Select();
			ActivateInputField();
		}

		public void ActivateInputField()
		{
			if (Usable) isFocused = true;
		}

		public void DeactivateInputField()
		{
			if (!isFocused) return;
			isFocused = false;
			if (current == this) current = null;
			onEndEdit.Invoke(m_Text);
		}

		/// <summary>
		/// Has no counterpart in Unity's InputField. It selects the field, replaces the whole text
		/// and ends the edit, so onEndEdit fires at once with the new text.
		/// </summary>
		public void Type(string value)
		{
			Select();
			if (!isFocused) return;
			text = value;
			DeactivateInputField();
		}

		void OnDisable() { isFocused = false; if (current == this) current = null; }
	}

	// The value stays between 0 and maxValue.
	public class Slider : Selectable
	{
		float m_Max = 1f, m_Value;

		public float maxValue { get => m_Max; set { m_Max = value; this.value = m_Value; } }
		public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, Math.Min(0f, m_Max), Math.Max(0f, m_Max)); }
	}

	public class Dropdown : Selectable
	{
		[Serializable] public class OptionData
		{
			public string text;
			public OptionData(string text) { this.text = text; }
		}

		public List<OptionData> options = new List<OptionData>();
		int m_Value;

		public int value { get => m_Value; set { if (options.Count > 0) m_Value = Mathf.Clamp(value, 0, options.Count - 1); } }
	}
}
