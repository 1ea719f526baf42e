// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local and world pose, anchors; no layout pass).
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		internal Transform() { }

		public bool hasChanged { get; set; }

		public Vector3 localPosition { get => _localPosition; set { _localPosition = value; hasChanged = true; } }
		public Quaternion localRotation { get => _localRotation; set { _localRotation = value; hasChanged = true; } }
		public Vector3 localScale { get => _localScale; set { _localScale = value; hasChanged = true; } }
		public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
			set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}

		/// <summary>
		/// Multiplies scales axis by axis and ignores rotation, so under a rotated parent with
		/// uneven scale this can differ from Unity, whose lossyScale comes from the world matrix.
		/// </summary>
		public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

		public Vector3 TransformPoint(Vector3 position)
		{
			for (Transform t = this; t != null; t = t._parent)
				position = t._localRotation * Vector3.Scale(t._localScale, position) + t._localPosition;
			return position;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			if (_parent != null)
				position = _parent.InverseTransformPoint(position);
			return Divide(Quaternion.Inverse(_localRotation) * (position - _localPosition), _localScale);
		}

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

		public Matrix4x4 worldToLocalMatrix => new Matrix4x4(InverseTransformPoint);

		static Vector3 Divide(Vector3 v, Vector3 s) => new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);

		public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : TransformDirection(translation);
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);

		public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
				localRotation = _localRotation * q;
			else
				rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero)
				rotation = Quaternion.LookRotation(dir, worldUp);
		}

		public Transform parent { get => _parent; set => SetParent(value, true); }

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t._parent != null)
					t = t._parent;
				return t;
			}
		}

		public int childCount => _children.Count;

		public Transform GetChild(int index) => _children[index];

		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (SetParentRaw(parent, worldPositionStays))
				Runtime.Refresh(_gameObject);
		}

		internal bool SetParentRaw(Transform parent, bool worldPositionStays)
		{
			if (parent == _parent)
				return false;
			for (Transform p = parent; p != null; p = p._parent)
				if (p == this)
				{
					Debug.LogError("Cannot set the parent of " + name + " to one of its children.");
					return false;
				}
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			SceneData scene = root._gameObject._scene;
			if (_parent != null)
				_parent._children.Remove(this);
			else
				scene?.roots.Remove(_gameObject);
			_parent = parent;
			if (parent != null)
			{
				parent._children.Add(this);
				_gameObject._scene = null;
			}
			else if (scene != null)
			{
				_gameObject._scene = scene;
				scene.roots.Add(_gameObject);
			}
			if (worldPositionStays)
			{
				_localPosition = parent == null ? pos : parent.InverseTransformPoint(pos);
				_localRotation = parent == null ? rot : Quaternion.Inverse(parent.rotation) * rot;
				_localScale = parent == null ? scale : Divide(scale, parent.lossyScale);
			}
			hasChanged = true;
			return true;
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (t == null)
					return null;
				Transform next = null;
				foreach (Transform child in t._children)
					if (child.name == part)
					{
						next = child;
						break;
					}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) => Find(name);

		public void SetSiblingIndex(int index)
		{
			if (_parent != null)
				Move(_parent._children, this, index);
			else if (_gameObject._scene != null)
				Move(_gameObject._scene.roots, _gameObject, index);
		}

		static void Move<T>(List<T> list, T item, int index)
		{
			list.Remove(item);
			list.Insert(Mathf.Clamp(index, 0, list.Count), item);
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < _children.Count; i++)
				yield return _children[i];
		}

		internal IEnumerable<Transform> Walk()
		{
			yield return this;
			foreach (Transform child in _children.ToArray())
				foreach (Transform t in child.Walk())
					yield return t;
		}

		internal virtual void CopyFrom(Transform src)
		{
			_localPosition = src._localPosition;
			_localRotation = src._localRotation;
			_localScale = src._localScale;
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// Pivot has no public getter or setter in this stub, unlike Unity's RectTransform, so it
		/// stays at the centre.
		/// </summary>
		Vector2 _pivot = new Vector2(0.5f, 0.5f);
		Vector2 _sizeDelta = new Vector2(100f, 100f);

		public Vector2 anchorMin { get => _anchorMin; set => SetAnchors(value, _anchorMax); }
		public Vector2 anchorMax { get => _anchorMax; set => SetAnchors(_anchorMin, value); }
		public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }

		void SetAnchors(Vector2 min, Vector2 max)
		{
			Vector2 keep = anchoredPosition;
			_anchorMin = min;
			_anchorMax = max;
			anchoredPosition = keep;
		}

		Rect ParentRect => _parent is RectTransform p ? p.rect : default;
		bool HasRectParent => _parent is RectTransform;

		Vector2 AnchorReference
		{
			get
			{
				if (!HasRectParent)
					return Vector2.zero;
				Rect p = ParentRect;
				Vector2 a = new Vector2(Mathf.LerpUnclamped(_anchorMin.x, _anchorMax.x, _pivot.x), Mathf.LerpUnclamped(_anchorMin.y, _anchorMax.y, _pivot.y));
				return p.min + Vector2.Scale(p.size, a);
			}
		}

		public Vector2 anchoredPosition
		{
			get => (Vector2)_localPosition - AnchorReference;
			set
			{
				Vector2 v = value + AnchorReference;
				localPosition = new Vector3(v.x, v.y, _localPosition.z);
			}
		}

		public Vector3 anchoredPosition3D
		{
			get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, _localPosition.z); }
			set { anchoredPosition = value; _localPosition.z = value.z; }
		}

		public Rect rect
		{
			get
			{
				Vector2 size = HasRectParent ? Vector2.Scale(ParentRect.size, _anchorMax - _anchorMin) + _sizeDelta : _sizeDelta;
				return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get => anchoredPosition - Vector2.Scale(_sizeDelta, _pivot);
			set
			{
				Vector2 d = value - offsetMin;
				_sizeDelta -= d;
				anchoredPosition += Vector2.Scale(d, Vector2.one - _pivot);
			}
		}

		public Vector2 offsetMax
		{
			get => anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot);
			set
			{
				Vector2 d = value - offsetMax;
				_sizeDelta += d;
				anchoredPosition += Vector2.Scale(d, _pivot);
			}
		}

		/// <summary>
		/// A null or short array throws here, while Unity's RectTransform logs an error and
		/// returns.
		/// </summary>
		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++)
				fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
		}

		internal override void CopyFrom(Transform src)
		{
			base.CopyFrom(src);
			if (src is RectTransform r)
			{
				_anchorMin = r._anchorMin;
				_anchorMax = r._anchorMax;
				_pivot = r._pivot;
				_sizeDelta = r._sizeDelta;
			}
		}
	}
}
