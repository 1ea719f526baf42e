/*
 * Gives the game's shaders by name. Each one is looked up with Shader.Find on first use and cached
 * in its own static field, so later reads skip the search.
 */
using UnityEngine;

/// <summary>
/// ゲームで使うシェーダー.
/// </summary>
public static class MUShader
{
	private static Shader s_projectorMultiply;
	private static Shader s_toonBasic;
	private static Shader s_toonLit;
	private static Shader s_mobileParticlesAdditive;
	private static Shader s_unlitTexture;
	private static Shader s_unlitTextureAddColor;

	public static Shader ProjectorMultiply { get { return Find(ref s_projectorMultiply, "Projector/Multiply"); } }
	public static Shader ToonBasic { get { return Find(ref s_toonBasic, "Toon/Basic"); } }
	public static Shader ToonLit { get { return Find(ref s_toonLit, "Toon/Lit"); } }
	public static Shader MobileParticlesAdditive { get { return Find(ref s_mobileParticlesAdditive, "Mobile/Particles/Additive"); } }
	public static Shader UnlitTexture { get { return Find(ref s_unlitTexture, "Unlit/Texture"); } }
	public static Shader UnlitTextureAddColor { get { return Find(ref s_unlitTextureAddColor, "Unlit/TextureAddColor"); } }

	private static Shader Find(ref Shader shader, string name)
	{
		// Only a null field triggers a search, so a shader that Find can't locate is searched for
		// again on every read instead of being cached.
		if (shader == null)
			shader = Shader.Find(name);
		return shader;
	}
}
