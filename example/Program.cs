// The host: Unity's part and no more. It loads the scene in code (the managers on objects named
// as the scripts find them, blank placeholders for the inspector fields), calls Awake and Start,
// runs the frames and feeds the user's input, one command a line from stdin.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Solleren;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game without a player: builds and starts the scene, then turns each stdin line into a
/// command, most of which finish by running frames.
/// </summary>
static class Program
{
	/// <summary>
	/// Shared by Fill, which adds DeclaredOnly so each class in a hierarchy is scanned once, and by
	/// Click, so private methods are found as well as public ones.
	/// </summary>
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	// Fields that the scripts Instantiate: their placeholders are assets (prefabs), not scene objects.
	static readonly HashSet<string> Prefabs = new HashSet<string>
	{
		"DiaryCanvas", "FooterGameObjects", "ThumbnailGameObjects", "TalkEventCanvas", "SetbackItemResultCanvas", "SetbackStatusCanvas",
		"FeverTapEventCanvas", "FloorSpriteGameObject", "ItemObjs", "MovieAdItemGO", "BalloonTransform", "CountNumberTransform", "MiniGameGOs",
		"Player", "SettingEventCanvas", "Node", "SpaceNode", "StoreTopCanvas", "StoreContentsCanvas", "TalkRightNode",
		"TalkLeftNode", "FadeScreenCanvas", "TutorialCanvas", "DialogCanvas", "UtilityFadeSwitchScreenCanvas",
	};

	// The project's scripts that the real prefabs carry (field name -> scripts, by array index where it is an array).
	static readonly Dictionary<string, Type[][]> Carried = new Dictionary<string, Type[][]>
	{
		["MiniGameGOs"] = new[] { typeof(MiniGameTopController), typeof(MiniGameGameSelectController), typeof(MiniGameGameStartController),
			typeof(MiniGameExamResultController), typeof(MiniGameGameSuccessController), typeof(MiniGameGameFailureController),
			typeof(MiniGamePrologueController) }.Select(t => new[] { t }).ToArray(),
		["SetbackItemResultCanvas"] = new[] { new[] { typeof(SetbackItemResultController) } },
		["SetbackStatusCanvas"] = new[] { new[] { typeof(SetbackStatusController) } },
		["StoreTopCanvas"] = new[] { new[] { typeof(StoreTopController) } },
		["StoreContentsCanvas"] = new[] { new[] { typeof(StoreContentsController) } },
		["FeverTapEventCanvas"] = new[] { new[] { typeof(FeverTapButtonController), typeof(AnimationController) } },
		["TalkEventCanvas"] = new[] { new[] { typeof(TalkEventController) } },
		["FadeScreenCanvas"] = new[] { new[] { typeof(FadeScreenController) } },
		["DialogCanvas"] = new[] { new[] { typeof(DialogController) } },
		["UtilityFadeSwitchScreenCanvas"] = new[] { new[] { typeof(UtilityFadeSwitchScreenController) } },
		["FooterGameObjects"] = new[] { typeof(DiaryExamController), typeof(DiaryCharacterController), typeof(DiarySetbackController) }.Select(t => new[] { t }).ToArray(),
		["Player"] = Enumerable.Repeat(new[] { typeof(PlayerController), typeof(SpriteRenderer), typeof(BoxCollider2D) }, ArrayLength).ToArray(),
		["ItemObjs"] = Enumerable.Repeat(new[] { typeof(BoxCollider2D) }, ArrayLength).ToArray(),
		["MovieAdItemGO"] = new[] { new[] { typeof(BoxCollider2D) } },
		["FloorSpriteGameObject"] = new[] { new[] { typeof(SpriteRenderer) } },
		["BalloonTransform"] = new[] { new[] { typeof(BalloonController) } },
		["CountNumberTransform"] = new[] { new[] { typeof(BalloonController) } },
	};

	// Array lengths: as many as the scene holds where the scripts walk the whole array, else enough for every index.
	static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
	{
		["MiniGameGOs"] = 7, ["FooterGameObjects"] = 3, ["ThumbnailGameObjects"] = 3, ["AnsButtonTranses"] = 4,
		["AnswerButtonAnimation"] = 4, ["LOSE_Images"] = 4, ["WIN_Images"] = 3,
	};
	/// <summary>
	/// Default length for string and object arrays not listed in Lengths, and the repeat count for
	/// Player and ItemObjs in Carried; Carried can read it during static initialization because a
	/// const is a compile-time value.
	/// </summary>
	const int ArrayLength = 16;

	// Fields the real prefabs leave empty or point elsewhere (script.field): the fever tap canvas's
	// AnimationController serves no mini game, and its DestroyObject is the canvas itself.
	static readonly HashSet<string> Unfilled = new HashSet<string> { "AnimationController.MiniGameGameStartController", "AnimationController.DestroyObject" };

	/// <summary>
	/// Flags that take a value consume the next argument, so a flag given last without one throws;
	/// unknown arguments are ignored.
	/// </summary>
	static void Main(string[] args)
	{
		// UTF-8 output keeps non-ASCII game text readable.
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--data": data = Path.GetFullPath(args[++i]); break;
				case "--seed": UnityEngine.Random.InitState(int.Parse(args[++i])); break;
				case "--online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
				case "--net": Application.NetRedirect = args[++i]; break;
			}
		}
		// The folder must exist before it becomes persistentDataPath.
		Directory.CreateDirectory(data);
		Application.persistentDataPath = data;
		// Gives Engine the same filling LoadScene applies, as a callback on one component, with
		// that component's GameObject as the parent of any placeholder children.
		Engine.FillPlaceholderFields = c => Fill(c, c.gameObject);

		LoadScene();
		// Start order: ThirdPartyManager first, then each other component type on the scene
		// objects in the order found with duplicates removed, and TutorialManager last; the Where
		// keeps those two from appearing twice.
		Engine.StartScene(new[] { typeof(ThirdPartyManager) }.Concat(Engine.SceneObjects.SelectMany(o => o.GetComponents<Component>())
			.Select(c => c.GetType()).Where(t => t != typeof(TutorialManager) && t != typeof(ThirdPartyManager)).Distinct()).Append(typeof(TutorialManager)));

		string line;
		// Reads until input ends; the "> " echo pairs each command with the output it causes.
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			// An exception is printed and the loop goes on, so one bad line does not end the run.
			try { Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
			catch (Exception ex) { Console.WriteLine("Host error: " + ex.Message); }
		}
		// Once stdin closes, quit is broadcast before PlayerPrefs are saved, so values written by
		// quit handlers are saved too.
		Engine.Broadcast("OnApplicationQuit");
		PlayerPrefs.Save();
	}

	static void LoadScene()
	{
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();

		var gameManager = new GameObject("GameManager");
		Add(gameManager, typeof(GameManager), typeof(FeverManager));
		foreach (var (name, type) in new[] {
			("PlayerManager", typeof(PlayerManager)), ("ItemManager", typeof(ItemManager)), ("FloorManager", typeof(FloorManager)),
			("EventManager", typeof(EventManager)), ("TutorialManager", typeof(TutorialManager)), ("MiniGameManager", typeof(MiniGameManager)),
			("StoreManager", typeof(StoreManager)), ("DiaryManager", typeof(DiaryManager)), ("SettingManager", typeof(SettingManager)),
			("UtilityManager", typeof(UtilityManager)), ("ThirdPartyManager", typeof(ThirdPartyManager)),
			("DialogMovieAdManager", typeof(DialogMovieAdManager)), ("Floor", typeof(FloorController)),
			("FeverButton", typeof(FeverFloorButtonController)), ("Bar", typeof(BarController)) })
			Add(new GameObject(name), type);
		var sound = new GameObject("SoundManager");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<AudioSource>();
		Add(sound, typeof(SoundManager));
		var adstir = new GameObject("AdstirController") { tag = "GameController" };
		Add(adstir, typeof(AdstirController));
		var screenshot = new GameObject("ScreenShotButton");
		screenshot.AddComponent<Button>();

		// Both ToList calls take snapshots, because Fill adds placeholder objects and components
		// while this loop walks the scene; placeholders get their own scripts filled inside
		// Placeholder, so they are not missed.
		foreach (var c in Engine.SceneObjects.ToList().SelectMany(o => o.GetComponents<Component>()).ToList())
			Fill(c, c.gameObject);
	}

	static void Add(GameObject go, params Type[] types)
	{
		foreach (var t in types) go.AddComponent(t);
	}

	/// <summary>Fills the owner's empty inspector fields with blank placeholders.</summary>
	static void Fill(Component owner, GameObject parent)
	{
		// Climbs from the component's class through its base classes and stops at the first one
		// from the UnityEngine assembly; for a built-in component such as Camera the loop never
		// runs, and for a controller deriving directly from MonoBehaviour only the controller's
		// class is scanned.
		for (Type t = owner.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
		{
			foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
			{
				// Mirrors the inspector: only instance fields that are public or marked
				// SerializeField, not HideInInspector, and not listed in Unfilled as
				// ClassName.field.
				if (f.IsStatic || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetCustomAttribute<HideInInspector>() != null || Unfilled.Contains(t.Name + "." + f.Name)) continue;
				Type ft = f.FieldType;
				// A null or empty string array gets 16 labels, so a field Foo holds "Foo 0"
				// through "Foo 15".
				if (ft == typeof(string[]) && f.GetValue(owner) is null or string[] { Length: 0 })
				{
					f.SetValue(owner, Enumerable.Range(0, ArrayLength).Select(i => f.Name + " " + i).ToArray());
					continue;
				}
				// An array that already has elements is kept; otherwise it is sized from Lengths
				// (MiniGameGOs gets 7) or 16, each element with its own placeholder.
				if (ft.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(ft.GetElementType()))
				{
					if (f.GetValue(owner) is Array a && a.Length > 0) continue;
					int length = Lengths.TryGetValue(f.Name, out var l) ? l : ArrayLength;
					var arr = Array.CreateInstance(ft.GetElementType(), length);
					for (int i = 0; i < length; i++)
						arr.SetValue(Placeholder(ft.GetElementType(), f.Name, i, parent), i);
					f.SetValue(owner, arr);
				}
				else if (typeof(UnityEngine.Object).IsAssignableFrom(ft) && (f.GetValue(owner) as UnityEngine.Object) == null)
				{
					f.SetValue(owner, Placeholder(ft, f.Name, -1, parent));
				}
			}
		}
	}

	/// <summary>A prefab field gets an asset of its own; any other field a child of its owner (an asset inside a prefab).</summary>
	static object Placeholder(Type type, string field, int index, GameObject parent)
	{
		// Array elements are named field plus index with no space (ItemObjs3); single fields take
		// the bare field name.
		string name = index < 0 ? field : field + index;
		// Sprites and audio clips are bare assets with no GameObject, so they skip the prefab and
		// carried-script steps below.
		if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		if (type == typeof(AudioClip)) return new AudioClip { name = name };
		bool prefab = Prefabs.Contains(field);
		// A prefab field, or any field whose owner is itself an asset, becomes an asset;
		// everything else becomes a scene object under its owner, so objects inside a prefab stay
		// out of the scene.
		GameObject go = prefab || Engine.IsAsset(parent) ? Engine.CreateAsset(name) : new GameObject(name);
		Engine.MarkPlaceholder(go);
		if (!prefab) go.transform.SetParent(parent.transform, false);
		// Scripts are picked by array index, with -1 for a single field read as 0; an index past
		// the list gets none. Each added script is filled in turn, recursing with the new object
		// as parent.
		if (Carried.TryGetValue(field, out var carried) && Math.Max(index, 0) < carried.Length)
			foreach (var script in carried[Math.Max(index, 0)])
				Fill(go.AddComponent(script), go);
		// Must follow the carried-script step, which adds this AnimationController; Unfilled
		// stopped Fill from giving DestroyObject a placeholder first.
		if (field == "FeverTapEventCanvas") go.GetComponent<AnimationController>().DestroyObject = go;
		// The tutorial canvas's touch button is wired in the prefab to TutorialManager.ClickEventTap(true).
		if (field == "TutorialCanvas") go.transform.GetChild(2).GetChild(0).GetComponent<Button>().onClick.AddPersistentListener(() => TutorialManager.instance.ClickEventTap(true));
		// A component-typed field receives the component of that type from go.
		if (type == typeof(GameObject)) return go;
		return go.GetComponent(type);
	}

	// ---- input ----

	static GameObject Named(string name)
	{
		// Prefers the last active object of that name in SceneObjects order, then the last
		// inactive one; throws when none exists.
		return Engine.SceneObjects.LastOrDefault(o => o.name == name && o.activeInHierarchy)
			?? Engine.SceneObjects.LastOrDefault(o => o.name == name)
			?? throw new Exception("no object named " + name);
	}

	/// <summary>An object by NAME, or by NAME/i/j/... (child indices).</summary>
	static GameObject At(string path)
	{
		// "TutorialCanvas/2/0" resolves TutorialCanvas by name, then its third child, then that
		// child's first child; a non-numeric part throws FormatException.
		var parts = path.Split('/');
		Transform t = Named(parts[0]).transform;
		foreach (var i in parts.Skip(1)) t = t.GetChild(int.Parse(i));
		return t.gameObject;
	}

	static void Run(float seconds)
	{
		// Rounds to whole frames; with a deltaTime of 0.02, "wait 1.5" runs 75 frames, and any
		// wait under half a frame runs none.
		int frames = (int)Math.Round(seconds / Time.deltaTime);
		for (int i = 0; i < frames; i++) Engine.Frame();
	}

	static void Command(string[] c)
	{
		switch (c[0])
		{
			case "wait":
				// Invariant culture parses "0.5" the same whatever the system locale.
				Run(float.Parse(c[1], CultureInfo.InvariantCulture));
				break;
			case "tap":
				// Projects the named object's world position through the main camera to screen
				// pixels and queues one touch there.
				Vector3 p = Camera.main.WorldToScreenPoint(Named(c[1]).transform.position);
				Input.QueueTouch(new Vector2(p.x, p.y));
				Engine.Frame();
				break;
			case "click":
				// The optional fourth word is a path to the object passed as the method's
				// argument; a hidden target is refused before anything is called.
				GameObject target = c.Length > 3 ? At(c[3]) : null;
				if (target != null && !target.activeInHierarchy) { Console.WriteLine("Host: " + c[3] + " is not shown"); break; }
				Click(Named(c[1]), c[2], target);
				Engine.Frame();
				break;
			case "press":
				Transform t = At(c[1]).transform;
				// A button that is not interactable is skipped, as a real tap would be.
				if (t.GetComponent<Button>().interactable) t.GetComponent<Button>().onClick.Invoke();
				else Console.WriteLine("Host: the button is not interactable");
				Engine.Frame();
				break;
			case "answer":
				// With no words the answer is "yes"; several words are joined back with spaces.
				if (!DialogManager.Instance.Answer(c.Length > 1 ? string.Join(" ", c.Skip(1)) : "yes"))
					Console.WriteLine("Host: no dialog is open");
				Engine.Frame();
				break;
			case "screen":
				// Lists the first Text of each active object under its full hierarchy path,
				// reading only enabled ones; no frame is run.
				foreach (var o in Engine.SceneObjects.Where(o => o.activeInHierarchy).ToList())
				{
					var text = o.GetComponents<Component>().OfType<Text>().FirstOrDefault();
					if (text != null && text.enabled) Console.WriteLine("[screen] " + PathOf(o.transform) + ": " + text.text);
				}
				break;
			case "pause":
				// Each pause or resume broadcast is followed by one frame, so handlers that change
				// state see it take effect.
				Engine.Broadcast("OnApplicationPause", true);
				Engine.Frame();
				break;
			case "resume":
				Engine.Broadcast("OnApplicationPause", false);
				Engine.Frame();
				break;
			default:
				Console.WriteLine("Host: unknown command " + c[0]);
				break;
		}
	}

	static string PathOf(Transform t)
	{
		// Joins names from the root down, e.g. "Canvas/Panel/Label".
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>A button wired in the scene or an animation event: calls METHOD on the object's scripts.</summary>
	static void Click(GameObject go, string method, GameObject arg)
	{
		// Every script on the object that has the method is called, not just the first; the
		// message prints only when none has it.
		bool found = false;
		foreach (var b in go.GetComponents<Component>().OfType<MonoBehaviour>().ToList())
		{
			// Per script, only the first method of that name is used, so overloads are not told
			// apart.
			var m = b.GetType().GetMethods(Fields).FirstOrDefault(x => x.Name == method);
			if (m == null) continue;
			found = true;
			var ps = m.GetParameters();
			// GameObject parameters get the target, Component parameters the target's component of
			// that type (null with no target), and any other parameter its default value or null.
			object[] values = ps.Select(p => p.ParameterType == typeof(GameObject) ? arg
				: typeof(Component).IsAssignableFrom(p.ParameterType) ? (object)arg?.GetComponent(p.ParameterType)
				: p.HasDefaultValue ? p.DefaultValue : null).ToArray();
			object result = m.Invoke(b, values);
			// A method returning IEnumerator is started as a coroutine on the script that owns it,
			// so its steps run over later frames.
			if (result is IEnumerator e) b.StartCoroutine(e);
		}
		if (!found) Console.WriteLine("Host: " + go.name + " has no method " + method);
	}
}
