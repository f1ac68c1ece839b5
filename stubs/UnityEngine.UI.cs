// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events): only the members that the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Text : Component
	{
		public string text = "";
	}

	public class Slider : Component
	{
		/// <summary>
		/// Value is a plain field here with no clamping, while Unity's Slider clamps it to
		/// minValue..maxValue.
		/// </summary>
		public float value;
	}

	public class Image : Component
	{
		float fill = 1;
		public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
	}

	public class Button : Component
	{
		public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			readonly List<UnityAction> listeners = new List<UnityAction>();
			public void AddListener(UnityAction call) { listeners.Add(call); }
			public void RemoveListener(UnityAction call) { listeners.Remove(call); }
			public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
		}
	}
}
