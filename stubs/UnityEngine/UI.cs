// Stand-in for Unity UI (UnityEngine.UI: Graphic, Image, Text, Selectable, Button) and
// UnityEngine.Events. Not Unity: the components keep their values, a Button's onClick holds and
// invokes its listeners; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		protected readonly List<UnityAction> listeners = new List<UnityAction>();
		// The calls wired in the scene or prefab (the inspector's list): Instantiate copies them,
		// RemoveAllListeners keeps them, Invoke calls them first.
		internal readonly List<UnityAction> persistentCalls = new List<UnityAction>();
		public void RemoveAllListeners() { listeners.Clear(); }
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void AddPersistentListener(UnityAction call) { persistentCalls.Add(call); }
		public void Invoke()
		{
			foreach (var l in persistentCalls.ToArray()) l();
			foreach (var l in listeners.ToArray()) l();
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1;
	}

	public class Text : Graphic
	{
		public virtual string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
}
