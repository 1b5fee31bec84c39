// Stand-in for the engine's built-in components (not the engine): they draw and play nothing and
// only hold their values; the camera maths, the 2D hit test and sound counting are real.
using System;
using System.Linq;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBaseAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public class Sprite : Object
	{
		public Bounds bounds { get; internal set; }
		public static Sprite Create(float width, float height) { return new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0)), name = "blank" }; }
	}

	public class AudioClip : Object { }

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public class Animator : Behaviour
	{
		public void Play(string stateName) { }
	}

	public class AudioSource : Behaviour
	{
		// Every sound the game starts is counted here, since nothing is heard.
		public static int playCount { get; internal set; }

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public void Play() { playCount++; }
		public void Stop() { }
	}

	public class Canvas : Behaviour { }

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal bool Holds(Vector2 point) { return BoxHolds(transform, size, point); }

		// Whether a box (size times lossy scale, around position) holds the point's x and y.
		internal static bool BoxHolds(Transform at, Vector3 size, Vector2 point)
		{
			Vector3 scale = at.lossyScale;
			Vector3 center = at.position;
			return Math.Abs(point.x - center.x) <= Math.Abs(size.x * scale.x) / 2f && Math.Abs(point.y - center.y) <= Math.Abs(size.y * scale.y) / 2f;
		}
	}

	public static class Physics2D
	{
		// The enabled collider on an active object whose box holds the point, nearest to the camera first.
		public static Collider2D OverlapPoint(Vector2 point)
		{
			return Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider2D>())
				.Where(c => c.enabled && c.Holds(point)).OrderBy(c => c.transform.position.z).FirstOrDefault();
		}
	}

	public class Collider : Behaviour { }

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		// A ray along the camera's axis hits the enabled 3D unit box that holds its x and y, nearest first.
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			Collider found = Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>())
				.Where(c => c.enabled && BoxCollider2D.BoxHolds(c.transform, Vector3.one, ray.origin)).OrderBy(c => c.transform.position.z).FirstOrDefault();
			hit = new RaycastHit { collider = found };
			return found != null;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get { return Engine.LiveObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 cam = transform.position;
			return new Vector3(cam.x + (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
				cam.y + (p.y / Screen.height * 2f - 1f) * orthographicSize, cam.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 cam = transform.position;
			return new Vector3(((p.x - cam.x) / (orthographicSize * aspect) + 1f) / 2f * Screen.width,
				((p.y - cam.y) / orthographicSize + 1f) / 2f * Screen.height, p.z - cam.z);
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward); }
	}
}
