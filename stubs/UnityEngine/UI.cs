// Stand-in for the Unity engine (UnityEngine.dll): plain C#, no rendering or physics.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveListener(UnityAction call) => calls.Remove(call);
		public void Invoke() { foreach (var c in calls.ToArray()) c(); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
		public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Text : Behaviour
	{
		public string text;
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		[SerializeField] Image m_Image;
		// Unset, it is the Image on the same object (as the editor assigns it).
		public Image image { get => m_Image != null ? m_Image : GetComponent<Image>(); set => m_Image = value; }
	}

	public class Toggle : Behaviour
	{
		[SerializeField] bool m_IsOn;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		public bool isOn
		{
			get => m_IsOn;
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform viewport, content;
	}
}

namespace UnityEngine.Networking
{
	// The namespace only: the game names it in a using directive.
	internal static class NamespaceAnchor { }
}
