// Stand-in for the Unity player loop. Not Unity: it keeps the scene's objects, calls the
// MonoBehaviour messages by reflection as Unity does (Awake, OnEnable, Start, Update,
// OnApplicationPause, OnApplicationQuit), runs coroutines, copies objects for Instantiate and
// destroys objects at the end of the frame. The host (example/) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float resumeAt;
		internal bool done;
		internal bool stopped;

		internal Coroutine(MonoBehaviour owner, IEnumerator root)
		{
			this.owner = owner;
			this.root = root;
			stack.Push(root);
		}
	}

	public static class Engine
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static bool sceneStarted;

		/// <summary>The host sets this to fill a placeholder's own fields when it grows a component.</summary>
		public static Action<Component> FillPlaceholderFields;

		internal static void Register(GameObject go) { objects.Add(go); }

		public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(o => !o.destroyed); } }

		public static GameObject CreateAsset(string name)
		{
			return new GameObject(name, true);
		}

		public static void MarkPlaceholder(GameObject go) { go.isPlaceholder = true; }

		internal static GameObject Find(string name)
		{
			// Only an exact name is compared, so a name holding '/' is not read as a path through
			// the hierarchy, unlike Unity's GameObject.Find, which accepts such paths.
			return objects.FirstOrDefault(o => !o.destroyed && o.objectName == name && o.activeInHierarchy);
		}

		internal static GameObject[] FindWithTag(string tag)
		{
			// A tag that no object carries gives an empty array in this stub, whereas Unity throws
			// when the tag is not defined in its tag list.
			return objects.Where(o => !o.destroyed && o.tag == tag && o.activeInHierarchy).ToArray();
		}

		static IEnumerable<GameObject> Hierarchy(GameObject root)
		{
			yield return root;
			foreach (var child in root.transform.children.ToList())
				foreach (var g in Hierarchy(child.gameObject)) yield return g;
		}

		static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
		{
			return go.components.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList();
		}

		// ---- messages ----

		internal static object Call(object target, string method, params object[] args)
		{
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
				{
					if (m.Name != method) continue;
					var ps = m.GetParameters();
					if (ps.Length == args.Length)
						return Invoke(target, m, args);
				}
			}
			return null;
		}

		static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(target, args);
				if (result is IEnumerator e && target is MonoBehaviour mb)
					return StartCoroutine(mb, e);
				return result;
			}
			catch (TargetInvocationException ex)
			{
				Console.WriteLine("Exception: " + ex.InnerException);
				return null;
			}
		}

		internal static void SendMessage(GameObject go, string method, object value, bool hasValue)
		{
			foreach (var b in Behaviours(go))
				if (hasValue) Call(b, method, value); else Call(b, method);
		}

		public static bool IsAsset(GameObject go) { return go.isAsset; }

		internal static void Wake(MonoBehaviour b)
		{
			if (!sceneStarted) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			// OnEnable is sent without checking the behaviour's enabled field, unlike Unity, which
			// sends it only to enabled behaviours.
			if (!b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void OnBecameActive(GameObject go)
		{
			if (!sceneStarted) return;
			foreach (var g in Hierarchy(go))
				if (g.activeInHierarchy)
					foreach (var b in Behaviours(g)) Wake(b);
		}

		internal static void OnBecameInactive(GameObject go)
		{
			// Deactivation only stops the coroutines of these objects and sends no OnDisable,
			// unlike Unity, which calls OnDisable on their enabled behaviours.
			foreach (var g in Hierarchy(go))
				foreach (var c in coroutines)
					if (c.owner.gameObject == g) c.stopped = true;
		}

		/// <summary>Awake (and OnEnable) on every active scene object, then Start in the order given.</summary>
		public static void StartScene(IEnumerable<Type> startFirst)
		{
			sceneStarted = true;
			foreach (var go in objects.ToList())
				if (go.activeInHierarchy)
					foreach (var b in Behaviours(go)) Wake(b);
			var order = startFirst.ToList();
			foreach (var b in objects.ToList().Where(o => o.activeInHierarchy).SelectMany(Behaviours)
				.OrderBy(b => order.IndexOf(b.GetType()) < 0 ? order.Count : order.IndexOf(b.GetType())).ToList())
				RunStart(b);
		}

		static void RunStart(MonoBehaviour b)
		{
			// The enabled field is not checked, so a disabled behaviour still gets Start, unlike
			// Unity, which waits until the script is enabled.
			if (b.started || !b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
			b.started = true;
			Call(b, "Start");
		}

		/// <summary>One frame: Start for new behaviours, Update, coroutines, end of frame, destruction.</summary>
		public static void Frame()
		{
			Time.time += Time.deltaTime;
			foreach (var b in objects.ToList().Where(o => o.activeInHierarchy).SelectMany(Behaviours).ToList())
				RunStart(b);
			foreach (var b in objects.ToList().Where(o => o.activeInHierarchy).SelectMany(Behaviours).ToList())
				if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "Update");
			Input.touches.Clear();
			ResumeCoroutines(false);
			ResumeCoroutines(true);
			DestroyPending();
		}

		/// <summary>Sends an application message (OnApplicationPause, OnApplicationQuit) to every behaviour.</summary>
		public static void Broadcast(string method, params object[] args)
		{
			foreach (var b in objects.ToList().Where(o => o.activeInHierarchy).SelectMany(Behaviours).ToList())
				Call(b, method, args);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine(owner, routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in coroutines)
				if (ReferenceEquals(c.root, routine)) c.stopped = true;
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			switch (c.waitingFor)
			{
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time >= c.resumeAt - 1e-4f;
				case Coroutine other: return !endOfFrame && (other.done || other.stopped);
				default: return !endOfFrame;
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToList())
			{
				if (c.done || c.stopped || c.owner.destroyed) continue;
				if (Ready(c, endOfFrame)) Step(c);
			}
			coroutines.RemoveAll(c => c.done || c.stopped || c.owner.destroyed);
		}

		static void Step(Coroutine c)
		{
			while (true)
			{
				if (c.stopped || c.owner.destroyed) return;
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex)
				{
					Console.WriteLine("Exception: " + ex);
					c.done = true;
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitingFor = y;
				if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
				return;
			}
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj) { if (!toDestroy.Contains(obj)) toDestroy.Add(obj); }

		static void DestroyPending()
		{
			var list = toDestroy.ToList();
			toDestroy.Clear();
			foreach (var obj in list)
			{
				if (obj is GameObject go) DestroyGameObject(go);
				else if (obj is Transform t) DestroyGameObject(t.gameObject);
				else if (obj is Component c)
				{
					c.destroyed = true;
					c.gameObject?.components.Remove(c);
				}
				else obj.destroyed = true;
			}
		}

		/// <summary>
		/// Destruction only marks and unlinks the objects and sends neither OnDisable nor
		/// OnDestroy, unlike Unity, which calls them on the destroyed behaviours.
		/// </summary>
		static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed) return;
			foreach (var g in Hierarchy(go).ToList())
			{
				g.destroyed = true;
				foreach (var c in g.components) c.destroyed = true;
				objects.Remove(g);
			}
			go.transform.parentTransform?.children.Remove(go.transform);
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, Transform parent)
		{
			GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyHierarchy(source, map);
			copy.objectName = source.objectName + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
			if (parent != null) copy.transform.SetParent(parent, false);
			if (sceneStarted && copy.activeInHierarchy)
				foreach (var h in Hierarchy(copy))
					if (h.activeInHierarchy)
						foreach (var b in Behaviours(h)) Wake(b);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.objectName, false);
			copy.tag = source.tag;
			copy.active = source.active;
			copy.isPlaceholder = source.isPlaceholder;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (var c in source.components.Skip(1))
			{
				if (c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = copy;
				copy.components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in source.transform.children)
			{
				var cc = CopyHierarchy(child.gameObject, map);
				cc.transform.parentTransform = copy.transform;
				copy.transform.children.Add(cc.transform);
			}
			return copy;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsNotSerialized || f.IsInitOnly) return false;
			if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return true;
			return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(Flags | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out var mapped)) return mapped;
			if (value is UnityEngine.Events.UnityEventBase ev)
			{
				var copy = (UnityEngine.Events.UnityEventBase)Activator.CreateInstance(value.GetType());
				copy.persistentCalls.AddRange(ev.persistentCalls);
				return copy;
			}
			if (value is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// Any other value, such as an array or list of non-Object elements or an instance of a
			// serializable class, is assigned by reference and shared by original and copy, unlike
			// Unity, whose Instantiate gives the copy its own serialized copies.
			return value;
		}
	}
}
