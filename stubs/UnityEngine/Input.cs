// Stand-in for the Unity engine: Input (no device input: taps and drags come from the host through EventSystems; a tap holds mouse button 0 down for the next frame, a drag moves the mouse position), physics queries (2D ray and line casts hit edge colliders; the rest hit nothing), LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Tab = 9, Return = 13, Space = 32, Period = 46, Slash = 47,
		Alpha8 = 56,
		Backslash = 92, Underscore = 95, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public static class Input
	{
		internal static Vector3 s_mousePosition;
		public static Vector3 mousePosition => s_mousePosition;
		internal static KeyCode s_key;
		internal static int s_keyFrame = -1;
		public static bool anyKeyDown => Runtime.s_frame == s_keyFrame;
		public static int touchCount => 0;
		internal static int s_pressFrame = -1;
		public static bool GetMouseButton(int button) => button == 0 && Runtime.s_frame == s_pressFrame;
		public static bool GetMouseButtonDown(int button) => button == 0 && Runtime.s_frame == s_pressFrame;
		public static bool GetKeyDown(KeyCode key) => key == s_key && Runtime.s_frame == s_keyFrame;
	}

	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer(string layerName) => System.Array.IndexOf(s_names, layerName);
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
	}

	public struct RaycastHit2D
	{
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public Collider2D collider { get; set; }
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default; return false; }
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point) => null;
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) => Cast(start, end - start, 1f, layerMask);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = -5) => Cast(origin, direction.normalized, distance, layerMask);

		// Casts against the edges of active, enabled EdgeCollider2Ds only: the nearest crossing within maxT lengths of dir.
		static RaycastHit2D Cast(Vector2 origin, Vector2 dir, float maxT, int layerMask)
		{
			RaycastHit2D best = default;
			foreach (Object o in Runtime.AllObjects(typeof(EdgeCollider2D), false))
			{
				var c = (EdgeCollider2D)o;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Vector2[] p = c.points;
				for (int i = 0; i + 1 < p.Length; i++)
				{
					Vector2 a = c.transform.TransformPoint(p[i] + c.offset);
					Vector2 e = (Vector2)c.transform.TransformPoint(p[i + 1] + c.offset) - a;
					float den = dir.x * e.y - dir.y * e.x;
					if (Mathf.Abs(den) < 1e-6f)
						continue;
					Vector2 w = a - origin;
					float t = (w.x * e.y - w.y * e.x) / den;
					float s = (w.x * dir.y - w.y * dir.x) / den;
					if (t < 0f || t > maxT || s < 0f || s > 1f)
						continue;
					maxT = t;
					Vector2 normal = new Vector2(-e.y, e.x).normalized;
					best = new RaycastHit2D { point = origin + dir * t, normal = Vector2.Dot(normal, dir) > 0f ? -normal : normal, distance = t * dir.magnitude, collider = c };
				}
			}
			return best;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class BoxCollider : Collider { }

	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
	}

	public sealed class EdgeCollider2D : Collider2D
	{
		Vector2[] _points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
		public Vector2[] points { get => (Vector2[])_points.Clone(); set => _points = (Vector2[])value.Clone(); }
	}
}
