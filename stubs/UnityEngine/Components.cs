// Stand-in for the Unity engine: built-in components (Camera, audio, Animator, Animation, renderers, particles) without rendering or sound output.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth => (int)(Screen.width * rect.width);
		public int pixelHeight => (int)(Screen.height * rect.height);
		/// <summary>
		/// Set once from the fixed screen size when the camera is created and never updated from
		/// rect, while Unity derives it from the camera's pixel size until a value is assigned.
		/// </summary>
		public float aspect { get; set; } = (float)Screen.width / Screen.height;

		public static Camera main
		{
			get
			{
				foreach (Object o in Runtime.AllObjects(typeof(Camera), false))
					if (((Camera)o)._enabled && ((Camera)o).CompareTag("MainCamera"))
						return (Camera)o;
				return null;
			}
		}

		/// <summary>
		/// Has an empty body in this stub, while Unity renders the camera's view into its target.
		/// </summary>
		public void Render() { }

		Vector2 Half => orthographic ? new Vector2(orthographicSize * aspect, orthographicSize) : Vector2.zero;

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position);
			if (orthographic)
				return new Vector3(p.x / Half.x * 0.5f + 0.5f, p.y / Half.y * 0.5f + 0.5f, p.z);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
			return new Vector3(h == 0f ? 0.5f : p.x / (h * aspect) * 0.5f + 0.5f, h == 0f ? 0.5f : p.y / h * 0.5f + 0.5f, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 local;
			if (orthographic)
				local = new Vector3((position.x - 0.5f) * 2f * Half.x, (position.y - 0.5f) * 2f * Half.y, position.z);
			else
			{
				float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
				local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
			}
			return transform.TransformPoint(local);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
		public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewportPoint(position);
			if (orthographic)
				return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
			Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}
	}

	public sealed class AudioListener : Behaviour { }

	public sealed class AudioSource : Behaviour
	{
		double _time;
		double _delay;
		double _oneShot;
		bool _playing;
		bool _paused;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying => (_playing || _oneShot > 0) && !_paused;
		public float time { get => (float)_time; set => _time = value; }

		internal override void OnAttached() => Runtime.AddTicking(this);

		public void Play() => Play(0.0);
		public void PlayDelayed(float delay) => Play((double)delay);

		void Play(double delay)
		{
			_time = 0;
			_delay = delay;
			_paused = false;
			_playing = clip != null;
		}

		/// <summary>
		/// Makes no sound and ignores volumeScale. It only keeps isPlaying true for the clip's
		/// length divided by pitch, while Unity plays the clip at the scaled volume.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) => _oneShot = Math.Max(_oneShot, clip != null && pitch > 0f ? clip.length / pitch : 0f);

		public void Stop()
		{
			_playing = false;
			_paused = false;
			_time = 0;
			_oneShot = 0;
		}

		public void Pause() => _paused = _playing || _oneShot > 0;
		public void UnPause() => _paused = false;

		internal override void OnTick(float dt)
		{
			if (!_paused && _oneShot > 0)
				_oneShot -= dt;
			if (!_playing || _paused)
				return;
			if (_delay > 0)
			{
				_delay -= dt;
				return;
			}
			_time += dt * pitch;
			float length = clip != null ? clip.length : 0f;
			if (_time < length)
				return;
			if (!loop)
				Stop();
			else if (length > 0f)
				_time %= length;
		}
	}

	public struct AnimatorStateInfo
	{
		public int fullPathHash;
		public int shortNameHash;
		public float normalizedTime;
		public float length;
		public float speed;
		public float speedMultiplier;
		public bool loop;

		public int nameHash => fullPathHash;
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public sealed class Animator : Behaviour
	{
		RuntimeAnimatorController _controller;
		internal readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
		internal readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
		internal readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
		internal readonly HashSet<int> _triggers = new HashSet<int>();

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get => _controller;
			set
			{
				_controller = value;
				_controller?.Bind(this);
			}
		}

		public float speed { get; set; } = 1f;
		public bool isInitialized => _controller != null && _gameObject != null && _gameObject.activeInHierarchy;

		internal override void OnAttached() => Runtime.AddTicking(this);
		internal override void OnTick(float dt) => _controller?.Step(this, dt * speed);

		public static int StringToHash(string name)
		{
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name ?? "")
					h = (h ^ c) * 16777619;
				return (int)h;
			}
		}

		void Changed(int id) => _controller?.OnParameterChanged(this, id);

		/// <summary>
		/// The parameter setters accept any hash without checking the controller's parameters,
		/// while Unity logs a warning when a parameter does not exist.
		/// </summary>
		public void SetTrigger(string name) => SetTrigger(StringToHash(name));
		public void SetTrigger(int id) { _triggers.Add(id); Changed(id); }
		public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
		public void SetBool(int id, bool value) { _bools[id] = value; Changed(id); }
		public bool GetBool(int id) => _bools.TryGetValue(id, out bool v) && v;
		public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
		public void SetInteger(int id, int value) { _ints[id] = value; Changed(id); }
		public int GetInteger(string name) => GetInteger(StringToHash(name));
		public int GetInteger(int id) => _ints.TryGetValue(id, out int v) ? v : 0;
		public void SetFloat(int id, float value) { _floats[id] = value; Changed(id); }
		public float GetFloat(int id) => _floats.TryGetValue(id, out float v) ? v : 0f;

		public void Play(string stateName) => Play(StringToHash(stateName), -1, float.NegativeInfinity);
		public void Play(int stateNameHash, int layer, float normalizedTime) => _controller?.Play(this, stateNameHash, layer, normalizedTime);

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => _controller?.GetCurrentState(this, layerIndex) ?? default;
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => _controller?.GetNextState(this, layerIndex) ?? default;

		public T[] GetBehaviours<T>() where T : StateMachineBehaviour
		{
			var list = new List<T>();
			if (_controller != null)
				foreach (StateMachineBehaviour b in _controller.GetBehaviours(this))
					if (b is T t)
						list.Add(t);
			return list.ToArray();
		}
	}

	public class Renderer : Component
	{
		Material _instance;
		Material[] _shared = new Material[0];
		bool _enabled = true;

		public bool enabled { get => _enabled; set => _enabled = value; }

		public Material sharedMaterial
		{
			get => _shared.Length > 0 ? _shared[0] : null;
			set
			{
				_shared = new[] { value };
				_instance = null;
			}
		}

		public Material material
		{
			get
			{
				if (_instance == null)
				{
					Material shared = sharedMaterial;
					_instance = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material();
					_shared = _shared.Length > 0 ? _shared : new Material[1];
					_shared[0] = _instance;
				}
				return _instance;
			}
			set
			{
				sharedMaterial = value;
				_instance = value;
			}
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class TrailRenderer : Renderer { }

	public sealed class ParticleSystemRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public sealed class Projector : Behaviour
	{
		public Material material { get; set; }
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

	public sealed class ParticleSystem : Component
	{
		double _time;
		bool _playing;
		bool _paused;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public Color startColor { get; set; } = Color.white;
		public float playbackSpeed { get; set; } = 1f;
		public bool isPlaying => _playing && !_paused;

		internal override void OnAttached() => Runtime.AddTicking(this);

		internal override void OnTick(float dt)
		{
			if (!_playing || _paused)
				return;
			_time += dt * playbackSpeed;
			if (!loop && _time >= duration)
				_playing = false;
		}

		IEnumerable<ParticleSystem> Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

		public void Play() => Play(true);

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Tree(withChildren))
			{
				if (!ps._paused)
					ps._time = 0;
				ps._playing = true;
				ps._paused = false;
			}
		}

		public void Stop() => Stop(true);
		public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);

		/// <summary>
		/// Ignores stopBehavior and simulates no particles, while in Unity StopEmittingAndClear
		/// also removes live particles and StopEmitting lets them finish.
		/// </summary>
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (ParticleSystem ps in Tree(withChildren))
			{
				ps._playing = false;
				ps._paused = false;
			}
		}

		public void Pause() => Pause(true);

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem ps in Tree(withChildren))
				ps._paused = ps._playing;
		}
	}
}
