// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform). Not Unity: a plain replacement that does what the
// game's scripts rely on. The frame loop, lifecycle and coroutines live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal string objectName = "";
		[NonSerialized] internal bool destroyed;

		public string name
		{
			get { return this is Component c && c.gameObject is not null ? c.gameObject.objectName : objectName; }
			set { if (this is Component c && c.gameObject is not null) c.gameObject.objectName = value; else objectName = value; }
		}

		static bool IsNull(Object o) { return o is null || o.destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			if (IsNull(x)) return IsNull(y);
			if (IsNull(y)) return false;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public static void Destroy(Object obj) { if (obj is not null) Engine.ScheduleDestroy(obj); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = (T)Engine.Instantiate(original, null);
			Transform t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool isPlaceholder;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			objectName = name;
			isAsset = asset;
			var t = new RectTransform();
			t.gameObject = this;
			components.Add(t);
			if (!asset) Engine.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool before = activeInHierarchy;
			active = value;
			if (!isAsset && !before && activeInHierarchy) Engine.OnBecameActive(this);
			if (!isAsset && before && !activeInHierarchy) Engine.OnBecameInactive(this);
		}

		public static GameObject Find(string name) { return Engine.Find(name); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.FindWithTag(tag); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (!isAsset && c is MonoBehaviour mb && activeInHierarchy) Engine.Wake(mb);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				// A placeholder grows what the scripts ask of it; its own fields are filled before Awake.
				var added = (Component)Activator.CreateInstance(type, true);
				added.gameObject = this;
				components.Add(added);
				Engine.FillPlaceholderFields?.Invoke(added);
				if (!isAsset && added is MonoBehaviour mb && activeInHierarchy) Engine.Wake(mb);
				return added;
			}
			return null;
		}

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true); }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;
		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(routine); }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// rotation belongs to this transform alone and is not combined with the parents'
		/// rotations, unlike Unity, where rotation is the world rotation.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Vector3 position
		{
			// World position is the plain sum of local positions up the parent chain, ignoring the
			// parents' rotation and scale, unlike Unity, which applies both in the getter and the
			// setter.
			get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScale;
				for (Transform p = parentTransform; p is not null; p = p.parentTransform)
					s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z * p.localScale.z);
				return s;
			}
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 world = position;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays) position = world;
			if (!gameObject.isAsset)
			{
				bool nowActive = gameObject.activeInHierarchy;
				if (!wasActive && nowActive) Engine.OnBecameActive(gameObject);
				if (wasActive && !nowActive) Engine.OnBecameInactive(gameObject);
			}
		}

		public Transform GetChild(int index)
		{
			while (gameObject.isPlaceholder && index >= children.Count)
			{
				var child = new GameObject(children.Count.ToString(), gameObject.isAsset);
				child.isPlaceholder = true;
				child.transform.SetParent(this, false);
			}
			return children[index];
		}

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		/// <summary>
		/// The offset is added to localPosition without regard to this transform's rotation or the
		/// parents' scale, unlike Unity's Translate, which by default moves along the object's own
		/// axes.
		/// </summary>
		public void Translate(float x, float y, float z) { localPosition = localPosition + new Vector3(x, y, z); }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin;
		public Vector2 anchorMax = Vector2.one;
		public Vector2 offsetMin;
		public Vector2 offsetMax;
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
	}
}
