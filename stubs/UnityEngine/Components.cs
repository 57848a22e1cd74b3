// Stand-in for Unity's built-in components (Camera, Canvas, renderers, 2D colliders and raycast,
// audio, animation). Not Unity: they keep the values the scripts set; nothing is drawn or heard (a played clip is printed).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				return Engine.SceneObjects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
					.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
			}
		}

		Vector3 Origin { get { return transform.position; } }
		float HalfWidth { get { return orthographicSize * aspect; } }

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			return new Vector3(Origin.x + (p.x - 0.5f) * 2 * HalfWidth, Origin.y + (p.y - 0.5f) * 2 * orthographicSize, p.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			return new Vector3((p.x - Origin.x) / (2 * HalfWidth) + 0.5f, (p.y - Origin.y) / (2 * orthographicSize) + 0.5f, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class Canvas : Behaviour { }

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float w = sprite == null ? 0 : sprite.texture.width / 100f;
				float h = sprite == null ? 0 : sprite.texture.height / 100f;
				return new Bounds(transform.position, new Vector3(w * s.x, h * s.y, 0));
			}
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 size = Vector2.one;
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0));
			}
		}
	}

	public class BoxCollider2D : Collider2D { }

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		/// <summary>The first active collider whose bounds contain the point (the direction is not used).</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			foreach (var go in Engine.SceneObjects.Reverse())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components.OfType<Collider2D>())
					if (!c.destroyed && c.enabled && c.bounds.Contains(origin)) return new RaycastHit2D { collider = c };
			}
			return new RaycastHit2D();
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool mute;
		[NonSerialized] bool playing;
		public bool isPlaying { get { return playing; } }
		/// <summary>Nothing is heard: prints the clip that would be heard (a muted source plays silently).</summary>
		public void Play()
		{
			playing = true;
			if (clip != null && !mute) Console.WriteLine("[sound] " + clip.name);
		}
	}

	public class Animator : Behaviour
	{
		[NonSerialized] internal HashSet<string> triggers = new HashSet<string>();
		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
	}

	/// <summary>The clips are art and not here: Play plays nothing.</summary>
	public class Animation : Behaviour
	{
		public bool Play(string animation) { return false; }
	}
}
