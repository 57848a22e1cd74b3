// Stand-in for iTween, the tween library the game's scripts use.
// This is a stand-in: each tween is an iTween component on the tweened object whose Update
// advances it by Time.deltaTime on the engine's frames. All easing is linear (the easetype
// argument is accepted and ignored).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInBack,
		easeOutBack,
		easeOutBounce,
		linear
	}

	public enum LoopType
	{
		none,
		loop
	}

	// The tweens not yet finished, so that a new tween can replace a running one of its kind.
	private static readonly List<iTween> runningTweens = new List<iTween>();

	private string kind;			// "move", "scale", "rotate", "shake" or "value"
	private float time = 1f;
	private float delay = 0f;
	private bool isLoop;
	private bool isLocal;
	private float elapsed;
	private bool begun;
	private bool finished;

	// MoveTo / ScaleTo: the target per axis (null keeps the axis), or MoveTo's path.
	private float? toX;
	private float? toY;
	private float? toZ;
	private Vector3[] path;
	private Vector3 fromVector;
	private Vector3 toVector;

	// RotateBy (in full turns) and ShakePosition.
	private Vector3 amount;

	// ValueTo
	private float fromValue;
	private float toValue;
	private bool isIntValue;

	private string onStart;
	private GameObject onStartTarget;
	private string onUpdate;
	private GameObject onUpdateTarget;
	private string onComplete;
	private GameObject onCompleteTarget;
	private object onCompleteParams;
	private bool hasOnCompleteParams;

	/// <summary>
	/// Moves to "position", "x", "y", "z", or along "path" (a Vector3[], equal time per segment).
	/// "islocal" moves localPosition.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", args);
	}

	/// <summary>
	/// Scales localScale to "scale" (or "x", "y", "z").
	/// </summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, "scale", args);
	}

	/// <summary>
	/// Turns by "amount" in full turns per axis (Vector3.forward is one turn about z).
	/// </summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, "rotate", args);
	}

	/// <summary>
	/// Shakes the position by up to "amount", less and less, and puts it back at the end.
	/// </summary>
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, "shake", args);
	}

	/// <summary>
	/// Sends "onupdate" each frame with the value going from "from" to "to" (an int when "from" is
	/// an int, else a float).
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, "value", args);
	}

	/// <summary>
	/// Called every frame by the scripts: moves localScale toward "scale" (or "x", "y", "z") by
	/// this frame's step, the remaining distance times Time.deltaTime / "time".
	/// </summary>
	public static void ScaleUpdate(GameObject target, Hashtable args)
	{
		Dictionary<string, object> a = ReadArgs(args);
		float updateTime = a.ContainsKey("time") ? ToFloat(a["time"]) : 1f;
		float step = (updateTime > 0f) ? Math.Min(1f, Time.deltaTime / updateTime) : 1f;
		Vector3 current = target.transform.localScale;
		Vector3 goal = current;
		if (a.ContainsKey("scale"))
		{
			goal = (Vector3)a["scale"];
		}
		goal = new Vector3(
			a.ContainsKey("x") ? ToFloat(a["x"]) : goal.x,
			a.ContainsKey("y") ? ToFloat(a["y"]) : goal.y,
			a.ContainsKey("z") ? ToFloat(a["z"]) : goal.z);
		target.transform.localScale = new Vector3(
			current.x + (goal.x - current.x) * step,
			current.y + (goal.y - current.y) * step,
			current.z + (goal.z - current.z) * step);
	}

	/// <summary>
	/// A Hashtable of the given key, value, key, value... pairs.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
		{
			throw new ArgumentException("iTween.Hash needs key/value pairs");
		}
		Hashtable table = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	private static void Launch(GameObject target, string kind, Hashtable args)
	{
		Dictionary<string, object> a = ReadArgs(args);

		// A new move, scale, rotate or shake replaces the one of its kind running on the object.
		for (int i = runningTweens.Count - 1; i >= 0; i--)
		{
			iTween other = runningTweens[i];
			if (other == null || other.finished)
			{
				runningTweens.RemoveAt(i);
			}
			else if (kind != "value" && other.kind == kind && other.gameObject == target)
			{
				other.finished = true;
				runningTweens.RemoveAt(i);
				UnityEngine.Object.Destroy(other);
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.Setup(a);
		runningTweens.Add(tween);
	}

	private void Setup(Dictionary<string, object> a)
	{
		if (a.ContainsKey("time"))
		{
			time = ToFloat(a["time"]);
		}
		if (a.ContainsKey("delay"))
		{
			delay = ToFloat(a["delay"]);
		}
		if (a.ContainsKey("looptype"))
		{
			object loopType = a["looptype"];
			isLoop = (loopType is LoopType) ? (LoopType)loopType == LoopType.loop : string.Equals(loopType.ToString(), "loop", StringComparison.OrdinalIgnoreCase);
		}
		if (a.ContainsKey("islocal"))
		{
			isLocal = Convert.ToBoolean(a["islocal"]);
		}

		if (kind == "move" || kind == "scale")
		{
			string vectorKey = (kind == "move") ? "position" : "scale";
			if (a.ContainsKey(vectorKey))
			{
				Vector3 v = (Vector3)a[vectorKey];
				toX = v.x;
				toY = v.y;
				toZ = v.z;
			}
			if (a.ContainsKey("x"))
			{
				toX = ToFloat(a["x"]);
			}
			if (a.ContainsKey("y"))
			{
				toY = ToFloat(a["y"]);
			}
			if (a.ContainsKey("z"))
			{
				toZ = ToFloat(a["z"]);
			}
			if (kind == "move" && a.ContainsKey("path"))
			{
				path = (Vector3[])a["path"];
			}
		}
		else if (kind == "rotate" || kind == "shake")
		{
			if (a.ContainsKey("amount"))
			{
				amount = (Vector3)a["amount"];
			}
		}
		else if (kind == "value")
		{
			fromValue = ToFloat(a["from"]);
			toValue = ToFloat(a["to"]);
			isIntValue = a["from"] is int;
		}

		if (a.ContainsKey("onstart"))
		{
			onStart = (string)a["onstart"];
		}
		if (a.ContainsKey("onstarttarget"))
		{
			onStartTarget = (GameObject)a["onstarttarget"];
		}
		if (a.ContainsKey("onupdate"))
		{
			onUpdate = (string)a["onupdate"];
		}
		if (a.ContainsKey("onupdatetarget"))
		{
			onUpdateTarget = (GameObject)a["onupdatetarget"];
		}
		if (a.ContainsKey("oncomplete"))
		{
			onComplete = (string)a["oncomplete"];
		}
		if (a.ContainsKey("oncompletetarget"))
		{
			onCompleteTarget = (GameObject)a["oncompletetarget"];
		}
		if (a.ContainsKey("oncompleteparams"))
		{
			onCompleteParams = a["oncompleteparams"];
			hasOnCompleteParams = true;
		}
	}

	private void Update()
	{
		if (finished)
		{
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed < delay)
		{
			return;
		}
		if (!begun)
		{
			begun = true;
			Begin();
			Send(onStartTarget ?? gameObject, onStart, null, false);
			if (finished)
			{
				return;
			}
		}

		float t = (time > 0f) ? (elapsed - delay) / time : 1f;
		if (t < 0.9999f)
		{
			Apply(t);
		}
		else if (isLoop && time > 0f)
		{
			// A looping tween starts over and never completes.
			while (t >= 0.9999f)
			{
				elapsed -= time;
				t = (elapsed - delay) / time;
			}
			Apply(Math.Max(0f, t));
		}
		else
		{
			Finish();
		}
	}

	// The start values are read when the delay is over.
	private void Begin()
	{
		if (kind == "move" || kind == "shake")
		{
			fromVector = isLocal ? transform.localPosition : transform.position;
		}
		else if (kind == "scale")
		{
			fromVector = transform.localScale;
		}
		else if (kind == "rotate")
		{
			fromVector = transform.eulerAngles;
		}
		if (kind == "move" || kind == "scale")
		{
			toVector = new Vector3(
				toX.HasValue ? toX.Value : fromVector.x,
				toY.HasValue ? toY.Value : fromVector.y,
				toZ.HasValue ? toZ.Value : fromVector.z);
		}
	}

	private void Apply(float t)
	{
		if (kind == "move")
		{
			SetPosition((path != null) ? PointOnPath(t) : Vector3.Lerp(fromVector, toVector, t));
		}
		else if (kind == "scale")
		{
			transform.localScale = Vector3.Lerp(fromVector, toVector, t);
		}
		else if (kind == "rotate")
		{
			transform.eulerAngles = fromVector + amount * (360f * t);
		}
		else if (kind == "shake")
		{
			if (t >= 1f)
			{
				SetPosition(fromVector);
			}
			else
			{
				float left = 1f - t;
				SetPosition(fromVector + new Vector3(
					UnityEngine.Random.Range(-amount.x, amount.x) * left,
					UnityEngine.Random.Range(-amount.y, amount.y) * left,
					UnityEngine.Random.Range(-amount.z, amount.z) * left));
			}
		}
		else if (kind == "value")
		{
			float value = fromValue + (toValue - fromValue) * t;
			object message = isIntValue ? (object)(int)value : (object)value;
			Send(onUpdateTarget ?? gameObject, onUpdate, message, true);
		}
	}

	// The end: the target value is set, the component removed and "oncomplete" sent.
	private void Finish()
	{
		finished = true;
		runningTweens.Remove(this);
		GameObject completeTarget = onCompleteTarget ?? gameObject;
		Apply(1f);
		UnityEngine.Object.Destroy(this);
		Send(completeTarget, onComplete, onCompleteParams, hasOnCompleteParams);
	}

	private void SetPosition(Vector3 position)
	{
		if (isLocal)
		{
			transform.localPosition = position;
		}
		else
		{
			transform.position = position;
		}
	}

	// The path's points joined by straight lines, each line taking an equal share of the time.
	private Vector3 PointOnPath(float t)
	{
		if (path.Length == 1)
		{
			return path[0];
		}
		float along = t * (path.Length - 1);
		int i = (int)Math.Floor(along);
		if (i >= path.Length - 1)
		{
			i = path.Length - 2;
		}
		if (i < 0)
		{
			i = 0;
		}
		return Vector3.Lerp(path[i], path[i + 1], along - i);
	}

	private static void Send(GameObject target, string method, object value, bool hasValue)
	{
		if (string.IsNullOrEmpty(method) || target == null)
		{
			return;
		}
		if (hasValue)
		{
			target.SendMessage(method, value);
		}
		else
		{
			target.SendMessage(method);
		}
	}

	// Argument names are read without regard to case ("easeType" is "easetype").
	private static Dictionary<string, object> ReadArgs(Hashtable args)
	{
		Dictionary<string, object> a = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry entry in args)
		{
			a[entry.Key.ToString()] = entry.Value;
		}
		return a;
	}

	private static float ToFloat(object value)
	{
		return Convert.ToSingle(value);
	}
}
