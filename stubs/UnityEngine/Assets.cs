// Stand-in for the Unity engine: art and sound assets (textures, sprites, materials, shaders, clips, meshes, fonts) as blank data holders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
	public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf, Shadowmap, RGB565, ARGB4444, ARGB1555, Default }
	public enum SpriteMeshType { FullRect, Tight }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		public bool LoadImage(byte[] data) => LoadImage(data, false);

		/// <summary>
		/// Reads only the width and height from a PNG or JPEG header and stores no pixels, while
		/// Unity decodes the whole image into the texture.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length < 24)
				return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF)
						break;
					byte marker = data[i + 1];
					int len = data[i + 2] << 8 | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC2)
					{
						height = data[i + 5] << 8 | data[i + 6];
						width = data[i + 7] << 8 | data[i + 8];
						return true;
					}
					i += 2 + len;
				}
				return true;
			}
			return false;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool isPowerOfTwo { get; set; }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }

		internal Sprite()
		{
			texture = new Texture2D();
		}

		internal override void SetName(string value)
		{
			base.SetName(value);
			if (texture != null && texture.name.Length == 0)
				texture.name = value;
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			return new Sprite
			{
				texture = texture,
				rect = rect,
				pivot = Vector2.Scale(pivot, rect.size),
				pixelsPerUnit = pixelsPerUnit,
				border = border,
				name = texture != null ? texture.name : "",
			};
		}
	}

	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader with the given name, while Unity gives null when no shader
		/// by that name exists.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
		readonly HashSet<string> _keywords = new HashSet<string>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader?.name ?? "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			foreach (var kv in source._properties)
				_properties[kv.Key] = kv.Value;
			_keywords.UnionWith(source._keywords);
		}

		internal Material() : this(Shader.Find("Standard")) { }

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		T Get<T>(string name, T fallback) => _properties.TryGetValue(name, out object v) && v is T t ? t : fallback;

		public void SetColor(string name, Color value) => _properties[name] = value;
		public Color GetColor(string name) => Get(name, Color.white);
		public void SetTexture(string name, Texture value) => _properties[name] = value;
		public Texture GetTexture(string name) => Get<Texture>(name, null);
		/// <summary>
		/// Does nothing and always returns true here, while Unity activates the pass for rendering.
		/// </summary>
		public bool SetPass(int pass) => true;
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
		internal virtual void Bind(Animator animator) { }
		internal virtual void Step(Animator animator, float deltaTime) { }
		internal virtual void OnParameterChanged(Animator animator, int nameHash) { }
		internal virtual void Play(Animator animator, int stateNameHash, int layer, float normalizedTime) { }
		internal virtual AnimatorStateInfo GetCurrentState(Animator animator, int layer) => default;
		internal virtual AnimatorStateInfo GetNextState(Animator animator, int layer) => default;
		internal virtual StateMachineBehaviour[] GetBehaviours(Animator animator) => new StateMachineBehaviour[0];
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> _overrides = new Dictionary<string, AnimationClip>();

		public AnimatorOverrideController() { }

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public AnimationClip this[string name]
		{
			get => _overrides.TryGetValue(name, out AnimationClip c) ? c : null;
			set => _overrides[name] = value;
		}

		/// <summary>
		/// The clips set through the indexer are never used: each call goes straight to the wrapped
		/// controller, while Unity plays each override in place of its original clip.
		/// </summary>
		internal override void Bind(Animator animator) => runtimeAnimatorController?.Bind(animator);
		internal override void Step(Animator animator, float deltaTime) => runtimeAnimatorController?.Step(animator, deltaTime);
		internal override void OnParameterChanged(Animator animator, int nameHash) => runtimeAnimatorController?.OnParameterChanged(animator, nameHash);
		internal override void Play(Animator animator, int stateNameHash, int layer, float normalizedTime) => runtimeAnimatorController?.Play(animator, stateNameHash, layer, normalizedTime);
		internal override AnimatorStateInfo GetCurrentState(Animator animator, int layer) => runtimeAnimatorController?.GetCurrentState(animator, layer) ?? default;
		internal override AnimatorStateInfo GetNextState(Animator animator, int layer) => runtimeAnimatorController?.GetNextState(animator, layer) ?? default;
		internal override StateMachineBehaviour[] GetBehaviours(Animator animator) => runtimeAnimatorController?.GetBehaviours(animator) ?? new StateMachineBehaviour[0];
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
	}
}
