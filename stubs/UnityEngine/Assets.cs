// Stand-in for the Unity engine: art and sound assets (textures, sprites, materials, shaders, clips, meshes, fonts) as blank data holders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
	public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf, Shadowmap, RGB565, ARGB4444, ARGB1555, Default }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }
	public enum AudioClipLoadType { DecompressOnLoad, CompressedInMemory, Streaming }
	public enum SpriteMeshType { FullRect, Tight }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
		public Vector2 texelSize => new Vector2(width == 0 ? 0f : 1f / width, height == 0 ? 0f : 1f / height);
	}

	public class Texture2D : Texture
	{
		Color[] _pixels;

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
		public int mipmapCount => 1;
		public bool isReadable => true;

		public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "white" };
		public static Texture2D blackTexture => new Texture2D(4, 4) { name = "black" };

		Color[] Pixels => _pixels != null && _pixels.Length == width * height ? _pixels : (_pixels = new Color[width * height]);

		public bool LoadImage(byte[] data) => LoadImage(data, false);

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

		public void LoadRawTextureData(byte[] data) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			return true;
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			this.format = format;
			return Resize(width, height);
		}

		public Color GetPixel(int x, int y) => x >= 0 && y >= 0 && x < width && y < height ? Pixels[y * width + x] : Color.clear;
		public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * width), (int)(v * height));

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
				Pixels[y * width + x] = color;
		}

		public Color[] GetPixels() => (Color[])Pixels.Clone();
		public void SetPixels(Color[] colors) => Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));
		public Color32[] GetPixels32() => Array.ConvertAll(Pixels, c => (Color32)c);
		public void SetPixels32(Color32[] colors) => SetPixels(Array.ConvertAll(colors, c => (Color)c));
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public byte[] EncodeToPNG() => new byte[0];
		public byte[] EncodeToJPG() => new byte[0];
		public byte[] EncodeToJPG(int quality) => new byte[0];
		public byte[] GetRawTextureData() => new byte[0];
	}

	public class RenderTexture : Texture
	{
		public RenderTexture() { }
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;
		public bool isPowerOfTwo { get; set; }
		public bool useMipMap { get; set; }
		public bool Create() => true;
		public void Release() { }
		public bool IsCreated() => true;
		public void DiscardContents() { }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) => new RenderTexture(width, height, depthBuffer);
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }
		public bool packed => false;
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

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
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);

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
		public int frequency { get; internal set; } = 44100;
		public int channels { get; internal set; } = 2;
		public int samples => (int)(length * frequency);
		public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
		public AudioClipLoadType loadType => AudioClipLoadType.DecompressOnLoad;
		public bool preloadAudioData => true;
		public bool loadInBackground => false;
		public bool LoadAudioData() => true;
		public bool UnloadAudioData() => true;
		public bool GetData(float[] data, int offsetSamples) => true;
		public bool SetData(float[] data, int offsetSamples) => true;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

		public static Shader Find(string name) => new Shader { name = name };

		public static int PropertyToID(string name)
		{
			if (!s_ids.TryGetValue(name, out int id))
				s_ids[name] = id = s_ids.Count + 1;
			return id;
		}

		public bool isSupported => true;
		public int maximumLOD { get; set; } = -1;
		public int renderQueue => 2000;
		public static void SetGlobalFloat(string name, float value) { }
		public static void SetGlobalColor(string name, Color value) { }
		public static void SetGlobalTexture(string name, Texture value) { }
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
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
		public int passCount => 1;
		public string[] shaderKeywords { get => new List<string>(_keywords).ToArray(); set { _keywords.Clear(); _keywords.UnionWith(value); } }

		T Get<T>(string name, T fallback) => _properties.TryGetValue(name, out object v) && v is T t ? t : fallback;
		static string Key(int id) => "#" + id;

		public bool HasProperty(string name) => true;
		public bool HasProperty(int nameID) => true;
		public void SetFloat(string name, float value) => _properties[name] = value;
		public void SetFloat(int nameID, float value) => _properties[Key(nameID)] = value;
		public float GetFloat(string name) => Get(name, 0f);
		public float GetFloat(int nameID) => Get(Key(nameID), 0f);
		public void SetInt(string name, int value) => _properties[name] = (float)value;
		public int GetInt(string name) => (int)Get(name, 0f);
		public void SetColor(string name, Color value) => _properties[name] = value;
		public void SetColor(int nameID, Color value) => _properties[Key(nameID)] = value;
		public Color GetColor(string name) => Get(name, Color.white);
		public Color GetColor(int nameID) => Get(Key(nameID), Color.white);
		public void SetVector(string name, Vector4 value) => _properties[name] = value;
		public Vector4 GetVector(string name) => Get(name, Vector4.zero);
		public void SetTexture(string name, Texture value) => _properties[name] = value;
		public void SetTexture(int nameID, Texture value) => _properties[Key(nameID)] = value;
		public Texture GetTexture(string name) => Get<Texture>(name, null);
		public Texture GetTexture(int nameID) => Get<Texture>(Key(nameID), null);
		public void SetTextureOffset(string name, Vector2 value) => _properties[name + "_ST_offset"] = value;
		public Vector2 GetTextureOffset(string name) => Get(name + "_ST_offset", Vector2.zero);
		public void SetTextureScale(string name, Vector2 value) => _properties[name + "_ST_scale"] = value;
		public Vector2 GetTextureScale(string name) => Get(name + "_ST_scale", Vector2.one);
		public void SetMatrix(string name, Matrix4x4 value) => _properties[name] = value;
		public void EnableKeyword(string keyword) => _keywords.Add(keyword);
		public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
		public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);
		public bool SetPass(int pass) => true;

		public void CopyPropertiesFromMaterial(Material mat)
		{
			foreach (var kv in mat._properties)
				_properties[kv.Key] = kv.Value;
		}
	}

	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
		public float floatParameter;
		public int intParameter;
		public string stringParameter;
		public Object objectReferenceParameter;
	}

	public sealed class AnimationClip : Object
	{
		readonly List<AnimationEvent> _events = new List<AnimationEvent>();

		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
		public bool isLooping => wrapMode == WrapMode.Loop;
		public AnimationEvent[] events { get => _events.ToArray(); set { _events.Clear(); _events.AddRange(value); } }
		public void AddEvent(AnimationEvent evt) => _events.Add(evt);
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips => new AnimationClip[0];

		internal virtual void Bind(Animator animator) { }
		internal virtual void Step(Animator animator, float deltaTime) { }
		internal virtual void OnParameterChanged(Animator animator, int nameHash) { }
		internal virtual void Play(Animator animator, int stateNameHash, int layer, float normalizedTime) { }
		internal virtual AnimatorStateInfo GetCurrentState(Animator animator, int layer) => default;
		internal virtual AnimatorStateInfo GetNextState(Animator animator, int layer) => default;
		internal virtual bool IsInTransition(Animator animator, int layer) => false;
		internal virtual StateMachineBehaviour[] GetBehaviours(Animator animator) => new StateMachineBehaviour[0];
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> _overrides = new Dictionary<string, AnimationClip>();

		public AnimatorOverrideController() { }
		public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public int overridesCount => _overrides.Count;

		public AnimationClip this[string name]
		{
			get => _overrides.TryGetValue(name, out AnimationClip c) ? c : null;
			set => _overrides[name] = value;
		}

		public AnimationClip this[AnimationClip clip]
		{
			get => this[clip.name];
			set => this[clip.name] = value;
		}

		internal override void Bind(Animator animator) => runtimeAnimatorController?.Bind(animator);
		internal override void Step(Animator animator, float deltaTime) => runtimeAnimatorController?.Step(animator, deltaTime);
		internal override void OnParameterChanged(Animator animator, int nameHash) => runtimeAnimatorController?.OnParameterChanged(animator, nameHash);
		internal override void Play(Animator animator, int stateNameHash, int layer, float normalizedTime) => runtimeAnimatorController?.Play(animator, stateNameHash, layer, normalizedTime);
		internal override AnimatorStateInfo GetCurrentState(Animator animator, int layer) => runtimeAnimatorController?.GetCurrentState(animator, layer) ?? default;
		internal override AnimatorStateInfo GetNextState(Animator animator, int layer) => runtimeAnimatorController?.GetNextState(animator, layer) ?? default;
		internal override bool IsInTransition(Animator animator, int layer) => runtimeAnimatorController?.IsInTransition(animator, layer) ?? false;
		internal override StateMachineBehaviour[] GetBehaviours(Animator animator) => runtimeAnimatorController?.GetBehaviours(animator) ?? new StateMachineBehaviour[0];
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }
		public int vertexCount => vertices.Length;
		public int subMeshCount { get; set; } = 1;

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}

		public void Clear(bool keepVertexLayout) => Clear();
		public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
		public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else uv2 = uvs.ToArray(); }
		public void SetColors(List<Color> inColors) => colors = inColors.ToArray();
		public void SetTriangles(int[] triangles, int submesh) => this.triangles = triangles;
		public void SetTriangles(List<int> triangles, int submesh) => this.triangles = triangles.ToArray();
		public int[] GetTriangles(int submesh) => triangles;
		public void MarkDynamic() { }
		public void RecalculateNormals() { }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = default;
				return;
			}
			var b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices)
				b.Encapsulate(v);
			bounds = b;
		}
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public bool dynamic => true;
		public int fontSize => 16;
		public int lineHeight => 16;
		public string[] fontNames { get; set; } = new string[0];
		public Material material { get; set; }
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname);
		public static string[] GetOSInstalledFontNames() => new string[0];
	}
}
